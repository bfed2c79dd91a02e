// Stand-in for Android: Android.Views (views, view groups, layout inflation from the app's
// Resources/layout, menus, the window and display), Android.Views.Animations and InputMethods.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	[Flags]
	public enum GravityFlags
	{
		Left = 3,
		Top = 48,
		Start = 8388611,
		End = 8388613
	}

	[Flags]
	public enum ShowAsAction
	{
		Always = 2,
		WithText = 4
	}

	public enum SoftInput
	{
		AdjustPan = 32
	}

	public enum SurfaceOrientation
	{
		Rotation0 = 0,
		Rotation90 = 1,
		Rotation180 = 2
	}

	public enum MeasureSpecMode
	{
		AtMost = int.MinValue
	}

	[Flags]
	public enum WindowManagerFlags
	{
		Fullscreen = 1024,
		ForceNotFullscreen = 2048
	}

	[Flags]
	public enum SystemUiFlags
	{
		Fullscreen = 4
	}

	public enum StatusBarVisibility
	{
		Visible = 0
	}

	public interface IViewParent
	{
	}

	/// <summary>
	/// A view keeps what the app set on it; the phone's screen shows that state.
	/// </summary>
	public class View : Java.Lang.Object
	{
		internal ViewGroup parent;
		internal string LayoutGravity;
		internal Color? Background;
		int _measuredWidth, _measuredHeight;

		public View(Context context)
		{
			Context = context;
			Enabled = true;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
			// Only id, visibility, layout_width, layout_height and layout_gravity are read here,
			// where Android's View also reads padding, background, enabled and the rest.
			var xml = attrs as XmlAttributes;
			if (xml == null)
				return;
			var id = xml["id"];
			if (id != null)
				Id = ResourceTable.Id("id", id.Substring(id.IndexOf('/') + 1));
			var visibility = xml["visibility"];
			if (visibility != null)
				Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
			LayoutParameters = new ViewGroup.LayoutParams(XmlAttributes.Size(xml["layout_width"]), XmlAttributes.Size(xml["layout_height"]));
			LayoutGravity = xml["layout_gravity"];
		}

		public View(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected View(IntPtr javaReference, Runtime.JniHandleOwnership transfer)
		{
		}

		public Context Context { get; private set; }
		public int Id { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public bool Enabled { get; set; }
		public Animation Animation { get; set; }
		public StatusBarVisibility SystemUiVisibility { get; set; }

		public IViewParent Parent
		{
			get { return parent; }
		}

		public int Width
		{
			// The value comes from the layout params, so match_parent, wrap_content or no params
			// give 0, where Android reports the width the view got at layout.
			get { return Math.Max(LayoutParameters?.Width ?? 0, 0); }
		}

		public int Height
		{
			get { return Math.Max(LayoutParameters?.Height ?? 0, 0); }
		}

		public int MeasuredWidth
		{
			get { return _measuredWidth; }
		}

		public int MeasuredHeight
		{
			get { return _measuredHeight; }
		}

		public int Top
		{
			// This is always 0 here, where Android gives the view's top edge relative to its
			// parent.
			get { return 0; }
		}

		public OS.IBinder WindowToken
		{
			get { return null; }
		}

		public event EventHandler Click;

		public bool PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		public void SetBackgroundColor(Color color)
		{
			Background = color;
		}

		/// <summary>
		/// Padding is ignored and not kept here.
		/// </summary>
		public void SetPadding(int left, int top, int right, int bottom)
		{
		}

		public void ClearAnimation()
		{
			Animation = null;
		}

		public bool RequestFocus()
		{
			// This always returns true and focus doesn't move, where Android returns false when
			// the view can't take focus.
			return true;
		}

		public bool Post(Java.Lang.IRunnable action)
		{
			UiThread.Post(action.Run);
			return true;
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(widthMeasureSpec & 0x3FFFFFFF, heightMeasureSpec & 0x3FFFFFFF);
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			_measuredWidth = measuredWidth;
			_measuredHeight = measuredHeight;
		}

		public View FindViewById(int id)
		{
			return id == 0 ? null : Descendants().FirstOrDefault(v => v.Id == id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public static View Inflate(Context context, int resource, ViewGroup root)
		{
			return new LayoutInflater(context).Inflate(resource, root);
		}

		/// <summary>
		/// This view and every view below it, depth first.
		/// </summary>
		internal IEnumerable<View> Descendants()
		{
			yield return this;
			if (this is ViewGroup group)
			{
				foreach (var child in group.children.ToArray())
					foreach (var view in child.Descendants())
						yield return view;
			}
		}

		/// <summary>
		/// The layout pass of the screen; a view that isn't gone lays out its children.
		/// </summary>
		internal virtual void LayoutPass()
		{
			if (this is ViewGroup group)
			{
				foreach (var child in group.children.ToArray().Where(c => c.Visibility != ViewStates.Gone))
					child.LayoutPass();
			}
		}

		public static class MeasureSpec
		{
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
			{
				return (size & 0x3FFFFFFF) | (int)mode;
			}
		}
	}

	public class ViewGroup : View, IViewParent
	{
		internal readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ChildCount
		{
			get { return children.Count; }
		}

		public LayoutAnimationController LayoutAnimation { get; set; }

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public void AddView(View child)
		{
			// A view that already has a parent is moved here, where Android throws
			// IllegalStateException and asks for removeView first.
			child.parent?.RemoveView(child);
			children.Add(child);
			child.parent = this;
		}

		public void RemoveView(View view)
		{
			if (children.Remove(view))
				view.parent = null;
		}

		public void RemoveAllViews()
		{
			foreach (var child in children)
				child.parent = null;
			children.Clear();
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}
		}
	}

	/// <summary>
	/// The attributes of one element of a layout file, read by name without the android: prefix.
	/// </summary>
	class XmlAttributes : Java.Lang.Object, IAttributeSet
	{
		readonly XElement _element;

		public XmlAttributes(XElement element)
		{
			_element = element;
		}

		public string this[string name]
		{
			get { return _element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value; }
		}

		public string GetAttributeValue(string namespaceUri, string attribute)
		{
			return this[attribute];
		}

		/// <summary>
		/// match_parent and fill_parent give -1, wrap_content and no value -2, "48dp" gives 48.
		/// </summary>
		public static int Size(string value)
		{
			if (value == null || value == "wrap_content")
				return ViewGroup.LayoutParams.WrapContent;
			if (value == "match_parent" || value == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			// The unit is dropped, so 48dp gives 48 with no scaling by screen density as Android
			// does.
			return int.Parse(new string(value.TakeWhile(char.IsDigit).ToArray()));
		}
	}

	/// <summary>
	/// Reads Resources/layout/NAME.axml: each element becomes the view class of that name, made
	/// through its (Context, IAttributeSet) constructor.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		static Dictionary<string, Type> types;
		readonly Context _context;

		internal LayoutInflater(Context context)
		{
			_context = context;
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var file = ResourceTable.File("layout", resource, ".axml");
			if (!File.Exists(file))
				throw new NotFoundException("Resource ID #0x" + resource.ToString("x"));
			var view = Create(XDocument.Load(file).Root);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		View Create(XElement element)
		{
			var view = (View)Activator.CreateInstance(TypeOf(element.Name.LocalName), _context, new XmlAttributes(element));
			if (view is ViewGroup group)
			{
				foreach (var child in element.Elements())
					group.AddView(Create(child));
			}
			return view;
		}

		/// <summary>
		/// A short name is a class of android.widget, android.view or android.webkit; a full name
		/// is matched without regard to case.
		/// </summary>
		static Type TypeOf(string name)
		{
			if (types == null)
			{
				var self = typeof(View).Assembly;
				types = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => a == self || a.GetReferencedAssemblies().Any(r => r.Name == self.GetName().Name))
					.SelectMany(a => a.GetTypes())
					.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
					.GroupBy(t => t.FullName.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
			}
			foreach (var candidate in name.Contains('.') ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name })
			{
				if (types.TryGetValue(candidate.ToLowerInvariant(), out var type))
					return type;
			}
			throw new InvalidOperationException("Error inflating class " + name);
		}
	}

	public interface IMenu
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem FindItem(int id);
		IMenuItem GetItem(int index);
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		IMenuItem SetIcon(Graphics.Drawables.Drawable icon);
		IMenuItem SetIcon(int iconRes);
		IMenuItem SetTitle(string title);
		IMenuItem SetTitle(Java.Lang.ICharSequence title);
		void SetShowAsAction(ShowAsAction actionEnum);
	}

	class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem>();

		internal Menu(Context context)
		{
		}

		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			// Group and order are ignored and items keep the order they were added in, where
			// Android sorts them by order.
			var item = new MenuItem(itemId) { Title = title };
			Items.Add(item);
			return item;
		}

		public IMenuItem FindItem(int id)
		{
			return Items.FirstOrDefault(i => i.ItemId == id);
		}

		public IMenuItem GetItem(int index)
		{
			return Items[index];
		}
	}

	class MenuItem : Java.Lang.Object, IMenuItem
	{
		internal MenuItem(int id)
		{
			ItemId = id;
		}

		public int ItemId { get; private set; }
		internal string Title;
		internal string Icon;

		public IMenuItem SetIcon(Graphics.Drawables.Drawable icon)
		{
			Icon = icon.Name;
			return this;
		}

		public IMenuItem SetIcon(int iconRes)
		{
			Icon = ResourceTable.Name(iconRes);
			return this;
		}

		public IMenuItem SetTitle(string title)
		{
			Title = title;
			return this;
		}

		public IMenuItem SetTitle(Java.Lang.ICharSequence title)
		{
			Title = title.ToString();
			return this;
		}

		public void SetShowAsAction(ShowAsAction actionEnum)
		{
		}
	}

	/// <summary>
	/// Reads Resources/menu/NAME.xml: each item with its id, title and icon.
	/// </summary>
	public class MenuInflater : Java.Lang.Object
	{
		internal MenuInflater(Context context)
		{
		}

		public void Inflate(int menuRes, IMenu menu)
		{
			foreach (var element in XDocument.Load(ResourceTable.File("menu", menuRes, ".xml")).Root.Elements())
			{
				var attributes = new XmlAttributes(element);
				var id = attributes["id"];
				var item = (MenuItem)menu.Add(0, ResourceTable.Id("id", id.Substring(id.IndexOf('/') + 1)), 0, ResourceTable.Text(attributes["title"]));
				item.Icon = attributes["icon"]?.Substring(attributes["icon"].IndexOf('/') + 1);
			}
		}
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay
		{
			get { return new Display(); }
		}
	}

	public class Display : Java.Lang.Object
	{
		public SurfaceOrientation Rotation
		{
			// Only Rotation0 and Rotation90 come out here, where Android also reports Rotation180
			// and Rotation270.
			get { return Phone.Rotated ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0; }
		}

		public void GetSize(Point outSize)
		{
			outSize.X = Phone.ScreenWidth;
			outSize.Y = Phone.ScreenHeight;
		}
	}

	public class Window : Java.Lang.Object
	{
		internal readonly Widget.FrameLayout Decor;

		internal Window(Context context)
		{
			Decor = new Widget.FrameLayout(context);
		}

		public View DecorView
		{
			get { return Decor; }
		}

		/// <summary>
		/// The flags are ignored, so fullscreen flags change nothing here, unlike Android's window.
		/// </summary>
		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
		{
		}
	}
}

