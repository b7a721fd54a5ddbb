/*
 * Builds a two-month salary variance report that compares the selected payroll period with the
 * month before it, per employee and per pay code, grouped by department, cost centre, category or
 * company. On the standard path (PDF or Excel buttons) the variance stored procedure runs once per
 * month and the two results are merged. ProcessAll then derives the allowance and deduction column
 * maps and a grand-total row, WriteToExcel writes FlexCel tags into a per-request copy of an xls
 * template, and CreateReport fills, patches and streams that copy. On the customized path one
 * multi-table result is loaded, its own headings are laid out with one sheet per category mapping,
 * and the workbook is streamed. Page fields such as FROM_PERIOD, TO_PERIOD, PERIOD_SELECTED,
 * MONTH1_NAME, GROSS_REMOVED and dsEUTConsole carry state between these steps, so they must be set
 * in the order the Execute methods set them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Text;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Threading;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using System.Linq;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class salaryvariancereport : EPayrollBasePage
    {
        #region ** initialization **
        private BaseItem BaseItem_Obj = new BaseItem();
        private Core.BaseAdapter Adapter_Obj = new Core.BaseAdapter();
        #endregion

        #region ** variables declaration **
        /// <summary>
        /// Service client that ExecuteEngine creates again on each standard run; it stays null
        /// until the first run in the request.
        /// </summary>
        EmpServService.EmpServBALClient EmpServBAL = null;
        private Library Lib = new Library();
        /// <summary>
        /// Set to TO_PERIOD in ExecuteEngine and then cut into year and month strings, so it must
        /// hold a yyyyMM value of at least six characters by then.
        /// </summary>
        private string PERIOD = String.Empty;
        private string CONNECTION_STRING = String.Empty;
        private string PROGRAM_KEY = String.Empty;
        /// <summary>
        /// Sentinel for missing dates; ProcessAll writes the same "1900-01-01" text into empty
        /// termination, last payment and hire date cells, so the two must stay equal.
        /// </summary>
        private DateTime DEFAULT_DATE = Convert.ToDateTime("1900-01-01");
        private string FILTER_QUERY = String.Empty;
        /// <summary>
        /// ProcessAll takes a ref parameter with this same name, which hides this field inside that
        /// method; the table ProcessAll works on is the merged table passed from ExecuteEngine.
        /// </summary>
        private DataTable dtMainData = new DataTable();
        private DateTime dtNow = DateTime.Now;
        /// <summary>
        /// Both periods are yyyyMM strings: TO_PERIOD is the selected period and FROM_PERIOD is the
        /// month before it, with January rolling back to December of the previous year through
        /// AddMonths.
        /// </summary>
        private string FROM_PERIOD;
        private string TO_PERIOD;
        /// <summary>
        /// Tells openSalaryVariance which of the two months the next LoadData call fetches, so it
        /// must be assigned right before each LoadData call.
        /// </summary>
        private string PERIOD_SELECTED;
        private string USE_PERIOD;
        /// <summary>
        /// Comma-separated cycle codes passed to the services and used by GetPeriodCycle to build
        /// the cycle label.
        /// </summary>
        private string CYCLE;
        /// <summary>
        /// Grouping column name sent to the stored procedure; ExecuteEngine takes it from
        /// ddlGrouping in upper case, with DEPARTMENT as the fallback.
        /// </summary>
        private string GROUP_CODE;
        /// <summary>
        /// Filled by CreateReport when it returns false for a reason it handles itself, and shown
        /// to the user by ExecuteEngine.
        /// </summary>
        private string ERROR_MSG;

        private string COMPANY_TITLE;
        /// <summary>
        /// Path of the filled report file, built per run in StartGenerate; CreateReport deletes it
        /// once the bytes are in memory.
        /// </summary>
        private string EXPORT_FOLDER_FILE;
        /// <summary>
        /// Per-request working copy of the template, given a GUID-based name by ReplaceFile and
        /// deleted in CreateReport's finally block.
        /// </summary>
        private string WORK_TEMPLATE_FILE = String.Empty;
        /// <summary>
        /// Dataset handed to FlexCel; on the standard path its tables are added in the order
        /// dtMain, dtAllowance, dtDeduction, GRANDTOTAL, and CreateReport tests Tables[0] for rows.
        /// </summary>
        private DataSet dsEUTConsole;

        /// <summary>
        /// Three-letter month names written as column headings; MONTH1 is the earlier month and
        /// MONTH2 the selected one.
        /// </summary>
        private string MONTH1_NAME;
        private string MONTH2_NAME;

        /// <summary>
        /// Reset to false on every request in Page_Load; while false, ProcessAll drops the gross
        /// wage columns when both monthly gross totals are zero.
        /// </summary>
        private bool SHOW_ZERO_COLUMNS;
        /// <summary>
        /// When true, ProcessAll replaces the table it was given with a copy holding only rows that
        /// have some non-zero gross wage; as a bool field it starts false.
        /// </summary>
        private bool EXCLUDE_ZERO_GROSS_EMPLOYEES;
        /// <summary>
        /// Set by ProcessAll when the gross wage columns are removed; WriteToExcel reads it to skip
        /// moving the GROSS % column next to gross wages.
        /// </summary>
        private bool GROSS_REMOVED = false;
        /// <summary>
        /// Sheet column just right of the gross wage triple, found in WriteToExcel; -1 means no
        /// gross wage heading was found.
        /// </summary>
        private int iColGrossWage2 = -1;

        private string[] CYCLE_ARRAY = null;
        private string[] PERIOD_ARRAY = null;

        /// <summary>
        /// True when the session's currency setting is "multi"; it only controls whether the
        /// currency choice row is shown.
        /// </summary>
        private bool isMultiCurrency = false;

        #endregion

        #region ** page event **
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, including the button postbacks, so these values are reset
            // each time and the Execute methods override them from the dropdowns.
            USE_PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            // The list holds B, E, M and S, so GetPeriodCycle always reports FULL MONTH for it.
            CYCLE = "E,B,M,S,1,2,3,4,5";
            FILTER_QUERY = GetFilterQuery();
            COMPANY_TITLE = EPayrollSession.sCompanyCode;
            isMultiCurrency = (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi");
            if (!IsPostBack)
            {
                Library Lib = new Library();
                // The year is the first four characters of the session period, so the period
                // dropdown lists only periods of the current session year.
                ddlPeriod.DataSource = Lib.PeriodInAYear(Convert.ToInt32(USE_PERIOD.Substring(0, 4)));
                ddlPeriod.DataBind();
                // Pre-selects the session period; ExecuteEngine falls back to the session period
                // only if the dropdown has no selected value.
                ddlPeriod.Text = USE_PERIOD;
                
                List<string> clist = new List<string>();
                // Add the grouping options
                clist.Add("DEPARTMENT");
                // These four values are used both as the grouping choice and as a column name in
                // the merged data, so each must exist as a column in the stored procedure result.
                clist.Add("COST_CENTRE");
                clist.Add("CATEGORY");
                clist.Add("COMPANY");

                List<string> clist2 = new List<string>();
                // Add the currency options
                clist2.Add("Source");
                clist2.Add("Local");
                ddlCurrency.DataSource = clist2;
                ddlCurrency.DataBind();

                ddlGrouping.DataSource = clist;
                ddlGrouping.DataBind();
            }
            // Forced false on every request, so zero gross columns are always candidates for
            // removal in ProcessAll.
            SHOW_ZERO_COLUMNS = false;

            // Show currency dropdown only when multi-currency is supported
            if (isMultiCurrency) trCurrency.Visible = true;

            // The customized-report button is revealed only for the one customization code checked
            // here, by removing its inline style attribute.
            if (EPayrollSession.Customize_Company == "BRATATIA")
            {
                btnGenerateBRATATIA.Attributes.Remove("style");
            }
            
        }

        #endregion

        #region ** buttons event **
        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            // ExecuteEngine overwrites this with the ddlGrouping selection, so this value only
            // matters if that method is bypassed.
            GROUP_CODE = "DEPARTMENT";
            StartGenerate(1);
        }

        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            GROUP_CODE = "DEPARTMENT";
            StartGenerate(2);
        }

        protected void btnGenerateBRATATIA_Click(object sender, EventArgs e)
        {
            // The customized path reads no grouping and leaves GROUP_CODE unset.
            StartGenerate(3);
        }
        #endregion

        #region ** specific functions **
        /// <summary>
        /// Entry point for all three buttons: 1 gives PDF, 2 gives Excel, and 3 gives the
        /// customized workbook. Any exception that escapes either path is shown as a prompt instead
        /// of an error page.
        /// </summary>
        private void StartGenerate(int iExportType)
        {
            // A fresh dataset per run, so tables from an earlier run in the same page instance
            // cannot collide by name.
            dsEUTConsole = new DataSet();

            // DateTime.ToString() follows the current culture, so the removed characters are the
            // usual date and time separators, which are not allowed in Windows file names; any
            // other characters the culture adds stay in the name.
            string sFileTimestamp = DateTime.Now.ToString().Replace(":", "").Replace("/", "").Replace(" ", "").Replace("\\", "").Replace("-", "");
            EXPORT_FOLDER_FILE = MapPath("../Upload/SalaryVarianceReport" + sFileTimestamp + ".xls");
            
            try
            {
                // Only type 3 takes the customized route; 1 and 2 share the standard engine and
                // differ only at the streaming step in CreateReport.
                if (iExportType == 3) // customized report
                    ExecuteCustomize(iExportType);
                else // standard way
                    ExecuteEngine(BaseItem_Obj, iExportType);
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, "Error: Process aborted." + ex.Message);
            }
        }

        /// <summary>
        /// Resolves the two periods and the head-count dates, loads each month's variance rows, and
        /// adds to the first month's rows the second-month rows of employees who are new or have
        /// changed group. It then runs ProcessAll and CreateReport; any failure is shown as a
        /// message prompt.
        /// </summary>
        private void ExecuteEngine(BaseItem BaseItem_Obj, int iExportType)
        {
            DateTime F = DateTime.Now;
            DateTime dtMonthFrom = DateTime.Now;
            DateTime dtMonthTo = DateTime.Now;
            DateTime dtFirstDay = DateTime.Now;
            DateTime dtLastDay = DateTime.Now;
            DateTime dtMonthFromLastDay = DateTime.Now;
            DateTime dtMonthToNextDay = DateTime.Now;

            string sExportFolder = string.Empty;

            GROSS_REMOVED = false;

            AccessToken Token_Obj = GetAccessToken();
            EmpServBAL = new EmpServService.EmpServBALClient();

            // For a selected period of June, TO_PERIOD is the June value, dtPeriodBack is the
            // first of May, and FROM_PERIOD is the May value with its month zero-padded to two
            // digits.
            USE_PERIOD = (!(String.IsNullOrEmpty(ddlPeriod.SelectedValue))) ? ddlPeriod.SelectedValue : USE_PERIOD;
            int nMonth = System.Convert.ToInt32(USE_PERIOD.Substring(4, 2));
            int nYear = System.Convert.ToInt32(USE_PERIOD.Substring(0, 4));
            DateTime dtPeriod = Lib.ResetDateTime(nMonth.ToString(), "01", nYear.ToString());
            DateTime dtPeriodBack = dtPeriod.AddMonths(-1); //subtract a month to last month
            TO_PERIOD = USE_PERIOD;
            FROM_PERIOD = dtPeriodBack.Year.ToString() + dtPeriodBack.Month.ToString().PadLeft(2, '0'); // last month
            PERIOD = TO_PERIOD;

            // Upper-cased here for the stored procedure; the later DataView and Find calls use the
            // raw dropdown value, which is already upper case for the four bound options.
            GROUP_CODE = (!(String.IsNullOrEmpty(ddlGrouping.SelectedValue))) ? ddlGrouping.SelectedValue.Trim().ToUpper() : "DEPARTMENT";

            DateTime dtMonthFrom2 = Lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            DateTime dtMonthFromLastDay2 = dtMonthFrom2.AddMonths(-1);
            DateTime dtMonthFromNextDay2 = dtMonthFrom2.AddMonths(1);

            try
            {
                // Each date below has a fallback to the current month when the period text is not
                // numeric, so a malformed period yields current-month dates instead of an
                // exception.
                if (Lib.isNumeric(FROM_PERIOD, System.Globalization.NumberStyles.Integer))
                    dtMonthFrom = (!(String.IsNullOrEmpty(FROM_PERIOD)) && FROM_PERIOD.Length >= 6) ? Lib.ResetDateTime(FROM_PERIOD.Substring(4, 2), "01", FROM_PERIOD.Substring(0, 4)) : DateTime.Now;
                else
                    dtMonthFrom = Lib.ResetDateTime(F.Month.ToString().PadLeft(2, '0'), "01", F.Year.ToString());

                // dtMonthTo is the last day of the selected month, for example the 30th for June;
                // DATE4 adds one day to it.
                if (Lib.isNumeric(TO_PERIOD, System.Globalization.NumberStyles.Integer))
                {
                    Int32 iDaysInMonth = Lib.DaysInMonth(Convert.ToInt32(TO_PERIOD.Substring(4, 2)), Convert.ToInt32(TO_PERIOD.Substring(0, 4)));
                    dtMonthTo = (!(String.IsNullOrEmpty(TO_PERIOD)) && TO_PERIOD.Length >= 6) ? Lib.ResetDateTime(TO_PERIOD.Substring(4, 2), iDaysInMonth.ToString(), TO_PERIOD.Substring(0, 4)) : DateTime.Now;
                }
                else
                {
                    int iDaysInMonth = Lib.DaysInMonth(F.Month, F.Year);
                    dtMonthTo = Lib.ResetDateTime(F.Month.ToString(), iDaysInMonth.ToString(), F.Year.ToString());
                }

                dtFirstDay = dtMonthFrom;

                // The last day of the earlier month plus one day, so for a May/June run this gives
                // the first of June; it is sent as DATE2.
                if (Lib.isNumeric(FROM_PERIOD, System.Globalization.NumberStyles.Integer))
                {
                    Int32 iDaysInMonth = Lib.DaysInMonth(Convert.ToInt32(FROM_PERIOD.Substring(4, 2)), Convert.ToInt32(FROM_PERIOD.Substring(0, 4)));
                    dtMonthFromLastDay = (!(String.IsNullOrEmpty(FROM_PERIOD)) && FROM_PERIOD.Length >= 6) ? Lib.ResetDateTime(FROM_PERIOD.Substring(4, 2), iDaysInMonth.ToString(), FROM_PERIOD.Substring(0, 4)) : DateTime.Now;
                    dtMonthFromLastDay = dtMonthFromLastDay.AddDays(1);
                }     
                else
                {
                    int iDaysInMonth = Lib.DaysInMonth(F.Month, F.Year);
                    dtMonthFromLastDay = Lib.ResetDateTime(F.Month.ToString(), iDaysInMonth.ToString(), F.Year.ToString());
                }

                // The first day of the selected month; with the example run DATE3 is the first of
                // June, the same day as DATE2.
                if (Lib.isNumeric(TO_PERIOD, System.Globalization.NumberStyles.Integer))
                    dtLastDay = (!(String.IsNullOrEmpty(TO_PERIOD)) && TO_PERIOD.Length >= 6) ? Lib.ResetDateTime(TO_PERIOD.Substring(4, 2), "01", TO_PERIOD.Substring(0, 4)) : DateTime.Now;
                else
                    dtLastDay = Lib.ResetDateTime(F.Month.ToString().PadLeft(2, '0'), "01", F.Year.ToString());

                dtMonthToNextDay = dtMonthTo.AddDays(1);

                // Month names come from the current culture; for the May/June example the headings
                // read May and Jun in an English culture.
                MONTH1_NAME = dtFirstDay.ToString("MMM");
                MONTH2_NAME = dtLastDay.ToString("MMM");

                // Parameter set handed to ProcessAll, which reads the four DATE values back; the
                // values are yyyy-MM-dd text, so they parse back independent of culture.
                Dictionary<string, object> pDic = new Dictionary<string, object>();
                pDic.Add("@PERIOD1", FROM_PERIOD);
                pDic.Add("@PERIOD2", TO_PERIOD);
                pDic.Add("@CYCLE", CYCLE);
                pDic.Add("@GROUP_CODE", GROUP_CODE);
                pDic.Add("@DATE1", dtFirstDay.ToString("yyyy-MM-dd"));
                pDic.Add("@DATE2", dtMonthFromLastDay.ToString("yyyy-MM-dd"));
                pDic.Add("@DATE3", dtLastDay.ToString("yyyy-MM-dd"));
                pDic.Add("@DATE4", dtMonthToNextDay.ToString("yyyy-MM-dd"));

                // CreateReport reads this session entry back for the QuerySelection heading, so it
                // must be set before the report is rendered.
                Session["QuerySelection"] = EPayrollSession.QueryCode;

                DataTable dtMviewSalaryVariances = new DataTable();
                // Both LoadData calls receive the same dates; only PERIOD_SELECTED changes, which
                // is how the first call fetches the earlier month.
                PERIOD_SELECTED = FROM_PERIOD;
                dtMviewSalaryVariances = LoadData(dtFirstDay, dtMonthFromLastDay, dtLastDay, dtMonthToNextDay);

                // The stored procedure reports its own failures as a single row with ErrorMessage,
                // ErrorLine and ErrorProcedure columns, recognised here by a six-column result.
                // The escaped \n stays as two characters in the message text.
                if (dtMviewSalaryVariances.Columns.Count == 6)
                {
                    string sErrorMessage = dtMviewSalaryVariances.Rows[0]["ErrorMessage"].ToString();
                    string sErrorLine = dtMviewSalaryVariances.Rows[0]["ErrorLine"].ToString();
                    string sErrorProcedure = dtMviewSalaryVariances.Rows[0]["ErrorProcedure"].ToString();
                    throw new System.Exception("Error Message: " + sErrorMessage + "\\nError Line: " + sErrorLine + "\\nError Procedure: " + sErrorProcedure);
                }


                DataTable dtMviewSalaryVariances2 = new DataTable();
                // Second fetch for the selected month; LoadData removes the previous dataset table
                // first, but the first result stays usable because it is still held in
                // dtMviewSalaryVariances.
                PERIOD_SELECTED = TO_PERIOD;
                dtMviewSalaryVariances2 = LoadData(dtFirstDay, dtMonthFromLastDay, dtLastDay, dtMonthToNextDay);

                if (dtMviewSalaryVariances2.Columns.Count == 6)
                {
                    string sErrorMessage = dtMviewSalaryVariances2.Rows[0]["ErrorMessage"].ToString();
                    string sErrorLine = dtMviewSalaryVariances2.Rows[0]["ErrorLine"].ToString();
                    string sErrorProcedure = dtMviewSalaryVariances2.Rows[0]["ErrorProcedure"].ToString();
                    throw new System.Exception("Error Message: " + sErrorMessage + "\\nError Line: " + sErrorLine + "\\nError Procedure: " + sErrorProcedure);
                }

                DataView view2 = new DataView(dtMviewSalaryVariances);
                // Distinct employee and group pairs of the earlier month, keyed on both columns so
                // Find can test an exact pair.
                DataTable distinctValues2 = view2.ToTable(true, new string[]
                    {
                    "EMP_NO", ddlGrouping.SelectedValue
                    });

                distinctValues2.PrimaryKey = new DataColumn[] {
                    distinctValues2.Columns["EMP_NO"], distinctValues2.Columns[ddlGrouping.SelectedValue] };

                DataView view3 = new DataView(dtMviewSalaryVariances2);
                DataTable distinctValues3 = view3.ToTable(true, new string[]
                    {
                    "EMP_NO", ddlGrouping.SelectedValue
                    });

                // Keyed on EMP_NO alone, so each employee must appear with only one group value in
                // the selected month, or setting the key raises a constraint error.
                distinctValues3.PrimaryKey = new DataColumn[] { distinctValues3.Columns["EMP_NO"] };

                List<string> strArrEmpnoChanges = new List<string>();
                string strEmpChanges = string.Empty;

                // Collects employees whose selected-month group pair does not occur in the earlier
                // month. For example, an employee in department A last month and department B now
                // has no (employee, B) pair, so the employee is listed.
                foreach (DataRow dr in distinctValues3.Rows)
                {
                    DataRow drValue2 = distinctValues2.Rows.Find(new object[] { dr["EMP_NO"], dr[ddlGrouping.SelectedValue] });

                    if (drValue2 == null)
                    {
                        strEmpChanges = dr["EMP_NO"].ToString().Trim();
                        strArrEmpnoChanges.Add(strEmpChanges);
                    }
                }

                // Copy keeps the earlier month's schema and rows; the rows of listed employees
                // from the selected month are then appended with ImportRow, which needs the two
                // results to share their column names.
                DataTable dtMviewSalaryVariance_2 = dtMviewSalaryVariances.Clone();
                dtMviewSalaryVariance_2 = dtMviewSalaryVariances.Copy();

                foreach (string s in strArrEmpnoChanges)
                {
                    // Employee numbers go into a filter expression inside single quotes; Select
                    // never returns null, so an employee with no rows simply adds nothing.
                    DataRow[] r2 = dtMviewSalaryVariances2.Select("EMP_NO='" + s + "'");

                    if (r2 != null)
                    {
                        foreach (DataRow r in r2)
                            dtMviewSalaryVariance_2.ImportRow(r);
                    }
                }

                // Replaces DBNull in the grouping and description columns with empty text, so
                // every row carries a string value in these columns when the report groups and
                // labels the data.
                foreach (DataRow dr in dtMviewSalaryVariance_2.Rows)
                {
                    if (dr["DEPARTMENT"] == DBNull.Value)
                    {
                        dr["DEPARTMENT"] = "";
                    }
                    if (dr["DEPARTMENT_DESC"] == DBNull.Value)
                    {
                        dr["DEPARTMENT_DESC"] = "";
                    }
                    if (dr["COST_CENTRE"] == DBNull.Value)
                    {
                        dr["COST_CENTRE"] = "";
                    }
                    if (dr["COST_CENTRE_DESC"] == DBNull.Value)
                    {
                        dr["COST_CENTRE_DESC"] = "";
                    }
                    if (dr["CATEGORY"] == DBNull.Value)
                    {
                        dr["CATEGORY"] = "";
                    }
                    if (dr["CATEGORY_DESC"] == DBNull.Value)
                    {
                        dr["CATEGORY_DESC"] = "";
                    }
                    if (dr["COMPANY"] == DBNull.Value)
                    {
                        dr["COMPANY"] = "";
                    }
                    if (dr["COMPANY_DESC"] == DBNull.Value)
                    {
                        dr["COMPANY_DESC"] = "";
                    }
                    if (dr["GBGBY1DESC"] == DBNull.Value)
                    {
                        dr["GBGBY1DESC"] = "";
                    }
                }
                // Marks the edits as committed so the table holds no pending changes before it is
                // placed in the dataset.
                dtMviewSalaryVariance_2.AcceptChanges();

                // The name dtMain is the one WriteToExcel looks up, and this is the first table
                // added, so it becomes Tables[0] for the row check in CreateReport.
                dtMviewSalaryVariance_2.TableName = "dtMain";
                dsEUTConsole.Tables.Add(dtMviewSalaryVariance_2);

                if (dtMviewSalaryVariance_2.Columns.Count == 6)
                {
                    string sErrorMessage = dtMviewSalaryVariance_2.Rows[0]["ErrorMessage"].ToString();
                    string sErrorLine = dtMviewSalaryVariance_2.Rows[0]["ErrorLine"].ToString();
                    string sErrorProcedure = dtMviewSalaryVariance_2.Rows[0]["ErrorProcedure"].ToString();
                    throw new System.Exception("Error Message: " + sErrorMessage + "\\nError Line: " + sErrorLine + "\\nError Procedure: " + sErrorProcedure);
                }

                // Passed by ref: ProcessAll may remove gross wage columns from this same object,
                // which is the dtMain table already in the dataset, so the removals show in the
                // report.
                ProcessAll(ref dtMviewSalaryVariance_2, pDic);

                // CreateReport returns false with ERROR_MSG set for a missing template path or an
                // out-of-memory message; for no data it shows its own prompt, leaving ERROR_MSG
                // empty.
                if (!CreateReport(iExportType))
                    MsgBox.ErrPrompt(this.Page, ERROR_MSG);
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Builds the allowance and deduction column maps and the grand-total row from the merged
        /// table, drops the gross wage columns when both months total zero, and prepares a copy
        /// limited to employees with gross pay. It adds dtAllowance, dtDeduction and GRANDTOTAL to
        /// the dataset in that order.
        /// </summary>
        private void ProcessAll(ref DataTable dtMainData, Dictionary<string, object> dParams)
        {
            PhtrxService.PhtrxBALClient PhtrxBAL = new PhtrxService.PhtrxBALClient();
            AccessToken Token_Obj = GetAccessToken();

            string sValue = string.Empty;
            string sPaycode = string.Empty;
            string sPaycodeType = string.Empty;
            string sPaycodeDesc = string.Empty;
            string sPaycodeSearchCol = string.Empty;
            string sPaycodeSelectCol = string.Empty;
            string sPaycodeMapping = string.Empty;
            string sPaycodeGroup = string.Empty;

            DateTime dtTerminationDate = DEFAULT_DATE;
            DateTime dtLastPayDate = DEFAULT_DATE;

            DateTime dtHC = Convert.ToDateTime(dParams["@DATE1"].ToString()); //HC=Head Count
            DateTime dtHC2 = Convert.ToDateTime(dParams["@DATE2"].ToString());
            DateTime dtHC3 = Convert.ToDateTime(dParams["@DATE3"].ToString());
            DateTime dtHC4 = Convert.ToDateTime(dParams["@DATE4"].ToString());
            
            DataTable dt = new DataTable();
            DataTable dtAllowances = new DataTable();
            DataTable dtAllowance = new DataTable();
            DataTable dtAllowance_2 = new DataTable();
            DataTable dtDeductions = new DataTable();
            DataTable dtDeduction = new DataTable();
            DataTable dtDeduction_2 = new DataTable();
            DataTable dtGrandTotals = new DataTable();

            BO.Query query = new BO.Query();
            query.Country = EPayrollSession.Country;
            query.XQuery = EPayrollSession.XQuery;            
            // Rewrites employee-table column references in the session query to the service-table
            // columns, so grouping filters apply to the service record used by the report.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT" },
                { "EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE" },
                { "EMPLOYEE.CATEGORY_CODE", "EMPSERV.CATEGORY" }
            });            
            // Wage hiding: Y limits the rows to employees whose EMP_NO is empty, and Q excludes
            // employees that match the session's WQuery condition.
            if (EPayrollSession.sIsWageHIde == "Y")
                query.WQuery = " AND EMPLOYEE.EMP_NO=''\r\n";
            if (EPayrollSession.sIsWageHIde == "Q")
                query.WQuery = " AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + EPayrollSession.WQuery + ") \r\n";

            #region Extract and PopulateDT Allowances
            // The allowance and deduction services take SHOW_ZERO_COLUMNS and CYCLE in different
            // argument positions, so each call must keep the order its own signature needs.
            dtAllowance = PhtrxBAL.RetrieveAllowanceCount(FROM_PERIOD, TO_PERIOD, CYCLE, SHOW_ZERO_COLUMNS, Token_Obj, query, (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi")).Tables[0];

            dtAllowance_2.Columns.Add("COL1", typeof(string));
            dtAllowance_2.Columns.Add("COL2", typeof(string));
            dtAllowance_2.Columns.Add("VARIANCE", typeof(string));
            dtAllowance_2.Columns.Add("PAYCODE", typeof(string));
            dtAllowance_2.Columns.Add("DESC", typeof(string));

            for (int i = 0; dtAllowance != null && i < dtAllowance.Rows.Count; i++)
            {
                DataRow dr = dtAllowance.Rows[i];
                DataRow drNew = dtAllowance_2.NewRow();

                // Builds the main-table column names for a pay code by stripping spaces, dots,
                // percent signs, ampersands and parentheses. For example, the code "O.T (1.5)"
                // becomes OT15, giving A_OT15_1, A_OT15_2 and A_OT15_VARIANCE.
                drNew["COL1"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? @"A_" + dr["PAYCODE"].ToString().Trim().Replace(" ", "").Replace(".", "").Replace("%", "").Replace("&", "").Replace(")", "").Replace("(", "") + "_1" : string.Empty;
                drNew["COL2"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? @"A_" + dr["PAYCODE"].ToString().Trim().Replace(" ", "").Replace(".", "").Replace("%", "").Replace("&", "").Replace(")", "").Replace("(", "") + "_2" : string.Empty;
                drNew["VARIANCE"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? @"A_" + dr["PAYCODE"].ToString().Trim().Replace(" ", "").Replace(".", "").Replace("%", "").Replace("&", "").Replace(")", "").Replace("(", "") + "_VARIANCE" : string.Empty;
                drNew["PAYCODE"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? dr["PAYCODE"].ToString().Trim() : string.Empty;
                drNew["DESC"] = (dr != null && !string.IsNullOrEmpty(dr["DESC"].ToString())) ? dr["DESC"].ToString().Trim() : string.Empty;

                dtAllowance_2.Rows.Add(drNew);
            }

            // Keeps the first row for each COL1 name, so two pay codes that reduce to the same
            // name after stripping give only one heading group. CopyToDataTable would throw on an
            // empty sequence, hence the row-count guard.
            if (dtAllowance_2.Rows.Count > 0)
                dtAllowance_2 = dtAllowance_2.AsEnumerable().GroupBy(r => r.Field<string>("COL1")).Select(g => g.First()).CopyToDataTable();

            #endregion

            #region Extract and PopulateDT Deductions
            // Deduction rows get no DESC column and are not de-duplicated; GetPaycode relies on
            // that, reading DESC only from the allowance table.
            dtDeductions = PhtrxBAL.RetrieveDeductionCount(FROM_PERIOD, TO_PERIOD, SHOW_ZERO_COLUMNS, CYCLE, Token_Obj, query).Tables[0];

            dtDeduction_2.Columns.Add("COL1", typeof(string));
            dtDeduction_2.Columns.Add("COL2", typeof(string));
            dtDeduction_2.Columns.Add("VARIANCE", typeof(string));
            dtDeduction_2.Columns.Add("PAYCODE", typeof(string));

            for (int i = 0; dtDeductions != null && i < dtDeductions.Rows.Count; i++)
            {
                DataRow dr = dtDeductions.Rows[i];
                DataRow drNew = dtDeduction_2.NewRow();

                drNew["COL1"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? @"D_" + dr["PAYCODE"].ToString().Trim().Replace(" ", "").Replace(".", "").Replace("%", "").Replace("&", "").Replace(")", "").Replace("(", "") + "_1" : string.Empty;
                drNew["COL2"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? @"D_" + dr["PAYCODE"].ToString().Trim().Replace(" ", "").Replace(".", "").Replace("%", "").Replace("&", "").Replace(")", "").Replace("(", "") + "_2" : string.Empty;
                drNew["VARIANCE"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? @"D_" + dr["PAYCODE"].ToString().Trim().Replace(" ", "").Replace(".", "").Replace("%", "").Replace("&", "").Replace(")", "").Replace("(", "") + "_VARIANCE" : string.Empty;
                drNew["PAYCODE"] = (dr != null && !string.IsNullOrEmpty(dr["PAYCODE"].ToString())) ? dr["PAYCODE"].ToString().Trim() : string.Empty;

                dtDeduction_2.Rows.Add(drNew);
            }
            #endregion

            // WriteToExcel finds these tables by name and uses their row counts to size the
            // ALLOWANCES and DEDUCTIONS heading groups.
            dtAllowance_2.TableName = "dtAllowance";
            dtDeduction_2.TableName = "dtDeduction";
            dsEUTConsole.Tables.Add(dtAllowance_2);
            dsEUTConsole.Tables.Add(dtDeduction_2);
            // Must run after the gross columns exist and before they are removed, because
            // GetGrandTotals reads GROSS_WAGE_1 and GROSS_WAGE_2 directly.
            dtGrandTotals = GetGrandTotals(dtMainData);
            dtGrandTotals.TableName = "GRANDTOTAL";

            #region Show / Hide columns based on checkbox "Show zero dummy columns"
            if (!SHOW_ZERO_COLUMNS)
            {
                if (dtGrandTotals.Rows.Count > 0)
                {
                    // Determine if Gross Wage is zero in 2 months then don't show Gross Wage
                    decimal nGross1 = (dtGrandTotals.Columns["GROSS_WAGE_1"] != null && dtGrandTotals.Rows[0]["GROSS_WAGE_1"] != null && !string.IsNullOrEmpty(dtGrandTotals.Rows[0]["GROSS_WAGE_1"].ToString()) && Convert.ToDecimal(dtGrandTotals.Rows[0]["GROSS_WAGE_1"].ToString()) != 0) ? Convert.ToDecimal(dtGrandTotals.Rows[0]["GROSS_WAGE_1"].ToString()) : 0;
                    decimal nGross2 = (dtGrandTotals.Columns["GROSS_WAGE_2"] != null && dtGrandTotals.Rows[0]["GROSS_WAGE_2"] != null && !string.IsNullOrEmpty(dtGrandTotals.Rows[0]["GROSS_WAGE_2"].ToString()) && Convert.ToDecimal(dtGrandTotals.Rows[0]["GROSS_WAGE_2"].ToString()) != 0) ? Convert.ToDecimal(dtGrandTotals.Rows[0]["GROSS_WAGE_2"].ToString()) : 0;

                    // Both totals at zero means gross wages are empty in both months, so the three
                    // gross columns go from the detail table and the totals together, keeping the
                    // detail and grand-total columns aligned.
                    if (nGross1 == 0 && nGross2 == 0)
                    {
                        if (dtMainData.Columns["GROSS_WAGE_1"] != null)
                            dtMainData.Columns.Remove("GROSS_WAGE_1");
                        if (dtMainData.Columns["GROSS_WAGE_2"] != null)
                            dtMainData.Columns.Remove("GROSS_WAGE_2");
                        if (dtMainData.Columns["GROSS_WAGE_VARIANCE"] != null)
                            dtMainData.Columns.Remove("GROSS_WAGE_VARIANCE");

                        if (dtGrandTotals.Columns["GROSS_WAGE_1"] != null)
                            dtGrandTotals.Columns.Remove("GROSS_WAGE_1");
                        if (dtGrandTotals.Columns["GROSS_WAGE_2"] != null)
                            dtGrandTotals.Columns.Remove("GROSS_WAGE_2");
                        if (dtGrandTotals.Columns["GROSS_WAGE_VARIANCE"] != null)
                            dtGrandTotals.Columns.Remove("GROSS_WAGE_VARIANCE");

                        GROSS_REMOVED = true;
                    }
                }
                else
                {
                    if (dtMainData.Columns["GROSS_WAGE_1"] != null)
                        dtMainData.Columns.Remove("GROSS_WAGE_1");
                    if (dtMainData.Columns["GROSS_WAGE_2"] != null)
                        dtMainData.Columns.Remove("GROSS_WAGE_2");
                    if (dtMainData.Columns["GROSS_WAGE_VARIANCE"] != null)
                        dtMainData.Columns.Remove("GROSS_WAGE_VARIANCE");

                    if (dtGrandTotals.Columns["GROSS_WAGE_1"] != null)
                        dtGrandTotals.Columns.Remove("GROSS_WAGE_1");
                    if (dtGrandTotals.Columns["GROSS_WAGE_2"] != null)
                        dtGrandTotals.Columns.Remove("GROSS_WAGE_2");
                    if (dtGrandTotals.Columns["GROSS_WAGE_VARIANCE"] != null)
                        dtGrandTotals.Columns.Remove("GROSS_WAGE_VARIANCE");

                    GROSS_REMOVED = true;
                }
            }
            #endregion

            DataRow[] foundRows;

            // Chooses a filter from whichever gross columns remain and sorts by EMP_NO; with no
            // gross columns, every row with a non-empty employee number is kept.
            if (dtMainData.Columns["GROSS_WAGE_1"] != null && dtMainData.Columns["GROSS_WAGE_2"] != null)
                foundRows = dtMainData.Select("GROSS_WAGE_1 <> 0 OR GROSS_WAGE_2 <> 0", "EMP_NO"); // Exclude zero gross pay employees
            else if (dtMainData.Columns["GROSS_WAGE_1"] != null && dtMainData.Columns["GROSS_WAGE_2"] == null)
                foundRows = dtMainData.Select("GROSS_WAGE_1 <> 0", "EMP_NO");
            else if (dtMainData.Columns["GROSS_WAGE_2"] == null && dtMainData.Columns["GROSS_WAGE_2"] != null)
                foundRows = dtMainData.Select("GROSS_WAGE_2 <> 0", "EMP_NO");
            else
                foundRows = dtMainData.Select("EMP_NO <> ''", "EMP_NO");

            // Clone copies the schema only; each kept row is rebuilt cell by cell as text, with
            // empty date cells set to the DEFAULT_DATE text.
            var newTbl = dtMainData.Clone();

            for (int i = 0; i < foundRows.Length; i++)
            {
                DataRow NewRow = newTbl.NewRow();

                for (int index = 0; index < dtMainData.Columns.Count; index++)
                {
                    string strColumnName = (dtMainData != null && dtMainData.Columns[index] != null && !string.IsNullOrEmpty(dtMainData.Columns[index].ToString())) ? dtMainData.Columns[index].ToString().Trim() : "";

                    if (!string.IsNullOrEmpty(strColumnName) && (strColumnName == "TERMINATION_DATE" || strColumnName == "LAST_PAYMENT_DATE" || strColumnName == "HIRED_DATE"))
                    {
                        NewRow[strColumnName] = (!string.IsNullOrEmpty(foundRows[i][strColumnName].ToString())) ? foundRows[i][strColumnName].ToString() : "1900-01-01";
                    }
                    else if (!string.IsNullOrEmpty(strColumnName))
                    {
                        NewRow[strColumnName] = foundRows[i][strColumnName].ToString();
                    }
                }

                newTbl.Rows.Add(NewRow);
            }

            newTbl.AcceptChanges();
            // The ref assignment changes the caller's variable only; the dtMain table already
            // placed in the dataset is the object passed in.
            dtMainData = (EXCLUDE_ZERO_GROSS_EMPLOYEES) ? newTbl : dtMainData;

            // Added last so GRANDTOTAL follows dtMain, dtAllowance and dtDeduction in the dataset.
            dsEUTConsole.Tables.Add(dtGrandTotals);
        }

        /// <summary>
        /// Returns a one-row table holding the column sums of every numeric column of the detail
        /// table, skipping the employee, date, grouping and description columns.
        /// GROSS_PERCENT_VARIANCE is then replaced with the ratio of the gross totals. The columns
        /// keep the detail table's order, which WriteToExcel relies on to line the totals up under
        /// the detail columns.
        /// </summary>
        private DataTable GetGrandTotals(DataTable dt)
        {
            DataTable dt2 = new DataTable();
            DataRow r;

            for (int i = 0; dt != null && i < dt.Columns.Count; i++)
            {
                // Columns named here are text or dates and are left out; every other column is
                // assumed to hold numbers and is summed as decimal.
                if (dt.Columns[i] != null && (dt.Columns[i].ToString().Trim() == "EMP_NO" || dt.Columns[i].ToString().Trim() == "EMP_NAME" || dt.Columns[i].ToString().Trim() == "TERMINATION_DATE" || dt.Columns[i].ToString().Trim() == "LAST_PAYMENT_DATE" || dt.Columns[i].ToString().Trim() == "HIRED_DATE" || dt.Columns[i].ToString().Trim() == "DEPARTMENT" || dt.Columns[i].ToString().Trim() == "DEPARTMENT_DESC" || dt.Columns[i].ToString().Trim() == "CATEGORY" || dt.Columns[i].ToString().Trim() == "CATEGORY_DESC" || dt.Columns[i].ToString().Trim() == "COST_CENTRE" || dt.Columns[i].ToString().Trim() == "COST_CENTRE_DESC" || dt.Columns[i].ToString().Trim() == "COMPANY" || dt.Columns[i].ToString().Trim() == "COMPANY_DESC" || dt.Columns[i].ToString().Trim() == "GBGBY1DESC"))
                    continue;

                dt2.Columns.Add(dt.Columns[i].ToString(), typeof(decimal));
            }

            // Starting the single row at zero lets the loop below add each employee's value in
            // place.
            r = dt2.NewRow();
            for (int i = 0; dt2 != null && i < dt2.Columns.Count; i++)
            {
                r[dt2.Columns[i].ToString().Trim()] = 0;
            }
            dt2.Rows.Add(r);

            // Each cell is converted to decimal and added to the running total, so a column whose
            // values are not numeric text would throw here.
            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                for (int j = 0; dt2 != null && j < dt2.Columns.Count; j++)
                {
                    dt2.Rows[0][dt2.Columns[j].ToString()] = Convert.ToDecimal(dt2.Rows[0][dt2.Columns[j].ToString()]) + Convert.ToDecimal(dt.Rows[i][dt2.Columns[j].ToString()]);
                }
            }

            r = dt2.Rows[0];

            // Summing each employee's percentage would give a meaningless figure, so the total
            // percentage is recomputed from the gross sums. For example, 1,000 and 1,100 give
            // (1,100 − 1,000) / 1,000 = 0.1; a zero earlier total gives 0.
            decimal Total_Gross2 = (dt2 != null && dt2.Rows.Count > 0 && r["GROSS_WAGE_2"] != null) ? Convert.ToDecimal(r["GROSS_WAGE_2"].ToString()) : (decimal)0.00;
            decimal Total_Gross1 = (dt2 != null && dt2.Rows.Count > 0 && r["GROSS_WAGE_1"] != null) ? Convert.ToDecimal(r["GROSS_WAGE_1"].ToString()) : (decimal)0.00;
            decimal Total_Gross_Variance_Perc = (Total_Gross1 != 0) ? (Total_Gross2 - Total_Gross1) / Total_Gross1 : 0;

            r[dt2.Columns["GROSS_PERCENT_VARIANCE"].ToString().Trim()] = (dt2 != null && dt2.Rows.Count > 0) ? Total_Gross_Variance_Perc : 0;

            return dt2;
        }

        /// <summary>
        /// Renders report file from reportflex folder
        /// </summary>
        /// <param name="iExportType">1 = PDF, 2 = Excel</param>
        /// <returns></returns>
        private bool CreateReport(int iExportType)
        {
            // Outcome flag for the caller; paths that show their own prompt or hit a handled error
            // set it to false.
            bool bReturn = true;

            // ReplaceFile copies the pristine template to a working file for this request.
            // WriteToExcel then edits that copy in place, so requests do not share one file.
            ReplaceFile();

            try
            {
                // No need to replace paycode with description cause queried straight from mview
                FlexCel.XlsAdapter.XlsFile xls = new XlsFile(true);

                //LOAD FILENAME
                string sTemplateFilePath = GetGenerateFilename(1);
                string sTemplateFileMaps = WORK_TEMPLATE_FILE;
                
                if (!String.IsNullOrEmpty(sTemplateFilePath))
                {
                    using (FlexCelReport SheetReport = new FlexCelReport())
                    {
                        if (dsEUTConsole != null)
                        {
                            #region Copy WriteToExcel here
                            // WriteToExcel runs only when dtMain has rows, because its heading
                            // layout reads the dataset tables and their column counts.
                            if (dsEUTConsole.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    WriteToExcel(sTemplateFileMaps);
                                }
                                catch (Exception ex)
                                {
                                    bReturn = false;
                                    throw ex;
                                }
                            }
                            else
                            {
                                MsgBox.MsgPrompt(this, "No data generated.");
                                return false;
                            }
                            #endregion

                            #region Render report code
                            // Tables are looked up by their dataset names; the tags written by
                            // WriteToExcel refer to dtMain2, GB1TABLE and GRANDTOTAL bands.
                            SheetReport.AddTable(dsEUTConsole);

                            SheetReport.SetValue("CompanyName", GetCompanyName());
                            SheetReport.SetValue("ReportDetails", GetReportDetails());
                            SheetReport.SetValue("PeriodCycle", GetPeriodCycle());
                            SheetReport.SetValue("Grouping", (!(String.IsNullOrEmpty(ddlGrouping.SelectedValue))) ? "by " + ddlGrouping.SelectedValue : "by DEPARTMENT");
                            SheetReport.SetValue("UserID", EPayrollSession.sUserId);
                            // Session["QuerySelection"] was set in ExecuteEngine; if it were
                            // missing, the ToString call here would throw.
                            SheetReport.SetValue("QuerySelection", (!string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim())) ? Session["QuerySelection"].ToString().Trim() : "ALL");

                            // Clears any file left with the same name before FlexCel writes the
                            // new output.
                            DeleteFile(EXPORT_FOLDER_FILE);
                            DeleteFile(EXPORT_FOLDER_FILE.Replace(".xls", ".pdf"));
                            // FlexCel reads the tagged working template and writes the filled
                            // workbook to the export path, leaving the working template unchanged.
                            SheetReport.Run(sTemplateFileMaps, EXPORT_FOLDER_FILE);
                            // Runs on the filled file because the sub-total row sums each
                            // employee's percentage, and this pass replaces those sums with ratios
                            // of the sub-total wages.
                            FixPercentVariance(EXPORT_FOLDER_FILE);

                            // Reloads the patched file, since FixPercentVariance edited it through
                            // a different library after FlexCel wrote it.
                            FlexCel.XlsAdapter.XlsFile newXls = new XlsFile(EXPORT_FOLDER_FILE, true);

                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                if (newXls != null)
                                {
                                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                                    {
                                        if (iExportType == 1)
                                        {
                                            // PDF output is printed on rotated A3 with all fonts
                                            // replaced during export; only the first sheet is
                                            // exported.
                                            FlexCel.Core.TPaperSize size = FlexCel.Core.TPaperSize.A3_Rotated;

                                            pdf.PageSize = new FlexCel.Core.TPaperDimensions(size);
                                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                            newXls.ActiveSheet = 1;
                                            pdf.Workbook = newXls;
                                            pdf.BeginExport(ms);
                                            pdf.ExportSheet();
                                            pdf.EndExport();

                                            DeleteFile(EXPORT_FOLDER_FILE);
                                            Response.Clear();
                                            Response.ContentType = (iExportType == 1) ? "application/pdf" : "application/vnd.ms-excel";
                                            Response.Charset = "UTF-8";
                                            Response.AddHeader("content-disposition", "attachment;filename=salaryvariance.pdf");
                                            Response.AddHeader("Content-Length", ms.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.BinaryWrite(ms.ToArray());
                                            // The cookie carries the page's TokenValue
                                            // hidden-field value back with the download.
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            // Response.End ends the request by raising
                                            // ThreadAbortException in ASP.NET, so code after it
                                            // does not run normally; the finally block still
                                            // deletes the working template.
                                            Response.End();
                                        }
                                        else if (iExportType == 2)
                                        {
                                            // Autofits row heights on every sheet before saving
                                            // the Excel output into memory; the stream is rewound
                                            // so its length and bytes are read from the start.
                                            newXls.AutofitRowsOnWorkbook(true, true, float.Parse("1.0"));
                                            newXls.Save(ms);
                                            ms.Position = 0;

                                            DeleteFile(EXPORT_FOLDER_FILE);
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=salaryvariance.xls");
                                            Response.AddHeader("Content-Length", ms.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.ContentType = "application/ms-excel";
                                            Response.BinaryWrite(ms.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            Response.End();
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            bReturn = false;
                        }
                    }
                }
                else
                {
                    ERROR_MSG = "Invalid file path for template!";
                    bReturn = false;
                }
            }
            catch (Exception ex)
            {
                bReturn = false;

                // Only an exception whose message mentions OutOfMemoryException is turned into a
                // user message and a false result; anything else is re-thrown to ExecuteEngine.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    ERROR_MSG = "The Data Size is too large, please shorten the date range!";
                }
                else
                    throw ex;
            }
            finally
            {
                // Runs on every exit, including Response.End, so each request removes its own
                // working copy of the template.
                DeleteFile(WORK_TEMPLATE_FILE);
            }

            return bReturn;
        }

        /// <summary>
        /// Deletes the file if it exists and returns true; an IOException gives false, and any
        /// other exception, such as a denied access, propagates to the caller.
        /// </summary>
        private bool DeleteFile(string f)
        {
            try
            {
                if (File.Exists(f))
                    File.Delete(f);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private bool ReplaceFile()
        {
            try
            {
                string @originalFile = MapPath("../upload/reportflex/SalaryVarianceReport_Original.xls");
                // The GUID in the file name gives each request its own working template, so
                // concurrent runs do not edit the same file.
                WORK_TEMPLATE_FILE = MapPath("../upload/reportflex/SalaryVarianceReport_" + Guid.NewGuid().ToString("N") + ".xls");
                string @originalFile2 = WORK_TEMPLATE_FILE;

                string sDestinationFile = @originalFile;
                string sGeneratedFile = @originalFile2;

                // The pristine template is copied to this request's working file. A copy
                // failure is reported as false, but the caller ignores that result.
                File.Copy(sDestinationFile, sGeneratedFile, true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }


        /// <summary>
        /// Recomputes the percentage cell of every sub-total row in the filled report, because the
        /// template's sub-total sums each employee's percentage. The percentage column is the first
        /// column whose heading in row 5 contains "%", and the earlier and later gross wages sit
        /// three and two columns to its left.
        /// </summary>
        private void FixPercentVariance(string FILENAME)
        {
            string sFilePath = FILENAME;

            Aspose.Cells.Workbook WB = new Aspose.Cells.Workbook();
            WB.Open(sFilePath);

            Aspose.Cells.Worksheets aw = WB.Worksheets;
            Aspose.Cells.Worksheet sheet = (Aspose.Cells.Worksheet)aw[0];
            Aspose.Cells.Cells cl = sheet.Cells;

            int i = -1;

            // Row 5 holds the column labels; GetPaycode gives the percentage column the label "%
            // Variance", which is what this search matches.
            for (int j = 0; j < cl.Columns.Count; j++)
            {
                if (cl[5, j].Value != null && cl[5, j].Value.ToString().Contains("%"))
                {
                    i = j;
                    break;
                }
            }

            // If no percentage heading was found, i stays -1 and the loop does not run, so the
            // file is saved unchanged.
            for (int o = 0; i > -1 && o < cl.Rows.Count; o++)
            {
                decimal nWage1 = 0;
                decimal nWage2 = 0;
                decimal nPercentVariance = 0;

                if (cl[o, 0].Value != null && cl[o, 0].Value.ToString().Contains("SUB-TOTAL"))
                {                      
                    nWage1 = ((cl[o, i - 3].Value != null) && !string.IsNullOrEmpty(cl[o, i - 3].Value.ToString()) ? Convert.ToDecimal(cl[o, i - 3].Value.ToString()) : 0);
                    nWage2 = ((cl[o, i - 2].Value != null) && !string.IsNullOrEmpty(cl[o, i - 2].Value.ToString()) ? Convert.ToDecimal(cl[o, i - 2].Value.ToString()) : 0);
                    // For example, sub-total wages of 4,000 and 5,000 give (5,000 − 4,000) / 4,000
                    // = 0.25; a zero earlier wage gives 0.
                    nPercentVariance = (nWage1 != 0) ? ((nWage2 - nWage1) / nWage1) : 0;
                    cl[o, i].PutValue(nPercentVariance.ToString(), true);
                    cl[o, i].Style.Font.Size = 6;
                    cl[o, i].Style.Font.Name = "Arial Unicode MS";
                }
            }

            // Saves in place over the filled report, which CreateReport then reopens.
            WB.Save(sFilePath);
        }

        /// <summary>
        /// Maps a report type to a template path relative to the page: 1 gives the standard
        /// template, 3 the customized one, and any other value an empty string, which callers treat
        /// as an invalid path.
        /// </summary>
        private string GetGenerateFilename(int iGroupCount)
        {
            string XLS_FILE_NAME = "";

            if (iGroupCount == 1)
            {
                XLS_FILE_NAME = "../upload/reportflex/SalaryVarianceReport.xls";
            }
            else if (iGroupCount == 3)
            {
                XLS_FILE_NAME = "../upload/reportflex/SalaryVarianceReport_BRATATIA.xls";
            }

            return XLS_FILE_NAME;
        }

        /// <summary>
        /// Gets company name value.
        /// </summary>
        /// <returns></returns>
        private string GetCompanyName()
        {
            CodeService.CodeBALClient codeBAL = new CodeService.CodeBALClient();
            BO.Code code = new BO.Code();
            BO.Category category = new Category();
            string __sName = string.Empty;
            AccessToken Token_Obj = GetAccessToken();
            code.Value = COMPANY_TITLE;
            // Looks up the description of the session company code under the COM category; an
            // empty result is shown as NONE.
            code.Category.Code = "COM";

            __sName = codeBAL.LoadDescriptionbyCodeandCategory(code, Token_Obj);
            __sName = (!string.IsNullOrEmpty(__sName)) ? __sName.Trim() : "NONE";
            
            return __sName;
        }

        /// <summary>
        /// Gets report details value.
        /// </summary>
        /// <returns></returns>
        private string GetReportDetails()
        {
            Library Lib = new Library();
            string strReportDetails = "CUSTOM REPORT: REPORT FOR THE MONTH OF ";

            // Returns the upper-cased full month name followed by the year of TO_PERIOD, for
            // example JUNE and a four-digit year; the month name follows the current culture.
            DateTime dtPeriod = Lib.ResetDateTime(TO_PERIOD.Substring(4, 2), "01", TO_PERIOD.Substring(0, 4));
            string strMonthCapital = dtPeriod.ToString("MMMM");
            string strMonthSmall = dtPeriod.Year.ToString() + dtPeriod.Month.ToString().PadLeft(2, '0');

            strReportDetails = strMonthCapital.Trim().ToUpper() + " " + dtPeriod.Year.ToString();

            return strReportDetails;
        }

        /// <summary>
        /// Gets cycle details value.
        /// </summary>
        /// <returns></returns>
        private string GetPeriodCycle()
        {
            string strCycleDetails = string.Empty;
            string strCycle = "PERIOD: ";

            // Each assignment replaces the one before, so the last test decides the result. With
            // the cycle list set in Page_Load, which holds B, E, M and S, the value is FULL MONTH
            // and the method returns " CYCLE: FULL MONTH".
            strCycleDetails = (!(String.IsNullOrEmpty(CYCLE)) && CYCLE.Trim().ToUpper() == "B") ? "BONUS MONTH" : CYCLE;
            strCycleDetails = (!(String.IsNullOrEmpty(CYCLE)) && CYCLE.Trim().ToUpper() == "E") ? "END MONTH" : CYCLE;
            strCycleDetails = (!(String.IsNullOrEmpty(CYCLE)) && CYCLE.Trim().ToUpper() == "M") ? "MID MONTH" : CYCLE;
            strCycleDetails = (!(String.IsNullOrEmpty(CYCLE)) && CYCLE.Trim().ToUpper() == "S") ? "SPECIAL MONTH" : CYCLE;
            strCycleDetails = (!(String.IsNullOrEmpty(CYCLE)) && CYCLE.Contains("B") && CYCLE.Contains("E") && CYCLE.Contains("M") && CYCLE.Contains("S")) ? "FULL MONTH" : CYCLE;

            Library Lib = new Library();

            DateTime dtPeriod = Lib.ResetDateTime(TO_PERIOD.Substring(4, 2), "01", TO_PERIOD.Substring(0, 4));
            string strMonthCapital = dtPeriod.ToString("MMM");
            string strMonthSmall = dtPeriod.Year.ToString() + dtPeriod.Month.ToString().PadLeft(2, '0');

            strCycle += strMonthSmall;
            strCycle = " CYCLE: " + strCycleDetails;

            return strCycle;
        }

        /// <summary>
        /// This function get paycode from the respective columns name
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        private string GetPaycode(string sName, DataTable dt1, DataTable dt2)
        {
            // Turns a main-table column name into its heading label. EMP_NO and EMP_NAME have
            // fixed labels. A name found in the allowance map gives its description or pay code,
            // and a name found in the deduction map gives its pay code. Any other name gets a
            // fixed label for a total column or loses its two-character month suffix.
            string __sName = string.Empty;
            bool isFound = false;

            // Column names are upper-cased before matching COL1 or COL2, and single quotes are
            // doubled so the Select expression stays valid.
            DataRow[] dr = dt1.Select("COL1='" + sName.ToUpper().Trim().Replace("'","''") + "' OR COL2='" + sName.ToUpper().Trim().Replace("'", "''") + "'");

            if (sName.Trim() == "EMP_NO")
            {
                __sName = "EMPLOYEE NO.";
                return __sName;
            }
            else if (sName.Trim() == "EMP_NAME")
            {
                __sName = "EMPLOYEE NAME";
                return __sName;
            }

            // The description is used when present; otherwise the pay code is used. Only the first
            // matching row counts.
            if (dr != null && dr.Length > 0)
            {
                if (sName.ToUpper().Trim().Contains("PERCENT_VARIANCE"))
                    __sName = "% Variance";
                else if (sName.ToUpper().Trim().Contains("VARIANCE"))
                    __sName = "Variance";
                else
                {
                    foreach (DataRow r in dr)
                    {
                        isFound = true;

                        if (r["PAYCODE"] != null && !string.IsNullOrEmpty(r["PAYCODE"].ToString()))
                        {
                            if (r["DESC"] != null && !string.IsNullOrEmpty(r["DESC"].ToString()))
                                __sName = r["DESC"].ToString();
                            else
                                __sName = r["PAYCODE"].ToString();
                        }
                        else
                            __sName = "";

                        break;
                    }
                }
            }

            // The deduction lookup runs even after an allowance match, so a name that appears in
            // both maps ends with the deduction's pay code.
            dr = dt2.Select("COL1='" + sName.ToUpper().Trim().Replace("'", "''") + "' OR COL2='" + sName.ToUpper().Trim().Replace("'", "''") + "'");

            if (dr != null && dr.Length > 0)
            {
                if (sName.ToUpper().Trim().Contains("PERCENT_VARIANCE"))
                    __sName = "% Variance";
                else if (sName.ToUpper().Trim().Contains("VARIANCE"))
                    __sName = "Variance";
                else
                {
                    foreach (DataRow r in dr)
                    {
                        isFound = true;
                        __sName = (r["PAYCODE"] != null && !string.IsNullOrEmpty(r["PAYCODE"].ToString())) ? r["PAYCODE"].ToString() : "";
                        break;
                    }
                }
            }

            // Reached only when neither map matched; total columns get fixed labels and return at
            // once.
            if ((dr == null || (dr != null && dr.Length < 1)) && !isFound)
            {
                if (sName.ToUpper().Trim().Contains("PERCENT_VARIANCE"))
                    __sName = "% Variance";
                else if (sName.ToUpper().Trim().Contains("VARIANCE"))
                    __sName = "Variance";
                else
                {
                    if (sName.ToUpper().Trim().Contains("TOTAL_ALLOWANCE"))
                    {
                        __sName = "Total Allowance";
                        return __sName;
                    }
                    else if (sName.ToUpper().Trim().Contains("GROSS_WAGE"))
                    {
                        __sName = "Gross Wage";
                        return __sName;
                    }
                    else if (sName.ToUpper().Trim().Contains("TOTAL_DEDUCTION"))
                    {
                        __sName = "Total Deduction";
                        return __sName;
                    }
                    else if (sName.ToUpper().Trim().Contains("NETT_WAGE"))
                    {
                        __sName = "Nett Wage";
                        return __sName;
                    }

                    // Drops the two-character suffix, so BASIC_1 becomes BASIC and CPFEMPEE_2
                    // becomes CPFEMPEE; WriteToExcel relies on the latter to relabel statutory
                    // columns for Indonesia. A name shorter than two characters would make Remove
                    // throw.
                    __sName = sName.Remove(sName.Length - 2);
                }
            }

            return __sName;
        }

        /// <summary>
        /// Writes the report.
        /// </summary>
        /// <param name="sFullPathName">Full path with filename.extension</param>
        private void WriteToExcel(string sFullPathName)
        {
            // Rewrites the working template at sFullPathName into a FlexCel template: it clears it
            // below row 2, writes the heading groups in row 3, month names in row 4 and column
            // labels in row 5. Rows 6 to 10 get the band tags for the group label, the detail row,
            // the sub-total and the grand total. It then moves the GROSS % column next to gross
            // wages and names the band ranges. Every column position is derived from the dtMain,
            // dtAllowance, dtDeduction and GRANDTOTAL tables, so ProcessAll must run first.
            string sFilePath = sFullPathName;
            Aspose.Cells.Workbook WB;
            Aspose.Cells.Worksheets aw;
            Aspose.Cells.Worksheet sheet;
            Aspose.Cells.Cells cl;
            Aspose.Cells.Range rg;
            Aspose.Cells.StyleFlag myStyleFlg = new Aspose.Cells.StyleFlag();
            myStyleFlg.NumberFormat = true;
            Aspose.Cells.Row myRow = null;

            WB = new Aspose.Cells.Workbook();
            WB.Open(sFilePath);
            aw = WB.Worksheets;
            sheet = (Aspose.Cells.Worksheet)aw[0];
            cl = sheet.Cells;
            
            // Set print title (Repeat Rows and Columns)
            sheet.PageSetup.PrintTitleColumns = "$A:$B";
            // Columns A and B and rows 1 to 6 repeat on every printed page, so employee number,
            // name and the headings stay visible.
            sheet.PageSetup.PrintTitleRows = "$1:$6";
            // Fourteen columns fewer than dtMain; the heading formatting and band ranges below
            // span this count plus 20 columns.
            int iGaps = dsEUTConsole.Tables["dtMain"].Columns != null ? dsEUTConsole.Tables["dtMain"].Columns.Count - 14 : 0; //For deletion of gaps

            #region Extract and PopulateDT Headcount
            Aspose.Cells.Style s = cl[0, 1].GetStyle();
            Aspose.Cells.Style s2 = cl[0, 2].GetStyle();
            myRow = WB.Worksheets[0].Cells.Rows[7];
            myRow.ApplyStyle(s, myStyleFlg);
            myRow = WB.Worksheets[0].Cells.Rows[8];
            myRow.ApplyStyle(s, myStyleFlg);
            myRow = WB.Worksheets[0].Cells.Rows[4];
            myRow.Style.Font.Size = 8;
            myRow.Style.Font.Name = "Arial Unicode MS";
            myRow = WB.Worksheets[0].Cells.Rows[5];
            myRow.Style.Font.Size = 8;
            myRow.Style.Font.Name = "Arial Unicode MS";
            myRow = WB.Worksheets[0].Cells.Rows[6];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";
            myRow = WB.Worksheets[0].Cells.Rows[7];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";
            myRow = WB.Worksheets[0].Cells.Rows[8];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";
            myRow = WB.Worksheets[0].Cells.Rows[10];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";
            cl[7, 2].SetStyle(s2);
            cl[7, 2].Style.Font.Size = 6;
            cl[7, 2].Style.Font.Name = "Arial Unicode MS";
            cl[7, 2].Style.Font.IsBold = false;
            cl[7, 3].SetStyle(s2);
            cl[7, 3].Style.Font.Size = 6;
            cl[7, 3].Style.Font.Name = "Arial Unicode MS";
            cl[7, 3].Style.Font.IsBold = false;
            cl[7, 4].SetStyle(s2);
            cl[7, 4].Style.Font.Size = 6;
            cl[7, 4].Style.Font.Name = "Arial Unicode MS";
            cl[7, 4].Style.Font.IsBold = false;
            cl[8, 2].SetStyle(s2);
            cl[8, 2].Style.Font.Size = 6;
            cl[8, 2].Style.Font.Name = "Arial Unicode MS";
            cl[8, 2].Style.Font.IsBold = false;
            cl[8, 3].SetStyle(s2);
            cl[8, 3].Style.Font.Size = 6;
            cl[8, 3].Style.Font.Name = "Arial Unicode MS";
            cl[8, 3].Style.Font.IsBold = false;
            cl[8, 4].SetStyle(s2);
            cl[8, 4].Style.Font.Size = 6;
            cl[8, 4].Style.Font.Name = "Arial Unicode MS";
            cl[8, 4].Style.Font.IsBold = false;

            //Delete the blank rows
            cl.DeleteRows(3, 65500, true);

            // Row deletion from row 3 down clears the template's old layout, and the rows
            // recreated there lose their styles, so the row and cell styles are applied again
            // here.
            myRow = WB.Worksheets[0].Cells.Rows[7];
            myRow.ApplyStyle(s, myStyleFlg);

            myRow = WB.Worksheets[0].Cells.Rows[8];
            myRow.ApplyStyle(s, myStyleFlg);

            myRow = WB.Worksheets[0].Cells.Rows[4];
            myRow.Style.Font.Size = 8;
            myRow.Style.Font.Name = "Arial Unicode MS";

            myRow = WB.Worksheets[0].Cells.Rows[5];
            myRow.Style.Font.Size = 8;
            myRow.Style.Font.Name = "Arial Unicode MS";

            myRow = WB.Worksheets[0].Cells.Rows[6];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";

            myRow = WB.Worksheets[0].Cells.Rows[7];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";

            myRow = WB.Worksheets[0].Cells.Rows[8];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";

            myRow = WB.Worksheets[0].Cells.Rows[10];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";

            cl[7, 2].SetStyle(s2);
            cl[7, 2].Style.Font.Size = 6;
            cl[7, 2].Style.Font.Name = "Arial Unicode MS";
            cl[7, 2].Style.Font.IsBold = false;

            cl[7, 3].SetStyle(s2);
            cl[7, 3].Style.Font.Size = 6;
            cl[7, 3].Style.Font.Name = "Arial Unicode MS";
            cl[7, 3].Style.Font.IsBold = false;

            cl[7, 4].SetStyle(s2);
            cl[7, 4].Style.Font.Size = 6;
            cl[7, 4].Style.Font.Name = "Arial Unicode MS";
            cl[7, 4].Style.Font.IsBold = false;

            cl[8, 2].SetStyle(s2);
            cl[8, 2].Style.Font.Size = 6;
            cl[8, 2].Style.Font.Name = "Arial Unicode MS";
            cl[8, 2].Style.Font.IsBold = false;

            cl[8, 3].SetStyle(s2);
            cl[8, 3].Style.Font.Size = 6;
            cl[8, 3].Style.Font.Name = "Arial Unicode MS";
            cl[8, 3].Style.Font.IsBold = false;

            cl[8, 4].SetStyle(s2);
            cl[8, 4].Style.Font.Size = 6;
            cl[8, 4].Style.Font.Name = "Arial Unicode MS";
            cl[8, 4].Style.Font.IsBold = false;

            #endregion

            #region Write Headings            

            // Column 0 holds the employee number and column 1 the name; columns 2 to 4 are head
            // count and 5 to 7 basic salary; every column from 8 on gets the standard width.
            cl.SetRowHeight(5, 28); //Set second group row height            
            cl.SetColumnWidth(0, 15);
            cl.SetColumnWidth(1, 50);
            cl.SetColumnWidth(2, 6);
            cl.SetColumnWidth(3, 6);
            cl.SetColumnWidth(4, 7);
            cl.SetColumnWidth(5, 7);
            cl.SetColumnWidth(6, 7);
            cl.SetColumnWidth(7, 7);
            for (int i = 0; i < dsEUTConsole.Tables["dtMain"].Columns.Count + 20; i++)
                cl.SetColumnWidth(i + 8, 11); //Set the standard column width
            for (int i = 0; i < dsEUTConsole.Tables["dtMain"].Rows.Count + 20; i++)
                cl.SetRowHeight(i + 6, 11);
            #endregion

            #region Bypass all the data that user doesnt need
            // Works on a copy, so removing display-only and other-country columns does not change
            // the dtMain table that FlexCel fills.
            DataTable dt = dsEUTConsole.Tables["dtMain"].Copy();

            dt.Columns.Remove("TERMINATION_DATE");
            dt.Columns.Remove("LAST_PAYMENT_DATE");
            dt.Columns.Remove("HIRED_DATE");
            dt.Columns.Remove("COST_CENTRE");
            dt.Columns.Remove("COST_CENTRE_DESC");
            dt.Columns.Remove("COMPANY");
            dt.Columns.Remove("COMPANY_DESC");
            dt.Columns.Remove("CATEGORY");
            dt.Columns.Remove("CATEGORY_DESC");
            dt.Columns.Remove("DEPARTMENT");
            dt.Columns.Remove("DEPARTMENT_DESC");
            dt.Columns.Remove("GBGBY1DESC");

            // Each country branch removes the statutory columns of the other countries.
            // DataColumnCollection.Remove throws ArgumentException for a missing name, so these
            // lists must match the columns the stored procedure returns, and the same lists are
            // repeated for GRANDTOTAL below.
            if (EPayrollSession.Country.Trim().ToUpper().ToString() == "MALAYSIA")
            {
                dt.Columns.Remove("CPFEMPEE_1");
                dt.Columns.Remove("CPFEMPEE_2");
                dt.Columns.Remove("CPFEMPEE_VARIANCE");
                dt.Columns.Remove("CPFEMPER_1");
                dt.Columns.Remove("CPFEMPER_2");
                dt.Columns.Remove("CPFEMPER_VARIANCE");
                dt.Columns.Remove("FWL_2");
                dt.Columns.Remove("SDF_2");
                dt.Columns.Remove("JKK_2");
                dt.Columns.Remove("JKM_2");
                dt.Columns.Remove("JKNEE_1");
                dt.Columns.Remove("JKNEE_2");
                dt.Columns.Remove("JKNEE_VARIANCE");
                dt.Columns.Remove("JKNER_1");
                dt.Columns.Remove("JKNER_2");
                dt.Columns.Remove("JKNER_VARIANCE");
                dt.Columns.Remove("JPEE_1");
                dt.Columns.Remove("JPEE_2");
                dt.Columns.Remove("JPEE_VARIANCE");
                dt.Columns.Remove("JPER_1");
                dt.Columns.Remove("JPER_2");
                dt.Columns.Remove("JPER_VARIANCE");
            }
            else if (EPayrollSession.Country.Trim().ToUpper().ToString() == "INDONESIA")
            {
                dt.Columns.Remove("EPFEE_1");
                dt.Columns.Remove("EPFEE_2");
                dt.Columns.Remove("EPFEE_VARIANCE");
                dt.Columns.Remove("EPFER_1");
                dt.Columns.Remove("EPFER_2");
                dt.Columns.Remove("EPFER_VARIANCE");
                dt.Columns.Remove("EPFVOLEE_1");
                dt.Columns.Remove("EPFVOLEE_2");
                dt.Columns.Remove("EPFVOLEE_VARIANCE");
                dt.Columns.Remove("EPFVOLER_1");
                dt.Columns.Remove("EPFVOLER_2");
                dt.Columns.Remove("EPFVOLER_VARIANCE");
                dt.Columns.Remove("EISEE_1");
                dt.Columns.Remove("EISEE_2");
                dt.Columns.Remove("EISEE_VARIANCE");
                dt.Columns.Remove("EISER_1");
                dt.Columns.Remove("EISER_2");
                dt.Columns.Remove("EISER_VARIANCE");
                dt.Columns.Remove("SOCSOEE_1");
                dt.Columns.Remove("SOCSOEE_2");
                dt.Columns.Remove("SOCSOEE_VARIANCE");
                dt.Columns.Remove("SOCSOER_1");
                dt.Columns.Remove("SOCSOER_2");
                dt.Columns.Remove("SOCSOER_VARIANCE");
                dt.Columns.Remove("HRD_2");
            }
            else //Singapore
            {
                dt.Columns.Remove("EPFEE_1");
                dt.Columns.Remove("EPFEE_2");
                dt.Columns.Remove("EPFEE_VARIANCE");
                dt.Columns.Remove("EPFER_1");
                dt.Columns.Remove("EPFER_2");
                dt.Columns.Remove("EPFER_VARIANCE");
                dt.Columns.Remove("EPFVOLEE_1");
                dt.Columns.Remove("EPFVOLEE_2");
                dt.Columns.Remove("EPFVOLEE_VARIANCE");
                dt.Columns.Remove("EPFVOLER_1");
                dt.Columns.Remove("EPFVOLER_2");
                dt.Columns.Remove("EPFVOLER_VARIANCE");
                dt.Columns.Remove("EISEE_1");
                dt.Columns.Remove("EISEE_2");
                dt.Columns.Remove("EISEE_VARIANCE");
                dt.Columns.Remove("EISER_1");
                dt.Columns.Remove("EISER_2");
                dt.Columns.Remove("EISER_VARIANCE");
                dt.Columns.Remove("SOCSOEE_1");
                dt.Columns.Remove("SOCSOEE_2");
                dt.Columns.Remove("SOCSOEE_VARIANCE");
                dt.Columns.Remove("SOCSOER_1");
                dt.Columns.Remove("SOCSOER_2");
                dt.Columns.Remove("SOCSOER_VARIANCE");
                dt.Columns.Remove("HRD_2");

                dt.Columns.Remove("JKK_2");
                dt.Columns.Remove("JKM_2");
                dt.Columns.Remove("JKNEE_1");
                dt.Columns.Remove("JKNEE_2");
                dt.Columns.Remove("JKNEE_VARIANCE");
                dt.Columns.Remove("JKNER_1");
                dt.Columns.Remove("JKNER_2");
                dt.Columns.Remove("JKNER_VARIANCE");
                dt.Columns.Remove("JPEE_1");
                dt.Columns.Remove("JPEE_2");
                dt.Columns.Remove("JPEE_VARIANCE");
                dt.Columns.Remove("JPER_1");
                dt.Columns.Remove("JPER_2");
                dt.Columns.Remove("JPER_VARIANCE");
            }
            dt.AcceptChanges();

            // dt2 holds only the amount columns; they sit two sheet columns to the right of their
            // index, after employee number and name.
            DataTable dt2 = dt.Copy();
            dt2.Columns.Remove("EMP_NO");
            dt2.Columns.Remove("EMP_NAME");
            dt2.AcceptChanges();
            #endregion

            // Head count spans columns 2 to 4 and basic salary spans columns 5 to 7, each as a
            // three-column merged heading.
            cl[3, 2].PutValue("HEAD COUNT");
            cl[3, 2 + 3].PutValue("BASIC SALARY");

            #region Write Headings
            int iFix1;
            int iFix2;
            int iFix3;
            int iFixGrossPercent;

            #region First Headings
            // Columns 0 to 7 get the black heading style; iFix1 ends at 7, the column before the
            // first allowance group.
            iFix1 = 0;
            for (int j = 0; j <= 7; j++)
            {
                cl[3, j].Style.ForegroundColor = Color.Black;
                cl[3, j].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
                cl[3, j].Style.Font.Color = Color.White;
                cl[3, j].Style.Font.IsBold = true;
                cl[3, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                iFix1 = j;
            }
            // Merge HC and B.S columns
            cl.Merge(3, 2, 1, 3);
            cl.Merge(3, 2 + 3, 1, 3);
            #endregion

            #region Headings
            // Each allowance takes three columns from column 8 on: earlier month, selected month
            // and variance.
            for (int j = 0; j < dsEUTConsole.Tables["dtAllowance"].Rows.Count; j++)
            {
                cl[3, iFix1 + 1 + j * 3].PutValue("ALLOWANCES");
                cl[3, iFix1 + 1 + j * 3].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                cl.Merge(3, iFix1 + 1 + j * 3, 1, 3);
            }

            for (int j = 0; j < dsEUTConsole.Tables["dtAllowance"].Rows.Count * 3; j++)
            {
                cl[3, j + 8].Style.ForegroundColor = Color.Gray;
                cl[3, j + 8].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
                cl[3, j + 8].Style.Font.Color = Color.White;
                cl[3, j + 8].Style.Font.IsBold = true;
                iFix1 = j + 8;
            }

            // Positions follow from the allowance count n. The total allowance group starts at
            // column 8 + 3n, gross wages at 11 + 3n and deductions at 14 + 3n. For example, with
            // two allowances these are columns 14, 17 and 20, and with none they are 8, 11 and 14.
            iFix2 = iFix1;
            // Merge columns which labels "Allowance"
            cl[3, iFix2 + 1].PutValue("ALLOWANCES");
            cl[3, iFix2 + 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
            cl.Merge(3, iFix2 + 1, 1, 3);
            for (int j = 0; j <= 3; j++)
            {
                cl[3, j + iFix2].Style.ForegroundColor = Color.Gray;
                cl[3, j + iFix2].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
                cl[3, j + iFix2].Style.Font.Color = Color.White;
                cl[3, j + iFix2].Style.Font.IsBold = true;
                cl[3, j + iFix2].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                iFix1 = j + iFix1;
            }

            iFix2 = iFix1 - 2;
            iFix1 = iFix1 - 2;
            // Merge columns which labels "GROSS WAGES"
            if (dsEUTConsole.Tables["GRANDTOTAL"].Columns["GROSS_WAGE_VARIANCE"] != null)
            {
                // The gross heading is written only while GRANDTOTAL still has
                // GROSS_WAGE_VARIANCE, that is, when ProcessAll did not remove the gross columns.
                cl.Merge(3, iFix2, 1, 3);
                cl[3, iFix2].PutValue("GROSS WAGES");
                for (int j = 0; j < 3; j++)
                {
                    cl[3, j + iFix2].Style.ForegroundColor = Color.Black;
                    cl[3, j + iFix2].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
                    cl[3, j + iFix2].Style.Font.Color = Color.White;
                    cl[3, j + iFix2].Style.Font.IsBold = true;
                    cl[3, j + iFix2].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    iFix1 = j + iFix1;
                }
                iFix2 = iFix1;
            }

            cl.Columns[iFix2 + 1].Style.Number = 10;

            // Extra statutory three-column groups added after the pay-code deductions: 5 for
            // Malaysia, 4 for Indonesia and 2 for any other country.
            if (EPayrollSession.Country.Trim().ToUpper().ToString() == "MALAYSIA")
                iFix3 = 5;
            else if (EPayrollSession.Country.Trim().ToUpper().ToString() == "INDONESIA")
                iFix3 = 4;
            else
                iFix3 = 2;

            // iFix1 advances one column per deduction column, so it ends at the first column of
            // the nett wage group. With two allowances, three deductions and 2 extra groups,
            // deductions span columns 20 to 34 and nett wages start at 35.
            for (int j = 0; j < (dsEUTConsole.Tables["dtDeduction"].Rows.Count + iFix3) * 3; j++)
            {
                cl[3, j + iFix2].Style.ForegroundColor = Color.Gray;
                cl[3, j + iFix2].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
                cl[3, j + iFix2].Style.Font.Color = Color.White;
                cl[3, j + iFix2].Style.Font.IsBold = true;
                cl[3, j + iFix2].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                iFix1++;
            }

            for (int j = 0; j < (dsEUTConsole.Tables["dtDeduction"].Rows.Count + iFix3); j++)
            {

                cl[3, iFix2 + j * 3].PutValue("DEDUCTIONS");
                cl[3, iFix2 + j * 3].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                cl.Merge(3, iFix2 + j * 3, 1, 3);
            }
            #endregion

            iFix2 = iFix1;
            cl.Merge(3, iFix2, 1, 3);
            cl[3, iFix2].PutValue("NETT WAGES");
            for (int j = 0; j < 3; j++)
            {
                cl[3, j + iFix2].Style.ForegroundColor = Color.Black;
                cl[3, j + iFix2].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
                cl[3, j + iFix2].Style.Font.Color = Color.White;
                cl[3, j + iFix2].Style.Font.IsBold = true;
                cl[3, j + iFix2].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                iFix1 = j + iFix1;
            }

            iFix2 = iFix1;

            // The employer contribution heading spans 13 columns for Malaysia and Indonesia and 5
            // otherwise, starting right after the nett wage triple.
            if (EPayrollSession.Country.Trim().ToUpper().ToString() == "MALAYSIA")
            {
                cl.Merge(3, iFix2, 1, 6 + 7);
                cl[3, iFix2].PutValue("EMPLOYER EPF / EPFVOL / EIS / SOCSO / HRD");
            }
            else if (EPayrollSession.Country.Trim().ToUpper().ToString() == "INDONESIA")
            {
                cl.Merge(3, iFix2, 1, 6 + 7);
                cl[3, iFix2].PutValue("EMPLOYER FUNCTION / JHT /JKK/ JKM / JKN / JP / JST");
            }
            else //Singapore
            {
                cl.Merge(3, iFix2, 1, 5);
                cl[3, iFix2].PutValue("SDF / EMPLOYER CPF/ FWL");
            }


            for (int j = 0; j < 5; j++)
            {
                cl[3, j + iFix2].Style.ForegroundColor = Color.Gray;
                cl[3, j + iFix2].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
                cl[3, j + iFix2].Style.Font.Color = Color.White;
                cl[3, j + iFix2].Style.Font.IsBold = true;
                cl[3, j + iFix2].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                iFix1 = j + iFix1;
            }

            // Formats heading rows 4 and 5 and makes row 10 bold across iGaps + 20 columns; the
            // two name columns are centred and the amount columns right-aligned.
            for (int j = 0; j < (iGaps + 20); j++) //Fill in the headings
            {

                cl[5, j].Style.IsTextWrapped = true;
                cl[4, j].Style.Font.IsItalic = true;
                cl[4, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                if (j == 0 || j == 1)
                {
                    cl[5, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                }
                else
                {
                    cl[5, j].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                }
                cl[10, j].Style.Font.IsBold = true;
            }
            // Row 6 is the group band label and row 8 the sub-total label that FixPercentVariance
            // later searches for with the text SUB-TOTAL.
            cl[6, 0].PutValue("<#GB1TABLE.GBGBY1DESC>", true);
            cl[8, 0].PutValue("SUB-TOTAL");
            cl[8, 0].Style.Font.Name = "Arial Unicode MS";
            cl[8, 0].Style.Font.Size = 8;

            #region Change as per camera
            // Columns come in threes from sheet column 2. Loop step j writes the earlier month
            // over the first column of each triple and the selected month over the second; on the
            // third step it clears the cell two columns ahead, which the next step then fills. For
            // example, steps 1 and 2 label columns 2 and 3, and step 3 clears column 5 before step
            // 4 labels it.
            for (int j = 1; j <= dt.Columns.Count; j++)
            {
                if (j % 3 == 1)
                    cl[4, 2 + j - 1].PutValue(MONTH1_NAME);
                else if (j % 3 == 2)
                    cl[4, 2 + j - 1].PutValue(MONTH2_NAME);
                else
                    cl[4, 2 + j].PutValue("");

                cl[4, j].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle
                    = ((j >= 4) && (((j - 1) % 3) == 0) && j != dt.Columns.Count) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[5, j].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle
                    = ((j >= 4) && (((j - 1) % 3) == 0) && j != dt.Columns.Count) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[5, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle
                    = (j != dt.Columns.Count) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[4, j].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle
                    = (j == dt.Columns.Count) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[5, j].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle
                    = (j == dt.Columns.Count) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;

                // Detail row tag naming the dtMain2 band and the column; FlexCel replaces it with
                // each record's value when the band repeats.
                cl[7, j - 1].PutValue("<#dtMain2." + dt.Columns[j - 1].ToString() + ">", true);
                cl[7, j - 1].Style.Font.Name = "Arial Unicode MS";
                cl[7, j - 1].Style.Font.Size = 6;
                cl.Columns[j - 1].Style.Number = 10;

                string sPaycode;
                // Row 5 receives the label from GetPaycode, with underscores shown as spaces.
                sPaycode = GetPaycode(dt.Columns[j - 1].ToString(),
                    dsEUTConsole.Tables["dtAllowance"], dsEUTConsole.Tables["dtDeduction"]);

                cl[5, j - 1].Style.Number = 49;
                // For Indonesia the statutory columns keep their source names, so their labels are
                // swapped for the local scheme names here.
                if (EPayrollSession.Country.Trim().ToUpper().ToString() == "INDONESIA")
                {
                    if (sPaycode == "CPFEMPEE")
                    {
                        sPaycode = "JHTEE";
                    }
                    else if (sPaycode == "CPFEMPER")
                    {
                        sPaycode = "JHTER";
                    }
                    else if (sPaycode == "SDF")
                    {
                        sPaycode = "JST";
                    }
                    else if (sPaycode == "FWL")
                    {
                        sPaycode = "FUNCTION";
                    }
                }
                cl[5, j - 1].PutValue(sPaycode.Replace("_", " "));
            }
            // The last columns hold the gross percentage, so their month headings are blanked;
            // Indonesia blanks two more.
            cl[4, dt.Columns.Count - 2].PutValue("");
            cl[4, dt.Columns.Count - 3].PutValue("");
            if (EPayrollSession.Country.Trim().ToUpper().ToString() == "INDONESIA")
            {
                cl[4, dt.Columns.Count - 5].PutValue("");
                cl[4, dt.Columns.Count - 4].PutValue("");
            }
            // The GROSS % heading is first written at the last dt column; it is moved next to
            // gross wages further down.
            cl[3, dt.Columns.Count - 1].Style.ForegroundColor = Color.Black;
            cl[3, dt.Columns.Count - 1].Style.Pattern = Aspose.Cells.BackgroundType.Solid;
            cl[3, dt.Columns.Count - 1].Style.Font.Color = Color.White;
            cl[3, dt.Columns.Count - 1].PutValue("GROSS %");
            cl[3, dt.Columns.Count - 1].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
            cl[3, dt.Columns.Count - 1].Style.Font.IsBold = true;
            cl[3, dt.Columns.Count - 1].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Double;
            // Add in border outlines
            cl[4, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[4, 1].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[5, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[5, 0].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[5, 1].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[6, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[6, 1].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[7, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[7, 1].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[10, 0].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[10, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[10, 0].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Double;
            cl[10, 1].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cl[10, 1].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Double;

            // Add formula into all SUB-TOTAL and GRAND TOTAL rows
            for (int j = 0; j < dt2.Columns.Count; j++)
            {
                // Sub-total tag for each amount column, summed per group band. A left border
                // starts every triple and the last column gets a right border.
                int iSum = j + 2;
                cl[8, iSum].PutValue("<#Aggregate(sum;dtMain2." + dt2.Columns[j].ToString() + ")>", true);
                cl[8, iSum].Style.Font.Name = "Arial Unicode MS";
                cl[8, iSum].Style.Font.Size = 6;
                cl.Columns[iSum].Style.Number = 10; //Set all report colums to number
                cl[8, iSum].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Double;
                cl[8, iSum].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cl[8, iSum].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = ((j + 3) % 3 == 0) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[8, iSum].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = (j == dt2.Columns.Count - 1) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[7, iSum].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = ((j + 3) % 3 == 0) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[7, iSum].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = (j == dt2.Columns.Count - 1) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[6, iSum].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = ((j + 3) % 3 == 0) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[6, iSum].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = (j == dt2.Columns.Count - 1) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[10, iSum].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = ((j + 3) % 3 == 0) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[10, iSum].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = (j == dt2.Columns.Count - 1) ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cl[10, iSum].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Double;
                cl[10, iSum].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            }
            #endregion
            #endregion

            #region Merge some label cells
            // Blanks the month cells just past the last column so no stray heading text remains
            // beside the border.
            cl[4, dt.Columns.Count + 2].PutValue(""); //Blends in border
            cl[4, dt.Columns.Count + 1].PutValue("");
            cl[4, dt.Columns.Count].PutValue("");
            cl[4, dt.Columns.Count - 1].PutValue("");
            cl[4, dt.Columns.Count - 2].PutValue("");
            cl.Merge(8, 0, 1, 2);
            cl.Merge(10, 0, 1, 2);
            cl[10, 0].PutValue("GRAND TOTAL");
            #endregion
            // GRANDTOTAL is changed in the dataset itself, because its columns are written in
            // order from sheet column 2 and must line up with dt2, which lacks the same statutory
            // columns.
            DataTable dt3 = dsEUTConsole.Tables["GRANDTOTAL"];
            if (EPayrollSession.Country.Trim().ToUpper().ToString() == "MALAYSIA")
            {
                dt3.Columns.Remove("CPFEMPEE_1");
                dt3.Columns.Remove("CPFEMPEE_2");
                dt3.Columns.Remove("CPFEMPEE_VARIANCE");
                dt3.Columns.Remove("CPFEMPER_1");
                dt3.Columns.Remove("CPFEMPER_2");
                dt3.Columns.Remove("CPFEMPER_VARIANCE");
                dt3.Columns.Remove("FWL_2");
                dt3.Columns.Remove("SDF_2");
                dt3.Columns.Remove("JKK_2");
                dt3.Columns.Remove("JKM_2");
                dt3.Columns.Remove("JKNEE_1");
                dt3.Columns.Remove("JKNEE_2");
                dt3.Columns.Remove("JKNEE_VARIANCE");
                dt3.Columns.Remove("JKNER_1");
                dt3.Columns.Remove("JKNER_2");
                dt3.Columns.Remove("JKNER_VARIANCE");
                dt3.Columns.Remove("JPEE_1");
                dt3.Columns.Remove("JPEE_2");
                dt3.Columns.Remove("JPEE_VARIANCE");
                dt3.Columns.Remove("JPER_1");
                dt3.Columns.Remove("JPER_2");
                dt3.Columns.Remove("JPER_VARIANCE");
            }
            else if (EPayrollSession.Country.Trim().ToUpper().ToString() == "INDONESIA")
            {
                dt3.Columns.Remove("EPFEE_1");
                dt3.Columns.Remove("EPFEE_2");
                dt3.Columns.Remove("EPFEE_VARIANCE");
                dt3.Columns.Remove("EPFER_1");
                dt3.Columns.Remove("EPFER_2");
                dt3.Columns.Remove("EPFER_VARIANCE");
                dt3.Columns.Remove("EPFVOLEE_1");
                dt3.Columns.Remove("EPFVOLEE_2");
                dt3.Columns.Remove("EPFVOLEE_VARIANCE");
                dt3.Columns.Remove("EPFVOLER_1");
                dt3.Columns.Remove("EPFVOLER_2");
                dt3.Columns.Remove("EPFVOLER_VARIANCE");
                dt3.Columns.Remove("EISEE_1");
                dt3.Columns.Remove("EISEE_2");
                dt3.Columns.Remove("EISEE_VARIANCE");
                dt3.Columns.Remove("EISER_1");
                dt3.Columns.Remove("EISER_2");
                dt3.Columns.Remove("EISER_VARIANCE");
                dt3.Columns.Remove("SOCSOEE_1");
                dt3.Columns.Remove("SOCSOEE_2");
                dt3.Columns.Remove("SOCSOEE_VARIANCE");
                dt3.Columns.Remove("SOCSOER_1");
                dt3.Columns.Remove("SOCSOER_2");
                dt3.Columns.Remove("SOCSOER_VARIANCE");
                dt3.Columns.Remove("HRD_2");
            }
            else //Singapore
            {
                dt3.Columns.Remove("EPFEE_1");
                dt3.Columns.Remove("EPFEE_2");
                dt3.Columns.Remove("EPFEE_VARIANCE");
                dt3.Columns.Remove("EPFER_1");
                dt3.Columns.Remove("EPFER_2");
                dt3.Columns.Remove("EPFER_VARIANCE");
                dt3.Columns.Remove("EPFVOLEE_1");
                dt3.Columns.Remove("EPFVOLEE_2");
                dt3.Columns.Remove("EPFVOLEE_VARIANCE");
                dt3.Columns.Remove("EPFVOLER_1");
                dt3.Columns.Remove("EPFVOLER_2");
                dt3.Columns.Remove("EPFVOLER_VARIANCE");
                dt3.Columns.Remove("EISEE_1");
                dt3.Columns.Remove("EISEE_2");
                dt3.Columns.Remove("EISEE_VARIANCE");
                dt3.Columns.Remove("EISER_1");
                dt3.Columns.Remove("EISER_2");
                dt3.Columns.Remove("EISER_VARIANCE");
                dt3.Columns.Remove("SOCSOEE_1");
                dt3.Columns.Remove("SOCSOEE_2");
                dt3.Columns.Remove("SOCSOEE_VARIANCE");
                dt3.Columns.Remove("SOCSOER_1");
                dt3.Columns.Remove("SOCSOER_2");
                dt3.Columns.Remove("SOCSOER_VARIANCE");
                dt3.Columns.Remove("HRD_2");

                dt3.Columns.Remove("JKK_2");
                dt3.Columns.Remove("JKM_2");
                dt3.Columns.Remove("JKNEE_1");
                dt3.Columns.Remove("JKNEE_2");
                dt3.Columns.Remove("JKNEE_VARIANCE");
                dt3.Columns.Remove("JKNER_1");
                dt3.Columns.Remove("JKNER_2");
                dt3.Columns.Remove("JKNER_VARIANCE");
                dt3.Columns.Remove("JPEE_1");
                dt3.Columns.Remove("JPEE_2");
                dt3.Columns.Remove("JPEE_VARIANCE");
                dt3.Columns.Remove("JPER_1");
                dt3.Columns.Remove("JPER_2");
                dt3.Columns.Remove("JPER_VARIANCE");
            }
            // GetGrandTotals already left out the employee, date and grouping columns, so after
            // the country removals GRANDTOTAL's column order matches dt2's.
            for (int j = 0; j < dt3.Columns.Count; j++)
            {
                cl[10, 2 + j].PutValue("<#GRANDTOTAL." + dt3.Columns[j].ToString().Trim() + ">", true);
                cl[10, 2 + j].Style.Font.Name = "Arial Unicode MS";
                cl[10, 2 + j].Style.Font.Size = 6;
                cl.Columns[2 + j].Style.Number = 10; //Set all report columns to "number"
                cl[10, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Double;
            }

            #region Move the GROSS % column next to gross wages
            // Finds the gross wage heading in row 3 and sets iColGrossWage2 to the column just
            // after its three-column group, then finds the GROSS % heading.
            iFixGrossPercent = -1;
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                if (cl[5, j].Value != null && cl[3, j].Value != null && (cl[5, j].Value.ToString().Trim() == "GROSS_WAGE" || cl[3, j].Value.ToString().Trim() == "GROSS WAGES"))
                    iColGrossWage2 = j + 3;
                if (cl[3, j].Value != null && cl[3, j].Value.ToString().Trim() == "GROSS %")
                    iFixGrossPercent = j;
            }

            // InsertColumn shifts GROSS % one column right, hence the +1. For example, with gross
            // wages at 17 to 19 and GROSS % at 60, a column is inserted at 20, GROSS % moves to
            // 61, is copied to 20, and 61 is deleted.
            if (!GROSS_REMOVED && iColGrossWage2 != -1)
            {
                cl.InsertColumn(iColGrossWage2);
                cl.CopyColumn(cl, iFixGrossPercent + 1, iColGrossWage2);
                cl.DeleteColumn(iFixGrossPercent + 1);
                cl[7, iColGrossWage2].Style.Number = 10;
                cl[8, iColGrossWage2].Style.Number = 10;
                cl[10, iColGrossWage2].Style.Number = 10;
            }
            #endregion

            #region Create Ranges
            // FlexCel treats a range named __X__ as a band repeated once per record of data source
            // X. The widest range, from the last pass, spans iGaps + 20 columns.
            for (int j = 1; j <= iGaps + 20; j++)
            {
                rg = sheet.Cells.CreateRange(10, 0, 1, j);
                rg.Name = "__GRANDTOTAL" + "__";
            }

            // The group band covers rows 6 to 9, so each group repeats its label row, its detail
            // band and its sub-total row; the group label text is set in blue.
            for (int j = 1; j <= iGaps + 20; j++)
            {
                rg = sheet.Cells.CreateRange(6, 0, 4, j);
                rg.Name = "__GB1TABLE" + "__";

                cl[6, j - 1].Style.Font.Color = Color.Blue;
            }

            // The detail band is the single row 7; its name adds "2" to the dtMain table name,
            // matching the dtMain2 tags written above.
            for (int j = 1; j <= iGaps + 20; j++)
            {
                rg = sheet.Cells.CreateRange(7, 0, 1, j);
                rg.Name = "__" + dsEUTConsole.Tables["dtMain"].TableName.ToString() + "2" + "__";
            }
            #endregion

            myRow = WB.Worksheets[0].Cells.Rows[8];
            myRow.Style.Font.Size = 6;
            myRow.Style.Font.Name = "Arial Unicode MS";

            // Saves over the working template, which CreateReport then hands to FlexCel as the
            // template.
            WB.Save(sFilePath);
        }

        /// <summary>
        /// Builds a filter text from the session's query; the Q wage-hiding mode appends WQuery,
        /// and a company code other than ALL adds a company condition.
        /// </summary>
        private string GetFilterQuery()
        {
            string filter = String.Empty;

            if (typeof(EPayrollSession) != null)
            {
                filter = " " + EPayrollSession.XQuery;

                if (EPayrollSession.sIsWageHIde != null && EPayrollSession.sIsWageHIde.ToUpper().Trim() == "Q")
                    filter += EPayrollSession.WQuery;

                if (!string.IsNullOrEmpty(EPayrollSession.sCompanyCode) && EPayrollSession.sCompanyCode.Trim().ToUpper() != "ALL")
                    filter = filter + " AND EMPLOYEE.COMPANYCODE='" + EPayrollSession.sCompanyCode + "' ";                
            }

            return filter;
        }

        /// <summary>
        /// Fetches one month's variance rows through the page's connection; the month fetched
        /// depends on PERIOD_SELECTED at the moment of the call.
        /// </summary>
        private DataTable LoadData(DateTime dtHCDate1, DateTime dtHCDate2, DateTime dtHCDate3, DateTime dtHCDate4)
        {
            OpenDB();
            
            openSalaryVariance(ref DbConn, false, "SalaryVariance", dtHCDate1, dtHCDate2, dtHCDate3, dtHCDate4);
            
            CloseDB();
            return DbConn.dbDataSet.Tables["SalaryVariance"];
        }

        private bool openSalaryVariance(ref DbConnect DbConn, bool bWithTrans, string sTableName, DateTime dtHCDate1, DateTime dtHCDate2, DateTime dtHCDate3, DateTime dtHCDate4)
        {
            // Removes any table of the same name first, so the second call in ExecuteEngine gets a
            // fresh table instead of colliding with the first month's result.
            if (DbConn.dbDataSet.Tables[sTableName] != null)
            {
                DbConn.dbDataSet.Tables.Remove(sTableName);
            }

            Dictionary<string, object> pDic = new Dictionary<string, object>();
            pDic.Add("@FROM_PERIOD", FROM_PERIOD);
            pDic.Add("@TO_PERIOD", TO_PERIOD);
            // Head-count dates, grouping, encryption flag, wage hiding and the session query all
            // go to the stored procedure as parameters.
            pDic.Add("@PERIOD_SELECTED", PERIOD_SELECTED);
            pDic.Add("@DATE1", dtHCDate1.ToString("yyyy-MM-dd"));
            pDic.Add("@DATE2", dtHCDate2.ToString("yyyy-MM-dd"));
            pDic.Add("@DATE3", dtHCDate3.ToString("yyyy-MM-dd"));
            pDic.Add("@DATE4", dtHCDate4.ToString("yyyy-MM-dd"));
            pDic.Add("@GROUP_CODE", GROUP_CODE);
            pDic.Add("@Encrypt", EPayrollSession.IsEncrypt);

            // Wage hiding: Y limits the rows to employees with an empty EMP_NO, and Q excludes
            // employees that match the session's WQuery condition.
            if (EPayrollSession.sIsWageHIde == "Y")
                pDic.Add("@HideWage", " AND EMPLOYEE.EMP_NO=''\r\n");
            else if (EPayrollSession.sIsWageHIde == "Q")
                pDic.Add("@HideWage", " AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + EPayrollSession.WQuery + ") \r\n");
            else
                pDic.Add("@HideWage", "");

            pDic.Add("@XQuery", EPayrollSession.XQuery);
            pDic.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT" },
                { "EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE" },
                { "EMPLOYEE.CATEGORY_CODE", "EMPSERV.CATEGORY" }
            }));
            // Source currency sends T only in multi-currency mode when local amounts are not
            // forced, and F otherwise; choosing Local always sends L.
            if (ddlCurrency.SelectedValue == "Source")
                pDic.Add("@MultiCurrency", (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && EPayrollSession.sMultiCurrencyFollowLocalAmt != "1" ) ? "T" : "F");
            else
                pDic.Add("@MultiCurrency", "L");

            DbConn.Timeout = 0;
            // A false result becomes an exception carrying the connection's error text and the
            // procedure name.
            bool isSuccess = DbConn.ExecuteStoredProcedure("SP_GET_SALARYVARIANCE", sTableName, pDic);

            if (!isSuccess)
                throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, "SP_GET_SALARYVARIANCE"));

            // A missing result table is reported as "No data generated.", which StartGenerate
            // shows as an error prompt.
            if (DbConn.dbDataSet.Tables[sTableName] == null)
            {
                throw new Exception("No data generated.");
            }

            return isSuccess;
        }

        // Customized report
        private void ExecuteCustomize(int iExportType)
        {
            // Variables
            String sReportCustomize = "SalaryVarianceBRATATIA";

            // Filename		
            string XLS_FILE_NAME = GetGenerateFilename(iExportType);
            // Customized report path: it computes the same two periods and month names, loads one
            // multi-table result and the category mapping, builds the heading layout and
            // per-category sheets on a fresh template copy, fills it with FlexCel and streams the
            // workbook. Errors and empty data are shown as payroll message boxes instead of being
            // thrown.
            DataTable dtCategoryCode = new DataTable();
            try
            {
                USE_PERIOD = (!(String.IsNullOrEmpty(ddlPeriod.SelectedValue))) ? ddlPeriod.SelectedValue : USE_PERIOD;
                int nMonth = System.Convert.ToInt32(USE_PERIOD.Substring(4, 2));
                int nYear = System.Convert.ToInt32(USE_PERIOD.Substring(0, 4));
                DateTime dtPeriod = Lib.ResetDateTime(nMonth.ToString(), "01", nYear.ToString());
                DateTime dtPeriodBack = dtPeriod.AddMonths(-1); //subtract a month to last month

                TO_PERIOD = USE_PERIOD;
                FROM_PERIOD = dtPeriodBack.Year.ToString() + dtPeriodBack.Month.ToString().PadLeft(2, '0'); // last month
                // The month names come from the period dates directly, since the head-count dates
                // of the standard path are not computed here.
                MONTH1_NAME = dtPeriodBack.ToString("MMM");
                MONTH2_NAME = dtPeriod.ToString("MMM");

                // The result tables are named after sReportCustomize; WriteExcelCustomize reads
                // the main rows from that name and the allowance and deduction code lists from the
                // same name with "1" and "2" appended.
                dsEUTConsole = getSalaryVarianceCustomize(sReportCustomize);

                // The same six-column error shape check as the standard path, applied to the first
                // result table.
                if (dsEUTConsole.Tables[0].Columns.Count == 6)
                {
                    string sErrorMessage = dsEUTConsole.Tables[0].Rows[0]["ErrorMessage"].ToString();
                    string sErrorLine = dsEUTConsole.Tables[0].Rows[0]["ErrorLine"].ToString();
                    string sErrorProcedure = dsEUTConsole.Tables[0].Rows[0]["ErrorProcedure"].ToString();
                    throw new System.Exception("Error Message: " + sErrorMessage + "\\nError Line: " + sErrorLine + "\\nError Procedure: " + sErrorProcedure);
                }

                dtCategoryCode = getCodebyCategory();

                // Both the mapping and the main result must have rows; WriteExcelCustomize calls
                // CopyToDataTable on the mapping, which throws on an empty sequence.
                if (dtCategoryCode.Rows.Count > 0 && dsEUTConsole.Tables[0].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(XLS_FILE_NAME))
                    {
                        string @sTemplateFilePath = MapPath(XLS_FILE_NAME);
                        FlexCel.XlsAdapter.XlsFile xls = new XlsFile(true);

                        using (FlexCelReport SheetReport = new FlexCelReport())
                        {
                            // Copies the original template over the fixed template path, writes
                            // headings and tags into it, and only then opens it into xls, so the
                            // opened file is the prepared one.
                            WriteExcelCustomize(@sTemplateFilePath, sReportCustomize, dtCategoryCode);
                            xls.Open(@sTemplateFilePath);
                            SheetReport.AddTable(dsEUTConsole);

                            SheetReport.SetValue("CompanyName", GetCompanyName());
                            SheetReport.SetValue("ReportDetails", GetReportDetails());
                            SheetReport.SetValue("PeriodCycle", GetPeriodCycle());
                            SheetReport.SetValue("UserId", EPayrollSession.sUserId);
                            SheetReport.SetValue("QuerySelection", (!string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim())) ? Session["QuerySelection"].ToString().Trim() : "ALL");

                            SheetReport.SetValue("FromMonth", MONTH1_NAME);
                            SheetReport.SetValue("ToMonth", MONTH2_NAME);


                            // Fills the opened workbook in memory; the template on disk stays
                            // tagged and is copied over again on the next run.
                            SheetReport.Run(xls);

                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                            {   
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1.0"));
                                xls.Save(ms);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=SalaryVariance.xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                // Flush, SuppressContent and CompleteRequest end the response
                                // without aborting the thread, so later page output is not
                                // appended to the workbook bytes.
                                HttpContext.Current.Response.Flush();
                                HttpContext.Current.Response.SuppressContent = true;
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                            }
                        }
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, ("Invalid file path for template!"), false, null);
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, ("No data generated."), false, null);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
            }
        }

        // Customized report
        private void WriteExcelCustomize(string sFullPathName, string sTableName, DataTable dtCategoryCode)
        {
            // Copies the original customized template over sFullPathName, then writes three-column
            // heading groups from column 16 of row 3: one per allowance, a fixed total allowance,
            // gross wages and GROSS % block, one per deduction, and four fixed groups. It then
            // adds a table and a sheet for each category mapping and writes each sheet's band tags
            // and totals. Any error is re-thrown with its message only.
            try
            {
                #region Copy Template
                string sTemplateOriginalFilePath = MapPath("../upload/reportflex/SalaryVarianceReport_BRATATIA_Original.xls");
                string sTemplateFilePath = sFullPathName;
                string @originalFile = sTemplateOriginalFilePath;
                string @originalFile2 = sTemplateFilePath;

                string sDestinationFile = @originalFile;
                string sGeneratedFile = @originalFile2;

                File.Copy(sDestinationFile, sGeneratedFile, true);
                #endregion

                // Distinct MAPCODE values in first-seen order; the SQL orders by MAPCODE, so the
                // sheets follow that order.
                DataTable dtCategoryCodeFilter = dtCategoryCode.AsEnumerable().GroupBy(r => r.Field<string>("MAPCODE")).Select(g => g.First()).CopyToDataTable();
                Aspose.Cells.Workbook WB = new Aspose.Cells.Workbook();
                WB.Open(sFullPathName);
                Aspose.Cells.Worksheet sheet = WB.Worksheets[0];
                Aspose.Cells.Cells cellTemp = sheet.Cells;
                Aspose.Cells.Range rg;
                
                // Row 3 holds the group headings, row 4 the month names, row 5 the labels and row
                // 6 the descriptions; columns before 16 belong to the template.
                int iRowHeading = 3;
                int iColIndex = 16;

                // Styles are taken from template cells before writing, so every new heading copies
                // the template's look.
                Aspose.Cells.Style s = cellTemp[iRowHeading, 0].GetStyle();
                Aspose.Cells.Style s3 = cellTemp[iRowHeading + 2, 11].GetStyle();
                Aspose.Cells.Style s4 = cellTemp[iRowHeading + 3, 11].GetStyle();

                DataTable dt2;
                Aspose.Cells.Worksheet sheetTemp;
                string sCodeCol;
                string sCategory;
                
                // Each allowance uses three columns, so with two allowances they fill columns 16
                // to 21 and the fixed block starts at column 22.
                if (dsEUTConsole.Tables[sTableName + "1"].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in dsEUTConsole.Tables[sTableName + "1"].Rows)
                    {
                        cellTemp.Merge(iRowHeading, iColIndex, 1, 3);
                        cellTemp[iRowHeading, iColIndex].SetStyle(s);
                        // SORTING value A marks a recurring allowance, which gets its own heading
                        // text.
                        if (dr["SORTING"].ToString() == "A")
                            cellTemp[iRowHeading, iColIndex].PutValue("RECURRING ALLOWANCES");
                        else
                            cellTemp[iRowHeading, iColIndex].PutValue("ALLOWANCES");


                        cellTemp[iRowHeading + 1, iColIndex].PutValue(MONTH1_NAME);
                        cellTemp[iRowHeading + 1, iColIndex + 1].PutValue(MONTH2_NAME);
                        cellTemp[iRowHeading + 1, iColIndex].SetStyle(s3);
                        cellTemp[iRowHeading + 1, iColIndex + 1].SetStyle(s3);
                        cellTemp[iRowHeading + 1, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        // The label uses DESC2 when present and falls back to PCODE; the merged
                        // description row below shows DESC.
                        if (!string.IsNullOrEmpty(dr["DESC2"].ToString()))
                        {
                            cellTemp[iRowHeading + 2, iColIndex].PutValue(dr["DESC2"].ToString());
                            cellTemp[iRowHeading + 2, iColIndex + 1].PutValue(dr["DESC2"].ToString());
                        }
                        else
                        {
                            cellTemp[iRowHeading + 2, iColIndex].PutValue(dr["PCODE"].ToString());
                            cellTemp[iRowHeading + 2, iColIndex + 1].PutValue(dr["PCODE"].ToString());
                        }

                        cellTemp[iRowHeading + 2, iColIndex + 2].PutValue("Variance");

                        cellTemp[iRowHeading + 2, iColIndex].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 1].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 2].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        cellTemp.Merge(iRowHeading + 3, iColIndex, 1, 3);
                        cellTemp[iRowHeading + 3, iColIndex].PutValue(dr["DESC"].ToString());
                        cellTemp[iRowHeading + 3, iColIndex].SetStyle(s4);

                        cellTemp[iRowHeading + 3, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 4, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 5, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 6, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 7, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        iColIndex = iColIndex + 3;
                    }
                }

                {
                    // The fixed block is seven columns wide: total allowance, gross wages and a
                    // single GROSS % column, so iColIndex moves on by 7.
                    cellTemp.Merge(iRowHeading, iColIndex, 1, 3);
                    cellTemp[iRowHeading, iColIndex].SetStyle(s);
                    cellTemp[iRowHeading, iColIndex].PutValue("ALLOWANCES");

                    cellTemp.Merge(iRowHeading, iColIndex + 3, 1, 3);
                    cellTemp[iRowHeading, iColIndex + 3].SetStyle(s);
                    cellTemp[iRowHeading, iColIndex + 3].PutValue("GROSS WAGES");

                    cellTemp[iRowHeading, iColIndex + 6].SetStyle(s);
                    cellTemp[iRowHeading, iColIndex + 6].PutValue("GROSS %"); 

                    cellTemp[iRowHeading + 1, iColIndex].PutValue(MONTH1_NAME);
                    cellTemp[iRowHeading + 1, iColIndex + 1].PutValue(MONTH2_NAME);
                    cellTemp[iRowHeading + 1, iColIndex].SetStyle(s3);
                    cellTemp[iRowHeading + 1, iColIndex + 1].SetStyle(s3);
                    cellTemp[iRowHeading + 1, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;


                    cellTemp[iRowHeading + 1, iColIndex + 3].PutValue(MONTH1_NAME);
                    cellTemp[iRowHeading + 1, iColIndex + 4].PutValue(MONTH2_NAME);
                    cellTemp[iRowHeading + 1, iColIndex + 3].SetStyle(s3);
                    cellTemp[iRowHeading + 1, iColIndex + 4].SetStyle(s3);
                    
                    cellTemp[iRowHeading + 1, iColIndex + 6].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                    cellTemp[iRowHeading + 2, iColIndex].PutValue("Total Allowance");
                    cellTemp[iRowHeading + 2, iColIndex + 1].PutValue("Total Allowance");
                    cellTemp[iRowHeading + 2, iColIndex + 2].PutValue("Variance");
                    cellTemp[iRowHeading + 2, iColIndex].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 1].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 2].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 2, iColIndex + 3].PutValue("Gross Wage");
                    cellTemp[iRowHeading + 2, iColIndex + 4].PutValue("Gross Wage");
                    cellTemp[iRowHeading + 2, iColIndex + 5].PutValue("Variance");
                    cellTemp[iRowHeading + 2, iColIndex + 6].PutValue("% Variance");

                    cellTemp[iRowHeading + 2, iColIndex + 3].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 4].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 5].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 6].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 6].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    
                    cellTemp.Merge(iRowHeading + 3, iColIndex, 1, 3);
                    cellTemp[iRowHeading + 3, iColIndex].PutValue("");
                    cellTemp[iRowHeading + 3, iColIndex].SetStyle(s4);

                    cellTemp[iRowHeading + 3, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 4, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 5, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 6, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 7, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;


                    cellTemp.Merge(iRowHeading + 3, iColIndex + 3, 1, 3);
                    cellTemp[iRowHeading + 3, iColIndex + 3].PutValue("");
                    cellTemp[iRowHeading + 3, iColIndex + 3].SetStyle(s4);

                    
                    cellTemp[iRowHeading + 3, iColIndex + 6].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 4, iColIndex + 6].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 5, iColIndex + 6].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 6, iColIndex + 6].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 7, iColIndex + 6].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    
                    iColIndex = iColIndex + 7;
                }

                #region Deductions
                // Each deduction takes three columns after the fixed allowance block, and SORTING
                // value A again marks the recurring heading.
                if (dsEUTConsole.Tables[sTableName + "2"].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in dsEUTConsole.Tables[sTableName + "2"].Rows)
                    {
                        cellTemp.Merge(iRowHeading, iColIndex, 1, 3);
                        cellTemp[iRowHeading, iColIndex].SetStyle(s);
                        if (dr["SORTING"].ToString() == "A")
                            cellTemp[iRowHeading, iColIndex].PutValue("RECURRING DEDUCTIONS");
                        else
                            cellTemp[iRowHeading, iColIndex].PutValue("DEDUCTIONS");

                        cellTemp[iRowHeading + 1, iColIndex].PutValue(MONTH1_NAME);
                        cellTemp[iRowHeading + 1, iColIndex + 1].PutValue(MONTH2_NAME);
                        cellTemp[iRowHeading + 1, iColIndex].SetStyle(s3);
                        cellTemp[iRowHeading + 1, iColIndex + 1].SetStyle(s3);
                        cellTemp[iRowHeading + 1, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        cellTemp[iRowHeading + 2, iColIndex].PutValue(dr["PCODE"].ToString());
                        cellTemp[iRowHeading + 2, iColIndex + 1].PutValue(dr["PCODE"].ToString());
                        cellTemp[iRowHeading + 2, iColIndex + 2].PutValue("Variance");

                        cellTemp[iRowHeading + 2, iColIndex].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 1].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 2].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;


                        cellTemp.Merge(iRowHeading + 3, iColIndex, 1, 3);
                        cellTemp[iRowHeading + 3, iColIndex].PutValue(dr["DESC"].ToString());
                        cellTemp[iRowHeading + 3, iColIndex].SetStyle(s4);

                        cellTemp[iRowHeading + 3, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 4, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 5, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 6, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 7, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        iColIndex = iColIndex + 3;
                    }
                }

                // The four fixed groups are employee contribution, total deduction, nett wage and
                // employer contribution. The last one is re-merged six columns wide for its three
                // extra columns. Since it is the last group, advancing by only 3 leaves nothing
                // behind it to overlap.
                for (int i = 0; i < 4; i++) // 4 times to plot deductions, net wage and total employer cpf.
                {
                    cellTemp.Merge(iRowHeading, iColIndex, 1, 3);
                    cellTemp[iRowHeading, iColIndex].SetStyle(s);

                    if (i == 0 || i == 1)
                        cellTemp[iRowHeading, iColIndex].PutValue("DEDUCTIONS");
                    else if (i == 2)
                        cellTemp[iRowHeading, iColIndex].PutValue("NETT WAGES");
                    else if (i == 3)
                    {
                        cellTemp.UnMerge(iRowHeading, iColIndex, 1, 3);
                        cellTemp.Merge(iRowHeading, iColIndex, 1, 6);
                        cellTemp[iRowHeading, iColIndex].PutValue("EMPLOYER CPF/SDF/FWL/MSO");
                    }

                    cellTemp[iRowHeading + 1, iColIndex].PutValue(MONTH1_NAME);
                    cellTemp[iRowHeading + 1, iColIndex + 1].PutValue(MONTH2_NAME);
                    cellTemp[iRowHeading + 1, iColIndex].SetStyle(s3);
                    cellTemp[iRowHeading + 1, iColIndex + 1].SetStyle(s3);
                    cellTemp[iRowHeading + 1, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                    if (i == 3) // Another 3 columns cuz the total cpf is separated into sdf, fwl and mso
                    {
                        cellTemp[iRowHeading + 1, iColIndex + 3].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 1, iColIndex + 4].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 1, iColIndex + 5].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    }

                    if (i == 0)
                    {
                        cellTemp[iRowHeading + 2, iColIndex].PutValue("CPFEMPEE");
                        cellTemp[iRowHeading + 2, iColIndex + 1].PutValue("CPFEMPEE");
                        cellTemp[iRowHeading + 2, iColIndex + 2].PutValue("Variance");
                    }

                    if (i == 1)
                    {
                        cellTemp[iRowHeading + 2, iColIndex].PutValue("Total Deduction");
                        cellTemp[iRowHeading + 2, iColIndex + 1].PutValue("Total Deduction");
                        cellTemp[iRowHeading + 2, iColIndex + 2].PutValue("Variance");
                    }

                    if (i == 2)
                    {
                        cellTemp[iRowHeading + 2, iColIndex].PutValue("NETT WAGE");
                        cellTemp[iRowHeading + 2, iColIndex + 1].PutValue("NETT WAGE");
                        cellTemp[iRowHeading + 2, iColIndex + 2].PutValue("Variance");
                    }


                    if (i == 3)
                    {
                        cellTemp[iRowHeading + 2, iColIndex].PutValue("CPFEMPER");
                        cellTemp[iRowHeading + 2, iColIndex + 1].PutValue("CPFEMPER");
                        cellTemp[iRowHeading + 2, iColIndex + 2].PutValue("Variance");

                        cellTemp[iRowHeading + 2, iColIndex + 3].PutValue("SDF");
                        cellTemp[iRowHeading + 2, iColIndex + 4].PutValue("FWL");
                        cellTemp[iRowHeading + 2, iColIndex + 5].PutValue("MSO");

                        cellTemp[iRowHeading + 2, iColIndex + 3].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 4].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 5].SetStyle(s3);
                        cellTemp[iRowHeading + 2, iColIndex + 3].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 2, iColIndex + 4].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 2, iColIndex + 5].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                    }

                    cellTemp[iRowHeading + 2, iColIndex].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 1].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 2].SetStyle(s3);
                    cellTemp[iRowHeading + 2, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                    cellTemp.Merge(iRowHeading + 3, iColIndex, 1, 3);
                    cellTemp[iRowHeading + 3, iColIndex].PutValue("");
                    cellTemp[iRowHeading + 3, iColIndex].SetStyle(s4);

                    cellTemp[iRowHeading + 3, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 4, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 5, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 6, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    cellTemp[iRowHeading + 7, iColIndex + 2].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                    if (i == 3)
                    {

                        cellTemp[iRowHeading + 3, iColIndex + 3].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 4, iColIndex + 3].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 5, iColIndex + 3].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 6, iColIndex + 3].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 7, iColIndex + 3].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        
                        cellTemp[iRowHeading + 3, iColIndex + 4].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 4, iColIndex + 4].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 5, iColIndex + 4].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 6, iColIndex + 4].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 7, iColIndex + 4].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        cellTemp[iRowHeading + 3, iColIndex + 5].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 4, iColIndex + 5].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 5, iColIndex + 5].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 6, iColIndex + 5].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cellTemp[iRowHeading + 7, iColIndex + 5].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    }



                    iColIndex = iColIndex + 3;
                }
                #endregion

                #region Adding in new sheets for each paycode group
                sCodeCol = string.Empty;
                sCategory = string.Empty;
                
                // Headings are already in sheet 0 when this loop runs, so each copied sheet starts
                // with the full heading layout. The first mapping renames sheet 0 and later ones
                // add a copy named after their MAPCODE.
                for (int i = 0; i < dtCategoryCodeFilter.Rows.Count; i++)
                {
                    dt2 = new DataTable();
                    sCodeCol = "dt" + dtCategoryCodeFilter.Rows[i]["MAPCODE"].ToString().Trim().Replace(" ", "_");
                    sCategory = dtCategoryCodeFilter.Rows[i]["MAPCODE"].ToString().Trim();

                    // Filter for specific category in dataset into table for writing.
                    List<string> listAllowance = (from o in dtCategoryCode.AsEnumerable()
                                                  where o.Field<string>("MAPCODE") == dtCategoryCodeFilter.Rows[i]["MAPCODE"].ToString()
                                                  select o.Field<string>("CODE").Trim()).ToList();

                    // Rows whose CATEGORY is one of the mapping's codes form that sheet's table,
                    // named "dt" plus the MAPCODE with spaces turned to underscores.
                    EnumerableRowCollection<DataRow> query = from o in dsEUTConsole.Tables[sTableName].AsEnumerable()
                                                             where listAllowance.Contains(o.Field<string>("CATEGORY").Trim())
                                                             select o;

                    // CopyToDataTable throws on an empty sequence; without matches the sheet's
                    // table stays empty with no columns, and no tags are written for it later.
                    if (query.Any())
                        dt2 = (DataTable)query.CopyToDataTable();

                    // Has to add in first to avoid exception
                    if (dsEUTConsole.Tables[sCodeCol] != null)
                        dsEUTConsole.Tables.Remove(sCodeCol);
                    dt2.TableName = sCodeCol;
                    dsEUTConsole.Tables.Add(dt2);

                    // Sheets are found again later by MAPCODE, so two MAPCODE values that map to
                    // the same sheet name would clash.
                    if (i != 0)
                    {
                        sheetTemp = WB.Worksheets.Add(sCategory);
                        sheetTemp.Copy(sheet);
                    }
                    else
                    {
                        sheetTemp = WB.Worksheets[0];
                        sheetTemp.Name = sCategory;
                    }
                }
                #endregion

                #region Insert inner tables labels into sheets
                Aspose.Cells.Style s1 = cellTemp[0, 1].GetStyle();
                Aspose.Cells.Style s2 = cellTemp[0, 2].GetStyle();

                // Second pass: each sheet gets a row-8 band named after its own table, so every
                // category sheet fills from its own rows.
                for (int i = 0; i < dtCategoryCodeFilter.Rows.Count; i++)
                {
                    sCodeCol = "dt" + dtCategoryCodeFilter.Rows[i]["MAPCODE"].ToString().Trim().Replace(" ", "_");
                    sCategory = dtCategoryCodeFilter.Rows[i]["MAPCODE"].ToString().Trim();

                    dt2 = new DataTable();
                    dt2 = dsEUTConsole.Tables[sCodeCol].Copy();

                    sheetTemp = WB.Worksheets[sCategory];
                    cellTemp = sheetTemp.Cells;

                    // FlexCel repeats the 255-column range on row 8 once per record of the named
                    // table.
                    rg = sheetTemp.Cells.CreateRange(8, 0, 1, 255);
                    rg.Name = "__" + sCodeCol + "__";

                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        cellTemp[8, j].PutValue("<#" + sCodeCol + "." + dt2.Columns[j].ColumnName + ";" + ">");

                        // Columns past index 6, except 13, 14 and 15, are summed in row 10; from
                        // index 10 on, the number style depends on the session's NoDecimal
                        // setting.
                        if (j > 6 && j != 13 && j != 14 && j != 15)
                        {
                            if (j > 9)
                            {
                                cellTemp[8, j].SetStyle((EPayrollSession.NoDecimal == "F") ? s1 : s2);
                                cellTemp[10, j].SetStyle((EPayrollSession.NoDecimal == "F") ? s1 : s2);
                            }
                            cellTemp[10, j].PutValue("<#Aggregate(sum;" + sCodeCol + "." + dt2.Columns[j].ColumnName + ";" + ")>");
                            cellTemp[10, j].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                            cellTemp[10, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Double;
                        }

                        if (j == 9)
                        {
                            cellTemp[8, j].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cellTemp[10, j].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }

                        // From index 16 on, variance, SDF, FWL and MSO columns other than the
                        // gross wage variance close their group with a right border.
                        if (j > 15 && dt2.Columns[j].ColumnName.ToUpper() != "GROSS_WAGE_VARIANCE"
                            && (dt2.Columns[j].ColumnName.ToLower().Contains("variance") || dt2.Columns[j].ColumnName.ToLower().Contains("sdf") || dt2.Columns[j].ColumnName.ToLower().Contains("fwl") || dt2.Columns[j].ColumnName.ToLower().Contains("mso")))
                        {
                            cellTemp[8, j].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                            cellTemp[10, j].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        }

                    }
                }
                #endregion

                // Saved over the same path, which ExecuteCustomize opens next as the FlexCel
                // template.
                WB.Save(sFullPathName);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }


        }

        /// <summary>
        /// Runs the customized stored procedure on its own connection, opened from the session's
        /// DbToken and always closed in finally. It returns the connection's dataset with all
        /// result tables named from sTableName.
        /// </summary>
        private DataSet getSalaryVarianceCustomize(string sTableName)
        {
            DataTable ds = new DataTable();
            DbConnect DbConn = new DbConnect();
            try
            {
                DbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
                Dictionary<string, object> pDic = new Dictionary<string, object>();
                pDic.Add("@FROM_PERIOD", FROM_PERIOD);
                pDic.Add("@TO_PERIOD", TO_PERIOD);
                pDic.Add("@Encrypt", EPayrollSession.IsEncrypt);

                if (EPayrollSession.sIsWageHIde == "Y")
                    pDic.Add("@HideWage", " AND EMPLOYEE.EMP_NO=''\r\n");
                else if (EPayrollSession.sIsWageHIde == "Q")
                    pDic.Add("@HideWage", " AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + EPayrollSession.WQuery + ") \r\n");
                else
                    pDic.Add("@HideWage", "");

                pDic.Add("@XQuery", EPayrollSession.XQuery);
                pDic.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>()
                {
                    { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                    { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
                    { "EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT" },
                    { "EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE" },
                    { "EMPLOYEE.CATEGORY_CODE", "EMPSERV.CATEGORY" }
                }));
                pDic.Add("@PROFILECODE", EPayrollSession.sProfileID);
                // Unlike the standard path, no currency choice is read here: multi-currency mode
                // sends T unless local amounts are forced, and anything else sends F.
                pDic.Add("@MultiCurrency", (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && EPayrollSession.sMultiCurrencyFollowLocalAmt != "1") ? "T" : "F");
                Session["QuerySelection"] = EPayrollSession.QueryCode;

                DbConn.Timeout = 0;
                // A false result becomes an exception carrying the connection's error text and the
                // procedure name.
                bool isSuccess = DbConn.ExecuteStoredProcedure("SP_GET_SALARYVARIANCE_BRATATIA", sTableName, pDic);
                
                if (!isSuccess)
                    throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, "SP_GET_SALARYVARIANCE_BRATATIA"));
                return DbConn.dbDataSet;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                DbConn.CloseConnection();
                DbConn.Dispose();
                DbConn = null;
            }
        }

        /// <summary>
        /// Loads the category codes and their MAPCODE, which group categories into report sheets;
        /// it uses its own connection, closed in finally.
        /// </summary>
        private DataTable getCodebyCategory()
        {
            DataTable dt = new DataTable();
            DbConnect DbConn = new DbConnect();
            try
            {
                DbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
                // Only active CAT codes with a non-empty MAPCODE are returned, ordered by MAPCODE
                // so that the sheet order follows it.
                string sql = @"SELECT CODE, MAPCODE FROM CODE WHERE CATEGORY = 'CAT' AND ISACTIVE = 1 AND ISNULL(MAPCODE,'') <> '' ORDER BY MAPCODE";
                bool isSuccess = DbConn.FillTable(sql, false, ref dt);
                
                if (!isSuccess)
                    throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, ""));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                DbConn.CloseConnection();
                DbConn.Dispose();
                DbConn = null;
            }

            return dt;
        }
        #endregion
    }
}
