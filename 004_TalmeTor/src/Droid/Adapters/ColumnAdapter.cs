/*
 * Binds an array of authors to list rows, each showing the author's name and thumbnail; a null
 * array gives zero rows. Rows are recycled through convertView. The row's TextView and ImageView
 * are cached in a wrapper kept on the view's Tag, so they are looked up once per inflated row.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using TalmeTor.NorviLia;

namespace TalmeTor.Droid.Adapters
{
	public class ColumnAdapter : BaseAdapter
	{
		readonly Activity _context;
		Author[] authors;

		public ColumnAdapter(Activity activity, Author[] authors)
		{
		    _context = activity;
			this.authors = authors;
		}

		public override int Count => authors?.Length ?? 0;

        public override Java.Lang.Object GetItem(int position)
        {
			// No item objects are exposed; the fragment looks authors up by position in its own
			// array.
			return null;
        }

        public override long GetItemId(int position)
        {
			return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
			var view = convertView;
            
			view = view ?? _context.LayoutInflater.Inflate(Resource.Layout.ColumnCell, parent, false);
			
			AuthorCellWrapper wrapper;
			wrapper = view.Tag as AuthorCellWrapper;
			if (wrapper == null)
			{				
                wrapper = new AuthorCellWrapper
                {
					name = view.FindViewById<TextView>(Resource.Id.tvColumnName),
					photo = view.FindViewById<ImageView>(Resource.Id.ivColumn),
				};
				view.Tag = wrapper;
			}
            
			Util.OverrideFonts(_context, view);
			wrapper.name.Text = authors [position].Name;
			// Thumbnails go through the shared MainActivity.ImgLoader, which is handed the target
			// ImageView.
			MainActivity.ImgLoader.DisplayImage (authors [position].ThumbUrl, wrapper.photo);
			return view;
        }

		class AuthorCellWrapper : Java.Lang.Object
		{
			public ImageView photo;
			public TextView name;
		}
	}
}
