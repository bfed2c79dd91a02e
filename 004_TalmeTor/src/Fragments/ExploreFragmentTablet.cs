/*
 * Pages through the subcategories of Categories[1] on a tablet, opening at a given page (0 by
 * default) and keeping the action bar title updated. The first title is set directly. Later titles
 * come from the PageSelected handler, which looks up NewsManager.CategoriesToShow by the current
 * page index.
 */
using Android.OS;
using Android.Views;
using Android.Support.V4.View;
using Android.Support.V4.App;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
    public class ExploreFragmentTablet : Android.Support.V4.App.Fragment
    {
        private ViewPager _viewPager;
        private FragmentPagerAdapter _adapter;
        private int _pos;

        public ExploreFragmentTablet(int pos)
        {
            RetainInstance = true;
            _pos = pos;
        }

        public ExploreFragmentTablet()
        {
            RetainInstance = true;
            _pos = 0;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(Resource.Layout.fragment_browse_tablet, null);

            _viewPager = v.FindViewById<ViewPager>(Resource.Id.browse_vpNews);
            // The limit matches the subcategory count, so every page stays in memory.
            _viewPager.OffscreenPageLimit = NorviLia.NewsReader.Instance.Categories[1].SubCategories.Length;

            _adapter = new Adapters.ViewPagerExploreAdapterTablet(ChildFragmentManager, Activity);
            _viewPager.Adapter = _adapter;

            // Set before PageSelected is attached, so the first title must be set by hand just
            // below.
            _viewPager.CurrentItem = _pos;

            var s = NorviLia.NewsReader.Instance.Categories[1].SubCategories[_pos].Name;
            (Activity as MainActivity).SetActionBarTitle(s);

            _viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
            {
                // Indexes CategoriesToShow by page position, so that list must have at least as
                // many entries as the pager has pages.
                var z = Droid.NewsManager.Instance.CategoriesToShow[_viewPager.CurrentItem].Name;
                (Activity as MainActivity).SetActionBarTitle(z);
            };

            return v;
        }

        public int GetCurrentItem()
        {
            return _viewPager.CurrentItem;
        }
    }
}
