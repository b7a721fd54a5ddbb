/*
 * Lets a user review and override the hire and resignation dates of employees for the logged-in
 * year, and stores the overrides as IRAS_HIRED rows. Page_Load rebuilds the shared query context
 * `item` from session on every request and stops early if the company setup is incomplete.
 * BindEmployee merges three adapter tables into one grid, and keeps a copy of it in ViewState and
 * in Session. Save, delete and the new-employee path each write inside one DbConn transaction and
 * add audit entries, then commit and call BindEmployee again, so the grid and both stored copies
 * show what the database now holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_HiredDateAdjustment : IrasBasePage
    {

        #region declaration

        /// <summary>
        /// Query context passed to every adapter call; Page_Load runs before the button handlers on
        /// a postback, so the handlers always see values freshly taken from session.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Used only to build item.sUquery in Page_Load.
        /// </summary>
        EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// Working table for btnAddNew_Click only; page fields start fresh on each request, so it
        /// is null until filled from ViewState there.
        /// </summary>
        private DataTable dt = null;

        #endregion

        #region Page events


        protected void Page_Load(object sender, EventArgs e)
        {

            // The company code is read from the payroll token first so the "ALL" checks below can
            // run; it is set again from PayrollSession further down.
            item.sCompanyCode = ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.sProfileCode = "DEFAULT";
            // Cleared on every load, postbacks included.
            Session["success_year_off_assessment"] = null;
            #region check mconomcoempty
            // For the MCO version with a year of 2017 or later, the page needs a company
            // registration number; if it is empty, a setup dialog opens and loading stops before
            // the grid is bound. Otherwise, or outside the MCO version, a company code of "ALL"
            // sends the user to company selection. Example: MCO "1", year "2016", company "all"
            // leads to the prompt. Year "2018" with a registration number set skips the "ALL"
            // check entirely.
            if ((PayrollSession.IsMcoVersion == "1"))
            {
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

                    if ((PayrollSession.CompanyRegistrationNumber == string.Empty))
                    {
                        // Returning here leaves the grid unbound, so nothing is listed until the
                        // number is saved.
                        base.JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.clip, JQueryUIEffectHide.clip, "IRAS_UENSetup.aspx");
                        return;
                    }
                }
                else if ((item.sCompanyCode.ToUpper() == "ALL"))
                {
                    MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return;
                }
            }
            else if ((item.sCompanyCode.ToUpper() == "ALL"))
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            #endregion

            #region LoginToken info
            if (Session["LoginToken"] != null)
            {

                item.sYear = LoginSession.Year;
                // Example: year "2023" gives iIrasYear 2024.
                item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
                item.sEmpNo = LoginSession.EmpNo;
                item.sCycle = LoginSession.Cycle;
                item.sPeriod = LoginSession.Period;
                // Both parses assume a day-first culture, where "31/12/yyyy" reads as 31 December.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                // Periods are yyyyMM strings. For 2023 they run "202301" to "202312", and the
                // previous year runs "202201" to "202212".
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "12";
            }

            if (Session["PayrollToken"] != null)
            {
                item.sXquery = PayrollSession.XQuery;
                item.sUserID = PayrollSession.sUserId;
                item.sCompanyCode = PayrollSession.sCompanyCode;
                item.sCountryName = PayrollSession.Country;
                // Only SINGAPORE maps to a code; for any other country sCountryCode is left as it
                // was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE": item.sCountryCode = "SGD"; break;
                }
            }

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            item.sUquery = adtEG.EmsGlobalQuery();
            item.IsExcludeIr21Emp = true;
            #endregion

            // The grid is built only on the first request. On postbacks the rows come back from
            // GridView view state, so the user's typed dates survive until a handler rebinds.
            if (!Page.IsPostBack)
            {
                // BindEmployee uses DbConn, so it must sit between OpenDB and CloseDB.
                OpenDB();
                BindEmployee();
                CloseDB();
            }

            JqueryConfirmDialog(85);
        }
        #endregion

        /// <summary>
        /// Builds the grid from the payroll employee table (dtCurrentEmp), the saved override table
        /// (dtHiredDate) and the last-payment table (dtLastPayRecord). Saved rows override payroll
        /// dates, and missing employees are added from the other two tables. A row's ID is the
        /// saved IRAS_HIRED key, or 0 when nothing is saved. Save and Delete both depend on that
        /// difference.
        /// </summary>
        protected void BindEmployee()
        {
            CommonAdapter adapter = new Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter();
            DataTable dtCurrentEmp = new DataTable();
            DataTable dtHiredDate = new DataTable();
            DataTable dtLastPayRecord = new DataTable();

            // All three reads must succeed; otherwise only the DbConn error is shown and the grid
            // keeps whatever it showed before.
            bool result = adapter.IsFutureHiredDateHavePayrollThisYear(ref DbConn, false, this.item, ref dtCurrentEmp, false);
            bool result_hired = adapter.GetIrasHiredDate(ref DbConn, false, this.item, ref dtHiredDate);
            bool result_last = adapter.IsFutureLastPaymentDateHavePayrollThisYear(ref DbConn, false, this.item, ref dtLastPayRecord, false);

            if (result && result_hired && result_last)
            {
                // ID is appended last with default 0, so payroll rows without a saved override
                // carry 0. The positional Rows.Add calls below rely on dtCurrentEmp holding
                // EMP_NO, EMP_NAME, HIRED_DATE, TERMINATION_DATE, ORI_HIRED_DATE, then ID, in that
                // order.
                DataColumn column = new DataColumn("ID", typeof(Int32));
                column.DefaultValue = 0;
                dtCurrentEmp.Columns.Add(column);

                if (dtHiredDate != null && dtHiredDate.Rows.Count > 0 && (dtCurrentEmp != null && dtCurrentEmp.Rows.Count > 0) && dtHiredDate != null)
                {
                    #region get hire date and tag date
                    for (int i = 0; i < dtHiredDate.Rows.Count; i++)
                    {
                        // Matching is by trimmed employee number, and only the first matching
                        // payroll row takes the saved values.
                        DataRow[] rowcurrent = dtCurrentEmp.Select("EMP_NO = '" + dtHiredDate.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                        if (rowcurrent != null && rowcurrent.Length > 0)
                        {
                            //modify hired date & resign date
                            rowcurrent[0]["HIRED_DATE"] = dtHiredDate.Rows[i]["HIRED_DATE"];
                            // The saved RESIGNATION_DATE goes into the grid's TERMINATION_DATE
                            // column, which the grid's terminate-date textbox shows.
                            rowcurrent[0]["TERMINATION_DATE"] = dtHiredDate.Rows[i]["RESIGNATION_DATE"];
                            //perserves ID
                            rowcurrent[0]["ID"] = dtHiredDate.Rows[i]["ID"];
                            // Accepting changes each time marks the merged rows as unchanged, so
                            // the table holds no pending row states when it is bound and stored.
                            dtCurrentEmp.AcceptChanges();
                        }
                    }
                    #endregion
                }
                #region get last pay record into the table
                // Last-payment employees are added. One that has a saved row and is not yet listed
                // takes the saved dates and ID. One without a saved row takes its own dates and ID
                // 0. Example: E1 has a saved row with ID 7 and is missing from the payroll table,
                // so it is added with ID 7.
                if (dtLastPayRecord != null && dtLastPayRecord.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtLastPayRecord.Rows)
                    {
                        DataRow[] drs = dtHiredDate.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim() + "'");
                        if ((drs != null && drs.Length > 0))
                        {
                            DataRow[] rowcurrent = dtCurrentEmp.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim() + "'");
                            if (rowcurrent != null && rowcurrent.Length > 0)
                                continue;
                            // Values are positional: number, name, hire, resignation, original
                            // hire, ID.
                            dtCurrentEmp.Rows.Add(

                           dr["EMP_NO"],
                           dr["EMP_NAME"],
                           drs[0]["HIRED_DATE"],
                           drs[0]["RESIGNATION_DATE"],
                           dr["ORI_HIRED_DATE"],
                           drs[0]["ID"]
                         );

                        }
                        else
                        {
                            dtCurrentEmp.Rows.Add(
                           dr["EMP_NO"],
                           dr["EMP_NAME"],
                           dr["HIRED_DATE"],
                           dr["TERMINATION_DATE"],
                           dr["ORI_HIRED_DATE"],
                           0
                         );
                        }
                    }
                }
                #endregion
                #region additional added emp, not tag to emetstat
                // Saved overrides still not present after both merges are appended, so every saved
                // row for the year shows up.
                if (dtHiredDate != null && dtHiredDate.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtHiredDate.Rows)
                    {
                        DataRow[] rowcurrent = dtCurrentEmp.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (rowcurrent != null && rowcurrent.Length > 0)
                            continue;
                        dtCurrentEmp.Rows.Add(dr["EMP_NO"],
                           dr["EMP_NAME"],
                           dr["HIRED_DATE"],
                           dr["RESIGNATION_DATE"],
                           dr["ORI_HIRED_DATE"],
                           dr["ID"]
                           );
                    }
                }
                #endregion

                dtCurrentEmp.DefaultView.Sort = "EMP_NAME ASC";
                // ToTable gives a new table in name order. Grid row i and row i of this table then
                // line up, which btnSave_Click relies on when it reads the Session copy.
                dtCurrentEmp = dtCurrentEmp.DefaultView.ToTable();
                // When the merged table is empty, the grid is not rebound and both stored copies
                // keep their previous values.
                if ((dtCurrentEmp != null && dtCurrentEmp.Rows.Count > 0))
                {
                    gvHiredDate.DataSource = dtCurrentEmp;
                    gvHiredDate.DataBind();

                    // The ViewState copy feeds btnAddNew_Click; the Session copy gives
                    // btnSave_Click the old values for each row's audit.
                    ViewState["vHiredDate"] = dtCurrentEmp;
                    Session["old_object"] = dtCurrentEmp;

                }
                #region Bind Date
                // Styles each row. An unsaved row (ID 0) gets red dates and a disabled checkbox,
                // since it has no IRAS_HIRED row to reset. A saved row turns a date red only when
                // its year is after the login year. Example: year 2023 and a hire date of
                // 15/03/2024 gives red.
                int iCountInvalidDate = 0;
                for (int i = 0; i < gvHiredDate.Rows.Count; i++)
                {
                    // A DBNull key turns into an empty string through ToString, which maps to 0
                    // here.
                    System.Int32 ID = string.IsNullOrEmpty(gvHiredDate.DataKeys[i].Values["ID"].ToString()) ? 0 : Convert.ToInt32(gvHiredDate.DataKeys[i].Values["ID"]);
                    CheckBox chkSelect = (CheckBox)gvHiredDate.Rows[i].FindControl("chkSelectMain");
                    TextBox txtHiredDate = (TextBox)gvHiredDate.Rows[i].FindControl("txtHiredDate");
                    TextBox txtResignDate = (TextBox)gvHiredDate.Rows[i].FindControl("txtTerminateDate");
                    TextBox txtOriDate = (TextBox)gvHiredDate.Rows[i].FindControl("txtOriHiredDate");

                    if (ID == 0)
                    {
                        iCountInvalidDate++;
                        if (txtHiredDate.Text.Trim() != string.Empty)
                            txtHiredDate.ForeColor = Color.Red;
                        if (txtResignDate.Text.Trim() != string.Empty)
                            txtResignDate.ForeColor = Color.Red;
                        chkSelect.Enabled = false;
                        chkSelect.ToolTip = "Invalid date generate by system.";
                    }
                    else
                    {
                        if (txtHiredDate.Text.Trim() != string.Empty)
                        {
                            if (Convert.ToDateTime(txtHiredDate.Text).Year > Convert.ToInt32(item.sYear))
                                txtHiredDate.ForeColor = Color.Red;
                        }
                        if (txtResignDate.Text.Trim() != string.Empty)
                        {
                            if (Convert.ToDateTime(txtResignDate.Text).Year > Convert.ToInt32(item.sYear))
                                txtResignDate.ForeColor = Color.Red;
                        }
                        chkSelect.ToolTip = "Invalid date";
                    }

                    //control
                    txtOriDate.Attributes.Add("readonly", "readonly");


                }

                // The count also matches when the grid has no rows (0 == 0), so check-all and
                // delete are disabled whenever nothing can be reset.
                if (iCountInvalidDate == gvHiredDate.Rows.Count)
                {
                    chkCheckAll.Enabled = false;
                    btnDelete.Enabled = false;
                }
                else
                {
                    chkCheckAll.Enabled = true;
                    btnDelete.Enabled = true;
                }
                #endregion
            }
            else
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
            }
            // Runs on both the success and the error path, so both checkboxes are always cleared
            // after a bind attempt.
            chkOriginal.Checked = false;
            chkCheckAll.Checked = false;
        }

        /// <summary>
        /// Returns a short date string, or "" for DBNull, an empty string, DateTime.MinValue or 1
        /// January 1900. DBNull.ToString() is empty, so the first test short-circuits before any
        /// Convert call. The 1900 test only matches cultures whose short date renders that day as
        /// "01/01/1900".
        /// </summary>
        public string GetDateFormat(object value)
        {
            return (!string.IsNullOrEmpty(value.ToString().Trim()) && value != DBNull.Value &&
                Convert.ToDateTime(value) != new DateTime() && Convert.ToDateTime(value).ToShortDateString() != "01/01/1900") ? Convert.ToDateTime(value).ToShortDateString() : "";
        }

        /// <summary>
        /// Publishes the client IDs of each row's two checkboxes as client-side arrays for page
        /// script. It runs at PreRender, after any handler has rebound the grid, so the IDs match
        /// the rows actually rendered.
        /// </summary>
        protected void gvIncorrect_PreRender(object sender, EventArgs e)
        {

            // Register the grid view's realted client-side script in its PreRender event.
            ClientScriptManager cs = Page.ClientScript;
            foreach (GridViewRow row in this.gvHiredDate.Rows)
            {
                CheckBox chkSelectMain = (CheckBox)row.FindControl("chkSelectMain");
                cs.RegisterArrayDeclaration("chkSelectMain", "'" + chkSelectMain.ClientID + "'");

                CheckBox chkOriSelect = (CheckBox)row.FindControl("chkOriSelect");
                cs.RegisterArrayDeclaration("chkOriSelect", "'" + chkOriSelect.ClientID + "'");
            }
        }

        protected void gvIncorrect_RowCreated(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// A typed employee number takes priority: that number goes through handleNewClick and the
        /// grid edits are not saved. Otherwise each grid row is written in a single transaction.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string empNo = txt_new_empno.Text;
                if (!string.IsNullOrEmpty(empNo))
                {
                    handleNewClick(empNo);
                    txt_new_empno.Text = "";
                    return;
                }

                CommonAdapter adapter = new CommonAdapter();
                AuditAdapter auditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);
                // Row i of this copy is taken as the old value of grid row i, which holds while
                // the grid was last bound by BindEmployee in this session.
                DataTable dt_old = Session["old_object"] != null ? (DataTable)Session["old_object"] : null;
                OpenDB();
                DbConn.TransBegin();
                for (int i = 0; i < gvHiredDate.Rows.Count; i++)
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // An ID of 0 means no IRAS_HIRED row exists yet, so the row is inserted;
                    // otherwise it is updated by that ID.
                    Int32 ID = string.IsNullOrEmpty(gvHiredDate.DataKeys[i].Values["ID"].ToString()) ? 0 : Convert.ToInt32(gvHiredDate.DataKeys[i].Values["ID"]);
                    string Hired_date = ((TextBox)gvHiredDate.Rows[i].FindControl("txtHiredDate")).Text;
                    string Resign_date = ((TextBox)gvHiredDate.Rows[i].FindControl("txtTerminateDate")).Text;
                    string emp_no = ((Label)gvHiredDate.Rows[i].FindControl("lblEmpNo")).Text;
                    // An empty textbox is stored as DBNull; other text is parsed with the current
                    // culture, and text that fails to parse ends in the catch below.
                    if (Hired_date == string.Empty)
                        parameters.Add("HIRED_DATE", DBNull.Value);
                    else
                        parameters.Add("HIRED_DATE", Convert.ToDateTime(Hired_date));
                    if (Resign_date == string.Empty)
                        parameters.Add("RESIGNATION_DATE", DBNull.Value);
                    else
                        parameters.Add("RESIGNATION_DATE", Convert.ToDateTime(Resign_date));

                    parameters.Add("EMP_NO", emp_no);
                    // Rows are keyed to the login year, not to iIrasYear.
                    parameters.Add("IRYEAR", Convert.ToInt32(LoginSession.Year));
                    if (ID == 0)
                    {
                        bool result = adapter.InsertTable(ref DbConn, true, "IRAS_HIRED", parameters);

                        if (!result)
                        {
                            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                        }

                        // The TERMINATION_DATE key is added after the table write, so it reaches
                        // only the audit data, under the grid's column name.
                        parameters["TERMINATION_DATE"] = parameters["RESIGNATION_DATE"];
                        string[] excludeFieldsList = { "HIRED_DATE", "RESIGNATION_DATE" };
                        Dictionary<string, object> auditTable = GetAuditParameter(parameters, excludeFieldsList);
                        Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        audit.Description = item.sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                        audit.Operation = "INSERT";
                        audit.Empno = emp_no.Trim();
                        audit.Otherdesciption = "Insert Hired-Resigned";
                        audit.TableName = "IRAS_HIRED";
                        InsertAuditTrail(auditTable, audit, auditAdapter);
                    }
                    else
                    {
                        Dictionary<string, object> where = new Dictionary<string, object>();
                        where.Add("ID", ID);
                        bool result = adapter.UpdateTable(ref DbConn, true, "IRAS_HIRED", parameters, where);
                        if (!result)
                        {
                            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                        }

                        parameters["TERMINATION_DATE"] = parameters["RESIGNATION_DATE"];
                        string[] excludeFieldsList = { "HIRED_DATE", "RESIGNATION_DATE" };
                        Dictionary<string, object> auditTable = GetAuditParameter(parameters, excludeFieldsList);

                        Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        audit.Description = item.sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                        audit.Empno = emp_no.Trim();
                        audit.Operation = "UPDATE";
                        audit.Otherdesciption = "Update Hired-Resigned";
                        audit.TableName = "IRAS_HIRED";

                        // Updates pass the full parameter set plus the matching old Session row to
                        // the audit call.
                        InsertAuditTrail(parameters, audit, auditAdapter, dt_old.Rows[i]);
                    }
                }
                // Rebinding after commit reloads the saved IDs, so rows inserted here are updated
                // on the next save.
                DbConn.TransCommit();
                BindEmployee();
                CloseDB();
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Update);
            }
            catch (Exception ex)
            {
                // Any exception closes the connection and shows its message.
                CloseDB();
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Adds a blank row with ID 0 at the top of the stored table and binds the grid to it,
        /// showing the row's button for entering a new employee. When ViewState holds no table, one
        /// is built with the grid's columns.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            if (ViewState["vHiredDate"] != null)
                dt = (DataTable)ViewState["vHiredDate"];
            if (dt == null)
            {
                dt = new DataTable();
                dt.Columns.Add("ID", typeof(Int32));
                dt.Columns.Add("EMP_NO", typeof(string));
                dt.Columns.Add("EMP_NAME", typeof(string));
                dt.Columns.Add("ORI_HIRED_DATE", typeof(DateTime));
                dt.Columns.Add("HIRED_DATE", typeof(DateTime));
                dt.Columns.Add("TERMINATION_DATE", typeof(DateTime));
            }

            DataRow dr1 = dt.NewRow();
            dr1["ID"] = 0;
            dr1["EMP_NO"] = "";
            dr1["EMP_NAME"] = "";
            dr1["ORI_HIRED_DATE"] = DBNull.Value;
            dr1["HIRED_DATE"] = DBNull.Value;
            dr1["TERMINATION_DATE"] = DBNull.Value;
            // Inserting at index 0 is what lets handleNewGridInput find the new row as Rows[0].
            dt.Rows.InsertAt(dr1, 0);

            gvHiredDate.DataSource = dt;
            gvHiredDate.DataBind();
            handleNewGridInput();
        }

        /// <summary>
        /// Drops unsaved grid edits by reloading from the database.
        /// </summary>
        protected void btnCacel_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindEmployee();
            CloseDB();
        }

        /// <summary>
        /// Deletes the IRAS_HIRED row of every checked grid row in one transaction. After the
        /// rebind those employees show their payroll dates again, or drop out if only the saved row
        /// listed them.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            CommonAdapter adapter = new CommonAdapter();
            AuditAdapter auditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);
            OpenDB();
            DbConn.TransBegin();
            for (int i = 0; i < gvHiredDate.Rows.Count; i++)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                CheckBox chkSelect = (CheckBox)this.gvHiredDate.Rows[i].FindControl("chkSelectMain");
                // Unsaved rows have a disabled checkbox, so the rows deleted here normally carry a
                // real ID.
                System.Int32 ID = Convert.ToInt32(gvHiredDate.DataKeys[i].Values["ID"]);
                string empNo = ((Label)gvHiredDate.Rows[i].FindControl("lblEmpNo")).Text;
                if (chkSelect.Checked == true)
                {
                    parameters.Add("ID", ID);
                    bool result = adapter.DeleteTable(ref DbConn, true, "IRAS_HIRED", parameters);
                    if (!result)
                    {
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                    }

                    Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    audit.NewValue = "";
                    audit.Description = item.sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                    audit.Operation = "DELETE";
                    audit.Otherdesciption = "Reset Hired-Resigned";
                    audit.TableName = "IRAS_HIRED";

                    InsertAuditTrail(audit, auditAdapter);
                }

            }
            DbConn.TransCommit();
            BindEmployee();
            CloseDB();
            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Data is reset to current Hired Date / Resignation date.");
            chkCheckAll.Checked = false;
        }

        /// <summary>
        /// Requires at least one grid row; it is called only right after btnAddNew_Click inserts
        /// one at the top.
        /// </summary>
        private void handleNewGridInput()
        {
            GridViewRow row = gvHiredDate.Rows[0];
            Button btnNewEmpNo = (Button)row.FindControl("btnNewEmpNo");
            btnNewEmpNo.Visible = true;
        }
        /// <summary>
        /// Adds an override row for one typed employee number after three checks, each of which
        /// warns, rebinds and stops. The employee must not be listed already, must have resigned
        /// and rejoined within the current year, and must have no saved IRAS_HIRED row. The new row
        /// copies that employee's dates from the first resign-rehire row.
        /// </summary>
        private void handleNewClick(string empNo)
        {
            CommonAdapter adapter = new CommonAdapter();

            #region check whether duplication
            OpenDB();
            DataTable currentEmpTable = adapter.GetEmployeeHiredDate(ref DbConn, false, item, empNo);
            if (currentEmpTable.Rows.Count > 0)
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Employee is already in the listing, please update the current list.");
                BindEmployee();
                return;
            }
            #endregion

            #region is resign and rejoin 
            DataTable resignrejoinTable = adapter.GetEmployeeCurrentYearResignRehire(ref DbConn, false, item, empNo);
            // Example: an employee employed all year without a break returns no rows, so nothing
            // is inserted.
            if (resignrejoinTable.Rows.Count == 0)
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Employees who did not resign and rejoin within the current year are not required to edit their hire or resignation dates.");
                BindEmployee();
                return;
            }
            #endregion

            #region backup  hired date
            DataTable irastbl = adapter.GetEmployeeIrasHiredDate(ref DbConn, false, item, empNo);
            if (irastbl.Rows.Count > 0)
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Employee is already in the listing, please update the current list.");
                BindEmployee();
                return;
            }
            #endregion
            // The connection is closed and reopened so the insert runs on a fresh connection
            // inside its own transaction.
            CloseDB();
            AuditAdapter auditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);
            DataTable dt_old = Session["old_object"] != null ? (DataTable)Session["old_object"] : null;
            OpenDB();
            DbConn.TransBegin();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Dates travel through their string form. DBNull becomes "" and is stored as DBNull;
            // any other value is parsed back with the current culture.
            string Hired_date = resignrejoinTable.Rows[0]["HIRED_DATE"].ToString().Trim();
            string Resign_date = resignrejoinTable.Rows[0]["TERMINATION_DATE"].ToString().Trim();
            string emp_no = empNo.Trim();
            if (Hired_date == string.Empty)
                parameters.Add("HIRED_DATE", DBNull.Value);
            else
                parameters.Add("HIRED_DATE", Convert.ToDateTime(Hired_date));
            if (Resign_date == string.Empty)
                parameters.Add("RESIGNATION_DATE", DBNull.Value);
            else
                parameters.Add("RESIGNATION_DATE", Convert.ToDateTime(Resign_date));

            parameters.Add("EMP_NO", emp_no);
            parameters.Add("IRYEAR", Convert.ToInt32(LoginSession.Year));
            bool result = adapter.InsertTable(ref DbConn, true, "IRAS_HIRED", parameters);

            if (!result)
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
            }

            // As in btnSave_Click, the alias is added after the insert, so it only reaches the
            // audit data.
            parameters["TERMINATION_DATE"] = parameters["RESIGNATION_DATE"];
            string[] excludeFieldsList = { "HIRED_DATE", "RESIGNATION_DATE" };
            Dictionary<string, object> auditTable = GetAuditParameter(parameters, excludeFieldsList);
            Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            audit.Description = item.sCompanyCode.Trim() + " - YEAR : " + item.sYear;
            audit.Operation = "INSERT";
            audit.Empno = emp_no.Trim();
            audit.Otherdesciption = "Insert Hired-Resigned";
            audit.TableName = "IRAS_HIRED";
            InsertAuditTrail(auditTable, audit, auditAdapter);
            DbConn.TransCommit();
            // Rebinding after commit brings the new employee into the grid with its saved ID.
            BindEmployee();
            CloseDB();
            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Update);
        }
    }
}
