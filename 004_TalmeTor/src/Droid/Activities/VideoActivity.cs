/*
 * Plays a video page in a WebView. OnCreate configures the WebView and wires up the chrome and
 * view clients, OnResume loads the URL from the "VIDEOURL" intent extra, and OnPause swaps the
 * page for empty content. OnCreate runs before every OnResume, so _wvNews is always set when a URL
 * loads. The chrome client receives the video FrameLayout, the action bar and the full-screen
 * button, so full-screen handling is done there.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace TalmeTor.Droid.Activities
{
    /// <summary>
    /// Declaring screen size and orientation changes here means rotation does not recreate the
    /// activity, so the WebView and its loaded page survive.
    /// </summary>
    [Activity(Label = "Video", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class VideoActivity : BaseActivity
    {
        WebView _wvNews;
        CustomWebChromeClient _client;

        #region BaseActivity

        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.ActivityVideo;
            }
        }

        #endregion
        
        protected override void OnPause()
        {
            // Loading empty HTML replaces the video page, so the page is unloaded while the
            // activity is paused; OnResume then loads the extra's URL again from the start.
            _wvNews.LoadData("", "text/HTML", "UTF-8");
            base.OnPause();
        }
        
        protected override void OnResume()
        {
            base.OnResume();
             
            var url = this.Intent.GetStringExtra("VIDEOURL");

            _wvNews.LoadUrl(url);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _wvNews = FindViewById<WebView>(Resource.Id.wvVideo);
            _wvNews.Settings.JavaScriptEnabled = true;
            _wvNews.Settings.AllowContentAccess = true;
            _wvNews.Settings.PluginsEnabled = true;
            _wvNews.Settings.SetPluginState(Android.Webkit.WebSettings.PluginState.On);
            _wvNews.Settings.AllowFileAccess = true;
            _wvNews.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            var fullScreenImage = FindViewById<ImageView>(Resource.Id.btnFullScreen);
            var videoLayout = FindViewById<FrameLayout> (Resource.Id.video_layout);
            _client = new CustomWebChromeClient(this, _wvNews, videoLayout, SupportActionBar, fullScreenImage);
            _wvNews.SetWebChromeClient(_client);
            // A non-YouTube URL opens in this page too.
            _wvNews.SetWebViewClient(new CustomWebViewClient (this));
            Title = this.Intent.GetStringExtra ("VIDEOTITLE");
            FindViewById<FrameLayout> (Resource.Id.mainR).Visibility = ViewStates.Invisible;
        }			

        public override void OnBackPressed()		
        {            
            base.OnBackPressed();	
        }
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {			
            // Up in the action bar acts like Back. Every item, Home or not, is reported as handled
            // by returning true.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
            }

            return true;
        }
    }
}
