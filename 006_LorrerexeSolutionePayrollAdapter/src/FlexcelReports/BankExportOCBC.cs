/*
 * Fills an Excel template through FlexCel with sorted payment rows and header values.
 * GenerateReport opens the template, registers OCBCList as table dtOCBC in SetData, then binds
 * ReportParam in BindParam. Unlike some sibling reports, reading the list stores no count or
 * total, so the parameters do not depend on the rows.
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
    public class BankExportOCBC : BankExportModal
    {
        /// <summary>
        /// The three text values start as empty strings so ReportParam never adds null. Both dates
        /// default to DateTime.MinValue until set.
        /// </summary>
        public BankExportOCBC(DataTable dt, Sorting sort)
            : base(dt, sort)
        {
            this.COMPANYBANKID = string.Empty;
            this.TEXTBOX3 = string.Empty;
            this.EDITCOCODE = string.Empty;
        }

        #region Properties
        public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath("FlexcelReports\\OCBC\\OCBC.xls");

                // Without a web request, the path is built from this getter's own source-file
                // location, which only works when debug symbols carry the file path.
                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\OCBC.xls";
            }
        }

        /// <summary>
        /// Recomputed from the constructor's table on each read, so it reflects the table's rows at
        /// the time SetData runs.
        /// </summary>
        public DataTable OCBCList
        {
            get
            {

                var allList = dt.CreateListFromTable<BankExportAllList>();

                if (allList.Count > 0)
                {
                    switch (this.SortBy)
                    {
                        // EmployeeNo orders by BANK_AC_NO and EmployeeName by EMP_NAME. Any
                        // undefined enum value throws.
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
                    // An empty input yields one default-constructed row rather than an empty
                    // table.
                    allList = new List<BankExportAllList>()
                    {
                        new BankExportAllList()
                   };
                }

                return allList.CreateDataTable("dtOCBC");
            }

        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // The keys are added with Add, so any of them already present in the base
                // dictionary throws ArgumentException.
                Dictionary<string, string> param = base.ReportParam;
                param.Add("COMPANYBANKID", COMPANYBANKID);
                param.Add("DATEEDIT2", DATEEDIT2.ToShortDateString());
                param.Add("TEXTBOX3", TEXTBOX3);
                param.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                param.Add("EDITCOCODE", EDITCOCODE);
                // BooleanToString is an extension method that turns the flag into the text the
                // template receives.
                param.Add("ShowRef", ShowRef.BooleanToString());
                return param;
            }
        }

        public string COMPANYBANKID { get; set; }
        public DateTime DATEEDIT2 { get; set; }
        public string TEXTBOX3 { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public string EDITCOCODE { get; set; }
        public bool ShowRef { get; set; }

        #endregion

        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);

        }

        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtOCBC", OCBCList);
        }
        public override XlsFile GenerateReport()
        {
            XlsFile result = new XlsFile(true);
            result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                // The table is registered before parameters are bound, and both must be set before
                // Run fills the workbook.
                SetData(fr);
                BindParam(fr);
                fr.Run(result);
                return result;
            }
        }

    }
}
