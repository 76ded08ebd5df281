/*
 * Collects the string names used with the backend store: table names, each with the FC_ prefix,
 * and the field keys read from and written to their records. Values are case-sensitive and several
 * differ from their constant names, so code must go by the value. Being const, they are copied
 * into the referencing code at compile time.
 */
using System;

namespace Template.Core
{
	/// <summary>
	/// Public, unlike the key class; each table name matches a model class name, as FC_Category and
	/// FC_Product in the fakes factory show.
	/// </summary>
	public class Tables {
		public const string Ad = "FC_Ad";
		public const string Category = "FC_Category";
		public const string Component = "FC_Component";
		public const string Instrument = "FC_Instrument";
		public const string LastUpdated = "FC_LastUpdated";
		public const string Literature = "FC_Literature";
		public const string Material = "FC_Material";
		public const string PredictiveImage = "FC_PredictiveImage";
		public const string Product = "FC_Product";
		public const string ProductCategory = "FC_ProductCategory";
		public const string ProductImage = "FC_ProductImage";
		public const string Protocol = "FC_Protocol";
		public const string ProtocolIcon = "FC_ProtocolIcon";
	}

	/// <summary>
	/// Internal, so only this assembly can use the field keys.
	/// </summary>
	internal class ParseSchemaKeys
	{
		/// <summary>
		/// Category here is a field key; the table name is Tables.Category, with the FC_ prefix.
		/// </summary>
		internal const string Category = "Category";
		internal const string Class = "Class";
		internal const string AbbName = "AbbName";
		internal const string Amount = "Amount";
		internal const string BannerImageSmartphone = "BannerImageSmartphone";
		internal const string BannerImageTabletRetina = "BannerImageTabletRetina";
		internal const string BannerImageTabletStandard = "BannerImageTabletStandard";
		internal const string CategoryId = "CategoryId";
		internal const string CatNo = "CatNo";
		internal const string Colors = "Colors";
		internal const string CommonName = "CommonName";
		internal const string Component = "Component";
		internal const string Concentration = "Concentration";
		internal const string CTALabel = "CTALabel";
		internal const string CTALink = "CTALink";
		internal const string DataSheetId = "DataSheetId";
		internal const string Description = "Description";
		internal const string Filter = "Filter";
		internal const string HandsOnTime = "HandsOnTime";
		/// <summary>
		/// The value uses an underscore form, Header_Landing, and differs from the constant's own
		/// name; LandingHeader below is a separate key.
		/// </summary>
		internal const string HeaderLanding = "Header_Landing";
		internal const string IconId = "IconId";
		internal const string IconSmartphoneImage = "IconSmartphoneImage";
		internal const string IconTabletRetinaImage = "IconTabletRetinaImage";
		internal const string IconTabletStandardImage = "IconTabletStandardImage";
		internal const string Id = "Id";
		internal const string Index = "Index";
		/// <summary>
		/// These two keys begin with a lowercase letter, unlike the IsFixed and IsLive properties
		/// on the model objects.
		/// </summary>
		internal const string IsFixed = "isFixed";
		internal const string IsLive = "isLive";
		internal const string Items = "Items";
		internal const string Label = "Label";
		/// <summary>
		/// The learn-more and request-demo label and link keys put an underscore after a shared
		/// prefix, so their values start CTALabel_ or CTALink_.
		/// </summary>
		internal const string LabelLearnMore = "CTALabel_LearnMore";
		internal const string LabelRequestDemo = "CTALabel_RequestDemo";
		internal const string Laser = "Laser";
		/// <summary>
		/// Screen-specific keys put the field first and the screen after an underscore, as in
		/// Description_LandingScreen and Label_ListScreen.
		/// </summary>
		internal const string LandingScreenDescription = "Description_LandingScreen";
		internal const string LandingHeader = "LandingHeader";
		internal const string LandingImageSmartphone = "LandingImageSmartphone";
		internal const string LandingImageTabletRetina = "LandingImageTabletRetina";
		internal const string LandingImageTabletStandard = "LandingImageTabletStandard";
		internal const string LandingScreenLabel = "Label_LandingScreen";
        internal const string LinkLabels = "LinkLabels";
        /// <summary>
        /// The value writes URLs fully capitalized, LinkURLs, so its casing does not match the
        /// constant name.
        /// </summary>
        internal const string LinkUrls = "LinkURLs";
		internal const string LinkLearnMore = "CTALink_LearnMore";
		internal const string LinkRequestDemo = "CTALink_RequestDemo";
		internal const string ListScreenDescription = "Description_ListScreen";
		internal const string ListScreenLabel = "Label_ListScreen";
		internal const string LiveStar = "LiveStar";
		internal const string LongDescription = "LongDescription";
		/// <summary>
		/// The only value ending in an underscore, and written in lowercase.
		/// </summary>
		internal const string Materials = "materials_";
		internal const string MaterialId = "MaterialId";
		internal const string MW = "MW";
		internal const string Order = "Order";
		internal const string PhoneIcon = "PhoneIcon";
		internal const string PhoneImage = "PhoneImage";
		internal const string PhoneImages = "PhoneImages";
		internal const string PhoneThumbImage = "PhoneThumbImage";
		internal const string PredResultImgId = "PredResultImgId";
		internal const string ProdImgId = "ProdImgId";
		internal const string ProdImgGalleryId = "ProdImgGalleryId";
		internal const string ProductCategory = "ProductCategory";
		internal const string ProductCategoryId = "ProductCategoryId";
		internal const string ProtocolIcon = "ProtocolIcon";
		internal const string ProtocolId = "ProtocolId";
		internal const string Publication = "Publication";
		internal const string RelatedProductCatNo = "RelatedProductCatNo";
		internal const string Revision = "Revision";
		internal const string ShortDescription = "ShortDescription";
		internal const string SmallImageRetina = "SmallImageRetina";
		internal const string SmallImageStandard = "SmallImageStandard";
		internal const string TabletIcon = "TabletIcon";
		internal const string TabletImageId = "TabletImageId";
		internal const string TabletRetinaIcon = "TabletRetinaIcon";
		internal const string TabletRetinaImage = "TabletRetinaImage";
		internal const string TabletRetinaThumbImage = "TabletRetinaThumbImage";
		internal const string TabletStandardImage = "TabletStandardImage";
		internal const string TabletStandardThumbImage = "TabletStandardThumbImage";
		internal const string StorageTemp = "StorageTemp";
		internal const string Time = "Time";
		internal const string TotalTime = "TotalTime";
	}
}
