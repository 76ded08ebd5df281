using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using Parse;
using Template.Core.BusinessAccess;
using Template.Core.Data;

namespace Template.Core.DataAccess
{
	/// <summary>
	/// Parse data web service.
	/// </summary>
	public class ParseDataWebService : IDataService
	{
		static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);

		/// <summary>
		/// Cache and HttpClient are set from outside. The fetch and download paths assume both are
		/// non-null.
		/// </summary>
		public DataCache Cache { get; set; }
		public HttpClient HttpClient { get; set; }

		private DateTime localLastUpdated;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParseDataWebService"/> class.
		/// </summary>
		public ParseDataWebService () {}

		/// <summary>
		/// Fetches the ads, rendering records to the local cache.
		/// </summary>
		/// <returns>The ads async.</returns>
		public async Task FetchAdsAsync()
		{
			IList<ParseObject> records = await GetCollectionAsync ("FC_Ad");

			if (records != null) {
				IList<FC_Ad> ads = DataServiceHelper.ToAds(records);
				// Cached ads are written in Index order, so readers of the FC_Ad JSON get them
				// already sorted.
				var sorted = from a in ads
							orderby a.Index
							select a;
				var ta = sorted.ToList ();
				writeJsonToCache (ta, "FC_Ad");
				ParseModel.Ads = ta;
			}
		}


		/// <summary>
		/// Fetches the categories, rendering records to the local cache.
		/// </summary>
		/// <returns>The categories async.</returns>
		public async Task FetchCategoriesAsync()
		{
			IList<ParseObject> records = await GetCollectionAsync ("FC_Category");

			if (records != null) {
				IList<FC_Category> items = DataServiceHelper.ToCategories(records);
				// Categories are cached in Id order.
				var sorted = from c in items
							orderby c.Id
							select c;
				var tc = sorted.ToList ();
				writeJsonToCache (tc, "FC_Category");
				ParseModel.Categories = tc;
			}
		}

		public async Task FetchComponentsAsync()
		{
			// query dependencies
			if (TaskManager.FetchProductCategoriesAsync != null)
				await TaskManager.FetchProductCategoriesAsync;
			if (TaskManager.FetchProductsAsync != null)
				await TaskManager.FetchProductsAsync;

			IList<ParseObject> records = await GetCollectionAsync ("FC_Component");

			if (records != null) {
				IList<FC_Component> items = DataServiceHelper.ToComponents(records);
				writeJsonToCache (items, "FC_Component");
				ParseModel.Components = items;
			}
		}
		public async Task FetchInstrumentsAsync()
		{
			IList<ParseObject> records = await GetCollectionAsync ("FC_Instrument");

			if (records != null) {
				IList<FC_Instrument> items = DataServiceHelper.ToInstruments(records);
				var sorted = from c in items
							orderby c.Index
							select c;
				var ti = sorted.ToList ();
				writeJsonToCache (ti, "FC_Instrument");

				// DownloadAllInstrumentThumbsAsync reads this list. It holds nothing until this
				// fetch has succeeded at least once.
				ParseModel.Instruments = ti;
			}
		}

		/// <summary>
		/// Fetches the literature, rendering records to the local cache.
		/// </summary>
		/// <returns>The literature async.</returns>
		public async Task FetchLiteratureAsync()
		{
			IList<ParseObject> records = await GetCollectionAsync ("FC_Literature");

			if (records != null) {
				IList<FC_Literature> items = DataServiceHelper.ToLiterature (records);
				writeJsonToCache (items, "FC_Literature");
				ParseModel.Literature = items;
			}
		}


		public async Task FetchMaterialsAsync()
		{
			IList<ParseObject> records = await GetCollectionAsync ("FC_Material");

			if (records != null) {
				IList<FC_Material> items = DataServiceHelper.ToMaterials (records);
				writeJsonToCache (items, "FC_Material");
				ParseModel.Materials = items;
			}
		}

		public async Task FetchProductCategoriesAsync()
		{
			IList<ParseObject> records = await GetCollectionAsync ("FC_ProductCategory");

			if (records != null) {
				IList<FC_ProductCategory> items = DataServiceHelper.ToProductCategories(records);
				// Product categories are cached in CommonName order. Collections that are not
				// sorted keep the order Parse returned.
				var sorted = from pc in items
							orderby pc.CommonName
							select pc;
				var tpc = sorted.ToList ();
				writeJsonToCache (tpc, "FC_ProductCategory");
				ParseModel.ProductCategories = tpc;
			}
		}


		/// <summary>
		/// Fetchs the protocols async.
		/// </summary>
		/// <returns>The protocols async.</returns>
		public async Task FetchProtocolsAsync()
		{
			IList<ParseObject> records = await GetCollectionAsync ("FC_Protocol");

			if (records != null) {
				IList<FC_Protocol> items = DataServiceHelper.ToProtocols(records);
				writeJsonToCache (items, "FC_Protocol");
				ParseModel.Protocols = items;
			}
		}


