using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>
    /// The CJ customer's A4 payslip (rptPayslip_MY, Customize_Company CJ). Its own layout came with no
    /// part: written from its one caller, it is the plain A4 payslip of the given country.
    /// </summary>
    public class PayslipCJ : PayslipModal
    {
        public PayslipCJ(DataSet ds, DateTime payDate, FlexcelUtility.Country country) : base(ds, payDate, FlexcelUtility.ReportSize.A4, country)
        { }
    }

    /// <summary>
    /// The CJ customer's A4 V2 payslip (rptPayslip_MY, size A4_V2, Customize_Company CJ). Its own layout
    /// came with no part: written from its one caller, it is the Malaysian V2 payslip of the given country.
    /// </summary>
    public class PayslipCJV2 : PayslipMalaysiaV2
    {
        public PayslipCJV2(DataSet ds, DateTime payDate, FlexcelUtility.Country country) : base(ds, payDate)
        {
            this.Country = country;
        }
    }
}
