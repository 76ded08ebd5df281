/*
 * Predictive image record that holds an Id plus five image file variants (phone, small and tablet,
 * each retina or standard). Unlike FC_Ad, it has no device selector, so callers choose the
 * variant.
 */
using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Predictive Image in application data.
    /// </summary>
    public class FC_PredictiveImage : ParseTable
    {
        #region SDK metadata

        [DataMember(Name = "Id")]
        public String Id { get; set; }

        [DataMember(Name = "PhoneImage")]
        public ReadOnlyParseFile PhoneImage { get; set; }

        [DataMember(Name = "SmallImageRetina")]
        public ReadOnlyParseFile SmallImageRetina { get; set; }

        [DataMember(Name = "SmallImageStandard")]
        public ReadOnlyParseFile SmallImageStandard { get; set; }

        [DataMember(Name = "TabletRetinaImage")]
        public ReadOnlyParseFile TabletRetinaImage { get; set; }

        [DataMember(Name = "TabletStandardImage")]
        public ReadOnlyParseFile TabletStandardImage { get; set; }

        #endregion

        /// <summary>
        /// Prints only the Id, not the image files.
        /// </summary>
        public override string ToString() {
            return base.ToString()
                + " Id=" + Id
            ;
        }
    }
}
