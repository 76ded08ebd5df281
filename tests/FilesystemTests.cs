/*
 * Tests the filesystem-backed data service. Each test builds a fresh cache whose bundle reads are
 * answered from an in-memory dictionary. It then puts files in the cache folder and checks what
 * lands in the static ParseModel lists and the cache's image data. ParseModel is shared by all
 * tests, so each test calls Flush before it fills the model. The last test checks that logging
 * setup can be repeated and that the cache factory creates its folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using log4net.Appender;
using Template.Core;
using Template.Core.Data;
using Template.Core.DataAccess;
using Xunit;

namespace Tests
{
	public class FilesystemTests
	{
		/// <summary>A cache whose bundle holds the given files, as the app's assets would.</summary>
		static FilesystemDataService Service(Dictionary<string, string> bundle)
		{
			var cache = CacheFactory.Create();
			// Files are deleted after Create, so the folder starts empty even when the factory has
			// just made it. Tables left by an earlier test would otherwise be read back as cached.
			foreach (var f in Directory.GetFiles(Setup.CacheDir))
				File.Delete(f);
			// A name absent from the dictionary makes the indexer throw KeyNotFoundException. The
			// second test relies on that failed bundle read coming back as null.
			cache.AndroidAssetReadText = name => bundle[name];
			cache.AndroidAssetRead = name => Encoding.UTF8.GetBytes(bundle[name]);
			return new FilesystemDataService { Cache = cache };
		}

		[Fact]
		public void PopulateCacheReadsCachedAndBundledTablesAndImages()
		{
			ParseModel.Flush();
			var service = Service(new Dictionary<string, string> {
				{ "FC_Product.json", "{\"results\":[{\"CatNo\":\"C1\",\"ProductCategoryId\":\"p1\"}]}" },
				{ "FC_Category.json", "[{\"Id\":9,\"Label\":\"stale\"}]" },
				{ "b.jpg", "bundled" } });
			// The bundled copy of this table says "stale" and the cached copy says "Cells". The
			// assertion that Label is "Cells" shows the cached file is preferred over the bundle.
			File.WriteAllText(Path.Combine(Setup.CacheDir, "FC_Category.json"), "[{\"Id\":1,\"Label\":\"Cells\"}]");
			File.WriteAllText(Path.Combine(Setup.CacheDir, "a.png"), "icon");
			// FC_Ad.json is requested below but exists in neither the bundle nor the cache. The
			// single preset ad with Index 4 surviving shows that a table with no file leaves its
			// model list as it was.
			ParseModel.Ads = new List<FC_Ad> { new FC_Ad { Index = 4 } };

			// a.png is not in the image list, yet it ends up in ImageData. Images already in the
			// cache folder are therefore loaded whether or not they are listed, while b.jpg comes
			// from the bundle.
			service.PopulateCache(null, new List<string> { "b.jpg" }, new List<string> { "FC_Product.json", "FC_Ad.json" });

			Assert.Equal("Cells", Assert.Single(ParseModel.Categories).Label);
			Assert.Equal("C1", Assert.Single(ParseModel.Products).CatNo);
			Assert.Equal(4, Assert.Single(ParseModel.Ads).Index);
			Assert.Equal("icon", Encoding.UTF8.GetString(service.Cache.ImageData["a.png"]));
			Assert.Equal("bundled", Encoding.UTF8.GetString(service.Cache.ImageData["b.jpg"]));
		}

		[Fact]
		public void MissingFilesReadAsNullAndWrappedTablesAreSorted()
		{
			ParseModel.Flush();
			var service = Service(new Dictionary<string, string> {
				{ "FC_Category.json", "{\"results\":[{\"Id\":2,\"Label\":\"B\"},{\"Id\":1,\"Label\":\"A\"}]}" } });
			Assert.Null(service.ReadRawFromCache("nowhere.png"));
			Assert.Null(service.Cache.ReadJsonFromBundle("FC_Ad"));
			service.FetchCategories();
			// The wrapped "results" array holds Id 2 before Id 1. Finding Id 1 first shows the
			// table is unwrapped and then sorted by Id.
			Assert.Equal(1, ParseModel.Categories[0].Id);
			Assert.Empty(service.Cache.ResourcesJsonFiles);
		}

		[Fact]
		public void LoggingIsConfiguredOnceAndCacheFactoryMakesTheCacheFolder()
		{
			LogInit.SetupLogging();
			LogInit.SetupLogging();
			// Setup runs twice but exactly one console appender is present afterwards.
			Assert.Single(LogManager.GetRepository(typeof(LogInit).Assembly).GetAppenders().OfType<ConsoleAppender>());
			Directory.Delete(Setup.CacheDir, true);
			Assert.NotNull(CacheFactory.Create());
			Assert.True(Directory.Exists(Setup.CacheDir));
		}
	}
}
