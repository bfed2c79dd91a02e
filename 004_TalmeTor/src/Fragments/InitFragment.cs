using Android.OS;
using Android.Views;
using TalmeTor.Droid;

namespace TalmeTor.Fragments
{
    /// <summary>
    /// Intro shown until the categories arrive; MainActivity then replaces it with the main pager.
    /// </summary>
    public class InitFragment : Android.Support.V4.App.Fragment
    {
        public InitFragment()
        {
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_init, null);
        }

        /// <summary>
        /// Home opens the left menu, as on the other screens; the action bar shows it when the
        /// categories can't be loaded and the intro stays.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                (Activity as MainActivity).OpenLeftMenu();
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
