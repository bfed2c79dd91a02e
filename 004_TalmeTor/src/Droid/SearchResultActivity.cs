/*
 * Shows the results of a news search and lets the user search again or open a result. Results live
 * in NewsManager.SearchNews, and the click handler reads them by list position. A new query
 * refills that list and starts another results screen, or the search screen when nothing was
 * found, with the query carried in Intent extras. Opening a result fetches its full text before
 * NewsContentActivity starts. Back returns to SearchActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.NorviLia;

namespace TalmeTor.Droid
{
    [Activity (Label = "@string/search_res", ParentActivity= typeof(SearchActivity))]
    [MetaData ("android.support.PARENT_ACTIVITY", Value = "talmetor.droid.SearchActivity")]
    public class SearchResultActivity : BaseActivity
    {
        protected override int LayoutResource => Resource.Layout.search_result;

        ListView _lv;
        SearchView _sv;

        /// <summary>
        /// Reaches the private title TextView of the activity's Toolbar by reflection on the field
        /// mTitleTextView. If the field is missing or cannot be accessed it returns null, and the
        /// caller then leaves the title font unchanged.
        /// </summary>
        private TextView GetActionBarTextView()
        {
            TextView abTextViews = null;
            try
            {

                Java.Lang.Reflect.Field titleField = Toolbar.Class.GetDeclaredField("mTitleTextView");
                titleField.Accessible = true;
                abTextViews = (TextView)titleField.Get(Toolbar);
            }
            catch (Java.Lang.NoSuchFieldException) { }
            catch (Java.Lang.IllegalAccessException) { }
            return abTextViews;
        }


        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            Typeface tf = Typeface.CreateFromAsset(Assets, "Fonts/lator.ttf");
            GetActionBarTextView()?.SetTypeface(tf, TypefaceStyle.Normal);

            string title = Intent.GetStringExtra("title");
            SupportActionBar.Title = title;
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.backarrow);

            _sv = FindViewById<SearchView>(Resource.Id.searchView);
            // Looks up the SearchView's internal plate by its platform resource name and paints it
            // white only if it is found.
            int searchPlatesId = _sv.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
            Android.Views.View searchPlateView = _sv.FindViewById(searchPlatesId);
            if (searchPlateView != null)
            {
                searchPlateView.SetBackgroundColor(Android.Graphics.Color.White);
            }

            int searchTextId = _sv.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            TextView searchText = (TextView)_sv.FindViewById(searchTextId);
            searchText.SetTextColor(Android.Graphics.Color.Black);
            Typeface fonts = Typeface.CreateFromAsset(Assets, "Fonts/lator.ttf");
            searchText.SetTypeface(fonts, TypefaceStyle.Normal);

            // A textual extra of "1" means the Intent carries the query just submitted, so it is
            // put back into the search box.
            if(Intent.GetStringExtra("textual") == "1")
            {
                searchText.Text = Intent.GetStringExtra("queryText");
            }

            _sv.SetQueryHint(Android.Text.Html.FromHtml("<font color = #aaaaaa><i>" + Resources.GetString(Resource.String.cd_search_hint)+"</i></font>"));
     
            _lv = FindViewById<ListView> (Resource.Id.lv_searchresults);
            _lv.Adapter = new SearchResultsAdapter (this);
            _lv.ItemClick += ListViewResultClick;

            // Each submitted query replaces SearchNews with the new results before any screen
            // starts, so that screen sees only these results. An empty result also sets
            // EmptySearch and goes to SearchActivity instead. A failed call only shows the error
            // toast.
            _sv.QueryTextSubmit += ( sender,  e ) => {
                Toast.MakeText(this, Resources.GetString(Resource.String.search_toast) + " " + e.Query, ToastLength.Long).Show();
                NewsReader.Instance.SearchNews(e.Query, (obj) =>
                {
                    if(obj.Error == null)
                    {
                        NewsManager.Instance.SearchNews.Clear();
                        NewsManager.Instance.SearchNews.AddRange(obj.Data);

                        if(NewsManager.Instance.SearchNews.Count == 0)
                        {
                            NewsManager.Instance.EmptySearch = true;

                            Intent intent = new Intent(this, typeof(SearchActivity));
                            intent.PutExtra("textual", "1");
                            intent.PutExtra("title", Resources.GetString(Resource.String.search_res));
                            intent.PutExtra("queryText", e.Query);
                            StartActivity(intent);

                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(SearchResultActivity));
                            intent.PutExtra("textual", "1");
                            intent.PutExtra("title", Resources.GetString(Resource.String.search_res));
                            intent.PutExtra("queryText", e.Query);
                            StartActivity(intent);
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, Resources.GetString( Resource.String.apology_msg_error), ToastLength.Long).Show();
                    }
                });
            };

            Android.Views.View activityView = Window.DecorView;
            Util.OverrideFonts(this, activityView);


        }

        private void ListViewResultClick(object sender, AdapterView.ItemClickEventArgs e) {
            // Sets the selected news, fetches its full content, and only on success copies that
            // content onto it and opens NewsContentActivity. The parent extra "search" lets that
            // activity navigate back to this screen on phones.
            NewsManager.Instance.SelectedNews = NewsManager.Instance.SearchNews[e.Position];

            NewsReader.Instance.LoadNewsContent(NewsManager.Instance.SelectedNews, (loadInfo) =>
            {
                if (loadInfo.Error != null)
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.apology_msg_error), ToastLength.Long).Show();
                }
                else
                {
                    NewsManager.Instance.SelectedNews.Content = loadInfo.Data.Content;

                    Intent intent = new Intent(this, typeof(NewsContentActivity));
                    intent.PutExtra("parent", "search");
                    StartActivity(intent);
                }
            });

        }
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == 16908332)
            {
                Intent intent = new Intent(this, typeof(SearchActivity));
                StartActivity(intent);

            }
            return base.OnOptionsItemSelected(item);
        }


        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }


        public override void OnBackPressed()
        {
            // Starts SearchActivity instead of calling the base, so Back never simply finishes
            // this screen.
            Intent intent = new Intent(this, typeof(SearchActivity));
            StartActivity(intent);
        }
    }
}
