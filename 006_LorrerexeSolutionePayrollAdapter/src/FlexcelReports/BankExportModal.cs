/*
 * Base for the bank-export reports. It holds the source DataTable and sort order, turns the table
 * into a sorted "dtAll" table and builds the header parameters. GenerateReport opens the template,
 * adds data through SetData, binds parameters through BindParam, then runs FlexCel on the workbook
 * and returns it. Subclasses override the template path, ReportParam, BindParam or GenerateReport.
 * Getters recompute on each read, so clock values and the sorted list reflect the time of access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlexCel.XlsAdapter;
using System.Data;
using FlexCel.Report;
using System.Web;
using EPayrollSession = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportModal
    {
        /// <summary>
        /// Values turned into display labels by CYCLE; any cast value outside this list makes CYCLE
        /// throw.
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
        }
        /// <summary>
        /// Chooses how AllList orders rows; Default keeps the source table's order.
        /// </summary>
        public enum Sorting
        {
            EmployeeNo,
            EmployeeName,
            Default
        }
        public BankExportModal(DataTable dt, Sorting sortBy)
        {
            this.dt = dt;
            this.SortBy = sortBy;

            COMPANY = string.Empty;
            PERIOD = string.Empty;
            QUERY = string.Empty;
        }

        public string ValueDate { get; set; } = string.Empty;

        /// <summary>
        /// Inside a web request the path is mapped on the server under FlexcelReports; otherwise it
        /// is built beside the source file named in this frame's debug information. In both
        /// branches, a session company of "SCC" picks All_SCC.xls instead of All.xls.
        /// </summary>
        public virtual string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(EPayrollSession.Customize_Company == "SCC" ? "FlexcelReports\\All_SCC.xls" : "FlexcelReports\\All.xls");
                else
                {
                    string filename = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    return filename.Substring(0, filename.LastIndexOf("\\")) + (EPayrollSession.Customize_Company == "SCC" ? "\\All_SCC.xls" : "\\All.xls");
                }
            }
        }
        /// <summary>
        /// Source rows given to the constructor; AllList converts them again on every access.
        /// </summary>
        protected DataTable dt { get; set; }
        public DataTable AllList
        {
            get
            {
                // Maps each source row onto a BankExportAllList through FlexcelUtility, then sorts
                // with OrderBy, which keeps tied rows in source order.
                List<BankExportAllList> allList = FlexcelUtility.CreateListFromTable<BankExportAllList>(dt);
                if (allList.Count > 0)
                {
                    switch (SortBy)
                    {
                        case Sorting.EmployeeNo: allList = allList.OrderBy(l => l.EMPCODE).ToList(); break;
                        case Sorting.EmployeeName: allList = allList.OrderBy(l => l.EMP_NAME).ToList(); break;
                        case Sorting.Default: break;
                        default:
                            throw new Exception("Sorting not defined under Employee No,Employee Name or Default.");
                    }
                }
                else allList = new List<BankExportAllList>() { new BankExportAllList() };
                // The table name "dtAll" matches the name SetData registers with FlexCel.
                return FlexcelUtility.CreateDataTable<BankExportAllList>(allList, "dtAll");
            }
        }
        public virtual Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Result = new Dictionary<string, string>();
                Result.Add("COMPANY", COMPANY);
                Result.Add("PERIOD", PERIOD);
                Result.Add("CYCLE", CYCLE);
                Result.Add("QUERY", QUERY);
                Result.Add("HidePeriodCycleQuery", FlexcelUtility.BooleanToString(HidePeriodCycleQuery));
                Result.Add("TIME", DateTime.Now.ToString("hh:mm:ss tt"));
                Result.Add("DATE", DateTime.Now.ToString("dd/MM/yyyy"));
                Result.Add("ValueDate", ValueDate);
                return Result;
            }
        }
        public string COMPANY { get; set; }
        public string PERIOD { get; set; }
        /// <summary>
        /// Derives the label from the enum name. MidMonth becomes "Mid Month" by inserting a space
        /// before "Month", and Week3 becomes "Week 3" by inserting a space after the fourth
        /// character. The remaining values map to fixed phrases.
        /// </summary>
        public string CYCLE
        {
            get
            {
                string renew = CycleType.ToString();
                switch (CycleType)
                {
                    case Cycle.MidMonth:
                    case Cycle.EndMonth:
                        renew = renew.Insert(renew.IndexOf("Month"), " ");
                        break;
                    case Cycle.MidandEndMonth:
                        renew = "Mid and End Month";
                        break;
                    case Cycle.SpecialPeriod:
                        renew = "Special Period";
                        break;
                    case Cycle.BonusPeriod:
                        renew = "Bonus Period";
                        break;
                    case Cycle.Week1:
                    case Cycle.Week2:
                    case Cycle.Week3:
                    case Cycle.Week4:
                    case Cycle.Week5:
                        renew = CycleType.ToString().Insert(4, " ");
                        break;
                    default:
                        throw new Exception("Cycle is not defined.");
                }

                return renew;
            }
        }
        public Cycle CycleType { get; set; }
        public string QUERY { get; set; }
        public Sorting SortBy { get; set; }
        public bool HidePeriodCycleQuery { get; set; }

        /// <summary>
        /// Passes every ReportParam entry to FlexCel through FlexcelUtility, so overriding
        /// ReportParam alone changes what gets bound.
        /// </summary>
        protected virtual void BindParam(FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        protected virtual void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtAll", AllList);
        }

        public virtual XlsFile GenerateReport()
        {
            XlsFile Result = new XlsFile(true);
            Result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                SetData(fr);

                BindParam(fr);

                fr.Run(Result);

                return Result;
            }
        }
    }
}
