/*
 * Fills the BOA Excel template with header values only. The base constructor gets an empty table,
 * and GenerateReport opens the template, binds ReportParam through FlexcelUtility and runs FlexCel
 * without calling SetData, so no "dtAll" rows reach it. ReportParam builds its own dictionary
 * instead of extending the base one, so PERIOD, CYCLE and QUERY are not passed.
 */
using System;
using System.Collections.Generic;
using FlexCel.XlsAdapter;
using System.Data;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    #region BOA
    public class BankExportBOA : BankExportModal
    {
        public BankExportBOA() : base(new DataTable(), Sorting.Default)
        {
            BANKACCNO = string.Empty;
            DATE = string.Empty;
            WEEK = string.Empty;
            TIME = string.Empty;
        }

        /// <summary>
        /// Inside a web request the path is mapped relative to the current request. Otherwise it is
        /// taken from the directory of the source file recorded for this stack frame, which depends
        /// on debug symbols supplying file information.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                if (System.Web.HttpContext.Current != null)
                    return System.Web.HttpContext.Current.Server.MapPath("FlexcelReports\\BOA\\BOA.xls");
                else
                {
                    string filename = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    return filename.Substring(0, filename.LastIndexOf("\\")) + "\\BOA.xls";
                }
            }
        }

        /// <summary>
        /// DATE, WEEK and TIME come straight from the caller-set strings here, not from the clock
        /// as in the base class. "{0:n}" gives grouping and two decimals, so 12345.6 shows as
        /// 12,345.60 under comma grouping. A payment on the 5th of March gives "5-Mar-" plus the
        /// four-digit year, and SHORTDATE drops the day.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Result = new Dictionary<string, string>();
                Result.Add("COMPANY", COMPANY);
                Result.Add("BANKACCNO", BANKACCNO);
                Result.Add("CONTROLCOUNT", CONTROLCOUNT.ToString());
                Result.Add("CONTROLAMOUNT", String.Format("{0:n}", CONTROLAMOUNT));
                Result.Add("PAYMENT_DATE", PAYMENT_DATE.ToString("d-MMM-yyyy"));
                Result.Add("SHORTDATE", PAYMENT_DATE.ToString("MMM-yyyy"));
                Result.Add("DATE", DATE);
                Result.Add("WEEK", WEEK);
                Result.Add("TIME", TIME);
                return Result;
            }
        }

        public string BANKACCNO { get; set; }
        public int CONTROLCOUNT { get; set; }
        public double CONTROLAMOUNT { get; set; }
        public string DATE { get; set; }
        public string WEEK { get; set; }
        public string TIME { get; set; }

        public DateTime PAYMENT_DATE { get; set; }

        protected override void BindParam(FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        /// <summary>
        /// Returns the opened template after Run has filled it in place; leaving the using block
        /// disposes only the FlexCelReport, not the returned XlsFile.
        /// </summary>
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
