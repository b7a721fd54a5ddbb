using System;
using System.Data;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EFormReturnTypes
    {
        [DataMember]
        public DataSet ds { get; set; }

        [DataMember]
        public string sbDisketteMajikan { get; set; } = string.Empty;

        [DataMember]
        public string sbDiskettePekerja { get; set; } = string.Empty;

        [DataMember]
        public string sbFillingPekerja { get; set; } = string.Empty;
    }
}
