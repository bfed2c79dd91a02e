/*
 * A holder for a list row's name label and its favorite and next icons; because it is a
 * Java.Lang.Object it can be kept on a view's Tag.
 */
using Android.Appwidget;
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

namespace TalmeTor.Adapters
{
    class CategoriesAdapterWrapper : Java.Lang.Object
    {
        public TextView Name { get; set; }
        public ImageView ImgFavorite { get; set; }
        public ImageView ImgNext { get; set; }
    }
}
