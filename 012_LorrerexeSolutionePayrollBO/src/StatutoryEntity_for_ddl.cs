using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [Serializable]
    [DataContract]
    public class StatutoryEntity_for_ddl
    {
        [DataMember]
        public string CCodeAndTrans { get; set; } = string.Empty;

        [DataMember]
        public string CCodeTransCName { get; set; } = string.Empty;

        [DataMember]
        public string CCodeTransReg { get; set; } = string.Empty;

        [DataMember]
        public string CNameCCode { get; set; } = string.Empty;

        [DataMember]
        public string COMPANYCODE { get; set; } = string.Empty;

        [DataMember]
        public string CompanyName { get; set; } = string.Empty;

        [DataMember]
        public string RegistrationNumber { get; set; } = string.Empty;

        [DataMember]
        public string TransCCodeComb { get; set; } = string.Empty;

        [DataMember]
        public string TRANSTYPE { get; set; } = string.Empty;

        [DataMember]
        public string TRANSVALUE { get; set; } = string.Empty;
    }
}
