using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Metadata that helps us determine if we've been updated.
    /// </summary>
    public class FC_LastUpdated : ParseTable
    {
        [DataMember(Name = "Revision")]
        public int Revision { get; set; }

        [DataMember(Name = "Time")]
        public DateTime Time { get; set; }

        public override string ToString() {
            return base.ToString()
                + " Revision=" + Revision.ToString()
                + ", Time=" + Time.ToString()
            ;
        }
    }

}
