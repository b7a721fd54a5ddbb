using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeeGroup
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public decimal GrossWage { get; set; }

        [DataMember]
        public decimal Income { get; set; }

        [DataMember]
        public Code TenureService { get; set; } = new Code();
    }
}
