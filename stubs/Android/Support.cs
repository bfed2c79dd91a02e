// Stand-in for Android: the support v4/v7 libraries (fragments and their manager, the pager, the
// drawer, pull to refresh, the app-compat activity, action bar and toolbar).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	public class Fragment : Java.Lang.Object
	{
		internal FragmentActivity host;
		internal FragmentManager childManager;
		internal ViewGroup container;
		internal bool created;
		bool _hasOptionsMenu;

		public FragmentActivity Activity
		{
			get { return host; }
		}

		public global::Android.Content.Res.Resources Resources
		{
			get { return host.Resources; }
		}

		/// <summary>
		/// The value is stored only and nothing reads it here, whereas the support library keeps a
		/// retained fragment across activity re-creation.
		/// </summary>
		public bool RetainInstance { get; set; }

		public bool HasOptionsMenu
		{
			get { return _hasOptionsMenu; }
			set
			{
				_hasOptionsMenu = value;
				host?.InvalidateOptionsMenu();
			}
		}

		public View View { get; internal set; }

		public FragmentManager ChildFragmentManager
		{
			get { return childManager ?? (childManager = new FragmentManager(host, this)); }
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		public void StartActivity(Intent intent)
		{
			host.StartActivity(intent);
		}

		/// <summary>
		/// Whether the fragment's view is on its activity's window.
		/// </summary>
		internal bool Shown
		{
			get
			{
				View view = View;
				while (view?.Parent != null)
					view = (View)view.Parent;
				return view != null && view == host.Window.DecorView;
			}
		}
	}

	/// <summary>
	/// Runs committed transactions on the main loop. A container shows one fragment: a fragment
	/// put into a container, or into a container nested in it or around it, takes the place of the
	/// one shown there.
	/// </summary>
	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity _host;
		readonly Fragment _parent;
		internal readonly List<Fragment> Added = new List<Fragment>();

		internal FragmentManager(FragmentActivity host, Fragment parent)
		{
			_host = host;
			_parent = parent;
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		internal void Replace(int containerViewId, Fragment fragment)
		{
			var root = _parent != null ? _parent.View : _host.Window.DecorView;
			var container = root?.FindViewById(containerViewId) as ViewGroup;
			if (container == null)
				throw new ArgumentException("No view found for id 0x" + containerViewId.ToString("x") + " for fragment " + fragment.GetType().Name);
			foreach (var shown in Added.Where(f => f != fragment && f.container != null && (Within(f.container, container) || Within(container, f.container))).ToArray())
				Remove(shown);
			Show(container, fragment, false);
		}

		static bool Within(View view, View group)
		{
			for (; view != null; view = view.Parent as View)
			{
				if (view == group)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Creates the fragment once, makes its view (or keeps it, for a pager's page) and puts it
		/// into the container.
		/// </summary>
		internal void Show(ViewGroup container, Fragment fragment, bool keepView)
		{
			(fragment.View?.Parent as ViewGroup)?.RemoveView(fragment.View);
			fragment.host = _host;
			fragment.container = container;
			if (!Added.Contains(fragment))
				Added.Add(fragment);
			if (!fragment.created)
			{
				fragment.created = true;
				// The saved state is always null here, where the support library passes the Bundle
				// saved earlier when it re-creates a fragment.
				fragment.OnCreate(null);
			}
			if (!keepView || fragment.View == null)
				fragment.View = fragment.OnCreateView(_host.LayoutInflater, container, null);
			if (fragment.View != null)
				container.AddView(fragment.View);
			if (_host.Resumed)
				fragment.OnResume();
			_host.InvalidateOptionsMenu();
		}

		internal void Remove(Fragment fragment)
		{
			(fragment.View?.Parent as ViewGroup)?.RemoveView(fragment.View);
			fragment.container = null;
			Added.Remove(fragment);
			_host.InvalidateOptionsMenu();
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager _manager;
		readonly List<Action> _operations = new List<Action>();

		internal FragmentTransaction(FragmentManager manager)
		{
			_manager = manager;
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment)
		{
			_operations.Add(() => _manager.Replace(containerViewId, fragment));
			return this;
		}

		public FragmentTransaction SetCustomAnimations(int enter, int exit)
		{
			// The animation ids are ignored and the change shows at once, unlike the support
			// library.
			return this;
		}

		public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
		{
			return this;
		}

		public FragmentTransaction AddToBackStack(string name)
		{
			// Nothing goes on a back stack here, so Back can't undo the transaction as it can in
			// the support library.
			return this;
		}

		public int Commit()
		{
			UiThread.Post(() => _operations.ForEach(o => o()));
			// This is always 0 here, where the support library returns the back stack entry's id,
			// or a negative number when AddToBackStack wasn't called.
			return 0;
		}

		public int CommitAllowingStateLoss()
		{
			return Commit();
		}
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager _manager;

		public FragmentManager SupportFragmentManager
		{
			get { return _manager ?? (_manager = new FragmentManager(this, null)); }
		}

		/// <summary>
		/// The fragments on the window, each followed by its own children.
		/// </summary>
		IEnumerable<Fragment> ShownFragments(FragmentManager manager)
		{
			foreach (var fragment in manager.Added.ToArray().Where(f => f.Shown))
			{
				yield return fragment;
				if (fragment.childManager != null)
				{
					foreach (var child in ShownFragments(fragment.childManager))
						yield return child;
				}
			}
		}

		internal override void CreateFragmentsOptionsMenu(IMenu menu)
		{
			foreach (var fragment in ShownFragments(SupportFragmentManager).Where(f => f.HasOptionsMenu))
				fragment.OnCreateOptionsMenu(menu, MenuInflater);
		}

		internal override bool FragmentsOptionsItemSelected(IMenuItem item)
		{
			return ShownFragments(SupportFragmentManager).Any(f => f.HasOptionsMenu && f.OnOptionsItemSelected(item));
		}
	}

	public abstract class FragmentPagerAdapter : V4.View.PagerAdapter
	{
		internal readonly FragmentManager Manager;
		internal readonly Dictionary<int, Fragment> Pages = new Dictionary<int, Fragment>();

		public FragmentPagerAdapter(FragmentManager fm)
		{
			Manager = fm;
		}

		public abstract Fragment GetItem(int position);

		public virtual long GetItemId(int position)
		{
			return position;
		}
	}

	public static class NavUtils
	{
		public static void NavigateUpTo(Android.App.Activity sourceActivity, Intent upIntent)
		{
			Phone.NavigateUpTo(sourceActivity, upIntent);
		}
	}
}

namespace Android.Support.V4.View
{
	using View = Android.Views.View;

	public abstract class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public const int PositionNone = -2;

		internal event Action Changed;

		public abstract int Count { get; }

		public virtual int GetItemPosition(Java.Lang.Object @object)
		{
			return PositionUnchanged;
		}

		public void NotifyDataSetChanged()
		{
			Changed?.Invoke();
		}
	}

	/// <summary>
	/// Shows the fragment of its current page, made by the adapter's GetItem at the next layout
	/// and kept for when the page comes back.
	/// </summary>
	public class ViewPager : ViewGroup
	{
		PagerAdapter _adapter;
		int _current;
		bool _dirty;

		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// The value is stored but unused: only the current page's fragment is ever in the pager,
		/// where the support ViewPager keeps this many pages on each side.
		/// </summary>
		public int OffscreenPageLimit { get; set; }

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public PagerAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				if (_adapter != null)
					_adapter.Changed -= DataSetChanged;
				_adapter = value;
				// A null adapter throws NullReferenceException here, unlike the support ViewPager,
				// which accepts null.
				_adapter.Changed += DataSetChanged;
				_dirty = true;
			}
		}

		public int CurrentItem
		{
			get { return _current; }
			set
			{
				int item = Math.Max(0, Math.Min(value, (_adapter?.Count ?? 1) - 1));
				if (item == _current)
					return;
				_current = item;
				_dirty = true;
				PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
			}
		}

		void DataSetChanged()
		{
			if (_adapter is App.FragmentPagerAdapter pages)
			{
				foreach (var page in pages.Pages.Where(p => pages.GetItemPosition(p.Value) == PagerAdapter.PositionNone).ToArray())
				{
					pages.Pages.Remove(page.Key);
					pages.Manager.Remove(page.Value);
				}
			}
			_current = Math.Max(0, Math.Min(_current, _adapter.Count - 1));
			_dirty = true;
		}

		internal override void LayoutPass()
		{
			if (_dirty && _adapter is App.FragmentPagerAdapter pages)
			{
				_dirty = false;
				foreach (var view in children.ToArray())
					RemoveView(view);
				if (_adapter.Count > 0)
				{
					if (!pages.Pages.TryGetValue(_current, out var fragment))
						pages.Pages[_current] = fragment = pages.GetItem(_current);
					pages.Manager.Show(this, fragment, true);
				}
			}
			base.LayoutPass();
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; private set; }
		}
	}
}

