/*
 * A behaviour-free row holder with auto-properties for employee, voucher, department and section
 * codes, rate, hours, amounts, five numbered allowance code and amount pairs, a date and company
 * fields.
 */
#region Global Import
using System;
#endregion

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    /// <summary>
    /// Summary description for my_casual.
    /// </summary>
    public class my_casual
    {
        #region [Fields]

        #endregion
        #region [Constructors]

        #endregion
        #region [Properties]

        #endregion
        #region [Methods]
        public string EMPCODE { get; set; }
        public string EMP_NAME { get; set; }
        public string VOUCHER { get; set; }
        public string DEPARTMENT_CODE { get; set; }
        public string SECTION_CODE { get; set; }
        /// <summary>
        /// Unset doubles read as 0 and unset strings as null.
        /// </summary>
        public double RATE { get; set; }
        public double HOUR { get; set; }
        public double AMOUNT { get; set; }
        public double TOTAL_AMOUNT { get; set; }
        public string ALLOW_CODE1 { get; set; }
        public string ALLOW_CODE2 { get; set; }
        public string ALLOW_CODE3 { get; set; }
        public string ALLOW_CODE4 { get; set; }
        public string ALLOW_CODE5 { get; set; }
        public double AMOUNT1 { get; set; }
        public double AMOUNT2 { get; set; }
        public double AMOUNT3 { get; set; }
        public double AMOUNT4 { get; set; }
        public double AMOUNT5 { get; set; }
        /// <summary>
        /// Reads as DateTime.MinValue until assigned.
        /// </summary>
        public DateTime PDATE { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        #endregion
    }
}
