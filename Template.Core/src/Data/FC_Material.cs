/*
 * Material record with two strings. Id is read from the key "materials_", not from "Id".
 */
using System.Runtime.Serialization;

namespace Template.Core.Data
{
    /// <summary>
    /// Represents a material in application data.
    /// </summary>
    public class FC_Material : ParseTable
    {
        #region SDK metadata

        [DataMember(Name = "Items")]
        public string Items { get; set; }

        [DataMember(Name = "materials_")]
        public string Id { get; set; }

        #endregion

        /// <summary>
        /// Prints only the two stored strings after the base text.
        /// </summary>
        public override string ToString() {
            return base.ToString()
                + " Items=" + Items
                + ", Id=" + Id
            ;
        }
    }
}
