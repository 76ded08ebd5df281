/*
 * Product category record. It carries many string ids that point at other records (icon, material,
 * protocol, images, related product). Only CategoryId is resolved here, through the Category
 * getter.
 */
using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Product Category in application data.
    /// </summary>
    public class FC_ProductCategory: ParseTable
    {
        #region SDK metadata

        [DataMember(Name = "CategoryId")]
        public String CategoryId { get; set; }

        /// <summary>
        /// Resolved on every access through ParseModel.FindCategory(CategoryId) and never cached on
        /// the object.
        /// </summary>
        [DataMember(Name = "Category")]
        [IgnoreDataMember]
        public FC_Category Category {
            get { 
                return ParseModel.FindCategory (CategoryId); 
            }
        }

        [DataMember(Name = "CommonName")]
        public String CommonName { get; set; }

        [DataMember(Name = "DataSheetId")]
        public String DataSheetId { get; set; }

        [DataMember(Name = "Description")]
        public String Description { get; set; }

        [DataMember(Name = "HandsOnTime")]
        public String HandsOnTime { get; set; }

        [DataMember(Name = "IconId")]
        public String IconId { get; set; }

        [DataMember(Name = "Id")]
        public String Id { get; set; }

        /// <summary>
        /// Order is a non-nullable int, unlike the flags below, so it always holds a number.
        /// </summary>
        [DataMember(Name = "Order")]
        public int Order { get; set; }

        [DataMember(Name = "Label")]
        public String Label { get; set; }

        /// <summary>
        /// IsLive, LiveStar and IsFixed are nullable, so null can stand apart from false. Callers
        /// have to handle all three states.
        /// </summary>
        [DataMember(Name = "isLive")]
        public bool? IsLive { get; set; }

        [DataMember(Name = "LiveStar")]
        public bool? LiveStar { get; set; }

        [DataMember(Name = "MaterialId")]
        public String MaterialId { get; set; }

        [DataMember(Name = "PredResultImgId")]
        public String PredResultImgId { get; set; }

        [DataMember(Name = "ProdImgGalleryId")]
        public String ProdImgGalleryId { get; set; }

        [DataMember(Name = "ProdImgId")]
        public String ProdImgId { get; set; }

        [DataMember(Name = "ProtocolId")]
        public String ProtocolId { get; set; }

        [DataMember(Name = "RelatedProductCatNo")]
        public String RelatedProductCatNo { get; set; }

        [DataMember(Name = "TabletImageId")]
        public String TabletImageId { get; set; }

        [DataMember(Name = "TotalTime")]
        public String TotalTime { get; set; }

        [DataMember(Name = "isFixed")]
        public bool? IsFixed { get; set; }

        #endregion

        /// <summary>
        /// Prints only Id, Description and CategoryId. The resolved Category and the other ids are
        /// left out.
        /// </summary>
        public override string ToString() {
            return base.ToString()
                + " Id=" + Id
                + ", Description=" + Description
                + ", CategoryId=" + CategoryId;
        }
    }
}
