/*
 * Reads and writes cached JSON and binary files under a caches folder beside the documents folder.
 * When a cached file cannot be read, it falls back to assets shipped with the app. Those bundled
 * reads go through two delegates that platform code must assign; until then they return null. Save
 * overwrites files, Clean deletes JSON files, the listing properties return bare file names, and
 * write and delete failures are only logged. A separate in-memory dictionary holds image bytes by
 * key.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;

using log4net;

namespace Template.Core.Data
{
	/// <summary>
	/// A utility class that wraps cache operations.
	/// </summary>
	public class DataCache
	{
		public static readonly string ShoppingCart = "ShoppingCart";
		private const string IconExtension = ".png";
		private const string ImageExtension = ".jpg";
		private const string JsonExtension = ".json";
		private const string Wildcard = "*";

		private static readonly string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

		internal static readonly string ResourcesDir = "./Caches/";
		/// <summary>
		/// Resolved once at type load; AssetDir builds the same path again on every access.
		/// </summary>
		internal static readonly string CacheDir = Path.Combine(documents, "..", "Library", "Caches");

		internal static string AssetDir { get { return Path.Combine(documents, "..", "Library", "Caches"); } }

		public delegate byte[] AndroidAssetReadDelegate(string filepath);
		public delegate string AndroidAssetReadTextDelegate(string filepath);
		/// <summary>
		/// Left null until assigned; a call through a null delegate throws, and the readers below
		/// catch it and return null.
		/// </summary>
		public AndroidAssetReadDelegate AndroidAssetRead;
		public AndroidAssetReadTextDelegate AndroidAssetReadText;

		private Dictionary<string, byte[]> imageData = new Dictionary<string, byte[]>();
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public DataCache()
		{
		}

		public Dictionary<string, byte[]> ImageData
		{
			get { return imageData; }
			// Replacing the dictionary means ClearImageData then clears the new one, not any
			// reference to the old one held elsewhere.
			set { imageData = value; }
		}

		/// <summary>
		/// Only FileNotFoundException falls back to the bundle; other failures, such as a missing
		/// directory, propagate to the caller.
		/// </summary>
		public string ReadJsonFromCache(string basename)
		{
			try {
				var filename = Path.Combine(CacheDir, basename + JsonExtension);
				Console.WriteLine("Attemtping: " + filename);
				return File.ReadAllText(filename);
			} catch (FileNotFoundException ex) {
				Console.WriteLine("Exception: " + ex);
				log.WarnFormat("Read: cached file not found: {0}. Attempting to load from bundle instead", ex.FileName);
				return ReadJsonFromBundle(basename);
			}
		}
		public string ReadJsonFromBundle(string basename)
		{
			return ReadAndroidJsonAsset(basename + JsonExtension);
		}
		public IList<string> CachedJsonFiles
		{
			get { return listCachedFiles(Wildcard + JsonExtension); }
		}

		public IList<string> CachedIconFiles
		{
			get { return listCachedFiles(Wildcard + IconExtension); }
		}

		public IList<string> CachedImageFiles
		{
			get { return listCachedFiles(Wildcard + ImageExtension); }
		}
		public IList<string> ResourcesJsonFiles
		{
			get { return listResourcesFiles(Wildcard + JsonExtension); }
		}

		public IList<string> ResourcesIconFiles
		{
			get { return listResourcesFiles(Wildcard + IconExtension); }
		}

		public IList<string> ResourcesImageFiles
		{
			get { return listResourcesFiles(Wildcard + ImageExtension); }
		}

		private IList<string> listCachedFiles(string filter)
		{
			var files = Directory.EnumerateFiles(CacheDir, filter);
			var result = new List<string>();
			foreach(var file in files){
				// EnumerateFiles returns paths that start with CacheDir, so skipping its length
				// plus one separator leaves the bare file name; a missing CacheDir throws here,
				// unlike the resources listing.
				result.Add(file.Substring(CacheDir.Length + 1));
			}

			return result;
		}

		private IList<string> listResourcesFiles(string filter)
		{
			// A missing directory throws inside the try below and yields an empty list.
			var result = new List<string>();
			try{
				foreach(var file in Directory.EnumerateFiles(ResourcesDir, filter)){
					// ResourcesDir already ends in a slash, so no extra character is skipped.
					result.Add(file.Substring(ResourcesDir.Length));
				}
			}catch {
				//ok do nothing
			}

			return result;
		}

		/// <summary>
		/// Returns the file corresponding to the specified filename in the assets cache.
		/// </summary>
		public byte[] ReadFileFromCache(string filename)
		{
			try {
				var path = Path.Combine(CacheDir, filename);
				log.DebugFormat("Reading {0}", path);
				return File.ReadAllBytes(path);
			} catch {
				log.DebugFormat("\tFile not found.  Trying to load from shipped cache instead...");
				return ReadFileFromBundle(filename);
			}
		}
		private byte[] ReadFileFromBundle(string filename)
		{
			return ReadAndroidAsset(filename);
		}

		private string ReadAndroidJsonAsset(string filename)
		{
			try{
				return AndroidAssetReadText(filename);
			}catch{
				return null;
			}
		}

		private byte[] ReadAndroidAsset(string filename)
		{
			log.DebugFormat("\tReading {0} from shipped cache", filename);
			// Like the JSON path, a missing file or an unassigned delegate gives null.
			try{
				return AndroidAssetRead(filename);
			}catch{
				return null;
			}
		}

		/// <summary>
		/// The JSON overload adds the .json extension; the byte overload below uses filename as
		/// given, so that name must include its extension.
		/// </summary>
		public void Save(string jsonData, string basename)
		{
			var path = Path.Combine(CacheDir, basename + JsonExtension);
			try {
				File.WriteAllText(path, jsonData);
				log.DebugFormat("Save: {0}", path);
			} catch (Exception ex) {
				log.WarnFormat("Save: writing to {0}: {1}", path, ex.Message);
			}
		}

		public void Save(byte[] data, string filename)
		{
			var path = Path.Combine(CacheDir, filename);
			try {
				File.WriteAllBytes(path, data);
				log.DebugFormat("Save: {0}", path);
			} catch (Exception ex) {
				log.WarnFormat("Save: writing to {0}: {1}", path, ex.Message);
			}
		}

		/// <summary>
		/// Deletes the json file by the given basename
		/// </summary>
		public void Clean(string basename)
		{
			try {
				var path = Path.Combine(CacheDir, basename + JsonExtension);
				// File.Delete does not throw for a file that does not exist, so removing an absent
				// entry is silent apart from the debug log.
				File.Delete(path);
				log.DebugFormat("Clean: deleted {0}", path);
			} catch (Exception ex) {
				log.WarnFormat("Clean: {0}", ex);
			}
		}

		public void ClearImageData()
		{
			imageData.Clear();
		}
	}
}
