/*
 * Integration tests of ParseDataWebService against the local server's sample catalogue. Web
 * flushes the model, constructs a ParseProxy, gives the service a cache and an HTTP client, and
 * empties the cache folder. The unreachable-server test relies on ParseProxy being rebuilt after
 * PARSE_SERVER_URL changes. The tests cover fetching every table, a synchronous fetch that
 * completes in the background, image download and clearing, a failed fetch that keeps cached data,
 * and the timestamp check.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Template.Core.Data;
using Template.Core.DataAccess;
using Xunit;

namespace Tests
{
	/// <summary>Against the local parse-server with its sample catalogue.</summary>
	public class WebServiceTests
	{
		static ParseDataWebService Web()
		{
			ParseModel.Flush();
			// ParseProxy is constructed only for its side effect, and the instance is discarded.
			new ParseProxy();
			var web = new ParseDataWebService { Cache = CacheFactory.Create(), HttpClient = new HttpClient() };
			foreach (var f in Directory.GetFiles(Setup.CacheDir))
				File.Delete(f);
			return web;
		}

		[Fact]
		public async Task FetchesEveryTableIntoTheCacheAndModel()
		{
			var web = Web();
			await web.FetchAdsAsync();
			await web.FetchCategoriesAsync();
			await web.FetchProductCategoriesAsync();
			await web.FetchProductsAsync();
			await web.FetchComponentsAsync();
			await web.FetchProtocolsAsync();
			await web.FetchProtocolIconsAsync();
			await web.FetchPredictiveImagesAsync();
			await web.FetchProductImagesAsync();
			await web.FetchLiteratureAsync();
			await web.FetchInstrumentsAsync();
			await web.FetchMaterialsAsync();

			// Each table keeps its own sort key: categories by Id, product categories by
			// CommonName, and ads by Index.
			Assert.Equal(ParseModel.Categories.OrderBy(c => c.Id), ParseModel.Categories);
			Assert.Equal(ParseModel.ProductCategories.OrderBy(c => c.CommonName), ParseModel.ProductCategories);
			Assert.Equal(ParseModel.Ads.OrderBy(c => c.Index), ParseModel.Ads);
			Assert.All(new int[] { ParseModel.Products.Count, ParseModel.Components.Count, ParseModel.Protocols.Count,
				ParseModel.ProtocolIcons.Count, ParseModel.PredictiveImages.Count, ParseModel.ProductImages.Count,
				ParseModel.Literature.Count, ParseModel.Instruments.Count, ParseModel.Materials.Count }, n => Assert.True(n > 0));
			Assert.StartsWith("http://127.0.0.1", ParseModel.Categories[0].IconSmartphoneImage.Url.ToString());

			// what was fetched is read back from the cache as the app reads it at launch
			var cached = ParseModel.Categories.Select(c => c.Label).ToList();
			ParseModel.Flush();
			// A filesystem service over the same cache must read back the same labels in the same
			// order.
			new FilesystemDataService { Cache = web.Cache }.FetchCategories();
			Assert.Equal(cached, ParseModel.Categories.Select(c => c.Label));
		}

		[Fact]
		public async Task SynchronousFetchesFillTheModelInTheBackground()
		{
			IDataService web = Web();
			// The synchronous call returns before the data arrives. The loop polls up to 100 times
			// at 100 ms, about ten seconds in all.
			web.FetchProductCategories();
			for (int i = 0; i < 100 && ParseModel.ProductCategories.Count == 0; i++)
				await Task.Delay(100);
			Assert.NotEmpty(ParseModel.ProductCategories);
		}

		[Fact]
		public async Task ImagesDownloadOnceAndClearFromMemory()
		{
			var web = Web();
			await web.FetchCategoriesAsync();
			// a tile drawn before its icon is downloaded
			Assert.Null(new FilesystemDataService { Cache = web.Cache }.ReadRawFromCache(ParseModel.Categories.First().ThumbnailFile.Name));
			await web.DownloadAllCategoryImagesAsync();
			var icon = ParseModel.Categories.First().ThumbnailFile;
			var path = Path.Combine(Setup.CacheDir, icon.Name);
			Assert.True(File.Exists(path));
			File.Delete(path);
			// Bytes still come back after the file is deleted, and the file is not rewritten.
			// ClearImageCache then leaves ImageData empty.
			Assert.NotEmpty(await web.FetchImageBytesAsync(icon));
			Assert.False(File.Exists(path));
			web.ClearImageCache();
			Assert.Empty(web.Cache.ImageData);
		}

		[Fact]
		public async Task UnreachableServerKeepsTheCachedTable()
		{
			var web = Web();
			await web.FetchCategoriesAsync();
			var count = ParseModel.Categories.Count;
			var json = web.Cache.ReadJsonFromCache("FC_Category");
			// PARSE_SERVER_URL is pointed at an address where no server answers, and the proxy is
			// rebuilt. The finally block restores the URL and rebuilds the proxy so later tests
			// reach the real server.
			Environment.SetEnvironmentVariable("PARSE_SERVER_URL", "http://127.0.0.1:9/parse/");
			try {
				new ParseProxy();
				await web.FetchCategoriesAsync();
			} finally {
				Environment.SetEnvironmentVariable("PARSE_SERVER_URL", "http://127.0.0.1:1337/parse/");
				new ParseProxy();
			}
			Assert.Equal(count, ParseModel.Categories.Count);
			Assert.Equal(json, web.Cache.ReadJsonFromCache("FC_Category"));
		}

		[Fact]
		public async Task TimestampDecidesWhetherTheCacheIsOutdated()
		{
			var web = Web();
			var record = await web.LastUpdatedAsync();
			// The cached timestamp is set one day before the server's record. The first check
			// reports outdated and the second does not, so the first check stores the newer time.
			web.Cache.Save(JsonConvert.SerializeObject(new FC_LastUpdated { Time = record.UpdatedAt.Value.AddDays(-1) }), "FC_LastUpdated");
			Assert.True(await web.IsOutdatedSync());
			Assert.False(await web.IsOutdatedSync());
			// A new service over the same cache reads the server's time as LocalLastUpdated, which
			// shows the value was saved to the cache.
			var again = new ParseDataWebService { Cache = web.Cache };
			Assert.Equal(record.UpdatedAt, again.LocalLastUpdated);
		}
	}
}
