using Android.OS;
using Android.Views;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
    /// <summary>
    /// Phone list of one category's subcategories; a leaf opens its news, a branch a deeper list.
    /// Back is handled by MainActivity.OnBackPressed through CurrentLevel.
    /// </summary>
    public class SubCategoryFragment : Android.Support.V4.App.Fragment
    {
        ListView _lvSubCategory;
        NewsCategory _newsCatg;

        /// <summary>
        /// Shared with SubCategoryAdapter, which hides the stars when false.
        /// </summary>
        public static bool CanFavorite = true;
        /// <summary>
        /// 0 is the top subcategory level; above it the list gains a first row for the current
        /// category's own stories.
        /// </summary>
        public static int CurrentLevel = 0;

        public SubCategoryFragment(NewsCategory nc)
        {
            RetainInstance = true;
            _newsCatg = nc;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_subcategory, null);
            _lvSubCategory = view.FindViewById<ListView>(Resource.Id.subcategory_lvsubcategories);
            _lvSubCategory.Adapter = new SubCategoryAdapter(Activity, _newsCatg);
            _lvSubCategory.ItemClick += ItemClick;

            Util.OverrideFonts(Activity, view);
            return view;
        }

        /// <summary>
        /// Rows map to SubCategories by position, shifted by one when CurrentLevel &gt; 0.
        /// </summary>
        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var main = Activity as MainActivity;
            NewsCategory newsCatg;

            if (CurrentLevel > 0)
            {
                if (e.Position == 0)
                {
                    main.SetContentFragWithAnimation(new NewsListFragment(_newsCatg), _newsCatg.Name);
                    return;
                }
                newsCatg = _newsCatg.SubCategories[e.Position - 1];
            }
            else
            {
                newsCatg = _newsCatg.SubCategories[e.Position];
            }

            if (newsCatg.SubCategories == null)
            {
                main.SetContentFragWithAnimation(new NewsListFragment(newsCatg), newsCatg.Name);
            }
            else
            {
                CurrentLevel++;
                NewsManager.Instance.ReturnCategories.Push(NewsManager.Instance.SelectedCategory);
                NewsManager.Instance.SelectedCategory = newsCatg;
                main.SetContentFragWithAnimation(new SubCategoryFragment(newsCatg), newsCatg.Name);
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
