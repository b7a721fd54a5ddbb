/*
 * Builds a page where a user views and edits two sets of rows for one employee in the logged-in
 * year. One set is the monthly rows in the IR8S table, the other is the rows in the IRREFUND
 * table, and rdoSelect switches between them. On every request Page_Load fills the shared item
 * object from the session tokens and the query string, and the database methods read their
 * parameters from it. On the first load it caches the employee list in ViewState, fills
 * ddlEmployee and shows the IR8S grid. Each handler then follows the same pattern: OpenDB, change
 * data, rebind a grid through GetIR8S or GetIRRefundRecord (which also sets the
 * New/Save/Delete/Cancel buttons), then CloseDB. The selected employee is kept in
 * Session["IRAS.EMP_NO"], and the move buttons step through the cached table by its ROWNO column.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_ModifyIR8S : EPayrollBasePage
    {
        string sPeriod = string.Empty;
        string Year = string.Empty;
        /// <summary>
        /// Rows found by the Select filters in Paginate and MoveButtonDisable; MoveButtonDisable
        /// reads dr[0], so it needs a match for the selected employee.
        /// </summary>
        DataRow[] dr;
        /// <summary>
        /// Scratch table shared by Employee_GetAll, GetIR8S, GetIRRefundRecord and btnNew_Click;
        /// each of them replaces it, so it holds only the latest query result.
        /// </summary>
        DataTable dt;
        /// <summary>
        /// Parameter carrier built afresh in Page_Load on every request, then passed to the
        /// adapters and updated with sEmpNo just before each employee-specific query.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Page-level IR8S adapter; several methods declare a local CommonAdapter also named adt
        /// that hides this field, so inside them this.adt is needed to reach it.
        /// </summary>
        IRAS_ModifyIR8s adt = new IRAS_ModifyIR8s();
        bool bResult;
        /// <summary>
        /// Page fields are recreated on each request, so both values start at zero until
        /// MoveButtonDisable computes them from the cached employee table.
        /// </summary>
        int intCurIndex, intTotalcount;

        #region

        /// <summary>
        /// Selected employee number kept in session across postbacks and reloads; returns an empty
        /// string when the key is missing or blank.
        /// </summary>
        private string EMP_NO
        {
            get { if(Session["IRAS.EMP_NO"]!=null && Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty) { return Session["IRAS.EMP_NO"].ToString(); } return string.Empty; }
        }

        /// <summary>
        /// URL-decoded ComCode query-string value, or an empty string when the parameter is absent.
        /// </summary>
        private string SelectedCompanyCode
        {
            get { if (Request.QueryString["ComCode"] != null) { return Server.UrlDecode(Request.QueryString["ComCode"]); } return string.Empty; }
        }

        /// <summary>
        /// Company code stored in session by Page_Load in the multi-company branch; an empty string
        /// when unset or blank.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get { if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) { return Session["IRAS.SelectedCompanyCode"].ToString(); } return string.Empty; }
        }
        #endregion
        /// <summary>
        /// Runs on every request, including postbacks, so item is rebuilt before any event handler
        /// uses it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            EMSGlobal emsGlobal = new EMSGlobal();
            // Clears these session keys on each request so values from other pages do not carry
            // into this one.
            Session["IRAS.BATCH"] = null;
            Session["success_year_off_assessment"] = null;

            // The payroll year comes from the login token; the date range, period range and refund
            // year used below are all derived from it.
            item.sYear = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            // Convert.ToDateTime reads these strings under the current culture, so "31/12/" only
            // parses as the last day of the year when the culture reads day before month.
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            // Periods are the year followed by a two-digit month, the same format GetPeriod
            // builds; the range covers month "01" to "12".
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = emsGlobal.EmsGlobalQuery();
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            item.UDRecordType = "A8S";

            // An Edit_EmpNo in the query string overrides the remembered employee, and Page_Load
            // selects it in the dropdown further down.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }

            // In the multi-company mode, a company saved in session wins only when the query
            // string gives none; otherwise the query-string value, even an empty one, replaces it
            // in session.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty && SelectedCompanyCode == string.Empty)
                {
                    item.sCompanyCode = Session["IRAS.SelectedCompanyCode"].ToString();
                }
                else
                {
                    item.sCompanyCode = SelectedCompanyCode;
                    Session["IRAS.SelectedCompanyCode"] = SelectedCompanyCode;
                }
            }
            else
            {
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                // Stops the whole load when the token company is "ALL": nothing is bound and the
                // confirm-dialog script at the end is not registered.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            item.sUquery = EMSGlobal.UserQuery();
            item.IsMcoVersion = (EPayrollSession.IsMcoVersion == "1" ? true : false);

            // First load only; on postbacks the grids and dropdown come back from view state and
            // the handlers rebind them.
            if (!this.IsPostBack)
            {
                pnlRefund.Visible = false;
                this.OpenDB();

                // Must run before ddlEmployee_DataBind, which reads the employee table from
                // ViewState and queries the database only when it is missing.
                Employee_GetAll();
                this.ddlEmployee_DataBind();
                if (ddlEmployee.Items.Count > 0)
                {
                    // Selects the remembered employee when they are still in the list; otherwise
                    // the dropdown's default first item becomes the remembered employee.
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    else
                    {
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                    }
                }
                // "D" shows the IR8S detail grid; any other value shows the refund grid (see
                // gvRefund_PreRender).
                rdoSelect.SelectedValue = "D";
                GetIR8S();

                // Needs the dropdown selection above, because it looks up the selected employee's
                // ROWNO in the cached table.
                MoveButtonDisable();
                this.CloseDB();

                if (this.ddlEmployee != null) { lblTotalCount.Text = this.ddlEmployee.Items.Count.ToString(); }
            }

            this.JqueryConfirmDialog(85);
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Creates the starting rows for the selected employee: IR8S monthly rows seeded from the
        /// year-to-date query when the IR8S grid is empty, and default refund rows when the refund
        /// grid is empty.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                btnCancel.Enabled = true;
                Dictionary<string, object> Data;
                CommonAdapter adt = new CommonAdapter();
                bool hasRecord = false;

                item.sEmpNo = ddlEmployee.SelectedValue;

                // Only seeds IR8S rows when the grid shows none for this employee, so pressing New
                // never duplicates existing months.
                if (gv8s.Rows.Count == 0)
                {
                    // this.adt is the IRAS_ModifyIR8s field; the local adt declared above is a
                    // CommonAdapter and has no such method.
                    bResult = this.adt.GetYTDEMPByEmpNo(ref DbConn, false, ref dt, item);
                    if (!bResult) { this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); CloseDB(); return; }

                    // With fewer than 12 year-to-date rows, twelve zero rows are inserted first
                    // and each returned month then updates its matching EMPCODE/PERIOD row. With
                    // 12 or more, each returned row is inserted as is. Example: 8 returned months
                    // give 12 inserted rows, of which 8 are then updated.
                    if (dt != null && dt.Rows.Count < 12)
                    {
                        GenerateBlankData(item.sEmpNo);
                        hasRecord = false;
                    }
                    else
                    {
                        hasRecord = true;
                    }
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            Data = new Dictionary<string, object>();
                            Data.Add("CPFOWWAGE", dt.Rows[i]["CPFOWWAGE"]);
                            Data.Add("OWCPFEMPER", dt.Rows[i]["OWCPFEMPER"]);
                            Data.Add("OWCPFEMPEE", dt.Rows[i]["OWCPFEMPEE"]);
                            Data.Add("CPFAWWAGE", dt.Rows[i]["CPFAWWAGE"]);
                            Data.Add("AWCPFEMPER", dt.Rows[i]["AWCPFEMPER"]);
                            Data.Add("AWCPFEMPEE", dt.Rows[i]["AWCPFEMPEE"]);

                            if (hasRecord == true)
                            {
                                Data.Add("EMPCODE", dt.Rows[i]["EMPCODE"].ToString());
                                Data.Add("PERIOD", dt.Rows[i]["PERIOD"]);

                                bResult = adt.InsertTable(ref DbConn, false, "IR8S", Data);
                                if (!bResult) { this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); CloseDB(); return; }
                            }

                            if (hasRecord == false)
                            {
                                Dictionary<string, object> Cond = new Dictionary<string, object>();
                                Cond.Add("EMPCODE", dt.Rows[i]["EMPCODE"].ToString());
                                Cond.Add("PERIOD", dt.Rows[i]["PERIOD"]);

                                bResult = adt.UpdateTable(ref DbConn, false, "IR8S", Data, Cond);
                                // Unlike the insert failure above, an update failure throws, which
                                // reaches the catch below; that catch rolls back and rethrows with
                                // only the message.
                                if (!bResult) { CloseDB(); throw new Exception(DbConn.ErrMsg); }
                            }
                        }
                        GetIR8S();
                    }
                }

                // gvRefund still holds its rows from view state, so default refund rows are
                // created only when none were shown; the IR8S grid is rebound here too so both
                // grids reflect the database.
                if (gvRefund.Rows.Count == 0)
                {
                    GenerateRFundDefault();
                    GetIR8S();
                    GetIRRefundRecord();
                }

            }
            catch (Exception ex)
            {
                DbConn.TransRollback();
                CloseDB();
                throw new Exception(ex.Message);
            }

            // Runs after the rebinds, so it replaces the button states those methods set with the
            // editing state.
            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = true;
            btnCancel.Enabled = true;

            CloseDB();
        }

        /// <summary>
        /// Saves the grid for the current mode inside one transaction, so a failure on any row
        /// undoes every row written before it.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string errorMsg = "";
            OpenDB();
            try
            {
                DbConn.TransBegin();

                // Detail mode saves without server validation; a blank or non-numeric cell makes
                // ConvertToDecimal throw, which rolls the transaction back.
                if (rdoSelect.SelectedValue == "D")
                {
                    UpdateData8S();
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);

                }
                else
                {
                    // Returns the first rule broken across the refund rows; an empty string means
                    // all rows passed.
                    errorMsg = ValidateServer();
                    // The transaction opened above must be rolled back and the connection closed
                    // before leaving, because the catch block is not reached on this path.
                    if (errorMsg != string.Empty) { MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, errorMsg); DbConn.TransRollback(); CloseDB(); return; }

                    if (Page.IsValid == true)
                    {
                        SaveIRRefund();

                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
                    }
                }

                // Commits before rebinding, so the grid reread below shows the saved values; the
                // IR8S grid is reread in both modes.
                DbConn.TransCommit();
                GetIR8S();
            }
            catch (Exception ex)
            {
                DbConn.TransRollback();
                CloseDB();
                throw new Exception(ex.Message);
            }
            CloseDB();
        }

        /// <summary>
        /// Deletes the selected employee's rows for the current mode only, then rebinds both grids.
        /// No transaction is opened here.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            IRAS_ModifyIR8s iras = new IRAS_ModifyIR8s();
            OpenDB();

            item.sEmpNo = ddlEmployee.SelectedValue;

            if (rdoSelect.SelectedValue == "D")
            {
                bResult = iras.DeleteIR8S(ref DbConn, item);
                // On failure the connection is closed before throwing, because this call sits
                // outside the try block.
                if (!bResult) { CloseDB(); throw new Exception(DbConn.ErrMsg); }
            }
            else
            {
                bResult = iras.DeleteIRRefund(ref DbConn, item);
                if (!bResult) { CloseDB(); throw new Exception(DbConn.ErrMsg); }
            }

            try
            {
                GetIR8S();
                GetIRRefundRecord();
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by rebinding the grid for the current mode from the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            this.OpenDB();

            if (rdoSelect.SelectedValue == "D")
            {
                GetIR8S();
            }
            else
            {
                GetIRRefundRecord();
            }

            this.CloseDB();
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            // Fills the "Temp" table in DbConn.dbDataSet with the chosen employee's record, which
            // is read just below.
            if (!adt.GetEmployeeByEmpCode(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.adt.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Remembers the choice so a later first load of the page selects the same employee
                // again.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            if (rdoSelect.SelectedValue == "D")
            {
                GetIR8S();
            }
            else
            {
                GetIRRefundRecord();
            }
            // Recomputes which move buttons apply for the employee's position in the list.
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Runs at every render, so the panel chosen here overrides any Visible value set earlier
        /// in the request.
        /// </summary>
        protected void gvRefund_PreRender(object sender, EventArgs e)
        {
            System.Web.UI.ClientScriptManager cs = Page.ClientScript;
            // Each row's three text boxes get their client IDs appended, in row order, to three
            // client-side arrays. Entry n of each array belongs to grid row n.
            foreach (GridViewRow row in gvRefund.Rows)
            {

                TextBox tAddWages = (TextBox)row.FindControl("txtAddWages");
                TextBox tFromDate = (TextBox)row.FindControl("txtAddWageFromDate");
                TextBox tToDate = (TextBox)row.FindControl("txtAddWageToDate");

                cs.RegisterArrayDeclaration("txtAddWages", "'" + tAddWages.ClientID + "'");
                cs.RegisterArrayDeclaration("txtAddWageFromDate", "'" + tFromDate.ClientID + "'");
                cs.RegisterArrayDeclaration("txtAddWageToDate", "'" + tToDate.ClientID + "'");
            }

            pnlDetail.Visible = false;
            pnlRefund.Visible = false;

            // Keeps the visible panel in step with rdoSelect on every render, including async
            // postbacks.
            if (rdoSelect.SelectedValue == "D") { pnlDetail.Visible = true; }
            else { pnlRefund.Visible = true; }
        }

        /// <summary>
        /// Rebuilds the dropdown from the cached employee table, querying the database only when no
        /// table is cached. On a query failure it shows the error and leaves the list empty.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtTemp = new DataTable();
            ddlEmployee.Items.Clear();

            if (this.ViewState["TempEmployee"] == null)
            {
                CommonAdapter adt = new CommonAdapter();
                if (!adt.GetAllEmployee(ref this.DbConn, false, item, ref dtTemp)) { this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); return; }
            }
            else { dtTemp = (DataTable)this.ViewState["TempEmployee"]; }

            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {

                string Text = string.Empty;
                foreach (DataRow dr in dtTemp.Rows)
                {
                    // Display setting "1" gives "name [number]", "2" gives the name alone, and
                    // anything else gives "number [name]". Example: number E01 and name Abc under
                    // "1" display "ABC [E01]" after upper-casing. The item value is always the
                    // trimmed number.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                        Text = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                        Text = dr["EMP_NAME"].ToString().Trim();
                    else
                        Text = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    string Value = dr["EMP_NO"].ToString().Trim();

                    // Text is upper-cased unless IsNotAutoUpperCase is "1"; the value is never
                    // changed, so lookups by employee number still match.
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        Text = Text.ToUpper();
                    }
                    ddlEmployee.Items.Add(new ListItem(Text, Value));
                }
            }
        }

        /// <summary>
        /// Loads every employee for item's company and query filter and caches the table in
        /// ViewState. Paginate and MoveButtonDisable read a zero-based ROWNO column from this
        /// table, so the query result must supply it.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter adt = new CommonAdapter();
            dt = new DataTable();

            if (!adt.GetAllEmployee(ref DbConn, false, item, ref dt)) { this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); return; }

            DataColumn[] key = new DataColumn[1];

            // EMP_NO is made the primary key of the cached table.
            key[0] = dt.Columns["EMP_NO"];
            dt.PrimaryKey = key;

            this.ViewState["TempEmployee"] = dt;
        }

        /// <summary>
        /// Binds the IR8S rows of the selected employee and enables either New alone (no rows yet)
        /// or Save/Delete/Cancel (rows exist).
        /// </summary>
        private void GetIR8S()
        {
            dt = new DataTable();
            item.sEmpNo = ddlEmployee.SelectedValue;

            // Closes the connection before throwing, so callers must not use DbConn after this
            // fails.
            if (!adt.GetIR8S(ref DbConn, ref dt, item)) { CloseDB(); throw new Exception(adt.ErrMsg); }

            gv8s.DataSource = dt;
            gv8s.DataBind();

            if (gv8s.Rows.Count == 0)
            {
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
            }
            else
            {
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }
        }

        // Remove the comma on the string before convert it to decimal.
        protected decimal ConvertToDecimal(string Value) { return Convert.ToDecimal(Value.Trim().Replace(",", "")); }

        /// <summary>
        /// Writes each IR8S grid row back to its database row, matched by EMPCODE from the grid's
        /// DataKeys and PERIOD from the row label. It must run inside the transaction btnSave_Click
        /// opens.
        /// </summary>
        protected void UpdateData8S()
        {
            Dictionary<string, object> Data, Condition;
            CommonAdapter adt = new CommonAdapter();

            for (int i = 0; i < gv8s.Rows.Count; i++)
            {
                // "lblPerid" is the control ID as it is spelled in the grid template; the lookup
                // must use that exact spelling.
                Label lblPeriod = (Label)gv8s.Rows[i].FindControl("lblPerid");
                TextBox txtOccWages = (TextBox)gv8s.Rows[i].FindControl("txtOWage");
                TextBox txtOCPFER = (TextBox)gv8s.Rows[i].FindControl("txtOCPFEr");
                TextBox txtOCPFEE = (TextBox)gv8s.Rows[i].FindControl("txtOCPFEe");
                TextBox txtACPFWage = (TextBox)gv8s.Rows[i].FindControl("txtACPFWage");
                TextBox txtACPFER = (TextBox)gv8s.Rows[i].FindControl("txtACPFEr");
                TextBox txtACPFEE = (TextBox)gv8s.Rows[i].FindControl("txtACPFEe");

                Data = new Dictionary<string, object>();
                Condition = new Dictionary<string, object>();

                // Each cell passes through ConvertToDecimal, so "1,250.00" is stored as 1250.00
                // and an empty cell throws.
                Data.Add("CPFOWWAGE", ConvertToDecimal(txtOccWages.Text));
                Data.Add("OWCPFEMPER", ConvertToDecimal(txtOCPFER.Text));
                Data.Add("OWCPFEMPEE", ConvertToDecimal(txtOCPFEE.Text));
                Data.Add("CPFAWWAGE", ConvertToDecimal(txtACPFWage.Text));
                Data.Add("AWCPFEMPER", ConvertToDecimal(txtACPFER.Text));
                Data.Add("AWCPFEMPEE", ConvertToDecimal(txtACPFEE.Text));

                // The grid must declare EMPCODE among its DataKeyNames, or this lookup fails.
                Condition.Add("EMPCODE", gv8s.DataKeys[i]["EMPCODE"].ToString());
                Condition.Add("PERIOD", lblPeriod.Text);

                bResult = adt.UpdateTable(ref DbConn, true, "IR8S", Data, Condition);
                // Throws after showing the message, so btnSave_Click's catch rolls back every row
                // already updated.
                if (!bResult) { this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); throw new Exception(DbConn.ErrMsg); }
            }
        }

        /// <summary>
        /// Inserts twelve zero-valued IR8S rows for the employee, one per month of item.sYear. If
        /// an insert fails it shows the error, closes the connection and skips the remaining
        /// months.
        /// </summary>
        protected void GenerateBlankData(string empNo)
        {
            CommonAdapter adt = new CommonAdapter();

            for (int i = 0; i < 12; i++)
            {
                Dictionary<string, object> Data = new Dictionary<string, object>();

                Data.Add("EMPCODE", empNo);
                // i runs from 0 to 11, so months 1 to 12 are passed and the periods go from the
                // year followed by "01" up to the year followed by "12".
                Data.Add("PERIOD", GetPeriod(i + 1, item.sYear));
                Data.Add("CPFOWWAGE", 0);
                Data.Add("OWCPFEMPER", 0);
                Data.Add("OWCPFEMPEE", 0);
                Data.Add("CPFAWWAGE", 0);
                Data.Add("AWCPFEMPER", 0);
                Data.Add("AWCPFEMPEE", 0);

                bResult = adt.InsertTable(ref DbConn, false, "IR8S", Data);
                if (!bResult) { this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); CloseDB(); return; }
            }
        }

        /// <summary>
        /// Returns the year followed by a two-digit month: month 3 becomes year + "03", and month
        /// 11 becomes year + "11".
        /// </summary>
        protected string GetPeriod(int month, string year)
        {
            if (month < 10)
            {
                return year + "0" + month.ToString();
            }
            else
            {
                return year + month.ToString();
            }
        }

        /// <summary>
        /// Moves the selection through the cached employee table by ROWNO. "first" picks 0, "last"
        /// picks count−1, and "prev"/"next" find the current employee's ROWNO and select the row
        /// one below or above it.
        /// </summary>
        protected void Paginate(Object sender, CommandEventArgs e)
        {
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            // The command argument is lowered first, so "First" and "first" behave the same.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        // Example: with the current employee at ROWNO 3, this selects the row
                        // whose ROWNO is 2.
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // When no case matched, dr stays null and the selection is cleared to an empty value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            OpenDB();
            // Both grids are rebound so either mode shows the newly selected employee.
            GetIR8S();
            GetIRRefundRecord();

            if (!adt.GetEmployeeByEmpCode(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.adt.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Remembers the newly selected employee, as ddlEmployee_SelectedIndexChanged does.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables or greys out the four move buttons from the selected employee's ROWNO.
        /// intTotalcount here holds the last index, not the count. Example: with 5 employees (ROWNO
        /// 0–4), ROWNO 0 disables First/Previous and ROWNO 4 disables Last/Next. A single employee
        /// disables all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            // With no selection, both values are 0, so all four buttons are disabled.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }
            if (intCurIndex == 0)
            {
                btnFirst.Enabled = false;
                // Each button gets a greyed CSS class when disabled and its normal class when
                // enabled.
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }
            if (intCurIndex == intTotalcount)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
        }

        /// <summary>
        /// Check if EMPCODE is having IRREFUND data. If no, then prepare default IRREFUND based on empcode.
        /// </summary>
        protected void GenerateRFundDefault()
        {
            EMSGlobal globalAdapter = new EMSGlobal();
            CommonAdapter adt = new CommonAdapter();

            bool hasRecord = false;

            item.sEmpNo = ddlEmployee.SelectedValue;

            bResult = globalAdapter.CheckHasRecord(ref DbConn, true, ref hasRecord, "IRREFUND", "EMPCODE", "YEAR1", item.sEmpNo, item.sYear);
            if (!bResult) { this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); CloseDB(); return; }

            if (!hasRecord)
            {
                // Creates three default refund rows with null dates and zero amounts; the refund
                // grid therefore starts with three editable rows.
                for (int i = 0; i < 3; i++)
                {
                    Dictionary<string, object> Data = new Dictionary<string, object>();

                    Data.Add("EMPCODE", item.sEmpNo);
                    Data.Add("YEAR1", item.sYear);
                    Data.Add("ADD_FROM_DATE", DBNull.Value);
                    Data.Add("ADD_TO_DATE", DBNull.Value);
                    Data.Add("ADD_PAY_DATE", DBNull.Value);
                    Data.Add("REFUND_EE_DATE", DBNull.Value);
                    Data.Add("REFUND_ER_DATE", DBNull.Value);
                    Data.Add("ADD_WAGES", 0);
                    Data.Add("EE_INT", 0);
                    Data.Add("EE_REFUND", 0);
                    Data.Add("ER_INT", 0);
                    Data.Add("ER_REFUND", 0);

                    bResult = adt.InsertTable(ref DbConn, false, "IRREFUND", Data);
                    if (!bResult)
                    {
                        this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        // Rolls back before leaving; btnNew_Click calls this outside any
                        // transaction it began itself.
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Binds the selected employee's refund rows and sets the four action buttons the same way
        /// GetIR8S does, based on whether any rows came back.
        /// </summary>
        protected void GetIRRefundRecord()
        {
            dt = new DataTable();

            item.sEmpNo = ddlEmployee.SelectedValue;

            bResult = adt.GetIRRefund(ref DbConn, ref dt, item);
            if (!bResult) { CloseDB(); throw new Exception(adt.ErrMsg); }

            gvRefund.DataSource = dt;
            gvRefund.DataBind();

            if (gvRefund.Rows.Count == 0)
            {
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
            }
            else
            {
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }
        }

        /// <summary>
        /// Checks each refund row in order, resets highlight colours and turns blank
        /// interest/refund boxes into "0". It stops at the first broken rule: CustomValidator is
        /// marked invalid and its message is returned. It returns an empty string when every row
        /// passes.
        /// </summary>
        protected string ValidateServer()
        {
            // Cleared first so a message from an earlier check is not returned when all rows now
            // pass.
            CustomValidator.ErrorMessage = "";

            for (int i = 0; i < gvRefund.Rows.Count; i++)
            {
                TextBox txtAddWages = (TextBox)gvRefund.Rows[i].FindControl("txtAddWages");
                TextBox txtFromDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageFromDate");
                TextBox txtToDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageToDate");
                TextBox txtAddPaidDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWagePaidDate");
                TextBox txtRefundInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmpIntRefund");
                TextBox txtRefundAmt = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefund");
                TextBox txtEmperInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperInt");
                TextBox txtEmperAmt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefund");
                TextBox txtRefundDte = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefundDate");
                TextBox txtEmperRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefundDate");

                //BackColor begin
                txtFromDate.Attributes.Add("style", "background-color:white");
                // Resets highlights from a previous failed save before this pass sets pink ones
                // again.
                txtToDate.Attributes.Add("style", "background-color:white");
                txtAddPaidDate.Attributes.Add("style", "background-color:white");
                txtRefundInt.Attributes.Add("style", "background-color:white");
                txtRefundAmt.Attributes.Add("style", "background-color:white");
                txtRefundDte.Attributes.Add("style", "background-color:white");
                //BackColor end

                if (txtAddWages.Text != string.Empty)
                {
                    // A positive additional wage with all three dates blank fails. The blank date
                    // boxes turn pink, and a zero wage with no dates passes.
                    if (txtFromDate.Text == "" && txtToDate.Text == "" && txtAddPaidDate.Text == "")
                    {
                        if (Double.Parse(txtAddWages.Text) > 0)
                        {
                            CustomValidator.IsValid = false;

                            if (txtFromDate.Text == "") { txtFromDate.Attributes.Add("style", "background-color:pink"); }
                            if (txtToDate.Text == "") { txtToDate.Attributes.Add("style", "background-color:pink"); }
                            if (txtAddPaidDate.Text == "") { txtAddPaidDate.Attributes.Add("style", "background-color:pink"); }

                            return CustomValidator.ErrorMessage = "Additional wages From Date, To Date, Payment Date must not be blank!";
                        }
                    }
                    else
                    {
                        //Less than equal to year selected
                        if (txtFromDate.Text != string.Empty) { if (DateTime.Parse(txtFromDate.Text).Year > Convert.ToInt16(item.sYear)) { CustomValidator.IsValid = false; return CustomValidator.ErrorMessage = "Date must be within " + item.sYear; } }
                        // Each date that is filled may not fall in a later year than item.sYear;
                        // earlier years pass these checks.
                        if (txtToDate.Text != string.Empty) { if (DateTime.Parse(txtToDate.Text).Year > Convert.ToInt16(item.sYear)) { CustomValidator.IsValid = false; return CustomValidator.ErrorMessage = "Date must be within " + item.sYear; } }
                        if (txtAddPaidDate.Text != string.Empty) { if (DateTime.Parse(txtAddPaidDate.Text).Year > Convert.ToInt16(item.sYear)) { CustomValidator.IsValid = false; return CustomValidator.ErrorMessage = "Date must be within " + item.sYear; } }

                        // With all three dates filled, a wage of 0 fails. Double.Parse throws on
                        // non-numeric text, and btnSave_Click's catch then rolls back.
                        if (txtFromDate.Text != "" && txtToDate.Text != "" && txtAddPaidDate.Text != "" && Double.Parse(txtAddWages.Text) == 0)
                        {
                            CustomValidator.IsValid = false;
                            return CustomValidator.ErrorMessage = "Additional Wages must not be blank or (0)!";
                        }
                        // Example: From and To on the same day fail, since To must be strictly
                        // later. A Paid date on the same day as To passes the next check.
                        if (txtFromDate.Text != "" && txtToDate.Text != "" && DateTime.Parse(txtFromDate.Text) >= DateTime.Parse(txtToDate.Text)) { CustomValidator.IsValid = false; return CustomValidator.ErrorMessage = "To Date must be greater than From Date!"; }
                        if (txtToDate.Text != "" && txtAddPaidDate.Text != "" && DateTime.Parse(txtAddPaidDate.Text) < DateTime.Parse(txtToDate.Text)) { CustomValidator.IsValid = false; return CustomValidator.ErrorMessage = "Paid Date must be greater than or equal to To Date!"; }
                    }
                }

                //make as other textbox not inputed
                if (txtRefundInt.Text == string.Empty) { txtRefundInt.Text = "0"; }
                // Writing "0" back into the boxes means SaveIRRefund later stores 0 for these
                // fields instead of treating them as blank.
                if (txtRefundAmt.Text == string.Empty) { txtRefundAmt.Text = "0"; }
                if (txtEmperInt.Text == string.Empty) { txtEmperInt.Text = "0"; }
                if (txtEmperAmt.Text == string.Empty) { txtEmperAmt.Text = "0"; }

                //ee refund amt and ee refund date validation
                if (Double.Parse(txtRefundInt.Text) > 0
                    && Double.Parse(txtRefundAmt.Text) > 0)
                {
                    // In both branches a filled employee refund date may not fall in a later year
                    // than item.sYear.
                    if (txtRefundDte.Text != "")
                    {
                        if (DateTime.Parse(txtRefundDte.Text).Year > Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            return CustomValidator.ErrorMessage = "Date must be within " + item.sYear;
                        }
                    }
                }
                else
                {
                    if (txtRefundDte.Text != "")
                    {
                        //Less than equal to year selected
                        if (DateTime.Parse(txtRefundDte.Text).Year > Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            return CustomValidator.ErrorMessage = "Date must be within " + item.sYear;
                        }
                    }
                }

                //er refund amt and er refund date validation
                if (Double.Parse(txtEmperInt.Text) > 0
                     && Double.Parse(txtEmperAmt.Text) > 0)
                {
                    // The employer refund date follows the same year rule as the employee date
                    // above.
                    if (txtEmperRefundDate.Text != "")
                    {
                        if (DateTime.Parse(txtEmperRefundDate.Text).Year > Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            return CustomValidator.ErrorMessage = "Date must be within " + item.sYear;
                        }
                    }
                }
                else
                {
                    if (txtEmperRefundDate.Text != "")
                    {
                        //Less than equal to year selected
                        if (DateTime.Parse(txtEmperRefundDate.Text).Year > Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            return CustomValidator.ErrorMessage = "Date must be within " + item.sYear;
                        }
                    }
                }
            }
            return CustomValidator.ErrorMessage;
        }

        /// <summary>
        /// Writes every refund grid row back by its RECNO key inside btnSave_Click's transaction.
        /// Blank dates become DBNull and blank amounts become 0; amounts pass through
        /// ConvertToDecimal.
        /// </summary>
        protected void SaveIRRefund()
        {
            Dictionary<string, object> Data, Condition;
            CommonAdapter adt = new CommonAdapter();

            for (int i = 0; i < gvRefund.Rows.Count; i++)
            {
                TextBox txtAddWages = (TextBox)gvRefund.Rows[i].FindControl("txtAddWages");
                TextBox txtFromDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageFromDate");
                TextBox txtToDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageToDate");
                TextBox txtAddPaidDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWagePaidDate");
                TextBox txtRefundInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmpIntRefund");
                TextBox txtRefundAmt = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefund");
                TextBox txtEmperInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperInt");
                TextBox txtEmperAmt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefund");
                TextBox txtRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefundDate");
                TextBox txtEmperRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefundDate");

                Data = new Dictionary<string, object>();
                Condition = new Dictionary<string, object>();

                // DateTime.Parse uses the current culture, the same way ValidateServer read these
                // boxes before this runs.
                if (!string.IsNullOrEmpty(txtFromDate.Text)) { Data.Add("ADD_FROM_DATE", DateTime.Parse(txtFromDate.Text)); }
                else { Data.Add("ADD_FROM_DATE", DBNull.Value); }

                if (!string.IsNullOrEmpty(txtToDate.Text)) { Data.Add("ADD_TO_DATE", DateTime.Parse(txtToDate.Text)); }
                else { Data.Add("ADD_TO_DATE", DBNull.Value); }

                if (!string.IsNullOrEmpty(txtAddPaidDate.Text)) { Data.Add("ADD_PAY_DATE", DateTime.Parse(txtAddPaidDate.Text)); }
                else { Data.Add("ADD_PAY_DATE", DBNull.Value); }

                if (!string.IsNullOrEmpty(txtRefundDate.Text)) { Data.Add("REFUND_EE_DATE", DateTime.Parse(txtRefundDate.Text)); }
                else { Data.Add("REFUND_EE_DATE", DBNull.Value); }

                if (!string.IsNullOrEmpty(txtEmperRefundDate.Text)) { Data.Add("REFUND_ER_DATE", DateTime.Parse(txtEmperRefundDate.Text)); }
                else { Data.Add("REFUND_ER_DATE", DBNull.Value); }

                if (!string.IsNullOrEmpty(txtAddWages.Text)) { Data.Add("ADD_WAGES", ConvertToDecimal(txtAddWages.Text)); }
                else { Data.Add("ADD_WAGES", 0); }

                if (!string.IsNullOrEmpty(txtRefundInt.Text)) { Data.Add("EE_INT", ConvertToDecimal(txtRefundInt.Text)); }
                else { Data.Add("EE_INT", 0); }

                if (!string.IsNullOrEmpty(txtRefundAmt.Text)) { Data.Add("EE_REFUND", ConvertToDecimal(txtRefundAmt.Text)); }
                else { Data.Add("EE_REFUND", 0); }

                if (!string.IsNullOrEmpty(txtEmperInt.Text)) { Data.Add("ER_INT", ConvertToDecimal(txtEmperInt.Text)); }
                else { Data.Add("ER_INT", 0); }

                if (!string.IsNullOrEmpty(txtEmperAmt.Text)) { Data.Add("ER_REFUND", ConvertToDecimal(txtEmperAmt.Text)); }
                else { Data.Add("ER_REFUND", 0); }

                // RECNO must be listed in gvRefund's DataKeyNames, or this lookup fails.
                Condition.Add("RECNO", gvRefund.DataKeys[i]["RECNO"].ToString());

                bResult = adt.UpdateTable(ref DbConn, true, "IRREFUND", Data, Condition);
                // Throws so the surrounding transaction rolls back any rows already updated.
                if (!bResult) { this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg); throw new Exception(DbConn.ErrMsg); }

                btnDelete.Enabled = true;
            }

        }

        /// <summary>
        /// Switches between the IR8S and refund views and rebinds the chosen grid. The panels are
        /// set here and again in gvRefund_PreRender.
        /// </summary>
        protected void rdoSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlDetail.Visible = false;
            pnlRefund.Visible = false;

            OpenDB();

            if (rdoSelect.SelectedValue == "D")
            {
                pnlDetail.Visible = true;
                GetIR8S();
            }
            else
            {
                pnlRefund.Visible = true;
                GetIRRefundRecord();
            }

            // The selection is unchanged, but the move buttons are recomputed because page fields
            // do not persist between requests.
            MoveButtonDisable();
            CloseDB();
        }
    }
}
