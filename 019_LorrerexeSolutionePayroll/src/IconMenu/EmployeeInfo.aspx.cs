/*
 * Fills two grids on the first request, choosing what to load from query-string values. The
 * "param" value picks either a validation-failure list or an employee list for a pay cycle. The
 * "status" value picks a hired/terminated list. All three of these bind gvEmployeeInfo. PromptID
 * with FileName loads an auto-prompt table into gvAutoPrompot. The checks are independent, so one
 * request can run several loaders, and a later bind of the same grid replaces an earlier one. Each
 * loader opens a connection, builds its filter from the login period and the session queries
 * through GetAllQuery, binds its result and closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
using PayrollRunAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;

namespace  Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class EmployeeInfo : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Binding null first makes the grid render empty when no query-string value
                // selects a loader.
                gvEmployeeInfo.DataSource = null;
                gvEmployeeInfo.DataBind();

                string Param = string.Empty;
                if (this.Request.QueryString["param"] != null)
                    Param = this.Request.QueryString["param"];
                // The match is trimmed and case-insensitive here, but BindValidateFail maps only
                // the exact text "Pay Record" to the payroll table. Other casings reach it only
                // lowercased.
                if (Param.ToLower().Trim() == "employment" || Param.ToLower().Trim() == "pay record")
                {
                    this.div2.Visible = false;
                    BindValidateFail(Param);
                }
                else if (Param != string.Empty)
                {
                    this.div2.Visible = false;
                    BindEmpInfo(Param);
                }


                string PromptID = "";
                string FileName = "";
                string ColumnName = "";
                string ReportType = "";
                if (this.Request.QueryString["PromptID"] != null)
                    PromptID = this.Request.QueryString["PromptID"];
                if (this.Request.QueryString["FileName"] != null)
                    FileName = this.Request.QueryString["FileName"];
                if (this.Request.QueryString["ColumnName"] != null)
                    ColumnName = this.Request.QueryString["ColumnName"];
                if (this.Request.QueryString["ReportType"] != null)
                    ReportType = this.Request.QueryString["ReportType"];

                // The auto-prompt needs both PromptID and FileName. ColumnName and ReportType may
                // stay empty and are passed on as empty strings.
                if (PromptID != string.Empty && FileName != string.Empty)
                {
                    this.div1.Visible = false;
                    AutoPromptByFieldName(PromptID, FileName, ColumnName, ReportType);
                }

                string status = string.Empty;
                if (this.Request.QueryString["status"] != null)
                    status = this.Request.QueryString["status"];

                // This runs even when "param" was also given, and it then rebinds gvEmployeeInfo
                // over the earlier result.
                if (status != string.Empty)
                {
                    this.div2.Visible = false;
                    BindActiveResigned(status);
                }
            }
        }
        #region Research
        /// <summary>
        /// Lists employees for the given cycle in the login period. The parameters are keyed
        /// PERIOD, CYCLE and BATCH_GROUP, with the batch group fixed at "DEFAULT".
        /// </summary>
        private void BindEmpInfo(string Cycle)
        {
            PayrollRunAdapter adt = new PayrollRunAdapter();
            adt.OpenDB();
            string Period = LoginSession.Period;
            string Sch_Code = Cycle;
            string bGroup = "DEFAULT";
            Dictionary<string, object> UPParams = new Dictionary<string, object>();
            UPParams.Add("PERIOD", Period);
            UPParams.Add("CYCLE", Sch_Code);
            UPParams.Add("BATCH_GROUP",bGroup);
            DataTable dt = new DataTable();

            string query = GetAllQuery(Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()); ;

            try
            {
                // Cycle "T" reads trial-run results; every other code reads processed results.
                if (Cycle == "T")
                    adt.GetTrialRunEmployeesInfo(query, "", "", ref dt, UPParams);
                else
                    adt.GetProcessedEmployeesInfo(query, "", "", ref dt, UPParams);
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message.ToString();
            }
            // If the fetch threw, the grid is still bound, to whatever rows dt holds, and the
            // connection is still closed below.
            gvEmployeeInfo.DataSource = dt;
            gvEmployeeInfo.DataBind();
            adt.CloseDB();
        }

        /// <summary>
        /// Lists records that fail validation for one or more comma-separated table names. The
        /// query runs on the base page connection DbConn, passed by reference.
        /// </summary>
        private void BindValidateFail(string Table)
        {
            if (Table == "Pay Record")
                Table = "payroll";
            base.OpenDB();
            EmployeeAdapter adt = new EmployeeAdapter();
            int Totalrows = 0;

            List<string> TableNames = new List<string>();
            // Trim applies to the whole string before the split, so "a, b" gives "a" and " b" with
            // its leading space kept.
            TableNames = Table.ToLower().Trim().Split(',').ToList();

            string query = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());
            DataSet dt = adt.DataValidationInDashboar(query, "DEFAULT", LoginSession.Period, TableNames, false,ref Totalrows,ref DbConn);
            // Bound to a DataSet with no DataMember set, so the GridView shows the first table.
            gvEmployeeInfo.DataSource = dt;
            gvEmployeeInfo.DataBind();
            base.CloseDB();
        }

        /// <summary>
        /// Unlike BindEmpInfo, the cycle comes from the login session, not from the query string.
        /// The status text goes to the adapter unchanged.
        /// </summary>
        private void BindActiveResigned(string status)
        {
            PayrollRunAdapter adt = new PayrollRunAdapter();
            adt.OpenDB();
            string Period = LoginSession.Period;
            string Sch_Code = LoginSession.Cycle;
            string bGroup = "DEFAULT";
            Dictionary<string, object> UPParams = new Dictionary<string, object>();
            UPParams.Add("PERIOD", Period);
            UPParams.Add("CYCLE", Sch_Code);
            UPParams.Add("BATCH_GROUP", bGroup);
            DataTable dt = new DataTable();

            string query = GetAllQuery(Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            try
            {
                adt.GetHiredTerminateList(Period, query, status, ref dt, UPParams);
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message.ToString();
            }
            gvEmployeeInfo.DataSource = dt;
            gvEmployeeInfo.DataBind();
            adt.CloseDB();
        }

        /// <summary>
        /// Loads the auto-prompt results for prompt ID into DbConn.dbDataSet, then shows the table
        /// named FileName. ReportBy "S" shows every row. "M" keeps rows whose ColumnName date falls
        /// in the current month. "D" keeps rows whose date matches the current month and day.
        /// </summary>
        private void AutoPromptByFieldName(string ID, string FileName, string ColumnName,string ReportBy)
        {
            string UserID = EPayrollSession.sUserId;
            base.OpenDB();
            AutoPromptProfileItem promItem = new AutoPromptProfileItem();
            promItem.UserId = UserID;
            promItem.Period = LoginSession.Period;
            promItem.UQUERY = EMSGlobal.UserQuery();
            // The cast requires the session entry "EPayrollToken" to hold an EPayrollToken.
            promItem.XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            int RowCount = 0;
            AutoPromptAdapter autAdpt = new AutoPromptAdapter();
            autAdpt.OpenDataTablebyDateField_Thet(ref DbConn, false, promItem, ref RowCount,ID);
            DataSet dt = DbConn.dbDataSet;

            DataTable tempDt = new DataTable();
            // The DataTableCollection string indexer returns null when no table has that name,
            // which the check below handles.
            DataTable AutoPromt_Dt = dt.Tables[FileName];

            // The connection is closed before the early return, because the close at the end is
            // skipped.
            if (AutoPromt_Dt == null || AutoPromt_Dt.Rows.Count == 0)
            {
                gvAutoPrompot.DataSource = null;
                gvAutoPrompot.DataBind();
                base.CloseDB();
                return;
            }

            if (ReportBy == "S")
            {
                // Sets a fixed column name the grid can bind to. If the sixth column is not
                // HIRED_DATE it becomes DATE_OTHER; otherwise the fifth does. The table therefore
                // needs at least six columns.
                if (AutoPromt_Dt.Columns[5].ColumnName != "HIRED_DATE")
                    AutoPromt_Dt.Columns[5].ColumnName = "DATE_OTHER";
                else
                    AutoPromt_Dt.Columns[4].ColumnName = "DATE_OTHER";

                gvAutoPrompot.DataSource = AutoPromt_Dt;
                gvAutoPrompot.DataBind();
            }
            else if (ReportBy == "M")
            {
                // Converts the column to DateTime so the "is DateTime" test below can match its
                // values.
                bool isChanged = ChangeColumnDataType(AutoPromt_Dt, ColumnName, typeof(DateTime));

                // Only the month is compared, so a March value from any year passes when today is
                // in March.
                var query = from r in AutoPromt_Dt.AsEnumerable()
                            where r.Table.Columns.Contains(ColumnName) && r[ColumnName] is DateTime
                            && ((DateTime)r[ColumnName]).Month == DateTime.Now.Month
                            select r;

                // CopyToDataTable throws on an empty sequence. Clone instead gives an empty table
                // with the same columns, which the column rename below still needs.
                if (query != null && query.Count() > 0)
                    AutoPromt_Dt = query.CopyToDataTable();
                else
                    AutoPromt_Dt = AutoPromt_Dt.Clone();

                if (AutoPromt_Dt.Columns[5].ColumnName != "HIRED_DATE")
                    AutoPromt_Dt.Columns[5].ColumnName = "DATE_OTHER";
                else
                    AutoPromt_Dt.Columns[4].ColumnName = "DATE_OTHER";

                gvAutoPrompot.DataSource = AutoPromt_Dt;
                gvAutoPrompot.DataBind();
            }
            else if (ReportBy == "D")
            {
                bool isChanged = ChangeColumnDataType(AutoPromt_Dt, ColumnName, typeof(DateTime));

                // Month and day must both equal today's, in any year.
                var query = from r in AutoPromt_Dt.AsEnumerable()
                            where r.Table.Columns.Contains(ColumnName) && r[ColumnName] is DateTime
                            && ((DateTime)r[ColumnName]).Month == DateTime.Now.Month
                            && ((DateTime)r[ColumnName]).Day == DateTime.Now.Day
                            select r;

                if (query != null && query.Count() > 0)
                    AutoPromt_Dt = query.CopyToDataTable();
                else
                    AutoPromt_Dt = AutoPromt_Dt.Clone();

                if (AutoPromt_Dt.Columns[5].ColumnName != "HIRED_DATE")
                    AutoPromt_Dt.Columns[5].ColumnName = "DATE_OTHER";
                else
                    AutoPromt_Dt.Columns[4].ColumnName = "DATE_OTHER";

                gvAutoPrompot.DataSource = AutoPromt_Dt;
                gvAutoPrompot.DataBind();
            }
            

            // A ReportBy other than "S", "M" or "D" binds nothing and leaves gvAutoPrompot as it
            // was.
            base.CloseDB();
        }
        #endregion
    }
}
