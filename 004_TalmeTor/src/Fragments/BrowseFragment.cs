using Android.OS;
using Android.Views;
using Android.Support.V4.View;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
    /// <summary>
    /// Phone home pager: Categories[0], then one page per user interest, then the personalize page.
    /// </summary>
    public class BrowseFragment : Android.Support.V4.App.Fragment
    {
        private ViewPager _viewPager;
        private Adapters.ViewPagerAdapter _adapter;
        private int _pos;
        private bool _toLast;

        /// <summary>
        /// A _pos of -1 or 0 leaves the pager on the first page.
        /// </summary>
        public BrowseFragment(int pos)
        {
            RetainInstance = true;
            _pos = pos;
        }

        /// <summary>
        /// Used when the system recreates the fragment; the pager starts on the first page.
        /// </summary>
        public BrowseFragment() : this(-1)
        {
        }

        public BrowseFragment(bool toLast)
        {
            RetainInstance = true;
            _toLast = toLast;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(Resource.Layout.fragment_browse, null);

            _viewPager = v.FindViewById<ViewPager>(Resource.Id.browse_vpNews);

            _adapter = new Adapters.ViewPagerAdapter(ChildFragmentManager, Activity);
            _viewPager.OffscreenPageLimit = _adapter.Count;
            _viewPager.Adapter = _adapter;

            if (_pos != -1 && _pos != 0)
            {
                // Page p, for p from 1 to Count - 2, is interest p - 1.
                if (_pos < _adapter.Count - 1)
                {
                    (Activity as MainActivity).SetActionBarTitle(InterestManager.Instance.UserInterests[_pos - 1].Name);
                }
                _viewPager.CurrentItem = _pos;
            }

            if (_toLast)
            {
                _viewPager.CurrentItem = _adapter.Count - 1;
            }

            _viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
            {
                // The adapter's pages are fixed at creation, so a changed interest count rebuilds
                // the pager on the last interest's page.
                if (_adapter.Items.Count != InterestManager.Instance.UserInterests.Count)
                {
                    (Activity as MainActivity).CreateMainPager(InterestManager.Instance.UserInterests.Count);
                }

                if (_viewPager.CurrentItem == 0)
                {
                    (Activity as MainActivity).SetActionBarTitle(Resources.GetString(Resource.String.browse_destaques));
                }
                else if (_viewPager.CurrentItem <= InterestManager.Instance.UserInterests.Count)
                {
                    (Activity as MainActivity).SetActionBarTitle(InterestManager.Instance.UserInterests[_viewPager.CurrentItem - 1].Name);
                }
                else if (InterestManager.Instance.UserInterests.Count == 0)
                {
                    (Activity as MainActivity).SetActionBarTitle(Resources.GetString(Resource.String.browse_add_tag_title));
                }
                else
                {
                    (Activity as MainActivity).SetActionBarTitle(Resources.GetString(Resource.String.browse_mais));
                }
            };

            return v;
        }
    }
}
