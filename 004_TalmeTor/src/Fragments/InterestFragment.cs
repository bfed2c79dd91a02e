/*
 * Lists the user's interests through InterestAdapter. The last row opens the category browser with
 * favoriting enabled and Home set to open the left menu; every other row opens a NewsListFragment
 * for the interest at that index, marked as coming from interests.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
	public class InterestFragment : Fragment
	{

		private ListView _lvTnterests;

		public InterestFragment()
		{
			RetainInstance = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			HasOptionsMenu = true;

			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.myinterestlist_layout, null);
			((MainActivity)this.Activity).SetActionBarIcon(Resource.Drawable.menu_icon);
			_lvTnterests = view.FindViewById<ListView>(Resource.Id.myinterestlist_lvcontainer);

			_lvTnterests.Adapter = new InterestAdapter(this.Activity);
			_lvTnterests.ItemClick += ItemClick;

			Util.OverrideFonts(Activity, view);
			return view;
		}


		public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{

			// The last row is the entry to add interests rather than an interest itself.
			if (e.Position == _lvTnterests.Adapter.Count-1)
			{
				// Home on the categories screen will open the left menu, and sub-categories there
				// allow favoriting.
				CategoriesFragment.BackFragment = 0;
				SubCategoryFragment.CanFavorite = true;
				((MainActivity)this.Activity).SetContentFragWithAnimation(new CategoriesFragment(), Resources.GetString(Resource.String.title_categories));
			}
			else
			{
				// Rows before the last map one-to-one to UserInterests.
				var category = InterestManager.Instance.UserInterests[e.Position];
				var fragment = new NewsListFragment(category);
				fragment.FromInterest = true;
				((MainActivity)this.Activity).SetContentFragWithAnimation(fragment, category.Name);
			}
		}


		/// <summary>
		/// Adds no menu items and does not call the base method.
		/// </summary>
		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			switch (item.ItemId)
			{
				case global::Android.Resource.Id.Home:
					var mainActivity = Activity as MainActivity;
					if (mainActivity != null)
						((MainActivity)this.Activity).OpenLeftMenu();
					break;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
