/*
 * Fragment that shows one product category: its name, its description, a grid filled by
 * ProductGridViewAdapter, and two network images. The category travels as an XML string in the
 * fragment arguments, written by CreateInstance and deserialized on every read of ProductCategory.
 * OnViewCreated binds views and text, then loads the predictive results image and the product
 * image in turn. For each image it starts or reuses a shared fetch held in TaskManager and awaits
 * it. It then chooses the phone, tablet-retina or tablet-standard variant from ParseModel's device
 * flags and decodes the downloaded bytes into the view.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Shared;
using Template.Core.DataAccess;
using Android.Graphics;
using Template.Core.Data;
using Android.Util;
using Android.Support.V4.App;
using Template.Core.BusinessAccess;

using AndroidHUD;

namespace air.com.taldevio.cytometry
{
    public class ProductViewFragment  :Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Created in OnCreateView and attached to the grid in OnViewCreated.
        /// </summary>
        ProductGridViewAdapter gadapter;

        ImageView predictiveResultsImage;
        ImageView productImage;
        TextView productName;
        TextView productDescription;
        GridView productGridView;

        /// <summary>
        /// Kept empty so Android can recreate the fragment; its state comes only from Arguments.
        /// </summary>
        public ProductViewFragment ()
        {
        }

        public static ProductViewFragment CreateInstance(FC_ProductCategory pc)
        {
            var result = new ProductViewFragment ();
            var bundle = new Bundle ();
            // Serialized to XML so the category can be stored in the arguments Bundle and survive
            // fragment recreation.
            bundle.PutString ("category", pc.SerializeToXmlString ());
            result.Arguments = bundle;

            return result;
        }

        /// <summary>
        /// Deserializes on every access, so each read returns a new object. OnViewCreated reads it
        /// several times.
        /// </summary>
        protected FC_ProductCategory ProductCategory {
            get {
                return Arguments.GetString ("category", string.Empty).DeserializeXmlString<FC_ProductCategory> ();
            }
        }

        public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var v = inflater.Inflate (Resource.Layout.ProductView, null);

            // This reads ProductCategory, so the arguments must already hold "category", which
            // CreateInstance guarantees.
            this.gadapter = new ProductGridViewAdapter (this.Activity, this.ProductCategory);

            return v;
        }

        /// <summary>
        /// Because this is async void, the image loads finish after the method returns, and the
        /// fragment's caller cannot await them.
        /// </summary>
        public override async void OnViewCreated (Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated (view, savedInstanceState);
            Metrics.TrackScreen (Template.Core.Data.Constants.ProductScreen);

            this.predictiveResultsImage = view.FindViewById<ImageView> (Resource.Id.predictiveResultsImage);
            this.productImage = view.FindViewById<ImageView> (Resource.Id.productImage);
            this.productName = view.FindViewById<TextView> (Resource.Id.productName);
            this.productDescription = view.FindViewById<TextView> (Resource.Id.productDescription);
            this.productGridView = view.FindViewById<GridView> (Resource.Id.productGridView);
            this.productGridView.Adapter = this.gadapter;

            this.productName.SetFontStyle (Typography.Heading_2);
            this.productName.Text = this.ProductCategory.CommonName;

            this.productDescription.SetFontStyle (Typography.Body);
            this.productDescription.Text = this.ProductCategory.Description;

            // A fetch starts only when no predictive images are loaded, the network is up and no
            // task is stored yet. A second fragment opened during a running fetch finds the stored
            // task and awaits it instead of starting another.
            if (ParseModel.PredictiveImages.Count == 0 && ConnectivityController.IsNetworkAvailable 
                && TaskManager.FetchPredictiveImagesAsync == null) {
                TaskManager.FetchPredictiveImagesAsync = ParseModel.webService.FetchPredictiveImagesAsync ();
            }
            // Awaiting a task that has already finished returns at once. When offline with no
            // stored task, the method goes straight to the lookup.
            if (TaskManager.FetchPredictiveImagesAsync != null) {
                await TaskManager.FetchPredictiveImagesAsync;
            }

            byte[] contentsBytes = null;
            // A null result means no predictive image exists for this category, so the image view
            // is left unchanged.
            var pi = ParseModel.PredictiveImageFor (this.ProductCategory);
            if (pi != null) {
                // Phones always get PhoneImage. Tablets get the retina image at HIGH_DENSITY and
                // the standard image otherwise, following the values set by
                // MainActivity.InitializeParse.
                if (ParseModel.isPhone) {
                    contentsBytes = await ParseModel.webService.FetchImageBytesAsync (pi.PhoneImage);
                } else {
                    if (ParseModel.density == Constants.HIGH_DENSITY) {
                        contentsBytes = await ParseModel.webService.FetchImageBytesAsync (pi.TabletRetinaImage);
                    } else {
                        contentsBytes = await ParseModel.webService.FetchImageBytesAsync (pi.TabletStandardImage);
                    }
                }
                    
                // Null bytes leave the image view unchanged.
                if (contentsBytes != null) {
                    var bitmap = BitmapFactory.DecodeByteArray (contentsBytes, 0, contentsBytes.Length);
                    this.predictiveResultsImage.SetImageBitmap (bitmap);
                }
            }

            // Same shared start-or-await pattern as above, applied to product images and
            // TaskManager.FetchProductImagesAsync.
            if (ParseModel.ProductImages.Count == 0 && ConnectivityController.IsNetworkAvailable
                && TaskManager.FetchProductImagesAsync == null) {
                TaskManager.FetchProductImagesAsync = ParseModel.webService.FetchProductImagesAsync ();
            }
            if (TaskManager.FetchProductImagesAsync != null) {
                await TaskManager.FetchProductImagesAsync;
            }

            contentsBytes = null;
            // A null result leaves the product image unchanged. The predictive image set above
            // stays either way.
            var pci = ParseModel.ProductImageFor (this.ProductCategory);
            if (pci != null) {
                if (ParseModel.isPhone) {
                    contentsBytes = await ParseModel.webService.FetchImageBytesAsync (pci.PhoneImage);
                } else {
                    if (ParseModel.density == Constants.HIGH_DENSITY) {
                        contentsBytes = await ParseModel.webService.FetchImageBytesAsync (pci.TabletRetinaImage);
                    } else {
                        contentsBytes = await ParseModel.webService.FetchImageBytesAsync (pci.TabletStandardImage);
                    }
                }

                if (contentsBytes != null) {
                    var bitmap = BitmapFactory.DecodeByteArray (contentsBytes, 0, contentsBytes.Length);
                    this.productImage.SetImageBitmap (bitmap);
                }
            }
        }
    }
}
