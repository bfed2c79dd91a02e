/*
 * Supplies fragments to a tablet view pager with the same page order as the phone pager:
 * Categories[0] first, then the user's interests, then a personalize page. Each news page is a
 * portrait or landscape fragment, chosen from the orientation at the moment GetItem runs. The
 * stored reopen index is passed through to the personalize fragment, and the interests are copied
 * into Items when the adapter is built.
 */
using System;
using System.Collections.Generic;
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
    internal class ViewPagerAdapterTablet : FragmentPagerAdapter
    {

        Android.Support.V4.App.FragmentManager _fragMan;
        Android.App.Activity _context;
        public List<NewsCategory> Items;
        public  bool NewsLoaded { get; set; }
        /// <summary>
        /// Only passed through to PersonalizeFragmentTablet; this adapter does not read it
        /// otherwise.
        /// </summary>
        private int _reopenCategoryIndex;

        public ViewPagerAdapterTablet(Android.Support.V4.App.FragmentManager p0, Android.App.Activity context, int reopenCategoryIndex) : base(p0)
        {
            _fragMan = p0;
            _context = context;            
            Items = new List<NewsCategory>(InterestManager.Instance.UserInterests);
            _reopenCategoryIndex = reopenCategoryIndex;
        }

        public override int GetItemPosition(Java.Lang.Object o)
        {
            return  PositionNone;
        }

        
        public override int Count
        {
            get
            {
                return (Items.Count + 2);
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int index)
        {
            // The last page, at Items.Count + 1, is the personalize page; it gets 0 with no
            // interests and 1 otherwise.
            if (index == (Count - 1))
            {
                if (Items.Count == 0)
                {
                    return new PersonalizeFragmentTablet(_reopenCategoryIndex, 0);
                }
                else
                {
                    return  new PersonalizeFragmentTablet(_reopenCategoryIndex, 1);
                }  
                  
            }

            NewsCategory catg;
            if (index == 0)
            {
                // Page 0 passes its index to the fragment, while interest pages pass true instead.
                catg = NewsReader.Instance.Categories[0];

                // Orientation is read when the fragment is created, so a page built in one
                // orientation keeps its fragment type until the pager asks for it again.
                if (Util.OrientationIsPortrait(_context) == true)
                    return new NewsListFragmentPortraitTablet(catg, index);
                else
                    return new NewsListFragmentTablet(catg, index);
            }
            else
            {
                // Page i shows Items[i - 1] because page 0 is reserved for Categories[0].
                catg = Items[index - 1];

                if (Util.OrientationIsPortrait(_context) == true)
                    return new NewsListFragmentPortraitTablet(catg, true);
                else
                    return new NewsListFragmentTablet(catg, true);
            }
        }

    }
}
