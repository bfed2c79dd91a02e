/*
 * Lets the user search news by typed text or by picking a theme from a list. A submitted query
 * goes to NewsReader; results fill the shared NewsManager.SearchNews list and open
 * SearchResultActivity, while an empty result opens this activity again with a no-results message
 * and the typed text restored. A theme click uses cached news for a subcategory or loads it first,
 * then opens the same results screen. While a load runs the progress bar replaces the themes
 * views, which return on error. Up and back both navigate up to MainActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.Support.V4.App;
using Android.Views;
using Android.Graphics;
using TalmeTor.NorviLia;
using TalmeTor.Adapters;

namespace TalmeTor.Droid
{
    /// <summary>
    /// MainActivity is named as parent both by the attribute and by the support library's
    /// PARENT_ACTIVITY metadata.
    /// </summary>
    [Activity(Label = "@string/search", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "talmetor.droid.MainActivity")]
    public class SearchActivity : BaseActivity
    {
        TextView _tvThemes;
        ListView _lvThemes;
        /// <summary>
        /// Assigned last in OnCreate, after the handlers that use it are attached; those handlers
        /// run on later user input, after OnCreate has returned, so it is set by then.
        /// </summary>
        ProgressBar _progressBar;
        SearchView _sv;

        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.search;
            }


        }

        /// <summary>
        /// Same reflective lookup as in MainActivity: null when the toolbar's mTitleTextView field
        /// is missing or inaccessible.
        /// </summary>
        private TextView GetActionBarTextView()
        {
            TextView titleTextView = null;

            try
            {
                Java.Lang.Reflect.Field f = Toolbar.Class.GetDeclaredField("mTitleTextView");
                f.Accessible = true;
                titleTextView = (TextView)f.Get(Toolbar);
            }
            catch (Java.Lang.NoSuchFieldException e)
            {
            }
            catch (Java.Lang.IllegalAccessException e)
            {
            }
            return titleTextView;
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Typeface tf = Typeface.CreateFromAsset(Assets, "Fonts/lator.ttf");
            GetActionBarTextView()?.SetTypeface(tf, TypefaceStyle.Normal);

            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_action_bar_button);
            SupportActionBar.Title = Resources.GetString(Resource.String.label_search);

            _tvThemes = FindViewById<TextView>(Resource.Id.tv_search_themes);

       

            // The query handler sets EmptySearch before starting a new SearchActivity for a search
            // with no results; it is cleared here so the no-results message shows only on that one
            // opening.
            if (NewsManager.Instance.EmptySearch)
            {
                NewsManager.Instance.EmptySearch = false;

                _tvThemes.SetPadding(0, 30, 0, 20);
                _tvThemes.TextSize = 16;
                _tvThemes.Text = Resources.GetString(Resource.String.no_result_search_res);
                _tvThemes.SetTextColor(Android.Graphics.Color.White);
            }

           
            _sv = FindViewById<SearchView>(Resource.Id.sv_search);

            // The SearchView's inner plate and text views are found through framework ids looked
            // up by name; the plate is painted white only when found.
            int searchplateId = _sv.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
            View searchplateView = _sv.FindViewById(searchplateId);
          
            if (searchplateView != null)
            {
                searchplateView.SetBackgroundColor(Android.Graphics.Color.White);
            }

            var searchTextId = _sv.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            TextView searchtv = (TextView)_sv.FindViewById(searchTextId);
            searchtv.SetTextColor(Android.Graphics.Color.Black);
          
            Typeface tf1 = Typeface.CreateFromAsset(Assets, "Fonts/lator.ttf");
            searchtv.SetTypeface(tf1, TypefaceStyle.Normal);

            // A "textual" extra of "1" with "queryText" puts the previous query back into the
            // field, as when this activity is reopened after an empty search.
            if (Intent.GetStringExtra("textual") == "1")
            {
                searchtv.Text = Intent.GetStringExtra("queryText");
            }
            _sv.SetQueryHint(Android.Text.Html.FromHtml("<font color = #aaaaaa><i>" + Resources.GetString(Resource.String.what_search) + "</i></font>"));

            _lvThemes = FindViewById<ListView>(Resource.Id.lv_search_themes);
            _lvThemes.Adapter = new SearchThemesAdapter(this);
            _lvThemes.ItemClick += ListViewThemeClick;

            // On submit, a toast names the query, the progress bar replaces the themes views and
            // the search starts. With results, SearchNews is replaced and SearchResultActivity
            // opens with textual "1", a title and the query; with none, EmptySearch is set and a
            // new SearchActivity opens with the same extras. The progress bar stays visible on
            // both of those paths; only an error hides it and shows the themes again.
            _sv.QueryTextSubmit += (sender, e) => {
                Toast.MakeText(this, Resources.GetString(Resource.String.start_search) + " " + e.Query, ToastLength.Short).Show();

                _progressBar.Visibility = ViewStates.Visible;

                _tvThemes.Visibility = ViewStates.Gone;
                _lvThemes.Visibility = ViewStates.Gone;

                NewsReader.Instance.SearchNews(e.Query, (LoadInfo<News[]> obj) => {
                    if(obj.Error == null){
                        NewsManager.Instance.SearchNews.Clear();
                        NewsManager.Instance.SearchNews.AddRange(obj.Data);

                        if(NewsManager.Instance.SearchNews.Count == 0){
                            NewsManager.Instance.EmptySearch = true;
                            Intent i2 = new Intent(this, typeof(SearchActivity));
                            i2.PutExtra("textual", "1");
                            i2.PutExtra("title", Resources.GetString(Resource.String.search_figures));
                            i2.PutExtra("queryText", e.Query);
                            this.StartActivity(i2);
                        }
                        else{
                            Intent i = new Intent(this, typeof(SearchResultActivity));
                            i.PutExtra("textual", "1");
                            i.PutExtra("title", Resources.GetString(Resource.String.search_figures));
                            i.PutExtra("queryText", e.Query);
                            this.StartActivity(i);
                        }
                       
                    }
                    else{
                        Toast.MakeText(this, Resources.GetString(Resource.String.error_no_connection_retry), ToastLength.Short).Show();
                        _progressBar.Visibility = ViewStates.Gone;
                        _tvThemes.Visibility = ViewStates.Visible;
                        _lvThemes.Visibility = ViewStates.Visible;
                    }
                });
            };

            // The window's root view holds the whole layout.
            View v = this.Window.DecorView;
            Util.OverrideFonts(this, v);

            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);
        }

        /// <summary>
        /// The tapped row's position indexes Categories[1].SubCategories, so the adapter's rows
        /// must line up with that list: tapping row 3 selects SubCategories[3]. SearchNews is
        /// emptied before either path fills it, and results open with textual "0" and the
        /// subcategory name as title.
        /// </summary>
        private void ListViewThemeClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            NewsManager.Instance.SelectedCategory = NewsReader.Instance.Categories[1].SubCategories[e.Position];

            NewsManager.Instance.SearchNews.Clear();

            // Cached category news is shown at once; otherwise it is loaded, and on error the list
            // comes back after a toast.
            if (NewsManager.Instance.NewsInCache(NewsManager.Instance.SelectedCategory.News))
            {
                NewsManager.Instance.SearchNews.AddRange(NewsManager.Instance.SelectedCategory.News);

                Intent i = new Intent(this, typeof(SearchResultActivity));

                i.PutExtra("textual", "0");
                i.PutExtra("title", NewsManager.Instance.SelectedCategory.Name);
                this.StartActivity(i);

            }
            else
            {
                _progressBar.Visibility = ViewStates.Visible;

                _tvThemes.Visibility = ViewStates.Gone;
                _lvThemes.Visibility = ViewStates.Gone;

                NewsReader.Instance.LoadCategoryNews(NewsManager.Instance.SelectedCategory, (LoadInfo<News[]> loadInfo) =>
                    {
                        if (loadInfo.Error != null)
                        {
                            Toast.MakeText(this, Resources.GetString(Resource.String.error_no_connection_retry), ToastLength.Short).Show();
                            _progressBar.Visibility = ViewStates.Gone;
                            _tvThemes.Visibility = ViewStates.Visible;
                            _lvThemes.Visibility = ViewStates.Visible;
                            return;
                        }
                        // Cleared again on arrival so only this category's loaded news is in the
                        // list.
                        NewsManager.Instance.SearchNews.Clear();
                        NewsManager.Instance.SearchNews.AddRange(loadInfo.Data);

                        Intent i = new Intent(this, typeof(SearchResultActivity));

                        i.PutExtra("textual", "0");
                        i.PutExtra("title", NewsManager.Instance.SelectedCategory.Name);
                        this.StartActivity(i);
                    });
            }
                    
        }
            
        /// <summary>
        /// Home hides the keyboard on the search view, then navigates up to MainActivity; the item
        /// still goes on to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {  
                // Respond to the action bar's Up/Home button
                case Android.Resource.Id.Home:
                    Util.HideKeyboard(_sv, this);
                    NavUtils.NavigateUpTo(this, new Android.Content.Intent(this, typeof(MainActivity)));
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Back navigates up to MainActivity instead of calling base.OnBackPressed, without hiding
        /// the keyboard.
        /// </summary>
        public override void OnBackPressed()
        {
            NavUtils.NavigateUpTo(this, new Android.Content.Intent(this, typeof(MainActivity)));
        }
    }
}
