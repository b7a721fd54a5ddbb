/*
 * Row types the payslip report filters and sums: a pay line read from dtMid and paged by section,
 * an employee-and-currency total, and a year-to-date line carrying a currency.
 */
using FlexCel.Core;
using Microsoft.SqlServer.Server;
using System;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipMidDORVOLOR : IPayslipItem
    {
        /// <summary>
        /// Strings start empty rather than null so comparisons such as IS_NPITEM != "T" and
        /// grouping by EMPCODE have a value on objects built in code.
        /// </summary>
        public PayslipMidDORVOLOR()
        {
            EMPCODE = String.Empty;
            PAYCODE = String.Empty;
            FCURR_CODE = String.Empty;
            IS_NPITEM = String.Empty;
            SCURR_CODE = String.Empty;
        }

        public int ID { get; set; }
        public int SEQ { get; set; }
        public String EMPCODE { get; set; }
        public String TRANSTYPE { get; set; }
        public String PAYCODE { get; set; }
        public String PAY_CODE { get; set; }
        public decimal HOUR { get; set; }
        public decimal DAY { get; set; }
        public double RATE { get; set; }
        public String FCURR_CODE { get; set; }
        public decimal FAMOUNT_EE { get; set; }
        public decimal FAMOUNT_ER { get; set; }
        public String IS_NPITEM { get; set; }
        public decimal EXCHANGE_RATE { get; set; }
        /// <summary>
        /// The sign of AMT_EE places an item in the positive or negative section, a non-zero AMT_EE
        /// puts a row in employee contributions, and a non-zero AMT_ER in employer contributions.
        /// </summary>
        public decimal AMT_EE { get; set; }
        public decimal AMT_ER { get; set; }
        public String SCURR_CODE { get; set; }
        /// <summary>
        /// Zero-based page within the row's section for its employee, assigned during the section
        /// split.
        /// </summary>
        public int PAGE { get; set; }
        public int SECTION { get; set; }
    }

    /// <summary>
    /// One gross or nett figure for an employee in one currency; AMOUNT is 0 for a pair found in
    /// dtMid with no summed rows.
    /// </summary>
    public class PayslipTotalDORVOLOR : IPayslipItem
    {
        public PayslipTotalDORVOLOR()
        {
            EMPCODE = String.Empty;
            CURRENCY = string.Empty;
        }
        public string EMPCODE { get; set; }
        public string CURRENCY { get; set; }
        public decimal AMOUNT { get; set; }
    }

    public class PayslipYTDAMRO : PayslipYTD
    { 
        public string CURRENCY { get; set; }
    }
}
