/*
 * Lists the news of one category. The list hides behind a progress bar until the stories come from
 * NewsManager's cache or from NewsReader, and pull to refresh always reloads them from NewsReader.
 * Tapping a row marks the story read, loads its content and opens NewsContentActivity. The options
 * menu depends on _index: the home page gets the home menu, and every other list gets a star that
 * adds or removes the category as an interest.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Widget;
using Android.Views;

using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
	/// <summary>
	/// Phone list of one news category: row p is story p, row 0 drawn as the highlight.
	/// </summary>
	public class NewsListFragment : Android.Support.V4.App.Fragment
	{
		NewsCategory _newsCategory;
		ProgressBar _progressBar;
		NewsListAdapter _adapter;
		ListView _lvNews;
		SwipeRefreshLayout _swipeLayout;

		public bool FromInterest { get; set; }
		/// <summary>
		/// The home pager's position (0 is the latest news page with the home menu); -1 otherwise.
		/// </summary>
		int _index = -1;

		public NewsListFragment(NewsCategory newsCategory, int index)
		{
			RetainInstance = true;
			_newsCategory = newsCategory;
			_index = index;
		}

		/// <summary>
		/// Leaves _index at -1, so this list never gets the home menu.
		/// </summary>
		public NewsListFragment(NewsCategory newsCategory)
		{
			RetainInstance = true;
			_newsCategory = newsCategory;
		}

		private void LoadNews()
		{
			// The check runs on the category's current list, so a hit shows what News already
			// holds without a request.
			if (NewsManager.Instance.NewsInCache(_newsCategory.News))
			{
				ShowNews();
			}
			else
			{
				// On an error ShowNews is never called, so the progress bar stays on screen.
				NewsReader.Instance.LoadCategoryNews(_newsCategory, loadInfo =>
				{
					if (loadInfo.Error != null)
					{
						(Activity as MainActivity).ShowErrorNoNetwork();
						return;
					}

					_newsCategory.News = loadInfo.Data;
					// This path adds to the cache without checking first, unlike the refresh path
					// below, which checks NewsInCache.
					NewsManager.Instance.NewsCache.AddRange(_newsCategory.News);
					ShowNews();
				});
			}
		}

		private void ShowNews()
		{
			if (_adapter != null)
			{
				// The adapter keeps its own list, so that list is refilled from _newsCategory.News
				// rather than replaced.
				_adapter.News.Clear();
				_adapter.News.AddRange(_newsCategory.News);
				_adapter.NotifyDataSetChanged();

				_progressBar.Visibility = ViewStates.Gone;
				_lvNews.Visibility = ViewStates.Visible;
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.fragment_news_list, null);

			((MainActivity)Activity).SetActionBarIcon(Resource.Drawable.menu_icon);

			_progressBar = view.FindViewById<ProgressBar>(Resource.Id.newslist_progress);
			_lvNews = view.FindViewById<ListView>(Resource.Id.newslist_lvnews);
			_adapter = new NewsListAdapter(Activity, new List<News>(), _index);
			_lvNews.Adapter = _adapter;
			_lvNews.ItemClick += ItemClick;

			// ShowNews reverses these two states once the stories are in.
			_progressBar.Visibility = ViewStates.Visible;
			_lvNews.Visibility = ViewStates.Gone;

			// This runs after the adapter and views exist, because a cache hit calls ShowNews at
			// once.
			LoadNews();

			_swipeLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.newslist_swipe);
			_swipeLayout.Refresh += (object sender, EventArgs e) =>
			{
				NewsReader.Instance.LoadCategoryNews(_newsCategory, loadInfo =>
				{
					// The spinner stops before the error check, so a failed refresh does not leave
					// it spinning.
					_swipeLayout.Refreshing = false;
					if (loadInfo.Error != null)
					{
						(Activity as MainActivity).ShowErrorNoNetwork();
						return;
					}

					_newsCategory.News = loadInfo.Data;

					if (!NewsManager.Instance.NewsInCache(_newsCategory.News))
						NewsManager.Instance.NewsCache.AddRange(_newsCategory.News);

					ShowNews();
				});
			};

			Util.OverrideFonts(Activity, view);
			return view;
		}

		void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			int newsIndex = e.Position;
			// Row p is News[p]; newsIndex is kept so the callback writes the content back to that
			// same row.
			NewsManager.Instance.SelectedNews = _newsCategory.News[newsIndex];

			if (!NewsVault.Instance.IsNewsRead(NewsManager.Instance.SelectedNews))
			{
				NewsVault.Instance.NewsRead(NewsManager.Instance.SelectedNews);
				// The list is refilled so the row redraws after the story is marked read; a story
				// already read skips both steps.
				ShowNews();
			}

			NewsReader.Instance.LoadNewsContent(NewsManager.Instance.SelectedNews, loadInfo =>
			{
				if (loadInfo.Error != null)
				{
					(Activity as MainActivity).ShowErrorNoNetwork();
					return;
				}

				// The loaded content is copied onto the listed story, and SelectedNews becomes the
				// loaded object before the content activity starts.
				_newsCategory.News[newsIndex].Content = loadInfo.Data.Content;
				NewsManager.Instance.SelectedNews = loadInfo.Data;

				Intent intent = new Intent(Activity, typeof(NewsContentActivity));
				intent.PutExtra("parent", "main");
				StartActivity(intent);
			});
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			// Every _index other than 0, including -1, gets the news menu. Its star is full when
			// the category is already an interest.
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
					StartActivity(new Intent(Activity, typeof(SearchActivity)));
					break;
				case Resource.Id.action_interest:
					// A true result is treated as added and false as removed, and the icon and
					// toast follow that result.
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

			return base.OnOptionsItemSelected(item);
		}
	}
}
