/*
 * Holds one OTSETUP_ID configuration of ten FIX slots, each with a FIXn code, a decimal RATEn and
 * a FIXn_DESC text, plus SPLIT, CASH and MIDNIGHT decimals and audit fields. The FIXn and RATEn
 * names match the FIXn_CODE and FIXn_RATE slots of OTDataModel by index.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class OTSetupData
    {
        public int OTSETUP_ID { get; set; }
        /// <summary>
        /// Each RATEn is a non-nullable decimal, so a slot whose FIXn is null or empty still
        /// reports a rate of 0 rather than no rate.
        /// </summary>
        public string FIX1 { get; set; }
        public decimal RATE1 { get; set; }

        public string FIX1_DESC { get; set; }

        public string FIX2 { get; set; }
        public decimal RATE2 { get; set; }

        public string FIX2_DESC { get; set; }
        public string FIX3 { get; set; }
        public decimal RATE3 { get; set; }

        public string FIX3_DESC { get; set; }
        public string FIX4 { get; set; }
        public decimal RATE4 { get; set; }

        public string FIX4_DESC { get; set; }
        public string FIX5 { get; set; }
        public decimal RATE5 { get; set; }

        public string FIX5_DESC { get; set; }
        /// <summary>
        /// SPLIT, CASH and MIDNIGHT sit between slots 5 and 6 in declaration order, but they belong
        /// to no FIX index.
        /// </summary>
        public decimal SPLIT { get; set; }
        public decimal CASH { get; set; }
        public decimal MIDNIGHT { get; set; }
        public string FIX6 { get; set; }
        public decimal RATE6 { get; set; }

        public string FIX6_DESC { get; set; }
        public string FIX7 { get; set; }
        public decimal RATE7 { get; set; }

        public string FIX7_DESC { get; set; }
        public string FIX8 { get; set; }
        public decimal RATE8 { get; set; }

        public string FIX8_DESC { get; set; }
        public string FIX9 { get; set; }
        public decimal RATE9 { get; set; }

        public string FIX9_DESC { get; set; }
        public string FIX10 { get; set; }
        public decimal RATE10 { get; set; }

        public string FIX10_DESC { get; set; }

        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public System.DateTime ModifiedDate { get; set; }
    }
}
