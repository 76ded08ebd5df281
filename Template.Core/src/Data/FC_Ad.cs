/*
 * Data contract for a home-screen ad record. DataMember names map the serialized keys onto
 * properties. ParseImageFile picks the banner file for the current device using ParseModel's phone
 * and density flags.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Home Screen Ad in application data.
    /// </summary>
    public class FC_Ad : ParseTable
    {

        [DataMember(Name = "Index")]
        public int Index { get; set; }

        #region Category-specific data

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// LinkLabels and LinkUrls are separate lists. Nothing here checks that they have the same
        /// length; ToString reports each count on its own.
        /// </summary>
        [DataMember(Name = "LinkLabels")]
        public IList<string> LinkLabels { get; set; }

        [DataMember(Name = "LinkURLs")]
        public IList<string> LinkUrls { get; set; }

        [DataMember(Name = "LandingHeader")]
        public string LandingHeader { get; set; }

        [DataMember(Name = "BannerImageSmartphone")]
        public ReadOnlyParseFile BannerImageSmartphone { get; set; }

        [DataMember(Name = "BannerImageTabletRetina")]
        public ReadOnlyParseFile BannerImageTabletRetina { get; set; }

        [DataMember(Name = "BannerImageTabletStandard")]
        public ReadOnlyParseFile BannerImageTabletStandard { get; set; }

        /// <summary>
        /// The banner for this device: the smartphone one on a phone, else the tablet one for the
        /// density.
        /// </summary>
        [IgnoreDataMember]
        public ReadOnlyParseFile ParseImageFile {
            // The phone check runs before the density check, so a phone always gets the smartphone
            // banner whatever its density. A tablet gets the retina banner only when density
            // equals HIGH_DENSITY, and the standard banner otherwise.
            get {
                if (ParseModel.isPhone)
                    return BannerImageSmartphone;
                return ParseModel.density == Constants.HIGH_DENSITY ? BannerImageTabletRetina : BannerImageTabletStandard;
            }
        }

        /// <summary>
        /// The landing images have no selector like ParseImageFile, so callers must pick the
        /// variant themselves.
        /// </summary>
        [DataMember(Name = "LandingImageSmartphone")]
        public ReadOnlyParseFile LandingImageSmartphone { get; set; }

        [DataMember(Name = "LandingImageTabletRetina")]
        public ReadOnlyParseFile LandingImageTabletRetina { get; set; }

        [DataMember(Name = "LandingImageTabletStandard")]
        public ReadOnlyParseFile LandingImageTabletStandard { get; set; }

        #endregion

        /// <summary>
        /// The lists are shown as counts, with "n/a" when null, so a record without links still
        /// prints without throwing.
        /// </summary>
        public override string ToString() {
            return base.ToString()
                + " Index=" + Index + ", Description=" + Description + ", LandingHeader=" + LandingHeader
                + ", LinkLabels=" + (LinkLabels != null ? LinkLabels.Count.ToString() : "n/a")
                + ", LinkUrls=" + (LinkUrls != null ? LinkUrls.Count.ToString() : "n/a")
            ;
        }

    }
}
