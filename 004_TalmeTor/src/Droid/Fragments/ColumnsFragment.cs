/*
 * Shows the list of column authors and opens a news list for the one tapped. OnCreateView inflates
 * a phone or tablet layout and starts loading authors through NewsReader. AuthorsLoaded then
 * stores the array and installs a ColumnAdapter, and ColumnSelected indexes that same array by the
 * clicked position. Home opens the left menu, and the logo, when the layout has one, swaps in
 * MainActivity.LeftFrag.
 */
using System;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalmeTor.Droid.Adapters;
using TalmeTor.Droid.Fragments;
using TalmeTor.Fragments;
using TalmeTor.NorviLia;

namespace TalmeTor.Droid.Fragments
{
    public class ColumnsFragment : Android.Support.V4.App.Fragment
    {
        ListView _lvColumns;
        bool _forTabled;
        Author[] authors;

        public ColumnsFragment(bool forTabled= false)
		    {
		        _forTabled = forTabled;
						// Retaining the instance keeps _forTabled and the loaded authors across
						// configuration changes.
						RetainInstance = true;
		    }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            
            base.OnCreateView(inflater, container, savedInstanceState);

            
            var view = inflater.Inflate(_forTabled? Resource.Layout.columnsFragmentTabled : Resource.Layout.columnsFragment, null);
            (Activity as MainActivity).SetActionBarIcon (Resource.Drawable.x);
            _lvColumns = view.FindViewById<ListView>(Resource.Id.listViewColumns);
            _lvColumns.ItemClick += this.ColumnSelected;

            var ivLogo = view.FindViewById<ImageView> (Resource.Id.ivLogoColumns);
            if (ivLogo != null) {
                ivLogo.Click += delegate {
                    (Activity as MainActivity).SupportFragmentManager.BeginTransaction()
                        .SetCustomAnimations(Resource.Animation.slideLeftIn, Resource.Animation.slideLeftOut)
                        .Replace(Resource.Id.frame_container, MainActivity.LeftFrag).CommitAllowingStateLoss();
                };
            }
            
            Util.OverrideFonts(Activity, view);
            
            // On an error, the callback installs no adapter, so there are no rows to tap and
            // ColumnSelected never reads an empty authors field.
            NorviLia.NewsReader.Instance.LoadNewsAuthors (AuthorsLoaded);

            return view;
        }
	        
        private void AuthorsLoaded(LoadInfo<Author[]> obj)
	        {
					if (obj.Error == null) {
            // This one assignment both saves the array for ColumnSelected and hands it to the
            // adapter, so row positions and click positions refer to the same authors.
            _lvColumns.Adapter = new ColumnAdapter (Activity, authors = obj.Data);
					}
	        }
	        
        private void ColumnSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            var author = authors [e.Position];
			// The chosen author becomes a NewsCategory flagged IsColumn, carrying the author's id
			// and name, and the name also becomes the title. Tablets get NewsListFragmentTablet
			// and phones get NewsListFragment.
			var newsCategory = new NewsCategory () {IsColumn = true, Id = author.IdAuthor, Name = author.Name};

			if (_forTabled)
			{
			    var fragment = new NewsListFragmentTablet (newsCategory, true);
			    (Activity as MainActivity).SetContentFragWithAnimation(fragment, newsCategory.Name);
			}
			else
			{
        var fragment = new NewsListFragment (newsCategory);
			  (Activity as MainActivity).SetContentFragWithAnimation(fragment, newsCategory.Name);
			}
        }
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                var a = Activity as MainActivity;
                if (a != null)
                {
                    a.OpenLeftMenu();
                }
            }
            
            return  base.OnOptionsItemSelected(item);
        }
	    
	}
}
