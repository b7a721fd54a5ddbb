using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayparaRestDaySg
    {
        [DataMember]
        public double FACTOR { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string RESTDAY_DESC { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_FUND { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_MSO { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_NPL { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_OT { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_RATE_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_SALARY_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_TAX { get; set; } = string.Empty;

        [DataMember]
        public string RESTDAY_TYPE { get; set; } = string.Empty;
    }
}
