/*
 * Fills a UOB Excel template with summary values only (company, a date, period, control amount and
 * control count). The constructor hands the base an empty DataTable, so no rows are bound. A
 * caller sets the properties, then calls GenerateReport. That call opens the template, builds the
 * parameter dictionary through BindParam and runs FlexCel over the open workbook.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportUOB : BankExportModal
    {
        /// <summary>
        /// An empty table and default sorting go to the base, so this report draws only on named
        /// parameters, never on detail rows.
        /// </summary>
        public BankExportUOB()
            : base(new DataTable(), Sorting.Default)
        {
        }

        #region "Overrides"

        /// <summary>
        /// Inside a web request the path is mapped from the site root. Outside one, it is the
        /// directory of the source file recorded in the current stack frame, cut at the last
        /// backslash and joined with UOB.xls.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                if (System.Web.HttpContext.Current != null) return System.Web.HttpContext.Current.Server.MapPath("FlexcelReports\\UOB\\UOB.xls");
                string sCurrentFile = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return sCurrentFile.Substring(0, sCurrentFile.LastIndexOf("\\")) + "\\UOB.xls";
            }
        }

        /// <summary>
        /// A new dictionary is built on each read, so it always reflects the current property
        /// values. COMPANY and PERIOD are inherited and passed through unchanged.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                System.Collections.Generic.Dictionary<string, string> htSource = new System.Collections.Generic.Dictionary<string, string>();
                htSource.Add("COMPANY", COMPANY);
                htSource.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                htSource.Add("PERIOD", PERIOD);
                // Amounts get a dollar sign, thousands separators and two decimals; 1234.5 becomes
                // "$1,234.50".
                htSource.Add("CONTROLAMOUNT", "$" + CONTROLAMOUNT.ToString("#,##0.00"));
                htSource.Add("CONTROLCOUNT", CONTROLCOUNT.ToString());
                return htSource;
            }
        }

        #endregion "Overrides"

        #region "Properties"

        public DateTime DATEEDIT1 { get; set; }
        public int CONTROLCOUNT { get; set; }
        public double CONTROLAMOUNT { get; set; }

        #endregion "Properties"

        #region " Methods "

        protected override void BindParam(FlexCel.Report.FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        /// <summary>
        /// FlexCel fills the opened template in memory. The report object is disposed when the
        /// using block ends, but the returned workbook stays open for the caller to save or stream.
        /// AllowOverwritingFiles lets a later save replace an existing file.
        /// </summary>
        public override FlexCel.XlsAdapter.XlsFile GenerateReport()
        {
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile();
            xls.AllowOverwritingFiles = true;
            xls.Open(ReportTemplateFilePath);
            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                this.BindParam(fr);
                fr.Run(xls);

                return xls;
            }
        }

        #endregion " Methods "
    }
}
