/*
 * Ensures the cache directory exists and returns a new DataCache; repeat calls only log a warning,
 * and each call still yields a fresh instance.
 */
using System;
using System.Reflection;
using System.IO;

using log4net;

namespace Template.Core.Data
{
	public class CacheFactory
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static bool created = false;

		public CacheFactory ()
		{
		}

		public static DataCache Create()
		{
			if (created)
				log.Warn("Create: called previously; this is probably an accident");

			log.Info("Create: creating new cache instance");
			created = true;

			// Errors are logged, not thrown, so a DataCache is returned even if the directory
			// cannot be created.
			try {
				if (!Directory.Exists(DataCache.CacheDir)) {
					Directory.CreateDirectory(DataCache.CacheDir);
				}
				log.DebugFormat("\tat {0}", Path.GetFullPath(DataCache.CacheDir));
			} catch (Exception ex) {
				log.ErrorFormat("create: {0}", ex.Message);
			}

			return new DataCache();
		}


	}
}
