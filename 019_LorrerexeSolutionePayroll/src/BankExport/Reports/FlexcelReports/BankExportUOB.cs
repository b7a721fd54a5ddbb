/*
 * Fills an Excel template through FlexCel with header values only. GenerateReport binds
 * ReportParam and runs the report without registering any table.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankExport.Reports.FlexcelReports
{
    public class BankExportUOB : BankExportModal
    {
        /// <summary>
        /// It is built with an empty table and Default sorting, because the rows of the base class
        /// are never read here.
        /// </summary>
        public BankExportUOB() : base(new DataTable(), Sorting.Default)
        {

        }


        #region Properties
        public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\UOB\UOB.xls");

                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\UOB.xls";
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // Builds a fresh dictionary instead of extending the base one, so only these five
                // keys reach the template. COMPANY and PERIOD are inherited members.
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("COMPANY", COMPANY);
                param.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                param.Add("PERIOD", PERIOD);
                // For example, 1234.5 becomes "$1,234.50". The dollar sign is added as literal
                // text regardless of culture.
                param.Add("CONTROLAMOUNT", "$" + CONTROLAMOUNT.ToString("#,##0.00"));
                param.Add("CONTROLCOUNT", CONTROLCOUNT.ToString());
                return param;
            }
        }

        public DateTime DATEEDIT1 { get; set; }
        public int CONTROLCOUNT { get; set; }
        public double CONTROLAMOUNT { get; set; }
        #endregion

        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }

        public override XlsFile GenerateReport()
        {
            XlsFile result = new XlsFile(true);
            result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                BindParam(fr);
                fr.Run(result);
                return result;
            }
        }

    }
}
