/*
 * Renders a single headline cell for the top line of a news screen. With the first-grid flag it
 * shows News[0] in a parent-style layout whose image width is overridden; without it, it shows
 * News[1] in the regular cell layout. The cell gets a bold title, a category label, a date
 * formatted for the language chosen in ConfigurationFragment, an image loaded through
 * MainActivity.ImgLoader, and a gray panel when NewsVault reports the item as read. Count is fixed
 * at one, so the list must hold at least one item for the first grid and two for the other.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Graphics;
using TalmeTor.NorviLia;
using Android.Content.Res;
using TalmeTor.Fragments;
using TalmeTor.Droid;
using System.Globalization;

namespace TalmeTor.Adapters
{
    class NewsFirstLineGridsAdapterWrapper : Java.Lang.Object
    {
        public TextView Title { get; set; }
        public TextView Category { get; set; }
        public TextView Date { get; set; }
        public ImageView Art { get; set; }
        public LinearLayout Gray { get; set; }
    }

    class NewsFirstLineGridsAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        /// <summary>
        /// Read at index 0 or 1 on every GetView call. The list is held by reference, not copied.
        /// </summary>
        public List<News> News;
        /// <summary>
        /// Selects both the layout and the item: true uses News[0], false uses News[1].
        /// </summary>
        private bool _firstGrid;
        /// <summary>
        /// Width in pixels for the image, applied only when the first-grid flag is set.
        /// </summary>
        private int _imgWidth;

        public NewsFirstLineGridsAdapter(Activity context, List<News> news, bool fg, int imgWidth)
        {
            m_Context = context;            
            _firstGrid = fg;
            _imgWidth = imgWidth;
            this.News = news;            
        }

        /// <summary>
        /// Apart from the negative check the position is not used, since the single cell always
        /// shows the item chosen by the flag.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
                return null;

            
            View view;
            News n;
            if (_firstGrid == true)
            {                
                view = m_Context.LayoutInflater.Inflate(Resource.Layout.news_firstline_parent_cell, parent, false);
                n = News[0];
            }
            else
            {                
                view = m_Context.LayoutInflater.Inflate(Resource.Layout.news_firstline_cell, parent, false);
                n = News[1];
            }    

            if (view == null)
                return null;

            var wrapper = view.Tag as NewsFirstLineGridsAdapterWrapper;

            if (wrapper == null)
            {
                wrapper = new NewsFirstLineGridsAdapterWrapper()
                {
                    Title = view.FindViewById<TextView>(Resource.Id.title),
                    Art = view.FindViewById<ImageView>(Resource.Id.imgART),
                    Category = view.FindViewById<TextView>(Resource.Id.titleCategory),
                    Date = view.FindViewById<TextView>(Resource.Id.titleData),
                    Gray = view.FindViewById<LinearLayout>(Resource.Id.panelRead)                   

                };

                view.Tag = wrapper;
            }

            Droid.Util.OverrideFonts(m_Context, view);

            // Overrides the width in the inflated image's layout params before the cell is
            // returned for measuring.
            if (_firstGrid == true)
            {
                wrapper.Art.LayoutParameters.Width = _imgWidth;
            }

            wrapper.Title.Text = n.Title;
            wrapper.Title.SetTypeface(wrapper.Title.Typeface, TypefaceStyle.Bold);

            // With two or more categories the second name is shown, with one the only name, and
            // with none the localized general label. For example, categories [A, B, C] show B.
            if (n.Categories.Length > 1)
                wrapper.Category.Text = n.Categories[1].Name;
            else if (n.Categories.Length == 1)
                wrapper.Category.Text = n.Categories[0].Name;
            else
                wrapper.Category.Text = m_Context.GetString(Resource.String.Geral);

            // Selected 0 formats in Brazilian Portuguese and 1 in Spanish. The quoted d stays a
            // literal letter, so the text reads day, de, month name, de, year. Any other value
            // leaves the date text from the layout as it is.
            if (ConfigurationFragment.Selected == 0)
            {
                wrapper.Date.Text = n.Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("pt-BR"));
            }
            else if (ConfigurationFragment.Selected == 1)
            {
                wrapper.Date.Text = n.Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("es-ES"));
            }

            // The URL and the target image view are handed to the shared loader held on
            // MainActivity.
            MainActivity.ImgLoader.DisplayImage(n.ImgUrl, wrapper.Art);

            // The read panel is only ever made visible here, never hidden.
            if (NewsVault.Instance.IsNewsRead(n) == true)
            {
                wrapper.Gray.Visibility = ViewStates.Visible;
            }

            return view;
        }

        /// <summary>
        /// Always one cell, no matter how many items the list holds.
        /// </summary>
        public override int Count
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// For position 0, the only position Count allows, this picks the same item as GetView:
        /// News[0] or News[1].
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return News[_firstGrid ? position : position + 1].Title;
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
