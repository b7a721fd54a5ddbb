using System;
using System.Text;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class OverTimeTrx
    {
        [DataMember]
        public string BATCHTYPE { get; set; } = string.Empty;

        [DataMember]
        public Casual CASUAL { get; set; } = new Casual();

        [DataMember]
        public string CDATE { get; set; } = string.Empty;

        [DataMember]
        public string COMPANY_CODE { get; set; } = string.Empty;

        [DataMember]
        public string CYCLE { get; set; } = string.Empty;

        [DataMember]
        public double DEDUCT_HRS { get; set; }

        [DataMember]
        public string DEPT { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public ESetup0 ESETUP0 { get; set; } = new ESetup0();

        [DataMember]
        public char EXCLUDE_CASUAL_STAFF { get; set; }

        [DataMember]
        public char EXCLUDE_CONTRACT_STAFF { get; set; }

        [DataMember]
        public char EXCLUDE_NORMAL_STAFF { get; set; }

        [DataMember]
        public DateTime FROMDATE { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public bool IsNewCLTrans { get; set; }

        [DataMember]
        public double MEAL_ALLW { get; set; }

        [DataMember]
        public double MEAL_ALW { get; set; }

        [DataMember]
        public double MISC_ALW { get; set; }

        [DataMember]
        public double NORMAL_AMT { get; set; }

        [DataMember]
        public double NORMAL_HRS { get; set; }

        [DataMember]
        public double OT1_RATE { get; set; }

        [DataMember]
        public double OTHER_ALW { get; set; }

        [DataMember]
        public string PAYCYCLE { get; set; } = string.Empty;

        [DataMember]
        public string PAYPERIOD { get; set; } = string.Empty;

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public Query Query { get; set; } = new Query();

        [DataMember]
        public double SHIFT_ALW { get; set; }

        [DataMember]
        public string STATUS { get; set; } = string.Empty;

        [DataMember]
        public StringBuilder STRINGBUILDER { get; set; } = new StringBuilder();

        [DataMember]
        public DateTime TODATE { get; set; }

        [DataMember]
        public double TPT_ALW { get; set; }
    }
}
