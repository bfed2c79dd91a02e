/*
 * Lets the user pick interests from a grid that drills down in place. Choosing a category swaps in
 * a subcategory adapter and click handler, the Back cell climbs one level, and a leaf toggles that
 * category as an interest. A stack of parent categories and a level counter record the path, so
 * Back restores each parent in turn and, at level 0, the top category grid. The last top cell
 * leaves for the explore pager instead.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
    /// <summary>
    /// Phone page for picking interests from a category grid that drills into subcategories in
    /// place, by swapping the grid's adapter and click handler.
    /// </summary>
    public class PersonalizeFragment : Android.Support.V4.App.Fragment
    {
        private ExpandableHeightGridView _gridCatgs;
        private int _fragToShow;
        /// <summary>
        /// Counts the pushes on _parentCategories, so the two always match. It is 0 while the grid
        /// shows the first level under a top category.
        /// </summary>
        private int _currentLevel = 0;
        private Stack<NorviLia.NewsCategory> _parentCategories = new Stack<NorviLia.NewsCategory>();
        /// <summary>
        /// The category whose subcategories the grid shows; it is null until a top category is
        /// picked.
        /// </summary>
        private NorviLia.NewsCategory _newsCatg;

        /// <summary>
        /// 0 picks the fragment_new_people layout (no interests yet), any other value
        /// fragment_personalize.
        /// </summary>
        public PersonalizeFragment(int fragToShow)
        {
            RetainInstance = true;
            _fragToShow = fragToShow;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(_fragToShow == 0 ? Resource.Layout.fragment_new_people : Resource.Layout.fragment_personalize, null);

            _gridCatgs = v.FindViewById<ExpandableHeightGridView>(Resource.Id.personalize_gridViewCategories);
            _gridCatgs.Adapter = new Adapters.CategoriesGridAdapter(Activity);
            _gridCatgs.ItemClick += GridCategoriesItemClick;
            _gridCatgs.IsExpanded = true;

            Droid.Util.OverrideFonts(Activity, v);
            return v;
        }

        /// <summary>
        /// The last cell opens the explore pager; any other position p is Categories[p + 1].
        /// </summary>
        private void GridCategoriesItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The last cell is checked first, so it never indexes Categories.
            if (e.Position == _gridCatgs.Adapter.Count - 1)
            {
                (Activity as MainActivity).SetContentFrag(new ExploreFragment(), string.Empty);
            }
            else
            {
                // The old handler is removed before the new one is added, so each click reaches
                // exactly one handler.
                _gridCatgs.ItemClick -= GridCategoriesItemClick;
                // The +1 skips Categories[0]: cell 0 opens Categories[1] and cell 2 opens
                // Categories[3].
                _newsCatg = NorviLia.NewsReader.Instance.Categories[e.Position + 1];
                _gridCatgs.Adapter = new Adapters.SubCategoriesGridAdapter(Activity, _newsCatg);
                _gridCatgs.ItemClick += GridSubCategoriesItemClick;
            }
        }

        /// <summary>
        /// Position 0 is the Back cell, so the subcategory at position p is SubCategories[p - 1].
        /// </summary>
        private void GridSubCategoriesItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e.Position == 0)
            {
                if (_currentLevel > 0)
                {
                    _currentLevel--;
                    // Pop brings back the category shown before the last drill-down. For example,
                    // Back at level 2 shows the level-1 category and leaves _currentLevel at 1.
                    _newsCatg = _parentCategories.Pop();
                    _gridCatgs.Adapter = new Adapters.SubCategoriesGridAdapter(Activity, _newsCatg);
                }
                else
                {
                    // At level 0 the stack is empty, so the top grid and its click handler return
                    // instead.
                    _gridCatgs.ItemClick -= GridSubCategoriesItemClick;
                    _gridCatgs.Adapter = new Adapters.CategoriesGridAdapter(Activity);
                    _gridCatgs.ItemClick += GridCategoriesItemClick;
                }
            }
            else if (_newsCatg.SubCategories[e.Position - 1].SubCategories != null)
            {
                // A subcategory that has its own SubCategories is a branch, and the current
                // category is pushed so Back can return to it. For example, cell 3 opens
                // SubCategories[2].
                _currentLevel++;
                _parentCategories.Push(_newsCatg);
                _newsCatg = _newsCatg.SubCategories[e.Position - 1];
                _gridCatgs.Adapter = new Adapters.SubCategoriesGridAdapter(Activity, _newsCatg);
            }
            else
            {
                // A leaf, whose SubCategories is null, is toggled; a true result is announced as
                // added and false as removed.
                var catg = _newsCatg.SubCategories[e.Position - 1];
                if (InterestManager.Instance.AddOrRemoveInterest(catg))
                {
                    Toast.MakeText(Activity, catg.Name + " " + Activity.Resources.GetString(Resource.String.tag_adiciona), ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Activity, catg.Name + " " + Activity.Resources.GetString(Resource.String.tag_removida), ToastLength.Short).Show();
                }
                (_gridCatgs.Adapter as BaseAdapter).NotifyDataSetChanged();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                (Activity as MainActivity).OpenLeftMenu();
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
