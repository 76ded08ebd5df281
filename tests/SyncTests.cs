/*
 * Integration test against a running parse-server. Call sends a REST request to the server named
 * by PARSE_SERVER_URL with application-id and master-key headers, and throws on a non-success
 * status. The test adds a category on the server and runs the app's sync without prepared data
 * services or Parse client. It checks that every table and image file reaches the cache, then
 * relaunches to see the new category. The category is deleted in finally.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Parse;
using Template.Core.Data;
using Xunit;

namespace Tests
{
	public class SyncTests
	{
		static HttpResponseMessage Call(HttpMethod method, string route, string body = null)
		{
			using var client = new HttpClient();
			var request = new HttpRequestMessage(method, Environment.GetEnvironmentVariable("PARSE_SERVER_URL") + route);
			request.Headers.Add("X-Parse-Application-Id", "YOUR_PARSE_DEV_APP_ID");
			request.Headers.Add("X-Parse-Master-Key", "local-master-key");
			if (body != null)
				request.Content = new StringContent(body, Encoding.UTF8, "application/json");
			// EnsureSuccessStatusCode throws on a failed request, so a broken setup stops the test
			// before the app is started.
			return client.Send(request).EnsureSuccessStatusCode();
		}

		[Fact]
		public void SyncFetchesTheServersCatalogueAndTheNextLaunchShowsIt()
		{
			// a category added on the server, with an icon that the app does not bundle
			const string icon = "{\"__type\":\"File\",\"name\":\"inst1-thumb.png\"}";
			var created = Call(HttpMethod.Post, "classes/FC_Category", "{\"Id\":11,\"Label\":\"Spectral Flow\",\"IconSmartphoneImage\":" + icon
				+ ",\"IconTabletRetinaImage\":" + icon + ",\"IconTabletStandardImage\":" + icon + "}");
			// The objectId from the create response is needed to delete the category afterwards.
			var id = JsonDocument.Parse(created.Content.ReadAsStream()).RootElement.GetProperty("objectId").GetString();
			try {
				using (var host = App.Start()) {
					// Before the sync, the launch reads only local data, so the new category is
					// not on page 1.
					Assert.DoesNotContain("Spectral Flow", host.Run("page 1"));
					// As in a process that the system starts for the sync alone: no activity has made
					// the data services or the Parse client.
					ParseModel.webService = null;
					// Reflection clears the static Server property of ParseClient. Together with
					// the null webService, the sync must set up its own client and services.
					typeof(ParseClient).GetProperty("Server").SetValue(null, null);
					string o = host.Run("sync");
					Assert.Contains("sync: air.com.taldevio.cytometry.provider for account \" Fetch Account\" (com.taldevio.cytometry)", o);
					foreach (var line in new[] { "2 Ads", "11 Categories", "7 ProductCategories", "12 Components", "2 Literature",
						"10 Protocols", "3 ProtocolIcons", "3 PredictiveImages", "2 ProductImages" })
						Assert.Contains("fetchAll: " + line + "\n", host.Log);
					// The sync writes its tables and downloaded images under the host's data
					// directory in Library/Caches.
					var cache = Path.Combine(host.DataDir, "Library", "Caches");
					foreach (var file in new[] { "FC_Ad.json", "FC_Category.json", "FC_ProductCategory.json", "FC_Product.json", "FC_Component.json",
						"FC_Literature.json", "FC_Protocol.json", "FC_ProtocolIcon.json", "FC_PredictiveImage.json", "FC_ProductImage.json",
						"inst1-thumb.png", "lit1-thumb.png", "lit2-thumb.png" })
						Assert.True(File.Exists(Path.Combine(cache, file)), file);
				}
				// The relaunch keeps the synced data, so the new category appears on page 1 with
				// its downloaded icon.
				using var again = App.Start(fresh: false);
				Assert.Matches("ImageView #icon \\[image png.*\\n.*#label \"Spectral Flow\"", again.Run("page 1"));
			} finally {
				// Deleting the category leaves the server's sample catalogue as the other tests
				// expect it.
				Call(HttpMethod.Delete, "classes/FC_Category/" + id);
			}
		}
	}
}
