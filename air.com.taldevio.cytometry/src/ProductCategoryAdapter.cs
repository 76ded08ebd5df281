using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Template.Core.Data;
using Shared;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// ProductCatgoryAdapter is an android adapter used for displaying the list of Products Categories. It takes in as self
	/// an android.content.Context, int, int and a IList<FC_ProductCategory> object.
	/// </summary>
	#pragma warning disable 618
	class ProductCategoryAdapter : ArrayAdapter
	#pragma warning restore 618
	{
		private Context mContext;
		private IList<FC_ProductCategory> itemsSource;
		/// <summary>
		/// -1 means no row is highlighted, since list positions start at 0.
		/// </summary>
		private int lastSelectedPosition = -1;
		/// <summary>
		/// The highlighted row view is held here so its background can be cleared when another row
		/// is picked.
		/// </summary>
		private View lastSelectedRow;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="air.com.taldevio.cytometry.ProductCategoryAdapter"/> class.
		/// </summary>
		/// <param name="c">The android.content.Context.</param>
		/// <param name="resource">The resource.</param>
		/// <param name="textViewResourceId">The text view resource identifier.</param>
		/// <param name="source">The source.</param>
		public ProductCategoryAdapter (Context c, int resource, int textViewResourceId, IList<FC_ProductCategory> source) 
		:base (c, resource, textViewResourceId)
		{
		    mContext = c;   
			ItemsSource = source;
		}

		/// <summary>
		/// Gets or sets the items source, setting the items source will always reset the lastSelectedPosition
		/// </summary>
		/// <value>The items source.</value>
		public IList<FC_ProductCategory> ItemsSource
		{
			get{ return itemsSource; }
			set{
				itemsSource = value;
				// A new list can hold different rows at the same positions, so the old highlight
				// is dropped.
				lastSelectedPosition = -1;
			}
		}

		/// <summary>
		/// Sets the selected item.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public void SetSelectedItem(Android.Widget.AdapterView.ItemClickEventArgs args)
		{
			// A tap on the row already highlighted changes nothing, and returning early keeps
			// lastSelectedRow pointing at that view.
			if (lastSelectedPosition == args.Position)
				return;

			lastSelectedPosition = args.Position;
			// The new row is highlighted before the old one is cleared, so some row always shows
			// as selected.
			args.View.SetBackgroundColor (Android.Graphics.Color.ParseColor ("#33999999"));
			if (lastSelectedRow != null)
				lastSelectedRow.SetBackgroundColor (Android.Graphics.Color.Transparent);
			lastSelectedRow = args.View;
		}

		/// <summary>
		/// When overridden in a derived class, gets the number of items in the data set represented by the Adapter.
		/// </summary>
		/// <returns>The count.</returns>
		public override int Count {
			// Count reads ItemsSource, so a null source throws here the first time the list is
			// measured.
			get { return ItemsSource.Count; }
		}

		/// <summary>
		/// Gets the item, currently not used.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="position">Position.</param>
		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

		/// <summary>
		/// Gets the item identifier, not used.
		/// </summary>
		/// <returns>The item identifier.</returns>
		/// <param name="position">Position.</param>
		public override long GetItemId (int position)
		{
			return 0;
		}

		/// <summary>
		/// Gets the product category identifier.
		/// </summary>
		/// <returns>The product category identifier.</returns>
		/// <param name="position">Position.</param>
		public string GetProductCategoryId(int position)
		{
			return ItemsSource[position].Id;
		}

		/// <summary>
		/// Gets the product category.
		/// </summary>
		/// <returns>The product category.</returns>
		/// <param name="position">Position.</param>
		public FC_ProductCategory GetProductCategory(int position)
		{
			return ItemsSource [position];
		}

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <returns>The view.</returns>
		/// <param name="position">Position.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			FC_ProductCategory productCategory = ItemsSource [position];
			LayoutInflater inflater = (LayoutInflater) mContext.GetSystemService (Context.LayoutInflaterService);
			// A recycled row keeps the background and texts of its last position, so every field
			// below is set again on each call.
			View view = (convertView == null) ? inflater.Inflate (Resource.Layout.ProductCategoryRow, parent, false) : convertView;
			
			// The highlight is reapplied by position because views are recycled and may have held
			// another row's background.
			if (position == lastSelectedPosition) {
				view.SetBackgroundColor (Android.Graphics.Color.ParseColor ("#33999999"));
			} else {
				view.SetBackgroundColor (Android.Graphics.Color.Transparent);		
			}
			
			var lblProductCagtegories = (TextView)view.FindViewById (Resource.Id.lblProductCagtegories);
			lblProductCagtegories.SetText (productCategory.Label, Android.Widget.TextView.BufferType.Normal);
			lblProductCagtegories.SetFontStyle (Typography.TableLabel);
			
			// The distinct colour letters are gathered once per row, in first-seen order, with
			// products that have no Colors skipped.
			IList<FC_Product> productList = ParseModel.ProductsFor (productCategory);
			List<char> productColorList = new List<char> ();
			foreach (FC_Product product in productList) {
				if (product.Colors == null)
					continue;
				for (int i = 0; i < product.Colors.Length; i++) {
					if (!productColorList.Contains (product.Colors [i]))
						productColorList.Add (product.Colors [i]);
				}
			}
			
			var dotsLL = (Android.Widget.LinearLayout)view.FindViewById (Resource.Id.dotsLinearLayout);
			// A recycled row still holds the dots of its last category, so they are removed before
			// the row is reused.
			if (convertView != null)
				dotsLL.RemoveAllViewsInLayout();

			var boldText2 = (TextView)view.FindViewById (Resource.Id.boldText2);
			boldText2.SetTypeface (BrandFont.Bold_Typeface, TypefaceStyle.Normal);
			boldText2.TextSize = Typography.Legal.FontSize;
			boldText2.SetTextColor (BrandColor.Secondary_Gray.ToAndroidColor());
			boldText2.Text = productCategory.HandsOnTime?.ToUpper();

			var boldText = (TextView)view.FindViewById (Resource.Id.sspTextBold);
			boldText.SetTypeface (BrandFont.Bold_Typeface, TypefaceStyle.Normal);
			boldText.TextSize = Typography.Legal.FontSize;

			var boldText1 = (TextView)view.FindViewById (Resource.Id.sspTextBold1);
			boldText1.SetTypeface (BrandFont.Bold_Typeface, TypefaceStyle.Normal);
			boldText1.TextSize = Typography.Legal.FontSize;
			
			var boldText3 = (TextView)view.FindViewById (Resource.Id.boldText3);
			boldText3.SetTypeface (BrandFont.Bold_Typeface, TypefaceStyle.Normal);
			boldText3.TextSize = Typography.Legal.FontSize;

			// A category that is both live and fixed shows one combined label in boldText3, and
			// the two single labels are blanked.
			if (productCategory.IsLive == true && productCategory.IsFixed == true) {
				boldText.Text = string.Empty;
				boldText1.Text = string.Empty;
				boldText3.Text = "LIVE & FIXED";
			} else {
				boldText.Text = "LIVE";
				boldText1.Text = "FIXED";
				boldText3.Text = string.Empty;
				
				// This branch can never run, because the outer if has already caught the live and
				// fixed case.
				if (productCategory.IsLive == true && productCategory.IsFixed == true) {
					boldText.SetTextColor (BrandColor.Secondary_Gray.ToAndroidColor());
					boldText1.SetTextColor (BrandColor.Secondary_Gray.ToAndroidColor());
				} else if (productCategory.IsLive == true) {
					boldText.SetTextColor (BrandColor.Secondary_Gray.ToAndroidColor());
					boldText1.SetTextColor (BrandColor.Light_Gray.ToAndroidColor());
				} else if (productCategory.IsFixed == true) {
					boldText.SetTextColor (BrandColor.Light_Gray.ToAndroidColor());
					boldText1.SetTextColor (BrandColor.Secondary_Gray.ToAndroidColor());
				} else {
					boldText.SetTextColor (BrandColor.Light_Gray.ToAndroidColor());
					boldText1.SetTextColor (BrandColor.Light_Gray.ToAndroidColor());
				}
			}

			return view;
		}
	}
}
