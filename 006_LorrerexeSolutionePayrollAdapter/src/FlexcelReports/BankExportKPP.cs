/*
 * Builds the KPP bank-export workbook from a row table, using BankExportKPPList rows registered as
 * dtKPP. It follows the same template, list and parameter path as the other exports. Reading
 * KPPList records NOOFREC and TOTALAMOUNT, which ReportParam then formats, so GenerateReport fills
 * the table before binding parameters. ReportParam also replaces the base DATE and TIME strings
 * with month-first and 12-hour forms.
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
    public class BankExportKPP : BankExportModal
    {
        public BankExportKPP(DataTable dt, Sorting sortBy):base(dt, sortBy)
        {
        }

        #region Props
        public override string ReportTemplateFilePath
        {
            get
            {
                //Use IIS Path like this if u get Data Source Invalid
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\KPP\KPP.xls");
                else
                {
                    // Without an HTTP context, looks for KPP.xls in the directory of the source
                    // file recorded for this frame in debug information.
                    string path = new StackTrace(true).GetFrame(0).GetFileName();
                    return path.Substring(0, path.LastIndexOf("\\")) + "\\KPP.xls";
                }
            }
        }
        public DataTable KPPList
        {
            get
            {
                List<BankExportKPPList> list = FlexcelUtility.CreateListFromTable<BankExportKPPList>(dt);
                // An empty table yields one default row with empty strings and a zero wage, and
                // NOOFREC and TOTALAMOUNT keep their earlier values.
                if (list.Count > 0)
                {
                    switch (SortBy)
                    {
                        case Sorting.EmployeeNo:
                            // EmployeeNo sorts by BANK_AC_NO in this report.
                            list = list.OrderBy(l => l.BANK_AC_NO).ToList();
                            break;
                        case Sorting.EmployeeName:
                            list = list.OrderBy(l => l.EMP_NAME).ToList();
                            break;
                        case Sorting.Default:
                            break;
                        default:
                            throw new Exception("Sorting not defined under Employee No,Employee Name or Default.");
                    }
                    NOOFREC = list.Count();
                    // Sum of net wages as a double; wages of 1000 and 234.5 give 1234.5, which
                    // ReportParam shows as "1,234.50".
                    TOTALAMOUNT = list.Sum(r => r.ACTUALNETTWAGE);
                }
                else list = new List<BankExportKPPList>() { new BankExportKPPList(){
                  
                } };
                return FlexcelUtility.CreateDataTable<BankExportKPPList>(list, "dtKPP");
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> list = base.ReportParam;
                // The indexer overwrites the DATE and TIME keys the base already added; Add would
                // throw on those duplicates.
                list["DATE"] = System.DateTime.Now.ToString("M/dd/yyyy");
                list["TIME"] = System.DateTime.Now.ToString("h:mm:ss tt");
                // These keys are new to the dictionary, so Add is used; a repeated key here would
                // throw.
                list.Add("NOOFREC", NOOFREC.ToString());
                list.Add("TOTALAMOUNT", TOTALAMOUNT.ToString("#,##0.00"));
                // Printed with default double formatting; holds whatever the caller assigned, or 0
                // if unset.
                list.Add("HASHTOTAL", HASHTOTAL.ToString());
                return list;
            }
        }
        public int NOOFREC { get; set; }
        public double TOTALAMOUNT { get; set; }
        public double HASHTOTAL { get; set; }
        #endregion

        #region Report Binding Method
        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }
        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtKPP", KPPList);
        }
        #endregion

        #region Get Report Method
        public override XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                SetData(fr);
                BindParam(fr);
                fr.Run(xls);
                return xls;
            }
        }
        #endregion
    }
}
