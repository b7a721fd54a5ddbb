using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Initialize
    {
        [DataMember]
        public bool bIniAllownace { get; set; }

        [DataMember]
        public bool bIniCpfLevy { get; set; }

        [DataMember]
        public bool bIniEmpCld { get; set; }

        [DataMember]
        public bool bIniEmpCostCenter { get; set; }

        [DataMember]
        public bool bIniEmpServ { get; set; }

        [DataMember]
        public bool bIniMisc { get; set; }

        [DataMember]
        public bool bIniPayGorup { get; set; }

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public Query Query { get; set; } = new Query();
    }
}
