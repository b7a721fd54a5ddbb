/*
 * Holds one report row as five integer columns for each of the SG, PR and foreign groups, with
 * four error message strings for the Ocu, Edu, Ter and missing Ter code cases.
 */
namespace IEpayroll.Models
{
    public class LMSSectionModel
    {
        public int SGCol1{ get; set; }
        public int SGCol2 { get; set; }
        public int SGCol3 { get; set; }
        public int SGCol4 { get; set; }
        public int SGCol5 { get; set; }

        public int PRCol1 { get; set; }
        public int PRCol2 { get; set; }
        public int PRCol3 { get; set; }
        public int PRCol4 { get; set; }
        public int PRCol5 { get; set; }

        /// <summary>
        /// The foreign columns mirror the SG and PR layout column for column.
        /// </summary>
        public int ForeignCol1 { get; set; }
        public int ForeignCol2 { get; set; }
        public int ForeignCol3 { get; set; }
        public int ForeignCol4 { get; set; }
        public int ForeignCol5 { get; set; }

        public string errorMsgOcu { get; set; }
        public string errorMsgEdu { get; set; }
        public string errorMsgTer { get; set; }
        public string errorMsgTerCodeMissing { get; set; }
    }
}
