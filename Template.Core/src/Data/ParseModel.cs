/*
 * Keeps the app's data tables in static lists shared by the whole process and answers lookups
 * across them by id, catalogue number or category. Data arrives through the property setters:
 * Flush swaps in empty lists, and assigning Protocols also rebuilds the per-protocol index behind
 * SortedProtocols. Most finders scan their list in order and return the first match, or null with
 * a log entry. The lists start out null, so Flush or an assignment must come before any lookup, or
 * the foreach loops throw NullReferenceException. GetShareBodyText puts these lookups together
 * into the text of a share message for one product category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Template.Core.DataAccess;
using System.Reflection;
using log4net;

using Template.Core.Data;

namespace Template.Core.Data
{
    /**
     * Our primary data models from Parse.com back-end
     */
	public class ParseModel
	{	
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Splits the comma-separated id lists in GalleryFor and RelatedProductCategories; items
        /// are not trimmed, so "a, b" yields "a" and " b".
        /// </summary>
        private static readonly char separator = ',';

        /// <summary>
        /// Of these three service holders, only webService is read here, in ClearImageCache.
        /// </summary>
        public static Template.Core.DataAccess.ParseProxy proxy { get; set; }
        public static Template.Core.DataAccess.ParseDataWebService webService { get; set; }
        public static Template.Core.DataAccess.FilesystemDataService fileService { get; set; }

        public static bool isPhone = true;

        /* notion of the current device-independent density */
        public static string density = null;

        public static IList<FC_Ad> Ads { get; set; }
        public static IList<FC_Category> Categories { get; set; }
        public static IList<FC_Component> Components { get; set; }
        public static IList<FC_Instrument> Instruments { get; set; }
        public static IList<FC_Literature> Literature { get; set; }
        public static IList<FC_Material> Materials { get; set; }

        public static IList<FC_PredictiveImage> PredictiveImages {get; set;} 
		public static IList<FC_Product> Products { get; set; }
        public static IList<FC_ProductCategory> ProductCategories { get; set; }
        public static IList<FC_ProductImage> ProductImages { get; set; }

        /* unsorted database of steps */
        private static IList<FC_Protocol> unsortedProtocolSteps;
        /// <summary>
        /// Reading returns the flat list as it was assigned. Assigning also replaces
        /// SortedProtocols with an index of steps grouped by ProtocolId and ordered by Index. For
        /// example, steps (A, Index 2), (A, Index 1) and (B, Index 1) give keys A → [1, 2] and B →
        /// [1].
        /// </summary>
        public static IList<FC_Protocol> Protocols
        {
            get
            {
                return unsortedProtocolSteps;
            }
            set
            {
                unsortedProtocolSteps = value;

                /* keep track of how many unique protocol Ids there are */
                HashSet<string> uniqueProtocolIds = new HashSet<string>();
                // Assigning null stores null and then throws here, before sortedProtocols is
                // rebuilt.
                foreach (FC_Protocol p in unsortedProtocolSteps)
                {
                    uniqueProtocolIds.Add(p.ProtocolId);
                }
                int unique = uniqueProtocolIds.Count();
                log.DebugFormat("Protocols: {0} unique sets of steps", unique);

                // A new dictionary replaces the old one, so a caller still holding the previous
                // SortedProtocols reference keeps the old grouping.
                sortedProtocols = new Dictionary<string, IEnumerable<FC_Protocol>>(unique);

                /* populate the dictionary */
                foreach (string protocolId in uniqueProtocolIds)
                {
                    List<FC_Protocol> filtered = new List<FC_Protocol>();
                    // Each distinct id rescans the whole step list, so the cost grows as ids ×
                    // steps.
                    foreach (FC_Protocol p in unsortedProtocolSteps)
                    {
                        if (p.ProtocolId == protocolId)
                        {
                            filtered.Add(p);
                        }
                    }
                    // OrderBy is deferred, so the dictionary holds a query over the local list. It
                    // sorts again each time it is enumerated. It is a stable sort, so steps with
                    // equal Index keep their input order.
                    var sortedSteps = filtered.OrderBy(p => p.Index);
                    sortedProtocols[protocolId] = sortedSteps;
                }
            }
        }

        /* NOTE: currently we populate sortedProtocols in set_Protocols, as a side effect */
        private static Dictionary<string, IEnumerable<FC_Protocol>> sortedProtocols;
        /// <summary>
        /// Has no setter and stays null until Protocols has been assigned once.
        /// </summary>
        public static Dictionary<string, IEnumerable<FC_Protocol>> SortedProtocols 
        { 
            get {
                return sortedProtocols;
            }
        }

        public static IList<FC_ProtocolIcon> ProtocolIcons { get; set; }
        public static FC_LastUpdated LastUpdated { get; set; }

        /// <summary>
        /// Does nothing unless webService is set. Literature and Instruments are emptied in place,
        /// so other holders of those list references also see them empty. This throws if they are
        /// still null.
        /// </summary>
        public static void ClearImageCache()
        {
            if (webService != null)
            {
                webService.ClearImageCache();
                Literature.Clear();
                Instruments.Clear();
                // Goes through the setter, so SortedProtocols is emptied too.
                Protocols = new List<FC_Protocol>();
            }
        }

        /**
         * Clear/reset all objects
         */
        public static void Flush()
        {
            // Fresh lists replace the old ones, so references taken earlier keep their old
            // contents. LastUpdated is not reset.
            Ads = new List<FC_Ad>();
            Categories = new List<FC_Category>();
            Components = new List<FC_Component>();

            Instruments = new List<FC_Instrument>();
            Literature = new List<FC_Literature>();

            Materials = new List<FC_Material>();
            PredictiveImages = new List<FC_PredictiveImage>();
            Products = new List<FC_Product>();
            ProductCategories = new List<FC_ProductCategory>();

            ProductImages = new List<FC_ProductImage>();

            // Goes through the setter, so SortedProtocols becomes an empty dictionary rather than
            // staying stale.
            Protocols = new List<FC_Protocol>();
            ProtocolIcons = new List<FC_ProtocolIcon>();
        }

        /**
         * Convenience methods for looking up objects across our object model
         */

        public static FC_ProductCategory FindProductCategory(string productCategoryId)
        {
            FC_ProductCategory pc = null;
            // The first match wins, so a later record with a duplicate Id is never returned.
            foreach (FC_ProductCategory candidate in ProductCategories)
            {
                if (candidate.Id == productCategoryId)
                {
                    pc = candidate;
                    break;
                }
            }
            if (pc == null)
            {
                log.ErrorFormat("FindProductCategory: could not find Id={0}", productCategoryId);
            }
            return pc;
        }

        public static FC_Category FindCategory(string categoryId)
        {
            FC_Category categoryObj = null;
            foreach (FC_Category candidate in Categories)
            {
                // The string id is converted on every iteration. A non-numeric id throws
                // FormatException, and a null id converts to 0, so it matches a category whose Id
                // is 0.
                if (candidate.Id == Convert.ToInt32(categoryId))
                {
                    categoryObj = candidate;
                    break;
                }
            }
            if (categoryObj == null)
                log.ErrorFormat("FindCategory: could not find Id={0}", categoryId);
            return categoryObj;
        }

        public static FC_Product FindProduct(string catalogNumber)
        {
            FC_Product product = null;
            foreach (FC_Product candidate in Products)
            {
                // Catalogue numbers are compared with ordinal, case-sensitive string equality.
                if (candidate.CatNo == catalogNumber)
                {
                    product = candidate;
                    break;
                }
            }
            if (product == null)
            {
                log.ErrorFormat("FindProduct: could not find CatNo={0}", catalogNumber);
            }
            return product;
        }

        /**
         * Only one set of steps with a particular protocol, return it already sorted
         */
        public static IEnumerable<FC_Protocol> FindProtocols(string protocolId)
        {
            // Throws if Protocols was never assigned, because SortedProtocols is then null. A null
            // id makes ContainsKey throw ArgumentNullException. A missing id returns null, not an
            // empty sequence.
            if (!SortedProtocols.ContainsKey(protocolId))
            {
                log.ErrorFormat("FindProtocols: could not find a match for ProcotolId={0}", protocolId);
                return null;
            }
            return SortedProtocols[protocolId];
        }

        /**
         * Given a category, list the set of product
         */
        public static IList<FC_Product> ProductsFor(FC_ProductCategory pc)
        {
            // A null category throws here, before the filtering overload runs.
            return ProductsFor(pc.Id);
        }

        /// <summary>
        /// Keeps the order of Products. When nothing matches it returns an empty list without
        /// logging, unlike the single-item finders.
        /// </summary>
        public static IList<FC_Product> ProductsFor(string productCategoryId)
        {
            IList<FC_Product> filtered = new List<FC_Product>();
            foreach (FC_Product p in Products)
            {
                if (p.ProductCategoryId == productCategoryId)
                {
                    filtered.Add(p);
                }
            }
            return filtered;
        }

        /**
         * Given a category, list the set of subcategories
         */
        public static IList<FC_ProductCategory> SubcategoriesFor(FC_Category c)
        {
            // The integer category Id becomes a string so it can be compared with the string
            // ProductCategory.CategoryId.
            return SubcategoriesFor(c.Id.ToString());
        }

        public static IList<FC_ProductCategory> SubcategoriesFor(string categoryId)
        {
            IList<FC_ProductCategory> filtered = new List<FC_ProductCategory>();
            foreach (FC_ProductCategory pc in ProductCategories)
            {
                if (pc.CategoryId == categoryId)
                {
                    filtered.Add(pc);
                }
            }
            // Sorts by Order, then by Label. For example, (1, "B"), (1, "A") and (0, "Z") come out
            // as Z, A, B.
            filtered = filtered.OrderBy(pc => pc.Order).ThenBy(pc => pc.Label).ToList();
            return filtered;
        }

        /**
         * Return all available techincal spec information about the product in question
         */
        public static IList<FC_Component> InfoFor(FC_Product p)
        {
            return InfoFor(p.CatNo);
        }

        public static IList<FC_Component> InfoFor(string productCatNo)
        {
            IList<FC_Component> filtered = new List<FC_Component>();
            foreach(FC_Component ts in Components)
            {
                if (ts.CatNo == productCatNo)
                {
                    filtered.Add(ts);
                }
            }
            // Only a warning is logged; callers get an empty list, never null.
            if (filtered.Count == 0)
            {
                log.WarnFormat("InfoFor: none found matching {0}", productCatNo);
            }
            return filtered;
        }

        public static FC_PredictiveImage PredictiveImageFor(FC_ProductCategory pc)
        {
            return PredictiveImageFor(pc.PredResultImgId);
        }

        /**
         * Show the predictive interactive image, which allows redrawing the cells etc
         */
        public static FC_PredictiveImage PredictiveImageFor(string predictiveImageId)
        {
            FC_PredictiveImage pim = null;
            foreach (FC_PredictiveImage candidate in PredictiveImages)
            {
                if (candidate.Id == predictiveImageId)
                {
                    pim = candidate;
                    break;
                }
            }
            if (pim == null)
            {
                log.WarnFormat("PredictiveImageFor: none found matching {0}", predictiveImageId);
            }
            return pim;
        }

        /**
         * Convenience method: given a string of image redraw ids, fetch the actual record objects
         */
        public static IList<FC_PredictiveImage> GalleryFor(IList<string> imageIds)
        {
            IList<FC_PredictiveImage> gallery = new List<FC_PredictiveImage>();
            // The result follows the order of PredictiveImages, not of imageIds. Ids that repeat
            // in imageIds still yield each image once, and ids with no match are dropped.
            foreach (FC_PredictiveImage pim in PredictiveImages)
            {
                if (imageIds.Contains(pim.Id))
                {
                    gallery.Add(pim);
                }
            }
            if (gallery.Count == 0)
            {
                log.WarnFormat("GalleryFor: none found matching {0}", imageIds);
            }
            return gallery;
        }

        public static IList<FC_PredictiveImage> GalleryFor(FC_ProductCategory pc)
        {
            // A null ProdImgGalleryId throws. Ids with spaces around the commas keep those spaces
            // and so fail to match.
            List<string> imageIds = new List<string>(pc.ProdImgGalleryId.Split(separator));
            return GalleryFor(imageIds);
        }

        /**
         * Used if the product has no predictive/experience image
         */
        public static FC_ProductImage ProductImageFor(string productImageId)
        {
            FC_ProductImage prodImg = null;
            foreach (FC_ProductImage candidate in ProductImages)
            {
                if (candidate.Id == productImageId)
                {
                    prodImg = candidate;
                    break;
                }
            }
            if (prodImg == null)
            {
                log.WarnFormat("ProductImageFor: none found matching {0}", productImageId);
            }
            return prodImg;
        }

        public static FC_ProductImage ProductImageFor(FC_ProductCategory pc)
        {
            // Like the other category-based overloads, this passes the category's stored id
            // straight through, so a null category throws.
            return ProductImageFor(pc.ProdImgId);
        }

        public static FC_ProtocolIcon ProtocolIconFor(string iconId)
        {
            FC_ProtocolIcon icon = null;
            foreach (FC_ProtocolIcon candidate in ProtocolIcons)
            {
                if (candidate.Id == iconId)
                {
                    icon = candidate;
                    break;
                }
            }
            if (icon == null)
            {
                log.WarnFormat("ProtocolIconFor: none found matching {0}", iconId);
            }
            return icon;
        }

        /**
         * Most likely convenience method
         */
        public static FC_ProtocolIcon ProtocolIconFor(FC_Protocol p)
        {
            return ProtocolIconFor(p.IconId);
        }

        public static FC_Material MaterialFor(FC_ProductCategory pc)
        {
            return MaterialFor(pc.MaterialId);
        }

        public static FC_Material MaterialFor(string materialId)
        {
            FC_Material m = null;
            foreach (FC_Material candidate in Materials)
            {
                if (candidate.Id == materialId)
                {
                    m = candidate;
                    break;
                }
            }
            if (m == null)
            {
                log.WarnFormat("MaterialFor: none found matching {0}", materialId);
            }
            return m;
        }

        /**
         * Given a product, return all "related product" category descriptions
         */
        public static IList<FC_ProductCategory> RelatedProductCategories(FC_ProductCategory pc)
        {
            return RelatedProductCategories(pc.RelatedProductCatNo);
        }

        public static IList<FC_ProductCategory> RelatedProductCategories(string relatedProductCatNo)
        {
            // Null input returns null, while any other input returns a list that may be empty.
            if (relatedProductCatNo == null)
                return null;
            string[] relatedCatNosArray = relatedProductCatNo.Split(separator);
            if (relatedCatNosArray.Length == 0)
            {
                log.WarnFormat("RelatedProducts: none to match; is the input string properly formatted (CSV)? {0}",
                    relatedProductCatNo);
            }

            List<FC_ProductCategory> pcs = new List<FC_ProductCategory>();
            foreach (string relatedCatNo in relatedCatNosArray)
            {
                // FindProduct logs its own error on a miss, so a missing catalogue number is
                // logged twice. An empty item, as in "A,,B", is looked up as "".
                FC_Product p = FindProduct(relatedCatNo);
                if (p == null)
                {
                    log.ErrorFormat("RelatedProducts: none found for catNo={0}; skipping", relatedCatNo);
                    continue;
                }
                // Products with no ProductCategory are skipped without logging. Repeated or shared
                // categories are added again each time, so the result can hold duplicates.
                if (p.ProductCategory != null)
                {
                    pcs.Add(p.ProductCategory);
                }
            }
            return pcs;
        }

        /**
         * For use with ShareCommand
         */
        public static readonly string ShareSubjectText = Constants.CartEmailSubject;
        /// <summary>
        /// Builds the body in this order: Constants.Body plus the category's CommonName, then the
        /// description, then one block per product (name and catalogue number, product URL,
        /// purchase link), then Constants.ShareAppBody. It also echoes the body to the console.
        /// </summary>
        public static string GetShareBodyText(FC_ProductCategory productCategory)
        {
            string body = Constants.Body;

            string bodyTarget = productCategory.CommonName;
            body += String.Format("{0}", bodyTarget);

            body += String.Format("\n");
            body += String.Format("\n");
            body += String.Format("Product description:\n");
            // Turns each literal backslash-n pair stored in the text into a real newline. A null
            // Description throws.
            body += String.Format("{0}", productCategory.Description.Replace("\\n","\n"));

            body += String.Format("\n");
            body += String.Format("\n");
            body += String.Format("\n");

            // Products come from ProductsFor, so they keep their order in Products. A category
            // with no products gets no product blocks.
            foreach (FC_Product product in ProductsFor(productCategory))
            {
                // Constants.ShareProductUrl is used as a format string whose {0} receives the
                // catalogue number.
                string url = String.Format(Constants.ShareProductUrl, product.CatNo);
                body += String.Format("{0} ({1})\n{2}\n", product.AbbName, product.CatNo, url);

                // The three checkout constants are joined directly, then the query pairs that
                // carry the catalogue number with a quantity of 1 are appended.
                string link = String.Format("{0}{1}{2}&sku@1={3}&qty1=1&rowId=1", 
                    Constants.CheckoutDesktopUrl, Constants.CheckoutParams, Constants.ExtraCheckoutParams, product.CatNo);
                body += String.Format("Purchase link: {0}\n", link);

                body += String.Format("\n");
            }

            body += String.Format("\n\n");
            body += Constants.ShareAppBody;

            Console.WriteLine(body);
            return body;
        }
	}

}
