/*
 * Builds a grid for one NewsCategory. Position 0 is a blue "all" tile with white text, and every
 * later position shows a subcategory, so Count is the subcategory count plus one. Subcategories
 * found in InterestManager get a visible favorite marker, and the category image view is hidden on
 * every tile. GetItem and GetItemId return the position, so position p above 0 corresponds to
 * SubCategories[p - 1].
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TalmeTor.NorviLia;
using TalmeTor.Droid;
using Color = Android.Graphics.Color;

namespace TalmeTor.Adapters
{
    class SubCategoriesGridAdapterWrapper : Java.Lang.Object
    {
        public TextView Name { get; set; }
        public ImageView Img { get; set; }
        public LinearLayout Layout { get; set; }
        public ImageView Bg { get; set; }
        public ImageView Fav { get; set; }
    }

    class SubCategoriesGridAdapter : BaseAdapter
    {
        private readonly Activity m_Context;

        /// <summary>
        /// Has a public setter. Count and GetView read SubCategories from whichever category is set
        /// at the time of the call.
        /// </summary>
        public NewsCategory Category { get; set; }
       
        public SubCategoriesGridAdapter(Activity context, NewsCategory catg)
        {
            m_Context = context;
            Category = catg;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
                return null;

            var view = m_Context.LayoutInflater.Inflate(Resource.Layout.category_cell, parent, false);

            if (view == null)
                return null;

            var wrapper = view.Tag as SubCategoriesGridAdapterWrapper;

            if (wrapper == null)
            {
                wrapper = new SubCategoriesGridAdapterWrapper()
                {
                    Name = view.FindViewById<TextView>(Resource.Id.name),
                    Img = view.FindViewById<ImageView>(Resource.Id.imgCategory),
                    Layout = view.FindViewById<LinearLayout>(Resource.Id.clickable),
                    Bg = view.FindViewById<ImageView>(Resource.Id.imgBg),
                    Fav = view.FindViewById<ImageView>(Resource.Id.imgFav)                  
                };

                view.Tag = wrapper;
            }

            Droid.Util.OverrideFonts(m_Context, view);

            if (position == 0)
            {                
                wrapper.Name.Text = m_Context.GetString(Resource.String.all);
                wrapper.Layout.SetBackgroundColor(m_Context.Resources.GetColor(Resource.Color.blue));
                wrapper.Name.SetTextColor(Color.White);
            }
            else
            {
                // Tiles after the first get a white background, the reverse of the blue "all"
                // tile.
                wrapper.Layout.SetBackgroundColor(Color.White);
                // Example: with 3 subcategories Count is 4, so position 1 shows SubCategories[0]
                // and position 3 shows SubCategories[2].
                wrapper.Name.Text = Category.SubCategories[position - 1].Name;

                // The marker is only turned visible here; tiles that are not interests keep the
                // layout's default visibility.
                if (InterestManager.Instance.ContainsCategory(Category.SubCategories[position - 1]) == true)
                {
                    wrapper.Fav.Visibility = ViewStates.Visible;
                }
            }

            // The category image is hidden on every tile, including the "all" tile.
            wrapper.Img.Visibility = ViewStates.Gone;

            return view;
        }

        public override int Count
        {
            get
            {
                return Category.SubCategories.Length + 1;
            }
        }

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
