/*
 * Fills an Excel template through FlexCel with sorted payment rows and header values.
 * GenerateReport opens the template and calls SetData, which registers MizList as table dtMiz. It
 * then calls BindParam, which pushes ReportParam. This order matters: reading MizList stores the
 * row count in NOOFFREC, and ReportParam then prints that count, so binding first would print the
 * earlier value.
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
    public class BankExportMIZ : BankExportModal
    {
        /// <summary>
        /// The text values start as empty strings so ReportParam never adds null for them.
        /// DATEEDIT1 and NOOFFREC keep their type defaults until a caller sets them.
        /// </summary>
        public BankExportMIZ(DataTable dt, Sorting sortBy)
            : base(dt, sortBy)
        {
            this.COMPANYBANKACCOUNTNO = string.Empty;
            this.TEXTBOX3 = string.Empty;
            this.TEXTBOX4 = string.Empty;
            COMPANYBANKACCOUNTNO = string.Empty;
            this.HASHTOTAL = string.Empty;
        }

        #region Properties
        public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\MIZ\MIZ.xls");

                // Outside a web request the path comes from frame 0, which is this getter, so its
                // source path from debug symbols is used. For example,
                // C:\src\FlexcelReports\BankExportMIZ.cs becomes C:\src\FlexcelReports\MIZ.xls.
                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\MIZ.xls";
            }
        }

        /// <summary>
        /// Rebuilt from the constructor's table on every read. As a side effect it writes the row
        /// count into NOOFFREC.
        /// </summary>
        public DataTable MizList
        {
            get
            {
                var allList = dt.CreateListFromTable<BankExportAllList>();

                if (allList.Count > 0)
                {
                    // EmployeeNo orders by BANK_AC_NO. OrderBy is stable, so equal keys keep table
                    // order, and Default leaves table order untouched.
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

                    this.NOOFFREC = allList.Count();
                }
                else
                {
                    // With no input rows, a single default-constructed row is used so the table is
                    // never empty. NOOFFREC is left unchanged.
                    allList = new List<BankExportAllList>()
                    {
                        new BankExportAllList()
                   };
                }

                return allList.CreateDataTable("dtMiz");

            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // The keys below are added with Add, which throws if the base dictionary already
                // holds one of them. DATE uses the indexer, so it replaces any base value.
                Dictionary<string, string> param = base.ReportParam;
                param["DATE"] = DateTime.Now.ToString("M/d/yyyy");
                param.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                param.Add("TEXTBOX3", TEXTBOX3);
                param.Add("TEXTBOX4", TEXTBOX4);
                param.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                param.Add("HASHTOTAL", HASHTOTAL);
                param.Add("NOOFFREC", NOOFFREC.ToString());
                return param;
            }
        }
        public string COMPANYBANKACCOUNTNO { get; set; }
        public string TEXTBOX3 { get; set; }
        public string TEXTBOX4 { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public string HASHTOTAL { get; set; }
        public int NOOFFREC { get; set; }
        #endregion
        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }

        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtMiz", MizList);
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
