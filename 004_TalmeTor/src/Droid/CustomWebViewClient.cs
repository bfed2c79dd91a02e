/*
 * Decides, for each link its WebView follows, whether the link loads inside that WebView or goes
 * back to the WebView's own handling. The test uses NewsContentActivity's YouTube pattern plus an
 * "m.youtube" check.
 */
using Android.App;
using Android.Graphics;
using Android.Webkit;
using System.Text.RegularExpressions;

namespace TalmeTor.Droid
{
    public class CustomWebViewClient : WebViewClient
    {
        private readonly Activity _context;
        /// <summary>
        /// The field is static, so every instance shares it. Once it is set, later instances no
        /// longer detach themselves for YouTube URLs.
        /// </summary>
        public static bool WebClientIsNull;

        public CustomWebViewClient(Activity context)
        {
            _context = context;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // URLs that are not YouTube links open inside the same WebView and switch a news
            // activity into its "URL open" state.
            if (!Regex.IsMatch(url, NewsContentActivity.YoutubeRegex) && !url.Contains("m.youtube"))
            {
                if (_context is NewsContentActivity newsActivity)
                {
                    newsActivity.SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.x);
                    newsActivity.UrlOpen = true;
                }
                _context.InvalidateOptionsMenu();
                view.LoadUrl(url);
                return true;
            }
            else
            {
                // The first YouTube URL removes this client from its view. Returning false lets
                // the WebView load the URL itself.
                if (!WebClientIsNull)
                {
                    WebClientIsNull = true;
                    view.SetWebViewClient(null);
                }
                return false;
            }
        }
    }
}
