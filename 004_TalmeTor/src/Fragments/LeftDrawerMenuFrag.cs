/*
 * Left navigation drawer for the phone layout. Each row's click moves a single black highlight to
 * that row and replaces the main content through MainActivity.SetContentFrag, with most entries
 * showing MainActivity's no-network error instead when NoNetwork is set. The drawer also owns the
 * public "read after" badge, which it fills from NewsVault on creation and which ReadAfterFragment
 * updates after removals. MainActivity is cached in OnCreateView, so the click handlers rely on
 * that having run.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalmeTor.Droid;
using TalmeTor.NorviLia;
using System;

namespace TalmeTor.Fragments
{

	public class LeftDrawerMenuFrag : Fragment
	{

		private ImageView _ivClose;
		private LinearLayout _llMyNews,_llReadAfter, _llAll, _llCategories, _llInterest, _llAbout, _llConfig, _llVideo, _llColumns;
		/// <summary>
		/// The one highlighted row; SwitchColor resets it before highlighting another, so only one
		/// row is black at a time.
		/// </summary>
		private View _lastClicked;
		/// <summary>
		/// Public so other screens can change the saved-story count after removing items.
		/// </summary>
		public TextView TvNReadAfter { get; set; }
        private MainActivity _mainActivity;

        public LeftDrawerMenuFrag()
		{
			RetainInstance = true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;

			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.leftmenu_layout, null);

			_ivClose = view.FindViewById<ImageView>(Resource.Id.leftmenu_ivclose);
			_llMyNews = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llmynews);
            _llReadAfter = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llreadafter);
			_llAll = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llall);
			_llCategories = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llcategory);
			_llInterest = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llinterest);
			_llAbout = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llabout);
			_llConfig = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llconfig);
			_llVideo = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llvideo);
			_llColumns = view.FindViewById<LinearLayout>(Resource.Id.leftmenu_llcolumns);
			TvNReadAfter = view.FindViewById<TextView>(Resource.Id.leftmenu_tvreadafternumber);

			// The badge shows the count when any stories are saved and is hidden at zero.
			if (NewsVault.Instance.GetUserNews().Length!=0){
                TvNReadAfter.Text = NewsVault.Instance.GetUserNews().Length.ToString();
                TvNReadAfter.Visibility = ViewStates.Visible;
			}
			else{
                TvNReadAfter.Visibility = ViewStates.Gone;
			}

			_ivClose.Click += CloseMenuClick;
			_llMyNews.Click += MyNewsClick;
            _llReadAfter.Click += ReadAfterClick;
			_llAll.Click += AllClick;
			_llCategories.Click += CategoriesClick;
			_llInterest.Click += InterestClick;
			_llAbout.Click += AboutClick;
			_llConfig.Click += ConfigClick;
			_llVideo.Click += VideoClick;
			_llColumns.Click += ColumnSuggest;
			// My News starts highlighted, matching the content shown first.
			_lastClicked = _llMyNews;
			_lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.black));

            // Cached for the click handlers.
            _mainActivity = (MainActivity)this.Activity;

			Util.OverrideFonts(Activity, view);
			return view;
		}


        /// <summary>
        /// Restores the previous row to the menu color, then blacks out v; clicking the same row
        /// again leaves it black.
        /// </summary>
        private void SwitchColor(View v)
		{
			_lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.leftMenu));
			_lastClicked = v;
			_lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.black));
		}

		/// <summary>
		/// Lets other code move the highlight to Categories without a click.
		/// </summary>
		public void SwitchColorToCategory(){
			_lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.leftMenu));
			_lastClicked = _llCategories;
			_lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.black));
		}
		/// <summary>
		/// Lets other code move the highlight back to My News without a click.
		/// </summary>
		public void SwitchColorToMyNews(){
			_lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.leftMenu));
			_lastClicked = _llMyNews;
			_lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.black));
		}

		void VideoClick(object sender, EventArgs e)
		{
			// The highlight moves before the network check, so it changes even when the error is
			// shown instead.
			SwitchColor(_llVideo);
			if (!MainActivity.NoNetwork){
				_mainActivity.SetContentFrag(new Droid.Fragments.VideosListFragment(false), "Videos");
			}
			else{
				_mainActivity.ShowErrorNoNetwork();
			}
		}

		void ColumnSuggest(object sender, EventArgs e)
		{
			SwitchColor(_llColumns);
			if (!MainActivity.NoNetwork){
				_mainActivity.SetContentFrag(new Droid.Fragments.ColumnsFragment(false), "Colunas");
			}
			else{
				_mainActivity.ShowErrorNoNetwork();
			}
		}

		void CloseMenuClick(object sender, EventArgs e)
		{
            _mainActivity.CloseDrawers();
		}

		void MyNewsClick(object sender, EventArgs e)
		{
			SwitchColor(_llMyNews);
			if (!MainActivity.NoNetwork){
                _mainActivity.SetContentFrag(new BrowseFragment(-1), Resources.GetString(Resource.String.title_mynews));
			}
			else{
				_mainActivity.ShowErrorNoNetwork();
			}
		}

		/// <summary>
		/// Opens without checking NoNetwork.
		/// </summary>
		void ReadAfterClick(object sender, EventArgs e)
		{
            SwitchColor(_llReadAfter);
                _mainActivity.SetContentFrag(new ReadAfterFragment(), Resources.GetString(Resource.String.readafter));
		}

		void AllClick(object sender, EventArgs e)
		{
			SwitchColor(_llAll);
			if (!MainActivity.NoNetwork){
				// Passes an empty title.
				_mainActivity.SetContentFrag(new ExploreFragment(), "");
			}
			else{
				_mainActivity.ShowErrorNoNetwork();
			}
		}

		void CategoriesClick(object sender, EventArgs e)
		{
			// Home on the categories screen will open this drawer, and sub-categories reached from
			// it allow favoriting.
			Fragments.CategoriesFragment.BackFragment = 0;
			SwitchColor(_llCategories);
			Fragments.SubCategoryFragment.CanFavorite = true;
			if (!MainActivity.NoNetwork){
                _mainActivity.SetContentFrag(new Fragments.CategoriesFragment(), Resources.GetString(Resource.String.title_categories));
			}
			else{
				_mainActivity.ShowErrorNoNetwork();
			}
		}

		void InterestClick(object sender, EventArgs e)
		{
			SwitchColor(_llInterest);
			if (!MainActivity.NoNetwork){
				_mainActivity.SetContentFrag(new InterestFragment(), Resources.GetString(Resource.String.title_interest));
			}
			else{
				_mainActivity.ShowErrorNoNetwork();
			}
		}

		void SuggestClick(object sender, EventArgs e)
		{
		}

		void AboutClick(object sender, EventArgs e)
		{
			SwitchColor(_llAbout);
			// Opens without checking NoNetwork.
			_mainActivity.SetContentFrag(new Fragments.AboutFragment(),Resources.GetString(Resource.String.title_about));
		}

		void ConfigClick(object sender, EventArgs e)
		{
			SwitchColor(_llConfig);
			if (!MainActivity.NoNetwork){
				_mainActivity.SetContentFrag(new Fragments.ConfigurationFragment(), Resources.GetString(Resource.String.title_config));
			}
			else{
				_mainActivity.ShowErrorNoNetwork();
			}
		}
    }
}
