using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GlobalChangeSchema
    {
        [DataMember]
        public string COLUMN_NAME { get; set; } = string.Empty;

        [DataMember]
        public string COLUMN_VALUE { get; set; } = string.Empty;

        [DataMember]
        public string Cycle { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO_COLUMN { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO_VALUE { get; set; } = string.Empty;

        [DataMember]
        public string FromPeriod { get; set; } = string.Empty;

        [DataMember]
        public bool IS_CODE_UPDATE { get; set; }

        [DataMember]
        public string OLD_VALUE { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string TABLE_NAME { get; set; } = string.Empty;

        [DataMember]
        public string ToPeriod { get; set; } = string.Empty;
    }
}
