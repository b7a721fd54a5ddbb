using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class LeaveCostLandscape
    {
        [DataMember]
        public string GroupBy1 { get; set; } = string.Empty;

        [DataMember]
        public string GroupBy2 { get; set; } = string.Empty;

        [DataMember]
        public string IsBroughtForward { get; set; } = string.Empty;

        [DataMember]
        public string IsExcludeResignedStaff { get; set; } = string.Empty;

        [DataMember]
        public string IsOffInLieu { get; set; } = string.Empty;

        [DataMember]
        public string IsServicePoint { get; set; } = string.Empty;

        [DataMember]
        public string OrderBy { get; set; } = string.Empty;

        [DataMember]
        public string ReportFormat { get; set; } = string.Empty;

        [DataMember]
        public string ViewType { get; set; } = string.Empty;
    }
}
