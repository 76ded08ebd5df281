/*
 * Holds the app's fixed strings: display name, store links, backend keys and servers, analytics
 * action and screen labels, email texts, checkout addresses and cache folders. It also has one
 * helper that tags a URL with the campaign query parameter. Several fields are built from earlier
 * ones during static initialization, so their declaration order matters.
 */
using System;

namespace Template.Core.Data
{
	public class Constants
	{
		public readonly static string AppName = "Flow Cytometry";

		public readonly static string iTunes_Url = "https://itunes.apple.com/us/app/cytometry/id494996119?ls=1&mt=8";
		public readonly static string GooglePlay_Url = "https://play.google.com/store/apps/details?id=air.com.taldevio.cytometry";
		public readonly static string GooglePlay_Badge = string.Empty;

       
		public readonly static string AppId = "YOUR_PARSE_APP_ID";
		public readonly static string MasterKey = "YOUR_PARSE_MASTER_KEY";
		public readonly static string WindowsKey = "YOUR_PARSE_WINDOWS_KEY";
		public readonly static string RestKey = "YOUR_PARSE_REST_KEY";
		public readonly static string ClientKey = "YOUR_PARSE_CLIENT_KEY";

		public readonly static string ParseDevServer = "http://203.0.113.10:1337/parse/";
		public readonly static string ParseDevAppId = "YOUR_PARSE_DEV_APP_ID";
        public readonly static string ParseProdServer = string.Empty;
        public readonly static string ParseProdAppId = "YOUR_PARSE_PROD_APP_ID";

		public readonly static string CIDQueryParam = "?CID=flowapp";

		public readonly static string XamarinInsightsToken = "YOUR_XAMARIN_INSIGHTS_TOKEN";
		public readonly static string UIAction = "uiAction";
		public readonly static string CalculatorAction = "Calculator";
		public readonly static string CartAction = "Cart";
		public readonly static string CategoryAction = "Category Click";
		public readonly static string AdCTAClick = "Ad Click";
		public readonly static string ShareClick = "Share Click";
		public readonly static string CartAdd = "Cart Add";
		public readonly static string CartRemove = "Cart Remove";
		public readonly static string NoScreen = "Unknown Screen";
		public readonly static string HomeScreen = "Home Screen";
		public readonly static string AdScreen = "Ad Screen";
		public readonly static string CartScreen = "Cart Screen";
		public readonly static string ProductScreen = "Product Screen";
        public readonly static string SubCategoryScreen = "Subcategory Screen";
        public readonly static string InfoScreen = "Info Screen";
		public readonly static string ProtocolsScreen = "Protocols Screen";
		public readonly static string LiteratureListScreen = "Literature List Screen";
		public readonly static string LiteratureScreen = "Literature Screen";
		public readonly static string RelatedScreen = "Related Screen";
		public readonly static string HamburgerClickLabel = "Hamburger Button Click";
		public readonly static string CheckoutClickLabel = "Checkout Button Click";
		public readonly static string EmailCartClickLabel = "Email Cart Button Click";
		public readonly static string ShareAppClickLabel = "Share App Button Click";
		public readonly static string FeedbackClickLabel = "Feedback Button Click";
		public readonly static string SendQuestionsClickLabel = "Questions Button Click";

		/// <summary>
		/// These are compile-time constants, unlike the readonly fields, so their values are copied
		/// into any code that uses them.
		/// </summary>
		public const string HIGH_DENSITY = "hd";
		public const string STANDARD_DENSITY = "standard";

		public readonly static string Mimetype = "message/rfc822";
		public readonly static string ChooserPopupTitle = "Send Email";

		/// <summary>
		/// Static readonly fields initialize in textual order, so AppName and GooglePlay_Url must
		/// stay declared above the strings formatted from them, or those strings would be built
		/// from null.
		/// </summary>
		public readonly static string CartEmailSubject = string.Format("Products from the {0} app", AppName);

		public readonly static string FeedbackEmailSubject = string.Format("{0} App. Feedback", AppName);
		public readonly static string FeedbackEmailRecipient = "mobile@shop.example";

		public readonly static string ShareAppEmailSubject = string.Format("Link to download the {0} app", AppName);
		public readonly static string ShareAppBody = string.Format("I'm using the {0} app. from Northwind Labs.\n\nGet it on Google Play™ now!\n\n{1}", AppName, GooglePlay_Url);
		public readonly static string ShareAppBodyHtml = string.Format("<html><body>I'm using the {0} app. from Northwind Labs.<br/><br/>Download it on Google Play™ now!<br/><br/>{1}</body></html>", AppName, GooglePlay_Url);
		/// <summary>
		/// The {0} is left in for a later string.Format with the product identifier; the CID
		/// parameter is already appended with its leading question mark.
		/// </summary>
		public readonly static string ShareProductUrl = "https://www.shop.example/order/catalog/product/{0}" + CIDQueryParam;

        public readonly static string CheckoutDesktopUrl = "https://www.shop.example/order/catalog/en/US/adirect/lt";
		public readonly static string CheckoutMobileUrl = "https://m.shop.example/order/catalog/en/US/adirect/lt";
        /// <summary>
        /// Formatting a single argument into {0} yields that argument unchanged;
        /// ExtraCheckoutParams starts with an ampersand so it can follow this query string.
        /// </summary>
        public readonly static string CheckoutParams = string.Format("{0}", "?cmd=BRIDADEXQuickOrderLanding");
        public readonly static string ExtraCheckoutParams = "&entryPoint=adirect&messageType=BRIDADEXQuickOrderLanding";

		public readonly static string Body = string.Format("You were sent the following products from the {0} mobile app:\n\n", AppName);



		public readonly static string DocumentsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		/// <summary>
		/// Steps up from the documents folder to a sibling Library/Caches folder; DataCache
		/// computes the same path for its CacheDir.
		/// </summary>
		public readonly static string CachesDirectory = System.IO.Path.Combine(DocumentsDirectory, "..", "Library", "Caches");
		/// <summary>
		/// Relative to the process working directory, matching DataCache.ResourcesDir.
		/// </summary>
		public readonly static string CachesInResourcesDirectory = "./Caches/";

		/// <summary>
		/// Appends the CID parameter unless the URL already contains the text CID anywhere,
		/// case-sensitively; url must not be null because Contains is called on it.
		/// </summary>
		public static string AddCIDToUrl(string url)
		{
			if (!url.Contains("CID"))
			{
				// With an existing query the leading question mark becomes an ampersand: "a?x=1"
				// gives "a?x=1&CID=flowapp", while "a" gives "a?CID=flowapp".
				if (url.Contains("?"))
				{
					url += Constants.CIDQueryParam.Replace('?', '&');
				}
				else
				{
					url += Constants.CIDQueryParam;
				}
			}

			return url;
		}
	}

	public class IPC {
		//Intent parameters
		public const string RelatedProductCatNo = "RelatedProductCatNo";
	}
}