namespace Android.Support.V4.Widget
{
	using View = Android.Views.View;

	/// <summary>
	/// The children with layout_gravity start or end are its drawers, open or closed.
	/// </summary>
	public class DrawerLayout : ViewGroup
	{
		public const int LockModeLockedClosed = 1;

		internal readonly HashSet<View> OpenDrawers = new HashSet<View>();

		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal bool IsDrawer(View child)
		{
			return child.LayoutGravity != null;
		}

		View DrawerAt(int gravity)
		{
			var side = (gravity & 7) == 3 ? new[] { "start", "left" } : new[] { "end", "right" };
			return children.FirstOrDefault(c => side.Contains(c.LayoutGravity));
		}

		public void OpenDrawer(View drawerView)
		{
			// Any view is accepted here, where the support library throws IllegalArgumentException
			// for a view that isn't a sliding drawer.
			OpenDrawers.Add(drawerView);
		}

		public void CloseDrawers()
		{
			OpenDrawers.Clear();
		}

		public bool IsDrawerOpen(int drawerGravity)
		{
			return OpenDrawers.Contains(DrawerAt(drawerGravity));
		}

		/// <summary>
		/// The lock mode isn't stored here, where the support library keeps it and blocks the
		/// user's swipe on that drawer.
		/// </summary>
		public void SetDrawerLockMode(int lockMode, int edgeGravity)
		{
		}

