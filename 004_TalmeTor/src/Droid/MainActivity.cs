/*
 * Runs the main screen in a drawer layout: a center frame shows one content fragment at a time,
 * with a menu drawer on the left and a search drawer on the right. OnCreate picks phone or tablet
 * fragments, shows an init fragment once per process, applies the device or stored language and
 * requests the categories, whose callback puts the browse pager in place. The navigation methods
 * replace the content frame while keeping CurrentFrag and the titles in step, and back and
 * rotation handling branch on CurrentFrag's type.
 */
using System;


using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Widget;
using TalmeTor.Fragments;
using TalmeTor.NorviLia;
using Android.Views;
using Android.Graphics;
using System.Collections.Generic;
using Java.Lang.Reflect;
using Android.OS;
using Android.Content;
using System.Threading;
using Java.Lang;
using com.refractored.monodroidtoolkit.imageloader;

namespace TalmeTor.Droid
{
    [Activity(Label = "@string/app_name", MainLauncher = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, Icon = "@drawable/app_icon", WindowSoftInputMode=SoftInput.AdjustPan, ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : BaseActivity
    {
        /// <summary>
        /// Static, so it lasts for the process: the init fragment appears only on the first
        /// OnCreate, not when the activity is created again.
        /// </summary>
        public static bool InitShowed;
        string drawerTitle;
        string title;
        DrawerLayout drawerLayout;
        FrameLayout leftDrawer;
        FrameLayout rightDrawer;
        /// <summary>
        /// Static holder of the left menu fragment; OnBackPressed casts it with as to the phone or
        /// tablet menu type, so its type must match IsTablet.
        /// </summary>
        public static Android.Support.V4.App.Fragment LeftFrag;

        /// <summary>
        /// The fragment last put into the content frame by this class; OnBackPressed, OnResume and
        /// OnConfigurationChanged branch on its runtime type.
        /// </summary>
        public Android.Support.V4.App.Fragment CurrentFrag { get; set; }
   
        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.main;
            }
        }


        /// <summary>
        /// With SingleTop launch mode, an intent aimed at this activity while it is on top arrives
        /// here rather than creating a new instance. A "newsid" extra is parsed with int.Parse,
        /// which throws on non-numeric text; the item is then loaded, stored as the selected news
        /// and opened in NewsContentActivity, or a load error shows the no-connection toast.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            string id = intent.GetStringExtra ("newsid");

            if (id != null) {
                
                // Only the Id is filled in; what the callback returns as Data, not this object,
                // becomes the selected news.
                News niceNews = new News(){ Id = int.Parse(id)};
                NewsReader.Instance.LoadNewsContent(niceNews, (LoadInfo<News> loadInfo) => 
                    {
                        if (loadInfo.Error != null)
                        {
                            ShowErrorNoNetwork();
                        }
                        else
                        {
                            var niceNews1 = loadInfo.Data;
                            // The news travels through the shared NewsManager, not the intent, so
                            // it is stored before the activity starts; the intent carries only the
                            // parent marker.
                            NewsManager.Instance.SelectedNews = niceNews1;
                            Intent intent1 = new Intent(this, typeof(NewsContentActivity));
                            intent1.PutExtra("parent", "main");
                            this.StartActivity(intent1);
                        }
                    });

            }

        }
            

        public static bool ViewPagerChanged;
        /// <summary>
        /// Set when loading categories fails; afterwards back press finishes the activity, except
        /// on a phone showing SubCategoryFragment.
        /// </summary>
        public static bool NoNetwork = false;
        public static ImageLoader ImgLoader;
        public static ImageLoader ImgLoader64;

        /// <summary>
        /// Set at the start of each OnCreate from the IsTablet boolean resource and read by every
        /// phone/tablet branch in this class.
        /// </summary>
        public static bool IsTablet;
        /// <summary>
        /// Order matters: base.OnCreate inflates the layout and sets up the toolbar, which the font
        /// change and SupportActionBar calls need, and the drawer views are looked up before
        /// SetMenuWidthAllScreen and the drawer calls use them.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reaches the toolbar title view by reflection; GetActionBarTextView returns null if
            // the field is absent, and the font is then left as it is.
            Typeface tf = Typeface.CreateFromAsset(Assets, "Fonts/lator.ttf");
            GetActionBarTextView()?.SetTypeface(tf, TypefaceStyle.Normal);

