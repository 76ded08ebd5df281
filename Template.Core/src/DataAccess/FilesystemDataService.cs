/*
 * Loads icon and image files into an in-memory byte cache and parses cached JSON tables into the
 * static ParseModel lists. PopulateCache is the entry point. It builds three name lists from the
 * cache's own lists, resource lists and optional extra names. It warms the byte cache for icons,
 * then images, through ReadRawFromCache. It then routes each JSON name to the Fetch method for its
 * table. Each Fetch method reads its table's JSON from Cache, which must be set before
 * PopulateCache, any Fetch method or ReadRawFromCache runs.
 */
using System;
using Template.Core.Data;
using System.Collections.Generic;
using System.Linq;



using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using log4net;

namespace Template.Core.DataAccess {
	public class FilesystemDataService : IDataService {
		/// <summary>
		/// The logger is named after the declaring type, found by reflection on the running method.
		/// </summary>
		static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);

        //
        // cloud sync configuration
        //
        public ICloudManager CloudManager;

		//
		// services
		//
		public DataCache Cache { get; set; }

		public FilesystemDataService ()
		{
		}

		/// <summary>
		/// Any argument left null is treated as an empty list, so callers can pass only the groups
		/// they have.
		/// </summary>
		public void PopulateCache(List<string> AndroidIconFilenames = null,
		                          List<string> AndroidImageFilenames = null,
		                          List<string> AndroidJsonFilenames = null) {


			var iconFiles = Cache.CachedIconFiles;
			// Concat builds a new list and leaves the cache's lists as they are; duplicates are
			// kept, so a name in two sources is processed twice. For images the second pass just
			// hits the cached entry, while a repeated JSON table is parsed and assigned again.
			iconFiles = iconFiles.Concat (Cache.ResourcesIconFiles)
				.Concat (AndroidIconFilenames ?? new List<string> ()).ToList ();
			log.DebugFormat ("PopulateCache: {0} icon files...", iconFiles.Count);
			this.populateCacheWithFiles (iconFiles);

			var imageFiles = Cache.CachedImageFiles;
			imageFiles = imageFiles.Concat (Cache.ResourcesImageFiles)
				.Concat (AndroidImageFilenames ?? new List<string> ()).ToList ();
			log.DebugFormat ("PopulateCache: {0} image files...", imageFiles.Count);
			this.populateCacheWithFiles (imageFiles);

			var jsonFiles = Cache.CachedJsonFiles;
			jsonFiles = jsonFiles.Concat (Cache.ResourcesJsonFiles)
				.Concat (AndroidJsonFilenames ?? new List<string> ()).ToList ();
			log.DebugFormat ("PopulateCache: {0} json files...", jsonFiles.Count);
			// JSON tables go last and are parsed into ParseModel rather than kept as raw bytes in
			// ImageData.
			fetchTablesForFileList (jsonFiles);
		}

		private void fetchTablesForFileList (IList<String> filenames) {
			// An empty list returns before anything is logged.
			if (filenames.Count == 0) {
				return;
			}
			log.DebugFormat ("fetchTablesForFileList: {0} files...", filenames.Count);
			foreach (var filename in filenames) {
				log.DebugFormat ("\tpopulating model from {0}", filename);
				this.fetchTableForFilename (filename);
			}
		}

		private void fetchTableForFilename (string filename) {
			// The table name is the text before the first dot, so "FC_Product.json" gives
			// "FC_Product" and a name without a dot is used whole.
			var tableName = filename.Split (new char[] { '.' })[0];
			switch (tableName) {
				case "FC_Ad": 				    this.FetchAds ();				    break;
				case "FC_Category":		    this.FetchCategories (); 	break;
				case "FC_Component":    this.FetchComponents (); 	break;
				case "FC_Instrument": 		this.FetchInstruments ();	break;
				case "FC_Literature":		this.FetchLiterature();		break;
				case "FC_Material": 		this.FetchMaterials (); 	break;
				case "FC_PredictiveImage":    this.FetchPredictiveImages (); 	break;
				case "FC_Product": 		    this.FetchProducts (); 		break;
				case "FC_ProductCategory":     this.FetchProductCategories (); 		break;
				case "FC_ProductImage": this.FetchProductImages ();			break;
				case "FC_Protocol":		    this.FetchProtocols ();		break;
				case "FC_ProtocolIcon":		this.FetchProtocolIcons ();	break;
				// An unknown table name is logged and skipped, so the remaining files still load.
				default:
					log.ErrorFormat ("fetchTableForFilename: cannot get table for filename {0}", filename);
					break;
			}
		}


