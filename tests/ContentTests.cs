/*
 * Checks the content screens against what the local server returns. Literature is checked three
 * ways: the offline tap shows a toast, a row is drawn again without its thumbnail, and the list
 * reloads from the cache. The advertising banner is checked for its link buttons and for a launch
 * that cannot reach the server. The instruments tile must cache its JSON and thumbnails while
 * opening no new screen.
 */
using System;
using System.IO;
using Android.Widget;
using Template.Core.Data;
using Xunit;

namespace Tests
{
	/// <summary>Literature, ads and instruments, fetched from the local parse-server's sample.</summary>
	public class ContentTests
	{
		[Fact]
		public void LiteratureTileListsThePublicationsAndOpensOne()
		{
			using var host = App.Start();
			// Moves to page 1 of the home tiles, where Literature Subscriptions is tapped.
			host.Run("page 1");
			host.Run("network off");
			// With the network off the tap only shows a toast, and the category screen stays in
			// front.
			string o = host.Run("tap Literature Subscriptions");
			Assert.Contains("toast: \"No internet connection\"", o);
			Assert.Contains("screen: CategoryViewScreen", o);

			host.Run("network on");
			o = host.Run("tap Literature Subscriptions");
			Assert.Contains("hud: show", o);
			Assert.Contains("screen: LiteratureListScreen", o);
			// The sample holds two publications, so the list has two rows.
			Assert.Contains("ListView #android:list (2 rows)", o);
			Assert.Matches("ImageView #literatureThumb \\[image png.*\\n.*\"BioProbes Journal\"\\n.*\"Cell analysis news, twice a year.\"", o);
			// a row drawn again for an item that has no thumbnail
			host.Invoke(() => {
				// NotifyDataSetChanged marks the list dirty, and the next layout hands each row
				// its old view to reuse; the check below shows that the reused row's old image is
				// cleared rather than kept.
				ParseModel.Literature[0].PhoneThumbImage = null;
				((BaseAdapter)host.TopActivity.FindViewById<ListView>(Android.Resource.Id.List).Adapter).NotifyDataSetChanged();
				return 0;
			});
			Assert.Matches("ImageView #literatureThumb \\[no image\\]\\n.*\"BioProbes Journal\"", host.Run("screen"));

			// the catalogue reloaded from the cache, as a launch from a notification does
			host.Invoke(() => { ParseModel.fileService.FetchLiterature(); return 0; });
			// After the reload, item 1 opens the handbook, the second publication.
			o = host.Run("item list 1");
			Assert.Contains("screen: LiteratureScreen", o);
			Assert.Contains("#literatureHeader \"Flow Cytometry Handbook\"", o);
			Assert.Contains("#literatureDescription \"From sample preparation to data analysis", o);
			Assert.Contains("ImageView #literatureImage [image jpeg", o);
			o = host.Run("tap Request a Copy");
			Assert.Contains("sent to another app: Intent { act=android.intent.action.VIEW dat=https://www.shop.example/handbook }", o);
		}

		[Fact]
		public void BannerOpensItsAdWithOneButtonPerLink()
		{
			using var host = App.Start();
			// the banner shows a random ad of the two, and another one on coming back
			string o = host.Run("tap adBannerImageButton");
			// If the first tap showed the other ad, going back and tapping again must show the
			// promotion.
			if (!o.Contains("Viability Dye Promotion")) {
				Assert.Contains("#adHeader \"Cell Cycle Guide\"", o);
				host.Run("back");
				o = host.Run("tap adBannerImageButton");
			}
			Assert.Contains("screen: AdScreen", o);
			Assert.Contains("#adHeader \"Viability Dye Promotion\"", o);
			Assert.Contains("#adDescription \"Save 20% on fixable viability dyes this quarter.", o);
			Assert.Contains("ImageView #adImage [image jpeg", o);
			// The call-to-action button and one more button, one for each link, sit in this order
			// and at this indentation.
			Assert.Contains("Button #adCTAButton \"Shop Now\"\n      Button \"Learn More\"\n", o);

			o = host.Run("tap Shop Now");
			// A single tap must send exactly one intent.
			Assert.Equal(1, App.Count(o, "sent to another app"));
			Assert.Contains("dat=https://www.shop.example/viability }", o);
			Assert.Contains("dat=https://www.shop.example/viability/learn }", host.Run("tap Learn More"));

			// no ad shown yet: a first launch that cannot reach the server
			host.Dispose();
			var server = Environment.GetEnvironmentVariable("PARSE_SERVER_URL");
			// Points the server at a local port so that the launch cannot reach it; the finally
			// block restores the variable for later tests.
			Environment.SetEnvironmentVariable("PARSE_SERVER_URL", "http://127.0.0.1:9/parse/");
			try {
				using var offline = App.Start();
				o = offline.Run("tap adBannerImageButton");
				Assert.DoesNotContain("exception:", o);
				Assert.Contains("screen: CategoryViewScreen", o);
			} finally {
				Environment.SetEnvironmentVariable("PARSE_SERVER_URL", server);
			}
		}

		[Fact]
		public void InstrumentsTileDownloadsTheThumbnailsAndOpensNothing()
		{
			using var host = App.Start();
			var cache = Path.Combine(host.DataDir, "Library", "Caches");
			// The thumbnail is absent before the tap, so the file found afterwards was downloaded
			// by it.
			Assert.False(File.Exists(Path.Combine(cache, "inst1-thumb.png")));
			string o = host.Run("tap Instruments");
			Assert.Contains("hud: show", o);
			Assert.Contains("hud: dismissed", o);
			// The HUD must be shown and then dismissed, and the log must hold no null object
			// reference error.
			Assert.DoesNotContain("null object reference", host.Log);
			Assert.Contains("screen: CategoryViewScreen", o);
			Assert.True(File.Exists(Path.Combine(cache, "FC_Instrument.json")));
			Assert.True(File.Exists(Path.Combine(cache, "inst1-thumb.png")));
		}
	}
}
