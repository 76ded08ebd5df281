/*
 * Runs an Android background sync that pulls a fixed sequence of data sets through one web service
 * into static model collections, and downloads their images. Each run first creates or reuses the
 * service stored on the model, and sets phone or tablet and density flags from the display
 * metrics. It then awaits each fetch in turn and logs the resulting counts. An instance flag makes
 * a new call return at once while an earlier run on the same instance is still going.
 */
using System;

using System.Net.Http;


using Android.App;
using Android.Content;
using Android.Accounts;
using Android.Net;
using Android.OS;

using Template.Core.Data;


using Template.Core.BusinessAccess;
using System.Reflection;

using Template.Core.DataAccess;

using log4net;

namespace air.com.taldevio.cytometry
{
    public class SyncAdapter : AbstractThreadedSyncAdapter
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        ContentResolver _contentResolver;

        /// <summary>
        /// Set at the start of a run and cleared after the try/catch, so it is also cleared after a
        /// caught failure.
        /// </summary>
        private bool isSyncing;

        /// <summary>
        /// Assigned only by InitializeParse, so it is null until that has run.
        /// </summary>
        private ParseDataWebService service;

        private Context context;

        
        public SyncAdapter(Context context, bool autoInitialize) : base(context, autoInitialize)
        {

            this.context = context;
            _contentResolver = context.ContentResolver;
        }

        public SyncAdapter(Context context, bool autoInitialize, bool allowParallelSyncs) : base(context, autoInitialize, allowParallelSyncs)
        {

            this.context = context;
            _contentResolver = context.ContentResolver;
        }

        /// <summary>
        /// Because the method is async void, it returns to the caller at the first await that does
        /// not finish synchronously, and the remaining steps run later. syncResult is never
        /// updated.
        /// </summary>
        public override async void OnPerformSync(Account account, Bundle extras, string authority, ContentProviderClient provider, SyncResult syncResult)
        {
            Console.WriteLine("OnPerformSync");
            if (isSyncing)
            {
                return;
            }

            isSyncing = true;
            // Called before the try so that the Report call in the catch block runs after metrics
            // setup.
            Shared.Metrics.Init(this.context);

            // SYNC TASKS
            try
            {
                // Must come before the first fetch because it assigns the service field.
                InitializeParse();

                // 1 Ads
                await service.FetchAdsAsync();
                Console.WriteLine("fetchAll: {0} Ads", ParseModel.Ads.Count);
                // 2 Categories
                await service.FetchCategoriesAsync();
                         
                Console.WriteLine("fetchAll: {0} Categories", ParseModel.Categories.Count);
                // Starts only after the category fetch has completed.
                await service.DownloadAllCategoryImagesAsync();
                

                // 3 ProductCategories
                await service.FetchProductCategoriesAsync();
                
                Console.WriteLine("fetchAll: {0} ProductCategories", ParseModel.ProductCategories.Count);
               

                // 4 Products
                await service.FetchProductsAsync();
                
                // 5 Fetch Components and Literature

                // Components
                await service.FetchComponentsAsync();
                
                Console.WriteLine("fetchAll: {0} Components", ParseModel.Components.Count);
                // Literature
                TaskManager.FetchLiteratureAsync = service.FetchLiteratureAsync();
                await TaskManager.FetchLiteratureAsync;
                Console.WriteLine("fetchAll: {0} Literature", ParseModel.Literature.Count);
                await service.DownloadAllLiteratureThumbsAsync();
               

                // 7 Protocols
                await service.FetchProtocolsAsync();
               
                Console.WriteLine("fetchAll: {0} Protocols", ParseModel.Protocols.Count);
                // 8 ProtocolIcons
                await service.FetchProtocolIconsAsync();
               
                Console.WriteLine("fetchAll: {0} ProtocolIcons", ParseModel.ProtocolIcons.Count);

                await service.DownloadAllProtocolIconsAsync();
                
                // 10 PredictiveImages
                await service.FetchPredictiveImagesAsync();
                
                Console.WriteLine("fetchAll: {0} PredictiveImages", ParseModel.PredictiveImages.Count);
                // 11 Product Images
                await service.FetchProductImagesAsync();

              

                Console.WriteLine("fetchAll: {0} ProductImages", ParseModel.ProductImages.Count);
            }
            catch (Exception e)
            {
                // An exception from any step skips all later steps. It is reported as a warning
                // and not rethrown.
                Shared.Metrics.Report(e, Shared.Metrics.Severity.Warning);
            }

            isSyncing = false;
        }

        private void InitializeParse()
        {

            // Create Parse WebService if not already done
            if (ParseModel.webService == null)
            {
                // Built only on the first run in the process. Storing it on ParseModel lets later
                // runs reuse the same cache and HttpClient.
                service = new ParseDataWebService
                {
                    Cache = CacheFactory.Create(),
                    HttpClient = new HttpClient()
                };
                // The proxy receives the service, but this method does not keep a reference to the
                // proxy.
                new ParseProxy { Service = service };
                ParseModel.webService = service;

            }
            else
            {
                service = ParseModel.webService;
            }

            

            // Get our screen width
            var displayMetrics = context.Resources.DisplayMetrics;
            int screenWidth = displayMetrics.WidthPixels;
            int screenHeight = displayMetrics.HeightPixels;
            float scale = displayMetrics.Density;

            // Convert pixels to dp
            float dpWidth = screenWidth / scale;
            // A dp value is pixels divided by density; for example, 1080 px at density 3.0 gives
            // 360 dp.
            float dpHeight = screenHeight / scale;

            // Use the smaller of the two dimensions to 
            // identify whether this device is a 
            // phone or a tablet.
            float minDimension = Math.Min(screenWidth, screenHeight);

            // The smaller dp side decides the case. For example, a 1080x1920 px screen at density
            // 3.0 has a 360 dp short side, so it counts as a phone with HIGH_DENSITY.
            if (Math.Min(dpWidth, dpHeight) <= 600)
            {
                // Phone
                // using width for phone orientation independence

                ParseModel.isPhone = true;
                ParseModel.density = Constants.HIGH_DENSITY;
            }
            else
            {
                // The tablet branch compares raw pixels, not dp. At 800 dp, a 1200 px short side
                // at density 1.5 gets STANDARD_DENSITY, while a 1600 px short side at density 2.0
                // gets HIGH_DENSITY.
                if (minDimension > 600 && minDimension <= 1200)
                {
                    // Device is 7" tablet
                    ParseModel.isPhone = false;
                    ParseModel.density = Constants.STANDARD_DENSITY;
                }
                else
                {
                    // Device is 10" tablet
                    ParseModel.isPhone = false;
                    ParseModel.density = Constants.HIGH_DENSITY;
                }
            }
        }




    }
}
