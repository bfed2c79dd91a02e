/*
 * Runs the right-hand search drawer: a search box, a list of themes, and a progress bar.
 * Submitting a query or tapping a theme hides the list, shows the progress bar, and loads news
 * through NewsReader. On success it fills NewsManager's shared SearchNews, SearchTitle and
 * SearchQuery, then asks MainActivity to open the results drawer. An empty text search instead
 * sets NewsManager.EmptySearch and reopens the search drawer. That flag is then consumed by
 * OnCreateView to show a "no news found" heading once. On load errors the themes come back and the
 * network error is shown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
	public class RightDrawerSearchFragment : Android.Support.V4.App.Fragment
	{
		TextView _tvThemes;
		ListView _lvThemes;

		ProgressBar _progressBar;

		/// <summary>
		/// Exposes the search box so other code can reach it. It stays null until OnCreateView has
		/// run.
		/// </summary>
		public SearchView SV { get { return _sv; } }

		ImageView _ivClose;
		SearchView _sv;

		/// <summary>
		/// Set while a text search is in flight, so repeated Enter presses do not start overlapping
		/// searches. It is cleared as soon as the callback runs, whether or not the search
		/// succeeded.
		/// </summary>
		bool _searching;

		public RightDrawerSearchFragment()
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

			var view = inflater.Inflate(Resource.Layout.SearchRightMenu, null);

			_tvThemes = view.FindViewById<TextView>(Resource.Id.tvThemes);

			// Reads and resets the flag in one step, so the "no news found" heading appears only
			// on the first view built after an empty search.
			if (NewsManager.Instance.EmptySearch)
			{
				NewsManager.Instance.EmptySearch = false;
				_tvThemes.SetPadding(0, 30, 0, 20);
				_tvThemes.TextSize = 16;
				_tvThemes.Text = Resources.GetString(Resource.String.no_news_found);
				_tvThemes.SetTextColor(Android.Graphics.Color.White);
			}



			_ivClose = view.FindViewById<ImageView>(Resource.Id.ivClose);
			_ivClose.Click += CloseMenuClick;

			_sv = view.FindViewById<SearchView>(Resource.Id.svSearch);
			// The search box's inner plate and text field are looked up by platform resource name.
			// The plate is recoloured only if it is found, but the text field is cast and used
			// without a null check.
			var id = _sv.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
			var searchPlateView = _sv.FindViewById(id);

			if (searchPlateView != null)
			{
				searchPlateView.SetBackgroundColor(Android.Graphics.Color.White);
			}

			int searchTextViewId = _sv.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);

			var searchTextView = (TextView)_sv.FindViewById(searchTextViewId);
			searchTextView.SetTextColor(Android.Graphics.Color.Black);

			//Caso tenha trocado a orientação e estivesse fazendo busca
			if (NewsManager.Instance.SearchQuery != null)
			{
				// Clearing the query after restoring it means the text is refilled only once.
				searchTextView.Text = NewsManager.Instance.SearchQuery;
				NewsManager.Instance.SearchQuery = null;
			}
			

			// The hint is built as HTML so it shows in grey italics.
			_sv.SetQueryHint(Android.Text.Html.FromHtml("<font color = #aaaaaa><i>" + Resources.GetString(Resource.String.search_hint) + "</i></font>"));

			_lvThemes = view.FindViewById<ListView>(Resource.Id.lvThemes);
            _lvThemes.Adapter = new SearchThemesAdapter(Activity);

            _lvThemes.ItemClick += ListViewThemeClick;


			_sv.QueryTextSubmit += (sender, e) =>
			{
				//Inicia busca quando aperta ENTER

				if (_searching)
					return;

				_searching = true;

				Util.HideKeyboard(_sv, Activity);

				// The progress bar replaces both the heading and the themes list while the search
				// runs.
				_progressBar.Visibility = ViewStates.Visible;
				_tvThemes.Visibility = ViewStates.Gone;
				_lvThemes.Visibility = ViewStates.Gone;

				NewsManager.Instance.SearchTitle = Resources.GetString(Resource.String.left_menu_searching_for);
				// The query is stored before the request starts, so it is available if the view is
				// rebuilt mid-search.
				NewsManager.Instance.SearchQuery = e.Query;

				NewsReader.Instance.SearchNews(e.Query, (loadInfo) =>
				                               	{
				                               		_searching = false;

													if (loadInfo.Error == null)
													{
														// A successful load replaces the shared results
														// instead of appending to them. If zero results come
														// back, the code takes the empty-search path instead
														// of opening the results.
														NewsManager.Instance.SearchNews.Clear();
														NewsManager.Instance.SearchNews.AddRange(loadInfo.Data);
														
														if (NewsManager.Instance.SearchNews.Count == 0)
														{
															NewsManager.Instance.EmptySearch = true;
															(Activity as MainActivity).OpenSearchRightDrawer();
														}
														else
															(Activity as MainActivity).OpenSearchResultRightDrawer();
													}
													else
													{
														(Activity as MainActivity).ShowErrorNoNetwork();
														// The error path restores the themes view. The
														// success paths leave it hidden, because they move
														// to another drawer.
														_progressBar.Visibility = ViewStates.Gone;
														_tvThemes.Visibility = ViewStates.Visible;
														_lvThemes.Visibility = ViewStates.Visible;
													}
				                               	});
			};

			// The progress bar is looked up after the submit handler is attached. That works
			// because the handler only reads it when a query is submitted, after this method has
			// returned.
			_progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

			Util.OverrideFonts(Activity, view);

			return view;
		}

		private void ListViewThemeClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Theme rows index the subcategories of Categories[1]. For example, tapping row 2
			// selects Categories[1].SubCategories[2].
			NewsManager.Instance.SelectedCategory = NewsReader.Instance.Categories[1].SubCategories[e.Position];

			NewsManager.Instance.SearchNews.Clear();

			Util.HideKeyboard(_sv, Activity);

			// If the category's news is already cached, the results drawer opens at once with no
			// request and no progress bar. SearchQuery is cleared so a theme is not treated as a
			// text query.
			if (NewsManager.Instance.NewsInCache(NewsManager.Instance.SelectedCategory.News))
			{
				NewsManager.Instance.SearchTitle = NewsManager.Instance.SelectedCategory.Name;
				NewsManager.Instance.SearchQuery = null;

				NewsManager.Instance.SearchNews.AddRange(NewsManager.Instance.SelectedCategory.News);

				(Activity as MainActivity).OpenSearchResultRightDrawer();

				return;
			}

			_progressBar.Visibility = ViewStates.Visible;
            _tvThemes.Visibility = ViewStates.Gone;
            _lvThemes.Visibility = ViewStates.Gone;

			NewsReader.Instance.LoadCategoryNews(NewsManager.Instance.SelectedCategory, (loadInfo) =>
			                                     {
													// On load error the themes come back in place of the
													// progress bar.
													if (loadInfo.Error != null)
													{
														(Activity as MainActivity).ShowErrorNoNetwork(); 
														_progressBar.Visibility = ViewStates.Gone;
														_tvThemes.Visibility = ViewStates.Visible;
														_lvThemes.Visibility = ViewStates.Visible;
									 					return;
													}

													NewsManager.Instance.SearchTitle = NewsManager.Instance.SelectedCategory.Name;
													NewsManager.Instance.SearchQuery = null;

													// The results are cleared again here, because they
													// were cleared before the request and could have
													// been filled in the meantime.
													NewsManager.Instance.SearchNews.Clear();

													NewsManager.Instance.SearchNews.AddRange(loadInfo.Data);

													(Activity as MainActivity).OpenSearchResultRightDrawer();
			                                     });
		}

		private void CloseMenuClick(object sender, EventArgs e)
		{
			(Activity as MainActivity).CloseDrawers();
		}
	}
}
