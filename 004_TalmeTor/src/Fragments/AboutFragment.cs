/*
 * Shows the about screen: inflates its layout, puts the back icon in the action bar, applies the
 * app fonts and then bolds the about text. A tap on Home opens MainActivity's left menu.
 */
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
	public class AboutFragment : Fragment
	{
	    
	    private TextView _tvAbout;

		public AboutFragment()
		{
			// Keeps this fragment instance across configuration changes.
			RetainInstance = true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{ 

			HasOptionsMenu = true;

			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.about_layout, null);
			((MainActivity)this.Activity).SetActionBarIcon(Resource.Drawable.back_icon);
			_tvAbout = view.FindViewById<TextView>(Resource.Id.about_tvabout);

			Util.OverrideFonts(Activity, view);
			// Runs after OverrideFonts so the bold style is applied on top of the overridden
			// typeface rather than replaced by it.
			_tvAbout.SetTypeface(_tvAbout.Typeface, TypefaceStyle.Bold);
			return view;
		}

			

		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			switch (item.ItemId)
			{
				case global::Android.Resource.Id.Home:
                    // Only opens the menu when hosted by MainActivity.
                    if ((Activity as MainActivity) != null)
                        ((MainActivity)this.Activity).OpenLeftMenu();
					break;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
