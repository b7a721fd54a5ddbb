/*
 * Fills the CHS Excel template with header values only. GenerateReport opens the template, binds
 * the parameters built by ReportParam and runs FlexCel without adding any data table, and the
 * constructor hands the base an empty table. The dictionary is built fresh, so base values such as
 * PERIOD or CYCLE are not included.
 */
using System;
using System.Collections.Generic;
using FlexCel.XlsAdapter;
using System.Data;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    #region CHS
    public class BankExportCHS : BankExportModal
    {
        public BankExportCHS() : base(new DataTable(), Sorting.Default)
        {
            TEXTBOX2 = string.Empty;
            COMPANYBANKCODE = string.Empty;
            COMPANYBANKBRANCH = string.Empty;
            COMPANYBANKACCOUNTNO = string.Empty;
        }

        /// <summary>
        /// Uses the same two-way lookup as the other bank exports. Inside a web request it returns
        /// a server-mapped relative path; otherwise it returns CHS.xls beside the source file named
        /// in this frame's debug information.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                if (System.Web.HttpContext.Current != null)
                    return System.Web.HttpContext.Current.Server.MapPath("FlexcelReports\\CHS\\CHS.xls");
                else
                {
                    string filename = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    return filename.Substring(0, filename.LastIndexOf("\\")) + "\\CHS.xls";
                }
            }
        }

        /// <summary>
        /// The "DATE" entry is the current clock time at the moment of reading, formatted
        /// M/dd/yyyy; it is not the DATE property. DATEEDIT1 becomes six digits in month-day-year
        /// order. NOOFREC is zero-padded to seven digits, so 42 gives 0000042. CREDITAMOUNT gets
        /// grouping and two decimals, so 1234.5 gives 1,234.50. HASHTOTAL uses the default double
        /// text with no fixed decimals, so 1500 shows as 1500.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Result = new Dictionary<string, string>();
                Result.Add("DATE", DateTime.Now.ToString("M/dd/yyyy"));
                Result.Add("TEXTBOX2", TEXTBOX2);
                Result.Add("DATEEDIT1", DATEEDIT1.ToString("MMddyy"));
                Result.Add("NOOFREC", NOOFREC.ToString("0000000"));
                Result.Add("CREDITAMOUNT", CREDITAMOUNT.ToString("#,##0.00"));
                Result.Add("HASHTOTAL", HASHTOTAL.ToString());
                Result.Add("COMPANYBANKCODE", COMPANYBANKCODE);
                Result.Add("COMPANYBANKBRANCH", COMPANYBANKBRANCH);
                Result.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                return Result;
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

        protected override void BindParam(FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        public override XlsFile GenerateReport()
        {
            XlsFile Result = new XlsFile(true);
            Result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                BindParam(fr);

                fr.Run(Result);
                return Result;
            }
        }
    }
    #endregion
}
