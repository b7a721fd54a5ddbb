using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One month of the PCB payment slip reply (Slip Jawapan PCB, table SLIPJWP) of a company and year: the
    /// receipts (number and date, up to three) of the month's remittance, as the page sends them.
    /// </summary>
    [DataContract]
    public class SLIPJWP
    {
        [DataMember]
        public string YEAR { get; set; } = string.Empty;

        [DataMember]
        public int DIGIT_M { get; set; }

        [DataMember]
        public string MONTH { get; set; } = string.Empty;

        [DataMember]
        public string NO_RESIT { get; set; } = string.Empty;

        [DataMember]
        public string DATE_RESIT { get; set; } = string.Empty;

        [DataMember]
        public string NO_RESIT_2 { get; set; } = string.Empty;

        [DataMember]
        public string DATE_RESIT_2 { get; set; } = string.Empty;

        [DataMember]
        public string NO_RESIT_3 { get; set; } = string.Empty;

        [DataMember]
        public string DATE_RESIT_3 { get; set; } = string.Empty;

        [DataMember]
        public string COMPANY_CODE { get; set; } = string.Empty;
    }
}
