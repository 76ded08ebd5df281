/*
 * Shows one literature item, chosen by an index passed in the intent. It sets the publication as
 * the header and the long description as the body, adds an optional link button, and loads the
 * image in the background.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

using System.Threading.Tasks;
using Template.Core;
using Template.Core.Data;
using Shared;
using Android.Text;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Displays the description and image related to a specific literature object.
	/// </summary>
    [Android.App.ActivityAttribute(Label = "LiteratureScreen", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
	public class LiteratureScreen : BaseActivity
	{
		private FC_Literature literature;
		private TextView header, description;
		private ImageView literatureImage;
		
		public LiteratureScreen ()
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			screenName = Constants.LiteratureScreen;
			base.OnCreate (bundle);

			// The index arrives as a string extra and is converted to a 16-bit integer. A missing
			// extra converts to 0, which picks the first item, while non-numeric text throws.
			string launchedIndex = Intent.GetStringExtra("LiteratureIndex");
			
			literature = ParseModel.Literature[Convert.ToInt16(launchedIndex)];
			this.LayoutInflater.Inflate (Resource.Layout.LiteratureScreen, mContentHost);

			header = FindViewById<TextView>(Resource.Id.literatureHeader);
			literatureImage = FindViewById<ImageView>(Resource.Id.literatureImage);
			description = FindViewById<TextView>(Resource.Id.literatureDescription);

			header.SetFontStyle(Typography.Heading_2);
			description.SetFontStyle(Typography.Body);

			header.Text = literature.Publication;
			description.Text = literature.LongDescription;
			
			// The button is set up only when both the label and the link are present; otherwise it
			// keeps whatever the layout gives it.
			if (literature.CTALabel != null && literature.CTALink != null)
			{
				Button ctaButton = FindViewById<Button>(Resource.Id.adCTAButton);
				ctaButton.Text = literature.CTALabel;
				ctaButton.SetFontStyle(Typography.PrimaryCTAButton);
				
				ctaButton.Click += (sender, e) => 
				{
					// The tap is logged with its link before the viewing intent starts.
					Metrics.Track(Constants.UIAction, "Literature CTA Touch", literature.CTALink);
					var uri = Android.Net.Uri.Parse(literature.CTALink);
					var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
					StartActivity(intent);
				};
			}

			// This call is not awaited, so OnCreate returns while the image downloads, and the
			// view is filled in once the bytes arrive.
			ApplyImage (literatureImage);
		}

		private async Task ApplyImage(ImageView literatureImage)
		{
			Android.Graphics.Bitmap bm = null; 
			byte[] imgBytes = await ParseModel.webService.FetchImageBytesAsync(literature.PhoneImage);
			// A null result from the download leaves the image view unchanged.
			if (imgBytes != null) {
				bm = Android.Graphics.BitmapFactory.DecodeByteArray (imgBytes, 0, imgBytes.Length);
				literatureImage.SetImageBitmap (bm);
			}
		}
	}
}
