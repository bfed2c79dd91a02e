/*
 * Fills a list with one row per category from the shared NewsReader singleton. Each row is a
 * categories_cell layout whose three child views are kept in a wrapper on the view's Tag. Rows
 * show the categories after the first one, and the final row is replaced by a localized video
 * entry with its next arrow hidden. Count, GetItem and GetItemId all read the same
 * NewsReader.Instance.Categories array, so that array has to be filled before the list is bound.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Graphics;
using TalmeTor.NorviLia;
using TalmeTor.Droid;
using TalmeTor.Fragments;
using Android.Graphics.Drawables;
using Ralnevex;
using TalmeTor.Adapters;
using Android.Net;

namespace TalmeTor.Adapters
{
    class CategoriesAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        public CategoriesAdapter(Activity context)
        {                  
            m_Context = context;                    
        }

        /// <summary>
        /// Returns null for a negative position or a failed inflation. Otherwise it inflates a new
        /// cell on each call instead of reusing convertView, then sets the label and the icon
        /// visibility for the position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
                return null;

            var view = m_Context.LayoutInflater.Inflate(Resource.Layout.categories_cell, parent, false);

            if (view == null)
                return null;

            var wrapper = view.Tag as CategoriesAdapterWrapper;

            if (wrapper == null)
            {
                wrapper = new CategoriesAdapterWrapper()
                {
                    Name = view.FindViewById<TextView>(Resource.Id.name),
                    ImgFavorite = view.FindViewById<ImageView>(Resource.Id.imgInterests),
                    ImgNext = view.FindViewById<ImageView>(Resource.Id.imgNext)                                       
                };

                view.Tag = wrapper;
            }

            Util.OverrideFonts(m_Context, view);

            // With N categories the last position is N - 1. The shifted branch below would read
            // Categories[N] for it, which is past the end, so that position becomes the video row
            // instead.
            if (position == NewsReader.Instance.Categories.Length - 1)
            {
                wrapper.Name.Text = m_Context.Resources.GetString(Resource.String.AVideo);
                wrapper.ImgNext.Visibility = ViewStates.Gone;
                
                wrapper.ImgFavorite.Click += (sender, e) =>
                {
                    Toast.MakeText(m_Context, "Fav Video", ToastLength.Short).Show();
                };

                // The favorite icon stays visible on the video row unless the static
                // SubCategoryFragment.CanFavorite flag is true.
                if (SubCategoryFragment.CanFavorite == true)
                {
                    wrapper.ImgFavorite.Visibility = ViewStates.Gone;              

                }
            }
            else
            {
                // This is shifted by one to skip Categories[0]. With 5 categories, positions 0..3
                // show Categories[1..4], and position 4 takes the video branch.
                wrapper.Name.Text = NewsReader.Instance.Categories[position + 1].Name;
                // Category rows never show the favorite icon; only the video row can show it.
                wrapper.ImgFavorite.Visibility = ViewStates.Gone;

            }

            return view;
        }

        public override int Count
        {
            get
            {
                // Categories[0] is not listed, and the video entry takes its place as the last row.
                return NewsReader.Instance.Categories.Length;
            }
        }

        /// <summary>
        /// Indexes Categories by position with no shift, so position 0 returns Categories[0].Name.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return NewsReader.Instance.Categories[position].Name;
        }

        /// <summary>
        /// The row id is the Id of the category at the same unshifted index.
        /// </summary>
        public override long GetItemId(int position)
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
