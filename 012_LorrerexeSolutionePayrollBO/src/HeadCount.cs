using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class HeadCount
    {
        [DataMember]
        public int Family { get; set; }

        [DataMember]
        public double JKK { get; set; }

        [DataMember]
        public int NewFamily { get; set; }

        [DataMember]
        public int NewIncrementFamily { get; set; }

        [DataMember]
        public double NewIncrementWageswithFamily { get; set; }

        [DataMember]
        public double NewIncrementWageswithoutFamily { get; set; }

        [DataMember]
        public int NewIncrementWorker { get; set; }

        [DataMember]
        public int NewIncrementWorkerwithFamily { get; set; }

        [DataMember]
        public double NewWageswithFamily { get; set; }

        [DataMember]
        public double NewWageswithoutFamily { get; set; }

        [DataMember]
        public int NewWorker { get; set; }

        [DataMember]
        public int NewWorkerwithFamily { get; set; }

        [DataMember]
        public int ResignFamily { get; set; }

        [DataMember]
        public double ResignWageswithFamily { get; set; }

        [DataMember]
        public double ResignWageswithoutFamily { get; set; }

        [DataMember]
        public int ResignWorker { get; set; }

        [DataMember]
        public int ResignWorkerwithFamily { get; set; }

        [DataMember]
        public double WageswithFamily { get; set; }

        [DataMember]
        public double WageswithoutFamily { get; set; }

        [DataMember]
        public int Worker { get; set; }

        [DataMember]
        public int WorkerwithFamily { get; set; }
    }
}
