/*
 * Fills an Excel template through FlexCel with sorted payment rows and header values.
 * GenerateReport opens the template and calls SetData, which registers POSBList as table dtPOSB
 * and, as a side effect, stores the row count in NOOFREC. It then calls the inherited BindParam,
 * which this class does not override.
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
    public class BankExportPOSB : BankExportModal
    {
        public BankExportPOSB(DataTable dt, Sorting sortBy)
            : base(dt, sortBy)
        {
            // The text values start empty so ReportParam adds no nulls. NOOFREC and both dates
            // keep their defaults until set.
            this.COMPANYBANKACCOUNTNO = string.Empty;
            this.TEXTBOX2 = string.Empty;
            this.TEXTBOX4 = string.Empty;
            this.HASHTOTAL = string.Empty;
        }

        #region Properties
        public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\POSB\POSB.xls");

                // Outside a web request, POSB.xls is looked for beside this getter's source file,
                // which needs debug symbols that include file paths.
                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\POSB.xls";
            }
        }

        /// <summary>
        /// Each read rebuilds and re-sorts the rows from the constructor's table and overwrites
        /// NOOFREC.
        /// </summary>
        public DataTable POSBList
        {
            get
            {
                var allList = dt.CreateListFromTable<BankExportAllList>();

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

                    // With three input rows NOOFREC becomes 3, and ReportParam prints it as "3".
                    this.NOOFREC = allList.Count();
                }
                else
                {
                    // An empty input gives one blank row and leaves NOOFREC unchanged, so a count
                    // set earlier survives.
                    allList = new List<BankExportAllList>()
                    {
                        new BankExportAllList()
                   };
                }

                return allList.CreateDataTable("dtPOSB");
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // The base dictionary must not already contain any key added here, because Add
                // throws on duplicates.
                Dictionary<string, string> param = base.ReportParam;
                param.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                param.Add("TEXTBOX2", TEXTBOX2);
                param.Add("TEXTBOX4", TEXTBOX4);
                param.Add("NOOFREC", NOOFREC.ToString());
                param.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                param.Add("DATEEDIT2", DATEEDIT2.ToShortDateString());
                param.Add("HASHTOTAL", HASHTOTAL);
                return param;
            }
        }

        public string COMPANYBANKACCOUNTNO { get; set; }
        public string TEXTBOX2 { get; set; }
        public string TEXTBOX4 { get; set; }
        public int NOOFREC { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public DateTime DATEEDIT2 { get; set; }
        public string HASHTOTAL { get; set; }

        #endregion
        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtPOSB", POSBList);
        }
        public override XlsFile GenerateReport()
        {
            XlsFile result = new XlsFile(true);
            result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                SetData(fr);
                // This calls the base class BindParam. It runs after SetData so that NOOFREC
                // already holds the current row count.
                BindParam(fr);
                fr.Run(result);
                return result;
            }
        }

    }
}
