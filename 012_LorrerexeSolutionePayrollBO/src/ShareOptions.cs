using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ShareOptions
    {
        [DataMember]
        public string COMPANYCODE { get; set; } = string.Empty;

        [DataMember]
        public string COMPY_NAME { get; set; } = string.Empty;

        [DataMember]
        public decimal CSOP { get; set; }

        [DataMember]
        public DateTime DATE_ESO { get; set; }

        [DataMember]
        public DateTime DATE_SOG { get; set; }

        [DataMember]
        public decimal EESOP { get; set; }

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public decimal ERIS { get; set; }

        [DataMember]
        public decimal GROSS_NQTE { get; set; }

        [DataMember]
        public decimal GROSS_SOG { get; set; }

        [DataMember]
        public int GRPID { get; set; }

        [DataMember]
        public int INC_NO { get; set; }

        [DataMember]
        public string MKT_VAL_ESO { get; set; } = string.Empty;

        [DataMember]
        public string MKT_VAL_SOG { get; set; } = string.Empty;

        [DataMember]
        public string NUM_SHARE_ACQ { get; set; } = string.Empty;

        [DataMember]
        public string PRICE_SO { get; set; } = string.Empty;

        [DataMember]
        public string RCB_NO { get; set; } = string.Empty;

        [DataMember]
        public string REC_ID { get; set; } = string.Empty;

        [DataMember]
        public string REMARK1 { get; set; } = string.Empty;

        [DataMember]
        public string REMARK2 { get; set; } = string.Empty;

        [DataMember]
        public string REVISION { get; set; } = string.Empty;

        [DataMember]
        public string SHARE_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string TYPE { get; set; } = string.Empty;

        [DataMember]
        public string YEAR { get; set; } = string.Empty;
    }
}
