/*
 * Shows the current search results held in NewsManager.Instance.SearchNews. Each position gets a
 * newly inflated row with a bold title, a localized date and a thumbnail loaded through
 * MainActivity.ImgLoader64. Nothing is cached in the adapter, so rows reflect whatever SearchNews
 * holds when they are drawn.
 */
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.App;
using TalmeTor.Droid;
using TalmeTor.NorviLia;
using System;
using System.Linq;
using TalmeTor.Fragments;
using Android.Support.V7.App;
using System.Globalization;

namespace TalmeTor.Adapters
{
    class SearchResultsAdapterWrapper : Java.Lang.Object
    {
        public TextView Title { get; set; }
        public TextView Date { get; set; }
        public ImageView Img { get; set; }
    }

    class SearchResultsAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        public SearchResultsAdapter(Activity context)
        {
            m_Context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }

            // convertView is not reused; each call inflates its own row.
            View view = m_Context.LayoutInflater.Inflate(Resource.Layout.search_result_item, parent, false);
            if (view == null)
            {
                return null;
            }

            var wrapper = view.Tag as SearchResultsAdapterWrapper ?? new SearchResultsAdapterWrapper
            {
                Title = view.FindViewById<TextView>(Resource.Id.title),
                Img = view.FindViewById<ImageView>(Resource.Id.img),
                Date = view.FindViewById<TextView>(Resource.Id.date)
            };
            view.Tag = wrapper;

            Util.OverrideFonts(m_Context, view);
            // SearchNews is indexed by the list position, so it must hold at least Count items
            // whenever rows are drawn.
            wrapper.Title.Text = NewsManager.Instance.SearchNews[position].Title;
            wrapper.Title.SetTypeface(wrapper.Title.Typeface, TypefaceStyle.Bold);

            // 0 formats in pt-BR and 1 in es-ES. Any other value leaves the date text as inflated.
            if (ConfigurationFragment.Selected == 0)
            {
                wrapper.Date.Text = NewsManager.Instance.SearchNews[position].Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("pt-BR"));
            }
            else if (ConfigurationFragment.Selected == 1)
            {
                wrapper.Date.Text = NewsManager.Instance.SearchNews[position].Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("es-ES"));
            }


            MainActivity.ImgLoader64.DisplayImage(NewsManager.Instance.SearchNews[position].ImgUrl, wrapper.Img);

            return view;
        }

        /// <summary>
        /// This uses the LINQ Count() extension over SearchNews, while GetView indexes the same
        /// collection by position.
        /// </summary>
        public override int Count => NewsManager.Instance.SearchNews.Count();

        public override Java.Lang.Object GetItem(int position) => position;

        public override long GetItemId(int position) => position;

        public override bool HasStableIds => true;
    }
}
