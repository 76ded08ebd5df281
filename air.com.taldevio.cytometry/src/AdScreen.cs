using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Net;
using System;
using System.Threading.Tasks;

using Template.Core.Data;

using Template.Core;
using Shared;
using Android.Graphics;


namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Used to display an ad that was selected from the Ad carousel or the left hand nav
	/// </summary>
	[Android.App.ActivityAttribute(Label="AdScreen", Theme="@style/MyTheme")]
	public class AdScreen : BaseActivity
	{
		FC_Ad ad;
		TextView header, description;
		ImageView adImage;
		Button ctaButton;

		/// <summary>
		/// Maps a button to its link index, so a click handler can find its URL through the sender.
		/// </summary>
		Dictionary<Button, int> ctaDict = new Dictionary<Button, int>();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="air.com.taldevio.cytometry.AdScreen"/> class.
		/// </summary>
		public AdScreen ()
		{
		}

		/// <summary>
		/// Called when the Android activity is created. This method is responisible for setting up things that only 
		/// need to be set up at creation. 
		/// </summary>
		/// <param name="bundle">Bundle.</param>
		protected override void OnCreate (Bundle bundle)
		{
			screenName = Constants.AdScreen;
			base.OnCreate (bundle);
			string launchedIndex = Intent.GetStringExtra("AdIndex");
			// AdIndex is a string extra turned into an index into ParseModel.Ads. It throws when
			// the text is not a number or the index is out of range.
			ad = ParseModel.Ads[Convert.ToInt16(launchedIndex)];
			
			this.LayoutInflater.Inflate (Resource.Layout.AdScreen, mContentHost);
			
			header = FindViewById<TextView>(Resource.Id.adHeader);
			adImage = FindViewById<ImageView>(Resource.Id.adImage);
			description = FindViewById<TextView>(Resource.Id.adDescription);
			ctaButton = FindViewById<Button>(Resource.Id.adCTAButton);
			
			header.SetFontStyle(Typography.Heading_2);
			description.SetFontStyle(Typography.Body);
			
			header.Text = ad.LandingHeader;
			// The trailing newline adds space after the description.
			description.Text = ad.Description + "\n";
			// One button per link: the layout's button for the first, a new one beside it for each
			// further link, and each handler finds its link through the dictionary.
			for (int i = 0; i < ad.LinkUrls.Count; i ++)
			{
				Button button = ctaButton;
				if (i > 0)
				{
					button = new Button(this);
					((ViewGroup)ctaButton.Parent).AddView(button);
				}
				button.Text = ad.LinkLabels[i];
				button.SetFontStyle(Typography.PrimaryCTAButton);
				ctaDict[button] = i;
				
				button.Click += (sender, e) => 
				{
					var uri = Android.Net.Uri.Parse(ad.LinkUrls[ctaDict[(Button)sender]]);
					var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
					StartActivity(intent);
					Metrics.Track(Constants.UIAction, "Ad CTA Tap", ad.LinkUrls[ctaDict[(Button)sender]]);
				};
			}

			ApplyImage(adImage);
		}

		private async Task ApplyImage(ImageView adImage)
		{
			Bitmap bm = null;
			byte[] imgBytes = await ParseModel.webService.FetchImageBytesAsync(ad.LandingImageSmartphone);
			if (imgBytes != null){
				bm = BitmapFactory.DecodeByteArray (imgBytes, 0, imgBytes.Length);
				adImage.SetImageBitmap(bm);
			}
		}
	}
}
