using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Protocol Icon in application data.
    /// </summary>
    public class FC_ProtocolIcon : ParseTable
    {
        [DataMember(Name = "Id")]
        public String Id { get; set; }

        [DataMember(Name = "PhoneIcon")]
        public ReadOnlyParseFile PhoneIcon { get; set; }

        [DataMember(Name = "TabletIcon")]
        public ReadOnlyParseFile TabletIcon { get; set; }

        [DataMember(Name = "TabletRetinaIcon")]
        public ReadOnlyParseFile TabletRetinaIcon { get; set; }

        /// <summary>
        /// The icon for this device: the phone one on a phone, else the tablet one for the density.
        /// </summary>
        [IgnoreDataMember]
        public ReadOnlyParseFile IconFile {
            get {
                if (ParseModel.isPhone)
                    return PhoneIcon;
                return ParseModel.density == Constants.HIGH_DENSITY ? TabletRetinaIcon : TabletIcon;
            }
        }
    }
}
