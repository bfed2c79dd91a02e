/*
 * Shows one news article in a WebView and handles what can be done with it: liking its categories,
 * sharing it, saving it to read later and playing embedded YouTube videos full screen. The page is
 * built in code from NewsManager.Instance.SelectedNews, after PutYoutubeIframe has turned its
 * YouTube links into iframes. UrlOpen tracks whether a linked page has replaced the article, and
 * Back rebuilds the article page when it has. CustomWebChromeClient swaps the WebView for a
 * full-screen video frame and back. MyScrollListener gates a SwipeRefreshLayout on a list's scroll
 * position.
 */
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Webkit;
using TalmeTor.Fragments;
using System;
using TalmeTor.Adapters;
using System.Text;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using TalmeTor.NorviLia;
using Android.Preferences;

namespace TalmeTor.Droid
{
    /// <summary>
    /// Activity that holds the fragment showing single news item.
    /// </summary>
    [Activity(Label = "SingleNews", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class NewsContentActivity : BaseActivity
    {
        WebView _wvNews;
        /// <summary>
        /// Overlay list of the article's categories; it stays hidden until the switch-category menu
        /// item fades it in.
        /// </summary>
        ListView _lvCategory;
        //Regex to get youtube link.
        public static readonly string YoutubeRegex = @"https?:\/\/(?:www\.)?youtu(?:\.be|be\.com)/(?:.*v(?:/|=)|(?:.*/)?)([a-zA-Z0-9-_]+)";

        protected override int LayoutResource => Resource.Layout.news_content_activity;

        /// <summary>
        /// Set by PutYoutubeIframe to the last YouTube link it matched.
        /// </summary>
        string _youtubeLink;

        CustomWebChromeClient _client;

        /// <summary>
        /// True while the WebView shows a page opened from a link instead of the article; it
        /// decides which menu is inflated, what ShareClick sends and what Back does.
        /// </summary>
        public bool UrlOpen { get; set; }

        /// <summary>
        /// The switch-category menu item, kept from its first press so the dropback click can reset
        /// its icon; the dropback only becomes visible after such a press.
        /// </summary>
        IMenuItem _item;
        /// <summary>
        /// Layer shown behind the category list; tapping it closes the list the same way the menu
        /// item does.
        /// </summary>
        FrameLayout _dropback;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SupportActionBar.Title = "";

            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_dislikenews_legalnews);
            _wvNews = FindViewById<WebView>(Resource.Id.wv_news);
            _wvNews.Settings.JavaScriptEnabled = true;
            _wvNews.Settings.AllowContentAccess = true;
            _wvNews.Settings.PluginsEnabled = true;
            _wvNews.Settings.SetPluginState(WebSettings.PluginState.On);

            _wvNews.Settings.AllowFileAccess = false;
            _wvNews.Settings.SetRenderPriority(WebSettings.RenderPriority.High);

            ImageView imgClose = FindViewById<ImageView>(Resource.Id.imgClose);

            FrameLayout frameLayout = FindViewById<FrameLayout>(Resource.Id.frame);

            // The chrome client gets the frame and close button it needs for full-screen video,
            // and the action bar it hides meanwhile.
            _client = new CustomWebChromeClient(this, _wvNews, frameLayout, SupportActionBar, imgClose);
            _wvNews.SetWebChromeClient(_client);

            _wvNews.SetWebViewClient(new CustomWebViewClient(this));

            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html><html><body>"
				+ "<link href='new.css' rel='stylesheet' type='text/css' media='all' />"
				+ "<script src='script.js'></script>"
				+ "<div class='content'><div class='divHidden'>");
            // The title is HTML-encoded, but the article content goes in as markup so its own HTML
            // renders.
            sb.AppendFormat("<h1>{0}</h1>", WebUtility.HtmlEncode(NewsManager.Instance.SelectedNews.Title));
            sb.Append(PutYoutubeIframe(NewsManager.Instance.SelectedNews.Content));
            // Once the content is in the DOM, the inline script calls replaceYouTube and
            // adjustGalleries and strips width, height and style from every img, so the stylesheet
            // alone sizes images.
            sb.Append("</div></div>"
				+ "<script>"
				+ "replaceYouTube();"
				+ "var imgs = document.getElementsByTagName('img');"
				+ "for(var i = 0;i<imgs.length;i++){"
				+ "imgs[i].removeAttribute('width');"
				+ "imgs[i].removeAttribute('height');"
				+ "imgs[i].removeAttribute('style');}"
				+ "adjustGalleries();"
				+ "</script></body></html>");

            _wvNews.LoadDataWithBaseURL("file:///android_asset/", sb.ToString(), "text/html", "utf-8", null);



            _lvCategory = FindViewById<ListView>(Resource.Id.lv_category);
            _lvCategory.Adapter = new NewsCategoryAdapter(this);

            _lvCategory.Visibility = ViewStates.Invisible;

            // e.Position indexes SelectedNews.Categories directly, so the list must show the
            // categories in that order. The result of AddOrRemoveInterest picks the toast text and
            // the like or dislike icon of the tapped row. MainActivity.ViewPagerChanged is raised
            // after either outcome.
            _lvCategory.ItemClick += (sender, e) =>
            {
                if (InterestManager.Instance.AddOrRemoveInterest(NewsManager.Instance.SelectedNews.Categories[e.Position]))
                {
                    Toast.MakeText(this, NewsManager.Instance.SelectedNews.Categories[e.Position].Name + " " + Resources.GetString(Resource.String.toast_interest_add), ToastLength.Short).Show();
                    e.View.FindViewById<ImageView>(Resource.Id.imageview_like).SetImageResource(Resource.Drawable.like_icon);
                }
                else
                {
                    Toast.MakeText(this, NewsManager.Instance.SelectedNews.Categories[e.Position].Name + " " + Resources.GetString(Resource.String.toast_interest_remove), ToastLength.Short).Show();
                    e.View.FindViewById<ImageView>(Resource.Id.imageview_like).SetImageResource(Resource.Drawable.dislike_icon);
                }
                MainActivity.ViewPagerChanged = true;
            };


            _dropback = FindViewById<FrameLayout>(Resource.Id.dropBack);
            // Tapping the dropback resets the stored menu item's icon and fades the list out.
            _dropback.Click += (sender, e) =>
            {
                _item.SetIcon(Resources.GetDrawable(Resource.Drawable.show_menu));
                CreateFadeOutAnimation();
            };
            _dropback.Visibility = ViewStates.Invisible;
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }

