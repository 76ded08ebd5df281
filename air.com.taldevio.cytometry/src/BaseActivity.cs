/*
 * Sets up the shared screen frame: a toolbar, a slide-out drawer holding the shopping cart list,
 * share and feedback links, and a cart count badge. OnCreate inflates the Base layout, looks up
 * every view, styles them and attaches all click handlers. The activity subscribes to
 * ShoppingCart.NotifyOfChange so the cart list and badge refresh when the cart changes, and it
 * unsubscribes in OnDestroy. Subclasses pass their screen name for tracking through screenName,
 * and the product link for the toolbar share button through uriText.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Content;

using Shared;
using Template.Core.Data;

using File = Java.IO.File;

using Android.Support.V4.App;
using Android.Graphics;
using Android.Support.V4.View;
using System.Collections.Generic;
using Android.Net;
using System.IO;

using Java.IO; 
using Java.Net;
using Android.Content.PM;
using Android.Graphics.Drawables;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Base for screens that need the toolbar, the cart drawer and analytics lifecycle tracking;
	/// subclasses put their own views into mContentHost.
	/// </summary>
	[Activity(Theme = "@style/MyTheme")]
	public class BaseActivity : AppCompatActivity
	{
		public GridViewAdapter       mAdapter;
        public ViewPager             mPager;
        public PageIndicator         mIndicator;
        protected ShoppingCartListAdapter    cartListAdapter;

        protected Android.Support.V7.Widget.Toolbar                    mToolbar;
        protected Android.Support.V7.App.ActionBarDrawerToggle      mDrawerToggle;
        protected DrawerLayout               mDrawerLayout;
        protected LinearLayout               mDrawer;
        protected LinearLayout               feedback;
        protected TextView                   feedbackText;
        protected LinearLayout               shareApp;
        protected TextView                   shareAppText;

        protected ListView                   cartListView;
        protected LinearLayout               mContentHost;
        protected TextView                   mToolbarTitle;
        protected Button                     emailButton;
        protected Button                     checkoutButton;
        protected string                     screenName;
        protected ImageView                  shareButton;
        protected RelativeLayout             cartIconLayout;
        protected TextView                   badgeTextView;
        /// <summary>
        /// Reused by every tap on the share button, which replaces its data with a URI parsed from
        /// uriText.
        /// </summary>
        protected Intent                     emailIntent = new Intent(Intent.ActionSendto);
        /// <summary>
        /// Subclasses assign this before the share button is tapped, because ShareButtonOnClicked
        /// parses it only at tap time.
        /// </summary>
        protected string                     uriText = String.Empty;
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            SetContentView (Resource.Layout.Base);
            // A subclass must assign screenName before calling base.OnCreate, or this screen view
            // is not tracked.
            if (screenName != null)
            {                
                Metrics.TrackScreen(screenName);
            }
            mContentHost = FindViewById<LinearLayout>(Resource.Id.content_host);
            mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            mDrawer = FindViewById<LinearLayout>(Resource.Id.drawer);
            cartListView = FindViewById<ListView>(Resource.Id.cart_list);
            // The cart icon, badge and share button sit inside the toolbar layout, so they are
            // looked up on mToolbar instead of on the activity.
            cartIconLayout = mToolbar.FindViewById<RelativeLayout>(Resource.Id.cart_icon);
            badgeTextView = mToolbar.FindViewById<TextView>(Resource.Id.badge_textview);
            emailButton = FindViewById<Button>(Resource.Id.email_button);
            checkoutButton = FindViewById<Button>(Resource.Id.checkout_button);
            shareButton = mToolbar.FindViewById<ImageView>(Resource.Id.menu_share);
            if (mToolbar != null)
            {
                SetSupportActionBar(mToolbar);
            }
            // Must run after SetSupportActionBar, because configureDrawer reads SupportActionBar
            // and assigns mToolbarTitle, which SetTitle needs.
            configureDrawer();

            feedback = FindViewById<LinearLayout>(Resource.Id.feedback_button);
            feedbackText = FindViewById<TextView>(Resource.Id.feedback_button_label);
            feedback.Click += onFeedbackClick;

            shareApp = FindViewById<LinearLayout>(Resource.Id.share_app);
            shareAppText = FindViewById<TextView>(Resource.Id.share_app_text);
            shareApp.Click += onShareClick;

            shareButton.Click += new EventHandler(ShareButtonOnClicked);
            feedbackText.SetFontStyle(Shared.Typography.Button);
            shareAppText.SetFontStyle(Shared.Typography.Button);
            cartListAdapter = new ShoppingCartListAdapter(this);

            cartListView.Adapter = cartListAdapter;            
            emailButton.SetFontStyle(Shared.Typography.WhiteCTAButton);
            checkoutButton.SetFontStyle(Shared.Typography.GreenCTAButton);

            // Removed again in OnDestroy, so a destroyed activity no longer gets cart change
            // callbacks.
            ShoppingCart.NotifyOfChange += NotifyOfChange;

            // Initial sync, so the list and badge match the cart before any change event arrives.
            NotifyOfChange();
            this.cartIconLayout.Click += delegate(object sender, EventArgs e)
            {
                if (mDrawerLayout.IsDrawerOpen(mDrawer))
                {
                    mDrawerLayout.CloseDrawer(mDrawer);

                }
                else
                {
                    mDrawerLayout.OpenDrawer(mDrawer);
                }
            };

            // The row position is used directly as an index into ShoppingCart.Items, so the
            // adapter rows must be in the same order as that list.
            cartListView.ItemLongClick += (object sender, AdapterView.ItemLongClickEventArgs e) => {
                string catNo = ShoppingCart.Items[e.Position].ToString();
                TipButtonOnClick(catNo);
            };

            // Opens the category of the tapped product, but only after the drawer has finished
            // closing; a product that can no longer be found is only logged.
            cartListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
                string catNo = ShoppingCart.Items[e.Position].ToString();
                FC_Product prod = ParseModel.FindProduct(catNo);
                var categoryID = prod == null ? null : prod.ProductCategoryId;
                var intent = new Intent(this, typeof(ProductCategoryActivity));
                if(prod != null)
                {
                    intent.PutExtra("ProductCategoryId", categoryID);
                    mDrawerLayout.CloseDrawer(mDrawer);
                    DelayIntent(intent);
                }
                else
                {
                    System.Console.WriteLine("{0} does not appear to exist anymore", catNo);
                }
            }; 

            // Sends the cart text through any app that accepts ACTION_SEND of plain text, with no
            // chooser.
            emailButton.Click += (object sender, EventArgs e) => {
                Metrics.TrackAction(Constants.UIAction, Constants.EmailCartClickLabel, String.Empty);
                var shareBodyText = ShoppingCart.GetShareBodyText ();
                var email = new Intent (Intent.ActionSend);
                email.PutExtra(Intent.ExtraSubject, Constants.CartEmailSubject);
                email.PutExtra (Intent.ExtraText, shareBodyText);
                email.SetType ("text/plain");
                this.StartActivity (email);
            };

            // Builds the checkout URL from the cart, one sku/qty pair per distinct catalog number,
            // with quantity always 1. For example, items "12-345", "12-345", "67-8" give
            // "&sku%401=12345&qty1=1&sku%402=678&qty2=1" and then "&rowId=2".
            checkoutButton.Click += (object sender, EventArgs e) => {
                Metrics.TrackAction(Constants.UIAction, Constants.CheckoutClickLabel, String.Empty);
                // This local uriText hides the field of the same name, so the share button link is
                // not changed.
                var uriText =String.Format("{0}{1}{2}", Constants.CheckoutMobileUrl, Constants.CheckoutParams, Constants.ExtraCheckoutParams);                
                var productCodes = new Dictionary<string, string>();
                var tempUrl = String.Empty;
                var count = 0;
                foreach (var catNo in ShoppingCart.Items) 
                {
                    // The dictionary is used only as a set, so duplicate catalog numbers add no
                    // second pair and do not raise count.
                    if(!productCodes.ContainsKey(catNo))
                    {
                        count++;
                        tempUrl = tempUrl + "&sku%40" + count + "=" + catNo.Replace("-", String.Empty) + "&qty" + count + "=1";
                        productCodes[catNo] = catNo;
                    }
                }
                uriText = uriText + tempUrl;
                uriText = uriText + "&rowId=" + count;
                var uri = Android.Net.Uri.Parse (uriText);
                var intent = new Intent (Intent.ActionView);
                intent.SetData (uri);
                this.StartActivity (intent);
            };          
        }
        /// <summary>
        /// The badge is refreshed on every resume, in addition to the cart change callbacks.
        /// </summary>
        protected override void OnResume ()
        {
            base.OnResume ();
            UpdateBadge ();
			Shared.Metrics.CollectLifecycleData(this);
        }

		protected override void OnPause ()
		{
			base.OnPause();
			Shared.Metrics.PauseCollectingLifecycleData();
		}
        /// <summary>
        /// Unsubscribes before base teardown so that no cart change reaches this activity's adapter
        /// once it is destroyed.
        /// </summary>
        protected override void OnDestroy ()
        {
            ShoppingCart.NotifyOfChange -= NotifyOfChange;
            base.OnDestroy ();
        }

        /// <summary>
        /// Starts the intent once, at the next DrawerClosed event. The handler is declared as null
        /// first so the lambda can refer to itself and remove itself after that one run. If the
        /// drawer never closes, the intent never starts.
        /// </summary>
        void DelayIntent (Intent intent) 
        {
            EventHandler<DrawerLayout.DrawerClosedEventArgs> handler = null;
            handler = (object sender, DrawerLayout.DrawerClosedEventArgs e) => 
            {
                mDrawerLayout.DrawerClosed -= handler;
                StartActivity (intent);
            };
            mDrawerLayout.DrawerClosed += handler;
        }
        

        /// <summary>
        /// Confirms before removing a cart item. SetButton and SetButton2 place Cancel and Remove
        /// in two different button slots of the dialog.
        /// </summary>
        void TipButtonOnClick (String catNo) 
        { 
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Android.App.AlertDialog.ThemeDeviceDefaultLight);
            Android.App.AlertDialog alertDialog = builder.Create();
            alertDialog.SetTitle("Remove");
            alertDialog.SetMessage(String.Format("Are you sure you want to remove {0}?", catNo));
            alertDialog.SetButton ("Cancel", (s, e2) => {
                alertDialog.Dismiss();
            });
            alertDialog.SetButton2 ("Remove", (s, e2) => {
                ShoppingCart.Remove(catNo);
                alertDialog.Dismiss();
            });
            alertDialog.Show();
        }

        /// <summary>
        /// Shows the number of cart entries, counting duplicates, and hides the badge completely
        /// when the cart is empty, so it takes no space.
        /// </summary>
        public void UpdateBadge()
        {
            if(ShoppingCart.Items.Count > 0)
            {
                badgeTextView.Visibility = ViewStates.Visible;
                badgeTextView.SetTypeface(Shared.BrandFont.Bold_Typeface, TypefaceStyle.Normal);
                badgeTextView.Text = ShoppingCart.Items.Count.ToString();
            }
            else
            {
                badgeTextView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Handler for cart changes: reloads the drawer list from the cart and recomputes the
        /// badge.
        /// </summary>
        public void NotifyOfChange ()
		{    
            cartListAdapter.NotifyDataSetChanged ();
            UpdateBadge ();
        }

        /// <summary>
        /// Depends on mToolbarTitle, which configureDrawer sets only when a toolbar exists. The
        /// fixed size of 17 replaces the Typography.Title size applied there.
        /// </summary>
        public void SetTitle(String text)
        {
            mToolbarTitle.Text = text;
            mToolbarTitle.SetTypeface(Shared.BrandFont.Medium_Typeface, TypefaceStyle.Normal);
            mToolbarTitle.TextSize = 17;
        }

        /// <summary>
        /// The mask keeps only the screen size bits, so both large and xlarge layouts count as
        /// tablets.
        /// </summary>
        public bool IsTablet
        {
            get
            {
                return (Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) >= Android.Content.Res.ScreenLayout.SizeLarge;
            }
        }

        /// <summary>
        /// The drawer toggle listens to drawer events and SyncState matches its indicator to the
        /// current drawer state. The home indicator is then replaced by a back arrow tinted white
        /// with SrcAtop. The scrim is black at alpha 200 of 255, about 78 percent opacity.
        /// </summary>
        void configureDrawer() 
        {
            mDrawerToggle = new Android.Support.V7.App.ActionBarDrawerToggle (this, mDrawerLayout, Resource.String.open, Resource.String.close);
            mDrawerLayout.SetDrawerListener(mDrawerToggle);
            mDrawerToggle.SyncState();
            if (mToolbar != null)
            {
				SupportActionBar.SetHomeButtonEnabled (false);
				SupportActionBar.SetDisplayShowTitleEnabled (false);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				Drawable icon = Resources.GetDrawable (Resource.Drawable.genericBackArrow);
				icon.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
				SupportActionBar.SetHomeAsUpIndicator (icon);
                mToolbarTitle = mToolbar.FindViewById<TextView>(Resource.Id.toolbarTitle);
                mToolbarTitle.Typeface = Typography.Title.Typeface;
                mToolbarTitle.SetTextColor(Typography.Title.Color.ToAndroidColor());
                mToolbarTitle.TextSize = Typography.Title.FontSize;
            }
            mDrawerLayout.SetScrimColor (Color.Argb(200, 0, 0, 0));
        }
        /// <summary>
        /// The home (up) arrow first closes an open drawer and otherwise acts as the system back
        /// button. Other menu items go to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected (IMenuItem item){
            switch (item.ItemId) {
			case Android.Resource.Id.Home: 
				{
					if (mDrawerLayout.IsDrawerOpen (mDrawer)) {
						mDrawerLayout.CloseDrawer (mDrawer);
					} else {
						OnBackPressed ();
					}
                    return true;
                }
            }
            return base.OnOptionsItemSelected (item);
        }
        /// <summary>
        /// Same open or close logic as the cart icon click handler in OnCreate.
        /// </summary>
        void toggleDrawer()
        {
            if (mDrawerLayout.IsDrawerOpen(mDrawer)) 
            {
                mDrawerLayout.CloseDrawer(mDrawer);
            }
            else 
            {
                mDrawerLayout.OpenDrawer(mDrawer);
            }
        }

        /// <summary>
        /// Lets the user pick any app that accepts plain text to share the app message. The tap is
        /// recorded after the chooser is started.
        /// </summary>
        private void onShareClick(object sender, EventArgs e) 
        {
            var email = new Intent (Intent.ActionSend);
            email.PutExtra(Intent.ExtraSubject, Constants.ShareAppEmailSubject);
            email.PutExtra (Intent.ExtraText, Constants.ShareAppBody);
            email.SetType ("text/plain");
            this.StartActivity(Intent.CreateChooser(email, "Share app"));
            Metrics.TrackAction(Constants.UIAction, Constants.ShareAppClickLabel, String.Empty);
        }

        /// <summary>
        /// A mailto URI with ACTION_SENDTO limits the chooser to email apps. Recipient and subject
        /// are URI-encoded so spaces or symbols do not break the query. The body is left empty.
        /// </summary>
        private void onFeedbackClick(object sender, EventArgs e) 
        {
            var email = new Intent (Intent.ActionSendto);
            var uriText = String.Format("mailto:{0}?subject={1}&body={2}", 
                Android.Net.Uri.Encode (Constants.FeedbackEmailRecipient), 
                Android.Net.Uri.Encode (Constants.FeedbackEmailSubject), 
                String.Empty);

            var uri = Android.Net.Uri.Parse (uriText);
            email.SetData (uri);
            this.StartActivity(Intent.CreateChooser(email, "Send email"));
            Metrics.TrackAction(Constants.UIAction, Constants.FeedbackClickLabel, String.Empty);
        }

        /// <summary>
        /// Virtual so subclasses can replace how a product is shared.
        /// </summary>
        protected virtual void ShareButtonOnClicked(object sender, EventArgs e) 
		{
            var uri = Android.Net.Uri.Parse (uriText);
            emailIntent.SetData (uri);
            // Checks for a matching app first, because StartActivity throws if no activity can
            // handle the intent. When none is found, the tap is ignored and not tracked.
            IList<ResolveInfo> activities = BaseContext.PackageManager.QueryIntentActivities (emailIntent, 0);
            if (activities != null && activities.Count > 0) 
            {
                StartActivity (Intent.CreateChooser(emailIntent, "Share product"));
                Metrics.TrackAction(Constants.ShareClick, screenName == null? String.Empty : screenName, String.Empty);
            }
        }
	}
}
