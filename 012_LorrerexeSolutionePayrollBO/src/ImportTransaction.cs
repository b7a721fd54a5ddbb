using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ImportTransaction
    {
        public ImportTransaction()
        {
        }

        public ImportTransaction(Allowance allowance)
        {
            Allowance = allowance;
        }

        [DataMember]
        public Allowance Allowance { get; set; }

        [DataMember]
        public string Columnseq { get; set; } = string.Empty;

        [DataMember]
        public string TableType { get; set; } = string.Empty;

        [DataMember]
        public string TempID { get; set; } = string.Empty;
    }
}