		public void FetchAds () {
			// The cache key is the bare table name, without any extension.
			var json = Cache.ReadJsonFromCache("FC_Ad");
			if (json == null) {
				log.WarnFormat ("FetchAds: cache empty; aborting");	
				return;
			}
			// A plain JSON array deserializes directly and keeps the file's order. Any failure
			// falls back to reading an object's "results" array. If that fallback also throws, the
			// exception leaves the method and stops PopulateCache.
			try {
				ParseModel.Ads = JsonConvert.DeserializeObject<IList<FC_Ad>> (json);
			} catch (Exception) {
				var jparsed = JObject.Parse (json);
				// Only the fallback path sorts, here by Index; the array path keeps the order as
				// stored.
				ParseModel.Ads = jparsed.SelectToken ("results").ToObject<FC_Ad[]>()
					.OrderBy (x => x.Index).ToList();
			}
		}

		public void FetchCategories () {
			var json = Cache.ReadJsonFromCache("FC_Category");
			if (json == null) {
				log.WarnFormat ("FetchCategories: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.Categories = JsonConvert.DeserializeObject<IList<FC_Category>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				// In the fallback path categories are sorted by Id.
				ParseModel.Categories = jparsed.SelectToken ("results").ToObject<FC_Category[]>()
					.OrderBy (x => x.Id).ToList();
			}
		}

		public void FetchComponents () {
			var json = Cache.ReadJsonFromCache("FC_Component");
			if (json == null) {
				log.WarnFormat ("FetchComponents: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.Components = JsonConvert.DeserializeObject<IList<FC_Component>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				// Components keep their stored order on both paths.
				ParseModel.Components = jparsed.SelectToken ("results").ToObject<FC_Component[]>()
					.ToList();
			}
		}

		public void FetchInstruments () {
			var json = Cache.ReadJsonFromCache("FC_Instrument");
			if (json == null) {
				log.WarnFormat ("FetchInstruments: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.Instruments = JsonConvert.DeserializeObject<IList<FC_Instrument>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				ParseModel.Instruments = jparsed.SelectToken ("results").ToObject<FC_Instrument[]>()
					.OrderBy (x => x.Index).ToList();
			}
		}

		public void FetchLiterature () {
			var json = Cache.ReadJsonFromCache("FC_Literature");
			if (json == null) {
				log.WarnFormat ("FetchLiterature: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.Literature = JsonConvert.DeserializeObject<IList<FC_Literature>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				ParseModel.Literature = jparsed.SelectToken ("results").ToObject<FC_Literature[]>()
					.ToList();
			}
		}

		public void FetchMaterials () {
			var json = Cache.ReadJsonFromCache("FC_Material");
			if (json == null) {
				log.WarnFormat ("FetchMaterials: cache empty; aborting");	
				return;
			}
			// Materials have no "results" fallback, so JSON in that wrapped form throws out of
			// this method and out of PopulateCache.
			var materials = JsonConvert.DeserializeObject<IList<FC_Material>> (json);
			ParseModel.Materials = materials;
		}
		
		public void FetchProductCategories () {
			var json = Cache.ReadJsonFromCache("FC_ProductCategory");
			if (json == null) {
				log.WarnFormat ("FetchProductCategories: cache empty; aborting");	
				return;
			}
            try
            {
                ParseModel.ProductCategories = JsonConvert.DeserializeObject<IList<FC_ProductCategory>>(json);
            }
            catch
            {
                var jparsed = JObject.Parse(json);
                // In the fallback path product categories are sorted by CommonName.
                ParseModel.ProductCategories = jparsed.SelectToken("results").ToObject<FC_ProductCategory[]>()
                    .OrderBy(x => x.CommonName).ToList();	
            }
		}

		public void FetchProducts () {
			var json = Cache.ReadJsonFromCache("FC_Product");
			if (json == null) {
				log.WarnFormat ("FetchProducts: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.Products = JsonConvert.DeserializeObject<IList<FC_Product>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				// Products keep their stored order on both paths, as do product images, predictive
				// images, protocols and protocol icons below.
				ParseModel.Products = jparsed.SelectToken ("results").ToObject<FC_Product[]>()
					.ToList();
			}
		}

		public void FetchProductImages () {
			var json = Cache.ReadJsonFromCache("FC_ProductImage");
			if (json == null) {
				log.WarnFormat ("FetchProductImages: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.ProductImages = JsonConvert.DeserializeObject<IList<FC_ProductImage>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				ParseModel.ProductImages = jparsed.SelectToken ("results").ToObject<FC_ProductImage[]>()
					.ToList();
			}
		}

		public void FetchPredictiveImages () {
			var json = Cache.ReadJsonFromCache("FC_PredictiveImage");
			if (json == null) {
				log.WarnFormat ("FetchPredictiveImages: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.PredictiveImages = JsonConvert.DeserializeObject<IList<FC_PredictiveImage>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				ParseModel.PredictiveImages = jparsed.SelectToken ("results").ToObject<FC_PredictiveImage[]>()
					.ToList();
			}
		}

		public void FetchProtocols () {
			var json = Cache.ReadJsonFromCache("FC_Protocol");
			if (json == null) {
				log.WarnFormat ("FetchProtocols: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.Protocols = JsonConvert.DeserializeObject<IList<FC_Protocol>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				ParseModel.Protocols = jparsed.SelectToken ("results").ToObject<FC_Protocol[]>()
					.ToList();
			}
		}

		public void FetchProtocolIcons () {
			var json = Cache.ReadJsonFromCache("FC_ProtocolIcon");
			if (json == null) {
				log.WarnFormat ("FetchProtocolIcons: cache empty; aborting");	
				return;
			}
			try {
				ParseModel.ProtocolIcons = JsonConvert.DeserializeObject<IList<FC_ProtocolIcon>> (json);
			} catch {
				var jparsed = JObject.Parse (json);
				ParseModel.ProtocolIcons = jparsed.SelectToken ("results").ToObject<FC_ProtocolIcon[]>()
					.ToList();
			}
		}

		/** 
		 * Load each file from the FS and dump it into the RAM cache.
		 */
		private void populateCacheWithFiles (IList<string> filenames) {
			// An empty list returns before anything is logged.
			if (filenames.Count == 0) {
				return;
			}
			log.DebugFormat ("populateCacheWithFiles: {0} files", filenames.Count);
			foreach (var filename in filenames) {
				// grab the image data to populate the cache
				var fileData = this.ReadRawFromCache (filename);
				// A file read may yield null. It is then only not logged, but ReadRawFromCache has
				// already stored that null under its name.
				if (fileData != null) {
					// Size is shown in whole kilobytes of 1000 bytes by integer division: 2500
					// bytes is logged as 2 kB, and anything under 1000 bytes as 0.
					log.DebugFormat ("\t{0} ({1} kB)", filename, fileData.Length / 1000);	
				}
			}
		}

		/** 
		 * Read raw bytes from the cache. If the file is already in 
		 * the cache, this will simply return the passed-in data. If the file
		 * doesn't exist, we'll read the file from the Application Resources / Documents dir
		 * into the cache. Return what's in the cache.
		 */
		public byte[] ReadRawFromCache (string filename) {
			if (filename.Contains ("handbook")) {
				Console.WriteLine (" handbook");
			}
			// ImageData is keyed by the exact filename string, so the same file under a different
			// path or case is read and stored again.
			var isCached = Cache.ImageData.ContainsKey (filename);
			if (!isCached) {
				// Whatever ReadFileFromCache returns is stored, null included. Because ContainsKey
				// then holds, later calls return that same value without reading the file again.
				Cache.ImageData [filename] = Cache.ReadFileFromCache (filename);
			}
			// The returned array is the one held in ImageData.
			return Cache.ImageData [filename];
		}
	}
}
