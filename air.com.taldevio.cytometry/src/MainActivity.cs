/*
 * Launcher activity that sets up crash reporting, metrics, connectivity and the shared data layer,
 * then immediately starts the category screen. When launched from a notification whose View extra
 * is "ProtocolView", it also opens the product category screen for that protocol. InitializeParse
 * wires one DataCache and one HttpClient into a web service and a file service and records phone
 * or tablet and image density on ParseModel. It then fills the cache from bundled files under the
 * Caches asset folder. Each resume registers a sync account and turns on automatic sync for the
 * provider authority.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.IO;

using AndroidHUD;
using Xamarin;
using Template.Core.DataAccess;
using Shared;
using log4net;
using System.Net.Http;
using Com.Crashlytics.Android;
using IO.Fabric.Sdk.Android;
using Android.Graphics;
using Template.Core.Data;
using System.Collections.Generic;
using System.Linq;
using Parse;
using Android.Accounts;
using air.com.taldevio.cytometry.extensions;

namespace air.com.taldevio.cytometry
{
	[Activity (
		Label = "Flow Cytometry", 
		MainLauncher = true, 
		Theme = "@style/MyTheme",
		ScreenOrientation = ScreenOrientation.SensorPortrait,
        NoHistory=true
		)]
	public class MainActivity : Activity
	{
		private static readonly ILog log = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);

		/// <summary>
		/// Gets or sets the data cache.
		/// </summary>
		/// <value>The data cache.</value>
		DataCache cache = CacheFactory.Create ();

		/// <summary>
		/// The client proxy.
		/// </summary>
		ParseProxy proxy;

		/// <summary>
		/// Gets or sets the Web data service.
		/// </summary>
		/// <value>The data service.</value>
		ParseDataWebService webService;

		/// <summary>
		/// Gets or sets the file data service.
		/// </summary>
		/// <value>The data service.</value>
		FilesystemDataService fileService;

		/// <summary>
		/// The http client.
		/// </summary>
		HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Content authority passed to ContentResolver when enabling sync for the account in
        /// OnResume.
        /// </summary>
        static readonly string AUTHORITY = "air.com.taldevio.cytometry.provider";
        static readonly string ACCOUNT_TYPE = "com.taldevio.cytometry";
        static readonly string ACCOUNT = String.Format(@" Fetch Account", Template.Core.Data.Constants.AppName);
        /// <summary>
        /// Replaced on every resume by CreateSyncAccount.
        /// </summary>
        Account backgroundServiceAccount;

		/// <summary>
		/// Called when the activity is first created.
		/// </summary>
		/// <param name="bundle">Bundle.</param>
		protected override void OnCreate (Bundle bundle)
		{
			Fabric.With (this, new Crashlytics ());
			Insights.Initialize("YOUR_INSIGHTS_API_KEY", this, false);
            
			base.OnCreate (bundle);

            Metrics.Init (this.BaseContext);

            DotColor.Initialize ();

            ConnectivityController.context = this.BaseContext;

			// Sets up ParseModel's static services and the cache before any other screen is
			// started.
			this.InitializeParse();

			// The category screen is always started. NoHistory drops this activity from the back
			// stack once the user leaves it.
			Intent categoryViewIntent = new Intent();
			categoryViewIntent.SetClass(this, typeof(CategoryViewScreen));
			StartActivity(categoryViewIntent);

            //if the activity was launched by clicking on the notiifcation then the View string extra will be present
            //launch the additional category product/promo that was attached to the notification
            if (this.Intent.GetStringExtra("View") != null) {
                // Only the "ProtocolView" value is acted on here. OnNewIntent, by contrast, treats
                // any non-null View extra as a protocol request.
                if (string.Equals(this.Intent.GetStringExtra("View"), "ProtocolView")){
                    Intent protocolIntent = new Intent(this.BaseContext, typeof(ProductCategoryActivity));
                    protocolIntent.PutExtra("View", "ProtocolView");
                    protocolIntent.PutExtra("ProductCategoryId", this.Intent.GetStringExtra("ProductCategoryId"));
                    protocolIntent.PutExtra("ProtocolId", this.Intent.GetStringExtra("ProtocolId"));
                    StartActivity(protocolIntent);
                }
            }
		}

        protected override void OnResume()
        {
            base.OnResume();

            // Runs on every resume. A second AddAccountExplicitly for an existing account just
            // returns false, and an Account object is returned either way.
            backgroundServiceAccount = this.CreateSyncAccount(this);

            // A syncable value of 1 marks the account as syncable for AUTHORITY.
            // SetSyncAutomatically then lets the system run syncs without an explicit request.
            ContentResolver.SetIsSyncable(backgroundServiceAccount, AUTHORITY, 1);
            ContentResolver.SetSyncAutomatically(backgroundServiceAccount, AUTHORITY, true);
        }

        /**
         * Create a new dummy account for the sync adapter
         *
         * @param context The application context
         */
        private Account CreateSyncAccount(Context context) {
            // Create the account type and default account
            Account newAccount = new Account(ACCOUNT, ACCOUNT_TYPE);
            // Get an instance of the Android account manager
            AccountManager accountManager = (AccountManager) context.GetSystemService(Context.AccountService);
            // These account counts and types are written to the log only and do not affect the
            // result.
            log.DebugFormat ("Accounts {0}", accountManager.GetAccountsByType(ACCOUNT_TYPE).Length);
            foreach (var eAcc in accountManager.GetAccounts ()) {
                log.Debug (eAcc.Type);
            }

            /*
             * Add the account and account type, no password or user data
             */
            if (accountManager.AddAccountExplicitly(newAccount, null, null)) {
                Console.WriteLine ("\tAdded account successfully");

            } else {
                /*
                 * The account exists or some other error occurred.
                 */
                Console.WriteLine ("\tProblem adding account");
            }

            log.DebugFormat("Account count: {0}", accountManager.GetAccounts().Length);

            return newAccount;
        }

        /// <summary>
        /// Reads a whole asset from the Caches folder into one byte array in 32 KB chunks until
        /// Read returns 0. A 70 KB file, for example, reads 32 KB, 32 KB, 6 KB, then 0.
        /// </summary>
        public byte[] AndroidAssetOpen (String filepath)
        {
            int BUFFER = 32 * 1024;

            using (var memoryStream = new MemoryStream ()) {
                // The "Caches/" prefix makes filepath relative to the folder that InitializeParse
                // lists with Assets.List.
                using var contentsStream = Assets.Open(@"Caches/" + filepath);
                byte[] contentsBytes = new byte[BUFFER];
                int readBytes = 0;
                while ((readBytes = contentsStream.Read(contentsBytes, 0, contentsBytes.Length)) > 0) {
                    memoryStream.Write(contentsBytes, 0, readBytes);
                }

                return memoryStream.ToArray ();
            }
        }

        /// <summary>
        /// Returns the whole asset as one string. StreamReader uses its default UTF-8 decoding with
        /// byte-order-mark detection.
        /// </summary>
        public String AndroidAssetReadText(String filepath) {
            using (var i = Assets.Open (@"Caches/" + filepath)) {
                var reader = new StreamReader(i);
                String retValue = reader.ReadToEnd ();
                reader.Close ();
                return retValue;
            }
        }

		/// <summary>
		/// Initializes the parse.
		/// </summary>
		void InitializeParse ()
		{
            ParseModel.Flush ();

            // The web service and the file service share this.cache. Only the web service gets the
            // HttpClient.
            webService = new ParseDataWebService ();
            webService.Cache = this.cache;
            webService.HttpClient = this.httpClient;

            fileService = new FilesystemDataService ();
            fileService.Cache = this.cache;

            // The proxy is given the web service only.
            proxy = new ParseProxy ();
            proxy.Service = this.webService;

            Display display = WindowManager.DefaultDisplay;
            DisplayMetrics displayMetrics = new DisplayMetrics ();
            display.GetMetrics (displayMetrics);

            int width = displayMetrics.WidthPixels;
            int height = displayMetrics.HeightPixels;
            float density = displayMetrics.Density;           

            // Dividing pixels by density gives dp. For example, 1080x1920 at density 3.0 is
            // 360x640 dp; the smaller side, 360, is 600 or less, so the device counts as a phone
            // with HIGH_DENSITY.
            float dpHeight = height / density;
            float dpWidth = width / density;
            float smallestWidth = Math.Min (width, height);
            float smallestWidthinDP = Math.Min (dpHeight, dpWidth);

            if (smallestWidthinDP <= 600) {//phone
                ParseModel.isPhone = true;
                ParseModel.density = Constants.HIGH_DENSITY;
            } else {
                ParseModel.isPhone = false;

                // smallestWidth is in pixels, not dp. For example, 1200x1920 at density 1.33 is a
                // tablet, and its 1200-pixel side falls in (600, 1200], giving STANDARD_DENSITY.
                // 2560x1600 at density 2 has a 1600-pixel side, giving HIGH_DENSITY.
                if (smallestWidth > 600 && smallestWidth <= 1200) {//specifically Nexus 7
                    ParseModel.density = Constants.STANDARD_DENSITY;
                } else {//Nexus 10
                    ParseModel.density = Constants.HIGH_DENSITY;
                }
            }

            // These statics make the services and device flags global. ProductViewFragment reads
            // isPhone, density and webService from them.
            ParseModel.webService = this.webService;
            ParseModel.fileService = this.fileService;
            ParseModel.proxy = this.proxy;

            var availableAssets = Assets.List (@"Caches").ToList ();
            // Files are sorted by substring, not by extension. A name containing both ".png" and
            // ".json" lands in both lists.
            var imagesToPopulate = availableAssets.Where (x => x.Contains (".png")).ToList ();
            var jpegImagesToPopulate = availableAssets.Where (x => x.Contains (".jpg")).ToList ();
            var filesToPopulate = availableAssets.Where (x => x.Contains (".json")).ToList ();

            // The asset readers are attached to the cache before PopulateCache is called with the
            // lists of asset names.
            this.cache.AndroidAssetRead = new DataCache.AndroidAssetReadDelegate (AndroidAssetOpen);
            this.cache.AndroidAssetReadText = new DataCache.AndroidAssetReadTextDelegate (AndroidAssetReadText);
            this.fileService.PopulateCache (imagesToPopulate, jpegImagesToPopulate, filesToPopulate);
		}


        /// AndroidAppManager will call this when a push notification is clicked when the app is already open.
        protected override void OnNewIntent(Intent intent) {
            // Any non-null View extra is handled as a protocol request. When offline, a one-second
            // toast is shown and no screen is opened.
            base.OnNewIntent(intent);
            if (intent.GetStringExtra("View") != null) {
                if (!air.com.taldevio.cytometry.extensions.ActivityExtensions.IsOnline (this)) {
                    AndHUD.Shared.ShowToast (this, "No internet connection", AndroidHUD.MaskType.Clear, TimeSpan.FromSeconds (1));
                } else {
                    Intent protocolIntent = new Intent(this.BaseContext, typeof(ProductCategoryActivity));
                    protocolIntent.PutExtra("View", "ProtocolView");
                    protocolIntent.PutExtra("ProductCategoryId", intent.GetStringExtra("ProductCategoryId"));
                    protocolIntent.PutExtra("ProtocolId", intent.GetStringExtra("ProtocolId"));
                    StartActivity(protocolIntent);
                }
            }
        }
	}

    /// <summary>
    /// Plain holder of two public string fields, push_hash and alert, with no behavior.
    /// </summary>
    public class PushObject
    {
        public string push_hash;
        public string alert;
    }
}
