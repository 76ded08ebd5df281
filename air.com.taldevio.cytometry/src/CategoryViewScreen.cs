/*
 * Shows the home screen: a swipeable grid of category icons paged through a ViewPager with a
 * circle indicator, plus a rotating ad banner. OnCreate copies the shared categories from
 * ParseModel, appends a locally built Literature Subscriptions entry, slices the list into one
 * GridView per page and wires every grid to OnCategoryItemClick. A tap is routed by the label text
 * of the tapped cell: it starts or awaits the shared downloads held in TaskManager, then opens the
 * literature list or the subcategory screen. Ads are fetched and shown once after OnCreate, and
 * another banner is picked on each restart; lastAdIndex ties the shown banner to what the banner
 * button sends to AdScreen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

using Com.Adobe.Mobile;

using AndroidHUD;

using Newtonsoft.Json;


using Template.Core.BusinessAccess;
using Template.Core.Data;

using Shared;




namespace air.com.taldevio.cytometry
{
   [Activity (Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    public class CategoryViewScreen : BaseActivity
    {
        /// <summary>
        /// Working copy of ParseModel.Categories plus the appended literature entry; each page's
        /// slice in OnCreate is taken from it by index.
        /// </summary>
        private List<FC_Category> categoryList;

        private ImageButton adBannerButton;

        /// <summary>
        /// System inflater used to build one viewpager_screen layout per page.
        /// </summary>
        private LayoutInflater inflater;
        /// <summary>
        /// Index into ParseModel.Ads of the banner now on screen; it stays -1 until ShowNextAd
        /// first succeeds.
        /// </summary>
        private int              lastAdIndex       = -1;
        /// <summary>
        /// Kept as one instance so successive ShowNextAd calls draw from the same sequence.
        /// </summary>
        private Random           numGenerator      = new Random();

        public CategoryViewScreen() : base ()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Assigned before base.OnCreate, so the value is already set when the base setup runs.
            screenName = Constants.HomeScreen;
            base.OnCreate(bundle);

            // The categories layout goes into mContentHost, the content area inherited from the
            // base activity, rather than replacing the whole content view.
            LayoutInflater.Inflate(Resource.Layout.categories, mContentHost);

            SupportActionBar.SetDisplayHomeAsUpEnabled(false);

            inflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);

            // Build the list of categories
            //
            categoryList = new List<FC_Category>(ParseModel.Categories);

            // This entry has only a Label, and OnCategoryItemClick recognises it by that exact
            // text, so both strings must stay equal. It is appended last, so it fills the final
            // grid cell.
            FC_Category literatureSubscriptions = new FC_Category();
            literatureSubscriptions.Label = "Literature Subscriptions";
            categoryList.Add(literatureSubscriptions);

            // load the shopping cart
            //
            ShoppingCart.LoadItemsFromCache();

            // Create ViewPager, pages, Adapter, Indicator
            //
            int numColumns = 3;
            // Cells per page are numColumns * numRows: 9 on a phone, 12 otherwise.
            int numRows = ParseModel.isPhone ? 3 : 4;

            // first create the pages
            //
            int count = 0;
            List<GridView> pages = new List<GridView>();

            for (; count < categoryList.Count; count++)
            {
                // A page starts only when count is a multiple of the page size; with 14 categories
                // on a phone, pages begin at 0 and 9, giving two grids.
                if (count % (numColumns * numRows) == 0)
                {
                    // Inflated with no parent and not attached, so each page view stands alone
                    // until the pager adapter places it.
                    var page = inflater.Inflate(Resource.Layout.viewpager_screen, null, false);
                    var grid = page.FindViewById<GridView>(Resource.Id.gridview);
                    grid.NumColumns = numColumns;
                    if (ParseModel.isPhone)
                    {
                        grid.SetPadding(ConvertDipToPixels(20), 0, ConvertDipToPixels(20), 0);
                        grid.SetVerticalSpacing(ConvertDipToPixels(0));
                    }
                    else
                    {
                        grid.SetVerticalSpacing(ConvertDipToPixels(0));
                        grid.SetPadding(ConvertDipToPixels(20), 0, ConvertDipToPixels(20), 0);
                    }

                    // All pages share one handler; the sender is the tapped grid, so args.Position
                    // is relative to that page's slice, not to categoryList.
                    grid.ItemClick += OnCategoryItemClick;
                    pages.Add(grid);

                    var iconAdapter = new CategoryIconAdapter(this.BaseContext);
                    // The slice length works out to the smaller of the remaining count and one
                    // page: with 14 categories and 9 per page, count 0 takes min(9, min(14, 9)) =
                    // 9 items and count 9 takes min(18, min(5, 9)) = 5.
                    iconAdapter.SetDataList(categoryList.GetRange(count, Math.Min(count + numRows * numColumns, Math.Min(categoryList.Count-count, numRows * numColumns))));

                    grid.Adapter = iconAdapter;
                }
            }

            // now create the view pager
            //
            mAdapter = new GridViewAdapter(SupportFragmentManager, pages);
            mAdapter.c = BaseContext;

            mPager = FindViewById<ViewPager>(Resource.Id.viewpager);
            mPager.Adapter = mAdapter;

            // create circle indicator
            //
            var indicator = FindViewById<CirclePageIndicator>(Resource.Id.indicator);
            mIndicator = indicator;
            // The indicator shows one dot per pager page; SetSnap(true) makes the dot jump to the
            // new page instead of following the scroll.
            indicator.SetViewPager(mPager);
            indicator.SetSnap(true); 

            // load and show any ads
            //
            adBannerButton = FindViewById<ImageButton>(Resource.Id.adBannerImageButton);
            adBannerButton.Click += delegate {
                // Sends the index of the banner currently shown; it stays -1, and nothing opens,
                // until an ad has been shown.
                if (lastAdIndex < 0)
                    return;
                var intent = new Intent();
                intent.SetClass(this, typeof(AdScreen));
                // The index travels as a string extra under the AdIndex key, not as an int.
                intent.PutExtra("AdIndex", lastAdIndex.ToString());
                StartActivity(intent);
            };

            // Not awaited: OnCreate returns at once, and the banner appears whenever the fetch and
            // download steps finish.
            LoadAndShowAds();
        }

        protected override void OnRestart()
        {
            base.OnRestart();

            // Picks another banner each time the activity comes back after being stopped; not
            // awaited, so the restart goes on while the image loads.
            ShowNextAd();
        }

        /// <summary>
        /// async void because it is an event handler; nothing waits for it, so the HUD dismissal
        /// and the screen change run after the awaited downloads resume.
        /// </summary>
        async protected void OnCategoryItemClick(Object gridView, AdapterView.ItemClickEventArgs args)
        {
            Intent newAppIntent = null;

            // Routing uses the displayed label text of the tapped cell, so the literal strings
            // below must match the labels exactly.
            var titleLabel = args.View.FindViewById<TextView>(Resource.Id.label).Text;

            if (titleLabel == "Instruments")
            {
                // A fetch starts only when nothing is cached and no earlier tap has started one;
                // the tasks are kept on TaskManager, so a later tap awaits the same download
                // instead of starting another.
                if (ParseModel.Instruments.Count == 0 && TaskManager.FetchInstrumentsAsync == null)
                {
                    if (ConnectivityController.IsNetworkAvailable)
                    {
                        // Progress HUD with a 60 second timeout; it is dismissed after the
                        // branches below.
                        AndHUD.Shared.Show(this, string.Empty, -1, MaskType.Clear, TimeSpan.FromSeconds(60));
                        TaskManager.FetchInstrumentsAsync = ParseModel.webService.FetchInstrumentsAsync();
                        TaskManager.DownloadAllInstrumentThumbsAsync = ParseModel.webService.DownloadAllInstrumentThumbsAsync();
                    }
                    else
                    {
                        // Offline with nothing cached: a one second toast and no navigation; no
                        // HUD was shown, so nothing needs dismissing.
                        AndHUD.Shared.ShowToast(this, "No internet connection", MaskType.Clear, TimeSpan.FromSeconds(1), true);
                        return;
                    }
                }

                // Awaited even when the data was already cached, so a fetch started earlier
                // finishes before continuing; a task that has completed returns at once.
                if (TaskManager.FetchInstrumentsAsync != null)
                {
                    await TaskManager.FetchInstrumentsAsync;
                }

                if (TaskManager.DownloadAllInstrumentThumbsAsync != null)
                {
                    await TaskManager.DownloadAllInstrumentThumbsAsync;
                }
            }
            else if (titleLabel == "Literature Subscriptions")
            {
                // Same start-once pattern as Instruments, using the literature tasks.
                if (ParseModel.Literature.Count == 0 && TaskManager.FetchLiteratureAsync == null)
                {
                    if (ConnectivityController.IsNetworkAvailable)
                    {
                        AndHUD.Shared.Show(this, string.Empty, -1, MaskType.Clear, TimeSpan.FromSeconds(60));
                        TaskManager.FetchLiteratureAsync = ParseModel.webService.FetchLiteratureAsync();
                        TaskManager.DownloadAllLiteratureThumbsAsync = ParseModel.webService.DownloadAllLiteratureThumbsAsync();
                    }
                    else
                    {
                        AndHUD.Shared.ShowToast(this, "No internet connection", MaskType.Clear, TimeSpan.FromSeconds(1), true);
                        return;
                    }
                }

                if (TaskManager.FetchLiteratureAsync != null) 
                {
                    await TaskManager.FetchLiteratureAsync;
                }

                if (TaskManager.DownloadAllLiteratureThumbsAsync != null) 
                {
                    await TaskManager.DownloadAllLiteratureThumbsAsync;
                }

                newAppIntent = new Intent(this, typeof(LiteratureListScreen));
                newAppIntent.PutExtra("ListType", "Literature");
            }
            else
            {
                // No fetch is started here; the tap only waits for a product category fetch
                // already stored on TaskManager, and goes straight on if there is none.
                if (TaskManager.FetchProductCategoriesAsync != null)
                {            
                    await TaskManager.FetchProductCategoriesAsync;
                }

                // always go to sub categories
                newAppIntent = new Intent(this, typeof(SubcategoryActivity2));
                // The key matches SubcategoryActivity2.TAG_CATEGORY. The category comes from the
                // adapter of the grid that was tapped, so the page-local position maps into the
                // right slice.
                newAppIntent.PutExtra("CategoryId", ((CategoryIconAdapter)((GridView)gridView).Adapter).GetCategoryFromPosition(args.Position).Id.ToString());
            }

            // Dismisses the progress HUD shown above; the Instruments branch has no screen to open,
            // so it leaves newAppIntent null and starts nothing.
            AndHUD.Shared.Dismiss();
            // If starting the activity throws, the message is written to the console and the user
            // stays on this screen.
            try
            {
                if (newAppIntent != null)
                    StartActivity(newAppIntent);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Fetch, image download and display run in this order; a null ads list skips all three, so
        /// no banner is shown.
        /// </summary>
        async Task LoadAndShowAds()
        {
            if (ParseModel.Ads != null)
            {
                // Only fetch if we don't already have the ads stored on disk
                // and if the phone is connected to the internet
                //
                if (ParseModel.Ads.Count == 0 && ConnectivityController.IsNetworkAvailable)
                {
                    await ParseModel.webService.FetchAdsAsync();
                }

                // Runs whether or not a fetch happened, so ads already stored on disk get their
                // banner images too.
                await ParseModel.webService.DownloadAllAdBannerImagesAsync();

                await ShowNextAd();
            }
        }

        /// <summary>
        /// Chooses a random ad other than the one shown and puts its banner image on the button.
        /// </summary>
        async Task ShowNextAd()
        {
            Bitmap iconBitmap = null;

            var numberOfValidAds = ParseModel.Ads.Count;
            if (numberOfValidAds >= 1)
            {
                // Generate a random list num 
                //
                int randomListNum = numGenerator.Next(ParseModel.Ads.Count);
                // Redraws until the index differs from the shown one; with 3 ads and lastAdIndex 1
                // it repeats until it gets 0 or 2. With a single ad the loop is skipped and index
                // 0 is reused, which keeps it from spinning forever.
                while (randomListNum == lastAdIndex && numberOfValidAds > 1)
                {
                    randomListNum = numGenerator.Next(ParseModel.Ads.Count);
                }
                ReadOnlyParseFile bannerImageFile;
                // Tablets pick retina or standard art by screen density; phones get the smartphone
                // image.
                if (!ParseModel.isPhone)
                {
                    if (ParseModel.density == Constants.HIGH_DENSITY)
                    {
                        bannerImageFile = ParseModel.Ads[randomListNum].BannerImageTabletRetina;
                    }
                    else
                    {
                        bannerImageFile = ParseModel.Ads[randomListNum].BannerImageTabletStandard;
                    }
                }
                else
                {
                    bannerImageFile = ParseModel.Ads[randomListNum].BannerImageSmartphone;
                }

                // Check if we have the data for the image cached.  If we do we will use that
                // If not we need to download the data from the server.
                // 
                var iconData = await ParseModel.webService.FetchImageBytesAsync(bannerImageFile);
                // A null result leaves the previous banner, and its index, on screen.
                if (iconData != null)
                {
                    iconBitmap = BitmapFactory.DecodeByteArray(iconData, 0, iconData.Length);

                    adBannerButton.SetImageBitmap(iconBitmap);
                    // lastAdIndex changes only after the bitmap is set, so the banner button sends
                    // the index of the ad actually visible.
                    lastAdIndex = randomListNum;
                }

                iconData = null;
                bannerImageFile = null;
                iconBitmap = null;
            }
        } 

        /// <summary>
        /// Converts dp to pixels, adding 0.5 before truncation to round to the nearest pixel; 20 dp
        /// at density 2.625 gives 52.5 + 0.5 = 53.
        /// </summary>
        private int ConvertDipToPixels(float dips)
        {
            return (int)(dips * BaseContext.Resources.DisplayMetrics.Density + 0.5f);
        }


    }
}
