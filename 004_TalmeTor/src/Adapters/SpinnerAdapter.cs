/*
 * Shows a list of strings in a spinner, one spinner_cell per item, with the item's text written
 * into the cell's title view. The list is held by reference, so Count and the labels reflect its
 * contents at the moment they are read.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Graphics;
using TalmeTor.NorviLia;
using TalmeTor.Droid;

namespace TalmeTor.Adapters
{
    class SpinnerAdapterWrapper : Java.Lang.Object        
    {
        public TextView Name { get; set; }        
    }   

    /// <summary>
    /// Count and GetView both read the same _items list, so they always agree on its length.
    /// </summary>
    class SpinnerAdapter : BaseAdapter
    {
        private List<String> _items;

        private readonly Activity m_Context;

        public SpinnerAdapter(Activity context, List<String> items)
        {
            m_Context = context;
            _items = items;           
        }

        /// <summary>
        /// Inflates a new cell on each call and writes _items[position] into it. A position at or
        /// past Count throws from the list indexer.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
                return null;

            var view = m_Context.LayoutInflater.Inflate(Resource.Layout.spinner_cell, parent, false);

            if (view == null)
                return null;

            var wrapper = view.Tag as SpinnerAdapterWrapper;

            if (wrapper == null)
            {
                wrapper = new SpinnerAdapterWrapper()
                {
                    Name = view.FindViewById<TextView>(Resource.Id.title)                                                     
                };

                view.Tag = wrapper;
            }

            Droid.Util.OverrideFonts(m_Context, view);
            wrapper.Name.Text = _items[position];

            return view;
        }

        public override int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Returns the index, boxed, not the string stored at it.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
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
