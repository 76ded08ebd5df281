using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a HomeScreen Category in application data.
    /// </summary>
    public class FC_Category: ParseTable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Label")]
        public string Label { get; set; }

        [DataMember(Name = "IconSmartphoneImage")]
        public ReadOnlyParseFile IconSmartphoneImage { get; set; }

        [DataMember(Name = "IconTabletRetinaImage")]
        public ReadOnlyParseFile IconTabletRetinaImage { get; set; }

        [DataMember(Name = "IconTabletStandardImage")]
        public ReadOnlyParseFile IconTabletStandardImage { get; set; }

        /// <summary>
        /// The icon for this device: the smartphone one on a phone, else the tablet one for the
        /// density.
        /// </summary>
        [IgnoreDataMember]
        public ReadOnlyParseFile ThumbnailFile {
            get {
                if (ParseModel.isPhone)
                    return IconSmartphoneImage;
                return ParseModel.density == Constants.HIGH_DENSITY ? IconTabletRetinaImage : IconTabletStandardImage;
            }
        }

        /// <summary>
        /// Icon appends the smartphone icon's ToString, which is an empty value when that icon is
        /// null.
        /// </summary>
        public override string ToString() {
            return base.ToString() + " Id=" + Id + ", Label=" + Label + ", Icon=" + IconSmartphoneImage;
        }
    }
}
