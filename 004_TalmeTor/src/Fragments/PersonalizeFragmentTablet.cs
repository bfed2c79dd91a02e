/*
 * Lets the user build interests from a grid that moves through the category tree in place. The
 * same grid switches between a top-level CategoriesGridAdapter and SubCategoriesGridAdapter
 * instances. The click handlers are swapped at each switch so that only one handler is attached at
 * a time. Depth is kept in _currentLevel together with a stack of parent categories. Two static
 * fields carry the last clicked subcategory and the scroll offset over to the next instance, which
 * replays them in OnCreateView.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Java.Lang;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
    public class PersonalizeFragmentTablet : Android.Support.V4.App.Fragment
    {

        private ExpandableHeightGridView _gridCatgs;
        private int _reopenCategoryIndex;
        /// <summary>
        /// Static, so the value outlives this instance. OnCreateView replays it as a second click
        /// after reopening a category.
        /// </summary>
        public static int SubCategoryClicked = -1;

        private int _fragToShow;
        private int _currentLevel = 0;
        /// <summary>
        /// Holds the categories above _newsCatg; its depth always equals _currentLevel.
        /// </summary>
        private Stack<NorviLia.NewsCategory> _parentCategories = new Stack<NorviLia.NewsCategory>();

        private NorviLia.NewsCategory _newsCatg;
        /// <summary>
        /// Static scroll offset saved when an interest is toggled, then reapplied by the next
        /// OnCreateView.
        /// </summary>
        public static int ScrollPosition = 0;
        private ScrollView _sv;

        /// <summary>
        /// This constructor sets _reopenCategoryIndex to -1, so OnCreateView shows the top grid.
        /// </summary>
        public PersonalizeFragmentTablet(int fragToShow)
        {
            RetainInstance = true;
            _reopenCategoryIndex = -1;
            _fragToShow = fragToShow;
        }

        public PersonalizeFragmentTablet(int reopenCategoryIndex, int fragToShow)
        {
            RetainInstance = true;
            _reopenCategoryIndex = reopenCategoryIndex;
            _fragToShow = fragToShow;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            View v;

            // Both layouts must contain personalize_gridViewCategories and personalize_svMain,
            // since the lookups below run for either one.
            if (_fragToShow == 0)
            {
                v = inflater.Inflate(Resource.Layout.fragment_new_people, null);
            }
            else
            {
                v = inflater.Inflate(Resource.Layout.fragment_personalize, null);
            }

            ((MainActivity)Activity).SetActionBarIcon(Resource.Drawable.logo_nav);

            _gridCatgs = v.FindViewById<ExpandableHeightGridView>(Resource.Id.personalize_gridViewCategories);
            _gridCatgs.Adapter = new Adapters.CategoriesGridAdapter(Activity);
            _gridCatgs.ItemClick += GridCategoriesItemClick;
            _gridCatgs.IsExpanded = true;
            _gridCatgs.SetSelection(ScrollPosition);

            if (_reopenCategoryIndex != -1)
            {
                // Simulated clicks go through GridCategoriesItemClick, which swaps in the
                // subcategory adapter. The second click therefore lands on that new adapter and
                // reopens one level deeper.
                _gridCatgs.PerformItemClick(_gridCatgs.Adapter.GetView(_reopenCategoryIndex, null, null), _reopenCategoryIndex, _reopenCategoryIndex);

                if (SubCategoryClicked != -1)
                {
                    _gridCatgs.PerformItemClick(_gridCatgs.Adapter.GetView(SubCategoryClicked, null, null), SubCategoryClicked, SubCategoryClicked);
                }
            }

            Droid.Util.OverrideFonts(Activity, v);

            _sv = v.FindViewById<ScrollView>(Resource.Id.personalize_svMain);
            // Post queues the scroll to run later on the UI thread, after the freshly inflated
            // view is attached, instead of scrolling a view that has not been laid out.
            _sv.Post(new Runnable(delegate
            {
                _sv.ScrollBy(0, ScrollPosition);
            }));

            return v;
        }

        public override void OnResume()
        {
            base.OnResume();
        }


        private void GridCategoriesItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var main = Activity as MainActivity;

            //Video
            if (e.Position == _gridCatgs.Adapter.Count - 1)
            {
                // Opens the explorer on its default page 0.
                main.SetContentFrag(new ExploreFragmentTablet(), string.Empty);
            }
            else//MenuCategory
            {
                // The handler is removed before the new one is added, so a single tap never fires
                // both.
                _gridCatgs.ItemClick -= GridCategoriesItemClick;

                // Grid positions skip Categories[0], the same one-off offset the category list
                // uses.
                _newsCatg = NorviLia.NewsReader.Instance.Categories[e.Position + 1];
                _gridCatgs.Adapter = new Adapters.SubCategoriesGridAdapter(Activity, _newsCatg);
                _gridCatgs.ItemClick += GridSubCategoriesItemClick;
            }
        }

        private void GridSubCategoriesItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            //Voltar
            if (e.Position == 0)
            {
                SubCategoryClicked = -1;
                //Check if has the subcategory / EX: Editoria Conselhos Finanças ( Finanças é subcategory de Conselhos que é subcategory de Editoria )
                if (_currentLevel > 0)
                {
                    _currentLevel--;
                    _newsCatg = _parentCategories.Pop();
                    _gridCatgs.Adapter = new Adapters.SubCategoriesGridAdapter(Activity, _newsCatg);
                }
                else
                {
                    _gridCatgs.ItemClick -= GridSubCategoriesItemClick;
                    _gridCatgs.Adapter = new Adapters.CategoriesGridAdapter(Activity);
                    _gridCatgs.ItemClick += GridCategoriesItemClick;
                }
            }
            else
            {
                //View more
                if (_newsCatg.SubCategories[e.Position - 1].SubCategories != null)
                {
                    _currentLevel++;
                    _parentCategories.Push(_newsCatg);
                    _newsCatg = _newsCatg.SubCategories[e.Position - 1];
                    _gridCatgs.Adapter = new Adapters.SubCategoriesGridAdapter(Activity, _newsCatg);
                    SubCategoryClicked = e.Position;
                }//Insert Category
                else
                {
                    // A true result selects the tag_adiciona message and a false result selects
                    // tag_removida.
                    if (InterestManager.Instance.AddOrRemoveInterest(_newsCatg.SubCategories[e.Position - 1]))
                    {
                        Toast.MakeText(Activity, _newsCatg.SubCategories[e.Position - 1].Name + " " + Activity.Resources.GetString(Resource.String.tag_adiciona), ToastLength.Short).Show();
                    }
                    else
                    {
                        Toast.MakeText(Activity, _newsCatg.SubCategories[e.Position - 1].Name + " " + Activity.Resources.GetString(Resource.String.tag_removida), ToastLength.Short).Show();
                    }
                    // The scroll offset is saved before the adapter refresh so that a later
                    // recreation of this fragment can return to the same spot.
                    ScrollPosition = _sv.ScrollY;

                    (_gridCatgs.Adapter as BaseAdapter).NotifyDataSetChanged();
                }
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.main, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    MainActivity main = Activity as MainActivity;
                    if (main != null)
                    {
                        main.OpenLeftMenu();
                    }

                    break;

                case Resource.Id.home_action_search:
                    (Activity as MainActivity).OpenSearchRightDrawer();
                    break;

                // Resets the left drawer to MainActivity.LeftFrag and its selection to 0. It then
                // rebuilds the main pager, opening page 1 when interests exist and using the
                // default otherwise.
                case Resource.Id.home_browse:
                    (Activity as MainActivity).SupportFragmentManager.BeginTransaction().Replace(Resource.Id.main_drawer_left, MainActivity.LeftFrag).CommitAllowingStateLoss();
                    LeftDrawerMenuFragTablet.SelectedFrag = 0;
                    (Activity as MainActivity).CloseDrawers();

                    if (InterestManager.Instance.UserInterests.Count > 0)
                    {
                        (Activity as MainActivity).CreateMainPagerTablet(1);
                    }
                    else
                    {
                        (Activity as MainActivity).CreateMainPagerTablet();
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

    }
}
