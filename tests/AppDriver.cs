using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Android.Host;
using Device;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts the app as the phone does, with the news server of stubs/NewsFeed in this process;
	/// each start is a fresh process for the app: its static state is put back as it was.
	/// </summary>
	static class AppDriver
	{
		static readonly Assembly[] app = { typeof(TalmeTor.Droid.App).Assembly, typeof(TalmeTor.NorviLia.NewsReader).Assembly, typeof(Ralnevex.Network.DownloadManager).Assembly, typeof(Ralnevex.RalnevexBridge).Assembly };
		static readonly (FieldInfo Field, object Value)[] fresh = app.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();
		static readonly WebApplication server = NewsFeed.NewsFeedServer.Create(0);

		public static string ServerUrl { get; }

		static AppDriver()
		{
			server.StartAsync().Wait();
			ServerUrl = server.Urls.First();
		}

		public static string NewDataDir()
		{
			return Path.Combine(Path.GetTempPath(), "phone-test-" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// Points the network at the news server, or at a closed port for no network.
		/// </summary>
		public static void Network(bool online)
		{
			WebRequest.DefaultWebProxy = new WebProxy(online ? ServerUrl : "http://127.0.0.1:9") { BypassProxyOnLocal = true };
		}

		public static void FreshProcess()
		{
			foreach (var (field, value) in fresh)
				field.SetValue(null, value);
		}

		/// <summary>
		/// Starts the app and gives its first screen.
		/// </summary>
		public static string Start(bool tablet = false, string dataDir = null, bool online = true)
		{
			Network(online);
			FreshProcess();
			Touches.Start(dataDir ?? NewDataDir(), tablet);
			var screen = Screen.Render();
			Assert.Null(Phone.Crashed);
			return screen;
		}

		/// <summary>
		/// Does the commands, one after another, and gives the screen after the last.
		/// </summary>
		public static string Do(params string[] commands)
		{
			foreach (var command in commands)
				Assert.Null(Touches.Run(command));
			var screen = Screen.Render();
			Assert.Null(Phone.Crashed);
			return screen;
		}
	}
}
