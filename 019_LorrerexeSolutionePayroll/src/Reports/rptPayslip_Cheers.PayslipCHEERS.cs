using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>The CHEERS payslip's FlexCel layout: the Singapore 5.5-inch payslip, whose line count the page's load takes.</summary>
    public class PayslipCHEERS : PayslipModal
    {
        public PayslipCHEERS(DataSet ds, DateTime payDate) : base(ds, payDate, FlexcelUtility.ReportSize.FivePointFiveInch) { }
    }
}
