/*
 * Lists the categories of the news item currently held in NewsManager.Instance.SelectedNews. Each
 * category gets a star that shows, and on tap toggles, whether the category is among the user's
 * interests in InterestManager. Each tap also raises the static MainActivity.ViewPagerChanged
 * flag. Rows whose category Id is 0 have their content hidden.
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

namespace TalmeTor.Adapters
{
    class NewsCategoryAdapterWrapper : Java.Lang.Object
    {
        public TextView Name { get; set; }
        public ImageView Img { get; set; }
        public ImageView ImgNext { get; set; }
        public LinearLayout LayoutInterests { get; set; }
    }

    class NewsCategoryAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        public NewsCategoryAdapter(Activity context)
        {
            m_Context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }

            View view = null;


            // A new row is inflated on every call rather than reusing convertView.
            view = m_Context.LayoutInflater.Inflate(Resource.Layout.menu_list_item, parent, false);


            if (view == null)
            {
                return null;
            }

            var wrapper = view.Tag as NewsCategoryAdapterWrapper ?? new NewsCategoryAdapterWrapper
            {
                Name = view.FindViewById<TextView>(Resource.Id.name),
                Img = view.FindViewById<ImageView>(Resource.Id.favorite),
                ImgNext = view.FindViewById<ImageView>(Resource.Id.next),
                LayoutInterests = view.FindViewById<LinearLayout>(Resource.Id.layout_interest)
            };
            view.Tag = wrapper;

            Util.OverrideFonts(m_Context, view);
            // The first star state comes from whether the user already follows this category.
            if (InterestManager.Instance.ContainsCategory(NewsManager.Instance.SelectedNews.Categories[position]))
            {
                wrapper.Img.SetImageResource(Resource.Drawable.star_filled);
            }
            else
            {
                wrapper.Img.SetImageResource(Resource.Drawable.star_unfilled);
            }

            // The handler captures position, so it always acts on the category at that index of
            // SelectedNews.Categories when the tap happens.
            wrapper.Img.Click += (object sender, EventArgs e) => {

                // AddOrRemoveInterest toggles membership: true is treated as added (toast plus
                // filled star), false as removed (toast plus empty star).
                if (InterestManager.Instance.AddOrRemoveInterest(NewsManager.Instance.SelectedNews.Categories[position]))
                {
                    Toast.MakeText(m_Context, NewsManager.Instance.SelectedNews.Categories[position].Name + " " + m_Context.Resources.GetString(Resource.String.adicionado), ToastLength.Short).Show();
                    wrapper.Img.SetImageResource(Resource.Drawable.star_filled);
                }
                else
                {
                    Toast.MakeText(m_Context, NewsManager.Instance.SelectedNews.Categories[position].Name + " " + m_Context.Resources.GetString(Resource.String.removido), ToastLength.Short).Show();
                    wrapper.Img.SetImageResource(Resource.Drawable.star_unfilled);
                }
                // Set after either outcome, so any toggle raises the flag.
                MainActivity.ViewPagerChanged = true;
            };

            wrapper.ImgNext.Visibility = ViewStates.Gone;

            wrapper.Name.Text = NewsManager.Instance.SelectedNews.Categories[position].Name;
            wrapper.Name.SetTextColor(Color.DarkGray);

            // For a category with Id 0, the interest layout is set to gone with zero padding, and
            // the name and star are hidden too. The row view itself is still returned and still
            // counted.
            if (NewsManager.Instance.SelectedNews.Categories[position].Id == 0)
            {
                wrapper.LayoutInterests.Visibility = ViewStates.Gone;
                wrapper.LayoutInterests.SetPadding(0, 0, 0, 0);
                wrapper.Name.Visibility = ViewStates.Gone;
                wrapper.Img.Visibility = ViewStates.Gone;
            }

            return view;
        }

        /// <summary>
        /// A null Categories array gives 0, so the list is simply empty instead of failing.
        /// </summary>
        public override int Count => NewsManager.Instance.SelectedNews.Categories?.Length ?? 0;

        public override Java.Lang.Object GetItem(int position) => position;

        public override long GetItemId(int position) => position;

        public override bool HasStableIds => true;
    }
}
