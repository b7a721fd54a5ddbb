using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmpNoAndEmpName
    {
        // The number first and the name second: the pages read the list's table (ToTable) by column position.
        [DataMember]
        public string No { get; set; } = string.Empty;

        [DataMember]
        public string EmpName { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public bool IsEncryptEpass { get; set; }

        [DataMember]
        public string PwdEncrypt { get; set; } = string.Empty;
    }
}
