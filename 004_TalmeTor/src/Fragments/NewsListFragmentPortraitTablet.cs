/*
 * Shows one news category on a portrait tablet as two grids that read the same news list, with
 * swipe-to-refresh and a favourite toggle in the menu. OnCreateView builds both adapters empty,
 * hides the grids behind a progress bar and calls LoadNews. LoadNews uses the shared cache when it
 * already holds the category's news, and otherwise fetches the news and caches them. Either path
 * ends in ShowNews, which refills both adapters and shows the grids. A tap turns a grid position
 * into an index into the category's news, marks that item read, fetches its content and opens
 * NewsContentActivity.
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
	public class NewsListFragmentPortraitTablet : Android.Support.V4.App.Fragment
	{
		NewsCategory _newsCategory;
		LinearLayout _ll;
		ProgressBar _progressBar;

		NewsFirstLineGridsAdapter _adapter;
		GridView _gvNews;

		NewsSecondLineGridPortraitAdapter _adapter2;
		ExpandableHeightGridView _gvNews2;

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
		/// Only the constructor that takes an index sets this; the default -1 is not 0, so the
		/// other constructors always get the news menu.
		/// </summary>
		int _index = -1;

		/// <summary>
		/// In single-category mode the first grid is never shown, and second-grid positions index
		/// the news list directly.
		/// </summary>
		public NewsListFragmentPortraitTablet(NewsCategory newsCategory, bool singleCatg)
		{
			// Keeps this instance and its category and flags across configuration changes such as
			// rotation; the views are still rebuilt in OnCreateView.
			RetainInstance = true;
			_newsCategory = newsCategory;
			IsSingleCategory = singleCatg;
		}

		public NewsListFragmentPortraitTablet(NewsCategory newsCategory, int index)
		{
			RetainInstance = true;
			_newsCategory = newsCategory;
			_index = index;

			IsSingleCategory = false;
		}

		public NewsListFragmentPortraitTablet(NewsCategory newsCategory)
		{
			RetainInstance = true;
			_newsCategory = newsCategory;

			IsSingleCategory = false;
		}

		private void LoadNews()
		{
			// A cache hit skips the network; on a fetch error ShowNews is never reached, so the
			// progress bar stays visible and the grids stay hidden.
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
					// The first load adds to the cache without checking, unlike the refresh
					// handler.
					NewsManager.Instance.NewsCache.AddRange(_newsCategory.News);
					ShowNews();
				});
			}
		}

		private void ShowNews()
		{
			// Does nothing until OnCreateView has created both adapters; each adapter gets the
			// whole list, not a slice of it.
			if (_adapter != null && _adapter2 != null)
			{
				_adapter.News.Clear();
				_adapter.News.AddRange(_newsCategory.News);
				_adapter.NotifyDataSetChanged();

				_adapter2.News.Clear();
				_adapter2.News.AddRange(_newsCategory.News);
				_adapter2.NotifyDataSetChanged();

				_progressBar.Visibility = ViewStates.Gone;

				var param = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.MatchParent);
				param.Gravity = GravityFlags.Top;
				_ll.LayoutParameters = param;

				// With a single category the first grid stays hidden and the second grid is
				// stretched to the parent's height instead.
				if (!IsSingleCategory)
					_gvNews.Visibility = ViewStates.Visible;
				else
					_gvNews2.LayoutParameters.Height = LinearLayout.LayoutParams.MatchParent;

				_gvNews2.Visibility = ViewStates.Visible;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.newsGrid2, null);

			((MainActivity)Activity).SetActionBarIcon(Resource.Drawable.header_logo);

			_ll = view.FindViewById<LinearLayout>(Resource.Id.llSecondLineGridNews);
			_progressBar = view.FindViewById<ProgressBar>(Resource.Id.categoryProgressBar);
			int totalWidth = Util.GetDisplayWidth(Activity);

			_gvNews = view.FindViewById<GridView>(Resource.Id.gvFrontPageNews);
			// Item width is half the display width less 10, e.g. a 1200 px display gives 590.
			_adapter = new NewsFirstLineGridsAdapter(Activity, new List<News>(new News[] { }), true, totalWidth / 2 - 10);
			_gvNews.Adapter = _adapter;
			_gvNews.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(Grid1ItemClick);

			_adapter2 = new NewsSecondLineGridPortraitAdapter(Activity, new List<News>(new News[] { }), IsSingleCategory);
			_gvNews2 = view.FindViewById<ExpandableHeightGridView>(Resource.Id.gvSecondLineNews);
			_gvNews2.Adapter = _adapter2;
			_gvNews2.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(Grid2ItemClick);
			_gvNews2.IsExpanded = true;

			_progressBar.Visibility = ViewStates.Visible;
			_gvNews.Visibility = ViewStates.Gone;
			_gvNews2.Visibility = ViewStates.Gone;

			LoadNews();

			_swipeLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeNewsContent);
			_swipeLayout.Refresh += (object sender, EventArgs e) =>
			{
				NewsReader.Instance.LoadCategoryNews(_newsCategory, loadInfo =>
				{
					// The spinner is stopped before the error check, so a failed refresh does not
					// leave it running.
					_swipeLayout.Refreshing = false;
					if (loadInfo.Error != null)
					{
						(Activity as MainActivity).ShowErrorNoNetwork();
						return;
					}

					_newsCategory.News = loadInfo.Data;

					// The new list has already replaced the category's news; it is added to the
					// cache only when NewsInCache reports it missing.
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
			// newsIndex points into the category's list; re-running ShowNews after the first read
			// refills both grids so they redraw.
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

					// The fetched content is stored on the list entry, and the loaded item becomes
					// the selection before NewsContentActivity starts.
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
			// When the first grid is shown it owns index 0, so second-grid positions shift by one:
			// position 3 opens index 4.
			if (IsSingleCategory)
				LoadNewsContent(e.Position);
			else
				LoadNewsContent(e.Position + 1);
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			// An index of 0 gets the home menu with no favourite item; otherwise the icon follows
			// the current interest state.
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
					// A true result means the category was just added, so the filled icon and the
					// added message follow; false means it was removed.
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

			// The base result is returned for every item, including those handled above.
			return base.OnOptionsItemSelected(item);
		}
	}
}
