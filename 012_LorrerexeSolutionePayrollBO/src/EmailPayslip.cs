using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmailPayslip
    {
        [DataMember]
        public string Cateogry { get; set; } = string.Empty;

        [DataMember]
        public string Companyname { get; set; } = string.Empty;

        [DataMember]
        public string CustomProperty { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public string Email { get; set; } = string.Empty;

        [DataMember]
        public EmailInfoExtend EmailInfoExtend { get; set; } = new EmailInfoExtend();

        [DataMember]
        public string Empname { get; set; } = string.Empty;

        [DataMember]
        public string Empno { get; set; } = string.Empty;

        [DataMember]
        public string Password { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public byte[] Tpayslip { get; set; }

        [DataMember]
        public DateTime ViewDate { get; set; }
    }
}
