/*
 * Supplies fragments to a phone view pager. Page 0 lists news for
 * NewsReader.Instance.Categories[0], pages 1 to N list the user's interest categories, and the
 * last page is a personalize screen. The interests are copied into Items when the adapter is
 * built, so changes to InterestManager made later do not reach this adapter unless Items is
 * replaced.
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
using Android.Support.V4.Content;

namespace TalmeTor.Adapters
{
    // Implements a  custom PagerAdapter that takes in the elements required to display its UI.
    internal class ViewPagerAdapter : FragmentPagerAdapter
    {

        Android.Support.V4.App.FragmentManager _fragMan;
        Android.App.Activity _context;
        public List<NewsCategory> Items;
        public bool NewsLoaded { get; set; }

        public ViewPagerAdapter(Android.Support.V4.App.FragmentManager p0, Android.App.Activity context) : base(p0)
        {
            _fragMan = p0;
            _context = context;
            // The constructor copies the interests into a new list instead of keeping a reference
            // to InterestManager's collection.
            Items = new List<NewsCategory>(InterestManager.Instance.UserInterests);
        }

        /// <summary>
        /// Returning PositionNone makes the pager treat every page as removed on a data-set change
        /// and rebuild it from GetItem.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object o)
        {
            return PositionNone;
        }

        public override int Count
        {
            get
            {
                // Example: 3 interests give 5 pages: the first category, the three interests, then
                // the personalize page.
                return Items.Count + 2;
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int index)
        {
            if (index == (Count - 1))
            {
                if (Items.Count == 0)
                {
                    // The personalize page gets 0 when there are no interests and 1 otherwise.
                    return  new PersonalizeFragment(0);                    
                }
                else
                {
                    return  new PersonalizeFragment(1);                    
                }         
            }

            NewsCategory catg;
            if (index == 0)
            {
                catg = NewsReader.Instance.Categories[0];
            }
            else
            {
                // Page i shows Items[i - 1], because page 0 is taken by Categories[0].
                catg = Items[index - 1];
            }

            return new NewsListFragment(catg, index);
        }

    }
}
