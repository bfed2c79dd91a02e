// Stand-in for Android: Android.Webkit. A WebView keeps the page or URL it was given; a tapped
// link goes through its WebViewClient first.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	public class WebView : ViewGroup
	{
		WebViewClient _client;

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();
		public string Url { get; private set; }
		internal string Html;

		public void SetWebViewClient(WebViewClient client)
		{
			_client = client;
		}

		/// <summary>
		/// The client is dropped here, so its callbacks never run; Android keeps and calls it, as
		/// for full-screen video.
		/// </summary>
		public void SetWebChromeClient(WebChromeClient client)
		{
		}

		public void LoadData(string data, string mimeType, string encoding)
		{
			LoadDataWithBaseURL(null, data, mimeType, encoding, null);
		}

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Url = historyUrl ?? "about:blank";
			Html = data;
		}

		public void LoadUrl(string url)
		{
			Url = url;
			Html = null;
		}

		/// <summary>
		/// Empty here; Android pauses animations and similar work, and OnResume undoes that.
		/// </summary>
		public void OnPause()
		{
		}

		public void OnResume()
		{
		}

		/// <summary>
		/// The user taps a link: unless the client takes it, the page loads the URL.
		/// </summary>
		internal void TapLink(string url)
		{
			if (_client == null || !_client.ShouldOverrideUrlLoading(this, url))
				LoadUrl(url);
		}
	}

	public class WebSettings : Java.Lang.Object
	{
		public enum PluginState
		{
			On = 0
		}

		public enum RenderPriority
		{
			High = 1
		}

		public bool JavaScriptEnabled { get; set; }
		public bool AllowContentAccess { get; set; }
		public bool PluginsEnabled { get; set; }
		public bool AllowFileAccess { get; set; }

		public void SetPluginState(PluginState state)
		{
		}

		public void SetRenderPriority(RenderPriority priority)
		{
		}
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return false;
		}
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public interface ICustomViewCallback
		{
			void OnCustomViewHidden();
		}

		public virtual void OnShowCustomView(View view, ICustomViewCallback callback)
		{
		}

		public virtual void OnHideCustomView()
		{
		}

		public virtual View VideoLoadingProgressView
		{
			get { return null; }
		}
	}
}
