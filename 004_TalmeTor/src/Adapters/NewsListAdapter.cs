/*
 * Shows a list of news items whose first entry uses a highlight layout. The remaining entries use
 * one of two row layouts, chosen by the _index passed to the constructor. GetView reads the public
 * News list directly, so Count and the rows follow whatever that list holds when the list is
 * drawn. The date language follows ConfigurationFragment.Selected. The image loader, either
 * MainActivity.ImgLoader or ImgLoader64, is picked per row.
 */
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.App;
using Java.Nio;
using TalmeTor.Droid;
using TalmeTor.NorviLia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;
using TalmeTor.Fragments;
using Android.Support.V7.App;
using System.Globalization;

namespace TalmeTor.Adapters
{
    class NewsListAdapterWrapper : Java.Lang.Object
    {
        public TextView Title { get; set; }
        public TextView Category { get; set; }
        public TextView Date { get; set; }
        public ImageView Art { get; set; }
        public ProgressBar Progress { get; set; }
        public LinearLayout Gradient { get; set; }
        public LinearLayout Gray { get; set; }
    }

    class NewsListAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        /// <summary>
        /// The live source of every row; Count and GetView index it directly.
        /// </summary>
        public List<News> News;

        /// <summary>
        /// 0 selects the single-column layout and shows a category line; any other value uses
        /// news_list_item2 and makes the category invisible.
        /// </summary>
        private int _index;

        public NewsListAdapter(Activity context, List<News> news, int index)
        {
            m_Context = context;
            News = news;
            _index = index;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }

            View view;

            if (position == 0) //primeiro item -> notícia em destaque
            {
                view = m_Context.LayoutInflater.Inflate(Resource.Layout.news_highlightinfo, parent, false);
                if (view == null)
                {
                    return null;
                }
            }
            else
            {
                if (_index == 0) //ultimas noticias -> 1 coluna
                {
                    view = m_Context.LayoutInflater.Inflate(Resource.Layout.news_list_item, parent, false);
                }
                else
                {
                    view = m_Context.LayoutInflater.Inflate(Resource.Layout.news_list_item2, parent, false);
                }

                if (view == null)
                {
                    return null;
                }
            }

            // Position 0 is the first element of News itself, not an extra header row, so Count
            // equals News.Count.
            News news = News[position];

            var wrapper = view.Tag as NewsListAdapterWrapper ?? new NewsListAdapterWrapper
            {
                Title = view.FindViewById<TextView>(Resource.Id.title),
                Art = view.FindViewById<ImageView>(Resource.Id.art),
                Category = view.FindViewById<TextView>(Resource.Id.category),
                Date = view.FindViewById<TextView>(Resource.Id.date),
                Progress = view.FindViewById<ProgressBar>(Resource.Id.progresss),
                Gradient = view.FindViewById<LinearLayout>(Resource.Id.gradient),
                Gray = view.FindViewById<LinearLayout>(Resource.Id.gray)
            };
            view.Tag = wrapper;


            Util.OverrideFonts(m_Context, view);
            wrapper.Title.Text = news.Title;

            // Bold title and category apply to every row except the highlight at position 0.
            if (position != 0)
            {
                wrapper.Title.SetTypeface(wrapper.Title.Typeface, TypefaceStyle.Bold);
            }

            // Category can be null when the inflated layout has no view with that id; category
            // handling is then skipped.
            if (wrapper.Category != null)
            {
                if (position != 0)
                {
                    wrapper.Category.SetTypeface(wrapper.Category.Typeface, TypefaceStyle.Bold);
                }

                if (_index == 0)
                {
                    // With no categories, the category text stays as inflated.
                    if (news.Categories != null && news.Categories.Length > 0)
                    {
                        // The first category whose ParentCategoryId is 3 or 5 wins, else the first
                        // with 2, else the first in the array. For example, parents [2, 5] give
                        // the second, [7, 2] give the second, and [7, 8] give the first.
                        var categoria = news.Categories.FirstOrDefault(p => p.ParentCategoryId == 3 || p.ParentCategoryId == 5) ?? news.Categories.FirstOrDefault(p => p.ParentCategoryId == 2) ?? news.Categories[0];
                        wrapper.Category.Text = categoria?.Name ?? m_Context.GetString(Resource.String.sem_categoria);
                    }
                }
                else
                {
                    wrapper.Category.Visibility = ViewStates.Invisible;
                }
            }

            // 0 formats in pt-BR and 1 in es-ES. Any other value leaves the date text as inflated.
            // The quoted 'd' is literal, so the pattern reads day, "de", full month name, "de",
            // year.
            if (ConfigurationFragment.Selected == 0)
            {
                wrapper.Date.Text = News[position].Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("pt-BR"));
            }
            else if (ConfigurationFragment.Selected == 1)
            {
                wrapper.Date.Text = News[position].Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("es-ES"));
            }

            // The highlight row and single-column rows load through ImgLoader; rows of the other
            // layout use ImgLoader64.
            if (position == 0 || _index == 0)
            {
                MainActivity.ImgLoader.DisplayImage(news.ImgUrl, wrapper.Art);
            }
            else 
            {
                MainActivity.ImgLoader64.DisplayImage(news.ImgUrl, wrapper.Art);
            }
            
            return view;
        }

    public override int Count => News.Count;

        public override Java.Lang.Object GetItem(int position) => News[position].Title;

        public override long GetItemId(int position) => position;

        public override bool HasStableIds => true;
    }
}
