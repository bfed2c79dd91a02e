// Stand-in for Android: Android.App (application, activities, services, the plain fragment, the
// manifest attributes, the progress dialog) and Android.Util.
using System;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Application : ContextWrapper
	{
		public Application()
		{
		}

		public Application(IntPtr handle, Runtime.JniHandleOwnership transfer)
		{
		}

		public virtual void OnCreate()
		{
		}
	}

	public class Service : ContextWrapper
	{
		public virtual void OnCreate()
		{
		}
	}

	/// <summary>
	/// An activity's window is a frame holding its content view; its lifecycle calls come from
	/// the phone's activity stack.
	/// </summary>
	public class Activity : ContextWrapper
	{
		string _title;
		bool _menuInvalid = true;
		internal readonly Window window;
		internal bool Resumed;
		internal Menu OptionsMenu;

		public Activity()
		{
			window = new Window(this);
		}

		public Intent Intent { get; set; }

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnTitleChanged(value);
			}
		}

		public Window Window
		{
			get { return window; }
		}

		public LayoutInflater LayoutInflater
		{
			get { return new LayoutInflater(this); }
		}

		public MenuInflater MenuInflater
		{
			get { return new MenuInflater(this); }
		}

		public IWindowManager WindowManager
		{
			get { return new WindowManagerImpl(); }
		}

		internal virtual void OnTitleChanged(string title)
		{
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnPostCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnNewIntent(Intent intent)
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig)
		{
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu)
		{
			return true;
		}

		public virtual bool OnPrepareOptionsMenu(IMenu menu)
		{
			return true;
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		public void InvalidateOptionsMenu()
		{
			_menuInvalid = true;
		}

		public virtual void SetContentView(int layoutResID)
		{
			window.Decor.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, window.Decor);
		}

		public void SetContentView(View view)
		{
			window.Decor.RemoveAllViews();
			if (view != null)
				window.Decor.AddView(view);
		}

		public View FindViewById(int id)
		{
			return window.Decor.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void Finish()
		{
			Phone.Finish(this);
		}

		public void RunOnUiThread(Action action)
		{
			if (UiThread.IsCurrent)
				action();
			else
				UiThread.Post(action);
		}

		/// <summary>
		/// Here OnCreate and OnPostCreate always get a null bundle, and the activity goes straight
		/// to Resume. Android also calls OnStart in between and passes the saved state when it
		/// recreates an activity.
		/// </summary>
		internal void Create()
		{
			OnCreate(null);
			OnPostCreate(null);
			Resume();
		}

		internal void Resume()
		{
			Resumed = true;
			_menuInvalid = true;
			OnResume();
		}

		internal void Pause()
		{
			Resumed = false;
			OnPause();
		}

		internal void NewIntent(Intent intent)
		{
			OnNewIntent(intent);
		}

		/// <summary>
		/// Builds the options menu when it was invalidated: the activity's items, then those of
		/// its fragments.
		/// </summary>
		internal void BuildOptionsMenu()
		{
			if (!_menuInvalid)
				return;
			_menuInvalid = false;
			var menu = new Menu(this);
			OnCreateOptionsMenu(menu);
			CreateFragmentsOptionsMenu(menu);
			OnPrepareOptionsMenu(menu);
			OptionsMenu = menu;
		}

		internal virtual void CreateFragmentsOptionsMenu(IMenu menu)
		{
		}

		internal virtual bool FragmentsOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		/// <summary>
		/// A tapped options item goes to the activity, then to its fragments.
		/// </summary>
		internal void SelectOptionsItem(IMenuItem item)
		{
			if (!OnOptionsItemSelected(item))
				FragmentsOptionsItemSelected(item);
		}
	}

	/// <summary>
	/// The framework's own fragment, as Ralnevex's AutoLayout uses it.
	/// </summary>
	public class Fragment : Java.Lang.Object
	{
		public Activity Activity { get; internal set; }

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}
	}

	public class ProgressDialog : Java.Lang.Object
	{
		public string Message { get; private set; }

		/// <summary>
		/// Here nothing appears on screen and title, indeterminate and cancelable are ignored; the
		/// dialog is only recorded in Phone.Dialogs until Dismiss. Android shows a dialog on
		/// screen.
		/// </summary>
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
		{
			var dialog = new ProgressDialog { Message = message };
			lock (Phone.Dialogs)
				Phone.Dialogs.Add(dialog);
			return dialog;
		}

		public void Dismiss()
		{
			lock (Phone.Dialogs)
				Phone.Dialogs.Remove(this);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public Content.PM.LaunchMode LaunchMode { get; set; }
		public string Icon { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public Type ParentActivity { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ApplicationAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public string Value { get; set; }
	}
}

namespace Android.Util
{
	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceUri, string attribute);
	}

	public static class Log
	{
		public static int Debug(string tag, string msg)
		{
			Phone.Record("log", "D/" + tag + ": " + msg);
			// Always returns 0 here, whereas Android's Log.d returns the number of bytes written.
			return 0;
		}
	}
}
