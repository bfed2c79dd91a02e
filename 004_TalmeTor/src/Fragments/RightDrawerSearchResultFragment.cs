/*
 * Right-drawer search screen. It restores the last title and query from NewsManager and recolours
 * the SearchView's internal plate and text field, found through framework ids. It lists
 * NewsManager.SearchNews through SearchResultsAdapter. A submitted query runs one search at a
 * time; the results go into SearchNews and the drawer is reopened as either the empty-search view
 * or the results view. Tapping a result loads its content and then opens NewsContentActivity
 * marked as coming from search.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;

using TalmeTor.Adapters;
using TalmeTor.Droid;

using TalmeTor.NorviLia;


namespace TalmeTor.Fragments
{
	public class RightDrawerSearchResultFragment : Android.Support.V4.App.Fragment
	{
		ListView _lv;
		ImageView _ivClose;
		TextView _tvTitle;

		public RightDrawerSearchResultFragment()
		{
			this.RetainInstance = true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Set when a search starts and cleared in its callback, on both success and error.
		/// </summary>
		bool _searching;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.HasOptionsMenu = true;

			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.RightDrawerSearchResultLayout, null);

			_ivClose = view.FindViewById<ImageView>(Resource.Id.imageViewClose);
			_ivClose.Click += BackClick;
			_tvTitle = view.FindViewById<TextView>(Resource.Id.textViewTitle);
			// Title and query come from NewsManager, so a rebuilt view shows the previous search.
			_tvTitle.Text = NewsManager.Instance.SearchTitle;

			SearchView sv = view.FindViewById<SearchView>(Resource.Id.searchView_resultnews);

			// GetIdentifier looks up the framework view id by name and returns 0 if none exists;
			// the plate is null-checked before use.
			int searchPlateId = sv.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
			View searchPlateView = sv.FindViewById(searchPlateId);

			if (searchPlateView != null)
            {
				searchPlateView.SetBackgroundColor(Color.White);
            }

			int searchTextId = sv.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
			TextView searchText = (TextView)sv.FindViewById(searchTextId);
			searchText.SetTextColor(Color.Black);

            if (NewsManager.Instance.SearchQuery != null)
            {
				searchText.Text = NewsManager.Instance.SearchQuery;
            }

			// The hint is built as HTML so that it shows grey and italic.
			sv.SetQueryHint(Android.Text.Html.FromHtml("<font color = #aaaaaa><i>" + Resources.GetString(Resource.String.search_hint) + "</i></font>"));

			_lv = view.FindViewById<ListView>(Resource.Id.listView_results);
			_lv.Adapter = new SearchResultsAdapter(this.Activity);
			_lv.ItemClick += ListViewResultClick;

			sv.QueryTextSubmit += (sender, e) =>
			{
				// Submits are ignored while a search is still outstanding.
				if (_searching)
					return;

				_searching = true;
				Util.HideKeyboard(sv, this.Activity);

				// Title and query are stored before the request, so whichever drawer opens next
				// can show them.
				NewsManager.Instance.SearchTitle = this.Activity.Resources.GetString(Resource.String.resultsfor);
				NewsManager.Instance.SearchQuery = e.Query;
				NewsReader.Instance.SearchNews(e.Query, (obj) =>
				{
					_searching = false;

					if (obj.Error == null)
					{
						// Clearing before AddRange replaces the results rather than appending.
						NewsManager.Instance.SearchNews.Clear();
						NewsManager.Instance.SearchNews.AddRange(obj.Data);

						// Zero results set EmptySearch and reopen the search drawer instead of the
						// results list.
						if (NewsManager.Instance.SearchNews.Count == 0)
						{
							NewsManager.Instance.EmptySearch = true;
							(this.Activity as MainActivity).OpenSearchRightDrawer();
						}
						else
						{
							(this.Activity as MainActivity).OpenSearchResultRightDrawer();
						}

						return;
					}
					(this.Activity as MainActivity).ShowErrorNoNetwork();
				});
				
			};

			Util.OverrideFonts(this.Activity, view);

			return view;
		}

		void ListViewResultClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
		{
			// The tapped position is used directly as an index into SearchNews.
			NewsManager.Instance.SelectedNews = NewsManager.Instance.SearchNews[itemClickEventArgs.Position];

			NewsReader.Instance.LoadNewsContent(NewsManager.Instance.SelectedNews, (loadInfo) =>
			{
				if (loadInfo.Error != null)
				{
					(this.Activity as MainActivity).ShowErrorNoNetwork();
					return;
				}

				// The loaded content is copied onto SelectedNews before the activity starts.
				NewsManager.Instance.SelectedNews.Content = loadInfo.Data.Content;

				Intent intent = new Intent(this.Activity, typeof(NewsContentActivity));
                // Marks the search screen as the parent of the opened article.
                intent.PutExtra("parent", "search");
				this.StartActivity(intent);
			});

		}

		/// <summary>
		/// Closing returns to the search drawer.
		/// </summary>
		void BackClick(object sender, EventArgs e)
		{
			(this.Activity as MainActivity).OpenSearchRightDrawer();
		}
	}
}
