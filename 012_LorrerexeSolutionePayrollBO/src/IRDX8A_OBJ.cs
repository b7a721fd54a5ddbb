using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class IRDX8A_OBJ
    {
        [DataMember]
        public string ADDR1 { get; set; } = string.Empty;

        [DataMember]
        public string ADDR2 { get; set; } = string.Empty;

        [DataMember]
        public string ADDR3 { get; set; } = string.Empty;

        [DataMember]
        public double AV_RENT_EMPLOYEE { get; set; }

        [DataMember]
        public double AV_RENT_EMPLOYER { get; set; }

        [DataMember]
        public string BATCH_IND { get; set; } = string.Empty;

        [DataMember]
        public int CALENDAR_DAY { get; set; }

        [DataMember]
        public string CAMERA { get; set; } = string.Empty;

        [DataMember]
        public string COMPANYCODE { get; set; } = string.Empty;

        [DataMember]
        public string DRIVER { get; set; } = string.Empty;

        [DataMember]
        public string EMPCODE { get; set; } = string.Empty;

        [DataMember]
        public string FURNITURE_INDICATOR { get; set; } = string.Empty;

        [DataMember]
        public int FURNITURE_RENT { get; set; }

        [DataMember]
        public decimal FURNITURE_VALUE { get; set; }

        [DataMember]
        public string GOLFBAG { get; set; } = string.Empty;

        [DataMember]
        public string ID { get; set; } = string.Empty;

        [DataMember]
        public string ID_TYPE { get; set; } = string.Empty;

        [DataMember]
        public double NO_OF_DAY { get; set; }

        [DataMember]
        public int NO_OF_EMP_SHARE { get; set; }

        [DataMember]
        public DateTime OCCP_FROM { get; set; }

        [DataMember]
        public DateTime OCCP_TO { get; set; }

        [DataMember]
        public double? OTHER_CPFEE { get; set; }

        [DataMember]
        public double? OTHER_CPFER { get; set; }

        [DataMember]
        public string PAGER { get; set; } = string.Empty;

        [DataMember]
        public string POSTAL { get; set; } = string.Empty;

        [DataMember]
        public string PUBLICUTILITIES { get; set; } = string.Empty;

        [DataMember]
        public string REC_ID { get; set; } = string.Empty;

        [DataMember]
        public string RECORD_INDICATOR { get; set; } = string.Empty;

        [DataMember]
        public double RESIDENCE_VALUE { get; set; }

        [DataMember]
        public string REVISION { get; set; } = string.Empty;

        [DataMember]
        public string SERVANT { get; set; } = string.Empty;

        [DataMember]
        public string SUITCASE { get; set; } = string.Empty;

        [DataMember]
        public string TEL { get; set; } = string.Empty;

        [DataMember]
        public string UPKEEP { get; set; } = string.Empty;

        [DataMember]
        public int VALUE_OF_FURNITURE { get; set; }

        [DataMember]
        public string YEAR { get; set; } = string.Empty;
    }
}
