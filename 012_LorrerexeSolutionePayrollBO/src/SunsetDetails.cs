using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One SUNSET_TRANS row (sunset package transaction), as the sunset package transaction
    /// page's GetDetailsByID hands it to the page (EmployeeBAL.GetSunsetPackageByID).
    /// </summary>
    [DataContract]
    public class SunsetDetails
    {
        [DataMember]
        public string ALLOW_CODE { get; set; } = string.Empty;

        [DataMember]
        public double AMOUNT { get; set; }

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public string STATUS { get; set; } = string.Empty;

        [DataMember]
        public double WORK_HOURS { get; set; }
    }
}
