/*
 * Holds one record of string fields for transfer through data-contract serialization, with no
 * logic of its own. Most fields come in CR and DR pairs with matching suffixes, such as Account,
 * Break, CostCentre, Ctr, LineId and Profit. Every property starts as an empty string rather than
 * null.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Serialization is opt-in, so a property added without DataMember is left out of the
    /// serialized form. Since no Name is given, each property name becomes its element name, so
    /// renaming one changes the contract.
    /// </summary>
    [DataContract]
    public class GLHeaderNew
    {
        [DataMember]
        public string AllowCode { get; set; } = string.Empty;

        [DataMember]
        public string Category { get; set; } = string.Empty;

        [DataMember]
        public string Changes { get; set; } = string.Empty;

        [DataMember]
        public string CRAccount { get; set; } = string.Empty;

        [DataMember]
        public string CRBreak { get; set; } = string.Empty;

        [DataMember]
        public string CRCostCentre { get; set; } = string.Empty;

        [DataMember]
        public string CRCtr { get; set; } = string.Empty;

        /// <summary>
        /// Stored as text, not DateTime, so nothing here checks or parses its format.
        /// </summary>
        [DataMember]
        public string CreatedDate { get; set; } = string.Empty;

        [DataMember]
        public string CreatedUserId { get; set; } = string.Empty;

        [DataMember]
        public string CRLineId { get; set; } = string.Empty;

        [DataMember]
        public string CRProfit { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string DRAccount { get; set; } = string.Empty;

        [DataMember]
        public string DRBreak { get; set; } = string.Empty;

        [DataMember]
        public string DRCostCentre { get; set; } = string.Empty;

        [DataMember]
        public string DRCtr { get; set; } = string.Empty;

        [DataMember]
        public string DRLineId { get; set; } = string.Empty;

        [DataMember]
        public string DRProfit { get; set; } = string.Empty;

        [DataMember]
        public string FunctionalArea { get; set; } = string.Empty;

        [DataMember]
        public string GLID { get; set; } = string.Empty;

        [DataMember]
        public string ShowAllowDesc { get; set; } = string.Empty;
    }
}