		/// <summary>
		/// Fetches the products.
		/// </summary>
		/// <returns>The products.</returns>
		public async Task FetchProductsAsync()
		{
			// query dependencies
			if (TaskManager.FetchProductCategoriesAsync != null)
				await TaskManager.FetchProductCategoriesAsync;

			IList<ParseObject> records = await GetCollectionAsync ("FC_Product");

			if (records != null) {
				IList<FC_Product> items = DataServiceHelper.ToProducts (records);
				writeJsonToCache (items, "FC_Product");
				ParseModel.Products = items;
			}
		}


		/// <summary>
		/// Fetches the product images async.
		/// </summary>
		/// <returns>The product images async.</returns>
		public async Task FetchProductImagesAsync()
		{
			// query dependencies
			if (TaskManager.FetchProductCategoriesAsync != null)
				await TaskManager.FetchProductCategoriesAsync;
			if (TaskManager.FetchProductsAsync != null)
				await TaskManager.FetchProductsAsync;
			if (TaskManager.FetchComponentsAsync != null)
				await TaskManager.FetchComponentsAsync;

			IList<ParseObject> records = await GetCollectionAsync ("FC_ProductImage");

			if (records != null) {
				IList<FC_ProductImage> items = DataServiceHelper.ToProductImages(records);
				writeJsonToCache (items, "FC_ProductImage");
				ParseModel.ProductImages = items;
			}
		}


		/// <summary>
		/// Fetches the predictive images async.
		/// </summary>
		/// <returns>The predictive images async.</returns>
		public async Task FetchPredictiveImagesAsync()
		{
			// query dependencies
			if (TaskManager.FetchProductCategoriesAsync != null)
				await TaskManager.FetchProductCategoriesAsync;
			if (TaskManager.FetchProductsAsync != null)
				await TaskManager.FetchProductsAsync;
			if (TaskManager.FetchComponentsAsync != null)
				await TaskManager.FetchComponentsAsync;

			IList<ParseObject> records = await GetCollectionAsync ("FC_PredictiveImage");

			if (records != null) {
				IList<FC_PredictiveImage> items = DataServiceHelper.ToPredictiveImages(records);
				writeJsonToCache (items, "FC_PredictiveImage");
				ParseModel.PredictiveImages = items;
			}
		}


		/// <summary>
		/// Fetches the protocol icons async.
		/// </summary>
		/// <returns>The protocol icons async.</returns>
		public async Task FetchProtocolIconsAsync()
		{			
			// query dependencies
			if (TaskManager.FetchProtocolsAsync != null)
				await TaskManager.FetchProtocolsAsync;

			IList<ParseObject> records = await GetCollectionAsync ("FC_ProtocolIcon");

			if (records != null) {
				IList<FC_ProtocolIcon> items = DataServiceHelper.ToProtocolIcons(records);
				writeJsonToCache (items, "FC_ProtocolIcon");
				ParseModel.ProtocolIcons = items;
			}
		}


		/// <summary>Determines whether it is time to update the local cache from Parse. 
        ///  Determined by comparing previously written JSON on localCache against online values</summary>
		/// <returns><c>true</c>, if stale async was ised, <c>false</c> otherwise.</returns>
		public async Task<bool> IsOutdatedSync()
		{
			var isOutdated = false;

			log.Debug ("IsStaleAsync: awaiting...");
			var record = await this.LastUpdatedAsync ();
			if (record == null)
				return true;
			DateTime localTimestamp = this.LocalLastUpdated;
			// UpdatedAt is nullable, so a record with no UpdatedAt compares false here. With no
			// cached timestamp, the local value is DateTime.MinValue, so any remote time counts as
			// newer and the method returns true.
			isOutdated = record.UpdatedAt > localTimestamp;

			// always update if no cached timestamp
			bool noLocalData = (LocalLastUpdated == DateTime.MinValue);
			if (noLocalData) 
			{
				log.Info ("LastUpdatedAsync: no results on disk; writing fetched record");
				UpdateTimestamp (record);
			}

			// check to see if remote copy of data is newer
			if (isOutdated) {
				log.Info ("LastUpdatedAsync: online record is newer; writing to disk");
				UpdateTimestamp (record);
			}

			log.DebugFormat ("\tlastUpdated: isOutdated? {2} (remote={0}, local={1})", record, localTimestamp, isOutdated);

			return isOutdated;
		}


		/// <summary>
		/// Lasts the updated async.
		/// </summary>
		/// <returns>The updated async.</returns>
		public async Task<ParseObject> LastUpdatedAsync()
		{
			var query = new ParseQuery<ParseObject>("FC_LastUpdated");

			var results = await query.FindAsync();
			var records = results.ToList();

			// The newest record by UpdatedAt, or null when the FC_LastUpdated class has no records.
			ParseObject record = records.OrderBy (r => r.UpdatedAt).LastOrDefault ();

			return record;
		}


