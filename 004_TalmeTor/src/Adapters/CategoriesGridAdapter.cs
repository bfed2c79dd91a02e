/*
 * Builds a grid of category tiles from NewsReader.Instance.Categories. Each position gets a
 * category_cell whose four child views are kept in a CategoriesGridAdapterWrapper on the view's
 * Tag. The first five positions get fixed drawable images and show the category after the one at
 * their own index. The final tile is blue, with white text and a localized agency label. GetItem
 * and GetItemId only echo the position, so the grid does not itself map a tile back to a category.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalmeTor.NorviLia;
using TalmeTor.Droid;

namespace TalmeTor.Adapters
{
    /// <summary>
    /// Holds the child views found in one tile. It derives from Java.Lang.Object, which lets an
    /// instance be stored in View.Tag.
    /// </summary>
    class CategoriesGridAdapterWrapper : Java.Lang.Object
    {
        public TextView Name { get; set; }
        public ImageView Img { get; set; }
        public LinearLayout Layout { get; set; }
        public ImageView Bg { get; set; }
    }

    class CategoriesGridAdapter : BaseAdapter
    {
        private readonly Activity m_Context;
             
        public CategoriesGridAdapter(Activity context)
        {
            m_Context = context;
        }        

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
                return null;
        
            var view = m_Context.LayoutInflater.Inflate(Resource.Layout.category_cell, parent, false);

            if (view == null)
                return null;

            var wrapper = view.Tag as CategoriesGridAdapterWrapper;

            if (wrapper == null)
            {
                wrapper = new CategoriesGridAdapterWrapper()
                {
                    Name = view.FindViewById<TextView>(Resource.Id.name),
                    Img = view.FindViewById<ImageView>(Resource.Id.imgCategory),
                    Layout = view.FindViewById<LinearLayout>(Resource.Id.clickable),
                    Bg = view.FindViewById<ImageView>(Resource.Id.imgBg)                                  
                };

                view.Tag = wrapper;
            }           

            Droid.Util.OverrideFonts(m_Context, view);

            // Images are chosen by raw position, independently of the label text. Positions 5 and
            // above get no image set here.
            if (position == 0)
                wrapper.Img.SetImageResource(Resource.Drawable.museu);

            if (position == 1)
                wrapper.Img.SetImageResource(Resource.Drawable.profetico);

            if (position == 2)
                wrapper.Img.SetImageResource(Resource.Drawable.profetico);

            if (position == 3)
                wrapper.Img.SetImageResource(Resource.Drawable.lensivel);

            if (position == 4)
                wrapper.Img.SetImageResource(Resource.Drawable.nadiok);

            // Count equals Categories.Length, so with 6 categories the tile at position 5 takes
            // this branch. Reading Categories[position + 1] there would go past the end of the
            // array.
            if (position == this.Count - 1)
            {
                wrapper.Name.Text = m_Context.Resources.GetString(Resource.String.AAgencia);
                wrapper.Name.SetTextColor(Color.White);
                wrapper.Layout.SetBackgroundColor(m_Context.Resources.GetColor(Resource.Color.blue));
            }
            else
            {
                // Shifted by one so Categories[0] is never shown as a tile; position 0 shows
                // Categories[1].
                wrapper.Name.Text = NewsReader.Instance.Categories[position + 1].Name;
            }                

            // The background image view is hidden on every tile.
            wrapper.Bg.Visibility = ViewStates.Gone;

            return view;
        }

        public override int Count
        {
            get
            {
                return NewsReader.Instance.Categories.Length;
            }
        }

        /// <summary>
        /// Returns the position itself, boxed as a Java object, not a category.
        /// </summary>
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
