/*
 * Lists the product categories related to the catalog number passed in the hosting activity's
 * RelatedProductCatNo extra. Tapping a category marks it selected and waits for any background
 * product and component fetches to finish. It then opens ProductCategoryActivity for that
 * category, showing an Updating overlay while the wait lasts.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

using Android.Support.V4.App;
using Android.Support.V4.View;


using Template.Core.Data;
using Template.Core.BusinessAccess;

using AndroidHUD;

namespace air.com.taldevio.cytometry
{
	public class RelatedProductFragment : Android.Support.V4.App.ListFragment
	{

		private string relatedProductCatNo;
		private IList<FC_ProductCategory> relatedProductCategories;


		public RelatedProductFragment ()
		{
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// The extra is read from the activity's intent, not from fragment arguments, so the
			// host must be started with it.
			relatedProductCatNo = this.Activity.Intent.GetStringExtra ("RelatedProductCatNo");
			relatedProductCategories = ParseModel.RelatedProductCategories (relatedProductCatNo);
			this.ListAdapter = new ProductCategoryAdapter (this.Activity, Resource.Layout.product_category_cell, Resource.Id.tv_product_category_cell_name, relatedProductCategories);

		}


		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.fragment_list_layout, container, false);

			return view;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			ListView.SetBackgroundColor(Resources.GetColor(Android.Resource.Color.White));
			ListView.Divider = Resources.GetDrawable (Resource.Drawable.list_view_divider_line);
			// Single choice lets only one row at a time stay marked as the tapped item.
			ListView.ChoiceMode = ChoiceMode.Single;

			ListView.ItemClick += async (object sender, AdapterView.ItemClickEventArgs e) => {
				//	keep track of which item was clicked
				var productCategoryId = ((ProductCategoryAdapter)(this.ListAdapter)).GetProductCategoryId(e.Position);
				((ProductCategoryAdapter)(this.ListAdapter)).SetSelectedItem(e);

				// The overlay appears only when both tasks exist and at least one is still
				// running, and it is shown with a 60-second timeout.
				if (TaskManager.FetchProductsAsync != null && TaskManager.FetchComponentsAsync != null) {
					if (!TaskManager.FetchProductsAsync.IsCompleted || !TaskManager.FetchComponentsAsync.IsCompleted) {
						AndHUD.Shared.Show (this.Activity, "Updating", -1, MaskType.Clear, TimeSpan.FromSeconds (60));
					}
				}
					
				if (TaskManager.FetchProductsAsync != null)
					await TaskManager.FetchProductsAsync;
				if (TaskManager.FetchComponentsAsync != null)
					await TaskManager.FetchComponentsAsync;
				// The user may have left the screen during the awaits.
				if (this.Activity == null) {
					AndHUD.Shared.Dismiss (null);
					return;
				}
				
				// The id captured before the awaits is sent as ProductCategoryId, the extra that
				// ProductCategoryActivity looks up.
				var productCategoryIntent = new Intent (this.Activity.BaseContext, typeof (ProductCategoryActivity));
				productCategoryIntent.PutExtra ("ProductCategoryId", productCategoryId);
				StartActivity (productCategoryIntent);

				// Dismiss is called even when no overlay was shown.
				AndHUD.Shared.Dismiss (null);
			};


		}
	}
}
