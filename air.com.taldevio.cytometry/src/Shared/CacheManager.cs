/*
 * Stores and loads app cache files as text, JSON or raw bytes under one shared directory. Every
 * method joins CacheDir with the caller's file name, so names are relative to that directory. The
 * static constructor creates the directory before any method runs. Writes and deletes log failures
 * to the console instead of throwing, reads return null for a missing file, and the JSON helpers
 * layer Newtonsoft serialization over the text paths.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Shared
{
	public class CacheManager
	{
		private static readonly string documents = Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);
		/// <summary>
		/// Resolves to the Library/Caches folder beside Documents by climbing one level up from
		/// MyDocuments.
		/// </summary>
		internal static readonly string CacheDir = Path.Combine(documents, "..", "Library", "Caches");

		static CacheManager ()
		{
			// CreateDirectory does nothing when the folder already exists, so running it on each
			// launch has no effect after the first.
			Directory.CreateDirectory (CacheDir);
		}

		public CacheManager ()
		{
		}

		// delete from file system
		public static void Delete(string filename)
		{
			try
			{
				string filePath = Path.Combine(CacheDir, filename);
				// File.Delete does not throw for an absent file, so a missing cache entry is still
				// logged as deleted.
				File.Delete(filePath);
				Console.WriteLine("Deleted {0}", filePath);
			}
			catch (Exception e)
			{
				Console.WriteLine("Delete: {0}", e);
			}
		}

		// text
		public static string ReadTextFromFile(String filename)
		{
			try
			{
				string filePath = Path.Combine(CacheDir, filename);
				// Only a missing file yields null; other IO errors, such as a missing directory,
				// propagate to the caller.
				return File.ReadAllText(filePath);
			}
			catch (FileNotFoundException ex)
			{
				//ignore, file could have been purged by OS, so no real error must have occurred
				Console.WriteLine("Read: file not found: {0}", ex.FileName);
				return null;
			}
		}

		public static void SaveTextToFile(string text, string filename)
		{
			string filePath = Path.Combine(CacheDir, filename);
			try
			{
				File.WriteAllText(filePath, text);
				Console.WriteLine("Save: {0}", filePath);
			}
			catch (Exception e)
			{
				Console.WriteLine("Save: writing to {0}: {1}", filePath, e.Message);
			}
		}//txt

		//JSON
		public static void SaveObjectToCacheAsJson (object data, string filename)
		{
			string json = JsonConvert.SerializeObject (data);
			Console.WriteLine ("WriteJsonToCache: Saving {0}", json);
			SaveTextToFile (json, filename);
		}

		public static string ReadFromCacheAsString (string filename)
		{
			try
			{
				string filePath = Path.Combine(CacheDir, filename);
				return File.ReadAllText(filePath);
			}
			catch (FileNotFoundException fe) 
			{
				Console.WriteLine ("ReadFromCacheAsString: File not found: {0}", fe.FileName);
				return null;
			}
		}

		//reads an object from cached file that is expected to contain JSON data
		public static object ReadFromCacheAsObject (string filename)
		{
			try
			{
				string filePath = Path.Combine(CacheDir, filename);
				string text = File.ReadAllText(filePath);
				return JsonConvert.DeserializeObject(text);
			}
			catch (Exception e)
			{
				Console.WriteLine("ReadFromCacheAsObject: {0}", e.Message);
				return null;
			}
		}//json

		public static byte[] ReadByteArray(string filename)
		{
			try
			{
				string filePath = Path.Combine(CacheDir, filename);
				return File.ReadAllBytes(filePath);
			}
			catch (FileNotFoundException ex)
			{
				//ignore, file could have been purged by OS, so no real error must have occurred
				Console.WriteLine("Read: file not found: {0}", ex.FileName);
				return null;
			}
		}

		public static void SaveByteArrayToCache(byte[] bytes, string filename)
		{
			string filePath = Path.Combine(CacheDir, filename);
			try
			{
				File.WriteAllBytes(filePath, bytes);
				Console.WriteLine("Save: {0} {1}", filePath, bytes);
			}
			catch (Exception e)
			{
				Console.WriteLine("Save: writing to {0}: {1}", filePath, e.Message);
			}
		}

	} //CacheManager
}
