/*
 * Employee header data for GARVOVAN payslips. It adds salary, rates, TX totals and year-to-date
 * figures to the base employee, and it builds display strings. The two period strings clip the
 * payroll or overtime period to the employee's hire and termination dates. The password string
 * shows the stored value, decrypting it first when it is long.
 */
using FlexCel.Report;
using System;
using WarningFlexCelError = FlexCel.Core.WarningFlexCelError;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipEmployeeGARVOVAN : PayslipEmployee
    {
        public string SUPERVISOR { get; set; }
        public Decimal BASIC_SAL { get; set; }
        public Decimal DAILY_RATE { get; set; }
        public Decimal HOURLY_RATE { get; set; }

        public Decimal TXTOTAL_FULL { get; set; }
        public Decimal TXTOTAL { get; set; }
        public Decimal TXBF2 { get; set; }
        public Decimal TXFORFEIT { get; set; }
        public Decimal TXADJU { get; set; }
        public Decimal TXTAKE { get; set; }
        public Decimal TXBALANCE { get; set; }

        public Decimal YTD_BASIC { get; set; }
        public Decimal YTD_GROSS_WAGE { get; set; }
        public Decimal YTD_CPF_EE { get; set; }
        public Decimal YTD_CPF_ER { get; set; }

        public String EpayslipPassword
        {
            get
            {
                // A null E_PASS makes the length test false and falls through to the empty string.
                // Values longer than 15 characters are AES-decrypted, and shorter ones are shown
                // as stored.
                return "Epayslip Password : " + (E_PASS?.Length > 15 ? Lorrerex.Misc.Utils.EncryptUtil.AesDecrypt(E_PASS) : E_PASS ?? "");
            }
        }

        public override string PAYSLIPDATE
        {
            get
            {
                // The start is the hire date only when that date lies inside the payslip period.
                // So someone hired mid-period and not terminated shows "hire date - period end".
                string startDate = (S_START_DATE <= HIRED_DATE && HIRED_DATE <= S_END_DATE) ? HIRED_DATE.ToString("dd/MM/yyyy") : S_START_DATE.ToString("dd/MM/yyyy");
                string middle = " - ";
                string endDate = (TERMINATION_DATE != null && (S_START_DATE <= TERMINATION_DATE && TERMINATION_DATE <= S_END_DATE)) ? ((DateTime)TERMINATION_DATE).ToString("dd/MM/yyyy") : S_END_DATE.ToString("dd/MM/yyyy");

                return startDate + middle + endDate;
            }
        }

        public override string OTDate
        {
            get
            {
                DateTime startDate = (HIRED_DATE >= OT_START_DATE && HIRED_DATE <= OT_END_DATE) ? HIRED_DATE : OT_START_DATE;
                // Uses the same clipping as PAYSLIPDATE, but against the overtime period. A null
                // or out-of-range termination date keeps OT_END_DATE.
                DateTime lastDate = (TERMINATION_DATE != null && (TERMINATION_DATE >= OT_START_DATE && TERMINATION_DATE <= OT_END_DATE)) ? (DateTime)TERMINATION_DATE : OT_END_DATE;

                return string.Format(@"{0} - {1}", startDate.ToString("dd/MM/yyyy"), lastDate.ToString("dd/MM/yyyy"));
            }
        }
    }
}
