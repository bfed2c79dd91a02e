/*
 * Lists the user's saved news in a tablet grid. The fragment opens, deletes and switches edit mode
 * for that list. A tap loads the article content asynchronously and starts NewsContentActivity. A
 * long press offers a delete popup that removes the item from NewsVault and refreshes the left
 * drawer's count badge. The options item with id 1 flips the adapter's Editing flag and switches
 * its title between the two menu constants.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Android.Text;
using Android.Text.Style;
using Android.Support.V4.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using TalmeTor.Droid;
using TalmeTor.NorviLia;
using System.Collections.Generic;

namespace TalmeTor.Fragments
{
    public class ReadAfterFragmentTablet : Android.Support.V4.App.Fragment
    {
        private GridView _lvReadAfter;
        private Adapters.ReadAfterAdapterTablet _adapter;
        private IMenuItem _menuItem;

        private const string menuEdit = "EDITAR";
        private const string menuFinish = "CONCLUÍDO";
        private bool _editing = false;

        public ReadAfterFragmentTablet()
        {
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(Resource.Layout.fragment_readafter, null);

            (Activity as MainActivity).SetActionBarIcon(Resource.Drawable.logo_nav);

            _lvReadAfter = v.FindViewById<GridView>(Resource.Id.readafter_list);
            _adapter = new Adapters.ReadAfterAdapterTablet(Activity);
            _lvReadAfter.Adapter = _adapter;
            _lvReadAfter.ItemClick += ItemClicked;
            _lvReadAfter.ItemLongClick += ItemLongClicked;

            Droid.Util.OverrideFonts(Activity, v);

            return v;

        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Group, item id and order are all 1. OnOptionsItemSelected matches on the item id 1.
            _menuItem = menu.Add(1, 1, 1, "List").SetTitle(menuEdit);
            _menuItem.SetShowAsAction(ShowAsAction.Always|ShowAsAction.WithText);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    MainActivity main = Activity as MainActivity;
                    if (main != null)
                    {
                        main.OpenLeftMenu();
                    }
                    break;
                case 1:
                    System.Console.WriteLine("GOT IT");
                    // The flag is flipped here, then copied to the adapter and reflected in the
                    // title before the grid redraws.
                    _editing = !_editing;
                    _adapter.Editing = _editing;
                    _menuItem.SetTitle(_editing ? menuFinish : menuEdit);
                    _adapter.NotifyDataSetChanged();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ItemClicked(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            // The grid position indexes GetUserNews() directly, so the adapter must list items in
            // that same order.
            NewsManager.Instance.SelectedNews = NewsVault.Instance.GetUserNews()[itemClickEventArgs.Position];

            NewsReader.Instance.LoadNewsContent(NewsManager.Instance.SelectedNews, (loadInfo) =>
            {
                // On a load error the news is not opened and the error is shown.
                if (loadInfo.Error != null)
                {
                    (Activity as MainActivity).ShowErrorNoNetwork();
                    return;
                }

                // The loaded content is copied onto the shared SelectedNews before
                // NewsContentActivity starts.
                NewsManager.Instance.SelectedNews.Content = loadInfo.Data.Content;
                Intent intent = new Intent(Activity, typeof(NewsContentActivity));
                // The "parent" extra is set to "main" for NewsContentActivity to read.
                intent.PutExtra("parent", "main");
                StartActivity(intent);
            });
        }

        private void ItemLongClicked(object sender, AdapterView.ItemLongClickEventArgs itemClickEventArgs)
        {
            PopupMenu popup = new PopupMenu(Activity, itemClickEventArgs.View);
            popup.MenuInflater.Inflate(Resource.Menu.readAfterMenu, popup.Menu);

            SpannableString s = new SpannableString(Resources.GetString(Resource.String.delete));
            // The black span covers the whole "delete" string and is used as the title of the
            // popup's first item.
            s.SetSpan(new ForegroundColorSpan(Color.Black), 0, s.Length(), 0);
            popup.Menu.GetItem(0).SetTitle(s);

            popup.MenuItemClick += delegate (object sender2, PopupMenu.MenuItemClickEventArgs e)
            {
                // The news is looked up by the position captured at long-press time, before it is
                // removed and the grid is refreshed.
                News news = NewsVault.Instance.GetUserNews()[itemClickEventArgs.Position];
                NewsVault.Instance.RemoveUserNews(news);
                Toast.MakeText(Activity, Resources.GetString(Resource.String.removido), ToastLength.Short).Show();
                (_lvReadAfter.Adapter as BaseAdapter).NotifyDataSetChanged();

                // The drawer badge shows the remaining count and is hidden (Gone) once the list is
                // empty.
                if (NewsVault.Instance.GetUserNews().Length != 0)
                {
                    (MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter.Text = NewsVault.Instance.GetUserNews().Length.ToString();
                    (MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter.Visibility = ViewStates.Visible;
                }
                else
                {
                    (MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter.Visibility = ViewStates.Gone;
                }
            };
            popup.Show();
        }
    }
}
