/*
 * UI tests for the product screens reached from the Cell Viability category. They cover the
 * subcategory list and its highlighting, the Product, Details and Protocols tabs, and the
 * related-products screen. Each test starts a new host through Subcategories, drives it with text
 * commands and matches the screen dump. View colours and model edits go through host.Invoke. The
 * last test replaces TaskManager's fetch tasks to leave a screen while a product fetch is still
 * pending.
 */
using System;
using System.Threading.Tasks;
using Android.Widget;
using Shared;
using Template.Core.BusinessAccess;
using Template.Core.Data;
using Xunit;
using R = air.com.taldevio.cytometry.Resource;

namespace Tests
{
	public class ProductTests
	{
		/// <summary>Starts the app and opens Cell Viability's product categories.</summary>
		static AndroidHost.Host Subcategories(out string screen)
		{
			var host = App.Start();
			screen = host.Run("tap Cell Viability");
			return host;
		}

		[Fact]
		public void SubcategoriesAreOrderedAndLabelledAndTheTappedRowIsHighlighted()
		{
			using var host = Subcategories(out string o);
			Assert.Matches("\"LIVE/DEAD Fixable Stains\"(.|\n)*\"7-AAD Viability Dye\"(.|\n)*\"Calcein AM\"(.|\n)*\"SYTOX Dead Cell Stains\"", o);
			// For a row that is both live and fixed, the two badge fields stay empty and the text
			// sits in a third field.
			Assert.Matches("\"7-AAD Viability Dye\"\n.*\n.*\"5 MIN\"\n +TextView #sspTextBold\n +TextView #sspTextBold1\n.*\"LIVE & FIXED\"", o);
			Assert.Matches("\"Calcein AM\"\n.*\n.*\"10 MIN\"\n.*#sspTextBold \"LIVE\"\n.*#sspTextBold1 \"FIXED\"\n +TextView #boldText3\n", o);
			// LIVE/DEAD Fixable Stains is fixed only: FIXED stands out, LIVE is greyed
			var colors = host.Invoke(() => {
				// Child 0 of the list is the first row, LIVE/DEAD Fixable Stains.
				var row = host.TopActivity.FindViewById<ListView>(Android.Resource.Id.List).GetChildAt(0);
				return (row.FindViewById<TextView>(R.Id.sspTextBold).CurrentTextColor, row.FindViewById<TextView>(R.Id.sspTextBold1).CurrentTextColor);
			});
			// The tuple follows sspTextBold then sspTextBold1. The first badge is light grey and
			// the second is secondary grey.
			Assert.Equal((BrandColor.Light_Gray.ToAndroidColor().ToArgb(), BrandColor.Secondary_Gray.ToAndroidColor().ToArgb()), colors);
			host.Run("item list 2");
			// After opening item 2 and going back, that row carries a translucent grey background
			// as its highlight.
			Assert.Contains("[2] LinearLayout [background #33999999]\n            TextView #lblProductCagtegories \"Calcein AM\"", host.Run("back"));
			// same Order: by Label, though the cache holds them by CommonName (DyeCycle before FxCycle)
			host.Run("back");
			Assert.Matches("\"FxCycle Stains\"(.|\n)*\"Vybrant DyeCycle Stains\"", host.Run("tap Cell Cycle"));
		}

		[Fact]
		public void ProductTabShowsTheCategoryItsImagesAndProductsAndTheInfoModal()
		{
			using var host = Subcategories(out _);
			string o = host.Run("item list 0");
			Assert.Contains("TabHost #tabHost tab 0 of 3 \"Product\"", o);
			Assert.Contains("#productName \"Fixable Viability Dyes\"\n          TextView #productDescription \"Amine-reactive dyes", o);
			Assert.Matches("#predictiveResultsImage \\[image jpeg.*\n.*#productImage \\[image jpeg", o);
			Assert.Contains("GridView #productGridView (3 rows)", o);
			Assert.Matches("\"LIVE/DEAD Fixable Blue\"\n.*#tv_product_grid_cell_cat_num \"L23105\"\n.*#ll_product_grid_cell_colors_container\n +ColorsView\n.*\"Add to cart\"", o);
			// Tapping the second colour container opens the info dialog. Tapping its close button
			// leaves no dialog in the dump.
			Assert.Contains("dialog: AlertDialog\n    ImageView #btn_info_modal_close [image drawable/close]", host.Run("tap ll_product_grid_cell_colors_container 1"));
			Assert.DoesNotContain("dialog:", host.Run("tap btn_info_modal_close"));
		}