		public void UpdateTimestamp (ParseObject record)
		{
			var o = ParseHelper.ToObject<FC_LastUpdated> (record);
			o.Time = record.UpdatedAt.Value;
			writeJsonToCache (o, "FC_LastUpdated");
			localLastUpdated = o.Time;
		}


		public DateTime LocalLastUpdated {
			get {

				// default(DateTime) equals DateTime.MinValue, which is also the "nothing on disk"
				// result. So an empty cache is read from disk again on every get until a file
				// appears.
				if (localLastUpdated != default(DateTime))
					return localLastUpdated;

				log.Info ("LocalLastUpdated: no value in memory; reading JSON from disk");

				var json = Cache.ReadJsonFromCache ("FC_LastUpdated");
				DateTime d = (json == null)
					? DateTime.MinValue
					: JsonConvert.DeserializeObject<FC_LastUpdated> (json).Time;
				localLastUpdated = d;
				log.DebugFormat ("\tstored and returning: {0}", d);
				return d;
			}
		}


		/// <summary>
		/// Downloads the category images async.
		/// </summary>
		/// <returns>The category images async.</returns>
		public async Task DownloadAllCategoryImagesAsync ()
		{			
			IList<FC_Category> categories = ParseModel.Categories;
			// Downloads run one after another, and each awaits the one before.
			// ConfigureAwait(false) lets the rest of the loop continue off the calling context.
			foreach (var category in categories) {
				// Entries without a thumbnail are skipped, so only records that have one are
				// fetched.
				if (category.ThumbnailFile == null)
					continue;
				await FetchImageBytesAsync (category.ThumbnailFile).ConfigureAwait(false);
			}
		}


		/// <summary>
		/// Downloads the instrument thumbs async.
		/// </summary>
		/// <returns>The instrument thumbs async.</returns>
		public async Task DownloadAllInstrumentThumbsAsync ()
		{			
			// query dependencies
			if (TaskManager.FetchInstrumentsAsync != null)
				await TaskManager.FetchInstrumentsAsync;

			IList<FC_Instrument> items = ParseModel.Instruments;
			foreach (var i in items) {
				if (i.ThumbnailFile == null)
					continue;
				await FetchImageBytesAsync (i.ThumbnailFile).ConfigureAwait(false);
			}
		}


		/// <summary>
		/// Downloads the literature thumbs async.
		/// </summary>
		/// <returns>The literature thumbs async.</returns>
		public async Task DownloadAllLiteratureThumbsAsync ()
		{			
			// query dependencies
			if (TaskManager.FetchLiteratureAsync != null)
				await TaskManager.FetchLiteratureAsync;

			var items = ParseModel.Literature;
			foreach (var i in items) {
				if (i.ThumbnailFile == null)
					continue;
				await FetchImageBytesAsync (i.ThumbnailFile).ConfigureAwait(false);
			}
		}


		/// <summary>
		/// Downloads the protocol icons async.
		/// </summary>
		/// <returns>The protocol icons async.</returns>
		public async Task DownloadAllProtocolIconsAsync ()
		{			
			IList<FC_ProtocolIcon> items = ParseModel.ProtocolIcons;
			foreach (var i in items) {
				if (i.IconFile == null)
					continue;
				await FetchImageBytesAsync (i.IconFile).ConfigureAwait(false);
			}
		}


		/// <summary>
		/// Downloads the ad banner images async.
		/// </summary>
		/// <returns>The ad banner images async.</returns>
		public async Task DownloadAllAdBannerImagesAsync ()
		{			
			var items = ParseModel.Ads;
			foreach (var i in items) {
				if (i.ParseImageFile == null)
					continue;
				await FetchImageBytesAsync (i.ParseImageFile).ConfigureAwait(false);
			}
		}


		/// <summary>
		/// Fetches the image bytes async.
		/// </summary>
		/// <returns>The image bytes async.</returns>
		/// <param name="pf">Pf.</param>
		public async Task<byte[]> FetchImageBytesAsync (ReadOnlyParseFile pf)
		{
			byte[] data;

			// if we already have this image in memory (a file read that missed stores null)
			if (Cache.ImageData.ContainsKey (pf.Name) && Cache.ImageData [pf.Name] != null) {
				data = Cache.ImageData [pf.Name];

				// otherwise download and cache it
			} else {
				// A failed download returns null and stores nothing. A later call for the same
				// name tries the network again.
				data = await downloadAndCacheFileAsync (pf);
			}
			return data;
		}


