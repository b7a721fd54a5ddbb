using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Mvc
    {
        [DataMember]
        public double annualAmt { get; set; }

        [DataMember]
        public double annualIncPer { get; set; }

        [DataMember]
        public string category { get; set; } = string.Empty;

        [DataMember]
        public double mvcdefault { get; set; }

        [DataMember]
        public string mvcmethod { get; set; } = string.Empty;

        [DataMember]
        public string mvcscheme { get; set; } = string.Empty;

        [DataMember]
        public double newmvcamount { get; set; }

        [DataMember]
        public double newsalary { get; set; }

        [DataMember]
        public double nvc { get; set; }

        [DataMember]
        public double nvcaccum { get; set; }

        [DataMember]
        public double nvcmax { get; set; }

        [DataMember]
        public double nvcpercent { get; set; }

        [DataMember]
        public double oldsalary { get; set; }

        [DataMember]
        public string smvcround { get; set; } = string.Empty;
    }
}
