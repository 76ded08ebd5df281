/*
 * Builds a product category's information screen: the category travels XML-serialized in the
 * fragment's arguments and is parsed back on each use of pc. OnViewCreated styles the time and
 * heading labels, adds four section tables (Amount, Concentration, MW, Storage) and, for each
 * product of the category, calls AddComponents once per section to append one row per component
 * that has a value there. The related-products label shows a count and, when a list exists, opens
 * another screen. A nested AsyncTask downloads a PDF to a cache file and hands it to a viewer app.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AndroidHUD;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Net;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shared;
using Template.Core.Data;
using Template.Core.BusinessAccess;
using Java.Net;
using Java.IO;
using Uri = Android.Net.Uri;

namespace air.com.taldevio.cytometry
{
	public class ProductInfoFragment : Android.Support.V4.App.Fragment
	{
		FC_ProductCategory productCategory;
		IList<FC_Product> products;
		LinearLayout productDetailLinearLayout;
		LinearLayout amountPlaceholder, concentrationPlaceholder, mwPlaceholder, storagePlaceholder;
		/// <summary>
		/// Filled by AddComponents with CatNo as both key and value. Indexer assignment is used so
		/// a CatNo seen again overwrites instead of throwing.
		/// </summary>
		Dictionary<string, string> amountDict = new Dictionary<string, string>();
		Dictionary<string, string> concentrationDict = new Dictionary<string, string>();
		Dictionary<string, string> mwDict = new Dictionary<string, string>();
		Dictionary<string, string> storageDict = new Dictionary<string, string>();

		public ProductInfoFragment()
		{
		}

		/// <summary>
		/// Stores the category as an XML string under the "category" key, which is where pc reads
		/// it back, so this is the way to build a ready-to-show instance.
		/// </summary>
		public static ProductInfoFragment CreateInstance(FC_ProductCategory category)
		{
			var fragment = new ProductInfoFragment();

			var args = new Bundle ();
			args.PutString ("category", category.SerializeToXmlString ());
			fragment.Arguments = args;

			return fragment;
		}

		protected FC_ProductCategory pc {
			get {
				// Every read of pc deserializes the argument string again, so each pc.X in
				// OnViewCreated parses the XML anew and returns a separate object.
				return Arguments.GetString ("category", string.Empty).DeserializeXmlString<FC_ProductCategory> ();
			}
			set {
				if (productCategory == value)
					return;
				productCategory = value;	
			}
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.ProductInfoLayout, null);

			return view;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			Metrics.TrackScreen (Constants.InfoScreen);

			productDetailLinearLayout = view.FindViewById<LinearLayout> (Resource.Id.productInfoLinearLayout);

			var handsOnTimeLabel = (TextView)view.FindViewById (Resource.Id.handsOnTime).FindViewById(Resource.Id.introductionHeading);
			var totalTimeLabel = (TextView)view.FindViewById (Resource.Id.totalTime).FindViewById(Resource.Id.introductionHeading);
			var handsOnTimeText = (TextView)view.FindViewById (Resource.Id.handsOnTime).FindViewById (Resource.Id.introductionText);
			var totalTimeText = (TextView)view.FindViewById (Resource.Id.totalTime).FindViewById (Resource.Id.introductionText);

			var moreInfoLabel = view.FindViewById<TextView> (Resource.Id.productInformationHeading);
			var DownloadInfoTextView = view.FindViewById<TextView> (Resource.Id.downloadInfoTextView);
			var CertOfAnalysisTextView = view.FindViewById<TextView> (Resource.Id.certOfAnalysisTextView);
			var footerTextView = view.FindViewById<TextView> (Resource.Id.footerBibiliography);
			var relatedProductsLabel = view.FindViewById<TextView> (Resource.Id.relatedProductsLabel);

			// Each section header is inflated with the detail layout as parent for layout
			// parameters but not attached (false), and is added later in a fixed order.
			this.amountPlaceholder =
				(LinearLayout)this.Activity.LayoutInflater.Inflate (Resource.Layout.ProductInfoHeader, this.productDetailLinearLayout, false);

			this.concentrationPlaceholder =
				(LinearLayout)this.Activity.LayoutInflater.Inflate (Resource.Layout.ProductInfoHeader, this.productDetailLinearLayout, false);

			this.mwPlaceholder = 
				(LinearLayout)this.Activity.LayoutInflater.Inflate (Resource.Layout.ProductInfoHeader, this.productDetailLinearLayout, false);

			this.storagePlaceholder = 
				(LinearLayout)this.Activity.LayoutInflater.Inflate (Resource.Layout.ProductInfoHeader, this.productDetailLinearLayout, false);

			totalTimeLabel.Typeface = handsOnTimeLabel.Typeface = BrandFont.Medium_Typeface;
			totalTimeLabel.TextSize = handsOnTimeLabel.TextSize = 12;

			totalTimeText.Typeface = handsOnTimeText.Typeface = BrandFont.Bold_Typeface;
			totalTimeText.TextSize = handsOnTimeText.TextSize = 20;

			view.FindViewById<TextView> (Resource.Id.descriptionTextView).SetFontStyle (Typography.Body);

			moreInfoLabel.Typeface = DownloadInfoTextView.Typeface = CertOfAnalysisTextView.Typeface = BrandFont.Bold_Typeface;
			moreInfoLabel.TextSize = DownloadInfoTextView.TextSize = CertOfAnalysisTextView.TextSize = Typography.Body.FontSize;
			
			view.FindViewById<TextView> (Resource.Id.descriptionTextView).SetTextColor (Color.Rgb (87, 87, 87));
			moreInfoLabel.SetTextColor (Color.Rgb (87, 87, 87));
			DownloadInfoTextView.SetTextColor (Color.Rgb (87, 87, 87));
			CertOfAnalysisTextView.SetTextColor (Color.Rgb (87, 87, 87));

			footerTextView.SetFontStyle (Typography.Legal);

			((TextView)this.amountPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetFontStyle (Typography.TableSectionHeader);
			((TextView)this.concentrationPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetFontStyle (Typography.TableSectionHeader);
			((TextView)this.mwPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetFontStyle (Typography.TableSectionHeader);
			((TextView)this.storagePlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetFontStyle (Typography.TableSectionHeader);

			((TextView)this.amountPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetTextColor (Color.Rgb (99, 99, 99));
			((TextView)this.concentrationPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetTextColor (Color.Rgb (99, 99, 99));
			((TextView)this.mwPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetTextColor (Color.Rgb (99, 99, 99));
			((TextView)this.storagePlaceholder.FindViewById (Resource.Id.firstColumnLabel)).SetTextColor (Color.Rgb (99, 99, 99));

			((TextView)this.amountPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).Text = "Amount";
			((TextView)this.concentrationPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).Text = "Concentration";
			((TextView)this.mwPlaceholder.FindViewById (Resource.Id.firstColumnLabel)).Text = "MW";
			((TextView)this.storagePlaceholder.FindViewById (Resource.Id.firstColumnLabel)).Text = "Storage";
			totalTimeLabel.Text = "TOTAL TIME";
			// The null-conditional leaves the text null when HandsOnTime is missing. A value such
			// as "45 min" shows as "45 MIN".
			handsOnTimeText.Text = pc.HandsOnTime?.Replace ("min", "MIN");
			if (pc.TotalTime != null) {
				totalTimeText.Text = pc.TotalTime.Replace ("min", "MIN");
			} else {
				// A missing total time still shows the unit, unlike the hands-on label above,
				// which stays empty.
				totalTimeText.Text = "MIN";
			}
			// This add order sets the on-screen order of the four section tables. Rows are
			// appended into these headers later by AddComponents.
			this.productDetailLinearLayout.AddView (this.amountPlaceholder);
			this.productDetailLinearLayout.AddView (this.concentrationPlaceholder);
			this.productDetailLinearLayout.AddView (this.mwPlaceholder);
			this.productDetailLinearLayout.AddView (this.storagePlaceholder);

			products = ParseModel.ProductsFor (pc.Id);

			// Each product is visited once for each of the four sections, so every section table
			// lists rows grouped by product in product order.
			foreach (FC_Product p in products) {
				AddComponents(this.amountPlaceholder, p, "Amount");
				AddComponents(this.concentrationPlaceholder, p, "Concentration");
				AddComponents(this.mwPlaceholder, p, "MW");
				AddComponents(this.storagePlaceholder, p, "Storage");
			}

			if (pc.RelatedProductCatNo != null) {
				// The count is the number of comma-separated entries, e.g. "A1,B2,C3" gives
				// "Related Products (3)". The click handler is attached only here, so with no list
				// the label is inert.
				relatedProductsLabel.Text = "Related Products (" + System.Convert.ToString (pc.RelatedProductCatNo.Split (',').Length) + ")";

				relatedProductsLabel.Click += new EventHandler (relatedProductsLabel_Click);
			} else {
				relatedProductsLabel.Text = "Related Products (0)";
			}
			relatedProductsLabel.SetFontStyle (Typography.Heading_3);
		}

		/// <summary>
		/// Appends one row to componentsPlaceholder for each component of p whose field for section
		/// is non-empty. The section string picks both the filter in the first switch and the value
		/// shown in the second, so both switches must use the same names. A product with no
		/// components adds nothing.
		/// </summary>
		protected void AddComponents(LinearLayout componentsPlaceholder, FC_Product p, string section) {
			IList<FC_Component> infoList = ParseModel.InfoFor(p);
			if (infoList.Count == 0) {
				return;
			}
			foreach (FC_Component ci in infoList) {
				// continue skips the whole component when its section value is null or empty, so
				// no row is built for it. break records the CatNo and goes on to build the row.
				switch (section) {
				case "Amount":
					if (ci.Amount == null || ci.Amount == string.Empty) {
						continue;
					}
					amountDict [ci.CatNo] = ci.CatNo;
					break;
				case "Concentration":
					if (ci.Concentration == null || ci.Concentration == string.Empty) {
						continue;
					}
					concentrationDict [ci.CatNo] = ci.CatNo;
					break;
				case "MW":
					if (ci.MW == null || ci.MW == string.Empty) {
						continue;
					}
					mwDict[ci.CatNo] = ci.CatNo;
					break;
				case "Storage":
					if (ci.StorageTemp == null || ci.StorageTemp == string.Empty) {
						continue;
					}
					storageDict[ci.CatNo] = ci.CatNo;
					break;
				}
				View productInfoRowView = this.Activity.LayoutInflater.Inflate (Resource.Layout.ProductInfoRow, this.productDetailLinearLayout, false);
				TextView productLabel = productInfoRowView.FindViewById<TextView> (Resource.Id.productId);
				// A component with its own ComponentString is labelled with it (formatted);
				// otherwise the row falls back to the product's abbreviated name.
				if (ci.ComponentString != string.Empty && ci.ComponentString != null) {
					productLabel.SetText(ci.ComponentString.ConvertMolecularFormula(), TextView.BufferType.Normal);	
				} else {
					productLabel.SetText (p.AbbName, TextView.BufferType.Normal);
				}

				productLabel.SetFontStyle (Typography.TableSubLabel);

				productLabel = productInfoRowView.FindViewById<TextView> (Resource.Id.result);
				productLabel.SetFontStyle (Typography.TableSubLabel);

				switch (section) {
				case "Amount":
					productLabel.Text = ci.Amount;
					break;
				case "Concentration":
					// Only Concentration is rendered as HTML into a spannable buffer; the other
					// sections show their raw string.
					productLabel.SetText (Html.FromHtml (ci.Concentration.ConvertAll()), TextView.BufferType.Spannable);
					break;
				case "MW":
					productLabel.Text = ci.MW;
					break;
				case "Storage":
					productLabel.Text = ci.StorageTemp;
					break;
				}

				LinearLayout swatchView = (LinearLayout)productInfoRowView.FindViewById (Resource.Id.swatches);
				String colorString = string.Empty;
				// Colours follow the same choice as the label: the component's own colours when it
				// has a ComponentString, else the product's.
				if (ci.ComponentString != string.Empty && ci.ComponentString != null) {
					colorString = ci.Colors;
				} else {
					colorString = p.Colors;
				}
				if (colorString != null) {
					ColorsView cv = new ColorsView (Activity.BaseContext);
					cv.ColorString = colorString;
					swatchView.AddView (cv);
				} else if (swatchView.Parent != null) {
					((ViewGroup)swatchView.Parent).RemoveView(swatchView);
				}

				componentsPlaceholder.AddView (productInfoRowView);
				System.Console.Write (string.Empty);
			}
		}

		/// <summary>
		/// Downloads the document at a URL into a local cache file in the background, then opens it
		/// on the UI thread with any app that views PDFs.
		/// </summary>
		private class DownloadAndShowPdfTask : AsyncTask<int, int, int> {
			private Activity Activity;
			private string CachePath;
			private string _url;
			public DownloadAndShowPdfTask(string url, string cachePath, Activity activity){
				_url = url;
				// ".pdf" is appended here, so callers pass the cache path without an extension.
				CachePath = cachePath + ".pdf";
				Activity = activity;
			}

			protected override void OnPreExecute ()
			{
				base.OnPreExecute ();
			}
			protected override int RunInBackground (params int[] integers)
			{
				var url = new Java.Net.URL (_url);
				// An existing file counts as cached and is opened without downloading; a failed
				// download deletes its partial file.
				if (!System.IO.File.Exists (CachePath)) {
					try {
						using (var s = url.OpenStream ()) {
							lock (Activity) {
								using (System.IO.FileStream fileStream = new System.IO.FileStream (CachePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read)) {
									int length;
									byte[] buffer = new byte[1024];
									// Copies the stream in 1024-byte chunks until Read returns 0
									// at end of stream.
									while ((length = s.Read (buffer, 0, 1024)) != 0) {
										fileStream.Write (buffer, 0, length);
									}
								}
							}
						}
					} catch (Exception e) {
						System.IO.File.Delete (CachePath);
						return -1;
					}
				}
				// Any value other than -1 is treated as success by OnPostExecute. This is also
				// returned when the file was already cached.
				return 42;
			}

			protected override void OnPostExecute (int result)
			{
				if (result != -1) {
					try {
						// The cached file is passed as a file Uri with the PDF MIME type so the
						// system picks a PDF viewer.
						Uri path = Uri.FromFile (new Java.IO.File(CachePath));
						Intent intent = new Intent (Intent.ActionView);
						intent.SetDataAndType (path, "application/pdf");
						Activity.StartActivity (intent);
					} catch (Exception e) {
						// StartActivity throws when no installed app handles the intent; this
						// toast covers that case.
						AndHUD.Shared.ShowToast(Activity, "A PDF reader application is required to view this document.", MaskType.Clear, TimeSpan.FromSeconds(3), true);
					}
				} else {
					AndHUD.Shared.ShowToast(Activity, "Error while downloading document.", MaskType.Clear, TimeSpan.FromSeconds(3), true);
				}
			}
		}

		void relatedProductsLabel_Click (object sender, EventArgs e)
		{
			var intent = new Intent (this.Activity, typeof(RelatedProductsScreen));
			// Passes the raw comma-separated list whose length was counted for the label.
			intent.PutExtra ("RelatedProductCatNo", pc.RelatedProductCatNo);
			Activity.StartActivity (intent);
		}
	}
}
