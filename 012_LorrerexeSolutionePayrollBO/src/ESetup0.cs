using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ESetup0
    {
        [DataMember]
        public string Category { get; set; } = string.Empty;

        [DataMember]
        public string Customize_Company { get; set; } = string.Empty;

        [DataMember]
        public string CustomParameter { get; set; } = string.Empty;

        [DataMember]
        public string LoginCountry { get; set; } = string.Empty;

        [DataMember]
        public string LoginUserID { get; set; } = string.Empty;

        [DataMember]
        public string Multicurrency { get; set; } = string.Empty;

        [DataMember]
        public string Param { get; set; } = string.Empty;

        [DataMember]
        public string PayrollCustomTORMENEX { get; set; } = string.Empty;
    }
}
