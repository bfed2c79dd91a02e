/*
 * Supplies one tablet news-list fragment for each entry in NewsManager.Instance.CategoriesToShow,
 * choosing the portrait or landscape fragment from the orientation at creation time. Unlike the
 * interests pager it keeps no copy, so Count, GetItemId and GetItem read that shared list on each
 * call and follow its current contents.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Support.V4.App;
using Android.Support.V4.View;
using TalmeTor.NorviLia;
using TalmeTor.Droid;
using TalmeTor.Fragments;

namespace TalmeTor.Adapters
{
    // Implements a  custom PagerAdapter that takes in the elements required to display its UI.
    internal class ViewPagerExploreAdapterTablet : FragmentPagerAdapter
    {

        Android.Support.V4.App.FragmentManager _fragMan;
        Android.App.Activity _context;
        public bool NewsLoaded { get; set; }        

        public ViewPagerExploreAdapterTablet(Android.Support.V4.App.FragmentManager p0, Android.App.Activity context) : base(p0)
        {
            _fragMan = p0;
            _context = context;            
        }

        public override int GetItemPosition(Java.Lang.Object o)
        {
            return  PositionNone;
        }

        /// <summary>
        /// Ids come from the category Id, so FragmentPagerAdapter tags each fragment per category
        /// rather than per position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return NewsManager.Instance.CategoriesToShow[position].Id;
        }


        public override int Count
        {
            get
            {
                return NewsManager.Instance.CategoriesToShow.Count;
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int index)
        {            
            var catg = NewsManager.Instance.CategoriesToShow[index];

            // Every page passes true to the fragment; only its type changes with orientation.
            if (Util.OrientationIsPortrait(_context) == true)
                return new NewsListFragmentPortraitTablet(catg, true);
            else
                return new NewsListFragmentTablet(catg, true);
        }

    }
}
