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
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_init, null);
        }
    }
}
