/*
 * Builds the CynoNia bank-export workbook from parameters only. An empty table is passed to the
 * base, and GenerateReport never calls SetData. Because ReportParam extends the base dictionary
 * with Add, its keys must differ from the base ones. It adds a current timestamp, value and
 * payment dates, file, currency and account strings, and the control figures.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using System.Data;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Diagnostics;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankExport.Reports.FlexcelReports
{
    /// <summary>
    /// Adds CynoNia fields on top of the base parameters, so COMPANY, PERIOD, CYCLE and the like
    /// are included too.
    /// </summary>
    public class BankExportCynoNia : BankExportModal
    {
        public BankExportCynoNia() : base(new DataTable(), Sorting.Default) {
            OUTPUTFILE = string.Empty;
            CURRENCY = string.Empty;
            ACCOUNTNO = string.Empty;
        }

        #region Props
        public override string ReportTemplateFilePath
        {
            get
            {
                //Use IIS Path like this if u get Data Source Invalid
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\CYNONIA\CYNONIA.xls");
                else
                {
                    // Without an HTTP context, CYNONIA.xls is looked for in the source file's
                    // directory taken from this frame's debug information.
                    string path = new StackTrace(true).GetFrame(0).GetFileName();
                    return path.Substring(0, path.LastIndexOf("\\")) + "\\CYNONIA.xls";
                }
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> list = base.ReportParam;
                // Two-digit day, full month name, abbreviated weekday in parentheses and 24-hour
                // time, taken when ReportParam is read.
                list.Add("TIMESTAMP", System.DateTime.Now.ToString("dd-MMMM-yyyy (ddd) HH:mm:ss"));
                list.Add("VALUEDATE", VALUEDATE.ToString("dd-MMMM-yyyy"));
                // Only the month name and year of PAYMENTMONTH appear; its day does not.
                list.Add("PAYMENTMONTH", PAYMENTMONTH.ToString("MMMM-yyyy"));
                list.Add("OUTPUTFILE", OUTPUTFILE);
                list.Add("CURRENCY", CURRENCY);
                // Default double formatting with no fixed number of decimals.
                list.Add("HASHTOTAL", HASHTOTAL.ToString());
                list.Add("ACCOUNTNO", ACCOUNTNO);
                list.Add("CONTROLCOUNT", CONTROLCOUNT.ToString());
                // Converts the double to decimal before formatting; Convert.ToDecimal throws
                // OverflowException for NaN, infinity or values beyond decimal's range. 1234.5
                // prints as "1,234.50".
                list.Add("CONTROLAMOUNT", Convert.ToDecimal(CONTROLAMOUNT).ToString("#,##0.00"));
                return list;
            }
        }
        public DateTime VALUEDATE { get; set; }
        public DateTime PAYMENTMONTH { get; set; }
        public string OUTPUTFILE { get; set; }
        public string CURRENCY { get; set; }
        public double HASHTOTAL { get; set; }
        public string ACCOUNTNO { get; set; }
        public int CONTROLCOUNT { get; set; }
        public double CONTROLAMOUNT { get; set; }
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
