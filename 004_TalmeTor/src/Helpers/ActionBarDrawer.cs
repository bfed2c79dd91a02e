/*
 * Declares the handler signature for events that pass a sender and ActionBarDrawerEventArgs.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Util;

namespace TalmeTor.Helpers
{
	public delegate void ActionBarDrawerChangedEventHandler (object s, ActionBarDrawerEventArgs e);
}
