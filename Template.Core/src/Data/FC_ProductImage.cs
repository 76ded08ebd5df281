/*
 * Product image record that holds an Id plus phone, tablet-retina and tablet-standard files. It
 * has no selector property, so callers pick the file for the device.
 */
using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Product Image in application data.
    /// </summary>
    public class FC_ProductImage : ParseTable
    {
        [DataMember(Name = "Id")]
        public String Id { get; set; }

        [DataMember(Name = "PhoneImage")]
        public ReadOnlyParseFile PhoneImage { get; set; }

        [DataMember(Name = "TabletRetinaImage")]
        public ReadOnlyParseFile TabletRetinaImage { get; set; }

        [DataMember(Name = "TabletStandardImage")]
        public ReadOnlyParseFile TabletStandardImage { get; set; }

        /// <summary>
        /// Prints only the Id, not the files.
        /// </summary>
        public override string ToString() {
            return base.ToString()
                 + " Id=" + Id
            ;
        }
    }
}