        protected override void OnResume()
        {

            // If CustomWebViewClient.WebClientIsNull has been raised, a fresh client is installed
            // and the flag is cleared. The WebView is resumed after base.OnResume and paused after
            // base.OnPause, so it follows the activity's lifecycle.
            if (CustomWebViewClient.WebClientIsNull)
            {
                CustomWebViewClient.WebClientIsNull = false;
                _wvNews.SetWebViewClient(new CustomWebViewClient(this));
            }

            base.OnResume();
            _wvNews.OnResume();

        }

        protected override void OnPause()
        {
            base.OnPause();
            _wvNews.OnPause();
        }

        /// <summary>
        /// Adds the youtube iframes to the html content.
        /// </summary>
        /// <param name="content">Content.</param>
        public string PutYoutubeIframe(string content)
        {
            //Check for the embed tag.
            var newContent = content;

            var embedTagStart = "[embed]";
            var embedTagEnd = "[/embed]";

            // The [embed] markers are removed only when both kinds occur somewhere in the content;
            // they need not form pairs.
            if (newContent.Contains(embedTagStart) && newContent.Contains(embedTagEnd))
            {
                newContent = newContent.Replace(embedTagStart, string.Empty);
                newContent = newContent.Replace(embedTagEnd, string.Empty);
            }

            // Each link once: Replace already swaps every occurrence of it.
            foreach (Match match in Regex.Matches(content, YoutubeRegex).GroupBy(m => m.Value).Select(g => g.First()))
            {
                var yId = string.Empty;

                string link = match.Groups[0].Value;

                _youtubeLink = link;

                if (match.Success)
                {
                    yId = match.Groups[1].Value;
                }

                //En caso de encontrarse nada, no hace falta cambiar el content.
                if (!link.Equals(string.Empty))
                {
                    string iframe = "";

                    // The iframe embeds the id at 300 by 250 and is followed by a fallback link to
                    // the original URL, HTML-encoded for the attribute.
                    iframe = "<center>" +
                "<br>" +
                "<iframe width=\"300\" height=\"250\" " +
				"src=\"https://www.youtube.com/embed/" + yId + "?feature=oembed&wmode=opaque&rel=0\" frameborder=\"0\" allowfullscreen=\"true\"></iframe>" +
                "<br>" +
				"<a href=\"" + WebUtility.HtmlEncode(link) + "\"><font size=\"2\">Clique aqui se não conseguir visualizar</font></a>" +
                "<br></center>";

                    // The inserted iframe markup is never scanned again, because all matches were
                    // collected before the loop started.
                    newContent = newContent.Replace(link, iframe);
                }
            }


            return newContent;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Handle presses on the action bar items
            switch (item.ItemId)
            {
                // The home arrow goes through Back, so it obeys the same rules as the back button.
                case Android.Resource.Id.Home:
                    {

                        Back();
                        break;
                    }
                case Resource.Id.action_switch_category:
                    {
                        // Show or hide is chosen from the list's current visibility, and the icon
                        // swaps to match: hide_menu while the list is shown, show_menu otherwise.
                        _item = item;
                        if (_lvCategory.Visibility == ViewStates.Visible)
                        {
                            item.SetIcon(Resources.GetDrawable(Resource.Drawable.show_menu));
                            CreateFadeOutAnimation();
                        }
                        else
                        {
                            item.SetIcon(Resources.GetDrawable(Resource.Drawable.hide_menu));
                            CreateFadeInAnimation();
                        }
                        break;
                    }
                case Resource.Id.action_share:
                    {
                        ShareClick();
                        break;
                    }
                case Resource.Id.action_read_later:
                    {

                        // Saved news is matched by Id, so a second press on the same article only
                        // shows the already-added toast.
                        bool alreadyAdded = NewsVault.Instance.GetUserNews().Any(p => p.Id == NewsManager.Instance.SelectedNews.Id);

                        if (alreadyAdded == false)
                        {
                            NewsVault.Instance.AddUserNews(NewsManager.Instance.SelectedNews);

                            Toast.MakeText(this, Resources.GetString(Resource.String.add_readlater_toast), ToastLength.Short).Show();

                            // The left drawer holds either the phone menu fragment or the tablet
                            // one, and anything that is not LeftDrawerMenuFrag is treated as the
                            // tablet type. Its read-later badge shows the saved count, or is
                            // hidden when the count is zero.
                            if (MainActivity.LeftFrag is LeftDrawerMenuFrag)
                            {
                                if (NewsVault.Instance.GetUserNews().Length != 0)
                                {
                                    ((MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter).Text = NewsVault.Instance.GetUserNews().Length.ToString();
                                    (MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter.Visibility = ViewStates.Visible;
                                }
                                else
                                {
                                    (MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter.Visibility = ViewStates.Gone;
                                }
                            }
                            else
                            {
                                if (NewsVault.Instance.GetUserNews().Length != 0)
                                {
                                    ((MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter).Text = NewsVault.Instance.GetUserNews().Length.ToString();
                                    (MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter.Visibility = ViewStates.Visible;
                                }
                                else
                                {
                                    (MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter.Visibility = ViewStates.Gone;
                                }
                            }

                        }
                        else
                        {
                            Toast.MakeText(this, Resources.GetString(Resource.String.add_readlater_one_time_toast), ToastLength.Short).Show();
                        }

                        break;
                    }

            }
            // Every case falls through to the base call, and its result is returned.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Each call loads a new Animation object, so the Show handler attaches to that one
        /// animation only and handlers never pile up. The dropback fades in over 400 ms and only
        /// becomes visible through Show when that ends. The list becomes visible at once, and its
        /// rows fade in through a layout animation, each row starting half an animation length
        /// after the row before.
        /// </summary>
        private void CreateFadeInAnimation()
        {
            _lvCategory.ClearAnimation();
            _dropback.ClearAnimation();

            Animation fadeOutAnimation = AnimationUtils.LoadAnimation(this, Android.Resource.Animation.FadeIn);
            fadeOutAnimation.AnimationEnd += Show;
            _dropback.Animation = fadeOutAnimation;
            _dropback.Animation.Duration = 400;
            _dropback.Animation.StartNow();

            LayoutAnimationController controller =
                new LayoutAnimationController(AnimationUtils
                .LoadAnimation(this, Android.Resource.Animation.FadeIn), 0.5f);
            _lvCategory.LayoutAnimation = controller;
            _lvCategory.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// The list fades out over 800 ms, and Hide runs when that ends and makes both the list and
        /// the dropback invisible; the dropback's own fade takes 400 ms.
        /// </summary>
        private void CreateFadeOutAnimation()
        {
            _lvCategory.ClearAnimation();
            _dropback.ClearAnimation();

            Animation fadeOutAnimation = AnimationUtils.LoadAnimation(this, Android.Resource.Animation.FadeOut);
            fadeOutAnimation.AnimationEnd += Hide;
            _lvCategory.Animation = fadeOutAnimation;
            _lvCategory.Animation.Duration = 800;
            _lvCategory.Animation.StartNow();

            _dropback.Animation = AnimationUtils.LoadAnimation(this, Android.Resource.Animation.FadeOut);
            _dropback.Animation.Duration = 400;
            _dropback.Animation.StartNow();
        }

        private void Hide(object sender, Animation.AnimationEndEventArgs e)
        {
            _lvCategory.Visibility = ViewStates.Invisible;
            _dropback.Visibility = ViewStates.Invisible;
        }

        private void Show(object sender, Animation.AnimationEndEventArgs e)
        {
            // Only the dropback needs this, because the list was made visible when the fade-in
            // started.
            _dropback.Visibility = ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // UrlOpen picks the article menu or the web page menu; Back clears it and calls
            // InvalidateOptionsMenu so this runs again.
            if (UrlOpen == false)
            {
                MenuInflater.Inflate(Resource.Menu.news_content_menu, menu);
            }
            else
            {
                MenuInflater.Inflate(Resource.Menu.web_note_content_menu, menu);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        private void ShareClick()
        {
            // Shares plain text: the article's Url while the article is shown, otherwise the
            // address now loaded in the WebView.
            Intent intent = new Intent(Android.Content.Intent.ActionSend);
            intent.SetType("text/plain");
            if (UrlOpen == false)
            {
                intent.PutExtra(Android.Content.Intent.ExtraText, NewsManager.Instance.SelectedNews.Url);
            }
            else
            {
                intent.PutExtra(Android.Content.Intent.ExtraText, _wvNews.Url);
            }

            StartActivity(intent);
        }

        public override void OnBackPressed()
        {
            Back();
        }
        private void Back()
        {
            // With the article shown, Back leaves by navigating up: on phones to
            // SearchResultActivity when the Intent's parent extra is "search", and otherwise, or
            // on tablets, to MainActivity. With a linked page open it stays here, restores the
            // article's up icon and menu, and reloads the same HTML page that OnCreate builds.
            if (UrlOpen == false)
            {
                string parentName = Intent.GetStringExtra("parent");

                if (MainActivity.IsTablet == false && parentName != null && parentName.Equals("search"))
                {
                    NavUtils.NavigateUpTo(this, new Intent(this, typeof(SearchResultActivity)));
                    return;
                }

                NavUtils.NavigateUpTo(this, new Intent(this, typeof(MainActivity)));
                return;
            }

            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_dislikenews_legalnews);

            UrlOpen = false;

            InvalidateOptionsMenu();

            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html><html><body>"
                + "<link href='new.css' rel='stylesheet' type='text/css' media='all' />"
                + "<script src='script.js'></script>"
                + "<div class='content'><div class='divHidden'>");
            sb.AppendFormat("<h1>{0}</h1>", WebUtility.HtmlEncode(NewsManager.Instance.SelectedNews.Title));
            sb.Append(PutYoutubeIframe(NewsManager.Instance.SelectedNews.Content));
            sb.Append("</div></div>"
                + "<script>"
                + "replaceYouTube();"
                + "var imgs = document.getElementsByTagName('img');"
                + "for(var i = 0;i<imgs.length;i++){"
                + "imgs[i].removeAttribute('width');"
                + "imgs[i].removeAttribute('height');"
                + "imgs[i].removeAttribute('style');}"
                + "adjustGalleries();"
                + "</script></body></html>");

            _wvNews.LoadDataWithBaseURL("file:///android_asset/", sb.ToString(), "text/html", "utf-8", null);
        }


    }

    //<summary>
    // Custom webchrome client for the video player.
    // </summary>
    public class CustomWebChromeClient : WebChromeClient, MediaPlayer.IOnCompletionListener, MediaPlayer.IOnBufferingUpdateListener
    {
        Android.App.Activity _context;
        private WebView mWebView;
        private FrameLayout customComponent;
        /// <summary>
        /// Callback handed over by the WebView with the current full-screen view; OnHideCustomView
        /// reports through it that the view is gone.
        /// </summary>
        private WebChromeClient.ICustomViewCallback mCustomViewCallback;

        private Android.Support.V7.App.ActionBar _supBar;

        private ImageView _imgClose;

        /// <summary>
        /// Set true when a video goes full screen; only Close sets it back to false.
        /// </summary>
        public bool IsFullScreen { get; set; }

        public CustomWebChromeClient(Android.App.Activity context, WebView webView, FrameLayout fl, Android.Support.V7.App.ActionBar bar, ImageView close)
        {
            _context = context;
            mWebView = webView;
            customComponent = fl;
            _supBar = bar;
            _imgClose = close;



            // The close button leaves full screen through the same method the WebView calls.
            _imgClose.Click += (sender, e) =>
            {
                OnHideCustomView();
            };
        }

        /// <summary>
        /// Puts the video view into the frame on a black background and hides the WebView, the
        /// action bar and the status bar; OnHideCustomView undoes each of these steps.
        /// </summary>
        public override void OnShowCustomView(View view, ICustomViewCallback callback)
        {
            view.SetBackgroundColor(Android.Graphics.Color.Black);
            customComponent.AddView(view);
            customComponent.Visibility = ViewStates.Visible;
            mWebView.Visibility = ViewStates.Invisible;
            mCustomViewCallback = callback;

            _imgClose.Visibility = ViewStates.Visible;
            _supBar.Hide();

            // SystemUiFlags.Fullscreen exists only from API 16, so older versions set the window's
            // Fullscreen flag instead.
            if ((int)Build.VERSION.SdkInt < 16)
            {
                _context.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
            }
            else
            {
                // Hide status bar
                var decorView = _context.Window.DecorView;
                var uiOptions = (int)Android.Views.SystemUiFlags.Fullscreen;
                decorView.SystemUiVisibility = (Android.Views.StatusBarVisibility)uiOptions;
            }

            IsFullScreen = true;
        }

        public override void OnHideCustomView()
        {
            if (customComponent == null)
                return;

            // Hide fullscreen and show webview
            customComponent.RemoveAllViews();
            customComponent.Visibility = ViewStates.Gone;
            mWebView.Visibility = ViewStates.Visible;

            // The saved callback lets the WebView finish leaving full screen; it is null until a
            // custom view has been shown.
            if (mCustomViewCallback != null)
                mCustomViewCallback.OnCustomViewHidden();

            _supBar.Show();
            _imgClose.Visibility = ViewStates.Gone;


            // The status bar comes back with the same API-level split that was used to hide it.
            if ((int)Build.VERSION.SdkInt < 16)
            {
                _context.Window.SetFlags(Android.Views.WindowManagerFlags.ForceNotFullscreen, Android.Views.WindowManagerFlags.ForceNotFullscreen);
            }
            else
            {
                // Show status bar
                var decorView = _context.Window.DecorView;
                var uiOptions = (int)Android.Views.StatusBarVisibility.Visible;
                decorView.SystemUiVisibility = (Android.Views.StatusBarVisibility)uiOptions;
            }
        }

        public void Close()
        {
            OnHideCustomView();
            IsFullScreen = false;
        }

        void MediaPlayer.IOnCompletionListener.OnCompletion(MediaPlayer mp)
        {
            // Releases the media player when playback completes; buffering updates are ignored.
            mp.Release();
        }

        void MediaPlayer.IOnBufferingUpdateListener.OnBufferingUpdate(MediaPlayer mp, int percent)
        {
        }

        public override View VideoLoadingProgressView
        {
            get
            {
                // A new indeterminate spinner is built each time the WebView asks for the view
                // shown while a video loads.
                return new ProgressBar(_context) { Indeterminate = true };
            }
        }
    }

    /// <summary>
    /// When scrolls to top, enabled Swipe to refresh.
    /// </summary>
    public class MyScrollListener : Java.Lang.Object, AbsListView.IOnScrollListener
    {
        ListView _lv;
        SwipeRefreshLayout _swl;
        public MyScrollListener(ListView lv, SwipeRefreshLayout swl)
        {
            _lv = lv;
            _swl = swl;
        }

        public void OnScroll (AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            // Swipe to refresh is enabled only when the first row is visible and not scrolled past
            // the top. For example, firstVisibleItem 0 with the first child's Top at -12 disables
            // it, and Top 0 enables it. A null or empty list counts as Top 0.
            int topRowVerticalPosition =
					(_lv == null || _lv.ChildCount == 0) ? 0 : _lv.GetChildAt(0).Top;
            _swl.Enabled = (firstVisibleItem == 0 && topRowVerticalPosition >= 0);
        }
			

        public void OnScrollStateChanged(AbsListView view, ScrollState scrollState)
        {

        }
    }

}
