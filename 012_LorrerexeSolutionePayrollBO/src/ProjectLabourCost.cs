using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ProjectLabourCost
    {
        public ProjectLabourCost()
        {
        }

        public ProjectLabourCost(DateTime postingDate, string jobNo, string jobTaskNo, string jobPayCategory, decimal jobAmount)
        {
            PostingDate = postingDate;
            JobNo = jobNo;
            JobTaskNo = jobTaskNo;
            JobPayCategory = jobPayCategory;
            JobAmount = jobAmount;
        }

        [DataMember]
        public decimal JobAmount { get; set; }

        [DataMember]
        public string JobNo { get; set; } = string.Empty;

        [DataMember]
        public string JobPayCategory { get; set; } = string.Empty;

        [DataMember]
        public string JobTaskNo { get; set; } = string.Empty;

        [DataMember]
        public DateTime PostingDate { get; set; }
    }
}
