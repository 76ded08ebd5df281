/*
 * Data contract for a component record. Every field, including MW and Concentration, is kept as
 * the string that was received, with no numeric parsing.
 */
using System;
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a Component in application data.
    /// </summary>
    public class FC_Component : ParseTable
    {
        [DataMember(Name = "Amount")]
        public String Amount { get; set; }

        [DataMember(Name = "CatNo")]
        public String CatNo { get; set; }

        /// <summary>
        /// The serialized key "Component" lands in ComponentString, and ToString labels it back as
        /// "Component".
        /// </summary>
        [DataMember(Name = "Component")]
        public String ComponentString { get; set; }

        [DataMember(Name = "Concentration")]
        public String Concentration { get; set; }

        [DataMember(Name = "Filter")]
        public String Filter { get; set; }

        [DataMember(Name = "Laser")]
        public String Laser { get; set; }

        [DataMember(Name = "MW")]
        public String MW { get; set; }

        [DataMember(Name = "StorageTemp")]
        public String StorageTemp { get; set; }

        [DataMember(Name = "Colors")]
        public String Colors { get; set; }

        /// <summary>
        /// Concatenation turns null fields into empty text, so a partial record still prints.
        /// </summary>
        public override string ToString() {
            return base.ToString() 
                + " Amount=" + Amount
                + ", CatNo=" + CatNo
                + ", Component=" + ComponentString
                + ", Concentration=" + Concentration
                + ", Filter=" + Filter
                + ", Laser=" + Laser
                + ", MW=" + MW
                + ", StorageTemp=" + StorageTemp
                + ", Colors=" + Colors
            ;
        }
    }
}