namespace Android.Views.Animations
{
	/// <summary>
	/// Animations take no time here: a started animation ends on the next turn of the main loop.
	/// </summary>
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }

		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		public void StartNow()
		{
			UiThread.Post(() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this)));
		}

		public class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs(Animation animation)
			{
				Animation = animation;
			}

			public Animation Animation { get; private set; }
		}
	}

	public static class AnimationUtils
	{
		public static Animation LoadAnimation(Context context, int id)
		{
			// Every id gives a new blank animation here, where Android loads the animation
			// resource and throws NotFoundException for an unknown id.
			return new Animation();
		}
	}

	public class LayoutAnimationController : Java.Lang.Object
	{
		public LayoutAnimationController(Animation animation, float delay)
		{
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
		Forced = 2
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1
	}

	/// <summary>
	/// The phone has no soft keyboard: the calls are accepted and change nothing.
	/// </summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public bool ShowSoftInput(View view, ShowFlags flags)
		{
			return true;
		}

		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
		{
		}

		public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags)
		{
			return true;
		}
	}
}

namespace Android
{
	/// <summary>
	/// The framework's own resource ids, with their Android values.
	/// </summary>
	public sealed class Resource
	{
		public static class Id
		{
			public const int Home = 16908332;
		}

		public static class Animation
		{
			public const int FadeIn = 17432576;
			public const int FadeOut = 17432577;
		}
	}
}
