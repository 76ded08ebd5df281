/*
 * Binds the rows of a list to ShoppingCart.Items. Each row shows the product's common name and its
 * catalogue number, with a delete icon that removes that product from the cart.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.Views;



using Shared;
using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
	public class ShoppingCartListAdapter : BaseAdapter
	{
		Activity context;

		String catNo;

		public ShoppingCartListAdapter( Activity context) : base()
		{
			this.context = context;
		}


		public override int Count
		{
			get { return ShoppingCart.Items.Count; }
		}

		/// <summary>
		/// The boxed position is returned in place of the item; rows read their data straight from
		/// ShoppingCart.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return position;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// This is a shared field and is overwritten by each row's call, so it only holds the
			// catalogue number of the last row bound.
			catNo = ShoppingCart.Items [position].ToString();
			var product = ParseModel.FindProduct (catNo);

			var view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.ShoppingCartListItem, parent, false)) as LinearLayout;

			TextView tv = view.FindViewById(Resource.Id.cartTableTV) as TextView;
			TextView tv2 = view.FindViewById(Resource.Id.cartTableTV2) as TextView;
			ImageView iv = view.FindViewById (Resource.Id.cartDeleteIcon) as ImageView;

			tv.SetFontStyle (Typography.TableLabel);
			tv2.SetFontStyle (Typography.CartTableSubLabel);

			// A product no longer in the catalogue keeps its row, with its catalogue number only.
			tv.SetText (product?.ProductCategory.CommonName, TextView.BufferType.Normal);
			tv2.SetText (catNo, TextView.BufferType.Normal);
			iv.Tag = catNo;
			// The handler is attached only when a row is first inflated. It reads the icon's tag
			// at click time, so a recycled row removes the product it currently shows.
			if (convertView == null) {
				iv.Click += delegate {
					ShoppingCart.Remove(ParseModel.FindProduct (iv.Tag.ToString ()));
				};
			}
			return view;
		}

	}
}
