/*
 * Lists the news items the user saved for later, reading NewsVault.Instance.GetUserNews() anew on
 * each call rather than keeping a copy. Each row shows title, category, date and a small image.
 * While Editing is true, each row also shows a remove button. Tapping it deletes that item from
 * the vault, redraws the list and updates the saved-count badge TvNReadAfter on MainActivity's
 * left drawer fragment.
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
using System.Text;
using TalmeTor.Fragments;
using Android.Support.V7.App;
using System.Globalization;

namespace TalmeTor.Adapters
{
    class ReadAfterAdapterWrapper : Java.Lang.Object
    {
        public TextView Title { get; set; }
        public TextView Category { get; set; }
        public TextView Date { get; set; }
        public ImageView Art { get; set; }
        public ImageView Fbtn { get; set; }
    }

    class ReadAfterAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        /// <summary>
        /// Read inside GetView, so a change only shows once rows are redrawn.
        /// </summary>
        public bool Editing = false;

        public ReadAfterAdapter(Activity context)
        {
            m_Context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }

            // A new row is inflated on every call, so each click handler below is attached to a
            // fresh view.
            View view = m_Context.LayoutInflater.Inflate(Resource.Layout.read_after_item, parent, false);
            if (view == null)
            {
                return null;
            }

            var wrapper = view.Tag as ReadAfterAdapterWrapper ?? new ReadAfterAdapterWrapper
            {
                Title = view.FindViewById<TextView>(Resource.Id.title),
                Art = view.FindViewById<ImageView>(Resource.Id.art),
                Category = view.FindViewById<TextView>(Resource.Id.category),
                Date = view.FindViewById<TextView>(Resource.Id.date),
                Fbtn = view.FindViewById<ImageView>(Resource.Id.fbtn),
            };
            view.Tag = wrapper;


            Util.OverrideFonts(m_Context, view);
            var news = NewsVault.Instance.GetUserNews()[position];

            wrapper.Title.Text = news.Title;
            wrapper.Title.SetTypeface(wrapper.Title.Typeface, TypefaceStyle.Bold);
            wrapper.Category.SetTypeface(wrapper.Category.Typeface, TypefaceStyle.Bold);

            // Two or more categories show the second one, exactly one shows that one, and none
            // shows the sem_categoria string. news.Categories is used without a null check.
            if (news.Categories.Length > 1) //Categorias[0] -> "ultimas notícias"
            {
                wrapper.Category.Text = news.Categories[1].Name;
            }
            else if (news.Categories.Length == 1)
            {
                wrapper.Category.Text = news.Categories[0].Name;
            }
            else
            {
                wrapper.Category.Text = m_Context.GetString(Resource.String.sem_categoria);
            }

            // This date is always formatted in pt-BR, whatever ConfigurationFragment.Selected
            // holds.
            wrapper.Date.Text = news.Date.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("pt-BR"));

            MainActivity.ImgLoader64.DisplayImage(news.ImgUrl, wrapper.Art);

            if (Editing)
            {
                wrapper.Fbtn.Visibility = ViewStates.Visible;
                wrapper.Fbtn.Click += (object sender, EventArgs e) =>
                {
                    // The item is looked up again at tap time by the captured position, so
                    // whichever item sits at that index then is removed.
                    var n = NewsVault.Instance.GetUserNews()[position];
                    NewsVault.Instance.RemoveUserNews(n);
                    Toast.MakeText(m_Context, m_Context.Resources.GetString(Resource.String.removido_leia_depois), ToastLength.Short).Show();
                    NotifyDataSetChanged();
                    // The badge shows the remaining count, so removing one of 4 shows 3. It is
                    // hidden when nothing remains.
                    if (NewsVault.Instance.GetUserNews().Length > 0)
                    {
                        ((MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter).Text = Convert.ToString(NewsVault.Instance.GetUserNews().Length);
                        ((MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter).Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        ((MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter).Visibility = ViewStates.Gone;
                    }

                };
            }
            else
            {
                wrapper.Fbtn.Visibility = ViewStates.Gone;
            }
            return view;
        }

        /// <summary>
        /// Each access calls GetUserNews() again, so the count tracks the vault directly.
        /// </summary>
        public override int Count => NewsVault.Instance.GetUserNews().Length;

        public override Java.Lang.Object GetItem(int position) => position;

        /// <summary>
        /// The row id is the saved item's news Id rather than its position.
        /// </summary>
        public override long GetItemId(int position) => NewsVault.Instance.GetUserNews()[position].Id;

        public override bool HasStableIds => true;
    }
}
