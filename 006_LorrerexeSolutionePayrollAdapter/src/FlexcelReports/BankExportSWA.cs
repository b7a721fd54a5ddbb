/*
 * Fills an Excel template through FlexCel with sorted payment rows and header values.
 * GenerateReport opens the template and calls SetData, which registers SWAList as table dtSWA and
 * stores the sum of ACTUALNETTWAGE in TOTALNETTWAGE. It then calls BindParam, which prints that
 * total, so SetData must run first.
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
    public class BankExportSWA : BankExportModal
    {
        public BankExportSWA(DataTable dt, Sorting sortBy)
            : base(dt, sortBy)
        {
            // The two text values start empty so ReportParam adds no nulls. The date and total
            // keep their defaults until set.
            this.COMPANYBANKACCOUNTNO = string.Empty;
            this.LONGPERIOD = string.Empty;
        }

        #region Properties

        public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\SWA\SWA.xls");

                // Without a web request, SWA.xls is resolved next to this getter's source file,
                // taken from frame 0 of a stack trace with file info.
                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\SWA.xls";
            }
        }

        /// <summary>
        /// Every read re-sorts the rows and recomputes TOTALNETTWAGE as a side effect.
        /// </summary>
        public DataTable SWAList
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

                    // For example, wages of 1200.5 and 800 sum to 2000.5. Summing doubles can
                    // leave small binary rounding errors before formatting.
                    this.TOTALNETTWAGE = allList.Sum(w => w.ACTUALNETTWAGE);
                }
                else
                {
                    // An empty input gives one default row and keeps the previous TOTALNETTWAGE.
                    allList = new List<BankExportAllList>()
                    {
                        new BankExportAllList()
                   };
                }

                return allList.CreateDataTable("dtSWA");
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> param = base.ReportParam;
                // DATE is replaced with the time the dictionary is built, and the slashes become
                // the culture's date separator.
                param["DATE"] = DateTime.Now.ToString("M/d/yyyy");
                param.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                param.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                param.Add("LONGPERIOD", LONGPERIOD);
                // Formats with thousands grouping and two decimals, so 2000.5 prints as "2,000.50"
                // under a culture using comma grouping.
                param.Add("TOTALNETTWAGE", TOTALNETTWAGE.ToString("#,##0.00"));

                return param;
            }
        }
        public string COMPANYBANKACCOUNTNO { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public string LONGPERIOD { get; set; }
        public double TOTALNETTWAGE { get; set; }
        #endregion

        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }

        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtSWA", SWAList);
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
}
