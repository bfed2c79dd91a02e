/*
 * Loads the video list and shows it as a list on phones or a grid on tablets. OnCreateView shows
 * only the progress bar and starts VideosReader.LoadVideos. VideosLoaded then builds a
 * VideosListAdapter over the result, reveals the matching view and hides the progress bar. Tapping
 * an item starts VideoActivity with the video's URL and title as extras, which VideoActivity reads
 * back under the same keys.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalmeTor.Droid.Activities;
using TalmeTor.Droid.Adapters;
using TalmeTor.Fragments;
using TalmeTor.Videos;
using Fragment = Android.Support.V4.App.Fragment;
using Android.Support.V4.Widget;

namespace TalmeTor.Droid.Fragments
{
    public class VideosListFragment : Fragment
    {
        ListView _lvNews;
        ExpandableHeightGridView _grid;
		bool _forTabled;
		ProgressBar _progressBar;
		Video[] videos;
		VideosListAdapter adapter;
		SwipeRefreshLayout _swipeLayout;

		public VideosListFragment(bool forTabled = false)
        {
		    _forTabled = forTabled;
			RetainInstance = true;
        }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.videosListFragment, null);

			_progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
			_swipeLayout = view.FindViewById<SwipeRefreshLayout> (Resource.Id.refresher);
			// With Enabled false, the pull gesture cannot start a refresh. The Refresh handler
			// below reloads through the same VideosLoaded path.
			_swipeLayout.Enabled = false;

			_lvNews = view.FindViewById<ListView>(Resource.Id.listViewNews);
			_grid = view.FindViewById<ExpandableHeightGridView>(Resource.Id.gridViewNews);

            // The list and the grid share one click handler, and only the one matching _forTabled
            // is made visible.
            _lvNews.ItemClick += GridOnItemClick;
			_grid.ItemClick += GridOnItemClick;
			
			_progressBar.Visibility = ViewStates.Visible;
			_lvNews.Visibility = ViewStates.Gone;
			_grid.Visibility = ViewStates.Gone;
            
            Videos.VideosReader.Instance.LoadVideos (VideosLoaded);

			_swipeLayout.Refresh += delegate {
				VideosReader.Instance.LoadVideos (VideosLoaded);	
			};

            return view;
        }

		void VideosLoaded (NorviLia.LoadInfo<Video[]> obj)
		{
			// On failure, the activity shows its no-network error. The progress bar stays visible
			// because the return comes before it is hidden.
			if (obj.Error != null) {
                (Activity as MainActivity).ShowErrorNoNetwork();
			    return;
			}

			// Keeping the array in videos lets GridOnItemClick map a clicked position back to its
			// Video in the same order as the adapter's rows.
			adapter = new VideosListAdapter (Activity, videos = obj.Data, _forTabled);

			if (_forTabled)
			{
			    _grid.Adapter = adapter;
			    _grid.Visibility = ViewStates.Visible;
			} else {
				_lvNews.Adapter = adapter;
				_lvNews.Visibility = ViewStates.Visible;
			}

			_progressBar.Visibility = ViewStates.Gone;
		}

		private void GridOnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
		{
			var video = videos [itemClickEventArgs.Position];
            var intent = new Intent(Activity, typeof(VideoActivity));

			intent.PutExtra ("VIDEOURL", video.VideoUrl);
			intent.PutExtra ("VIDEOTITLE", video.Title);
			StartActivity(intent);
		}
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home opens the left menu and the search action opens SearchActivity. Both cases
                // still call the base handler for the return value.
                case Android.Resource.Id.Home:
                    var a = Activity as MainActivity;
                    if (a != null)
                    {
                        a.OpenLeftMenu();
                    }
                    break;
                case Resource.Id.action_search_id:
                    var intent = new Intent(Activity, typeof(SearchActivity));
                    StartActivity(intent);
                    break;
            }
            return  base.OnOptionsItemSelected(item);
        }
	}
}
