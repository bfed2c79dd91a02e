/*
 * Lists the news items below the top line as grid cells, all built from the news_firstline_cell
 * layout. In mixed mode the first two items of the list are skipped, so Count, GetView and GetItem
 * all apply an offset of two. In single-category mode every item is listed from index 0 and the
 * category label is hidden. Each cell gets a bold title, a category name, a date formatted for the
 * language selected in ConfigurationFragment, an image from MainActivity.ImgLoader, and a gray
 * panel for items NewsVault marks as read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using System.Globalization;

namespace TalmeTor.Adapters
{
    /// <summary>
    /// Holds the child views of one cell. It derives from Java.Lang.Object so it can be stored in
    /// View.Tag.
    /// </summary>
    class NewsSecondLineGridAdapterWrapper : Java.Lang.Object        
    {
        public TextView Title { get; set; }
        public TextView Category { get; set; }
        public TextView Date { get; set; }
        public ImageView Art { get; set; }
        public LinearLayout Gray { get; set; }
    }   

    class NewsSecondLineGridAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        public List<News> News;
        /// <summary>
        /// True lists every item with no offset and hides the category label; false skips News[0]
        /// and News[1].
        /// </summary>
        private bool _isSingleCatg;

        public NewsSecondLineGridAdapter(Activity context, List<News> news, bool singleCatg)
        {
            m_Context = context;
            this.News = news;
            _isSingleCatg = singleCatg;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
                return null;

            var view = m_Context.LayoutInflater.Inflate(Resource.Layout.news_firstline_cell, parent, false);

            // Stays null when the offset index falls past the end of the list. The content block
            // below is then skipped.
            News n = null;
            if (_isSingleCatg == true)
            {
                if (position < News.Count)
                    n = News[position];
            }
            else 
            {
                // Example: with 7 items Count is 5, and positions 0 to 4 show News[2] to News[6].
                if (position + 2 < News.Count)
                    n = News[position + 2];
            }                     

            var wrapper = view.Tag as NewsSecondLineGridAdapterWrapper;

            if (wrapper == null)
            {
                wrapper = new NewsSecondLineGridAdapterWrapper()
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

            if (n != null)
            {
                wrapper.Title.Text = n.Title;

                // A null Categories array leaves the category text unchanged, while an empty one
                // shows the localized general label.
                if (n.Categories != null)
                {
                    if (n.Categories.Length > 1)
                        wrapper.Category.Text = n.Categories[1].Name;
                    else if (n.Categories.Length == 1)
                        wrapper.Category.Text = n.Categories[0].Name;
                    else
                        wrapper.Category.Text = m_Context.GetString(Resource.String.Geral);                 
                }

                // Single-category mode hides the label even though its text was set just above.
                if (_isSingleCatg == true)
                    wrapper.Category.Visibility = ViewStates.Gone;

                wrapper.Title.SetTypeface(wrapper.Title.Typeface, TypefaceStyle.Bold);

                // Same format as the top-line adapter: 0 is Brazilian Portuguese, 1 is Spanish,
                // and any other value leaves the date text unchanged.
                if (ConfigurationFragment.Selected == 0)
                {
                    wrapper.Date.Text = n.Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("pt-BR"));
                }
                else if (ConfigurationFragment.Selected == 1)
                {
                    wrapper.Date.Text = n.Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("es-ES"));
                }

                MainActivity.ImgLoader.DisplayImage(n.ImgUrl, wrapper.Art);
            }

            if (NewsVault.Instance.IsNewsRead(n) == true)
            {
                wrapper.Gray.Visibility = ViewStates.Visible;
            }


            return view;
        }

        /// <summary>
        /// The count must match the offset used in GetView. Example: in mixed mode 2 items give a
        /// count of 0.
        /// </summary>
        public override int Count
        {
            get
            {
                if (_isSingleCatg == true)
                    return News.Count;
                else
                    return News.Count - 2;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // The title is looked up with the offset used in GetView.
            return News[_isSingleCatg ? position : position + 2].Title;
        }

        /// <summary>
        /// The id is the position itself.
        /// </summary>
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
