/*
 * Declares two holders whose properties all start initialized: one for a period and cycle's
 * amount, methods and working days, and one for an employee's points, amounts and day counts.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class ServicePointModel
    {
        public decimal Amount { get; set; } = 0;
        public string CalcuationMethod { get; set; } = string.Empty;
        public string ProrateMethod { get; set; } = string.Empty;
        public int WorkingDay { get; set; } = 0;
        public string Period { get; set; } = string.Empty;
        public string Cycle { get; set; } = string.Empty;
    }

    public class ServicePointEmpModel
    {
        public string EmpNo { get; set; } = string.Empty;
        public decimal ServicePoint { get; set; } = 0;
        public decimal GrossAmt { get; set; } = 0;
        public decimal NettAmt { get; set; } = 0;
        public int NplDay { get; set; } = 0;
        public int ProratedDays { get; set; } = 0;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so an unset date reads as MinValue, not null.
        /// </summary>
        public DateTime HiredDate { get; set; } = new DateTime();
        public DateTime TerminationDate { get; set; } = new DateTime();
    }

}
