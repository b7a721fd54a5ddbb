using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>
    /// Always A4 size with 20 lines per page, but it uses its own template file in the CYDAREL
    /// folder.
    /// </summary>
    public class PayslipCYDAREL : PayslipModal
    {
        public PayslipCYDAREL(DataSet ds, DateTime payDate) : base(ds, payDate, FlexcelUtility.ReportSize.A4)
        {
        }
        public override string CurrentFolderName
        {
            get
            {
                return base.CurrentFolderName + @"\CYDAREL";
            }
        }
        public string ReportTemplateFilePath6Inch
        {
            get
            {
                return GetFullFolderPath + @"\payslipCYDAREL.xls";
            }
        }
        public override string GetTemplateFilePath()
        {
            return ReportTemplateFilePath6Inch;
        }
    }
}
