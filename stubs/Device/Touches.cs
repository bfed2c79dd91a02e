// The phone: the user's touches, each found on the screen shown and done on the app's main thread.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Device
{
	public static class Touches
	{
		/// <summary>
		/// Boots the phone with the app and waits until its first screen is up.
		/// </summary>
		public static void Start(string dataDir, bool tablet)
		{
			Phone.Boot(typeof(TalmeTor.Droid.App).Assembly, dataDir, tablet);
			Phone.WaitIdle();
		}

		/// <summary>
		/// Does one command and waits until the app is idle again. Gives a message when the
		/// command doesn't fit the screen, else null.
		/// </summary>
		public static string Run(string command)
		{
			var parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			string error;
			try
			{
				error = UiThread.Invoke(() => Do(parts[0], parts.Length > 1 ? parts[1] : null, parts.Length > 2 ? parts[2] : null));
			}
			catch (AppException ex)
			{
				Phone.Crash(ex.InnerException);
				error = null;
			}
			Phone.WaitIdle();
			return error;
		}

		static string Do(string verb, string target, string rest)
		{
			switch (verb)
			{
				case "back":
					return App(Phone.Back);
				case "rotate":
					return App(Phone.Rotate);
				case "notify":
					var pair = target?.Split('=', 2);
					if (pair == null || pair.Length != 2)
						return "notify needs KEY=VALUE";
					return App(() => Phone.StartActivity(new Intent(Phone.App, Phone.Launcher).PutExtra(pair[0], pair[1])));
				case "push":
					var text = (target + " " + rest).Trim();
					bool delivered = false;
					App(() => delivered = Firebase.Messaging.FirebaseMessaging.Push(text));
					return delivered ? null : "the push did not arrive: no topic subscribed";
				case "menu":
					return Menu(target);
				case "link":
					var web = Screen.Shown(Phone.Top).OfType<WebView>().FirstOrDefault(w => w.Html != null && target != null && w.Html.Contains(target));
					return web == null ? "no link " + target + " on the page" : App(() => web.TapLink(target));
				case "popup":
					var popup = Phone.Popup;
					var popupItem = popup == null ? null : Find(((Android.Views.Menu)popup.Menu).Items, target);
					return popupItem == null ? "no popup item " + target : App(() => popup.Click(popupItem));
			}
			var view = target == null ? null : Screen.Shown(Phone.Top).FirstOrDefault(v => Screen.IdName(v.Id) == target);
			if (view == null)
				return "no view " + target + " on the screen";
			int.TryParse(rest, out int n);
			switch (verb)
			{
				case "click":
					return App(() => view.PerformClick());
				case "item":
				case "longitem":
					if (!(view is AdapterView list) || n < 0 || n >= list.ChildCount)
						return "no row " + rest + " in " + target;
					return verb == "item" ? App(() => list.PerformItemClick(list.GetChildAt(n), n, list.Adapter.GetItemId(n))) : App(() => list.PerformItemLongClick(n));
				case "search":
					return view is SearchView search ? App(() => search.Submit(rest ?? "")) : target + " is no search box";
				case "check":
					if (view is RadioButton radio)
						return App(() => radio.Checked = true);
					return view is CompoundButton toggle ? App(() => toggle.Checked = !toggle.Checked) : target + " is no switch";
				case "page":
					return view is ViewPager pager ? App(() => pager.CurrentItem = n) : target + " is no pager";
				case "refresh":
					return view is SwipeRefreshLayout swipe ? App(swipe.PullToRefresh) : target + " can't be pulled";
			}
			return "unknown command " + verb;
		}

		static string Menu(string target)
		{
			var activity = Phone.Top;
			IMenuItem item = target == "home" ? new Android.Views.MenuItem(Android.Resource.Id.Home) : Find(activity.OptionsMenu?.Items, target);
			return item == null ? "no menu item " + target : App(() => activity.SelectOptionsItem(item));
		}

		/// <summary>
		/// A menu item by its id's name, its number or its title.
		/// </summary>
		static Android.Views.MenuItem Find(System.Collections.Generic.IEnumerable<Android.Views.MenuItem> items, string target)
		{
			return items?.FirstOrDefault(i => Screen.IdName(i.ItemId) == target || i.ItemId.ToString() == target || i.Title == target);
		}

		/// <summary>
		/// Runs the app's own reaction to a touch; an exception from it is the app's crash.
		/// </summary>
		static string App(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				throw new AppException(ex);
			}
			return null;
		}

		class AppException : Exception
		{
			public AppException(Exception inner) : base(inner.Message, inner)
			{
			}
		}
	}
}
