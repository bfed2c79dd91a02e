/*
 * Shows one level of the news category tree on tablets and lets the user drill down or go back.
 * Static CurrentLevel tracks the depth. NewsManager.ReturnCategories is a stack of the
 * SelectedCategory values left behind: each drill-down pushes and increments, and each back-arrow
 * press pops and decrements. A tap on a leaf category, meaning one whose SubCategories is null,
 * opens its news list in the orientation-appropriate fragment and closes the drawers. Below the
 * top level, the list has an extra first row that opens news for the current category itself.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalmeTor.Adapters;
using TalmeTor.Droid;
using TalmeTor.NorviLia;

namespace TalmeTor.Fragments
{
    public class SubCategoryFragmentTablet : Android.Support.V4.App.Fragment
    {
        ListView _lvSubCategory;
        NewsCategory _newsCatg;

        /// <summary>
        /// Shared static flag that the categories and interests menus set to true before opening
        /// this screen.
        /// </summary>
        public static bool CanFavorite = true;
        /// <summary>
        /// Static depth in the category tree, where 0 is the top level. It is shared across all
        /// instances, so each new fragment reads the level left by the previous one.
        /// </summary>
        public static int CurrentLevel = 0;


        public SubCategoryFragmentTablet(NewsCategory nc)
        {
            RetainInstance = true;
            _newsCatg = nc;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.SubCategoryFragment, null);
            _lvSubCategory = view.FindViewById<ListView>(Resource.Id.lvSubCategories);
            _lvSubCategory.Adapter = new SubCategoryAdapter(Activity, _newsCatg);

            _lvSubCategory.ItemClick += ItemClick;

            view.FindViewById<ImageView>(Resource.Id.ivBackArrow).Click += (sender, e) =>
            {
                // At the top level, back returns to the categories screen. Deeper down it pops the
                // parent category and rebuilds this screen for it. For example, at level 2 the
                // back arrow pops to level 1 and shows the parent's subcategories.
                if (CurrentLevel == 0)
                {
                    (Activity as MainActivity).SupportFragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.left_enter, Resource.Animation.right_out)
                        .Replace(Resource.Id.frag__content_frame_tablet, new CategoriesFragmentTablet()).CommitAllowingStateLoss();
                }
                else
                {
                    NewsManager.Instance.SelectedCategory = NewsManager.Instance.ReturnCategories.Pop();
                    CurrentLevel--;

                    (Activity as MainActivity).SupportFragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.left_enter, Resource.Animation.right_out)
                        .Replace(Resource.Id.frag__content_frame_tablet, new SubCategoryFragmentTablet(NewsManager.Instance.SelectedCategory)).CommitAllowingStateLoss();
                }
            };

            var _ivClose = view.FindViewById<ImageView>(Resource.Id.ivClose);
            _ivClose.Click += (sender, e) =>
            {
                // Close restores the left menu in the content frame, marks My News as selected,
                // and rebuilds the main pager. It passes 1 when the user has any interests, and
                // uses the no-argument overload otherwise.
                Activity.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frag__content_frame_tablet, MainActivity.LeftFrag).CommitAllowingStateLoss();
                LeftDrawerMenuFragTablet.SelectedFrag = 0;
                (Activity as MainActivity).CloseDrawers();
                if (InterestManager.Instance.UserInterests.Count > 0)
                    (Activity as MainActivity).CreateMainPagerTablet(1);
                else
                    (Activity as MainActivity).CreateMainPagerTablet();
                    
            };

            // The title is the name of the category this instance was built for.
            view.FindViewById<TextView>(Resource.Id.tvCatgTitle).Text = _newsCatg.Name;

            Util.OverrideFonts(Activity, view);

            return view;
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (CurrentLevel > 0)
            {
                // Below the top level, row 0 opens news for the current category itself.
                if (e.Position == 0)
                {
                    if (Util.OrientationIsPortrait(Activity))
                        (Activity as MainActivity).SetContentFragWithAnimation(new NewsListFragmentPortraitTablet(_newsCatg, true), _newsCatg.Name);
                    else
                        (Activity as MainActivity).SetContentFragWithAnimation(new NewsListFragmentTablet(_newsCatg, true), _newsCatg.Name);

                    (Activity as MainActivity).CloseDrawers();
                    return;
                }

                // Row positions are shifted by one to skip that extra row. For example, tapping
                // position 3 selects SubCategories[2].
                var newsCatg = _newsCatg.SubCategories[e.Position - 1];

                // A null SubCategories marks a leaf. Its news list replaces the content, with the
                // portrait or landscape tablet list picked by orientation.
                if (newsCatg.SubCategories == null)
                {
                    if (Util.OrientationIsPortrait(Activity))
                        (Activity as MainActivity).SetContentFragWithAnimation(new NewsListFragmentPortraitTablet(newsCatg, true), newsCatg.Name);
                    else 
                        (Activity as MainActivity).SetContentFragWithAnimation(new NewsListFragmentTablet(newsCatg, true), newsCatg.Name);

                    (Activity as MainActivity).CloseDrawers();
                }
                else
                {
                    // The increment, the push and the new selection happen together. This keeps
                    // the stack depth equal to CurrentLevel, which the back arrow relies on when
                    // it pops.
                    CurrentLevel++;
                    NewsManager.Instance.ReturnCategories.Push(NewsManager.Instance.SelectedCategory);
                    NewsManager.Instance.SelectedCategory = newsCatg;
                    (Activity as MainActivity).SupportFragmentManager.BeginTransaction()
                        .SetCustomAnimations(Resource.Animation.right_enter, Resource.Animation.left_out, Resource.Animation.left_enter, Resource.Animation.right_out)
                        .Replace(Resource.Id.frag__content_frame_tablet, new SubCategoryFragmentTablet(newsCatg)).CommitAllowingStateLoss();
                }
            }
            else
            {
                // At the top level there is no extra row, so the position indexes SubCategories
                // directly.
                var newsCatg = _newsCatg.SubCategories[e.Position];

                if (newsCatg.SubCategories == null)
                {
                    if (Util.OrientationIsPortrait(Activity))
                        (Activity as MainActivity).SetContentFragWithAnimation(new NewsListFragmentPortraitTablet(newsCatg, true), newsCatg.Name);
                    else
                        (Activity as MainActivity).SetContentFragWithAnimation(new NewsListFragmentTablet(newsCatg, true), newsCatg.Name);

                    (Activity as MainActivity).CloseDrawers();
                }
                else
                {
                    CurrentLevel++;
                    NewsManager.Instance.ReturnCategories.Push(NewsManager.Instance.SelectedCategory);
                    NewsManager.Instance.SelectedCategory = newsCatg;
                    (Activity as MainActivity).SupportFragmentManager.BeginTransaction()
                        .SetCustomAnimations(Resource.Animation.right_enter, Resource.Animation.left_out, Resource.Animation.left_enter, Resource.Animation.right_out)
                        .Replace(Resource.Id.frag__content_frame_tablet, new SubCategoryFragmentTablet(newsCatg)).CommitAllowingStateLoss();
                }
            }
        }
    }
}
