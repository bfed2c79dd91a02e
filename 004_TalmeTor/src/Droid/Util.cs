/*
 * Static helpers for activities and views: showing and hiding the soft keyboard, reading the
 * display's width and shape, and recursively applying the bundled font to every TextView in a view
 * tree.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;

namespace TalmeTor.Droid
{
    public class Util
    {
        public static void ShowKeyboard(View pView, Android.App.Activity a)
        {
            // Focus moves to pView first, so the forced keyboard targets it.
            pView.RequestFocus();
            InputMethodManager imm = a.GetSystemService (Context.InputMethodService) as InputMethodManager;
            imm.ShowSoftInput (pView, Android.Views.InputMethods.ShowFlags.Forced);
            imm.ToggleSoftInput (Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
        }	

        public static void HideKeyboard (View pView, Android.App.Activity a)
        {
            InputMethodManager imm = a.GetSystemService (Context.InputMethodService) as InputMethodManager;
            // Hiding uses pView's window token, so pView must be attached to a window.
            imm.HideSoftInputFromWindow (pView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
        }
        
		public static int GetDisplayWidth(Android.App.Activity a)
		{
			var display = a.WindowManager.DefaultDisplay;
			var point = new Android.Graphics.Point ();
			display.GetSize (point);
			// Returns the width in pixels of the default display's current size, which changes
			// when the device rotates.
			return point.X;
		}
		
		public static bool OrientationIsPortrait(Android.App.Activity a)
		{
			// The screen's actual shape decides, whatever the device's natural orientation.
			var point = new Android.Graphics.Point ();
			a.WindowManager.DefaultDisplay.GetSize (point);
			return point.Y > point.X;
		}
        
        /// <summary>
        /// Walks the tree depth first: each group recurses into its children, and each TextView,
        /// including subclasses such as Button, gets the font. Every call has its own try, so a
        /// failure on one view is dropped and its siblings are still processed.
        /// </summary>
        public static void OverrideFonts(Context context, View v) {
            try {
                if (v is ViewGroup) {
                    ViewGroup vg = (ViewGroup)v;
                    for (int i = 0; i < vg.ChildCount; i++) {
                        View child = vg.GetChildAt(i);
                        OverrideFonts(context, child);
                    }
                }
                else if (v is TextView ) {
                    ((TextView)v).SetTypeface (Typeface.CreateFromAsset(context.Assets, "Fonts/lator.ttf"), TypefaceStyle.Normal);
                }
            } catch (Exception e) {
            }
        }
	}
}
