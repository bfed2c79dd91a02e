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
using Android.Support.V4.Content;

namespace TalmeTor.Adapters
{
    // Implements a  custom PagerAdapter that takes in the elements required to display its UI.
    internal class ViewPagerExploreAdapter : FragmentPagerAdapter
    {

        Android.Support.V4.App.FragmentManager _fragMan;
        Android.App.Activity _context;        
        public bool NewsLoaded { get; set; }

        public ViewPagerExploreAdapter(Android.Support.V4.App.FragmentManager p0, Android.App.Activity context) : base(p0)
        {
            _fragMan = p0;
            _context = context;
        }

        /// <summary>
        /// PositionNone forces every page to be recreated whenever the data set changes.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object o)
        {
            return  PositionNone;
        }

        /// <summary>
        /// The pager reattaches the fragment it keeps under an id, so each category keeps its own.
        /// </summary>
        public override long GetItemId(int position)
        {
            return NewsManager.Instance.CategoriesToShow[position].Id;
        }

        public override int Count
        {
            get
            {
                // The page count follows NewsManager.Instance.CategoriesToShow live, so it must
                // not change without NotifyDataSetChanged.
                return  NewsManager.Instance.CategoriesToShow.Count;
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int index)
        {            
            // This passes -1 as the index, unlike the home pager, which passes the page position.
            return new NewsListFragment(NewsManager.Instance.CategoriesToShow[index], -1);                        
        }

    }
}
