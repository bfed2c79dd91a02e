/*
 * Portrait variant of the second-line grid. Cells use news_firstline_cell and the same title,
 * category, date, image and read-panel logic, but mixed mode skips only News[0] instead of two
 * items. Count, GetView and GetItem all apply that one-item offset, while single-category mode
 * lists every item from index 0 and hides the category label. It also reads shared state:
 * ConfigurationFragment.Selected for the date language, NewsVault for read status, and
 * MainActivity.ImgLoader for images.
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
    class NewsSecondLineGridPortraitAdapterWrapper : Java.Lang.Object        
    {
        public TextView Title { get; set; }
        public TextView Category { get; set; }
        public TextView Date { get; set; }
        public ImageView Art { get; set; }
        public LinearLayout Gray { get; set; }
    }   

    class NewsSecondLineGridPortraitAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        public List<News> News;
        /// <summary>
        /// True lists every item from index 0; false skips only News[0].
        /// </summary>
        private bool _isSingleCatg;

        public NewsSecondLineGridPortraitAdapter(Activity context, List<News> news, bool singleCatg)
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

            // Left null when the offset index is past the end of the list, in which case no
            // content is written into the cell.
            News n = null;
            if (_isSingleCatg == true)
            {
                if (position < News.Count)
                    n = News[position];
            }
            else 
            {
                // Example: with 5 items Count is 4, and positions 0 to 3 show News[1] to News[4].
                if (position + 1 < News.Count)
                    n = News[position + 1];
            }         

            var wrapper = view.Tag as NewsSecondLineGridPortraitAdapterWrapper;

            if (wrapper == null)
            {
                wrapper = new NewsSecondLineGridPortraitAdapterWrapper()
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

                // A null Categories array skips the label; an empty one shows the localized
                // general label, and with several categories the second name is used.
                if (n.Categories != null)
                {
                    if (n.Categories.Length > 1)
                        wrapper.Category.Text = n.Categories[1].Name;
                    else if (n.Categories.Length == 1)
                        wrapper.Category.Text = n.Categories[0].Name;
                    else
                        wrapper.Category.Text = m_Context.GetString(Resource.String.Geral);                 
                }

                if (_isSingleCatg == true)
                    wrapper.Category.Visibility = ViewStates.Gone;

                wrapper.Title.SetTypeface(wrapper.Title.Typeface, TypefaceStyle.Bold);

                // Selected 0 formats the date in Brazilian Portuguese and 1 in Spanish; other
                // values keep the layout's text.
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

        public override int Count
        {
            get
            {
                // Mixed mode subtracts one to match the offset in GetView; one item gives a count
                // of 0.
                if (_isSingleCatg == true)
                    return News.Count;
                else
                    return News.Count - 1;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Uses the same offset as GetView, so the title matches the cell at that position.
            return News[_isSingleCatg ? position : position + 1].Title;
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
