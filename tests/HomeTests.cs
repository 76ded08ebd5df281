/*
 * End-to-end tests that launch the app in a host and drive it with text commands through Run. Each
 * check matches the textual screen dump (Output) or the log. They cover launch from the bundled
 * catalogue, paging of the home tiles, rotation of the ad banner, and the analytics and
 * error-report events sent for screens and actions.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Shared;
using Template.Core.Data;
using Xunit;

namespace Tests
{
	public class HomeTests
	{
		[Fact]
		public void LaunchLoadsTheBundledCatalogueAndOpensTheHomeScreen()
		{
			using var host = App.Start();
			Assert.Contains("fabric: with Crashlytics", host.Output);
			Assert.Contains("screen: CategoryViewScreen", host.Output);
			Assert.Equal(10, ParseModel.Categories.Count);
			Assert.Equal(7, ParseModel.ProductCategories.Count);
			Assert.True(ParseModel.isPhone);
			Assert.Contains("Added account successfully", host.Log);
			host.Dispose();
			// fresh: false relaunches over the first launch's data. Adding the account a second
			// time therefore logs the failure message.
			using var again = App.Start(fresh: false);
			Assert.Contains("Problem adding account", again.Log);
		}

		/// <summary>
		/// Returns the ad button's image description from a screen dump, or an empty string when
		/// the button is absent. The rotation test compares two of these.
		/// </summary>
		static string Banner(string screen) => Regex.Match(screen, "#adBannerImageButton \\[image png [^\\]]*\\]").Value;

		[Fact]
		public void HomeScreenPagesTheTilesAndRotatesTheAdBanner()
		{
			using (var host = App.Start()) {
				// On a phone, page 0 holds 9 tile rows and page 1 the remaining 2. The tablet
				// launch at the end shows all 11 on a single page.
				Assert.Contains("ViewPager #viewpager page 0 of 2\n        GridView #gridview (9 rows)", host.Output);
				Assert.Matches("\\[0\\] LinearLayout\n +ImageView #icon \\[image png.*\n +TextView #label \"Cell Viability\"", host.Output);
				Assert.Contains("CirclePageIndicator #indicator", host.Output);
				string first = Banner(host.Output);
				Assert.NotEmpty(first);
				string o = host.Run("page 1");
				Assert.Contains("page 1 of 2\n        GridView #gridview (2 rows)", o);
				Assert.Matches("\\[1\\] LinearLayout\n.*\n +TextView #label \"Literature Subscriptions\"", o);
				// Tapping the banner opens AdScreen. Going back rebuilds the home screen with a
				// different banner image than the first one.
				Assert.Contains("screen: AdScreen", host.Run("tap adBannerImageButton"));
				string back = host.Run("back");
				Assert.Contains("screen: CategoryViewScreen", back);
				Assert.NotEmpty(Banner(back));
				Assert.NotEqual(first, Banner(back));
			}
			using var tablet = App.Start("tablet");
			Assert.Contains("ViewPager #viewpager page 0 of 1\n        GridView #gridview (11 rows)", tablet.Output);
		}

		[Fact]
		public void ScreensActionsAndReportedExceptionsAreTracked()
		{
			using var host = App.Start();
			Assert.Contains("analytics: state \"Home Screen\"", host.Output);
			Assert.Contains("analytics: state \"Subcategory Screen\"", host.Run("tap Cell Viability"));
			string o = host.Run("item list 0");
			Assert.Contains("analytics: action \"uiAction\" {Product Category Touch=\"LIVE/DEAD Fixable Stains\"}", o);
			Assert.Contains("analytics: state \"Product Screen\"", o);
			// Invoke takes a function returning a value, hence the dummy 0. The following "screen"
			// command collects the output that the report produced.
			host.Invoke(() => { Metrics.Report("disk full"); return 0; });
			o = host.Run("screen");
			Assert.Contains("insights: report Error: SyntheticException: disk full", o);
			Assert.Contains("analytics: action \"Exception\" {disk full=\"\"}", o);
		}
	}
}
