/*
 * Holds one employee's bonus payout row: code, name, hire and termination dates, service and leave
 * day counts, wage, factor and bonus amount. Each property carries a Field attribute with a column
 * name, and ReportFlexGenerator passes a list of these to its template as the dtMain table.
 */
using IEpayroll.Common;
using IEpayroll.Interfaces;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models
{
    public class BonusPayoutModel : IBonusPayoutModel
    {
        [Field("EMPCODE")]
        public string EmpNo { get; set; }

        [Field("NAME")]
        public string Name { get; set; }

        [Field("HIRE_DATE")]
        public System.DateTime HiredDate { get; set; }

        [Field("TERM_DATE")]
        public System.DateTime ResignedDate { get; set; }

        [Field("SERVICE_DAY")]
        public int ServiceDays { get; set; }

        [Field("LESS_LEAVE_TAKEN")]
        public int LeaveTaken { get; set; }

        [Field("MTH_DAY")]
        public int EarnedServiceDay { get; set; }

        [Field("WAGE")]
        public decimal BaseWage { get; set; }

        [Field("FACTOR")]
        public decimal BonusFactor { get; set; }

        [Field("BONUS")]
        public decimal BonusAmount { get; set; }
    }
}
