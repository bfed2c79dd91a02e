// Stand-in for Android: the host's side of the OS (the main looper, the activity stack, the screen
// and what the OS shows outside the app), which stubs/Device drives.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Host
{
	/// <summary>
	/// The main thread and its message queue. Everything the app does on the UI thread runs here,
	/// one message at a time; when the queue runs dry the screen is laid out.
	/// </summary>
	public static class UiThread
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static Thread thread;
		static int busy;
		static int working;

		/// <summary>
		/// The main thread's execution context carries this value into all the work it starts, so
		/// the threads running that work can be counted.
		/// </summary>
		static readonly AsyncLocal<object> started = new AsyncLocal<object>(change =>
		{
			if (change.ThreadContextChanged && (change.PreviousValue == null) != (change.CurrentValue == null))
				Interlocked.Add(ref working, change.CurrentValue != null ? 1 : -1);
		});

		/// <summary>
		/// Threads now running work that the main thread started.
		/// </summary>
		internal static int Working
		{
			get { return working; }
		}

		public static bool IsCurrent
		{
			get { return Thread.CurrentThread == thread; }
		}

		internal static bool Idle
		{
			get { return busy == 0 && queue.Count == 0; }
		}

		internal static void Start()
		{
			if (thread != null)
				return;
			thread = new Thread(Loop) { IsBackground = true, Name = "main" };
			thread.Start();
		}

		public static void Post(Action action)
		{
			Interlocked.Increment(ref busy);
			queue.Add(action);
		}

		/// <summary>
		/// Runs the action on the UI thread and waits for it; an exception comes back to the caller.
		/// </summary>
		public static T Invoke<T>(Func<T> func)
		{
			if (IsCurrent)
				return func();
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try { result = func(); }
					catch (Exception ex) { error = ex; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
			return result;
		}

		public static void Invoke(Action action)
		{
			Invoke<object>(() => { action(); return null; });
		}

		static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new UiContext());
			started.Value = thread;
			foreach (var action in queue.GetConsumingEnumerable())
			{
				try
				{
					action();
					if (queue.Count == 0)
						Phone.Layout();
				}
				catch (Exception ex)
				{
					Phone.Crash(ex);
				}
				finally
				{
					Interlocked.Decrement(ref busy);
				}
			}
		}

		class UiContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state)
			{
				UiThread.Post(() => d(state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				UiThread.Invoke(() => d(state));
			}
		}
	}

	/// <summary>
	/// The phone: its folders, screen and locale, the running app's activities, and what the OS
	/// showed since the last look (toasts, log lines, the share sheet, a crash).
	/// </summary>
	public static class Phone
	{
		static int requests;
		static MeterListener meter;
		internal static readonly List<Activity> Stack = new List<Activity>();

		public static string DataDir { get; private set; }
		public static string AppDir { get; private set; }
		public static bool IsTablet { get; private set; }
		public static bool Rotated { get; private set; }
		public static Application App { get; private set; }
		public static Type Launcher { get; private set; }
		public static bool Closed { get; private set; }
		public static Exception Crashed { get; private set; }
		public static List<string> Events { get; } = new List<string>();
		public static Intent ShareSheet { get; internal set; }
		public static Widget.PopupMenu Popup { get; internal set; }
		public static List<ProgressDialog> Dialogs { get; } = new List<ProgressDialog>();

		public static Activity Top
		{
			get { lock (Stack) return Stack.LastOrDefault(); }
		}

		public static IReadOnlyList<Activity> Activities
		{
			get { lock (Stack) return Stack.ToArray(); }
		}

		/// <summary>
		/// Width and height of the screen: a phone is portrait and a tablet landscape at rotation 0.
		/// </summary>
		public static int ScreenWidth
		{
			get { return IsTablet ^ Rotated ? 1920 : (IsTablet ? 1200 : 1080); }
		}

		public static int ScreenHeight
		{
			get { return IsTablet ^ Rotated ? (IsTablet ? 1200 : 1080) : 1920; }
		}

		/// <summary>
		/// Boots the phone with the app of the given type: its folders, the main thread, then the
		/// [Application] class and the MainLauncher activity, as the launcher starts an app.
		/// </summary>
		public static void Boot(Assembly app, string dataDir, bool tablet)
		{
			Setup(dataDir, tablet, null);
			UiThread.Invoke(() =>
			{
				Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-BR");
				var appType = app.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
				App = (Application)Activator.CreateInstance(appType);
				App.OnCreate();
				Firebase.Iid.FirebaseInstanceId.Start(App);
				Launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
				StartActivity(new Intent(App, Launcher));
			});
		}

		/// <summary>
		/// The phone without the app: its folders, screen, resources and main thread.
		/// </summary>
		internal static void Setup(string dataDir, bool tablet, string appDir)
		{
			DataDir = Path.GetFullPath(dataDir);
			AppDir = appDir ?? AppContext.BaseDirectory;
			IsTablet = tablet;
			Rotated = false;
			Closed = false;
			Crashed = null;
			lock (Stack)
				Stack.Clear();
			lock (Events)
				Events.Clear();
			Dialogs.Clear();
			Popup = null;
			ShareSheet = null;
			Directory.CreateDirectory(DataDir);
			Content.Res.ResourceTable.Load();
			StartMeter();
			UiThread.Start();
		}

		/// <summary>
		/// Waits until the main queue is empty, no work the app started runs or waits and no HTTP
		/// request is open, several checks in a row.
		/// </summary>
		public static bool WaitIdle(int timeoutMs = 30000)
		{
			var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			int quiet = 0;
			while (DateTime.UtcNow < deadline)
			{
				bool idle = UiThread.Idle && requests == 0 && UiThread.Working == 0 && ThreadPool.PendingWorkItemCount == 0;
				quiet = idle ? quiet + 1 : 0;
				if (quiet >= 4)
					return true;
				Thread.Sleep(5);
			}
			return false;
		}

		static void StartMeter()
		{
			if (meter != null)
				return;
			meter = new MeterListener();
			meter.InstrumentPublished = (instrument, listener) =>
			{
				if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
					listener.EnableMeasurementEvents(instrument);
			};
			meter.SetMeasurementEventCallback<long>((i, value, tags, state) => Interlocked.Add(ref requests, (int)value));
			meter.Start();
		}

		public static void Record(string kind, string text)
		{
			lock (Events)
				Events.Add(kind + ": " + text);
		}

		/// <summary>
		/// An exception that reaches the main loop ends the app, as on a device.
		/// </summary>
		internal static void Crash(Exception ex)
		{
			Crashed = ex;
			Record("crash", ex.ToString());
			lock (Stack)
				Stack.Clear();
			Closed = true;
		}

		internal static ActivityAttribute AttributeOf(Type type)
		{
			return type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
		}

		internal static void StartActivity(Intent intent)
		{
			if (intent.Action == Intent.ActionSend)
			{
				ShareSheet = intent;
				return;
			}
			var top = Top;
			var attribute = AttributeOf(intent.Component);
			if (top != null && attribute.LaunchMode == Content.PM.LaunchMode.SingleTop && top.GetType() == intent.Component)
			{
				top.NewIntent(intent);
				return;
			}
			top?.Pause();
			var activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			activity.Title = Content.Res.ResourceTable.Text(attribute.Label);
			lock (Stack)
				Stack.Add(activity);
			activity.Create();
		}

		internal static void Finish(Activity activity)
		{
			bool wasTop = activity == Top;
			if (wasTop)
				activity.Pause();
			lock (Stack)
				Stack.Remove(activity);
			if (Stack.Count == 0)
				Closed = true;
			else if (wasTop)
				Top.Resume();
		}

		/// <summary>
		/// Finishes the activities above the newest one of the intent's class and resumes it, or
		/// starts one when none is running.
		/// </summary>
		internal static void NavigateUpTo(Activity from, Intent intent)
		{
			var target = Activities.LastOrDefault(a => a.GetType() == intent.Component && a != from);
			if (target == null)
			{
				Finish(from);
				StartActivity(intent);
				return;
			}
			foreach (var activity in Activities.Reverse().TakeWhile(a => a != target))
				Finish(activity);
			if (AttributeOf(target.GetType()).LaunchMode == Content.PM.LaunchMode.SingleTop)
				target.NewIntent(intent);
		}

		/// <summary>
		/// The Back key: it closes a popup or an open drawer first, as the OS does.
		/// </summary>
		public static void Back()
		{
			if (Popup != null)
			{
				Popup = null;
				return;
			}
			var drawers = Top.Window.DecorView.Descendants().OfType<Support.V4.Widget.DrawerLayout>().FirstOrDefault(d => d.OpenDrawers.Any());
			if (drawers != null)
				drawers.CloseDrawers();
			else
				Top.OnBackPressed();
		}

		/// <summary>
		/// Turns the device; an activity that declares orientation changes gets
		/// OnConfigurationChanged, any other one is created again.
		/// </summary>
		public static void Rotate()
		{
			Rotated = !Rotated;
			foreach (var activity in Activities)
			{
				if ((AttributeOf(activity.GetType()).ConfigurationChanges & Content.PM.ConfigChanges.Orientation) != 0)
				{
					activity.OnConfigurationChanged(activity.Resources.Configuration);
					continue;
				}
				bool top = activity == Top;
				var again = (Activity)Activator.CreateInstance(activity.GetType());
				again.Intent = activity.Intent;
				again.Title = activity.Title;
				lock (Stack)
					Stack[Stack.IndexOf(activity)] = again;
				again.Create();
				if (!top)
					again.Pause();
			}
		}

		/// <summary>
		/// Lays out the window on top: adapter views and pagers fill in, the options menu is made.
		/// </summary>
		internal static void Layout()
		{
			var top = Top;
			if (top == null)
				return;
			top.Window.DecorView.LayoutPass();
			top.BuildOptionsMenu();
		}
	}
}
