using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GLMini
    {
        [DataMember]
        public string AccountCode { get; set; } = string.Empty;

        [DataMember]
        public string AllowCode { get; set; } = string.Empty;

        [DataMember]
        public string Assignment { get; set; } = string.Empty;

        [DataMember]
        public DateTime? BaselineDate { get; set; }

        [DataMember]
        public string BusinessArea { get; set; } = string.Empty;

        [DataMember]
        public string CostCentre { get; set; } = string.Empty;

        [DataMember]
        public decimal? CreditAmount { get; set; }

        [DataMember]
        public decimal? DebitAmount { get; set; }

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string FunctionalArea { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public int? PostingKey { get; set; }

        [DataMember]
        public string TaxCode { get; set; } = string.Empty;

        [DataMember]
        public string Text { get; set; } = string.Empty;
    }
}
