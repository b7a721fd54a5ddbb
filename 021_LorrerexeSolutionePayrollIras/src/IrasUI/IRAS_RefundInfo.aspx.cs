/*
 * Lets a user view and edit the refund rows stored in IRREFUND for one employee at a time, within
 * the IRAS batch, revision and company passed on the query string. Each request, Page_Load
 * rebuilds the shared `item` parameter object from the login and payroll session tokens and the
 * query string. On first load it reads the employee list into ViewState, fills the dropdown and
 * binds the grid. Later postbacks move between employees (dropdown or Paginate), create three
 * default rows (New), validate and update rows in a transaction (Save), delete (Delete) or reload
 * (Cancel). Each handler opens DbConn with OpenDB before any adapter call and closes it
 * afterwards, and Session keys "IRAS.EMP_NO", "IRAS.SelectedCompanyCode" and "old_gvRefund" carry
 * state between requests.
 */
using Lorrerex.eSolution.ePayroll.Iras;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_RefundInfo : IrasBasePage
    {
        #region attributes
        /// <summary>
        /// Rows matched by Select on the ViewState employee table; Paginate and MoveButtonDisable
        /// fill it, and both then read dr[0]["ROWNO"] or dr[0]["EMP_NO"].
        /// </summary>
        private DataRow[] dr = null;
        private string sPeriod = string.Empty;
        /// <summary>
        /// Year text that btnDelete_Click puts into the delete audit description.
        /// </summary>
        private string Year = string.Empty;
        /// <summary>
        /// Parameter object rebuilt in every Page_Load and passed to the adapter calls; methods
        /// overwrite item.sEmpNo from the dropdown just before each read or write, so it always
        /// names the employee on screen.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Used for GetEmployeeByEmpCode lookups; several methods declare a local variable also
        /// named adt, which hides this field inside them.
        /// </summary>
        private IRAS_ModifyIR8s adt = new IRAS_ModifyIR8s();
        /// <summary>
        /// Holds the employee table after Employee_GetAll and the refund rows after
        /// GetIRRefundRecord; each of those replaces it with a new DataTable.
        /// </summary>
        private DataTable dt = null;
        private bool bResult = false;

        /// <summary>
        /// ROWNO of the selected employee, set by MoveButtonDisable. A new page object serves each
        /// request, so in a postback event this starts at 0 until that method runs.
        /// </summary>
        private int intCurIndex = 0;
        /// <summary>
        /// Paginate stores the employee row count here, while MoveButtonDisable stores the count
        /// minus one, i.e. the highest ROWNO (10 employees gives 10 and 9).
        /// </summary>
        private int intTotalcount = 0;
        #endregion

        #region Its use to set and get.

        /// <summary>
        /// Employee last chosen on this page, read from Session; an absent or empty entry gives an
        /// empty string. Page_Load, the dropdown handler, Paginate and AddEMP_NOIntoSession write
        /// it.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Company code from the "ComCode" query value, URL-decoded; empty when the parameter is
        /// absent.
        /// </summary>
        private string SelectedCompanyCode
        {
            get
            {
                if (Request.QueryString["ComCode"] != null)
                    return Server.UrlDecode(Request.QueryString["ComCode"]);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Batch indicator from the query string; "O" and "A" are named in Page_Load, "A" and "R"
        /// trigger the submitted check, and any other value is labelled as revised.
        /// </summary>
        private string batch
        {
            get
            {
                if (Request.QueryString["batch"] != null)
                    return Server.UrlDecode(Request.QueryString["batch"]);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Revision number as text; Page_Load parses it with Convert.ToInt16 and
        /// CheckValidateSubmitted with Convert.ToInt32, so a non-numeric value throws
        /// FormatException.
        /// </summary>
        private string revision
        {
            get
            {
                if (Request.QueryString["revision"] != null)
                    return Server.UrlDecode(Request.QueryString["revision"]);
                else
                    return string.Empty;
            }
        }

        #endregion Its use to set and get.

        #region Form Event & methods.

        /// <summary>
        /// Runs on every request, postbacks included, so the item fields are always current before
        /// any button handler runs; database work here happens only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // This local EMSGlobal hides the adt field for the rest of Page_Load; its query result
            // in sUquery is replaced later by EMSGlobal.UserQuery().
            EMSGlobal adt = new EMSGlobal();

            // Both keys are cleared on every request, and IRAS.BATCH is set again below only for
            // batch "O" or "A", so for other batches it stays null.
            Session["IRAS.BATCH"] = null;
            Session["success_year_off_assessment"] = null;

            // LoginToken and PayrollToken must be in Session here; these casts are dereferenced
            // before the null checks further down.
            item.sYear = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            // For year "2024" this parses "01/01/2024" and "31/12/2024" with the current culture,
            // giving the first and last day of the login year.
            item.dFromDate = System.Convert.ToDateTime("01/01/" + item.sYear); // Join Work Earlier date
            item.dToDate = System.Convert.ToDateTime("31/12/" + item.sYear); // Not Join Work Last date
            // Period keys are year plus two-digit month, e.g. "202401" to "202412".
            item.sFromPeriod = item.sYear + "01"; // Join Period
            item.sToPeriod = item.sYear + "12"; // Not JOIn Period;
            item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery.ToString().Trim(); // User Right Query
            item.sUquery = adt.EmsGlobalQuery(); // Emsglobal
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.UDRecordType = "A8S";
            item.sPARAM = "";

            // An employee passed by the calling page is written to Session, so the first-load
            // selection below picks that employee when the dropdown contains it.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }

            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
            }

            // Only the original and amendment batches are kept in Session; the label below shows
            // "Revised" for every other value, "R" included.
            if (batch == "O" || batch == "A")
                Session["IRAS.BATCH"] = batch;

            if (batch == "O")
            {
                lblRecordType.Text = "Record Type - Original Record";
            }
            else if (batch == "A")
            {
                lblRecordType.Text = "Record Type - Amendment Record";
            }
            else
            {
                lblRecordType.Text = "Record Type - Revised Record";
            }

            lblSelectedCompany.Text = SelectedCompanyCode;

            item.sBatchIndicator = batch;
            // Empty revision becomes 0, while "2" becomes 2; CheckValidateSubmitted instead treats
            // an empty revision as 1.
            item.iRevision = revision != string.Empty ? Convert.ToInt16(revision) : 0;
            item.sTableName = "IRREFUND";

            // Session company wins only when the query string has no ComCode. Otherwise the query
            // value, even if empty, is used and written back to Session, e.g. ComCode "C1"
            // replaces a stored "C2".
            if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty && SelectedCompanyCode == string.Empty)
                item.sCompanyCode = Session["IRAS.SelectedCompanyCode"].ToString();
            else
            {
                item.sCompanyCode = SelectedCompanyCode;
                Session["IRAS.SelectedCompanyCode"] = SelectedCompanyCode;
            }

            // Replaces the value set earlier from the EMSGlobal instance.
            item.sUquery = EMSGlobal.UserQuery(); // Emsglobal

            item.IsMcoVersion = true;

            // Employee, cycle and period come from the static LoginSession, not from the token
            // object being checked.
            if ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"] != null)
            {
                item.sEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;
                item.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                item.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sUserID = PayrollSession.sUserId;
            }

            // The database is only touched on the first load; postbacks rely on ViewState for the
            // employee list and the grid.
            if (!Page.IsPostBack)
            {
                OpenDB();

                // Employee_GetAll stores the table in ViewState first, so ddlEmployee_DataBind
                // reuses it instead of querying a second time.
                Employee_GetAll();
                ddlEmployee_DataBind(); // To Populate Employee List

                // If the session employee is in the list it is selected; otherwise the dropdown's
                // default (first) item stays selected and is written to Session.
                if (ddlEmployee.Items.Count > 0)
                {
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        ddlEmployee.SelectedValue = EMP_NO;
                    else
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }

                // Order matters: GetIRRefundRecord sets the button states from the grid,
                // MoveButtonDisable needs the dropdown selection, and CheckValidateSubmitted may
                // then override btnNew.
                GetIRRefundRecord();
                MoveButtonDisable();
                CheckValidateSubmitted();

                CloseDB();
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
            }

            // Called on every request, after the first-load block.
            base.JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Records the employee so later requests can select it again through EMP_NO.
        /// </summary>
        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Creates the three default refund rows only when the grid is empty, then rebinds.
        /// GenerateRFundDefault also checks the database itself before inserting.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                btnCancel.Enabled = true;
                AuditAdapter OAdt = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
                bool bGenerateblank = false;

                item.sEmpNo = ddlEmployee.SelectedValue;

                // A grid with rows means records already exist for this employee and batch, so
                // nothing is inserted.
                if (gvRefund.Rows.Count == 0)
                {
                    GenerateRFundDefault();
                    GetIRRefundRecord();
                }
            }
            catch (Exception ex)
            {
                DbConn.TransRollback();
                CloseDB();
                // Only the message of the caught exception is carried into the new exception.
                throw new Exception(ex.Message);
            }

            // Set after the try block, overriding the states GetIRRefundRecord chose.
            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = true;
            btnCancel.Enabled = true;

            CloseDB();
        }

        /// <summary>
        /// Runs inside one transaction: validate every grid row, update all rows, then commit. On a
        /// validation message the user sees it and no row is saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string sMsg = "";
            OpenDB();
            try
            {
                DbConn.TransBegin();

                // ValidateServer returns the first failing rule as text, or an empty string when
                // every row passes.
                sMsg = ValidateServer();
                if (sMsg != string.Empty)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sMsg);
                    return;
                }

                // Page.IsValid also reflects CustomValidator, which ValidateServer sets false on
                // failure, and any other validators on the page.
                if (Page.IsValid)
                {
                    SaveIRRefund();

                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
                }

                // Commit follows the row updates; any exception in the try block leads to
                // rollback, CloseDB and a new exception carrying only the message.
                DbConn.TransCommit();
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
        /// Deletes the selected employee's refund records through DeleteIRRefund2026, writes one
        /// audit entry and rebinds the grid. An empty grid afterwards re-enables New.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            FormsAdapter adt = new FormsAdapter();
            AuditAdapter Oadt = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            OpenDB();
            // item.sEmpNo must name the dropdown selection before the delete call, since the
            // adapter receives item.
            item.sEmpNo = ddlEmployee.SelectedValue;
            bResult = adt.DeleteIRRefund2026(ref DbConn, item);
            // On failure the database error text is thrown after closing the connection, and no
            // audit entry is written.
            if (!bResult)
            {
                CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }

            Lorrerex.eSolution.ePayroll.BO.Audit objAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            objAudit.NewValue = "";
            objAudit.Description = SelectedCompanyCode + " - YEAR : " + Year;
            objAudit.Operation = "DELETE";
            objAudit.Otherdesciption = "Delete Modify IR8S";
            objAudit.TableName = "IRREFUND";
            InsertAuditTrail(objAudit, Oadt);

            try
            {
                // Rebinding after the delete sets the buttons from whatever rows remain.
                GetIRRefundRecord();
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            CloseDB();
        }

        /// <summary>
        /// Discards unsaved grid edits by reloading the rows from the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetIRRefundRecord();
            CloseDB();
        }

        /// <summary>
        /// Looks up the chosen employee into DbConn's "Temp" table and stores its EMP_NO in
        /// Session, then reloads the grid, move buttons and New state. If the lookup fails, only
        /// the error is shown and the grid keeps the previous data.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (!adt.GetEmployeeByEmpCode(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adt.ErrMsg);
                CloseDB();
            }
            else
            {
                // With no matching row, Session keeps the previous employee, but the grid still
                // loads for the dropdown selection.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                GetIRRefundRecord();
                MoveButtonDisable();
                CheckValidateSubmitted();
                CloseDB();
            }
        }

        /// <summary>
        /// Before rendering, registers three client-side arrays holding the ClientID of each row's
        /// wage, from-date and to-date boxes. With three grid rows, each array gets three entries
        /// in row order.
        /// </summary>
        protected void gvRefund_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager cs = Page.ClientScript;

            foreach (GridViewRow row in gvRefund.Rows)
            {
                TextBox txtAddWages = (TextBox)row.FindControl("txtAddWages");
                TextBox txAddWageFromDate = (TextBox)row.FindControl("txtAddWageFromDate");
                TextBox txtAddWageTodate = (TextBox)row.FindControl("txtAddWageToDate");

                cs.RegisterArrayDeclaration("txtAddWages", "'" + txtAddWages.ClientID + "'");
                cs.RegisterArrayDeclaration("txtAddWageFromDate", "'" + txAddWageFromDate.ClientID + "'");
                cs.RegisterArrayDeclaration("txtAddWageToDate", "'" + txtAddWageTodate.ClientID + "'");
            }
        }

        /// <summary>
        /// Fills the dropdown from the ViewState employee table, or from a fresh query when
        /// ViewState has none. Every item's value is the trimmed EMP_NO, so selection and Session
        /// matching work on employee numbers.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();

            ddlEmployee.Items.Clear();

            // On first load Employee_GetAll has already filled ViewState, so this query path runs
            // only if that load failed.
            if (ViewState["TempEmployee"] == null)
            {
                FormsAdapter adt = new FormsAdapter();
                if (!adt.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dt = (DataTable)ViewState["TempEmployee"];
            }

            // Text formats for EMP_NAME "ABC" and EMP_NO "E01": sequence "1" gives "ABC [E01]",
            // "2" gives "ABC", anything else gives "E01 [ABC]".
            if (dt != null && dt.Rows.Count > 0)
            {
                string empName = string.Empty;
                foreach (DataRow row in dt.Rows)
                {
                    // Display by emp_name + emp_no

                    if (PayrollSession.EmployeeDisplaySequence == "1") empName = row["EMP_NAME"].ToString().Trim() + " [" + row["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2") empName = row["EMP_NAME"].ToString().Trim();
                    else empName = row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]";

                    string urowValue = row["EMP_NO"].ToString().Trim();

                    // Display in uppercase if not Auto Uppercase
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        empName = empName.ToUpper();
                    }
                    ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem(empName, urowValue));
                }
            }
        }

        /// <summary>
        /// Loads the employee list, keys it on EMP_NO and keeps it in ViewState for binding and
        /// paging. Paginate and MoveButtonDisable also read a zero-based ROWNO column from this
        /// table.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter adt = new FormsAdapter();
            dt = new DataTable();
            if (!adt.GetAllEmployee(ref DbConn, false, item, ref dt))
            {
                // On failure the error is shown and ViewState is left unset.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // To set the Primary Key for the datatable
                System.Data.DataColumn[] keyColumn = new System.Data.DataColumn[1];
                keyColumn[0] = dt.Columns["EMP_NO"];
                // Setting the key throws if EMP_NO holds duplicate or null values.
                dt.PrimaryKey = keyColumn;

                ViewState["TempEmployee"] = dt;
            }
        }

        /// <summary>
        /// Inserts twelve IR8S rows for the employee, one per month of item.sYear, with every CPF
        /// wage and contribution at zero and REC_ID set to the batch indicator. It stops at the
        /// first failed insert, so earlier months stay inserted.
        /// </summary>
        protected void GenerateBlankData(string empNo, string BatchInd)
        {
            Dictionary<string, object> updateValue;

            FormsAdapter adt = new FormsAdapter();
            AuditAdapter OAdt = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, empNo);

            for (int i = 0; i < 12; i++)
            {
                updateValue = new Dictionary<string, object>();
                updateValue.Add("EMPCODE", empNo);
                // Month index 0..11 becomes 1..12, giving periods such as "202401" through
                // "202412".
                updateValue.Add("PERIOD", GetPeriod((i + 1), item.sYear));
                updateValue.Add("CPFOWWAGE", 0);
                updateValue.Add("OWCPFEMPER", 0);
                updateValue.Add("OWCPFEMPEE", 0);
                updateValue.Add("CPFAWWAGE", 0);
                updateValue.Add("AWCPFEMPER", 0);
                updateValue.Add("AWCPFEMPEE", 0);
                updateValue.Add("REC_ID", BatchInd);

                bResult = adt.InsertTable(ref DbConn, false, "IR8S", updateValue, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "", 0);

                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
        }

        /// <summary>
        /// Joins year and month with a two-digit month: (3, "2024") gives "202403", (11, "2024")
        /// gives "202411". The month range is not checked.
        /// </summary>
        protected string GetPeriod(int month, string year)
        {
            string Period = "";
            if (month < 10)
                return Period = year + "0" + month.ToString();
            else
                return Period = year + month.ToString();
        }

        /// <summary>
        /// Handles the first, previous, next and last buttons through a case-insensitive
        /// CommandArgument. It locates the current employee's ROWNO in the ViewState table, selects
        /// the neighbouring ROWNO, then reloads the grid and the session employee.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            intTotalcount = ((System.Data.DataTable)ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // The first employee always has ROWNO 0.
                    dr = ((System.Data.DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;

                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Finds the current row by EMP_NO, then selects ROWNO minus one; from
                        // ROWNO 4 this selects 3.
                        dr = ((System.Data.DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((System.Data.DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + System.Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;

                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((System.Data.DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        // Same lookup as "prev", stepping to ROWNO plus one; from ROWNO 4 this
                        // selects 5.
                        dr = ((System.Data.DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + System.Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;

                case "last":
                    // With 10 employees this selects ROWNO 9.
                    dr = ((System.Data.DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + System.Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // An unrecognised argument leaves dr null, so an empty value is assigned.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            OpenDB();
            // The grid reloads for the new selection before the session employee and the button
            // states are updated below.
            GetIRRefundRecord();
            if (!adt.GetEmployeeByEmpCode(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adt.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                CheckValidateSubmitted();
                MoveButtonDisable();
                CloseDB();
            }
        }

        /// <summary>
        /// For amendment ("A") or revised ("R") batches, New is enabled only when
        /// ValidateEmployeeSubmitted returns true for the employee, year, batch and revision. Other
        /// batches keep the state GetIRRefundRecord set.
        /// </summary>
        private void CheckValidateSubmitted()
        {
            if (batch == "A" || batch == "R")
            {
                // An empty revision counts as 1 here, while item.iRevision uses 0 for the same
                // case.
                if (!ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), item.sYear, batch, revision == string.Empty ? 1 : Convert.ToInt32(revision)))
                {
                    btnNew.Enabled = false;
                }
                else
                {
                    btnNew.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Enables or greys the four move buttons from the selected employee's ROWNO and the
        /// highest ROWNO. With 5 employees, ROWNO 0 disables First and Previous, and ROWNO 4
        /// disables Next and Last. A single employee disables all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ViewState["TempEmployee"] != null && ((System.Data.DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((System.Data.DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            // No selection sets both values to 0, which disables all four buttons.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((System.Data.DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // Disabled buttons get the "Bw" variant of their CSS class.
            if (intCurIndex == 0)
            {
                btnFirst.Enabled = false;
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
        /// Inserts three blank IRREFUND rows for the selected employee when none exist for that
        /// employee, year and batch indicator. Dates are null, amounts zero, and batch, revision
        /// and company code come from the page. Each insert is followed by an audit entry.
        /// </summary>
        protected void GenerateRFundDefault()
        {
            EMSGlobal Global = new EMSGlobal();
            FormsAdapter OFormsAdapter = new FormsAdapter();
            AuditAdapter OAdt = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            bool bHasRecord = false;

            item.sEmpNo = ddlEmployee.SelectedValue;
            // The existence check keys on employee, year and batch only, so any existing row for
            // them skips creation whatever its revision.
            bResult = Global.CheckHasRecord(ref DbConn, true, ref bHasRecord, "IRREFUND", "EMPCODE", "YEAR1", "REC_ID", item.sEmpNo, item.sYear, item.sBatchIndicator);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else if (!bHasRecord)
            {
                // Grid rows later map to these records through their RECNO data key.
                for (int i = 0; i < 3; i++)
                { // 3 Rows
                    Dictionary<string, object> updateValue = new Dictionary<string, object>()
                    { {"EMPCODE", item.sEmpNo},{"YEAR1", item.sYear},{"ADD_FROM_DATE", System.DBNull.Value},{"ADD_TO_DATE",System.DBNull.Value},
                      {"ADD_PAY_DATE", System.DBNull.Value},{"REFUND_EE_DATE",System.DBNull.Value},{"REFUND_ER_DATE", System.DBNull.Value},
                      {"ADD_WAGES", 0},{"EE_INT",0},{"EE_REFUND", 0},{"ER_INT", 0},{"ER_REFUND", 0}, {"REC_ID", item.sBatchIndicator},{"REVISION", item.iRevision},
                      {"COMPANYCODE",lblSelectedCompany.Text}};

                    // On failure the loop stops after a rollback and CloseDB, so earlier rows of
                    // this loop may already have been inserted.
                    bResult = OFormsAdapter.InsertTable(ref DbConn, false, "IRREFUND", updateValue, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "", 0);

                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    // To Save Audit Trail
                    Audit objAudit = new Audit();
                    // For company "C1", row 1 and year 2024 this gives "C1 - Row : 1YEAR : 2024".
                    objAudit.Description = SelectedCompanyCode + " - Row : " + (i + 1).ToString() + "YEAR : " + item.sYear;
                    objAudit.Operation = "INSERT";
                    // Adds batch and revision, e.g. "Insert Refund Details - A (0)".
                    objAudit.Otherdesciption = "Insert Refund Details - " + item.sBatchIndicator + " (" + item.iRevision + ")";
                    objAudit.TableName = "IRREFUND";
                    InsertAuditTrail(updateValue, objAudit, OAdt, null);
                }
            }
        }

        /// <summary>
        /// Reads the selected employee's refund rows through GetIRRefund2026 using item, binds them
        /// to the grid and sets the action buttons. It also keeps the table in Session for
        /// SaveIRRefund's audit before-image.
        /// </summary>
        protected void GetIRRefundRecord()
        {
            FormsAdapter adt = new FormsAdapter();
            dt = new System.Data.DataTable();
            item.sEmpNo = ddlEmployee.SelectedValue;
            bResult = adt.GetIRRefund2026(ref DbConn, ref dt, item);
            if (!bResult)
            {
                CloseDB();
                // The connection is closed before throwing; the callers' own catch blocks may then
                // roll back and close again.
                throw new Exception(adt.ErrMsg);
            }
            // Replaced on every load, so row i of this table matches grid row i when SaveIRRefund
            // writes the audit.
            Session["old_gvRefund"] = dt;
            gvRefund.DataSource = dt;
            gvRefund.DataBind();

            // To manage Buttons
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

            // To Set Data to controls
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the employee interest and refund amounts and the employer refund amount
                // stay editable; the seven boxes below are read-only for every row.
                for (int i = 0; i < gvRefund.Rows.Count; i++)
                {
                    TextBox txtAddWages = (TextBox)gvRefund.Rows[i].FindControl("txtAddWages");
                    TextBox txtWageFromDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageFromDate");
                    TextBox txtWageToDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageToDate");
                    TextBox txtWagePaidDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWagePaidDate");
                    TextBox txtEmperInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperInt");
                    TextBox txtEmpRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefundDate");
                    TextBox txtEmperRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefundDate");

                    // txtAddWages and txtWagePaidDate are disabled all the times.
                    txtAddWages.Enabled = false;
                    txtWageFromDate.Enabled = false;
                    txtWageToDate.Enabled = false;
                    txtWagePaidDate.Enabled = false;
                    txtEmperInt.Enabled = false;
                    txtEmpRefundDate.Enabled = false;
                    txtEmperRefundDate.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Checks every grid row in order and returns the first failing rule's message after
        /// shading that field pink. It returns an empty string when all rows pass. Double.Parse and
        /// DateTime.Parse use the current culture and throw FormatException on unreadable text.
        /// </summary>
        protected string ValidateServer()
        {
            // Cleared first, so the final return is empty unless a rule fails.
            CustomValidator.ErrorMessage = "";
            for (int i = 0; i < gvRefund.Rows.Count; i++)
            {
                TextBox txtAddWages = (TextBox)gvRefund.Rows[i].FindControl("txtAddWages");
                TextBox txtWageFromDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageFromDate");
                TextBox txtWageToDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageToDate");
                TextBox txtWagePaidDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWagePaidDate");
                TextBox txtEmpIntRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpIntRefund");
                TextBox txtEmpRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefund");
                TextBox txtEmpInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperInt");
                TextBox txtEmpRefund1 = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefund");
                TextBox txtEmployeeRefDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefundDate");
                TextBox txtermployerRefDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefundDate");

                // Initialize Style for backcoloring of controls when validation fails.
                txtWageFromDate.Attributes.Add("style", "background-color:white");
                txtWageToDate.Attributes.Add("style", "background-color:white");
                txtWagePaidDate.Attributes.Add("style", "background-color:white");
                txtEmpIntRefund.Attributes.Add("style", "background-color:white");
                txtEmpRefund.Attributes.Add("style", "background-color:white");
                txtEmployeeRefDate.Attributes.Add("style", "background-color:white");
                txtEmpRefund1.Attributes.Add("style", "background-color:white");
                txtAddWages.Attributes.Add("style", "background-color:white");

                // With wages present and all three dates empty, only a positive amount fails; a
                // zero amount with no dates is accepted.
                if (txtAddWages.Text != string.Empty)
                {
                    if (txtWageFromDate.Text == "" && txtWageToDate.Text == "" && txtWagePaidDate.Text == "")
                    {
                        if (Double.Parse(txtAddWages.Text) > 0)
                        {
                            CustomValidator.IsValid = false;

                            if (txtWageFromDate.Text == "") { txtWageFromDate.Attributes.Add("style", "background-color:pink"); }
                            if (txtWageToDate.Text == "") { txtWageToDate.Attributes.Add("style", "background-color:pink"); }
                            if (txtWagePaidDate.Text == "") { txtWagePaidDate.Attributes.Add("style", "background-color:pink"); }

                            return CustomValidator.ErrorMessage = "Additional wages From Date, To Date, Payment Date must not be blank!";
                        }
                    }
                    else
                    {
                        // Once any date is entered, a positive amount still needs both From and To
                        // dates.
                        if (txtWageFromDate.Text == "" || txtWageToDate.Text == "")
                        {
                            if (Double.Parse(txtAddWages.Text) > 0)
                            {
                                CustomValidator.IsValid = false;

                                txtWageFromDate.Attributes.Add("style", "background-color:pink");
                                txtWageToDate.Attributes.Add("style", "background-color:pink");

                                return CustomValidator.ErrorMessage = "OW or AW Wages From/To Date must not be blank.!";
                            }
                        }

                        if (txtWageFromDate.Text != string.Empty)
                        {
                            // For year 2024, From and To must fall within 2024, while the paid
                            // date may be 2024 or later.
                            if (!(DateTime.Parse(txtWageFromDate.Text).Year == Convert.ToInt16(item.sYear)))
                            {
                                CustomValidator.IsValid = false;
                                txtWageFromDate.Attributes.Add("style", "background-color:pink");
                                return CustomValidator.ErrorMessage = "OW or AW Wages From Date must be within " + item.sYear;
                            }
                        }
                        if (txtWageToDate.Text != string.Empty)
                        {
                            if (!(DateTime.Parse(txtWageToDate.Text).Year == Convert.ToInt16(item.sYear)))
                            {
                                CustomValidator.IsValid = false;
                                txtWageToDate.Attributes.Add("style", "background-color:pink");
                                return CustomValidator.ErrorMessage = "OW or AW Wages To Date must be within " + item.sYear;
                            }
                        }

                        if (txtWagePaidDate.Text != string.Empty)
                        {
                            if (DateTime.Parse(txtWagePaidDate.Text).Year < Convert.ToInt16(item.sYear))
                            {
                                CustomValidator.IsValid = false;
                                txtWagePaidDate.Attributes.Add("style", "background-color:pink");
                                return CustomValidator.ErrorMessage = "OW or AW Wages paid date must not be earlier year of " + item.sYear;
                            }
                        }

                        // With all three dates filled, an amount of exactly 0 fails.
                        if (txtWageFromDate.Text != "" && txtWageToDate.Text != "" && txtWagePaidDate.Text != "")
                        {
                            if (Double.Parse(txtAddWages.Text) == 0)
                            {
                                CustomValidator.IsValid = false;

                                txtAddWages.Attributes.Add("style", "background-color:pink");
                                return CustomValidator.ErrorMessage = "Additional Wages must not be blank or (0)!";
                            }
                        }
                        if (txtWageFromDate.Text != "" && txtWageToDate.Text != "")
                        {
                            // The range must be strictly increasing: From 2024-03-01 with To
                            // 2024-03-01 fails.
                            if (DateTime.Parse(txtWageFromDate.Text) >= DateTime.Parse(txtWageToDate.Text))
                            {
                                CustomValidator.IsValid = false;

                                txtWageToDate.Attributes.Add("style", "background-color:pink");
                                return CustomValidator.ErrorMessage = "OW or AW Wages To Date must be greater than From Date!";
                            }
                        }

                        if (txtWageToDate.Text != "" && txtWagePaidDate.Text != "")
                        {
                            // The paid date may equal the To date but not precede it: To
                            // 2024-03-31 with paid 2024-03-28 fails.
                            if (DateTime.Parse(txtWagePaidDate.Text) < DateTime.Parse(txtWageToDate.Text))
                            {
                                CustomValidator.IsValid = false;

                                txtWagePaidDate.Attributes.Add("style", "background-color:pink");
                                return CustomValidator.ErrorMessage = "OW or AW Wages Paid Date must be greater than or equal to To Date!";
                            }
                        }
                    }
                }
                else
                {
                    if (txtWageFromDate.Text == "" || txtWageToDate.Text == "")
                    {
                        if (Double.Parse(txtAddWages.Text) > 0)
                        {
                            CustomValidator.IsValid = false;

                            if (txtWageFromDate.Text == "") { txtWageFromDate.Attributes.Add("style", "background-color:pink"); }
                            if (txtWageToDate.Text == "") { txtWageToDate.Attributes.Add("style", "background-color:pink"); }
                            if (txtWagePaidDate.Text == "") { txtWagePaidDate.Attributes.Add("style", "background-color:pink"); }

                            return CustomValidator.ErrorMessage = "Additional wages From Date, To Date, Payment Date must not be blank!";
                        }
                    }
                }

                // Applies whatever the wage amount: a paid date requires both From and To dates.
                if (txtWagePaidDate.Text != string.Empty)
                {
                    if (txtWageFromDate.Text == "" || txtWageToDate.Text == "")
                    {
                        CustomValidator.IsValid = false;

                        txtWageFromDate.Attributes.Add("style", "background-color:pink");
                        txtWageToDate.Attributes.Add("style", "background-color:pink");

                        return CustomValidator.ErrorMessage = "OW or AW Wages From/To Date must not be blank.!";
                    }
                }

                // Empty amounts are written back as "0" into the boxes themselves, so SaveIRRefund
                // later reads "0" rather than an empty string.
                if (txtEmpIntRefund.Text == string.Empty) txtEmpIntRefund.Text = "0";
                if (txtEmpRefund.Text == string.Empty) txtEmpRefund.Text = "0";
                if (txtEmpInt.Text == string.Empty) txtEmpInt.Text = "0";
                if (txtEmpRefund1.Text == string.Empty) txtEmpRefund1.Text = "0";

                // Both branches apply the same year check, so an employee refund date before the
                // assessment year fails whatever the amounts are.
                if (Double.Parse(txtEmpIntRefund.Text) > 0 && Double.Parse(txtEmpRefund.Text) > 0)
                {
                    if (txtEmployeeRefDate.Text != "")
                    {
                        if (DateTime.Parse(txtEmployeeRefDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtEmployeeRefDate.Attributes.Add("style", "background-color:pink");
                            return CustomValidator.ErrorMessage = "Employee Reund Date must not be earlier year of " + item.sYear;
                        }
                    }
                }
                else
                {
                    if (txtEmployeeRefDate.Text != "")
                    {
                        if (DateTime.Parse(txtEmployeeRefDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtEmployeeRefDate.Attributes.Add("style", "background-color:pink");
                            return CustomValidator.ErrorMessage = "Employee Refund Date must not be earlier year of " + item.sYear;
                        }
                    }
                }

                // As above for the employer side: a refund date earlier than item.sYear fails in
                // either branch.
                if (Double.Parse(txtEmpInt.Text) > 0 && Double.Parse(txtEmpRefund1.Text) > 0)
                {
                    if (txtermployerRefDate.Text != "")
                    {
                        if (DateTime.Parse(txtermployerRefDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtermployerRefDate.Attributes.Add("style", "background-color:pink");
                            return CustomValidator.ErrorMessage = "Employer Refund Date must not be earlier year of " + item.sYear;
                        }
                    }
                }
                else
                {
                    if (txtermployerRefDate.Text != "")
                    {
                        if (DateTime.Parse(txtermployerRefDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtermployerRefDate.Attributes.Add("style", "background-color:pink");
                            return CustomValidator.ErrorMessage = "Employer Refund Date must not be earlier year of " + item.sYear;
                        }
                    }
                }

            }
            return CustomValidator.ErrorMessage;
        }

        /// <summary>
        /// Updates each grid row's IRREFUND record, keyed by the row's RECNO plus batch indicator
        /// and revision. Empty date boxes become DBNull and empty amount boxes 0. Each update is
        /// audited against the matching row of the table GetIRRefundRecord kept in Session.
        /// </summary>
        protected void SaveIRRefund()
        {

            Dictionary<string, object> updateValue, wherePara;
            // Row i of this table is the before-image for grid row i, since both came from the
            // same bind.
            DataTable odt = (Session["old_gvRefund"] != null) ? (System.Data.DataTable)Session["old_gvRefund"] : null;
            FormsAdapter OFormsAdapter = new FormsAdapter();
            AuditAdapter OAdt = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            for (int i = 0; i < gvRefund.Rows.Count; i++)
            {
                TextBox txtAddWages = (TextBox)gvRefund.Rows[i].FindControl("txtAddWages");
                TextBox txtWageFromDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageFromDate");
                TextBox txtWageToDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageToDate");
                TextBox txtWagePaidDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWagePaidDate");
                TextBox txtEmpIntRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpIntRefund");
                TextBox txtEmpRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefund");
                TextBox txtEmpInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperInt");
                TextBox txtEmpRefund1 = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefund");
                TextBox txtEmpRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefundDate");
                TextBox txtEmperRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefundDate");


                updateValue = new Dictionary<string, object>();
                wherePara = new Dictionary<string, object>();

                // Non-empty dates are parsed with DateTime.Parse in the current culture, matching
                // how ValidateServer parsed them.
                if (!string.IsNullOrEmpty(txtWageFromDate.Text))
                {
                    updateValue.Add("ADD_FROM_DATE", DateTime.Parse(txtWageFromDate.Text));
                }
                else
                {
                    updateValue.Add("ADD_FROM_DATE", System.DBNull.Value);
                }

                if (!string.IsNullOrEmpty(txtWageToDate.Text))
                {
                    updateValue.Add("ADD_TO_DATE", DateTime.Parse(txtWageToDate.Text));
                }
                else
                {
                    updateValue.Add("ADD_TO_DATE", System.DBNull.Value); ;
                }

                if (!string.IsNullOrEmpty(txtWagePaidDate.Text))
                {
                    updateValue.Add("ADD_PAY_DATE", DateTime.Parse(txtWagePaidDate.Text));
                }
                else
                {
                    updateValue.Add("ADD_PAY_DATE", System.DBNull.Value);
                }

                if (!string.IsNullOrEmpty(txtEmpRefundDate.Text))
                {
                    updateValue.Add("REFUND_EE_DATE", DateTime.Parse(txtEmpRefundDate.Text));
                }
                else
                {
                    updateValue.Add("REFUND_EE_DATE", System.DBNull.Value);
                }

                if (!string.IsNullOrEmpty(txtEmperRefundDate.Text))
                {
                    updateValue.Add("REFUND_ER_DATE", DateTime.Parse(txtEmperRefundDate.Text));
                }
                else
                {
                    updateValue.Add("REFUND_ER_DATE", System.DBNull.Value);
                }

                // Amounts go through ConvertToDecimal; ValidateServer has already replaced empty
                // interest and refund boxes with "0".
                if (!string.IsNullOrEmpty(txtAddWages.Text))
                {
                    updateValue.Add("ADD_WAGES", ConvertToDecimal(txtAddWages.Text));
                }
                else
                {
                    updateValue.Add("ADD_WAGES", 0);
                }

                if (!string.IsNullOrEmpty(txtEmpIntRefund.Text))
                {
                    updateValue.Add("EE_INT", ConvertToDecimal(txtEmpIntRefund.Text));
                }
                else
                {
                    updateValue.Add("EE_INT", 0);
                }

                if (!string.IsNullOrEmpty(txtEmpRefund.Text))
                {
                    updateValue.Add("EE_REFUND", ConvertToDecimal(txtEmpRefund.Text));
                }
                else
                {
                    updateValue.Add("EE_REFUND", 0);
                }

                if (!string.IsNullOrEmpty(txtEmpInt.Text))
                {
                    updateValue.Add("ER_INT", ConvertToDecimal(txtEmpInt.Text));
                }
                else
                {
                    updateValue.Add("ER_INT", 0);
                }

                if (!string.IsNullOrEmpty(txtEmpRefund1.Text))
                {
                    updateValue.Add("ER_REFUND", ConvertToDecimal(txtEmpRefund1.Text));
                }
                else
                {
                    updateValue.Add("ER_REFUND", 0);
                }

                updateValue.Add("COMPANYCODE", lblSelectedCompany.Text);
                // RECNO comes from the grid's DataKeys, so the grid must declare RECNO as a data
                // key.
                wherePara.Add("RECNO",gvRefund.DataKeys[i]["RECNO"].ToString() );
                wherePara.Add("REC_ID", item.sBatchIndicator);
                wherePara.Add("REVISION", item.iRevision);

                bResult = OFormsAdapter.UpdateTable(ref DbConn, true, "IRREFUND", updateValue, wherePara, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "", 0);

                // On failure the loop stops; rows before this one are already updated within the
                // open transaction.
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                btnDelete.Enabled = true;

                // To Save Audit Trail
                Audit objAudit = new Audit();
                objAudit.Description = SelectedCompanyCode + " - Row : " + (i + 1).ToString() + "YEAR : " + item.sYear;
                objAudit.Operation = "UPDATE";
                objAudit.Otherdesciption = "Update Refund Details - " + item.sBatchIndicator;
                objAudit.TableName = "IRREFUND";
                // Passing the stored row gives the audit trail both old and new values for this
                // record.
                InsertAuditTrail(updateValue, objAudit, OAdt, odt.Rows[i]);
            }
        }

        #endregion Form Event & methods.
    }
}
