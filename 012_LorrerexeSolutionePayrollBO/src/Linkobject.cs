using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Linkobject
    {
        [DataMember]
        public string ALAMAT1 { get; set; } = string.Empty;

        [DataMember]
        public string ALAMAT2 { get; set; } = string.Empty;

        [DataMember]
        public string CCode { get; set; } = string.Empty;

        [DataMember]
        public string EMAIL { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string JUMLAH_PEMBAYARAN { get; set; } = string.Empty;

        [DataMember]
        public string NAMAWP { get; set; } = string.Empty;

        [DataMember]
        public string NPWP { get; set; } = string.Empty;

        [DataMember]
        public string Path { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string TELNO { get; set; } = string.Empty;

        [DataMember]
        public string TERBILANG { get; set; } = string.Empty;

        [DataMember]
        public string UQuery { get; set; } = string.Empty;

        [DataMember]
        public string USERID { get; set; } = string.Empty;

        [DataMember]
        public string WageQuery { get; set; } = string.Empty;

        [DataMember]
        public string XQuery { get; set; } = string.Empty;

        [DataMember]
        public string YEAR { get; set; } = string.Empty;
    }
}
