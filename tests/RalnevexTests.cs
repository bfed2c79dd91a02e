/*
 * Tests the Ralnevex library and its Android layer directly, without going through the app's
 * screens. Each test first calls Phone, which resets static state, sets up a new data folder and
 * registers the library's platform parts. Network tests run a LoopbackServer per test and count
 * hits where the cache must avoid requests. Covered areas are file paths, cached downloads and
 * REST results, settings, manifest configuration, deflate compression, field injection by
 * AutoLayout, a custom view adapter and the async image loader.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Ralnevex;
using Ralnevex.IO;
using Ralnevex.Network;
using Ralnevex.Settings;
using Ralnevex.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Ralnevex and its Android layer, through their public calls on the stand-in phone.
	/// </summary>
	public class RalnevexTests
	{
		/// <summary>
		/// A fresh phone without the app, with Ralnevex's platform parts registered as the app does.
		/// </summary>
		static Context Phone(string appDir = null)
		{
			// Static fields are reset first, so registrations and caches from an earlier test are
			// gone. Setup then gets a new data folder, so files written by earlier tests are not
			// seen.
			AppDriver.FreshProcess();
			Android.Host.Phone.Setup(AppDriver.NewDataDir(), false, appDir);
			var context = new Android.App.Application();
			// InitAll registers the platform parts against this context. The folders, settings and
			// configuration used below come through it.
			RalnevexBridge.InitAll(context);
			return context;
		}

		static LoopbackServer Counting(Func<string, int> status, Action<string> hit)
		{
			// Every response carries placeholder.png's bytes, whatever its status. hit runs before
			// the status is chosen, so every request is counted.
			var png = File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "placeholder.png"));
			return new LoopbackServer(async c =>
			{
				hit(c.Request.Url.AbsolutePath);
				c.Response.StatusCode = status(c.Request.Url.AbsolutePath);
				await c.Response.OutputStream.WriteAsync(png, 0, png.Length);
			});
		}

		[Fact]
		public void TheFileManagerMapsDocumentsAndCacheIntoTheAppsFolders()
		{
			var context = Phone();

			// Document paths lie under FilesDir and cache paths under CacheDir, joined as plain
			// paths.
			Assert.Equal(System.IO.Path.Combine(context.FilesDir.AbsolutePath, "a.json"), FileManager.GetDocumentFilePath("a.json"));
			Assert.Equal(System.IO.Path.Combine(context.CacheDir.AbsolutePath, "b"), FileManager.GetCacheFilePath("b"));
			FileManager.GetDocumentFile("a.json").WriteAll("notícia");
			Assert.Equal("notícia", File.ReadAllText(FileManager.GetDocumentFilePath("a.json")));
			// Opening with true replaces the content: writing the single byte 49, the character 1,
			// leaves only "1".
			using (var stream = FileManager.GetFileStream(FileManager.GetDocumentFilePath("a.json"), true))
				stream.Write(new byte[] { 49 }, 0, 1);
			Assert.Equal("1", File.ReadAllText(FileManager.GetDocumentFilePath("a.json")));
		}

		[Fact]
		public async Task CachedDownloadsAreServedFromTheCacheAlsoAfterARestartButFailuresAreNot()
		{
			Phone();
			int hits = 0;
			using var server = Counting(p => p == "/missing" ? 404 : 200, p => Interlocked.Increment(ref hits));

			// Both calls use the shared Instance. The hit count of 1 shows the second call is
			// answered without a request, still reporting OK.
			var first = await CachedDownloadManager.Instance.RequestAsync(WebRequest.Create(server.Url + "img"), null, null);
			var second = await CachedDownloadManager.Instance.RequestAsync(WebRequest.Create(server.Url + "img"), null, null);
			// A new instance, made through the non-public constructor, acts as the manager after a
			// restart. It finds the entry saved earlier and answers from the cache with a
			// CacheDownloadResponse.
			var restarted = (CachedDownloadManager)Activator.CreateInstance(typeof(CachedDownloadManager), true);
			var third = await restarted.RequestAsync(WebRequest.Create(server.Url + "img"), null, null);
			Assert.Equal(1, hits);
			Assert.IsType<CacheDownloadResponse>(third);
			Assert.Equal(first.Content, third.Content);
			Assert.Equal(HttpStatusCode.OK, second.Status);

			// A 404 is not stored. Both requests reach the server, taking hits from 1 to 3, and
			// the failed response has an Error but no Content.
			var failed = await restarted.RequestAsync(WebRequest.Create(server.Url + "missing"), null, null);
			await restarted.RequestAsync(WebRequest.Create(server.Url + "missing"), null, null);
			Assert.NotNull(failed.Error);
			Assert.Null(failed.Content);
			Assert.Equal(3, hits);
		}

		[Fact]
		public async Task TwoOverlappingCachedDownloadsOfOneUrlBothGiveTheBody()
		{
			Phone();
			int hits = 0;
			var both = new TaskCompletionSource();
			using var server = new LoopbackServer(async c =>
			{
				// Holds the first request until the second arrives, or 5 seconds pass, so the two
				// downloads overlap. Both reach the server and both must get the body.
				if (Interlocked.Increment(ref hits) == 2)
					both.SetResult();
				await Task.WhenAny(both.Task, Task.Delay(5000));
				var body = System.Text.Encoding.UTF8.GetBytes("notícia");
				await c.Response.OutputStream.WriteAsync(body, 0, body.Length);
			});

			var first = CachedDownloadManager.Instance.RequestAsync(WebRequest.Create(server.Url + "img"), null, null);
			var second = CachedDownloadManager.Instance.RequestAsync(WebRequest.Create(server.Url + "img"), null, null);
			foreach (var response in await Task.WhenAll(first, second))
				Assert.Equal("notícia", response.ContentAsString());
			Assert.Equal(2, hits);
		}

		/// <summary>
		/// ServiceUrl comes from a field, so each test can aim the service at its own server.
		/// Article calls Get with true, after which the body is found in the cache.
		/// </summary>
		class ArticleService : CachedRestService
		{
			public string Url;

			protected override string ServiceUrl => Url;

			public Task<ServiceResult<JObject>> Article(string method) => Get<JObject>(method, true);
		}

		[Fact]
		public async Task ACachedRestServiceStoresBodiesAndDropsStaleEntries()
		{
			Phone();
			using var server = new LoopbackServer(async c =>
			{
				var body = System.Text.Encoding.UTF8.GetBytes("{\"title\":\"" + c.Request.Url.AbsolutePath + "\"}");
				await c.Response.OutputStream.WriteAsync(body, 0, body.Length);
			});
			var service = new ArticleService { Url = server.Url };

			// The server echoes the request path as the title, which shows the method was appended
			// to ServiceUrl.
			var result = await service.Article("news/7");
			Assert.Equal("/news/7", (string)result.Data["title"]);
			Assert.True(service.HasCache("news/7"));
			Assert.False(service.HasCache("news/8"));
			Assert.Equal("{\"title\":\"/news/7\"}", service.GetCached("news/7").ContentAsString());
			Assert.Equal("/news/7", (string)service.GetCached<JObject>("news/7")["title"]);
			// A second service for the same URL also sees the entry, so the cache index is kept
			// outside the instance.
			Assert.True(new ArticleService { Url = server.Url }.HasCache("news/7"));

			// The index file maps each full URL to its cached file. Deleting that file makes the
			// entry stale.
			var list = JObject.Parse(File.ReadAllText(FileManager.GetDocumentFilePath("Network/cachelist.dat")));
			File.Delete((string)list[server.Url + "news/7"]);
			// HasCache and GetCached then report nothing and drop the stale entry, so the saved
			// index no longer names news/7.
			Assert.False(service.HasCache("news/7"));
			Assert.Null(service.GetCached("news/7"));
			Assert.DoesNotContain("news/7", File.ReadAllText(FileManager.GetDocumentFilePath("Network/cachelist.dat")));
		}

		[Fact]
		public void SettingsPersistAcrossInstancesAndTheLanguageCanBeForced()
		{
			var context = Phone();
			// The culture is saved here and restored at the end, because the lines below change
			// it.
			var culture = Thread.CurrentThread.CurrentCulture;

			AppSettings.SetString("USERLANGUAGE", "es");
			// ZOOM is written under pt-BR, which uses a comma as decimal separator, and read back
			// under en-US. Getting 2.5 back shows the stored number does not depend on culture.
			Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
			AppSettings.SetDouble("ZOOM", 2.5);
			Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			AppSettings.SetBool("RECEIVENOTIFICATION", false);
			Assert.False(AppSettings.Contains("USERLANGUAGE"));
			AppSettings.Save();
			// InitAppSettings reloads from what Save wrote, so the asserts read stored values, not
			// ones held in memory.
			RalnevexBridge.InitAppSettings(context);
			Assert.Equal("es", AppSettings.GetString("USERLANGUAGE"));
			Assert.Equal(2.5, AppSettings.GetDouble("ZOOM"));
			Assert.False(AppSettings.GetBool("RECEIVENOTIFICATION"));
			Assert.True(AppSettings.Contains("RECEIVENOTIFICATION"));
			AppSettings.Remove("ZOOM");
			AppSettings.Save();
			// A removed double reads as 0.
			Assert.Equal(0, AppSettings.GetDouble("ZOOM"));

			AppSettings.ForceLanguage("es");
			Assert.Equal("es", AppSettings.Language);
			// fr is not accepted, and the language becomes pt.
			AppSettings.ForceLanguage("fr");
			Assert.Equal("pt", AppSettings.Language);
			Thread.CurrentThread.CurrentCulture = culture;
		}

		[Fact]
		public void ConfigurationReadsTheManifestsMetaData()
		{
			// Builds a new app folder whose Properties/AndroidManifest.xml holds one meta-data
			// entry. Phone passes it to Setup, and Configuration reads it from there.
			var app = System.IO.Path.Combine(AppDriver.NewDataDir(), "app");
			Directory.CreateDirectory(System.IO.Path.Combine(app, "Properties"));
			File.WriteAllText(System.IO.Path.Combine(app, "Properties", "AndroidManifest.xml"),
				"<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" package=\"talmetor.droid\"><application>" +
				"<meta-data android:name=\"NewsServer\" android:value=\"http://newsfeed.example/api\" /></application></manifest>");
			Phone(app);

			Assert.Equal("http://newsfeed.example/api", Configuration.GetEntry("NewsServer"));
			// An unknown key gives null rather than an exception.
			Assert.Null(Configuration.GetEntry("Missing"));
		}

		[Fact]
		public void DataDeflatedThroughTheCoresStreamComesBackUnchanged()
		{
			Phone();
			// 500 repeats of one word must compress below a tenth of their size.
			var data = System.Text.Encoding.UTF8.GetBytes(string.Concat(System.Linq.Enumerable.Repeat("notícias ", 500)));
			var packed = new MemoryStream();

			// The writer is disposed before packed is rewound and read, and packed stays usable
			// after that disposal.
			using (var deflate = new Ralnevex.IO.Compression.DeflateStream(packed, false, true))
				deflate.Write(data, 0, data.Length);
			packed.Position = 0;
			var unpacked = new MemoryStream();
			using (var inflate = new Ralnevex.IO.Compression.DeflateStream(packed, true, false))
				inflate.CopyTo(unpacked);

			Assert.True(packed.ToArray().Length < data.Length / 10);
			Assert.Equal(data, unpacked.ToArray());
		}

		/// <summary>
		/// Named after the app's layout ConfigurationFragmentLayout, as AutoLayout finds layouts.
		/// </summary>
		class ConfigurationFragment : AutoLayoutFragment
		{
			/// <summary>
			/// Without an id, FromLayout finds the view whose id has the field's name. With an id,
			/// that view is used whatever the field is called.
			/// </summary>
			[FromLayout]
			Switch switchNotificacoes;

			[FromLayout(TalmeTor.Droid.Resource.Id.radioButtonLanguageES)]
			RadioButton spanish;

			public Switch Notifications => switchNotificacoes;
			public RadioButton Spanish => spanish;
		}

		/// <summary>
		/// Filled by AutoLayout.AutoLayoutViewGroup in the test below rather than by OnCreateView.
		/// tvColumnName is found by the field's name.
		/// </summary>
		class ColumnCell : LinearLayout
		{
			[FromLayout]
			TextView tvColumnName;

			public ColumnCell(Context context) : base(context)
			{
			}

			public TextView Name => tvColumnName;
		}

		[Fact]
		public void AutoLayoutInflatesTheLayoutNamedAfterTheTypeAndInjectsItsFields()
		{
			var context = Phone();
			// ResourceManager gets the app's Id, Layout and Drawable tables, so names can be
			// turned into resource ids.
			ResourceManager.Init(typeof(TalmeTor.Droid.Resource.Id), typeof(TalmeTor.Droid.Resource.Layout), typeof(TalmeTor.Droid.Resource.Drawable));

			var fragment = new ConfigurationFragment();
			var root = fragment.OnCreateView(new LayoutInflater(context), null, null);
			// The root is the layout's outer view. A second OnCreateView returns that same root
			// rather than inflating again.
			Assert.Equal(TalmeTor.Droid.Resource.Id.frameLayoutFragments, root.Id);
			Assert.Same(root.FindViewById(TalmeTor.Droid.Resource.Id.switchNotificacoes), fragment.Notifications);
			Assert.Equal("Español", fragment.Spanish.Text);
			Assert.Same(root, fragment.OnCreateView(new LayoutInflater(context), null, null));

			var cell = new ColumnCell(context);
			AutoLayout.AutoLayoutViewGroup(cell, context);
			Assert.Same(cell.FindViewById(TalmeTor.Droid.Resource.Id.tvColumnName), cell.Name);
		}

		/// <summary>
		/// Through ICustomView&lt;string&gt;, the adapter sets each row's Value, which here is the
		/// view's text.
		/// </summary>
		class ValueView : TextView, ICustomView<string>
		{
			public ValueView(Context context) : base(context)
			{
			}

			public string Value { get => Text; set => Text = value; }
		}

		[Fact]
		public void ACustomViewAdapterGivesEachPositionAViewShowingItsValue()
		{
			var context = Phone();
			var adapter = new CustomViewAdapter<ValueView, string>(context, new[] { "Política", "Economia" });

			var view = (ValueView)adapter.GetView(1, null, null);
			Assert.Equal("Economia", view.Text);
			// Passing the view back as convertView reuses it: the same instance returns, now
			// showing position 0's value.
			Assert.Same(view, adapter.GetView(0, view, null));
			Assert.Equal("Política", view.Text);
			Assert.Equal(2, adapter.Count);
		}

		[Fact]
		public void AsyncImageLoaderShowsTheDefaultThenTheNewestUrlsImage()
		{
			var context = Phone();
			var png = File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "placeholder.png"));
			using var server = new LoopbackServer(async c =>
			{
				var image = (byte[])png.Clone();
				// In a PNG, bytes 16 to 19 hold the width. Setting its low bytes gives each URL a
				// different width, so the shown image tells which download won.
				image[19] = (byte)(c.Request.Url.AbsolutePath == "/old.png" ? 100 : 200);
				image[18] = 0;
				if (c.Request.Url.AbsolutePath == "/old.png")
					await Task.Delay(300);
				await c.Response.OutputStream.WriteAsync(image, 0, image.Length);
			});
			var view = new ImageView(context);
			int loaded = 0;
			// Created and driven through UiThread.Invoke, so the loader and its view are touched
			// on the UI thread.
			var loader = UiThread.Invoke(() => new AsyncImageLoader(view) { DefaultImage = new Bitmap("default", 1, 1) });
			loader.ImageDidLoad += (s, e) => loaded++;

			UiThread.Invoke(() =>
			{
				loader.ImageUrl = server.Url + "old.png";
				loader.ImageUrl = server.Url + "new.png";
			});
			// Right after the URLs are set, the default bitmap shows. WaitIdle then lets both
			// downloads finish.
			Assert.Equal("default 1x1", view.Image);
			Android.Host.Phone.WaitIdle();

			// Only the newer image shows, and ImageDidLoad fires once, so the older download's
			// result is not used.
			Assert.Equal("image 200x360", view.Image);
			Assert.Equal(1, loaded);
			// A 4000 by 3000 source asked for at 500 by 500 gives a sample size of 4.
			Assert.Equal(4, AsyncImageLoader.calculateInSampleSize(new BitmapFactory.Options { OutWidth = 4000, OutHeight = 3000 }, 500, 500));
		}
	}
}
