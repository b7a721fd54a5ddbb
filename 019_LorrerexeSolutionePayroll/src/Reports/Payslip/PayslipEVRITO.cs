/*
 * Singapore-default A4 payslip that keeps the base templates and data steps and only turns on
 * ShowRenumerationForPCategory, which reaches the template as a report parameter.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipEVRITO : PayslipModal
    {
        public PayslipEVRITO(DataSet ds, DateTime payDate, FlexcelUtility.Country country = FlexcelUtility.Country.Singapore) : base(ds, payDate, FlexcelUtility.ReportSize.A4, country)
        {
        }
        public override bool ShowRenumerationForPCategory
        {
            get
            {
                return true;
            }
        }
    }
}