            if (CheckIfTablet())
            {
                IsTablet = true;
            }
            else
            {
                IsTablet = false;
            }

            ImgLoader = new ImageLoader(this, 256);
            ImgLoader64 = new ImageLoader(this, 64);

            // Inicialização
            if (!InitShowed)
            {
                // The action bar stays hidden while the init fragment shows; the categories
                // callback shows it again on both success and failure.
                SupportActionBar.Hide();
                CurrentFrag = new InitFragment();
                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, (InitFragment)CurrentFrag).Commit();
                InitShowed = true;
            }

            // The two menu fragment types are not interchangeable: OnBackPressed casts LeftFrag to
            // the type chosen here.
            if (!IsTablet)
            {
                LeftFrag = new LeftDrawerMenuFrag();
            }
            else
            {
                LeftFrag = new LeftDrawerMenuFragTablet();
            }
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.left_drawer, (Android.Support.V4.App.Fragment) LeftFrag).Commit();

            // Idioma
            if (Resources.Configuration.Locale.Language.Contains("es"))
            {
                // A device language code containing "es" forces Spanish and selects index 1 in
                // ConfigurationFragment; a stored USERLANGUAGE read next overrides this.
                Ralnevex.Settings.AppSettings.ForceLanguage("es");
                ConfigurationFragment.Selected = 1;
                NewsManager.Instance.SelectedLanguage = Resources.GetString(Resource.String.language_spanish);
            }

            // A stored "pt" or "es" sets the language name and selection 0 or 1; any other
            // non-null value is still forced but leaves SelectedLanguage and the selection as the
            // locale step left them.
            string userLanguage = Ralnevex.Settings.AppSettings.GetString("USERLANGUAGE");

            if (userLanguage != null)
            {
                Ralnevex.Settings.AppSettings.ForceLanguage(userLanguage);

                if (userLanguage.Equals("pt"))
                {
                    NewsManager.Instance.SelectedLanguage = Resources.GetString(Resource.String.language_portuguese);
                    ConfigurationFragment.Selected = 0;
                }
                else if (userLanguage.Equals("es"))
                {
                    NewsManager.Instance.SelectedLanguage = Resources.GetString(Resource.String.language_spanish);
                    ConfigurationFragment.Selected = 1;
                }
            }
            else
            {
                NewsManager.Instance.SelectedLanguage = Resources.GetString(Resource.String.language_portuguese);
            }

            // On failure the current content stays (the init fragment on a first run), NoNetwork
            // is set and the action bar comes back. On success the phone or tablet pager replaces
            // the content, tablets also get a search fragment in the right drawer, and the
            // shown-categories list and user interests are rebuilt.
            NewsReader.Instance.LoadCategories((LoadInfo<NewsCategory[]> loadInfo) => 
                {
                    if (loadInfo.Error != null)
                    {
                        NoNetwork = true;
                        ShowErrorNoNetwork();
                        SupportActionBar.Show();;
                        return;
                    }
                    else
                    {
                        if(IsTablet)
                        {
                            CreateMainPagerTablet();
                            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.right_drawer, (Android.Support.V4.App.Fragment)new RightDrawerSearchFragment()).Commit();

                        }
                        else
                        {
                            CreateMainPager();
                        }
                        NewsManager.Instance.CreateCategoriesToShowList();
                        SupportActionBar.Show();

                        // Cleared before refilling so a repeated load does not duplicate
                        // interests; it stays empty when CategoriesUserLike is null.
                        InterestManager.Instance.UserInterests.Clear();
                        if (NewsReader.Instance.CategoriesUserLike != null)
                        {
                            InterestManager.Instance.UserInterests.AddRange(NewsReader.Instance.CategoriesUserLike);
                        }
                    }
                });

            title = drawerTitle = Title = Resources.GetString(Resource.String.app_name);
            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            leftDrawer = FindViewById<FrameLayout>(Resource.Id.left_drawer);
            rightDrawer = FindViewById<FrameLayout>(Resource.Id.right_drawer);


            if (!IsTablet)
            {
                SetMenuWidthAllScreen();
            }

            // The right drawer cannot be opened by swiping; OpenSearchRightDrawer and
            // OpenSearchResultRightDrawer open it from code.
            drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, (int)GravityFlags.End);
            drawerLayout.SetDrawerShadow(Resource.Drawable.drawer_shadow, (int)GravityFlags.Start);
       
            SetActionBarIcon(Resource.Drawable.burguer);

        }


        /// <summary>
        /// Uses Java reflection on the support Toolbar's private mTitleTextView field; a missing
        /// field or denied access yields null instead of an exception.
        /// </summary>
        private TextView GetActionBarTextView()
        {
            TextView titleTextView = null;

            try
            {
                Field f = Toolbar.Class.GetDeclaredField("mTitleTextView");
                f.Accessible = true;
                titleTextView = (TextView)f.Get(Toolbar);
            }
            catch (NoSuchFieldException e)
            {
            }
            catch (IllegalAccessException e)
            {
            }

            return titleTextView;
        }

        public void ShowErrorNoNetwork()
        {
            Android.Widget.Toast.MakeText(this, Resources.GetString(Resource.String.error_no_connection_retry), Android.Widget.ToastLength.Short).Show();
        }

        /// <summary>
        /// Reading a boolean resource lets the resource set chosen for the device decide.
        /// </summary>
        private bool CheckIfTablet()
        {
            if (this.Resources.GetBoolean(Resource.Boolean.IsTablet))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// When ViewPagerChanged is set and either kind of browse pager is current, that pager is
        /// rebuilt with the app-name title; the flag is cleared whatever fragment is current.
        /// </summary>
        protected override void OnResume()
        {
            if (ViewPagerChanged)
            {

                if (CurrentFrag is BrowseFragment)
                {
                    SetActionBarTitle(Resources.GetString(Resource.String.app_name));
                    CreateMainPager();
                }
                else if (CurrentFrag is BrowseFragmentTablet)
                {
                    CreateMainPagerTablet();
                    
                    SetActionBarTitle(Resources.GetString(Resource.String.app_name));
                }
                    
                ViewPagerChanged = false;
            }
            base.OnResume();
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            bool drawerOpen = drawerLayout.IsDrawerOpen((int)GravityFlags.Left);
            return base.OnPrepareOptionsMenu(menu);
        }

        protected override void OnPostCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
        }

        /// <summary>
        /// The Activity attribute declares orientation and screen-size changes as handled, so
        /// rotation calls this method instead of recreating the activity. On tablets the current
        /// fragment is replaced by a new one: browse and explore pagers keep their page via
        /// GetCurrentItem, the news list keeps its category, read-after is recreated, and the
        /// drawers then close. On phones only the menu width is recomputed.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            if (IsTablet)
            {
                if (CurrentFrag is BrowseFragmentTablet)
                {
                    var cI = (CurrentFrag as BrowseFragmentTablet).GetCurrentItem();
                    
                    SetContentFrag(new BrowseFragmentTablet(cI), Resources.GetString(Resource.String.app_name));
                }

                if (CurrentFrag is ExploreFragmentTablet)
                {
                    var cI = (CurrentFrag as ExploreFragmentTablet).GetCurrentItem();

                    SetContentFrag(new ExploreFragmentTablet(cI), Resources.GetString(Resource.String.app_name));
                }
                    
                // The if/else-if pair swaps between the two tablet news-list types on each change:
                // a NewsListFragmentTablet comes back as NewsListFragmentPortraitTablet and the
                // next change swaps it back, titled with the category name.
                if (CurrentFrag is NewsListFragmentTablet)
                {
                    NewsCategory cat = (CurrentFrag as NewsListFragmentTablet).Category;

                    var frag = new NewsListFragmentPortraitTablet(cat, true);
                    SetContentFrag(frag, cat.Name);
                }
                else if (CurrentFrag is NewsListFragmentPortraitTablet)
                {
                    NewsCategory cat = (CurrentFrag as NewsListFragmentPortraitTablet).Category;
                    
                    var frag = new NewsListFragmentTablet(cat, true);
                    SetContentFrag(frag, cat.Name);
                }

                if (CurrentFrag is ReadAfterFragmentTablet)
                {
                    SetContentFrag(new ReadAfterFragmentTablet(), Resources.GetString(Resource.String.menu_read_after));
                }

                base.OnConfigurationChanged(newConfig);

                CloseDrawers();
            }
            else
            {
                SetMenuWidthAllScreen();
                base.OnConfigurationChanged(newConfig);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Sets the left drawer's width to the display width from Util; called in OnCreate and on
        /// every phone configuration change so it follows rotation.
        /// </summary>
        public void SetMenuWidthAllScreen()
        {          
            leftDrawer.LayoutParameters.Width = Util.GetDisplayWidth(this);
        }

        public void CloseDrawers()
        {
            drawerLayout.CloseDrawers();
        }

        /// <summary>
        /// Replaces the content frame without a back-stack entry, using CommitAllowingStateLoss so
        /// the commit is not refused after the activity has saved its state. Drawers close about
        /// 300 ms later: a pool thread sleeps, then posts CloseDrawers to the UI thread, so this
        /// method returns at once.
        /// </summary>
        public void SetContentFrag(Android.Support.V4.App.Fragment frag, string title)
        {
                
            CurrentFrag = frag;
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame,
                CurrentFrag).CommitAllowingStateLoss();

            this.title = drawerTitle = Title = title;
            SupportActionBar.Title = title;

            ThreadPool.QueueUserWorkItem(state => {

                System.Threading.Thread.Sleep(300);
                RunOnUiThread(()=>{
                    CloseDrawers();
                });
                    
            });

        }

        /// <summary>
        /// Unlike SetContentFrag, adds the replacement to the back stack with enter, exit,
        /// pop-enter and pop-exit animations, uses plain Commit, and leaves the drawers as they
        /// are.
        /// </summary>
        public void SetContentFragWithAnimation(Android.Support.V4.App.Fragment frag, string title)
        {

            CurrentFrag = frag;
            SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations (Resource.Animation.return_news_content_left, Resource.Animation.object_in_back_left,  Resource.Animation.return_news_content_right, Resource.Animation.object_in_back_right)
                .AddToBackStack(null)
                .Replace(Resource.Id.content_frame,
                CurrentFrag).Commit();

            this.title = drawerTitle = Title = title;
            SupportActionBar.Title = title;
           

        }

        public void SetActionBarTitle(string title)
        {
            this.title = drawerTitle = Title = title;
            SupportActionBar.Title = title;
        }

        public void OpenLeftMenu()
        {
            drawerLayout.OpenDrawer(leftDrawer);
        }

        public void SetActionBarIcon(int drawable)
        {
            SupportActionBar.SetHomeAsUpIndicator(drawable);
        }

        /// <summary>
        /// Phone pager overloads pass -1, a position or a last flag to BrowseFragment, each with
        /// plain Commit and no back-stack entry; the bool overload animates with enter and exit
        /// only.
        /// </summary>
        public void CreateMainPager()
        {
            CurrentFrag = (Android.Support.V4.App.Fragment)(new BrowseFragment(-1));
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame,
                CurrentFrag).Commit();
        }

        public void CreateMainPager(int pos)
        {
            CurrentFrag = (Android.Support.V4.App.Fragment)(new BrowseFragment(pos));

            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame,
                CurrentFrag).Commit();
        }

        public void CreateMainPagerWithAnimation(int pos)
        {
            CurrentFrag = (Android.Support.V4.App.Fragment)(new BrowseFragment(pos));

            SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations (Resource.Animation.return_news_content_left, Resource.Animation.object_in_back_left,  Resource.Animation.return_news_content_right, Resource.Animation.object_in_back_right)
                .Replace(Resource.Id.content_frame,
                CurrentFrag).Commit();
        }

        public void CreateMainPager(bool last)
        {
            CurrentFrag = (Android.Support.V4.App.Fragment)(new BrowseFragment(last));
            SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations (Resource.Animation.return_news_content_right,  Resource.Animation.object_in_back_right)
                .Replace(Resource.Id.content_frame,
                CurrentFrag).Commit();
        }

        /// <summary>
        /// Tablet pager overloads commit allowing state loss; this one and the position overload
        /// also reset PersonalizeFragmentTablet.SubCategoryClicked to -1 and set the app-name
        /// title, while the (last, categoryIndex) overload does neither.
        /// </summary>
        public void CreateMainPagerTablet()
        {
            PersonalizeFragmentTablet.SubCategoryClicked = -1;
            CurrentFrag = CurrentFrag = (Android.Support.V4.App.Fragment)(new BrowseFragmentTablet(-1));
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame,
                CurrentFrag).CommitAllowingStateLoss();

            title = drawerTitle = Title = Resources.GetString(Resource.String.app_name);
            SupportActionBar.Title = (Resources.GetString(Resource.String.app_name));

        }

        public void CreateMainPagerTablet(int pos)
        {
            PersonalizeFragmentTablet.SubCategoryClicked = -1;

            CurrentFrag = CurrentFrag = (Android.Support.V4.App.Fragment)(new BrowseFragmentTablet(pos));
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame,
                CurrentFrag).CommitAllowingStateLoss();

            title = drawerTitle = Title = Resources.GetString(Resource.String.app_name);
            SupportActionBar.Title = (Resources.GetString(Resource.String.app_name));

        }

        public void CreateMainPagerTablet(bool last, int categoryIndex)
        {

            CurrentFrag = CurrentFrag = (Android.Support.V4.App.Fragment)(new BrowseFragmentTablet(last, categoryIndex));
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame,
                CurrentFrag).CommitAllowingStateLoss();
        }

        /// <summary>
        /// A new search fragment replaces whatever the right drawer held each time it opens.
        /// </summary>
        public void OpenSearchRightDrawer()
        {
            drawerLayout.OpenDrawer(rightDrawer);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.right_drawer, (Android.Support.V4.App.Fragment)new RightDrawerSearchFragment()).CommitAllowingStateLoss();
        }

        /// <summary>
        /// Same as OpenSearchRightDrawer with the result fragment, posted to the UI thread so a
        /// background callback can call it.
        /// </summary>
        public void OpenSearchResultRightDrawer()
        {
            RunOnUiThread(() =>
                {
                    drawerLayout.OpenDrawer(rightDrawer);
                    SupportFragmentManager.BeginTransaction().Replace(Resource.Id.right_drawer, (Android.Support.V4.App.Fragment)new RightDrawerSearchResultFragment()).CommitAllowingStateLoss();
                });
        }

        /// <summary>
        /// base.OnBackPressed is never called, so every back press is settled by these branches and
        /// the activity ends only where Finish is called. On tablets the drawers close first; the
        /// browse pager or NoNetwork finishes, anything else returns to the tablet pager.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!IsTablet)
            {
                if (CurrentFrag is SubCategoryFragment)
                {
                    // Walks the subcategory levels upward: at level 2, back pops the previous
                    // category into SelectedCategory, drops to level 1 and shows that subcategory;
                    // at level 0 it returns to the categories list. ReturnCategories must hold one
                    // category for each level above 0.
                    if (SubCategoryFragment.CurrentLevel == 0)
                    {
                        SetContentFrag(new CategoriesFragment(), Resources.GetString(Resource.String.menu_categories));

                    }
                    else
                    {
                        NewsManager.Instance.SelectedCategory = NewsManager.Instance.ReturnCategories.Pop();
                        SubCategoryFragment.CurrentLevel--;
                        SetContentFrag(new SubCategoryFragment(NewsManager.Instance.SelectedCategory), NewsManager.Instance.SelectedCategory.Name);
                    }
                }
                else if (CurrentFrag is BrowseFragment || CurrentFrag is NewsListFragment || NoNetwork)
                {
                    Finish();
                }
                else if (CurrentFrag is CategoriesFragment)
                {
                    // BackFragment picks where categories return to: 0 gives the default pager
                    // titled with the app name, 1 the last-page pager titled my news, any other
                    // value the same pager titled personalize; the left menu highlight then goes
                    // back to my news.
                    if (CategoriesFragment.BackFragment == 0)
                    {
                        CreateMainPager();
                        SetActionBarTitle(Resources.GetString(Resource.String.app_name));
                    }
                    else
                    {
                        CreateMainPager(true);
                        if (CategoriesFragment.BackFragment == 1)
                        {
                            SetActionBarTitle(Resources.GetString(Resource.String.menu_my_news));
                        }
                        else
                        {
                            SetActionBarTitle(Resources.GetString(Resource.String.menu_personalize));
                        }
                    }
                    (LeftFrag as LeftDrawerMenuFrag).SwitchColorToMyNews();
                }
                else
                {
                    CreateMainPager();
                    SetActionBarTitle(Resources.GetString(Resource.String.app_name));
                    (LeftFrag as LeftDrawerMenuFrag).SwitchColorToMyNews();
                }

            }
            else
            {
                CloseDrawers();
                if (CurrentFrag is BrowseFragmentTablet || NoNetwork)
                {
                    Finish();
                }
                else
                {
                    CreateMainPagerTablet();
                    SetActionBarTitle(Resources.GetString(Resource.String.app_name));
                    (LeftFrag as LeftDrawerMenuFragTablet).SwitchColorToMyNews();
                }
            }
        }
    }
}
