/*
 * Lists categories through CategoriesAdapter and opens a SubCategoryFragment for the one tapped,
 * resetting the shared sub-category state first. The Home button's action depends on the static
 * BackFragment, which callers set before showing this screen: it either opens the left menu or
 * rebuilds the main pager with one of two titles.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
	public class CategoriesFragment : Fragment
	{

		private ListView _lvCategory;


		/// <summary>
		/// 0 opens the left menu, 1 and 2 rebuild the main pager with the first or second
		/// bottom-bar title, and any other value does nothing on Home.
		/// </summary>
		public static int BackFragment = 0;

		public CategoriesFragment()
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
			var view = inflater.Inflate(Resource.Layout.categorydetailed_layout, null);
						((MainActivity)this.Activity).SetActionBarIcon(Resource.Drawable.menu_icon);
			_lvCategory = view.FindViewById<ListView>(Resource.Id.detailedcategory_lvcategorylist);

			_lvCategory.Adapter = new CategoriesAdapter(this.Activity);
			_lvCategory.ItemClick += ItemClick;
            
			Util.OverrideFonts(Activity, view);
			return view;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			switch (item.ItemId)
			{
				case global::Android.Resource.Id.Home:
					var mainActivity = Activity as MainActivity;
					if (BackFragment==0){
						if (mainActivity != null)
							((MainActivity)this.Activity).OpenLeftMenu();
					}
					else if (BackFragment==1){
                           
						mainActivity.CreateMainPager(true);

						mainActivity.SetActionBarTitle(Resources.GetString(Resource.String.title_bottom_bar_first));
					}
					else if (BackFragment==2){

						mainActivity.CreateMainPager(true);
						mainActivity.SetActionBarTitle(Resources.GetString(Resource.String.title_bottom_bar_second));
					}

					break;
			}

			return base.OnOptionsItemSelected(item);
		}

		public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Rows are offset by one into Categories, so row 2 opens Categories[3]; the last row
			// is skipped because Position + 1 would pass the end of the array.
			if (e.Position == NewsReader.Instance.Categories.Length - 1)
			{
			}
			else
			{
				// Sub-category depth and the return stack are cleared so the new category starts
				// at its top level.
				SubCategoryFragment.CurrentLevel = 0;
				NewsManager.Instance.ReturnCategories.Clear();
				var selectedItem = NewsReader.Instance.Categories[e.Position + 1];
                NewsManager.Instance.SelectedCategory = selectedItem;
                ((MainActivity)this.Activity).SetContentFragWithAnimation(new SubCategoryFragment(selectedItem), selectedItem.Name);
			}
		}
	}
}
