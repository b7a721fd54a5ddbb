using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmpNoAndEmpName
    {
        [DataMember]
        public string EmpName { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public bool IsEncryptEpass { get; set; }

        [DataMember]
        public string No { get; set; } = string.Empty;

        [DataMember]
        public string PwdEncrypt { get; set; } = string.Empty;
    }
}
