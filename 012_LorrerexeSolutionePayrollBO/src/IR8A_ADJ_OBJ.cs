using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class IR8A_ADJ_OBJ
    {
        [DataMember]
        public string BATCH_IND { get; set; } = string.Empty;

        [DataMember]
        public string COMPANYCODE { get; set; } = string.Empty;

        [DataMember]
        public string EMPCODE { get; set; } = string.Empty;

        [DataMember]
        public string IRYEAR { get; set; } = string.Empty;

        [DataMember]
        public string REVISION { get; set; } = string.Empty;

        [DataMember]
        public string TYPE { get; set; } = string.Empty;
    }
}
