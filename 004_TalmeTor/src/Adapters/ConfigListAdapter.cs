/*
 * Builds rows for a settings list from the configlist_row layout. Each row shows either the
 * language title with the selected language from NewsManager, or, when showLanguage is false, one
 * of two fixed labels picked by position. Count is the number passed to the constructor, not the
 * size of the label list. GetItem and GetItemId read NewsReader's categories by position instead
 * of the labels.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Adapters
{
    /// <summary>
    /// Row holder stored in the view's Tag; it derives from Java.Lang.Object so it can be held
    /// there.
    /// </summary>
    class ConfigListAdapterWrapper : Java.Lang.Object
    {
        public TextView Title
        {
            get;
            set;
        }

        public TextView Selected
        {
            get;
            set;
        }
    }

    class ConfigListAdapter : BaseAdapter
    {
        readonly Activity m_Context;

        private bool _showLanguage;
        private int _count;
        /// <summary>
        /// Filled in the constructor as library, then explore-private, so position 0 and 1 map to
        /// those labels.
        /// </summary>
        private List<string> items = new List<string>();

        public ConfigListAdapter(Activity context, int count, bool showLanguage) : base()
        {
            m_Context = context;
            _count = count;
            _showLanguage = showLanguage;
            items.Add(m_Context.Resources.GetString(Resource.String.config_library));
            items.Add(m_Context.Resources.GetString(Resource.String.config_exploreprivate));
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }
            // A new row is inflated on every call and convertView is ignored, so the Tag read
            // below is always empty and a holder is built each time.
            var view = m_Context.LayoutInflater.Inflate (Resource.Layout.configlist_row, parent, false);
            if (view != null) {
                var holder = view.Tag as ConfigListAdapterWrapper;

                if (holder == null) {
                    holder = new ConfigListAdapterWrapper () {
                        Title = view.FindViewById<TextView> (Resource.Id.configlist_row_tvtitle),
                        Selected = view.FindViewById<TextView> (Resource.Id.configlist_row_tvselected)
                    };
                    view.Tag = holder;
                }
                Util.OverrideFonts (m_Context, view);
                // The language title and value are set first and overwritten when the language is
                // hidden; for example, position 1 with showLanguage false shows the
                // explore-private label and hides the value.
                holder.Title.Text = m_Context.Resources.GetString (Resource.String.config_languagetitle);
                holder.Selected.Text = NewsManager.Instance.SelectedLanguage;
                if (!_showLanguage)
                {
                    holder.Selected.Visibility = ViewStates.Gone;
                    holder.Title.Text =  items[position];
                }
            }
            return view;
        }

        /// <summary>
        /// With showLanguage false, a count above 2 makes GetView index past the two labels.
        /// </summary>
        public override int Count {
            get {
                return _count;
            }
        }

        /// <summary>
        /// Indexes NewsReader.Instance.Categories, so position must be below that array's length.
        /// </summary>
        public override Java.Lang.Object GetItem (int position)
        {
            return new Java.Lang.String (NewsReader.Instance.Categories[position].Name);
        }

        public override long GetItemId (int position)
        {
            return NewsReader.Instance.Categories[position].Id;
        }

        public override bool HasStableIds
        {
            get
            {
                return true;
            }
        }
    }
}
