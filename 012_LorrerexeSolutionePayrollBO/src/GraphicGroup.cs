using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GraphicGroup
    {
        [DataMember]
        public int ChartType { get; set; }

        [DataMember]
        public string Cycles { get; set; } = string.Empty;

        [DataMember]
        public Search GroupBy { get; set; } = new Search();

        [DataMember]
        public GroupProfileMaster GroupProfileMaster { get; set; } = new GroupProfileMaster();

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public Period PeriodFrom { get; set; } = new Period();

        [DataMember]
        public Period PeriodTo { get; set; } = new Period();

        [DataMember]
        public string ReportType { get; set; } = string.Empty;
    }
}
