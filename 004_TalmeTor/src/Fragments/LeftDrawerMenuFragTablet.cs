/*
 * Builds the tablet's left navigation menu and turns row taps into content changes on
 * MainActivity. A static SelectedFrag code records which row was last chosen, so a freshly created
 * menu view can highlight that row. While the view lives, _lastClicked holds the highlighted row.
 * SwitchColor and the two public SwitchColor methods restore the old row's colour and mark the new
 * one. Most rows check MainActivity.NoNetwork and show the no-network error instead of navigating.
 * Read After and About skip that check. Some rows go through MainActivity.SetContentFrag;
 * Categories, Interests and Columns instead replace the tablet content frame directly with a slide
 * animation.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalmeTor.Droid;
using TalmeTor.NorviLia;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;

namespace TalmeTor.Fragments
{
    public class LeftDrawerMenuFragTablet : Android.Support.V4.App.Fragment
    {
        ImageView _ivClose;
        LinearLayout _llMyNews;
        LinearLayout _llReadAfter;
        LinearLayout _llAll;
        LinearLayout _llCategories;
        LinearLayout _llInterest;
        LinearLayout _llAbout;
        LinearLayout _llConfig;
        LinearLayout _llVideo;
        LinearLayout _llColumns;
        /// <summary>
        /// The currently highlighted row. It is always one of the layout fields above, so the
        /// colour swap in SwitchColor has a previous row to restore.
        /// </summary>
        View _lastClicked;

        MainActivity _mainActivity;

        /// <summary>
        /// This value is static, so it outlives any single instance of the menu. The codes are: 0
        /// My News, 1 Read After, 2 All, 4 About, 5 Config, 6 Categories, 7 Interests, 8 Columns, 9
        /// Videos. The initial -1, and any unlisted value, fall to the default branch, which
        /// highlights My News. SubCategoryFragmentTablet also resets it to 0.
        /// </summary>
        public static int SelectedFrag = -1;

        /// <summary>
        /// Public so other code can update the read-after badge. It is only assigned once
        /// OnCreateView has run.
        /// </summary>
        public TextView TvNReadAfter { get; set; }

        public LeftDrawerMenuFragTablet()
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

            var view = inflater.Inflate(Resource.Layout.LeftDrawerMenu, null);
            _ivClose = view.FindViewById<ImageView>(Resource.Id.ivClose);
            _llMyNews = view.FindViewById<LinearLayout>(Resource.Id.llMyNews);
            _llReadAfter = view.FindViewById<LinearLayout>(Resource.Id.llReadAfter);
            _llAll = view.FindViewById<LinearLayout>(Resource.Id.llAll);
            _llCategories = view.FindViewById<LinearLayout>(Resource.Id.llCategories);
            _llInterest = view.FindViewById<LinearLayout>(Resource.Id.llInterests);
            _llAbout = view.FindViewById<LinearLayout>(Resource.Id.llAbout);
            _llConfig = view.FindViewById<LinearLayout>(Resource.Id.llConfig);
            _llVideo = view.FindViewById<LinearLayout>(Resource.Id.llVideos);
            _llColumns = view.FindViewById<LinearLayout>(Resource.Id.llColumns);
            // The badge shows the number of saved user news and is hidden entirely when there are
            // none. For example, 3 saved items show "3", and 0 sets it to Gone instead of showing
            // "0".
            TvNReadAfter = view.FindViewById<TextView>(Resource.Id.tvNReadAfter);

            if (NewsVault.Instance.GetUserNews().Length != 0)
            {
                TvNReadAfter.Text = NewsVault.Instance.GetUserNews().Length.ToString();
                TvNReadAfter.Visibility = ViewStates.Visible;
            }
            else
                TvNReadAfter.Visibility = ViewStates.Gone;

            _ivClose.Click += CloseMenuClick;
            _llMyNews.Click += MyNewsClick;
            _llReadAfter.Click += ReadAfterClick;
            _llAll.Click += AllClick;
            _llCategories.Click += CategoriesClick;
            _llInterest.Click += InterestClick;
            _llAbout.Click += AboutClick;
            _llConfig.Click += ConfigClick;
            _llVideo.Click += VideoClick;
            _llColumns.Click += ColumnClick;

            // Cached once per view creation. The click handlers rely on it, so they assume a
            // MainActivity host.
            _mainActivity = (Activity as MainActivity);


            //Muda cor de acordo com a página aberta

            _lastClicked = _llMyNews;

            // Restores the highlight from the static code after the view is recreated. The
            // selected row gets date_gray_white, and the other rows keep their layout colour. No
            // case is listed for 3.
            switch (SelectedFrag)
            {
                case 0:
                    _lastClicked = _llMyNews;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 1:
                    _lastClicked = _llReadAfter;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 2:
                    _lastClicked = _llAll;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 4:
                    _lastClicked = _llAbout;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 5:
                    _lastClicked = _llConfig;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 6:
                    _lastClicked = _llCategories;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 7:
                    _lastClicked = _llInterest;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 8:
                    _lastClicked = _llColumns;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                case 9:
                    _lastClicked = _llVideo;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
                default:
                    _lastClicked = _llMyNews;
                    _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
                    break;
            }

            Util.OverrideFonts(Activity, view);

            return view;
        }

        /// <summary>
        /// Moves the highlight. The old row goes back to light_blue and the new row gets
        /// date_gray_white. Both steps are needed, or two rows would look selected at once.
        /// </summary>
        private void SwitchColor(View v)
        {
            _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.light_blue));
            _lastClicked = v;
            _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
        }

        /// <summary>
        /// Public counterparts of SwitchColor, so code outside the menu can move the highlight to
        /// Categories or My News. They do not change SelectedFrag.
        /// </summary>
        public void SwitchColorToCategory()
        {
            _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.light_blue));
            _lastClicked = _llCategories;
            _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
        }

        public void SwitchColorToMyNews()
        {
            _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.light_blue));
            _lastClicked = _llMyNews;
            _lastClicked.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.date_gray_white));
        }


        private void CloseMenuClick(object sender, EventArgs e)
        {
            _mainActivity.CloseDrawers();
        }

        /// <summary>
        /// Each handler sets SelectedFrag and the highlight first, before the network check. The
        /// highlight therefore moves even when the error is shown instead of the page.
        /// </summary>
        private void MyNewsClick(object sender, EventArgs e)
        {
            SelectedFrag = 0;
            SwitchColor(_llMyNews);
            if (!MainActivity.NoNetwork)
            {
                // With a network, My News rebuilds the main pager on the activity and closes the
                // drawers. This row never goes through SetContentFrag.
                _mainActivity.CreateMainPagerTablet();
                _mainActivity.CloseDrawers();
            }
            else
                _mainActivity.ShowErrorNoNetwork();
        }

        private void ReadAfterClick(object sender, EventArgs e)
        {
            SelectedFrag = 1;
            SwitchColor(_llReadAfter);
            // Read After opens without the NoNetwork check and uses a localized title.
            _mainActivity.SetContentFrag(new ReadAfterFragmentTablet(), Resources.GetString(Resource.String.left_menu_read_after));
        }

        private void AllClick(object sender, EventArgs e)
        {
            SelectedFrag = 2;
            SwitchColor(_llAll);
            if (!MainActivity.NoNetwork)
                _mainActivity.SetContentFrag(new ExploreFragmentTablet(), "");
            else
                _mainActivity.ShowErrorNoNetwork();
        }

        private void CategoriesClick(object sender, EventArgs e)
        {
            SelectedFrag = 6;
            SwitchColor(_llCategories);
            if (!MainActivity.NoNetwork)
            {
                // Setting CanFavorite before opening categories is shared state read by
                // SubCategoryFragmentTablet.
                SubCategoryFragmentTablet.CanFavorite = true;
                // The four animations cover entering, exiting, and the pop-enter and pop-exit
                // cases. CommitAllowingStateLoss lets the swap go through even after the activity
                // has saved its state.
                _mainActivity.SupportFragmentManager.BeginTransaction()
                           .SetCustomAnimations(Resource.Animation.right_enter, Resource.Animation.left_out, Resource.Animation.left_enter, Resource.Animation.right_out)
                           .Replace(Resource.Id.frag__content_frame_tablet, new CategoriesFragmentTablet()).CommitAllowingStateLoss();
            }
            else
                _mainActivity.ShowErrorNoNetwork();
        }

        private void InterestClick(object sender, EventArgs e)
        {
            SelectedFrag = 7;
            SwitchColor(_llInterest);

            if (!MainActivity.NoNetwork)
                _mainActivity.SupportFragmentManager.BeginTransaction()
                           .SetCustomAnimations(Resource.Animation.right_enter, Resource.Animation.left_out, Resource.Animation.left_enter, Resource.Animation.right_out)
                           .Replace(Resource.Id.frag__content_frame_tablet, new InterestFragmentTablet()).CommitAllowingStateLoss();
            else
                _mainActivity.ShowErrorNoNetwork();
        }

        private void ColumnClick(object sender, EventArgs e)
        {
            SelectedFrag = 8;
            SwitchColor(_llColumns);

            if (!MainActivity.NoNetwork)
                _mainActivity.SupportFragmentManager.BeginTransaction()
                           .SetCustomAnimations(Resource.Animation.right_enter, Resource.Animation.left_out, Resource.Animation.left_enter, Resource.Animation.right_out)
                           .Replace(Resource.Id.frag__content_frame_tablet, new Droid.Fragments.ColumnsFragment(true)).CommitAllowingStateLoss();
            else
                _mainActivity.ShowErrorNoNetwork();
        }

        private void VideoClick(object sender, EventArgs e)
        {
            SelectedFrag = 9;
            SwitchColor(_llVideo);
            if (!MainActivity.NoNetwork)
                _mainActivity.SetContentFrag(new Droid.Fragments.VideosListFragment(true), "Videos");
            else
                _mainActivity.ShowErrorNoNetwork();
        }

        private void AboutClick(object sender, EventArgs e)
        {
            SelectedFrag = 4;
            SwitchColor(_llAbout);

            // About, like Read After, opens regardless of network state.
            _mainActivity.SetContentFrag(new AboutFragment(), Resources.GetString(Resource.String.left_menu_about));
        }

        private void ConfigClick(object sender, EventArgs e)
        {
            SelectedFrag = 5;
            SwitchColor(_llConfig);
            if (!MainActivity.NoNetwork)
                _mainActivity.SetContentFrag(new ConfigurationFragment(), Resources.GetString(Resource.String.left_menu_configurations));
            else
                _mainActivity.ShowErrorNoNetwork();
        }
    }
}
