/*
 * Hosts the tablet browse pager, where the fragment chooses the starting page and keeps the action
 * bar title in line with the page shown. The constructor arguments are stored in fields and read
 * once in OnCreateView. There they pick the first page: either a given position or the final page.
 * The PageSelected handler then re-reads InterestManager's interest list on every page change. It
 * asks MainActivity to rebuild the pager when the adapter's item count no longer matches that
 * list, and it chooses the title from the page index.
 */
using Android.OS;
using Android.Views;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Widget;
using System;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
    public class BrowseFragmentTablet : Android.Support.V4.App.Fragment
    {
        private ViewPager _viewPager;
        private FragmentPagerAdapter _adapter;
        private int _pos;
        private bool _toLast;
        private int _reopenCategoryIndex = -1;

        /// <summary>
        /// Leaves _toLast false, so only _pos decides the first page; RetainInstance keeps these
        /// fields across configuration changes.
        /// </summary>
        public BrowseFragmentTablet(int pos)
        {
            RetainInstance = true;
            _pos = pos;
        }

        /// <summary>
        /// Used when the system recreates the fragment; the pager starts on the highlights page.
        /// </summary>
        public BrowseFragmentTablet() : this(-1)
        {
        }

        /// <summary>
        /// Leaves _pos at 0, which OnCreateView treats the same as -1, so only _toLast can move the
        /// pager away from page 0.
        /// </summary>
        public BrowseFragmentTablet(bool toLast, int reopenCategoryIndex)
        {
            RetainInstance = true;
            _toLast = toLast;
            _reopenCategoryIndex = reopenCategoryIndex;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(Resource.Layout.fragment_browse_tablet, null);

            _viewPager = v.FindViewById<ViewPager>(Resource.Id.browse_vpNews);

            // The reopen index is handed to the adapter unchanged; this fragment never reads it
            // again.
            _adapter = new Adapters.ViewPagerAdapterTablet(ChildFragmentManager, Activity, _reopenCategoryIndex);
            // A limit equal to the page count keeps every page's child fragment alive instead of
            // letting the pager destroy off-screen ones.
            _viewPager.OffscreenPageLimit = _adapter.Count;

            _viewPager.Adapter = _adapter;

            // Page 0 and -1 both leave the pager on its first page and keep the existing title.
            if (_pos != -1 && _pos != 0)
            {
                // The title is set only when _pos is below the last page. Page p shows interest p
                // - 1: with 5 pages and _pos 2, the title is UserInterests[1].Name and the pager
                // opens on page 2.
                if (_pos < _viewPager.Adapter.Count - 1)
                {
                    var s = InterestManager.Instance.UserInterests[_pos - 1].Name;
                    (Activity as MainActivity).SetActionBarTitle(s);
                }
                _viewPager.CurrentItem = _pos;
            }

            // Runs after the _pos branch, so when both apply the final page wins.
            if (_toLast)
            {
                _viewPager.CurrentItem = _adapter.Count - 1;
            }


            _viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
            {
                // A mismatch means interests were added or removed since this adapter was built,
                // so MainActivity is asked to rebuild the pager.
                if ((_viewPager.Adapter as Adapters.ViewPagerAdapterTablet).Items.Count != InterestManager.Instance.UserInterests.Count)
                {
                    (Activity as MainActivity).CreateMainPagerTablet(InterestManager.Instance.UserInterests.Count + 2 - 2);
                }
                

                // Page 0 takes the browse_destaques title, pages 1..Count take interest index - 1,
                // and any later page gets a title depending on whether the user has interests.
                // With 3 interests, page 3 shows UserInterests[2] and page 4 shows browse_mais.
                if (_viewPager.CurrentItem == 0)
                {
                    (Activity as MainActivity).SetActionBarTitle(Resources.GetString(Resource.String.browse_destaques));
                }
                else if (_viewPager.CurrentItem <= InterestManager.Instance.UserInterests.Count)
                {
                    var s = InterestManager.Instance.UserInterests[_viewPager.CurrentItem - 1].Name;
                    (Activity as MainActivity).SetActionBarTitle(s);
                }
                else
                {
                    if (InterestManager.Instance.UserInterests.Count == 0)
                    {
                        (Activity as MainActivity).SetActionBarTitle(Resources.GetString(Resource.String.browse_add_tag_title));
                    }
                    else
                    {
                        (Activity as MainActivity).SetActionBarTitle(Resources.GetString(Resource.String.browse_mais));

                    }
                }
            };

            return v;
        }


        /// <summary>
        /// Both public methods use _viewPager, so they only work after OnCreateView has assigned
        /// it.
        /// </summary>
        public int GetCurrentItem()
        {
            return _viewPager.CurrentItem;
        }

        public void NotifyDataSetChanged()
        {
            _viewPager.Adapter.NotifyDataSetChanged();
        }
    }
}
