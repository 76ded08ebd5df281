/*
 * Drives the app through its host's text commands (taps, list items, long presses, back) and
 * checks the printed screen dumps and intent reports. The cart tests add and remove products,
 * follow the badge count, open a row's category and keep the cart across a restart. The others
 * check the email, checkout, share, feedback and share-app actions. Each test starts its own host
 * with App.Start and disposes it at the end.
 */
using Shared;
using Xunit;

namespace Tests
{
	public class CartTests
	{
		[Fact]
		public void CartAddsListsOpensRemovesAndIsKeptAcrossLaunches()
		{
			// The first host is disposed at the end of this block, before a second one starts on
			// the data it saved.
			using (var host = App.Start()) {
				host.Run("tap Cell Viability");
				host.Run("item list 0");
				host.Run("tap btn_product_grid_cell_cart 0");
				// Tapping the cart buttons of grid rows 0 and 2 puts two products in, so the badge
				// reads 2 and both rows' buttons now read Remove from cart.
				string o = host.Run("tap btn_product_grid_cell_cart 2");
				Assert.Contains("#badge_textview \"2\"", o);
				Assert.Equal(2, App.Count(o, "\"Remove from cart\""));
				host.Run("back");
				host.Run("item list 1");
				// A third product, from the second list item, brings the cart to three.
				host.Run("tap Add to cart");
				o = host.Run("tap cart_icon");
				Assert.Contains("RelativeLayout #cart_icon\n        ImageView [image drawable/cart]", o);
				Assert.Contains("ImageView #cartDeleteIcon [image drawable/delete]", o);
				Assert.Matches("#cartTableTV \"Fixable Viability Dyes\"\\s+TextView #cartTableTV2 \"L23105\"", o);
				// The row's category opens over the 7-AAD screen after the drawer has closed.
				o = host.Run("item cart_list 0");
				Assert.Contains("#productName \"Fixable Viability Dyes\"", o);
				Assert.DoesNotContain("drawer open", o);
				host.Run("tap cart_icon");
				o = host.Run("longpress cart_list 0");
				Assert.Contains("\"Are you sure you want to remove L23105?\"", o);
				// Removing L23105 takes the cart from 3 items to 2, so the badge reads 2 again;
				// the delete icon on row 0 then takes it to 1.
				o = host.Run("tap Remove");
				Assert.Contains("#badge_textview \"2\"", o);
				Assert.DoesNotContain("#cartTableTV2 \"L23105\"", o);
				o = host.Run("tap cartDeleteIcon 0");
				Assert.Contains("#badge_textview \"1\"", o);
				Assert.DoesNotContain("#cartTableTV2 \"L23102\"", o);
			}
			// A new process starts with an empty cart and reads the saved one.
			ShoppingCart.Items.Clear();
			// With fresh: false the launch reads what the first host saved, so the badge shows the
			// one item left and A1310 is listed.
			using var again = App.Start(fresh: false);
			Assert.Contains("#badge_textview \"1\"", again.Output);
			Assert.Contains("#cartTableTV2 \"A1310\"", again.Run("tap cart_icon"));
			// a product withdrawn from the catalogue since it was put in the cart
			again.Invoke(() => { ShoppingCart.Add("X99999"); return 0; });
			// Dumping the screen again checks that the unknown code is listed as it is, with no
			// exception printed.
			string withdrawn = again.Run("screen");
			Assert.DoesNotContain("exception:", withdrawn);
			Assert.Contains("#cartTableTV2 \"X99999\"", withdrawn);
		}

		[Fact]
		public void EmailSendsTheCartAndCheckoutOpensOnePairPerItem()
		{
			using var host = App.Start();
			host.Run("tap Cell Viability");
			host.Run("item list 0");
			host.Run("tap Add to cart");
			host.Run("back");
			host.Run("back");
			host.Run("tap Apoptosis");
			host.Run("item list 0");
			host.Run("tap Add to cart");
			host.Run("tap cart_icon");
			// Two products from two categories are in the cart; Email sends a plain-text SEND
			// whose body lists each one as its name and code.
			string o = host.Run("tap Email");
			Assert.Contains("act=android.intent.action.SEND typ=text/plain", o);
			Assert.Contains("android.intent.extra.SUBJECT=\"Products from the Flow Cytometry app\"", o);
			Assert.Contains("\\n\\nLIVE/DEAD Fixable Blue (L23105)\\n", o);
			o = host.Run("tap Checkout");
			Assert.Contains("act=android.intent.action.VIEW dat=https://m.shop.example/", o);
			// Checkout opens one URL whose query numbers the items 1 and 2, each with quantity 1.
			Assert.Contains("&sku%401=L23105&qty1=1&sku%402=R37603AX&qty2=1&rowId=2 }", o);
		}

		[Fact]
		public void ShareButtonOpensOneMailtoChooserWithTheCategory()
		{
			using var host = App.Start();
			host.Run("tap Cell Viability");
			Assert.Contains("ImageView #menu_share [image drawable/share]", host.Run("item list 0"));
			string o = host.Run("tap menu_share");
			// One tap on share must open exactly one chooser.
			Assert.Equal(1, App.Count(o, "act=android.intent.action.CHOOSER"));
			Assert.Contains("act=android.intent.action.SENDTO dat=mailto:?subject=Products%20from%20the%20Flow%20Cytometry%20app&body=", o);
			Assert.Contains("Fixable%20Viability%20Dyes%0A%0AProduct%20description%3A%0AAmine-reactive", o);
			Assert.Contains("LIVE%2FDEAD%20Fixable%20Red%20(L23102)", o);
			Assert.Contains("android.intent.extra.TITLE=\"Share product\"", o);
		}

		[Fact]
		public void FeedbackAndShareAppOpenTheirChoosers()
		{
			using var host = App.Start();
			host.Run("tap cart_icon");
			// Both entries are reached after tapping cart_icon; Feedback sends a mailto with an
			// empty body, and Share app sends a plain-text SEND.
			string o = host.Run("tap Feedback");
			Assert.Contains("act=android.intent.action.SENDTO dat=mailto:mobile%40shop.example?subject=Flow%20Cytometry%20App.%20Feedback&body= }", o);
			Assert.Contains("android.intent.extra.TITLE=\"Send email\"", o);
			o = host.Run("tap Share app");
			Assert.Contains("act=android.intent.action.SEND typ=text/plain", o);
			Assert.Contains("android.intent.extra.SUBJECT=\"Link to download the Flow Cytometry app\"", o);
			Assert.Contains("android.intent.extra.TEXT=\"I'm using the Flow Cytometry app.", o);
			Assert.Contains("android.intent.extra.TITLE=\"Share app\"", o);
		}
	}
}
