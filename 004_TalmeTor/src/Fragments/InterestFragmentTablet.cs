/*
 * Shows the user's interests as a list in the tablet content frame and routes taps on it. The last
 * row opens the categories screen with favoriting enabled. Every other row is matched by position
 * to an entry in InterestManager's UserInterests and opens a news list for that interest, picking
 * the portrait or landscape tablet list by the current orientation, then closes the drawers. The
 * back arrow puts MainActivity.LeftFrag back into the same frame.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
	public class InterestFragmentTablet : Android.Support.V4.App.Fragment
	{
		ListView _lvTnterests;

		public InterestFragmentTablet()
		{
			// RetainInstance keeps this fragment instance alive across configuration changes such
			// as rotation, so only the view is rebuilt.
			RetainInstance = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = inflater.Inflate(Resource.Layout.InterestFragment, null);
			(Activity as MainActivity).SetActionBarIcon(Resource.Drawable.menu);
			_lvTnterests = view.FindViewById<ListView>(Resource.Id.lvInterests);
			_lvTnterests.Adapter = new InterestAdapter(Activity);

			// The back arrow below replaces this fragment with the shared left-menu fragment held
			// statically on MainActivity, sliding it in from the left.
			_lvTnterests.ItemClick += ItemClick;

			var _ivClose = view.FindViewById<ImageView>(Resource.Id.ivBackArrow);
			_ivClose.Click += (sender, e) =>
                     {
						 (Activity as MainActivity).SupportFragmentManager.BeginTransaction()
                               .SetCustomAnimations(Resource.Animation.left_enter, Resource.Animation.right_out)
                     	.Replace(Resource.Id.frag__content_frame_tablet, MainActivity.LeftFrag).CommitAllowingStateLoss();
                     };

			Util.OverrideFonts(Activity, view);

			return view;
		}

		public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The adapter's last row is not an interest: with three interests the adapter reports
			// Count 4, so position 3 opens the categories screen instead of indexing
			// UserInterests.
			if (e.Position == _lvTnterests.Adapter.Count - 1)
			{
				SubCategoryFragmentTablet.CanFavorite = true;
				(Activity as MainActivity).SupportFragmentManager.BeginTransaction()
                                           .SetCustomAnimations(Resource.Animation.right_enter, Resource.Animation.left_out, Resource.Animation.left_enter, Resource.Animation.right_out)
                                         .Replace(Resource.Id.frag__content_frame_tablet, new CategoriesFragmentTablet()).CommitAllowingStateLoss();

				return;
			}

			// Rows above the last one index UserInterests directly, so the adapter must list
			// interests in the same order.
			var catg = InterestManager.Instance.UserInterests[e.Position];

			// Landscape gets NewsListFragmentTablet and portrait gets
			// NewsListFragmentPortraitTablet. Both are flagged FromInterest and titled with the
			// interest's name.
			if (!Util.OrientationIsPortrait(Activity))
			{
				var f = new NewsListFragmentTablet(catg, true);
				f.FromInterest = true;

				(Activity as MainActivity).SetContentFrag(f, catg.Name);
			}
			else
			{
				var f = new NewsListFragmentPortraitTablet(catg, true);
				f.FromInterest = true;

				(Activity as MainActivity).SetContentFrag(f, catg.Name);
			}

			(Activity as MainActivity).CloseDrawers();
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// The action bar Home button opens the left menu. The null check skips this when
				// the host is not a MainActivity, and the base call still runs afterwards.
				case Android.Resource.Id.Home:
					var activity = Activity as MainActivity;

					if (activity != null)
					{
						activity.OpenLeftMenu();
					}
					break;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
