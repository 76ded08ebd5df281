/*
 * Fills a grid with the products of one category, with each cell showing the short name, catalog
 * number, a color strip and a cart toggle button. The products are fetched from ParseModel once in
 * the constructor. GetView binds them by position into cells that may be recycled, so every
 * per-row value and handler is reset on each call. Tapping the colors opens a full-screen info
 * dialog, and tapping the cart button adds or removes that product's CatNo in ShoppingCart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Linq.Expressions;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics.Drawables;

using Shared;
using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
	public class ProductGridViewAdapter : BaseAdapter
	{
		private IList<FC_Product> products;
		private Activity context;
		private LayoutInflater inflater;


		public ProductGridViewAdapter (Activity context, FC_ProductCategory category)
		{
			this.context = context;
			this.inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);

			this.products = ParseModel.ProductsFor (category.Id);

		}

		public override int Count {
			get { return products.Count; }
		}

		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

		public override long GetItemId (int position)
		{
			return 0;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{

			var product = products [position];

			if (convertView == null) {
				convertView = inflater.Inflate (Resource.Layout.product_grid_cell, parent, false);
				convertView.FindViewById<TextView> (Resource.Id.tv_product_grid_cell_name).SetFontStyle (Shared.Typography.Heading_3);
				convertView.FindViewById<TextView> (Resource.Id.tv_product_grid_cell_cat_num).SetFontStyle (Shared.Typography.Legal);
			}

			// A recycled cell's button still carries the previous row's CatNo, so it is reassigned
			// before NotifyOfChange is called.
			var cartButton = convertView.FindViewById<CartButton> (Resource.Id.btn_product_grid_cell_cart);
			cartButton.CatNo = product.CatNo;
			cartButton.NotifyOfChange ();
			convertView.FindViewById<TextView> (Resource.Id.tv_product_grid_cell_name).Text = product.AbbName;
			// Any CatNo containing R37603 shows just that text, so R37603-AB would read R37603;
			// other numbers show unchanged.
			convertView.FindViewById<TextView> (Resource.Id.tv_product_grid_cell_cat_num).Text = string.Format("{0}", product.CatNo.IndexOf("R37603") != -1 ? "R37603" : product.CatNo);

			var colorsContainer = convertView.FindViewById<LinearLayout> (Resource.Id.ll_product_grid_cell_colors_container);
			// chars gathers each distinct Colors character in first-seen order, so RGR yields R
			// and G; the ColorsView below is given the full Colors string instead.
			List<char> chars = new List<char>();

			if(product != null && product.Colors != null)
			{
				if(product.Colors.Length > 0)
				{
					for(int i = 0; i < product.Colors.Length; ++i)
					{
						if(chars.Contains(product.Colors[i]) == false)
							chars.Add(product.Colors[i]);
					}
				}
			}

			if (convertView != null) {
				// Clearing first stops a recycled cell from stacking a new ColorsView on top of
				// the old one.
				colorsContainer.RemoveAllViewsInLayout ();
			}

			if (chars != null) {
				ColorsView cell = new ColorsView(context);
				cell.DotType = "large";
				cell.ColorString = product.Colors;
				colorsContainer.AddView(cell);
			}

			// Removing before adding keeps one handler per view, however many times GetView
			// rebinds a recycled cell.
			colorsContainer.Click -= ShowModal; //Just in case we already have it.
			colorsContainer.Click += ShowModal;
			cartButton.Click -= OnCartButtonClick; //Just in case we already have it.
			cartButton.Click += OnCartButtonClick;

			return convertView;

		}

		void ShowModal (object sender, EventArgs e)
		{
			var metrics = context.Resources.DisplayMetrics;
			LayoutInflater inflater = LayoutInflater.From (context);
			View dialogView = inflater.Inflate(Resource.Layout.info_modal, null);

			dialogView.SetMinimumWidth (metrics.WidthPixels);
			dialogView.SetMinimumHeight (metrics.HeightPixels);

			AlertDialog.Builder dialogBuilder = new AlertDialog.Builder (context, 
			                                                             16973939);
			AlertDialog alertDialog = dialogBuilder.Create ();
			alertDialog.Window.SetBackgroundDrawable (new ColorDrawable(Android.Graphics.Color.Transparent));
			alertDialog.SetView (dialogView);

			ImageView xButton = dialogView.FindViewById<ImageView>(Resource.Id.btn_info_modal_close);
			xButton.Click += (object obj, EventArgs args) => { 
				alertDialog.Dismiss();
			};
		
			alertDialog.Show ();
		}

		private void OnCartButtonClick (object sender, EventArgs e)
		{
			// The CatNo comes from the clicked button, so one handler serves every row and toggles
			// that row's cart entry.
			if (ShoppingCart.Contains (((CartButton)sender).CatNo)) {
				ShoppingCart.Remove (((CartButton)sender).CatNo);
			}
			else {
				ShoppingCart.Add (((CartButton)sender).CatNo);
			}
		}

	}
}
