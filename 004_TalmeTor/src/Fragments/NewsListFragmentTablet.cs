/*
 * Shows one news category on a tablet as three grids that read the same news list: a first grid
 * two thirds of the display wide, a second grid one third wide, and an expandable third grid.
 * OnCreateView sizes the grids, gives them empty adapters, hides them behind a progress bar and
 * calls LoadNews. LoadNews serves cached news or fetches and caches them, and ShowNews then
 * refills all three adapters and shows the grids; swipe-to-refresh repeats the fetch. A tap opens
 * index 0 from the first grid and index 1 from the second. A third-grid tap opens its position
 * plus 2, or the position itself in single-category mode. The chosen item is marked read, its
 * content is fetched, and NewsContentActivity opens.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Net;

using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
	public class NewsListFragmentTablet : Android.Support.V4.App.Fragment
	{
		NewsCategory _newsCategory;
		LinearLayout _ll;
		ProgressBar _progressBar;

		NewsFirstLineGridsAdapter _adapter;
		GridView _gvNews;

		NewsFirstLineGridsAdapter _adapter2;
		GridView _gvNews2;

		NewsSecondLineGridAdapter _adapter3;
		ExpandableHeightGridView _gvNews3;

		SwipeRefreshLayout _swipeLayout;

		public NewsCategory Category
		{
			get
			{
				return _newsCategory;
			}
		}
		public bool FromInterest { get; set; }
		public bool IsSingleCategory { get; set; }
		/// <summary>
		/// Defaults to -1; only an index of 0 switches the menu to the home menu.
		/// </summary>
		int _index = -1;

		/// <summary>
		/// In single-category mode only the third grid is shown, and its positions index the news
		/// list directly.
		/// </summary>
		public NewsListFragmentTablet(NewsCategory newsCategory, bool singleCatg)
		{
			// Keeps the instance and its fields across configuration changes; the views are still
			// rebuilt in OnCreateView.
			RetainInstance = true;
			_newsCategory = newsCategory;
			IsSingleCategory = singleCatg;
		}

		public NewsListFragmentTablet(NewsCategory newsCategory, int index)
		{
			RetainInstance = true;
			_newsCategory = newsCategory;
			_index = index;

			IsSingleCategory = false;
		}

		public NewsListFragmentTablet(NewsCategory newsCategory)
		{
			RetainInstance = true;
			_newsCategory = newsCategory;

			IsSingleCategory = false;
		}

		private void LoadNews()
		{
			// On a cache hit no fetch runs; on a fetch error ShowNews is skipped, so the progress
			// bar stays visible and the grids stay hidden.
			if (NewsManager.Instance.NewsInCache(_newsCategory.News))
			{
				ShowNews();
			}
			else
			{
				NewsReader.Instance.LoadCategoryNews(_newsCategory, loadInfo =>
				{
					if (loadInfo.Error != null)
					{
						(Activity as MainActivity).ShowErrorNoNetwork();
						return;
					}

					_newsCategory.News = loadInfo.Data;
					// The first load adds to the cache unconditionally, while the refresh handler
					// checks first.
					NewsManager.Instance.NewsCache.AddRange(_newsCategory.News);
					ShowNews();
				});
			}
		}

		private void ShowNews()
		{
			// Does nothing before OnCreateView has built all three adapters; each adapter receives
			// the full list.
			if (_adapter != null && _adapter2 != null && _adapter3 != null)
			{
				_adapter.News.Clear();
				_adapter.News.AddRange(_newsCategory.News);
				_adapter.NotifyDataSetChanged();

				_adapter2.News.Clear();
				_adapter2.News.AddRange(_newsCategory.News);
				_adapter2.NotifyDataSetChanged();

				_adapter3.News.Clear();
				_adapter3.News.AddRange(_newsCategory.News);
				_adapter3.NotifyDataSetChanged();

				_progressBar.Visibility = ViewStates.Gone;

				var param = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.MatchParent);
				param.Gravity = GravityFlags.Top;
				_ll.LayoutParameters = param;

				// A single category keeps the first two grids hidden; the third grid is shown
				// either way.
				if (!IsSingleCategory)
				{
					_gvNews.Visibility = ViewStates.Visible;
					_gvNews2.Visibility = ViewStates.Visible;
				}

				_gvNews3.Visibility = ViewStates.Visible;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Needed for OnCreateOptionsMenu and OnOptionsItemSelected to be called.
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.newsGrid, null);

			((MainActivity)Activity).SetActionBarIcon(Resource.Drawable.header_logo);

			_ll = view.FindViewById<LinearLayout>(Resource.Id.llSecondLineGridNews);
			_progressBar = view.FindViewById<ProgressBar>(Resource.Id.categoryProgressBar);
			int totalWidth = Util.GetDisplayWidth(Activity);

			_gvNews = view.FindViewById<GridView>(Resource.Id.gvFrontPageNews);
			// Integer division: a 1000 px display gives a 666 px first grid with items 323 px wide
			// (666 / 2 - 10), and a 333 px second grid.
			_gvNews.LayoutParameters.Width = (totalWidth / 3) * 2;
			_adapter = new NewsFirstLineGridsAdapter(Activity, new List<News>(new News[] { }), true, ((totalWidth / 3) * 2) / 2 - 10);
			_gvNews.Adapter = _adapter;
			_gvNews.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(Grid1ItemClick);

			// The second grid's adapter gets no item width (false, 0); the grid itself is set to a
			// third of the display below.
			_adapter2 = new NewsFirstLineGridsAdapter(Activity, new List<News>(new News[] { }), false, 0);
			_gvNews2 = view.FindViewById<GridView>(Resource.Id.gvSecondLineNews);
			_gvNews2.Adapter = _adapter2;
			_gvNews2.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(Grid2ItemClick);
			_gvNews2.LayoutParameters.Width = totalWidth / 3;

			_adapter3 = new NewsSecondLineGridAdapter(Activity, new List<News>(new News[] { }), IsSingleCategory);
			_gvNews3 = view.FindViewById<ExpandableHeightGridView>(Resource.Id.gvThirdLineNews);
			_gvNews3.Adapter = _adapter3;
			_gvNews3.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(Grid3ItemClick);
			_gvNews3.IsExpanded = true;

			_progressBar.Visibility = ViewStates.Visible;
			_gvNews.Visibility = ViewStates.Gone;
			_gvNews2.Visibility = ViewStates.Gone;
			_gvNews3.Visibility = ViewStates.Gone;

			// Called only after all three adapters exist, so a cache hit fills them at once.
			LoadNews();

			_swipeLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeNewsContent);
			_swipeLayout.Refresh += (object sender, EventArgs e) =>
			{
				NewsReader.Instance.LoadCategoryNews(_newsCategory, loadInfo =>
				{
					// The spinner stops before the error check, so it also stops on a failed
					// refresh.
					_swipeLayout.Refreshing = false;
					if (loadInfo.Error != null)
					{
						(Activity as MainActivity).ShowErrorNoNetwork();
						return;
					}

					_newsCategory.News = loadInfo.Data;

					// The fresh list replaces the category's news and is added to the cache only
					// when NewsInCache reports it missing.
					if (!NewsManager.Instance.NewsInCache(_newsCategory.News))
						NewsManager.Instance.NewsCache.AddRange(_newsCategory.News);

					ShowNews();
				});
			};

			Util.OverrideFonts(Activity, view);
			return view;
		}

		void LoadNewsContent(int newsIndex)
		{
			// newsIndex indexes the category's list; the first read of an item refills the grids
			// through ShowNews so they redraw.
			NewsManager.Instance.SelectedNews = _newsCategory.News[newsIndex];

			if (!NewsVault.Instance.IsNewsRead(NewsManager.Instance.SelectedNews))
			{
				NewsVault.Instance.NewsRead(NewsManager.Instance.SelectedNews);
				ShowNews();
			}

			NewsReader.Instance.LoadNewsContent(NewsManager.Instance.SelectedNews, loadInfo =>
			{
				// The screen may have been left while the content loaded.
				if (Activity == null)
					return;
				if (loadInfo.Error != null)
				{
					(Activity as MainActivity).ShowErrorNoNetwork();
					return;
				}

				// On success the content is stored on the list entry, and the loaded item replaces
				// the selection before NewsContentActivity starts with parent set to main.
				_newsCategory.News[newsIndex].Content = loadInfo.Data.Content;
				NewsManager.Instance.SelectedNews = loadInfo.Data;

				Intent intent = new Intent(Activity, typeof(NewsContentActivity));
				intent.PutExtra("parent", "main");
				StartActivity(intent);
			});
		}

		void Grid1ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			LoadNewsContent(0);
		}

		void Grid2ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Every tap in the second grid opens index 1, whatever the position.
			LoadNewsContent(1);
		}

		void Grid3ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// When shown, the first two grids own indexes 0 and 1, so third-grid position 2 opens
			// index 4; in single-category mode position 2 opens index 2.
			if (IsSingleCategory)
				LoadNewsContent(e.Position);
			else
				LoadNewsContent(e.Position + 2);
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			// Index 0 gets the home menu with no favourite item; otherwise the favourite icon
			// shows whether the category is already an interest.
			if (_index != 0)
			{
				inflater.Inflate(Resource.Menu.MainActivityNews_menu, menu);

				IMenuItem interestItem = menu.FindItem(Resource.Id.action_interest);

				if (InterestManager.Instance.ContainsCategory(_newsCategory))
					interestItem.SetIcon(Activity.Resources.GetDrawable(Resource.Drawable.ic_favorite));
				else
					interestItem.SetIcon(Activity.Resources.GetDrawable(Resource.Drawable.ic_favorite_empty));
			}
			else
			{
				inflater.Inflate(Resource.Menu.MainActivityHome_menu, menu);
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					(Activity as MainActivity).OpenLeftMenu();
					break;
				case Resource.Id.action_search:
					(Activity as MainActivity).OpenSearchRightDrawer();
					break;
				case Resource.Id.action_interest:
					// A true result from AddOrRemoveInterest means the category was just added, so
					// the filled icon and the added message follow; false means it was removed.
					if (InterestManager.Instance.AddOrRemoveInterest(_newsCategory))
					{
						Toast.MakeText(Activity, string.Format("{0} {1}", _newsCategory.Name, Activity.Resources.GetString(Resource.String.from_add_to_favorites)), ToastLength.Short).Show();
						item.SetIcon(Activity.Resources.GetDrawable(Resource.Drawable.ic_favorite));
					}
					else
					{
						item.SetIcon(Activity.Resources.GetDrawable(Resource.Drawable.ic_favorite_empty));
						Toast.MakeText(Activity, string.Format("{0} {1}", _newsCategory.Name, Activity.Resources.GetString(Resource.String.removed)), ToastLength.Short).Show();
					}
					break;
			}

			// Returns the base result for every item, including those handled above.
			return base.OnOptionsItemSelected(item);
		}
	}
}
