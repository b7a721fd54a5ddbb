/*
 * Builds the CHS bank-export workbook from parameters only. An empty table is passed to the base,
 * and GenerateReport binds parameters and runs the template without adding rows. ReportParam
 * builds its own dictionary, stamping DATE from the current clock and formatting dates, counts and
 * amounts into the fixed text forms the template prints.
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
    public class BankExportCHS : BankExportModal
    {
        public BankExportCHS() : base(new DataTable(), Sorting.Default) {
            TEXTBOX2 = string.Empty;
            COMPANYBANKCODE = string.Empty;
            COMPANYBANKBRANCH = string.Empty;
            COMPANYBANKACCOUNTNO = string.Empty;
        }

        #region Props
        public override string ReportTemplateFilePath
        {
            get
            {
                //Use IIS Path like this if u get Data Source Invalid
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\CHS\CHS.xls");
                else
                {
                    // Outside a web request, CHS.xls is looked for beside the source file named in
                    // this frame's debug information.
                    string path = new StackTrace(true).GetFrame(0).GetFileName();
                    return path.Substring(0, path.LastIndexOf("\\")) + "\\CHS.xls";
                }
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // A new dictionary, so none of the base parameters such as COMPANY or CYCLE reach
                // this template.
                Dictionary<string, string> list = new Dictionary<string, string>();
                // Taken from the clock each time ReportParam is read, in month-first form with a
                // two-digit day.
                list.Add("DATE", System.DateTime.Now.ToString("M/dd/yyyy"));
                list.Add("TEXTBOX2", TEXTBOX2);
                // MMddyy yields six digits: zero-padded month, zero-padded day and a two-digit
                // year.
                list.Add("DATEEDIT1", DATEEDIT1.ToString("MMddyy"));
                // Zero-pads to at least seven digits; a count of 42 becomes "0000042", while
                // longer counts print in full.
                list.Add("NOOFREC", NOOFREC.ToString("0000000"));
                // Group separator and two decimals; 1234.5 becomes "1,234.50".
                list.Add("CREDITAMOUNT", CREDITAMOUNT.ToString("#,##0.00"));
                // Default double formatting, so a whole-number hash such as 12345 prints without
                // decimals.
                list.Add("HASHTOTAL", HASHTOTAL.ToString());
                list.Add("COMPANYBANKCODE", COMPANYBANKCODE);
                list.Add("COMPANYBANKBRANCH", COMPANYBANKBRANCH);
                list.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                return list;
            }
        }
        public DateTime DATE { get; set; }
        public string TEXTBOX2 { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public int NOOFREC { get; set; }
        public double CREDITAMOUNT { get; set; }
        public double HASHTOTAL { get; set; }
        public string COMPANYBANKCODE { get; set; }
        public string COMPANYBANKBRANCH { get; set; }
        public string COMPANYBANKACCOUNTNO { get; set; }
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
