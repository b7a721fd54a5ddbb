/*
 * Fills an Excel template through FlexCel with sorted rows and header values. GenerateReport opens
 * the template, registers TKM1List as table dtTKM1 in SetData, then binds ReportParam. The rows
 * use BankExportTKM1List, which adds a date, a time, an amount and a count to each base row.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportTKM1 : BankExportModal
    {
        public BankExportTKM1(DataTable dt, Sorting sortBy)
            : base(dt, sortBy)
        {
            // USERID must not be null, because ReportParam calls ToString and Trim on it, so it
            // starts as an empty string.
            this.USERID = string.Empty;
        }

        #region Properties
         public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\TKM1\TKM1.xls");

                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\TKM1.xls";
            }
        }

         public DataTable TKM1List
         {
             get
             {
                 // Rows are read as BankExportTKM1List, so the table gains the Date, Time, AMT and
                 // TCOUNT columns. Sorting works the same way as in the other bank exports.
                 var allList = dt.CreateListFromTable<BankExportTKM1List>();

                 if (allList.Count > 0)
                 {
                     switch (this.SortBy)
                     {
                         case Sorting.EmployeeNo:
                             allList = allList.OrderBy(l => l.BANK_AC_NO).ToList();
                             break;
                         case Sorting.EmployeeName:
                             allList = allList.OrderBy(l => l.EMP_NAME).ToList();
                             break;
                         case Sorting.Default:
                             break;
                         default:
                             throw new Exception("Sorting not defined under Employee No,Employee Name or Default.");

                     }
                 }
                 else
                 {
                     // An empty input gives one row whose Date and Time are null and whose AMT and
                     // TCOUNT are 0.
                     allList = new List<BankExportTKM1List>()
                    {
                        new BankExportTKM1List()
                   };
                 }

                 return allList.CreateDataTable("dtTKM1");
             }

         }

         public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> param = base.ReportParam;
                // The day is zero-padded, so the seventh day of the third month prints as 3/07
                // plus the year.
                param["DATE"] = DateTime.Now.ToString("M/dd/yyyy");
                // A 12-hour clock with a designator, for example 2:05:09 PM, taken from a second
                // DateTime.Now read.
                param["TIME"] = DateTime.Now.ToString("h:mm:ss tt");
                param.Add("REPORTNAME", "GIRO SUMMARY");
                // Trim removes leading and trailing spaces, so " abc " is sent as "abc".
                param.Add("USERID", USERID.ToString().Trim());
                return param;
            }
        }

         public string USERID { get; set; }
        #endregion

        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }

        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtTKM1", TKM1List);
        }
        
        public override XlsFile GenerateReport()
        {


            XlsFile result = new XlsFile(true);
            result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                SetData(fr);
                BindParam(fr);
                fr.Run(result);
                return result;
            }
        }

    }

    /// <summary>
    /// Row type for the dtTKM1 table. It extends the shared base row with optional date and time
    /// values and numeric amount and count fields.
    /// </summary>
    public class BankExportTKM1List : BankExportAllList
    {
        public DateTime? Date { get; set; }
        public DateTime? Time { get; set; }
        public double AMT { get; set; }
        public int TCOUNT { get; set; }

        /// <summary>
        /// Sets the extra fields to null and zero, which are also their type defaults, so a blank
        /// row carries no date or time.
        /// </summary>
        public BankExportTKM1List()
        {
            Date = null;
            Time = null;
            AMT = 0;
            TCOUNT = 0;
        }

    }
}
