/*
 * Shows the user's interests from the InterestManager singleton, followed by one extra final row
 * that offers search. Each GetView call inflates a new menu row and fills it from the interest at
 * that position. On interest rows, a tap on the star removes that interest from InterestManager
 * and rebuilds the list through NotifyDataSetChanged.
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
using System.Text;
using TalmeTor.Fragments;
using Android.Support.V7.App;

namespace TalmeTor.Adapters
{
    class InterestAdapterWrapper : Java.Lang.Object
    {
        public TextView Name { get; set; }
        public ImageView ImgFavorite { get; set; }
        public ImageView ImgNext { get; set; }
    }

    class InterestAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        public InterestAdapter(Activity context)
        {
            m_Context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }

            // convertView is not reused, so every call inflates a new row and the wrapper below is
            // looked up from that new view.
            View view = m_Context.LayoutInflater.Inflate(Resource.Layout.menu_list_item, parent, false);
            if (view == null)
            {
                return null;
            }

            var wrapper = view.Tag as InterestAdapterWrapper ?? new InterestAdapterWrapper
            {
                Name = view.FindViewById<TextView>(Resource.Id.name),
                ImgFavorite = view.FindViewById<ImageView>(Resource.Id.favorite),
                ImgNext = view.FindViewById<ImageView>(Resource.Id.next)
            };
            view.Tag = wrapper;

            Util.OverrideFonts(m_Context, view);
            // The last position is the search row, because Count adds one to the interest count;
            // with 3 interests, positions 0–2 are interests and position 3 is search.
            if (position == Count - 1)
            {
                wrapper.ImgFavorite.SetImageResource(Resource.Drawable.lupa);
                wrapper.Name.Text = m_Context.Resources.GetString(Resource.String.title_search);
                wrapper.Name.SetTextColor(m_Context.Resources.GetColor(Resource.Color.customBlue));
            }
            else
            {
                wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_filled);
                wrapper.Name.Text = InterestManager.Instance.UserInterests.ElementAt(position).Name;
                // The handler captures position. After the removal, NotifyDataSetChanged redraws
                // the list, so later interests move up one row and get new handlers for their new
                // positions.
                wrapper.ImgFavorite.Click += (object sender, EventArgs e) => {
                    InterestManager.Instance.RemoveInterestByPosition(position);
                    Toast.MakeText(m_Context, wrapper.Name.Text + " " + m_Context.Resources.GetString(Resource.String.removido), ToastLength.Short).Show();
                    NotifyDataSetChanged();
                };
            }

            // The next arrow is hidden on both kinds of row.
            wrapper.ImgNext.Visibility = ViewStates.Gone;

            return view;
        }

        /// <summary>
        /// The +1 is the trailing search row; with no interests Count is 1 and only the search row
        /// appears.
        /// </summary>
        public override int Count => InterestManager.Instance.UserInterests.Count + 1;

        public override Java.Lang.Object GetItem(int position) => InterestManager.Instance.UserInterests[position].Name;

        public override long GetItemId(int position) => position;

        public override bool HasStableIds => true;
    }
}
