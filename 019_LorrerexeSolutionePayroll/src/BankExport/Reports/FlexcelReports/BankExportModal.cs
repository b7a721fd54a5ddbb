/*
 * Serves as the base class for the bank-export reports and as the generic All report. It holds the
 * shared header values and turns a DataTable of payment rows into a sorted dtAll table. It also
 * builds a parameter dictionary that derived classes extend or replace. GenerateReport opens the
 * template from ReportTemplateFilePath, registers data through SetData and parameters through
 * BindParam, then runs FlexCel into the workbook. Derived classes override these virtual members,
 * and those without rows skip SetData in their own GenerateReport.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using System.Data;
using System.Web;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankExport.Reports.FlexcelReports
{
    public class BankExportModal
    {
        /// <summary>
        /// Passed through unformatted as the ValueDate parameter.
        /// </summary>
        public string ValueDate { get; set; } = string.Empty;

        /// <summary>
        /// The table and sorting are set here; COMPANY, PERIOD and QUERY start as empty strings
        /// rather than null.
        /// </summary>
        public BankExportModal(DataTable dt, Sorting sortBy)
        {
            this.dt = dt;
            this.SortBy = sortBy;
            COMPANY = string.Empty;
            PERIOD = string.Empty;
            QUERY = string.Empty;
        }

        #region Enums
        /// <summary>
        /// Each member maps to display text in CYCLE; a new member needs a matching case there or
        /// CYCLE throws.
        /// </summary>
        public enum Cycle
        {
            MidMonth,
            EndMonth,
            MidandEndMonth,
            SpecialPeriod,
            BonusPeriod,
            Week1,
            Week2,
            Week3,
            Week4,
            Week5
        };
        public enum Sorting
        {
            EmployeeNo,
            EmployeeName,
            Default
        };
        #endregion

        #region Props
        /// <summary>
        /// Under IIS the path is resolved with MapPath against the current request; the SCC
        /// template is chosen when Customize_Company on EPayrollSession equals "SCC".
        /// </summary>
        public virtual string ReportTemplateFilePath
        {
            get
            {
                //Use IIS Path like this if u get Data Source Invalid
                if (HttpContext.Current != null)
                    if (EPayrollSession.Customize_Company == "SCC")
                        return HttpContext.Current.Server.MapPath(@"FlexcelReports\All_SCC.xls");
                    else return HttpContext.Current.Server.MapPath(@"FlexcelReports\All.xls");
                else
                {
                    if (EPayrollSession.Customize_Company == "SCC")
                    {
                        // Outside a web request the template is looked for in the directory of
                        // this source file, taken from the debug information of the getter's stack
                        // frame.
                        String path = new StackTrace(true).GetFrame(0).GetFileName();
                        return path.Substring(0, path.LastIndexOf("\\")) + "\\All_SCC.xls";
                    }
                    else
                    {
                        String path = new StackTrace(true).GetFrame(0).GetFileName();
                        return path.Substring(0, path.LastIndexOf("\\")) + "\\All.xls";
                    }
                }
            }
        }

        protected DataTable dt { get; set; }

        public DataTable AllList
        {
            get
            {
                List<BankExportAllList> list = FlexcelUtility.CreateListFromTable<BankExportAllList>(dt);
                // Empty input is replaced by one default row, so the template's dtAll range still
                // has a line to expand, with blank text and a zero wage.
                if (list.Count > 0)
                {
                    switch (SortBy)
                    {
                        case Sorting.EmployeeNo:
                            // "EmployeeNo" orders by EMPCODE. OrderBy is
                            // stable, so rows with equal keys keep their table order.
                            list = list.OrderBy(l => l.EMPCODE).ToList();
                            break;
                        case Sorting.EmployeeName:
                            list = list.OrderBy(l => l.EMP_NAME).ToList();
                            break;
                        case Sorting.Default:
                            break;
                        default:
                            // Reachable only with a Sorting value cast from an integer outside the
                            // three members.
                            throw new Exception("Sorting not defined under Employee No,Employee Name or Default.");
                    }
                }
                else list = new List<BankExportAllList>() { new BankExportAllList(){
                  
                } };
                // The table name matches the one SetData registers.
                return FlexcelUtility.CreateDataTable<BankExportAllList>(list, "dtAll");
            }
        }

        public virtual Dictionary<string, string> ReportParam
        {
            get
            {
                // A fresh dictionary on each read; derived classes that add keys with Add must
                // avoid these names, or replace them through the indexer.
                Dictionary<string, string> list = new Dictionary<string, string>();
                list.Add("COMPANY", COMPANY);
                list.Add("PERIOD", PERIOD);
                list.Add("CYCLE", CYCLE);
                list.Add("QUERY", QUERY);
                // Converted with FlexcelUtility.BooleanToString because every parameter value here
                // is a string.
                list.Add("HidePeriodCycleQuery", FlexcelUtility.BooleanToString(HidePeriodCycleQuery));
                // 12-hour time with an AM/PM designator, taken when the property is read; "/" in
                // the date pattern is replaced by the culture's date separator.
                list.Add("TIME", System.DateTime.Now.ToString("hh:mm:ss tt"));
                list.Add("DATE", System.DateTime.Now.ToString("dd/MM/yyyy"));
                list.Add("ValueDate", ValueDate);
                return list;
            }
        }
        public string COMPANY { get; set; }
        public string PERIOD { get; set; }
        public string CYCLE
        {
            get
            {
                // MidMonth gets a space inserted before "Month", giving "Mid Month"; Week3 gets a
                // space at index 4, giving "Week 3". An unset CycleType is MidMonth (value 0), so
                // CYCLE reads "Mid Month".
                string cycle = CycleType.ToString();
                switch (CycleType)
                {
                    case Cycle.MidMonth:
                    case Cycle.EndMonth:
                        cycle = cycle.Insert(cycle.IndexOf("Month"), " ");
                        break;
                    case Cycle.MidandEndMonth:
                        cycle = "Mid and End Month";
                        break;
                    case Cycle.SpecialPeriod:
                        cycle = "Special Period";
                        break;
                    case Cycle.BonusPeriod:
                        cycle = "Bonus Period";
                        break;
                    case Cycle.Week1:
                    case Cycle.Week2:
                    case Cycle.Week3:
                    case Cycle.Week4:
                    case Cycle.Week5:
                        cycle = CycleType.ToString().Insert(4, " ");
                        break;
                    default:
                        // Raised for a CycleType value outside the declared members, such as one
                        // cast from an integer.
                        throw new Exception("Cycle is not defined.");
                }
                return cycle;
            }
        }
        public Cycle CycleType { get; set; }
        public string QUERY { get; set; }
        public Sorting SortBy { get; set; }
        public bool HidePeriodCycleQuery { get; set; }
        #endregion

        #region Report Binding Method
        protected virtual void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }
        protected virtual void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtAll", AllList);
        }
        #endregion

        #region Get Report Method
        public virtual XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                // SetData runs first because derived data getters set totals that BindParam then
                // reads through ReportParam.
                SetData(fr);
                BindParam(fr);
                fr.Run(xls);
                // The workbook is returned to the caller, while the FlexCelReport is disposed when
                // the using block exits.
                return xls;
            }
        }
        #endregion
    }
}
