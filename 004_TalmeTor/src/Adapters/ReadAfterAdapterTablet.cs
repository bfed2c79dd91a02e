/*
 * Tablet list of the user's saved "read after" stories from NewsVault. GetView inflates a new row
 * each time and fills title, category, date and image from the story at that position, calling
 * GetUserNews afresh for each field. When Editing is on, each row shows a button that removes its
 * story, refreshes the list and updates the saved-count badge in the tablet left drawer, hiding
 * the badge at zero. Count follows the vault's current length.
 */
using System;
using Android.Widget;
using TalmeTor.NorviLia;
using Android.Views;
using Android.Content;
using Android.Text;
using Android.Graphics;
using Android.App;
using TalmeTor.Droid;
using TalmeTor.Droid.Fragments;
using TalmeTor.Fragments;

namespace TalmeTor.Adapters
{
    class ReadAfterAdapterTablet : BaseAdapter
    {
        readonly Activity m_Context;
        /// <summary>
        /// Set by the owning screen; it is only read in GetView, so a change shows once the list is
        /// redrawn.
        /// </summary>
        public bool Editing = false;

        public ReadAfterAdapterTablet(Activity context)
            : base()
        {
            m_Context = context;
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            if (position < 0)
            {
                return null;
            }
            var view = m_Context.LayoutInflater.Inflate (Resource.Layout.readafterlist_row_tablet, parent, false);
            if (view != null) {
                var holder = view.Tag as ReadAfterAdapterTabletWrapper;

                if (holder == null) {
                    holder = new ReadAfterAdapterTabletWrapper () {
                        Title = view.FindViewById<TextView> (Resource.Id.tabletreadafterlist_row_title),
                        Art = view.FindViewById<ImageView> (Resource.Id.tabletreadafterlist_row_art),
                        Category = view.FindViewById<TextView> (Resource.Id.tabletreadafterlist_row_category),
                        Date = view.FindViewById<TextView> (Resource.Id.tabletreadafterlist_row_date),
                        Fbtn = view.FindViewById<ImageView>(Resource.Id.readafterlist_row_fbtn)
                    };
                    view.Tag = holder;
                }
                Util.OverrideFonts (m_Context, view);

                holder.Title.Text = NewsVault.Instance.GetUserNews () [position].Title;
                holder.Title.SetTypeface (holder.Title.Typeface, TypefaceStyle.Bold);

                News current = NewsVault.Instance.GetUserNews()[position];
                // The second category is preferred: categories [A, B] show B, a single category
                // shows A, and none shows the misc string.
                if (current.Categories.Length > 1) {
                    holder.Category.Text = current.Categories[1].Name;
                }
                else if (current.Categories.Length == 1) {
                    holder.Category.Text = current.Categories[0].Name;
                }
                else {
                    holder.Category.Text = m_Context.GetString(Resource.String.category_misc);
                }

                // Quoted 'd' and the following e give the literal word "de", so the text reads
                // two-digit day, "de", month name in Brazilian Portuguese, "de", four-digit year.
                holder.Date.Text = NewsVault.Instance.GetUserNews () [position].Date.ToString ("dd 'd'e MMMM 'd'e yyyy", System.Globalization.CultureInfo.GetCultureInfo ("pt-BR"));

                if (Editing) {
                    holder.Fbtn.Visibility = ViewStates.Visible;
                    // Each inflated row is new, so each button gets one handler; it looks up the
                    // story by this position in the vault's list at click time.
                    holder.Fbtn.Click += (object sender, EventArgs e) => {
                        News news = NewsVault.Instance.GetUserNews()[position];
                        NewsVault.Instance.RemoveUserNews(news);
                        Toast.MakeText(m_Context, m_Context.Resources.GetString(Resource.String.toast_remove_readafter),ToastLength.Short).Show();
                        // Redraw so Count and every row reflect the shortened list.
                        NotifyDataSetChanged();

                        // The drawer fragment is cast to the tablet type; the badge shows the new
                        // count, or is hidden when nothing is left.
                        if(NewsVault.Instance.GetUserNews().Length != 0)
                        {
                        ((MainActivity.LeftFrag as LeftDrawerMenuFragTablet)).TvNReadAfter.Text = NewsVault.Instance.GetUserNews().Length.ToString();
                            (MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter.Visibility = ViewStates.Visible;
                        }
                        else{
                            (MainActivity.LeftFrag as LeftDrawerMenuFragTablet).TvNReadAfter.Visibility = ViewStates.Gone;
                        }
                    };
                }else{
                    holder.Fbtn.Visibility = ViewStates.Gone;
                }

                MainActivity.ImgLoader.DisplayImage (NewsVault.Instance.GetUserNews () [position].ImgUrl, holder.Art, -1);
            }
            return view;
        }

        public override int Count {
            get {
                return NewsVault.Instance.GetUserNews ().Length;
            }
        }

        /// <summary>
        /// Returns the position itself, not the story; callers needing the story read it from
        /// NewsVault.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId (int position)
        {
            // The story's own Id, which matches the stable-id rule below.
            return NewsVault.Instance.GetUserNews ()[position].Id;
        }

        /// <summary>
        /// Ids are the stories' ids, so a removal leaves the other rows' ids as they were.
        /// </summary>
        public override bool HasStableIds
        {
            get
            {
                return true;
            }
        }
    }  

}
