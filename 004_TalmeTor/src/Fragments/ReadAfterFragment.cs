/*
 * Phone screen for the user's saved "read after" stories, listed by ReadAfterAdapter over
 * NewsVault. An action bar item toggles edit mode on the adapter and swaps its title. Tapping a
 * row loads the story's content and opens NewsContentActivity, or shows the no-network error if
 * loading fails. Long-pressing a row offers a popup that removes the story, shows a toast,
 * refreshes the list and updates the saved-count badge in the phone left drawer.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.Fragments;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
    public class ReadAfterFragment : Fragment
    {
        private ListView _lvReadAfter;
        private ReadAfterAdapter _adapter;
        private IMenuItem _menuItem;
        /// <summary>
        /// Action bar titles for entering and leaving edit mode.
        /// </summary>
        private const string menuEdit = "EDITAR";
        private const string menuFinish = "CONCLUÍDO";
        /// <summary>
        /// Mirrored into the adapter's Editing flag whenever it changes.
        /// </summary>
        private bool _editing = false;

        public ReadAfterFragment()
        {
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.readafterlist_layout, null);
            ((MainActivity)this.Activity).SetActionBarIcon(Resource.Drawable.back_icon);
            _lvReadAfter = view.FindViewById<ListView>(Resource.Id.readafterlist_lvcontainer);

            _adapter = new ReadAfterAdapter(this.Activity);
            _lvReadAfter.Adapter = _adapter;
            _lvReadAfter.ItemClick += ItemClicked;
            _lvReadAfter.ItemLongClick += ItemLongClicked;
            Util.OverrideFonts(Activity, view);
            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Item id 1 is the value matched by case 1 in OnOptionsItemSelected; the "List" title
            // is replaced at once by SetTitle.
            var editButton = menu.Add(1, 1, 1, "List")
                .SetTitle(menuEdit);
            editButton.SetShowAsAction(ShowAsAction.Always | ShowAsAction.WithText);
            // Kept so the title can be swapped when edit mode toggles.
            _menuItem = editButton;

        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {

                case global::Android.Resource.Id.Home:
                    if ((Activity as MainActivity) != null)
                        ((MainActivity)this.Activity).OpenLeftMenu();
                    break;
                case 1:
                    {
                        Console.WriteLine("GOT IT");
                        // For example, false becomes true: the adapter enters edit mode, the title
                        // becomes the finish label, and the redraw makes the rows show that mode.
                        _editing = !_editing;
                        _adapter.Editing = _editing;
                        _menuItem.SetTitle(_editing ? menuFinish : menuEdit);
                        _adapter.NotifyDataSetChanged();
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        void ItemClicked(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            // The story is stored as the selected news before loading, and the callback writes its
            // content into that same object.
            NewsManager.Instance.SelectedNews = NewsVault.Instance.GetUserNews()[itemClickEventArgs.Position];

            NewsReader.Instance.LoadNewsContent(NewsManager.Instance.SelectedNews, (LoadInfo<News> loadInfo) => {
                // On a load error the article is not opened and the error is shown.
                if (loadInfo.Error != null)
                {
                    (Activity as MainActivity).ShowErrorNoNetwork();
                    return;
                }
                NewsManager.Instance.SelectedNews.Content = loadInfo.Data.Content;

                var Intent = new Intent(this.Activity, typeof(NewsContentActivity));
                // Tells NewsContentActivity it was opened from the main screen.
                Intent.PutExtra("parent", "main");
                StartActivity(Intent);
            });
        }

        void ItemLongClicked(object sender, AdapterView.ItemLongClickEventArgs itemClickEventArgs)
        {
            // Creating the instance of PopupMenu  
            PopupMenu popup = new PopupMenu(Activity, itemClickEventArgs.View);
            // Inflating the Popup using xml file  
            popup.MenuInflater.Inflate(Resource.Menu.popup_readafter_config_menu, popup.Menu);

            //Setting text color
            var title = new SpannableString(Activity.Resources.GetString(Resource.String.config_option_remove_readafter));
            // The black span covers the whole title.
            title.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Black), 0, title.Length(), 0);
            // Only the first popup item is retitled; the click handler below does not check which
            // item was chosen.
            popup.Menu.GetItem(0).SetTitle(title);

            // registering popup with OnMenuItemClickListener  
            popup.MenuItemClick += (object sender2, PopupMenu.MenuItemClickEventArgs e) =>
            {
                // Uses the position from the long-press and indexes the vault's list as it is when
                // the popup item is clicked.
                News news = NewsVault.Instance.GetUserNews()[itemClickEventArgs.Position];
                NewsVault.Instance.RemoveUserNews(news);
                Toast.MakeText(Activity, Activity.Resources.GetString(Resource.String.toast_remove_readafter), ToastLength.Short).Show();
                ((_lvReadAfter.Adapter as BaseAdapter)).NotifyDataSetChanged();

                // The drawer fragment is cast to the phone type; the badge shows the new count, or
                // is hidden when nothing is left.
                if(NewsVault.Instance.GetUserNews().Length != 0)
                {
                    (MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter.Text = NewsVault.Instance.GetUserNews().Length.ToString();
                    (MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter.Visibility = ViewStates.Visible;
                }
                else{
                    (MainActivity.LeftFrag as LeftDrawerMenuFrag).TvNReadAfter.Visibility = ViewStates.Gone;
                }
            };

            popup.Show();//showing popup menu
        }
    }
}
