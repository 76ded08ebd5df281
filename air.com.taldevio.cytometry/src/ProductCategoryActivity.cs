/*
 * Shows one product category on three pages (Product, Details, Protocols) held in a ViewPager and
 * mirrored by a TabHost, and lets the user share the category by email. OnCreate loads the
 * category named by the ProductCategoryId extra, fills the pager and builds the tabs. It then
 * links the two widgets so that moving either one moves the other, and the isRecursive flag stops
 * each mirrored move from bouncing back. A View extra of ProtocolView opens the Protocols tab at
 * start.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;

using Android.Net;

using Template.Core.Data;
using Template.Core.BusinessAccess;
using Shared;

namespace air.com.taldevio.cytometry
{
	[Activity (Label = "ProductCategoryContainer", ScreenOrientation = ScreenOrientation.SensorPortrait, Theme="@style/MyTheme")]			
	public class ProductCategoryActivity : BaseActivity
	{
		private string productCategoryId;
		private FC_ProductCategory productCategory;

		private TabHost tabHost;
		private ViewPager pager;

		private bool isRecursive = false; //http://stackoverflow.com/questions/16077029/action-bar-tab-viewpager-cannot-get-swipe-gesture-working

		private static void  AddTab(Activity activity, TabHost tabHost, TabHost.TabSpec tabSpec) {
			tabSpec.SetContent(new TabFactory(activity));
			tabHost.AddTab(tabSpec);
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			this.LayoutInflater.Inflate (Resource.Layout.product_category, this.mContentHost);

			this.productCategoryId = this.Intent.GetStringExtra ("ProductCategoryId");
			this.productCategory = ParseModel.FindProductCategory (productCategoryId);

			var pagerAdapter = new ProductPagerAdapter (this, productCategory);

			pager = FindViewById<ViewPager>(Resource.Id.product_category_switcher);
			// With three pages, a limit of two keeps every page alive from any position, so a
			// swipe never rebuilds a page.
			pager.OffscreenPageLimit = 2;
			pager.Adapter = pagerAdapter;

			ShoppingCart.NotifyOfChange += NotifyOfChange;

			tabHost = FindViewById<TabHost> (Resource.Id.tabHost);
			InitializeTabHost(bundle);

			shareButton.Visibility = ViewStates.Visible;

			// A user swipe finds the flag false, sets it and moves the tab; the TabChanged that
			// follows finds it true, clears it and leaves the pager alone.
			pager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) => {
				if(isRecursive == false)
				{
					isRecursive = !isRecursive;
					tabHost.CurrentTab = e.Position ;
				}else
				{
					isRecursive = !isRecursive;
				}
			};

			tabHost.TabChanged += (object sender, TabHost.TabChangeEventArgs e) => {
				int position = 0;
				if(isRecursive == false)
				{
					// Tab ids map to pager positions 0 to 2, in the same order the tabs are added
					// in InitializeTabHost.
					switch(e.TabId)
					{
					case "Tab1" :
 						position = 0;
						break;
					case "Tab2" :
						position = 1;
						break;
					case "Tab3" :
						position = 2;
						break;
					}
					isRecursive = !isRecursive;

					pager.CurrentItem =(position);
				}else
				{
					isRecursive = !isRecursive;
				}
			};
			// Setting tab 2 raises TabChanged, which moves the pager to the Protocols page.
			if(this.Intent.GetStringExtra("View") != null && this.Intent.GetStringExtra("View") == "ProtocolView")
			{
				tabHost.CurrentTab = 2;
			}



		}

		private void InitializeTabHost (Bundle args) {
			tabHost.Setup ();
			AddTab (this, tabHost, tabHost.NewTabSpec ("Tab1").SetIndicator ("Product"));
			AddTab (this, tabHost, tabHost.NewTabSpec ("Tab2").SetIndicator ("Details"));
			AddTab (this, tabHost, tabHost.NewTabSpec ("Tab3").SetIndicator ("Protocols"));

			for (int i = 0; i < tabHost.TabWidget.TabCount; i++) {
				TextView tv = (TextView) tabHost.TabWidget.GetChildAt(i).FindViewById (Android.Resource.Id.Title);
				tv.SetFontStyle (Typography.Body);
				tv.SetTextColor (Color.White);
				tv.SetAllCaps (false);

			}
		}

		protected override void ShareButtonOnClicked (object sender, EventArgs e)
		{
			// uriText gets a mailto link with no recipient and a URI-encoded subject and body, set
			// before the base handler runs.
			this.uriText = string.Format("mailto:{0}?subject={1}&body={2}", string.Empty, Android.Net.Uri.Encode(ParseModel.ShareSubjectText), Android.Net.Uri.Encode(ParseModel.GetShareBodyText(productCategory)));
			base.ShareButtonOnClicked(sender, e);
		}

	}
}
