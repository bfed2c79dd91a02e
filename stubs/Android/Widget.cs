// Stand-in for Android: Android.Widget as the app uses it. Adapter views ask their adapters for
// rows when the screen is laid out; toasts and popup menus go to the phone's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public GravityFlags Gravity { get; set; }
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ScrollY { get; private set; }

		public void ScrollBy(int x, int y)
		{
			// Only the top is clamped, at 0; Android also stops at the bottom of the content, so
			// here ScrollY can grow past it.
			ScrollY = Math.Max(0, ScrollY + y);
		}
	}

	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Text = ResourceTable.Text((attrs as XmlAttributes)?["text"]);
		}

		public string Text { get; set; }
		public float TextSize { get; set; }
		public Typeface Typeface { get; private set; }
		internal Color? TextColor;

		public void SetTextColor(Color color)
		{
			TextColor = color;
		}

		/// <summary>
		/// The style is ignored here; Android applies it, faking bold or italic when the typeface
		/// lacks it.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style)
		{
			Typeface = tf;
		}
	}

	public class Button : TextView
	{
		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Image = (attrs as XmlAttributes)?["src"]?.Split('/').Last();
		}

		protected ImageView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// What the view shows: a drawable's name, or a bitmap's source and size.
		/// </summary>
		internal string Image;

		public void SetImageBitmap(Bitmap bm)
		{
			Image = bm?.ToString();
		}

		public void SetImageResource(int resId)
		{
			Image = ResourceTable.Name(resId);
		}
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context)
		{
		}

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public bool Indeterminate { get; set; }
	}

	public class CompoundButton : Button
	{
		bool _checked;

		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (value == _checked)
					return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
				(parent as RadioGroup)?.Checked(this);
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; private set; }
		}
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	/// <summary>
	/// One of its radio buttons is checked at a time; checking one reports its id.
	/// </summary>
	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int CheckedRadioButtonId { get; private set; } = -1;

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		/// <summary>
		/// Android treats Check(-1) as clearing the selection; this stub has no such case and looks
		/// -1 up as a view id.
		/// </summary>
		public void Check(int id)
		{
			((RadioButton)FindViewById(id)).Checked = true;
		}

		internal void Checked(CompoundButton button)
		{
			if (!button.Checked || button.Id == CheckedRadioButtonId)
				return;
			CheckedRadioButtonId = button.Id;
			foreach (var other in children.OfType<RadioButton>().Where(b => b != button))
				other.Checked = false;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId)
			{
				CheckedId = checkedId;
			}

			public int CheckedId { get; private set; }
		}
	}

	/// <summary>
	/// A search box: its plate and text view carry the framework ids the app looks up.
	/// </summary>
	public class SearchView : LinearLayout
	{
		internal static readonly Dictionary<string, int> FrameworkIds = new Dictionary<string, int>
		{
			["android:id/search_plate"] = 16909248,
			["android:id/search_src_text"] = 16909250
		};

		internal readonly TextView Query;

		public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var plate = new LinearLayout(context) { Id = FrameworkIds["android:id/search_plate"] };
			Query = new TextView(context) { Id = FrameworkIds["android:id/search_src_text"] };
			plate.AddView(Query);
			AddView(plate);
		}

		internal string Hint;

		public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

		public void SetQueryHint(Java.Lang.ICharSequence hint)
		{
			Hint = hint.ToString();
		}

		internal void Submit(string query)
		{
			Query.Text = query;
			// As on Android, only a query with something in it is submitted.
			if (!string.IsNullOrWhiteSpace(query))
				QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(query));
		}

		public class QueryTextSubmitEventArgs : EventArgs
		{
			public QueryTextSubmitEventArgs(string query)
			{
				Query = query;
			}

			public string Query { get; private set; }
		}
	}

	public interface IListAdapter
	{
		int Count { get; }
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		internal event Action Changed;

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual bool HasStableIds
		{
			get { return false; }
		}

		public void NotifyDataSetChanged()
		{
			Changed?.Invoke();
		}
	}

	/// <summary>
	/// Rows are asked from the adapter at the next layout, after the adapter is set or says its
	/// data changed.
	/// </summary>
	public abstract class AdapterView : ViewGroup
	{
		IListAdapter _adapter;
		bool _dirty;

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public IListAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				if (_adapter is BaseAdapter old)
					old.Changed -= Invalidate;
				_adapter = value;
				if (_adapter is BaseAdapter adapter)
					adapter.Changed += Invalidate;
				Invalidate();
			}
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

		void Invalidate()
		{
			_dirty = true;
		}

		public bool PerformItemClick(View view, int position, long id)
		{
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
			return ItemClick != null;
		}

		internal bool PerformItemLongClick(int position)
		{
			var args = new ItemLongClickEventArgs(true, this, GetChildAt(position), position, _adapter.GetItemId(position));
			ItemLongClick?.Invoke(this, args);
			return args.Handled;
		}

		internal override void LayoutPass()
		{
			if (_dirty)
			{
				_dirty = false;
				RemoveAllViews();
				// Every row is built at once and no view is ever recycled, since convertView is
				// always null; Android's lists build only the rows on screen and hand back old
				// rows for reuse.
				for (int i = 0; i < (_adapter?.Count ?? 0); i++)
				{
					var row = _adapter.GetView(i, null, this);
					if (row != null)
						AddView(row);
				}
			}
			base.LayoutPass();
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
			{
				Handled = handled;
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public bool Handled { get; set; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
	}

	public enum ScrollState
	{
		Idle = 0
	}

	public abstract class AbsListView : AdapterView
	{
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public interface IOnScrollListener
		{
			void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
			void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context, null)
		{
		}

		public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// defStyle is ignored here; Android applies that style's attributes as defaults.
		/// </summary>
		public GridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
		{
		}

		/// <summary>
		/// Empty in this stub; Android moves the grid so the item at that position is shown.
		/// </summary>
		public void SetSelection(int position)
		{
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}

	public class Toast : Java.Lang.Object
	{
		string _text;

		/// <summary>
		/// Context and duration are ignored: Show records the text once, where Android keeps the
		/// toast on screen for a short or long time.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast { _text = text };
		}

		public void Show()
		{
			Phone.Record("toast", _text);
		}
	}

	/// <summary>
	/// A popup menu anchored on a view; shown, it is the phone's open popup until an item is
	/// tapped or Back closes it.
	/// </summary>
	public class PopupMenu : Java.Lang.Object
	{
		/// <summary>
		/// The anchor is ignored here; Android places the popup next to it.
		/// </summary>
		public PopupMenu(Context context, View anchor)
		{
			Menu = new Views.Menu(context);
			MenuInflater = new MenuInflater(context);
		}

		public IMenu Menu { get; private set; }
		public MenuInflater MenuInflater { get; private set; }

		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

		public void Show()
		{
			Phone.Popup = this;
		}

		internal void Click(IMenuItem item)
		{
			Phone.Popup = null;
			MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
		}

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs(IMenuItem item)
			{
				Item = item;
			}

			public IMenuItem Item { get; private set; }
		}
	}
}
