/*
 * Builds the BOA bank-export workbook from parameters alone. The constructor passes an empty table
 * and default sorting. GenerateReport binds parameters and runs the template without calling
 * SetData, so no row table is added. ReportParam starts from a new dictionary instead of the base
 * one, taking only COMPANY from the base class and formatting the control amount and payment date
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Data;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankExport.Reports.FlexcelReports
{
    public class BankExportBOA : BankExportModal
    {
        /// <summary>
        /// Payment rows are not used here, so an empty DataTable satisfies the base constructor.
        /// </summary>
        public BankExportBOA() : base(new DataTable(), Sorting.Default) {
            BANKACCNO = string.Empty;
            DATE = string.Empty;
            WEEK = string.Empty;
            TIME = string.Empty;
        }

        #region Props
        public override string ReportTemplateFilePath
        {
            get
            {
                //Use IIS Path like this if u get Data Source Invalid
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\BOA\BOA.xls");
                else
                {
                    // Outside IIS, BOA.xls is expected in the source file's directory, taken from
                    // this frame's debug information.
                    string path = new StackTrace(true).GetFrame(0).GetFileName();
                    return path.Substring(0, path.LastIndexOf("\\")) + "\\BOA.xls";
                }
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // A fresh dictionary, so base keys such as PERIOD, CYCLE and QUERY are absent
                // unless added below.
                Dictionary<string, string> list = new Dictionary<string, string>();
                list.Add("COMPANY", COMPANY);
                list.Add("BANKACCNO", BANKACCNO);
                list.Add("CONTROLCOUNT", CONTROLCOUNT.ToString());
                // The "n" format gives group separators and two decimals by default; 1234.5
                // becomes "1,234.50" under a culture using comma grouping.
                list.Add("CONTROLAMOUNT", string.Format("{0:n}", CONTROLAMOUNT));
                // Day without a leading zero, abbreviated month name and four-digit year;
                // SHORTDATE drops the day, and an unset PAYMENT_DATE formats DateTime's default.
                list.Add("PAYMENT_DATE", PAYMENT_DATE.ToString("d-MMM-yyyy"));
                list.Add("SHORTDATE", PAYMENT_DATE.ToString("MMM-yyyy"));
                // DATE, WEEK and TIME are caller-supplied strings, empty from the constructor
                // unless set.
                list.Add("DATE", DATE);
                list.Add("WEEK", WEEK);
                list.Add("TIME", TIME);
                return list;
            }
        }
        public string BANKACCNO { get; set; }
        public int CONTROLCOUNT { get; set; }
        public double CONTROLAMOUNT { get; set; }
        public string DATE { get; set; }
        public string WEEK { get; set; }
        public string TIME { get; set; }
        public DateTime PAYMENT_DATE { get; set; }
        #endregion

        #region Report Binding Method
        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }
        #endregion

        #region Get Report Method
        public override XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                BindParam(fr);
                fr.Run(xls);
                return xls;
            }
        }
        #endregion
    }
}
