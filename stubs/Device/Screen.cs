// The phone: the screen as text. The activity on top and its title, what the OS showed since the
// last look, then every view the user can see with its id, type, text and state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content.Res;
using Android.Host;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Device
{
	public static class Screen
	{
		public static string IdName(int id)
		{
			return id == 0 ? null : ResourceTable.Name(id) ?? SearchView.FrameworkIds.FirstOrDefault(i => i.Value == id).Key?.Split('/')[1] ?? id.ToString();
		}

		/// <summary>
		/// The views the user can see: not gone or invisible, and not in a closed drawer.
		/// </summary>
		public static IEnumerable<View> Shown(Activity activity)
		{
			return activity == null ? new View[0] : Visible(activity.Window.DecorView);
		}

		static IEnumerable<View> Visible(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			if (view is ViewGroup group)
			{
				for (int i = 0; i < group.ChildCount; i++)
				{
					var child = group.GetChildAt(i);
					if (group is DrawerLayout drawers && drawers.IsDrawer(child) && !drawers.OpenDrawers.Contains(child))
						continue;
					foreach (var shown in Visible(child))
						yield return shown;
				}
			}
		}

		/// <summary>
		/// The screen now, and what happened since the last look (which it then forgets).
		/// </summary>
		public static string Render()
		{
			return UiThread.Invoke(() =>
			{
				var text = new StringBuilder();
				lock (Phone.Events)
				{
					foreach (var e in Phone.Events)
						text.AppendLine(e);
					Phone.Events.Clear();
				}
				if (Phone.Closed)
					return text.Append("(the app is closed)").ToString();
				var top = Phone.Top;
				var bar = (top as AppCompatActivity)?.SupportActionBar;
				text.Append("== " + top.GetType().Name + ": ");
				text.AppendLine(bar != null && bar.Toolbar.Visibility == ViewStates.Visible ? "\"" + bar.Title + "\"" + (bar.Toolbar.NavigationIcon != null ? " (home: " + bar.Toolbar.NavigationIcon + ")" : "") : "\"" + top.Title + "\" (no action bar)");
				if (top.OptionsMenu?.Items.Count > 0)
					text.AppendLine("menu: " + string.Join(" | ", top.OptionsMenu.Items.Select(Item)));
				foreach (var dialog in Phone.Dialogs.ToArray())
					text.AppendLine("dialog: " + dialog.Message);
				if (Phone.Popup != null)
					text.AppendLine("popup: " + string.Join(" | ", ((Menu)Phone.Popup.Menu).Items.Select(Item)));
				if (Phone.ShareSheet != null)
				{
					text.AppendLine("share sheet (" + Phone.ShareSheet.Type + "): " + Phone.ShareSheet.GetStringExtra(Android.Content.Intent.ExtraText));
					Phone.ShareSheet = null;
				}
				Write(text, top.Window.DecorView, 0);
				text.Append("push topics: " + string.Join(", ", Firebase.Messaging.FirebaseMessaging.Topics));
				return text.ToString();
			});
		}

		static string Item(MenuItem item)
		{
			return (IdName(item.ItemId) ?? "") + " \"" + item.Title + "\"" + (item.Icon != null ? " (" + item.Icon + ")" : "");
		}

		/// <summary>
		/// One line a view that has an id or something to show; rows of lists one line each.
		/// </summary>
		static void Write(StringBuilder text, View view, int depth)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var line = Describe(view);
			if (line != null)
			{
				text.Append(new string(' ', depth * 2)).AppendLine(line);
				depth++;
			}
			if (view is Toolbar)
				return;
			if (view is AdapterView list)
			{
				for (int i = 0; i < list.ChildCount; i++)
					text.Append(new string(' ', depth * 2)).AppendLine("[" + i + "] " + Row(list.GetChildAt(i)));
				return;
			}
			if (view is ViewGroup group)
			{
				for (int i = 0; i < group.ChildCount; i++)
				{
					var child = group.GetChildAt(i);
					if (group is DrawerLayout drawers && drawers.IsDrawer(child))
					{
						bool open = drawers.OpenDrawers.Contains(child);
						text.Append(new string(' ', depth * 2)).AppendLine("drawer " + child.LayoutGravity + (open ? " (open):" : " (closed)"));
						if (open)
							Write(text, child, depth + 1);
						continue;
					}
					Write(text, child, depth);
				}
			}
		}

		static string Describe(View view)
		{
			var state = State(view);
			var id = IdName(view.Id);
			if (id == null && state == null)
				return null;
			return (id ?? "-") + " " + view.GetType().Name + (state == null ? "" : ": " + state);
		}

		static string State(View view)
		{
			switch (view)
			{
				case CompoundButton button:
					return (button.Checked ? "[x] " : "[ ] ") + button.Text;
				case TextView textView:
					return string.IsNullOrEmpty(textView.Text) ? null : "\"" + textView.Text + "\"";
				case ImageView image:
					return image.Image;
				case ProgressBar _:
					return "(busy)";
				case SearchView search:
					return "[" + search.Query.Text + "] " + search.Hint;
				case ViewPager pager:
					return "page " + (pager.CurrentItem + 1) + " of " + (pager.Adapter?.Count ?? 0);
				case SwipeRefreshLayout swipe:
					return swipe.Refreshing ? "(refreshing)" : null;
				case WebView web:
					return web.Html == null ? "<" + web.Url + ">" : Page(web.Html);
				case AdapterView list:
					return list.ChildCount + " rows";
			}
			return view.Background.HasValue ? "background " + view.Background : null;
		}

		/// <summary>
		/// The page as its text, with embedded frames and links shown by their URL.
		/// </summary>
		static string Page(string html)
		{
			html = Regex.Replace(html, "<script.*?</script>|<link[^>]*>", "", RegexOptions.Singleline);
			html = Regex.Replace(html, "<iframe[^>]*src=\"([^\"]*)\"[^>]*>", " [frame $1] ");
			html = Regex.Replace(html, "<a [^>]*href=\"([^\"]*)\"[^>]*>", " [link $1] ");
			html = Regex.Replace(html, "<[^>]*>", " ");
			return Regex.Replace(System.Net.WebUtility.HtmlDecode(html), "\\s+", " ").Trim();
		}

		/// <summary>
		/// A row as the user reads it: each of its views that shows something, by id.
		/// </summary>
		static string Row(View row)
		{
			return string.Join("  ", Visible(row).Select(v => new { Id = IdName(v.Id), State = v is ViewGroup && !(v is AdapterView) ? null : State(v) })
				.Where(v => v.State != null).Select(v => (v.Id ?? "-") + "=" + v.State));
		}
	}
}
