/*
 * Builds the HEXG3 bank-export workbook. It opens an .xls template and turns the row table into a
 * sorted list registered as dtHEXG3. It then binds named parameters and runs FlexCel into the
 * workbook. Reading HEXG3List also sets CONTROLCOUNT and CONTROLAMOUNT, so GenerateReport calls
 * SetData before BindParam to make the parameter values match the rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Data;
using System.Web;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportHEXG3 : BankExportModal
    {
        public BankExportHEXG3(DataTable dt, Sorting sortBy) : base(dt, sortBy) {
            LONGPERIOD = string.Empty;
            CONTROLAMOUNT = string.Empty;
        }

        #region Props
        public override string ReportTemplateFilePath
        {
            get
            {
                //Use IIS Path like this if u get Data Source Invalid
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\HEXG3\HEXG3.xls");
                else
                {
                    // Outside a web request, takes the directory of the source file named in this
                    // frame's debug information and looks for HEXG3.xls beside it.
                    string path = new StackTrace(true).GetFrame(0).GetFileName();
                    return path.Substring(0, path.LastIndexOf("\\")) + "\\HEXG3.xls";
                }
            }
        }
        public DataTable HEXG3List
        {
            get
            {
                List<BankExportAllList> list = FlexcelUtility.CreateListFromTable<BankExportAllList>(dt);
                // For an empty table the else branch substitutes one default row, so the template
                // still gets a single blank line. CONTROLCOUNT stays 0 and CONTROLAMOUNT stays
                // empty unless a caller set them.
                if (list.Count > 0)
                {
                    switch (SortBy)
                    {
                        case Sorting.EmployeeNo:
                            // In this report the EmployeeNo choice orders rows by BANK_AC_NO,
                            // using the default string comparer.
                            list = list.OrderBy(l => l.BANK_AC_NO).ToList();
                            break;
                        case Sorting.EmployeeName:
                            list = list.OrderBy(l => l.EMP_NAME).ToList();
                            break;
                        case Sorting.Default:
                            break;
                        default:
                            // Reached only by a Sorting value cast from an integer outside the
                            // three named members.
                            throw new Exception("Sorting not defined under Employee No,Employee Name or Default.");
                    }
                    // These assignments are side effects of reading the property, and ReportParam
                    // later reads them.
                    CONTROLCOUNT = list.Count();
                    // Sums ACTUALNETTWAGE and prefixes a dollar sign; wages of 1000 and 234.5 give
                    // "$1,234.50", with group and decimal symbols following the current culture.
                    CONTROLAMOUNT = "$" + list.Sum(a => a.ACTUALNETTWAGE).ToString("#,##0.00");
                }
                else list = new List<BankExportAllList>() { new BankExportAllList(){
                  
                } };
                // The table is named dtHEXG3 to match the name SetData registers it under.
                return FlexcelUtility.CreateDataTable<BankExportAllList>(list, "dtHEXG3");
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> list = base.ReportParam;
                // Add throws if the base dictionary already holds the key, so these names must
                // stay distinct from the base parameters.
                list.Add("LONGPERIOD", LONGPERIOD);
                // A DATEEDIT1 left unset is still formatted as DateTime's default value; "/" in
                // the pattern is replaced by the culture's date separator.
                list.Add("DATEEDIT1", DATEEDIT1.ToString("dd/MM/yyyy"));
                list.Add("CONTROLCOUNT", CONTROLCOUNT.ToString());
                list.Add("CONTROLAMOUNT", CONTROLAMOUNT);
                return list;
            }
        }
        public string LONGPERIOD { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public int CONTROLCOUNT { get; set; }
        public string CONTROLAMOUNT { get; set; }
        #endregion

        #region Report Binding Method
        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }
        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtHEXG3", HEXG3List);
        }
        #endregion

        #region Get Report Method
        public override XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                // The FlexCelReport is disposed when the using block exits, after Run has written
                // into xls; the caller owns the returned workbook.
                SetData(fr);
                BindParam(fr);
                fr.Run(xls);
                return xls;
            }
        }
        #endregion
    }
}
