/*
 * A serializable model of a literature record, built on ParseTable, with each property mapped to a
 * backend column of the same name. It holds six image files: a full image and a thumbnail for each
 * of phone, tablet retina and tablet standard. ThumbnailFile is a computed, non-serialized
 * property over them.
 */
using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents literature in application data.
    /// </summary>
    public class FC_Literature : ParseTable
    {

        #region SDK metadata

        /// <summary>
        /// CTALabel is the text for the link in CTALink, so the two are meant to be set together.
        /// </summary>
        [DataMember(Name = "CTALabel")]
        public String CTALabel { get; set; }

        [DataMember(Name = "CTALink")]
        public String CTALink { get; set; }

        [DataMember(Name = "LongDescription")]
        public String LongDescription { get; set; }

        [DataMember(Name = "ShortDescription")]
        public String ShortDescription { get; set; }

        [DataMember(Name = "Publication")]
        public String Publication { get; set; }

        /// <summary>
        /// Images come in full and thumbnail pairs for each device class. Nothing in this type
        /// picks among them by ParseModel.density, unlike FC_Ad.
        /// </summary>
        [DataMember(Name = "PhoneImage")]
        public ReadOnlyParseFile PhoneImage { get; set; }

        [DataMember(Name = "PhoneThumbImage")]
        public ReadOnlyParseFile PhoneThumbImage { get; set; }

        [DataMember(Name = "TabletRetinaImage")]
        public ReadOnlyParseFile TabletRetinaImage { get; set; }

        [DataMember(Name = "TabletRetinaThumbImage")]
        public ReadOnlyParseFile TabletRetinaThumbImage { get; set; }

        [DataMember(Name = "TabletStandardImage")]
        public ReadOnlyParseFile TabletStandardImage { get; set; }

        [DataMember(Name = "TabletStandardThumbImage")]
        public ReadOnlyParseFile TabletStandardThumbImage { get; set; }

        /// <summary>
        /// The thumbnail the list shows, the phone one on every device.
        /// </summary>
        [IgnoreDataMember]
        public ReadOnlyParseFile ThumbnailFile { get { return PhoneThumbImage; } }

        #endregion
    }
}
