/*
 * Shows one pager page per entry of NewsManager.CategoriesToShow, keeps every page alive
 * offscreen, and titles the action bar after the category on screen.
 */
using Android.OS;
using Android.Views;
using Android.Support.V4.View;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
    /// <summary>
    /// Phone pager over NewsManager.CategoriesToShow, the subcategories of Categories[1].
    /// </summary>
    public class ExploreFragment : Android.Support.V4.App.Fragment
    {
        private ViewPager _viewPager;

        public ExploreFragment()
        {
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(Resource.Layout.fragment_browse, null);

            _viewPager = v.FindViewById<ViewPager>(Resource.Id.browse_vpNews);
            // The limit equals the page count, so no page is dropped and rebuilt while swiping.
            _viewPager.OffscreenPageLimit = NewsManager.Instance.CategoriesToShow.Count;
            _viewPager.Adapter = new Adapters.ViewPagerExploreAdapter(ChildFragmentManager, Activity);

            (Activity as MainActivity).SetActionBarTitle(NorviLia.NewsReader.Instance.Categories[1].SubCategories[0].Name);

            // Page p is titled CategoriesToShow[p].Name, read from CurrentItem when the event
            // fires. Before the first swipe, the title comes straight from the first subcategory
            // of Categories[1].
            _viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
            {
                (Activity as MainActivity).SetActionBarTitle(NewsManager.Instance.CategoriesToShow[_viewPager.CurrentItem].Name);
            };

            return v;
        }
    }
}
