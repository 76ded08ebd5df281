/*
 * Hosts the subcategory list for one category: it inflates its layout into the base activity's
 * content area, then places a SubcategoryListFragment in it, handing over the launching intent's
 * extras unchanged so the fragment receives the CategoryId the home screen sent.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidHUD;

using Template.Core.BusinessAccess;
using Template.Core.Data;


namespace air.com.taldevio.cytometry
{
    [Activity(Label = "Subcategory Screen", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]    
    public class SubcategoryActivity2 : BaseActivity
    {
        /// <summary>
        /// Extra key for the category id; it equals the string CategoryViewScreen uses when it
        /// starts this activity.
        /// </summary>
        public const string TAG_CATEGORY = "CategoryId";

        public SubcategoryActivity2() : base ()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            screenName = Constants.SubCategoryScreen;
            base.OnCreate(bundle);

            LayoutInflater.Inflate(Resource.Layout.subcategory, mContentHost);

            BuildFragment();
            
        }

        void BuildFragment()
        {
            var subcategoryFragment = new SubcategoryListFragment();
            subcategoryFragment.Arguments = this.Intent.Extras;

            var transaction = SupportFragmentManager.BeginTransaction();
            // Replace rather than Add keeps a single fragment in the container; Commit schedules
            // the change on the main thread instead of applying it at once.
            transaction.Replace (Resource.Id.subcategoryFragment, subcategoryFragment);
            transaction.Commit ();
        }

    }
}
