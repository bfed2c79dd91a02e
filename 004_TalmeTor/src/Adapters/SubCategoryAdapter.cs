/*
 * Lists the subcategories of one NewsCategory. Each row has a star that shows and toggles interest
 * membership, plus a next arrow for subcategories that have their own children. Below the top
 * level, an extra header row at position 0 names the parent category, so data rows are shifted by
 * one. Count adds one for that header. The level and whether stars may be toggled are copied in
 * the constructor from static fields of SubCategoryFragment or SubCategoryFragmentTablet, chosen
 * by MainActivity.IsTablet.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.App;
using TalmeTor.Droid;
using TalmeTor.Fragments;
using TalmeTor.NorviLia;
using System;
using System.Text;

namespace TalmeTor.Adapters
{
    class SubCategoryAdapterWrapper : Java.Lang.Object
    {
        public TextView Name { get; set; }
        public ImageView ImgFavorite { get; set; }
        public ImageView ImgNext { get; set; }
    }

    class SubCategoryAdapter : BaseAdapter
    {
        NewsCategory[] _newsCatg;
        private readonly Activity m_Context;
        /// <summary>
        /// The parent category, used only for the header row text and GetItem at position 0.
        /// </summary>
        NewsCategory _catg;
        /// <summary>
        /// 0 means top level with no header row; any value above 0 adds the header row.
        /// </summary>
        int _curLevel;
        bool _canFavorite;

        public SubCategoryAdapter(Activity context, NewsCategory nc)
        {
            m_Context = context;
            _newsCatg = nc.SubCategories;
            _catg = nc;
            // Both values are copied once, so changing the fragment's static fields later does not
            // affect an existing adapter.
            if(!MainActivity.IsTablet)
            {
                _curLevel = SubCategoryFragment.CurrentLevel;
                _canFavorite = SubCategoryFragment.CanFavorite;
            }
            else
            {
                _curLevel = SubCategoryFragmentTablet.CurrentLevel;
                _canFavorite = SubCategoryFragmentTablet.CanFavorite;
            }
            
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }

            View view = m_Context.LayoutInflater.Inflate(Resource.Layout.menu_list_item, parent, false);

            if (view == null)
            {
                return null;
            }

            var wrapper = view.Tag as SubCategoryAdapterWrapper ?? new SubCategoryAdapterWrapper
            {
                Name = view.FindViewById<TextView>(Resource.Id.name),
                ImgFavorite = view.FindViewById<ImageView>(Resource.Id.favorite),
                ImgNext =  view.FindViewById<ImageView>(Resource.Id.next)
            };
            view.Tag = wrapper;

            Util.OverrideFonts(m_Context, view);

            // offset maps a list position to a _newsCatg index: 0 at the top level, 1 below it,
            // where row 0 is the header. At level 2, position 3 shows _newsCatg[2].
            int offset = 0;
            if (_curLevel > 0)
            {
                offset = 1;
                if (position == 0)
                {
                    // The header row has no star and no arrow; its label joins the make_favbtn
                    // string and the parent's name in white.
                    wrapper.ImgFavorite.Visibility = ViewStates.Gone;
                    wrapper.ImgNext.Visibility = ViewStates.Gone;
                    wrapper.Name.Text = m_Context.Resources.GetString(Resource.String.make_favbtn) + " " + _catg.Name;
                    wrapper.Name.SetTextColor(Color.White);
                }
                else
                {
                    wrapper.Name.Text = _newsCatg[position - offset].Name;

                    if (InterestManager.Instance.ContainsCategory(_newsCatg[position - offset]))
                    {
                        wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_filled);
                    }
                    else
                    {
                        wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_unfilled);
                    }

                    // The arrow stays visible unless SubCategories is null; an empty array still
                    // shows it.
                    if (_newsCatg[position - offset].SubCategories == null)
                    {
                        wrapper.ImgNext.Visibility = ViewStates.Gone;
                    }

                    // When favoriting is off, the star is hidden entirely rather than left
                    // untappable.
                    if (_canFavorite)
                    {
                        // AddOrRemoveInterest toggles membership: true is read as added (filled
                        // star), false as removed (empty star). The handler captures position and
                        // offset, so it acts on the category this row was drawn for.
                        wrapper.ImgFavorite.Click += (object sender, EventArgs e) => {
                            if (InterestManager.Instance.AddOrRemoveInterest(_newsCatg[position - offset]))
                            {
                                Toast.MakeText(m_Context, _newsCatg[position - offset].Name + " " + m_Context.Resources.GetString(Resource.String.adicionado), ToastLength.Short).Show();
                                wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_filled);
                            }
                            else
                            {
                                Toast.MakeText(m_Context, _newsCatg[position - offset].Name + " " + m_Context.Resources.GetString(Resource.String.removido), ToastLength.Short).Show();
                                wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_unfilled);
                            }
                        };
                    }
                    else
                    {
                        wrapper.ImgFavorite.Visibility = ViewStates.Gone;
                    }
                }
            }
            else
            {
                // At the top level offset is 0, so position indexes _newsCatg directly. Otherwise
                // this branch matches the non-header rows above.
                wrapper.Name.Text = _newsCatg[position - offset].Name;

                if (InterestManager.Instance.ContainsCategory(_newsCatg[position - offset]))
                {
                    wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_filled);
                }
                else
                {
                    wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_unfilled);
                }

                if (_newsCatg[position - offset].SubCategories == null)
                {
                    wrapper.ImgNext.Visibility = ViewStates.Gone;
                }

                if (_canFavorite)
                {
                    wrapper.ImgFavorite.Click += (object sender, EventArgs e) =>
                    {
                        if (InterestManager.Instance.AddOrRemoveInterest(_newsCatg[position - offset]))
                        {
                            Toast.MakeText(m_Context, _newsCatg[position - offset].Name + " " + m_Context.Resources.GetString(Resource.String.adicionado), ToastLength.Short).Show();
                            wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_filled);
                        }
                        else
                        {
                            Toast.MakeText(m_Context, _newsCatg[position - offset].Name + " " + m_Context.Resources.GetString(Resource.String.removido), ToastLength.Short).Show();
                            wrapper.ImgFavorite.SetImageResource(Resource.Drawable.star_unfilled);
                        }
                    };
                }
                else
                {
                    wrapper.ImgFavorite.Visibility = ViewStates.Gone;
                }
            }

            return view;
        }

        public override int Count
        {
            get
            {
                if (_curLevel > 0)
                {
                    // The +1 is the header row, so 4 subcategories below the top level give 5
                    // rows.
                    return (_newsCatg).Length + 1;
                }
                return (_newsCatg).Length;
            }
        }

        /// <summary>
        /// Below the top level row 0 is the header, which stands for the parent category.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => _curLevel == 0 ? _newsCatg[position].Name : position == 0 ? _catg.Name : _newsCatg[position - 1].Name;

        /// <summary>
        /// Ids are just positions, so below the top level the header row has id 0 and the first
        /// subcategory has id 1.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override bool HasStableIds => true;
    }
}