		public void SetDrawerShadow(int shadowDrawable, int gravity)
		{
		}
	}

	public class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public bool Refreshing { get; set; }

		public event EventHandler Refresh;

		internal void PullToRefresh()
		{
			Refreshing = true;
			Refresh?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace Android.Support.V7.App
{
	public class AppCompatActivity : V4.App.FragmentActivity
	{
		public ActionBar SupportActionBar { get; private set; }

		public void SetSupportActionBar(V7.Widget.Toolbar toolbar)
		{
			SupportActionBar = new ActionBar(toolbar);
			toolbar.Title = Title;
		}

		internal override void OnTitleChanged(string title)
		{
			if (SupportActionBar != null)
				SupportActionBar.Title = title;
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		internal readonly V7.Widget.Toolbar Toolbar;

		internal ActionBar(V7.Widget.Toolbar toolbar)
		{
			Toolbar = toolbar;
		}

		public string Title
		{
			get { return Toolbar.Title; }
			set { Toolbar.Title = value; }
		}

		public void Hide()
		{
			Toolbar.Visibility = ViewStates.Gone;
		}

		public void Show()
		{
			Toolbar.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// This call is ignored and shows no up arrow; only SetHomeAsUpIndicator sets the toolbar's
		/// navigation icon here.
		/// </summary>
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
		{
		}

		public void SetHomeButtonEnabled(bool enabled)
		{
		}

		public void SetHomeAsUpIndicator(int resId)
		{
			Toolbar.NavigationIcon = global::Android.Content.Res.ResourceTable.Name(resId);
		}
	}
}

namespace Android.Support.V7.Widget
{
	/// <summary>
	/// The action bar's view: its title is a text view it holds in mTitleTextView.
	/// </summary>
	public class Toolbar : ViewGroup
	{
		private TextView mTitleTextView;

		internal string NavigationIcon;

		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			mTitleTextView = new TextView(context);
		}

		public string Title
		{
			get { return mTitleTextView.Text; }
			set { mTitleTextView.Text = value; }
		}

		public void SetNavigationIcon(int resId)
		{
			NavigationIcon = global::Android.Content.Res.ResourceTable.Name(resId);
		}
	}
}
