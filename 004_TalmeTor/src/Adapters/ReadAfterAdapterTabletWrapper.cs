/*
 * Holds the title, category and date text views, the image view and the Fbtn image view of one
 * cell. It derives from Java.Lang.Object, which lets an instance be stored in a view's Tag.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TalmeTor.NorviLia;
using TalmeTor.Droid;
using Android.Support.V4.App;
using TalmeTor.Fragments;

namespace TalmeTor.Adapters
{
    class ReadAfterAdapterTabletWrapper : Java.Lang.Object        
    {
        public TextView Title { get; set; }
        public TextView Category { get; set; }
        public TextView Date { get; set; }
        public ImageView Art { get; set; }
        public ImageView Fbtn { get; set; }
    }   
}
