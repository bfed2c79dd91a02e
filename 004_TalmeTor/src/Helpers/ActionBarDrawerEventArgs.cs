/*
 * Event data for drawer callbacks: the drawer view, its slide offset and its new state, set by
 * whoever raises the event.
 */
using System;
using Android.Content.Res;
using Android.Views;
using Android.Util;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace TalmeTor.Helpers
{
	public class ActionBarDrawerEventArgs : EventArgs
	{
		public View DrawerView { get; set; }
		public float SlideOffset { get; set; }
		public int NewState { get; set; }
	}
}
