/*
 * A list fragment that shows the product subcategories of one category and opens a product
 * category screen when a row is tapped. OnCreate looks up the subcategories for the category id
 * from ParseModel and binds them through a ProductCategoryAdapter. OnViewCreated styles the list
 * and attaches the click handler. The handler resolves the tapped row's id, records a metrics
 * action and waits on the shared product and component fetch tasks in TaskManager. It then starts
 * ProductCategoryActivity with that id.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidHUD;
using Template.Core.BusinessAccess;
using Template.Core.Data;
using Shared;




namespace air.com.taldevio.cytometry
{
    public class SubcategoryListFragment : Android.Support.V4.App.ListFragment
    {
        private string categoryId ;
        
        private IList<FC_ProductCategory> productCategories;

        public SubcategoryListFragment() : base()       {        }

        public override void OnCreate(Bundle savedInstanceState) 
        {
            base.OnCreate(savedInstanceState);

            // Reads the category id from the hosting activity's intent, not from Arguments.
            categoryId       = Activity.Intent.GetStringExtra("CategoryId");
            productCategories = ParseModel.SubcategoriesFor(categoryId);

            // The adapter is set before the view exists, and the click handler casts ListAdapter
            // back to ProductCategoryAdapter, so swapping in another adapter type would break that
            // cast.
            ListAdapter = new ProductCategoryAdapter(Activity, Resource.Layout.subcategory_list_item, Resource.Id.label, productCategories);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.subcategory, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) 
        {
            ListView.SetBackgroundColor(Resources.GetColor(Android.Resource.Color.White));
            ListView.Divider   = Resources.GetDrawable(Resource.Drawable.CellDivider);
            // Single choice mode keeps at most one row checked at a time.
            ListView.ChoiceMode = ChoiceMode.Single;

            // Waits for products and components to finish loading before opening the product
            // category screen.
            ListView.ItemClick += async (sender, e) => 
            {
                var productCategoryId = ((ProductCategoryAdapter)ListAdapter).GetProductCategoryId(e.Position);
                ((ProductCategoryAdapter)ListAdapter).SetSelectedItem(e);
                
                // The tapped category's label is sent as the detail of the action.
                Metrics.TrackAction(Constants.UIAction, "Product Category Touch", ParseModel.FindProductCategory(productCategoryId).Label);
     
                // The HUD shows only when both tasks exist and at least one is still running, so a
                // finished load opens without a flash.
                if(TaskManager.FetchProductsAsync != null && TaskManager.FetchComponentsAsync != null)
                {
                    if(!TaskManager.FetchProductsAsync.IsCompleted || !TaskManager.FetchComponentsAsync.IsCompleted)
                    {
                        AndHUD.Shared.Show (Activity, "Updating", -1, MaskType.Clear, TimeSpan.FromSeconds(60));
                    }
                }
                                
                // Each task is awaited on its own, and a null task means no fetch was started, so
                // it is skipped rather than awaited.
                if (TaskManager.FetchProductsAsync != null) 
                {
                   await TaskManager.FetchProductsAsync;
                }
                
                if (TaskManager.FetchComponentsAsync != null) 
                {
                    await TaskManager.FetchComponentsAsync;
                }
                
                // Built from the activity's base context, with the resolved id attached as a
                // string extra.
                var intent = new Intent(Activity.BaseContext, typeof(ProductCategoryActivity));
                intent.PutExtra("ProductCategoryId", productCategoryId);
                StartActivity(intent);
                
                // Dismissed after StartActivity so the HUD covers the whole wait.
                AndHUD.Shared.Dismiss();
            };
        }
    }
}
