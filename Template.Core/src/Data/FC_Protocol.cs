/*
 * Protocol record with a label, index, time and icon id. It resolves its icon through ParseModel
 * instead of storing it.
 */
using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Protocol in application data.
    /// </summary>
    public class FC_Protocol: ParseTable
    {

        [DataMember(Name = "IconId")]
        public String IconId { get; set; }

        [DataMember(Name = "Label")]
        public String Label { get; set; }

        [DataMember(Name = "Index")]
        public int Index { get; set; }

        /// <summary>
        /// Every get calls ParseModel.ProtocolIconFor(IconId), so the icon reflects whatever that
        /// lookup returns at the time of access.
        /// </summary>
        [DataMember(Name = "ProtocolIcon")]
        [IgnoreDataMember]
        public FC_ProtocolIcon ProtocolIcon {
            get {
                return ParseModel.ProtocolIconFor (IconId);
            }
        }
        
        [DataMember(Name = "ProtocolId")]
        public String ProtocolId { get; set; }

        [DataMember(Name = "Time")]
        public String Time { get; set; }

        /// <summary>
        /// Labels Index as "Order" and starts with ", " directly after the base text.
        /// </summary>
        public override string ToString() {
            return base.ToString() 
                + ", Label=" + Label
                + ", Order=" + Index
                + ", ProtocolId=" + ProtocolId
                + ", IconId=" + IconId
                + ", Time=" + Time
            ;
        }
    }
}
