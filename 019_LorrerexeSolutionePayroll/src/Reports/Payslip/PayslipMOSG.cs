/*
 * Configures the MOSG payslip as a Singapore A4 report with its own subfolder. GetTemplateFilePath
 * is overridden to return the single payslipMOSG.xls path, whatever size or country the base
 * holds.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipMOSG : PayslipModal
    {
        public PayslipMOSG(DataSet ds, DateTime payDate)
            : base(ds, payDate, FlexcelUtility.ReportSize.A4, FlexcelUtility.Country.Singapore)
        { }

        public override string CurrentFolderName
        {
            get
            {
                return base.CurrentFolderName + @"\MOSG";
            }
        }

        public string ReportTemplateFilePath6Inch
        {
            get { return GetFullFolderPath + @"\payslipMOSG.xls"; }
        }
        public override string GetTemplateFilePath()
        {
            return ReportTemplateFilePath6Inch;
        }
    }
}