		/// <summary>
		/// Clears the image cache.
		/// </summary>
		public void ClearImageCache ()
		{
			// Clearing is skipped when no Cache has been assigned.
			if (Cache != null)
				Cache.ClearImageData ();
		}


		async Task<byte[]> downloadAndCacheFileAsync (ReadOnlyParseFile pf)
		{
			byte[] result;
			try {
				log.DebugFormat ("downloadAndCacheFileAsync: {0}", pf.Url);
				byte[] data = await HttpClient.GetByteArrayAsync (pf.Url);
				// Integer division, so the size is rounded down: 2500 bytes logs as 2 kB.
				log.DebugFormat ("downloadAndCacheFileAsync: saved {0} ({1} kB)", pf.Name, data.Length / 1000);
				writeRawToCache (data, pf.Name);
				result = data;
			} catch (Exception x) {
				log.ErrorFormat ("downloadAndCacheFileAsync: {0}", x);
				result = null;
			}
			return result;
		}


		/// <summary>
		/// Gets the collection and returns all records.
		/// </summary>
		/// <returns>The collection async.</returns>
		/// <param name="className">Class name.</param>

		async Task<IList<ParseObject>> GetCollectionAsync (string className) 
		{
			IList<ParseObject> result;
			// At most 1000 records are returned per class. Anything beyond that never reaches the
			// cache.
			var query = ParseObject.GetQuery (className).Limit (1000);
			try {
				var results = await query.FindAsync ();
				// A null result goes on to Count(), which throws ArgumentNullException. The catch
				// below then returns null.
				if (results == null)
					log.ErrorFormat ("getCollectionAsync: null result from Parse query; this should not happen!");

				int n = results.Count ();
				if (n > 0)
					log.DebugFormat ("getCollectionAsync: {0} {1} items", n, className);
				else
					log.WarnFormat ("getCollectionAsync: {0} {1} items", n, className);
				// An empty query still returns an empty list, not null. Callers then write an
				// empty JSON array over the previous cached data.
				result = results.ToList ();

			} catch (Exception x) {
				log.ErrorFormat ("getCollectionAsync: {0}", x);
				// Null tells callers to skip writing, so the cached JSON from an earlier fetch is
				// kept.
				result = null;
			}
			return result;
		}


		void writeJsonToCache (object data, string klass)
		{
			string json = JsonConvert.SerializeObject (data);
			// The class name doubles as the cache key. Each fetch replaces the previous JSON for
			// that class.
			Cache.Save (json, klass);
		}


		void writeRawToCache (byte[] bytes, string filename)
		{
			bool isClobbering = Cache.ImageData.ContainsKey (filename);
			if (isClobbering)
				log.WarnFormat("writeRawToCache: overwriting {0}", filename);

			// The in-memory copy is set before the disk write. A failing disk save leaves the
			// bytes in memory only.
			Cache.ImageData [filename] = bytes;

			Cache.Save (bytes, filename);
		}


		#region IDataService implementation


		/// <summary>
		/// Fetches the ads, rendering records to the local cache.
		/// </summary>
		public void FetchAds()
		{
			// The returned Task is dropped, so this returns before the fetch finishes, and callers
			// cannot await completion or see errors. The same holds for the other synchronous
			// IDataService methods below.
			FetchAdsAsync ();
		}


		/// <summary>
		/// Fetches the categories, rendering records to the local cache.
		/// </summary>
		public void FetchCategories()
		{
			FetchCategoriesAsync ();
		}


		public void FetchComponents()
		{
			FetchComponentsAsync ();
		}


		public void FetchInstruments()
		{
			FetchInstrumentsAsync ();
		}

		/// <summary>
		/// Fetches the literature, rendering records to the local cache.
		/// </summary>
		public void FetchLiterature()
		{
			FetchLiteratureAsync ();
		}


		public void FetchMaterials()
		{
			FetchMaterialsAsync ();
		}


		/// <summary>
		/// Fetches the product categories.
		/// </summary>
		public void FetchProductCategories()
		{
			FetchProductCategoriesAsync ();
		}


		/// <summary>
		/// Fetches the products.
		/// </summary>
		public void FetchProducts()
		{
			FetchProductsAsync ();
		}


		/// <summary>
		/// Fetchs the protocols.
		/// </summary>
		public void FetchProtocols()
		{
			FetchProtocolsAsync ();
		}


		/// <summary>
		/// Fetches the product images.
		/// </summary>
		public void FetchProductImages()
		{
			FetchProductImagesAsync ();
		}


		/// <summary>
		/// Fetches the predictive images.
		/// </summary>
		public void FetchPredictiveImages()
		{
			FetchPredictiveImagesAsync ();
		}


		/// <summary>
		/// Fetches the protocol icons.
		/// </summary>
		public void FetchProtocolIcons()
		{
			FetchProtocolIconsAsync ();
		}


		#endregion
	}
}
