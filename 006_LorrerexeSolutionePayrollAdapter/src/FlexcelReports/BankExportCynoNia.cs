/*
 * Fills the CYNONIA Excel template with header values only; GenerateReport binds ReportParam and
 * runs FlexCel without SetData, so no detail table is added. Unlike the BOA and CHS exports,
 * ReportParam extends the base dictionary. COMPANY, PERIOD, CYCLE, QUERY, the base DATE and TIME,
 * and ValueDate are therefore passed too, and the base CYCLE getter runs on every read.
 */
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportCynoNia : BankExportModal
    {
        public BankExportCynoNia() : base(new DataTable(), Sorting.Default)
        {
            OUTPUTFILE = string.Empty;
            CURRENCY = string.Empty;
            ACCOUNTNO = string.Empty;
        }

        public override string ReportTemplateFilePath
        {
            get
            {
                if (System.Web.HttpContext.Current != null)
                    return System.Web.HttpContext.Current.Server.MapPath("FlexcelReports\\CYNONIA\\CYNONIA.xls");
                else
                {
                    string filename = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    return filename.Substring(0, filename.LastIndexOf("\\")) + "\\CYNONIA.xls";
                }
            }
        }
        /// <summary>
        /// Keys added here must differ from the base keys, since Dictionary.Add throws
        /// ArgumentException on a duplicate. The base keys are COMPANY, PERIOD, CYCLE, QUERY,
        /// HidePeriodCycleQuery, TIME, DATE and ValueDate.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Result = base.ReportParam;
                // TIMESTAMP uses the full month name, the abbreviated weekday in brackets and
                // 24-hour time, all taken from the clock when the property is read.
                Result.Add("TIMESTAMP", DateTime.Now.ToString("dd-MMMM-yyyy (ddd) HH:mm:ss"));
                Result.Add("VALUEDATE", VALUEDATE.ToString("dd-MMMM-yyyy"));
                Result.Add("PAYMENTMONTH", PAYMENTMONTH.ToString("MMMM-yyyy"));
                Result.Add("OUTPUTFILE", OUTPUTFILE);
                Result.Add("CURRENCY", CURRENCY);
                Result.Add("HASHTOTAL", HASHTOTAL.ToString());
                Result.Add("ACCOUNTNO", ACCOUNTNO);
                Result.Add("CONTROLCOUNT", CONTROLCOUNT.ToString());
                // CONTROLAMOUNT is converted to decimal before formatting with grouping and two
                // decimals. Convert.ToDecimal throws OverflowException for NaN, infinity or values
                // beyond the decimal range.
                Result.Add("CONTROLAMOUNT", Convert.ToDecimal(CONTROLAMOUNT).ToString("#,##0.00"));
                return Result;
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

}
