/*
 * Shows the top-level news categories as a list inside the left drawer. Tapping an entry either
 * shows a toast for the final row or swaps the drawer to a SubCategoryFragmentTablet for the
 * chosen category. The back image restores MainActivity.LeftFrag in the same drawer slot.
 */
using Android.OS;
using Android.Views;
using Android.Support.V4.App;
using Android.Widget;
using System;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
    public class CategoriesFragmentTablet : Android.Support.V4.App.Fragment
    {
        private ListView _lvCategory;

        public CategoriesFragmentTablet()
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
            View v = inflater.Inflate(Resource.Layout.fragment_categories, null);

            _lvCategory = v.FindViewById<ListView>(Resource.Id.categ_lv);
            _lvCategory.Adapter = new Adapters.CategoriesAdapter(Activity);
            _lvCategory.ItemClick += ItemClick;

            ImageView btnBack = v.FindViewById<ImageView>(Resource.Id.categ_ivBack);
            // CommitAllowingStateLoss lets the swap run even after the activity has saved its
            // state, at the price that the change can be lost if the activity is restored.
            btnBack.Click += delegate (object sender, EventArgs e) {
                (Activity as MainActivity).SupportFragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right).Replace(Resource.Id.main_drawer_left, MainActivity.LeftFrag).CommitAllowingStateLoss();
            };

            Droid.Util.OverrideFonts(Activity, v);

            return v;
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {


            // The last list row is compared against Categories.Length - 1, so the list is expected
            // to hold one entry fewer than Categories.
            if (e.Position == NorviLia.NewsReader.Instance.Categories.Length - 1)
            {
                Toast.MakeText(Activity, "Video Click", ToastLength.Long).Show();
            }
            else
            {
                // List rows are shifted by one, so Categories[0] never appears. Row 2 opens
                // Categories[3].
                var newsCatg = NorviLia.NewsReader.Instance.Categories[e.Position + 1];
                NewsManager.Instance.SelectedCategory = newsCatg;
                // Resets the shared level counter and the return stack before the new subcategory
                // fragment starts, so navigation always begins again at the top of the chosen
                // category.
                SubCategoryFragmentTablet.CurrentLevel = 0;
                NewsManager.Instance.ReturnCategories.Clear();

                (Activity as MainActivity).SupportFragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.enter_from_bottom, Resource.Animation.exit_to_top, Resource.Animation.enter_from_left, Resource.Animation.exit_to_right).Replace(Resource.Id.main_drawer_left, new SubCategoryFragmentTablet(newsCatg)).CommitAllowingStateLoss();
            }
        }

    }
}