		[Fact]
		public void DetailsTabShowsTimesAndComponentSections()
		{
			using var host = Subcategories(out _);
			host.Run("item list 2");
			string o = host.Run("tab 1");
			Assert.Contains("\"HANDS-ON TIME\"\n            TextView #introductionText \"10 MIN\"", o);
			Assert.Contains("\"TOTAL TIME\"\n            TextView #introductionText \"1 hr\"", o);
			Assert.Matches("\"Amount\"(.|\n)*\"20 x 50 µg\"\n.*\"Concentration\"(.|\n)*#result \"5x106 cells/mL\"\n.*\"MW\"(.|\n)*\"994.87\"\n.*\"Storage\"(.|\n)*\"-20°C\"", o);
			Assert.Contains("#relatedProductsLabel \"Related Products (1)\"", o);
			// a category with no hands-on time
			host.Invoke(() => ParseModel.FindProductCategory("104").HandsOnTime = null);
			o = host.Run("back");
			o += host.Run("item list 3");
			o += host.Run("tab 1");
			Assert.DoesNotContain("exception:", o);
			Assert.Contains("\"HANDS-ON TIME\"\n            TextView #introductionText\n", o);
		}

		[Fact]
		public void ProtocolsTabListsStepsInOrderAndFollowsThePager()
		{
			using var host = Subcategories(out _);
			host.Run("item list 0");
			string o = host.Run("tab 2");
			// Choosing tab 2 also moves the pager to page 2. Paging to 1 switches the tab back to
			// Details, so the tabs and the pager follow each other.
			Assert.Contains("ViewPager #product_category_switcher page 2 of 3", o);
			Assert.Matches("\\[image png.*\n.*\"Wash 1x106 cells in PBS\"\n.*\n.*\\[image drawable/clock\\]\n.*\"Add 1 µL of dye per mL of cells\"\n.*\n"
				+ ".*\\[image drawable/clock\\]\n.*\"Incubate for 30 min.*\n.*\n.*\\[image png.*\n.*\"Wash and analyze\"", o);
			Assert.Contains("TabHost #tabHost tab 1 of 3 \"Details\"", host.Run("page 1"));
			host.Run("back");
			host.Run("item list 3");
			// Item 3 has no protocol steps, and the tab shows a message row instead.
			Assert.Contains("#protocolsViewRows\n            TextView \"Couldn't find protocols!\"", host.Run("tab 2"));
		}

		[Fact]
		public void RelatedProductsListTheirCategoriesAndOpenThem()
		{
			using var host = Subcategories(out _);
			host.Run("item list 0");
			host.Run("tab 1");
			string o = host.Run("tap relatedProductsLabel");
			Assert.Contains("screen: RelatedProductsScreen", o);
			Assert.Matches("ListView #android:list \\(2 rows\\)(.|\n)*\"7-AAD Viability Dye\"(.|\n)*\"SYTOX Dead Cell Stains\"", o);
			o = host.Run("item list 1");
			Assert.Contains("screen: ProductCategoryActivity", o);
			Assert.Contains("#productName \"SYTOX Stains\"", o);

			// leaving the screen while the products are still being fetched
			var fetch = new TaskCompletionSource();
			// Products now wait on a task that completes only when SetResult is called, while
			// components are already complete. This keeps the product screen waiting on a single
			// fetch.
			TaskManager.FetchProductsAsync = fetch.Task;
			TaskManager.FetchComponentsAsync = Task.CompletedTask;
			host.Run("back");
			// The variable is set only for this block and cleared in finally, so later tests run
			// without it.
			Environment.SetEnvironmentVariable("ANDROID_HOST_SETTLE", "1");
			try {
				// Opening the category shows the Updating HUD while the fetch is pending. The test
				// then leaves the screen at once.
				Assert.Contains("hud: show \"Updating\"", host.Run("item list 0"));
				host.Run("back");
			} finally {
				Environment.SetEnvironmentVariable("ANDROID_HOST_SETTLE", null);
			}
			// The fetch completes after the screen was left. The dump must show no exception and a
			// dismissed HUD.
			host.Invoke(() => { fetch.SetResult(); return 0; });
			o = host.Run("screen");
			Assert.DoesNotContain("exception:", o);
			Assert.Contains("hud: dismissed", o);
		}
	}
}
