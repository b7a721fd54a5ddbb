using FlexCel.Report;
using System;
using WarningFlexCelError = FlexCel.Core.WarningFlexCelError;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{ 
    /// <summary>
    /// Bank data for GARVOVAN payslips. PayDate is static, so one value is shared by every
    /// instance.
    /// </summary>
    public class PayslipBankGARVOVAN : PayslipBank
    {
        public static String PayDate { get; set; }
    }
}
