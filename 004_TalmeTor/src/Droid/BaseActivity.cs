/*
 * Gives derived activities one startup path: OnCreate inflates the layout the subclass returns
 * from LayoutResource and, when that layout has a view with the toolbar id, installs it as the
 * support action bar with the Up/Home button shown.
 */
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.OS;

namespace TalmeTor.Droid
{
    public abstract class BaseActivity : AppCompatActivity
    {
        protected abstract int LayoutResource { get; }

        public Android.Support.V7.Widget.Toolbar Toolbar { get; set; }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(LayoutResource);

            Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
            if (Toolbar != null)
            {
                SetSupportActionBar(Toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
            }
        }

        /// <summary>
        /// Needs the toolbar found in OnCreate; Toolbar stays null when the layout has none.
        /// </summary>
        protected int ActionBarIcon
        {
            set { 
                Toolbar.SetNavigationIcon(value);
            }
        }
    }
}
