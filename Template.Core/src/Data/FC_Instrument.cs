/*
 * A serializable model of a home screen instrument record, built on ParseTable. Most DataMember
 * names differ from the property names, so a property is found on the backend by its attribute
 * name, for example "CTALabel_LearnMore" for LabelLearnMore. ThumbnailFile is computed rather than
 * serialized.
 */
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Home Screen Instrument in application data.
    /// </summary>
    public class FC_Instrument : ParseTable
    {

        [DataMember(Name = "Index")]
        public int Index { get; set; }

        #region Category-specific data

        /// <summary>
        /// Labels and links pair up by their suffix: LabelLearnMore goes with LinkLearnMore, and
        /// LabelRequestDemo goes with LinkRequestDemo.
        /// </summary>
        [DataMember(Name = "CTALabel_LearnMore")]
        public string LabelLearnMore { get; set; }

        [DataMember(Name = "CTALabel_RequestDemo")]
        public string LabelRequestDemo { get; set; }

        [DataMember(Name = "CTALink_LearnMore")]
        public string LinkLearnMore { get; set; }

        [DataMember(Name = "CTALink_RequestDemo")]
        public string LinkRequestDemo { get; set; }

        /// <summary>
        /// The landing and list screens each have their own description and label columns, so
        /// changing one leaves the other screen's text unchanged.
        /// </summary>
        [DataMember(Name = "Description_LandingScreen")]
        public string LandingScreenDescription { get; set; }

        [DataMember(Name = "Description_ListScreen")]
        public string ListScreenDescription { get; set; }

        [DataMember(Name = "Header_Landing")]
        public string LandingHeader { get; set; }

        [DataMember(Name = "Label_LandingScreen")]
        public string LandingScreenLabel { get; set; }

        [DataMember(Name = "Label_ListScreen")]
        public string ListScreenLabel { get; set; }

        /// <summary>
        /// Only phone images are mapped here. Tablet image columns on the backend are not read into
        /// this type.
        /// </summary>
        [DataMember(Name = "PhoneImage")]
        public ReadOnlyParseFile PhoneImage { get; set; }

        [DataMember(Name = "PhoneThumbImage")]
        public ReadOnlyParseFile PhoneThumbImage { get; set; }

        /// <summary>
        /// IgnoreDataMember keeps this out of serialization. It returns the phone thumbnail on
        /// tablets too, unlike FC_Category, which picks by ParseModel.isPhone and density.
        /// </summary>
        [IgnoreDataMember]
        public ReadOnlyParseFile ThumbnailFile { get { return PhoneThumbImage; } }

        #endregion

    }
}
