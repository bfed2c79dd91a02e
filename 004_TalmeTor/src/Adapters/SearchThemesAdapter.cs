/*
 * Lists, by name only, the subcategories of the second top-level category in
 * NewsReader.Instance.Categories; the row image is hidden.
 */
using System;
using Android.Views;
using TalmeTor.NorviLia;
using Android.App;
using Android.Widget;
using TalmeTor.Droid;

namespace TalmeTor.Adapters
{
    class SearchThemesAdapterWrapper : Java.Lang.Object
    {
        public TextView Name { get; set; }
        public ImageView Img { get; set; }
    }

    class SearchThemesAdapter : BaseAdapter
    {
        NewsCategory[] _newsCatg;
        private readonly Activity m_Context;

        public SearchThemesAdapter(Activity context)
        {
            m_Context = context;
            // The array is taken once at construction. If Categories[1].SubCategories is later
            // replaced by another array, this adapter keeps the old one. Count dereferences it, so
            // it must not be null.
            _newsCatg = NewsReader.Instance.Categories[1].SubCategories;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }

            View view = m_Context.LayoutInflater.Inflate(Resource.Layout.search_themes_item, parent, false);
            if (view == null)
            {
                return null;
            }

            var wrapper = view.Tag as SearchThemesAdapterWrapper ?? new SearchThemesAdapterWrapper
            {
                Name = view.FindViewById<TextView>(Resource.Id.name),
                Img = view.FindViewById<ImageView>(Resource.Id.img)
            };
            view.Tag = wrapper;

            Util.OverrideFonts(m_Context, view);
            wrapper.Name.Text = _newsCatg[position].Name;

            // Every row hides its image, leaving only the name.
            wrapper.Img.Visibility = ViewStates.Gone;

            return view;
        }

        public override int Count => _newsCatg.Length;

        public override Java.Lang.Object GetItem(int position) => position;

        public override long GetItemId(int position) => position;

        public override bool HasStableIds => true;
    }
}
