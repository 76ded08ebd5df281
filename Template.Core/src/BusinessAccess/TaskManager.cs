/*
 * Holds static Task slots, one per sync step, so one part of the app can store a started task and
 * other parts can await or inspect it. Nothing here starts a task, and each field stays null until
 * some code assigns it.
 */
using System.Threading.Tasks;

namespace Template.Core.BusinessAccess
{
    /// <summary>
    /// A central place to keep track of synchronization tasks.
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// Most steps come in fetch-then-download pairs, where the download task fetches the images
        /// for the records loaded by its fetch task.
        /// </summary>
        public static Task FetchAdsAsync;
        public static Task DownloadAllAdBannerImagesAsync;

        public static Task FetchCategoriesAsync;
        public static Task DownloadAllCategoryImagesAsync;

        public static Task FetchProductCategoriesAsync;
        public static Task FetchProductsAsync;

        public static Task FetchComponentsAsync;

        public static Task FetchProtocolsAsync;
        public static Task FetchProtocolIconsAsync;

        public static Task FetchPredictiveImagesAsync;
        public static Task FetchProductImagesAsync;
        public static Task DownloadAllProtocolIconsAsync;

        public static Task FetchLiteratureAsync;
        public static Task DownloadAllLiteratureThumbsAsync;

        public static Task FetchInstrumentsAsync;
        public static Task DownloadAllInstrumentThumbsAsync;

        public static Task FetchMaterialsAsync;
    }
}
