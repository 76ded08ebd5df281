/*
 * Product record with string fields for catalog number, colors and data sheet. It reaches its
 * category through a lookup by ProductCategoryId.
 */
using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Product in application data.
    /// </summary>
    public class FC_Product : ParseTable
    {
        #region SDK Metadata

        [DataMember(Name = "AbbName")]
        public String AbbName { get; set; }

        [DataMember(Name = "CatNo")]
        public String CatNo { get; set; }
        
        [DataMember(Name = "Colors")]
        public String Colors { get; set; }

        [DataMember(Name = "DataSheetId")]
        public String DataSheetId { get; set; }
        
        [DataMember(Name = "ProductCategoryId")]
        public string ProductCategoryId { get; set; }

        /// <summary>
        /// This is not stored: every get calls ParseModel.FindProductCategory with the current
        /// ProductCategoryId. Changing that id changes what this returns.
        /// </summary>
        [DataMember(Name = "ProductCategory")]
        [IgnoreDataMember]
        public FC_ProductCategory ProductCategory {
            get {
                return ParseModel.FindProductCategory (ProductCategoryId);
            }
        }

        #endregion

        /// <summary>
        /// Shows the raw ProductCategoryId rather than the looked-up category, so printing triggers
        /// no lookup.
        /// </summary>
        public override string ToString() {
            return base.ToString() + " AbbName=" + AbbName + ", CatNo=" + CatNo + ", Colors=" + Colors + ", DataSheetId=" + DataSheetId + ", ProductCategoryId=" + ProductCategoryId;
        }
    }
}
