/*
 * Defines one employee's bonus payout row: wage, dates, bonus factor, service and leave day
 * counts, and the resulting bonus amount.
 */
using System;

namespace IEpayroll.Interfaces {
    public interface IBonusPayoutModel {
        string EmpNo { get; set; }
        string Name { get; set; }
        decimal BaseWage { get; set; }
        DateTime HiredDate { get; set; }
        DateTime ResignedDate { get; set; }
        decimal BonusFactor { get; set; }
        int ServiceDays { get; set; }
        int LeaveTaken { get; set; }
        int EarnedServiceDay { get; set; }
        decimal BonusAmount { get; set; }
    }
}
