/*
 * Maintains links between pairs of employee numbers, each with an optional hired date, kept in the
 * EMPMERGE table per company and year and edited through a grid. Page_Load rebuilds the shared
 * item context from session tokens on every request: login year, period range and company code. On
 * first load it also fills the company list and the grid. Each button handler opens DbConn, calls
 * helpers that use it by reference, then closes it. Save and Generate go through SaveGrid, which
 * checks every grid row, then replaces all stored rows for the company and year and writes audit
 * entries. Clear All deletes only checked rows, and Report renders the grid's current values into
 * an Excel template and streams it as a PDF.
 */
using System;
using System.Data;
using System.IO;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using BO = Lorrerex.eSolution.ePayroll.BO;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Data.OleDb;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public class LinkedEmployee : IrasBasePage
    {
        protected HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Label Label1;
        protected Label lblCompReg;
        protected Label lblCompanyRegistration;
        protected Button btnAddNew;
        protected Button btnSave;
        protected Button btnClearAll;
        protected Button btnCancel;
        protected Label lblCompanyCode;
        protected DropDownList ddlCompanyCodeByRcbNo;
        protected Button btnReport;
        protected Button btnGenerate;
        protected CheckBox chkCheckAll;
        protected HtmlGenericControl divGrid;
        protected GridView gvLinkedEmp;
        protected Button btnEmploeeLoadData;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label Label11;
        protected HtmlGenericControl IFrameEmpSearch; // the frame: Mono has no HtmlIframe
        protected Button Button5;
        protected Button btnFakeEmpSearch;

        private DataRow[] dr = null;

        string sPeriod = string.Empty;

        string Year = string.Empty;

        /// <summary>
        /// Per-request context that the adapters read. Page_Load refills it on every request.
        /// SaveGrid replaces it with a fresh object per grid row, so after a save it holds only the
        /// last row's employee numbers, company and year.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Last table loaded or generated for the grid. GetEmpMergeRecord fills it through the
        /// adapter's ref parameter, and btnAddNew restores it from ViewState.
        /// </summary>
        DataTable dt = null;

        private string sErrorMsg = "";
        private bool bResult = false;

        private string SESSION_SelectedCompanyCode
        {
            get
            {
                // Yields an empty string both when the session key is missing and when it holds an
                // empty value, so callers need only one comparison.
                return (Session["IRAS.SelectedCompanyCode"] != null ? (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty ? Session["IRAS.SelectedCompanyCode"].ToString() : string.Empty) : string.Empty);
            }
        }

        private string EMP_NO
        {
            get
            {
                // Returns the session value only when it is present and non-empty, otherwise an
                // empty string.
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                return string.Empty;
            }
        }

        #region Page Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request, postbacks included, before any early return below.
            Session["success_year_off_assessment"] = null;
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                #region MCO Version
                // The MCO setting picks how the company is chosen. Below 2017 it comes from the
                // payroll token's company code, and from 2017 on it comes from the company
                // registration number set up in a dialog page.
                if (PayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                    {
                        item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                        // A token company of "ALL" means no single company is chosen. The
                        // selection dialog is shown and loading stops here, so the grid is not
                        // filled.
                        if (item.sCompanyCode.ToUpper() == "ALL")
                        {
                            JQueryDialogDataSelection();
                            return;
                        }
                        JQueryDialogDataSelection("opener");
                    }
                    else
                    {
                        // Without a registration number no company list can be built. The setup
                        // page opens in a dialog and the rest of the load is skipped.
                        if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                        {
                            JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fadeIn, JQueryUIEffectHide.fadeOut, "IRAS_UENSetup.aspx");
                            return;
                        }
                        else
                        {
                            JQueryDialogAppendIFrame("openerUen", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fadeIn, JQueryUIEffectHide.fadeOut, "IRAS_UENSetup.aspx");
                        }
                    }
                }
                #endregion
                #region Not MCO Version
                else
                {
                    item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        JQueryDialogDataSelection();
                        return;
                    }
                    JQueryDialogDataSelection("opener");
                }
                #endregion
            }


            EMSGlobal emsGlobal = new EMSGlobal();
            // The date literals are day-first, so Convert.ToDateTime needs a culture that reads
            // dd/MM. For year 2024 this gives 01 Jan 2024 to 31 Dec 2024 and the periods "202401"
            // to "202412".
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = emsGlobal.EmsGlobalQuery();
            // The employee number, cycle and period copied here also feed the AuditAdapter that
            // SaveGrid and DaleteEmpMerg create.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sEmpNo = LoginSession.EmpNo;
                item.sCycle = LoginSession.Cycle;
                item.sPeriod = LoginSession.Period;
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sUserID = PayrollSession.sUserId;
            }
            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            // In MCO mode the registration labels are shown and filled. Otherwise the company
            // dropdown and its label are hidden, because the company comes from the token.
            if (item.IsMcoVersion)
            {
                this.lblCompReg.Visible = true;
                this.lblCompanyRegistration.Visible = true;
                this.lblCompanyRegistration.Text = PayrollSession.CompanyRegistrationNumber;
            }
            else
            {
                this.lblCompanyCode.Visible = false;
                this.ddlCompanyCodeByRcbNo.Visible = false;
                this.lblCompReg.Visible = false;

            }

            if (!IsPostBack)
            {
                #region OnFirstLoad
                OpenDB();
                if (item.IsMcoVersion)
                {
                    DataTable dtCompanyCodeByRCBNo = new DataTable();
                    CommonAdapter commonAdapter = new CommonAdapter();

                    // Loads the companies that share the session's registration number. On failure
                    // the error is shown and the connection is closed before returning, so the
                    // grid stays unbound.
                    if (!commonAdapter.LoadCompanyByUEN(ref DbConn, false, ref dtCompanyCodeByRCBNo, PayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dtCompanyCodeByRCBNo.Rows.Count > 0)
                        {
                            DataColumn col = dtCompanyCodeByRCBNo.Columns.Add("DESC_CODE");
                            // Builds a display column from the second and first columns, for
                            // example name "Alpha" and code "A01" give "Alpha [A01]". The sort
                            // applies through DefaultView, which is what a bound DataTable
                            // exposes.
                            col.Expression = dtCompanyCodeByRCBNo.Columns[1].ColumnName + "+' ['+" + dtCompanyCodeByRCBNo.Columns[0].ColumnName + "+']'";

                            dtCompanyCodeByRCBNo.DefaultView.Sort = dtCompanyCodeByRCBNo.Columns[1].ColumnName + " ASC";
                        }
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dtCompanyCodeByRCBNo;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // Restores the company picked on an earlier visit when it is still in the
                    // list. Otherwise the first entry is used. Either way item.sCompanyCode
                    // follows the dropdown so GetEmpMergeRecord loads that company.
                    if (SESSION_SelectedCompanyCode != string.Empty)
                    {
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                        {
                            ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                        }
                        else
                        {
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else
                    {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }

                }
                else
                {
                    // Outside MCO mode the hidden dropdown holds the token's company code as its
                    // only entry, so SaveGrid and the other handlers can still read a selected
                    // value.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                GetEmpMergeRecord();

                CloseDB();
                #endregion

            }

            // Runs on every request. In MCO mode the dropdown's current value becomes the company
            // code, and it is stored in session when nothing was remembered yet.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                else
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    Session["IRAS.SelectedCompanyCode"] = ddlCompanyCodeByRcbNo.SelectedValue;
                }
            }
            else
            {


                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                // Outside MCO mode an "ALL" token company stops the request with a warning before
                // the confirm dialog is registered.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            JqueryConfirmDialog(85);
        }
        #endregion

        #region Method

        /// <summary>
        /// Returns true only when every row passed the checks and was inserted. Callers reload the
        /// grid afterwards, because a failure can leave the table partly rewritten.
        /// </summary>
        protected bool SaveGrid()
        {
            CommonAdapter commAdap = new CommonAdapter();
            EMSGlobal emsGlobal = new EMSGlobal();

            AuditAdapter Aud = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);
            // Snapshot of the rows as last loaded by GetEmpMergeRecord. It is compared by row
            // position to decide whether each saved row is logged as an UPDATE or as an INSERT.
            DataTable dtGetBeforeEditGrid = (this.Session["old_object"] != null ? (DataTable)this.Session["old_object"] : null);

            //For Checking Employee First Start
            for (int i = 0; i < gvLinkedEmp.Rows.Count; i++)
            {
                item = new CommonClass();

                HtmlInputText txtEmpNo = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpNo");
                HtmlInputText txtLinkedToEmp = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmp");
                TextBox txtHiredDate = (TextBox)gvLinkedEmp.Rows[i].FindControl("txtHiredDate");

                string sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();

                // A row is rejected only when both the linked employee number and the hired date
                // are blank. Either one alone is enough to pass.
                if (txtLinkedToEmp.Value.Trim() == String.Empty && txtHiredDate.Text.Trim() == String.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee Number / Hired Date cannot be blank.");
                    return false;
                }

                DateTime dHiredCheck;
                if (txtHiredDate.Text != "" && !DateTime.TryParse(txtHiredDate.Text, out dHiredCheck))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Hired Date is not a valid date.");
                    return false;
                }

                item.sEmpNo = txtEmpNo.Value;
                item.sEmp2 = txtLinkedToEmp.Value;
                // The company comes from the dropdown in MCO mode and from the session otherwise.
                // The delete below reuses the company and year of the last checked row.
                item.sCompanyCode = PayrollSession.IsMcoVersion == "1" ? this.ddlCompanyCodeByRcbNo.SelectedValue : PayrollSession.sCompanyCode;
                item.sYear = sYear;

                if (txtEmpNo.Value.Trim() != string.Empty)
                {
                    // Only the first employee number is looked up, and any result other than 2 is
                    // rejected. Rows with a blank first number skip the lookup.
                    int result = commAdap.HasEmployee(ref DbConn, true, item);
                    if (result != 2)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee Number not found in Employee Table.");
                        return false;
                    }
                }

            }
            //For Checking Employee First End

            var arrParameterDelete = new System.Collections.Generic.Dictionary<string, object>();
            // Uses item as left by the last loop pass. When the grid has no rows, item is still
            // the Page_Load context, so its company and year are used and nothing is reinserted.
            arrParameterDelete.Add("COMPANYCODE", item.sCompanyCode);
            arrParameterDelete.Add("YEAR", item.sYear);

            // Every stored link for the company and year is removed and then recreated from the
            // grid. An insert failure after this point does not restore the deleted rows within
            // this method.
            bResult = commAdap.DeleteTable(ref DbConn, true, "EMPMERGE", arrParameterDelete);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }
            else
            {
                for (int i = 0; i < gvLinkedEmp.Rows.Count; i++)
                {
                    HtmlInputText txtEmpNo = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpNo");
                    HtmlInputText txtLinkedToEmp = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmp");
                    TextBox txtHiredDate = (TextBox)gvLinkedEmp.Rows[i].FindControl("txtHiredDate");

                    // The year is re-read from the login token instead of item, because item now
                    // belongs to the last row checked.
                    string sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();

                    var arrParameter = new System.Collections.Generic.Dictionary<string, object>();
                    arrParameter.Add("EMP_NO", txtEmpNo.Value);
                    arrParameter.Add("EMP_NO2", txtLinkedToEmp.Value);
                    if (txtHiredDate.Text != "")
                    {
                        // Convert.ToDateTime uses the current culture, so the text box must hold a
                        // date in the server's format. Unparseable values are rejected by the
                        // check loop before the delete runs.
                        arrParameter.Add("HIRED_DATE", Convert.ToDateTime(txtHiredDate.Text));
                    }
                    else
                    {
                        arrParameter.Add("HIRED_DATE", DBNull.Value);
                    }


                    arrParameter.Add("COMPANYCODE", item.sCompanyCode);
                    arrParameter.Add("YEAR", sYear);

                    bResult = commAdap.InsertTable(ref DbConn, true, "EMPMERGE", arrParameter, "", "", "", "");
                    if (!bResult)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return false;
                    }
                    else
                    {
                        // Row i of the grid is paired with row i of the snapshot, so this is
                        // logged as an UPDATE against that old row. Rows past the snapshot's count
                        // are logged as INSERT.
                        if (dtGetBeforeEditGrid != null && dtGetBeforeEditGrid.Rows.Count > i)
                        {
                            BO.Audit objAudit = new BO.Audit();
                            objAudit.Description = "YEAR : " + item.sYear + ", Company : " + item.sCompanyCode.Trim();
                            objAudit.Operation = "UPDATE";
                            objAudit.Otherdesciption = "Update Linked Employee";
                            objAudit.TableName = "EMPMERGE";
                            InsertAuditTrail(arrParameter, objAudit, Aud, dtGetBeforeEditGrid.Rows[i]);
                        }
                        else
                        {
                            // GetAuditParameter is given the two employee numbers and the hired
                            // date as the fields to leave out of the INSERT entry.
                            string[] excludedFields = { "EMP_NO", "EMP_NO2", "HIRED_DATE" };
                            var auditParameters = GetAuditParameter(arrParameter, excludedFields);
                            BO.Audit objAudit = new BO.Audit();
                            objAudit.Description = "YEAR : " + item.sYear + ", Company : " + item.sCompanyCode.Trim();
                            objAudit.Operation = "INSERT";
                            objAudit.Otherdesciption = "Insert Linked Employee";
                            objAudit.TableName = "EMPMERGE";
                            InsertAuditTrail(auditParameters, objAudit, Aud);
                        }
                    }
                }
                return true;
            }

        }

        /// <summary>
        /// Deletes each checked row, matched by both employee numbers, the company code and the year, and
        /// writes one DELETE audit entry per row. Stops at the first failed delete, but rows
        /// deleted before it stay deleted.
        /// </summary>
        protected void DaleteEmpMerg()
        {
            CommonAdapter commAdap = new CommonAdapter();
            AuditAdapter Aud = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);

            string sEmpNo = "";
            string sEmpNo1 = "";
            bool IsChecked = false;

            for (int j = 0; j < gvLinkedEmp.Rows.Count; j++)
            {
                // The checkbox must sit in the first cell with ID "chkselect". Both employee
                // numbers come from the grid's DataKeys, so the grid must key on EMP_NO and
                // EMP_NO1.
                CheckBox chkvalue = (CheckBox)gvLinkedEmp.Rows[j].Cells[0].FindControl("chkselect");

                if (chkvalue.Checked)
                {
                    sEmpNo = gvLinkedEmp.DataKeys[j].Values["EMP_NO"].ToString().Trim();
                    sEmpNo1 = gvLinkedEmp.DataKeys[j].Values["EMP_NO1"].ToString().Trim();

                    var auditParameters = new System.Collections.Generic.Dictionary<string, object>();
                    auditParameters.Add("EMP_NO", sEmpNo);
                    auditParameters.Add("EMP_NO2", sEmpNo1);
                    auditParameters.Add("COMPANYCODE", item.sCompanyCode);
                    auditParameters.Add("YEAR", item.sYear);


                    bResult = commAdap.DeleteTable(ref DbConn, true, "EMPMERGE", auditParameters);
                    if (!bResult)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    else
                    {
                        IsChecked = true;
                        BO.Audit audit = new BO.Audit();
                        audit.NewValue = Aud.ToDebugString(auditParameters);
                        audit.Description = item.sCompanyCode + " - YEAR : " + item.sYear;
                        audit.Operation = "DELETE";
                        audit.Otherdesciption = "Delete Linked Employee";
                        audit.TableName = "EMPMERGE";
                        InsertAuditTrail(audit, Aud);
                    }
                }
            }

            // The grid is reloaded even after an early failure is avoided, and IsChecked decides
            // which message follows. When nothing was checked, nothing was deleted and only the
            // reload happens.
            GetEmpMergeRecord();

            if (!IsChecked)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please check for delete record.");
            }
            else
            {
                // Kept as the reload just stored it, so Add New appends to the remaining rows.
                ViewState["vEmpmerge"] = dt;
                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            }

        }

        protected void GetEmpMergeRecord()
        {

            LinkedEmpNoAdapter linkedEmpNo = new LinkedEmpNoAdapter();
            // The adapter fills dt through its ref parameter using the company and year in item.
            bResult = linkedEmpNo.GetEmpMergeData(ref DbConn, ref dt, item);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
            }
            else
            {
                this.gvLinkedEmp.DataSource = dt;
                this.gvLinkedEmp.DataBind();
                // The same table is stored as the before image that SaveGrid's audit compares
                // against, and in ViewState for Add New.
                this.Session["old_object"] = dt;
                // An empty table is rebound as null so the grid shows its empty state instead of
                // zero data rows.
                if (dt.Rows.Count == 0)
                {
                    this.gvLinkedEmp.DataSource = null;
                    this.gvLinkedEmp.DataBind();
                }
                ViewState["vEmpmerge"] = dt;
            }

        }

        /// <summary>
        /// Used from the grid markup to format hired dates. Null, DBNull, the default DateTime, and
        /// a date whose short form is "01/01/1900" all show as blank.
        /// </summary>
        public string GetDateFormat(object value)
        {
            // 1 Jan 1900 prints as "01/01/1900" under both day-first and month-first short
            // formats, so the check matches it in either culture.
            if (value == DBNull.Value || value == null || value.ToDateTime() == default(DateTime) || value.ToDateTime().ToShortDateString() == "01/01/1900")
                return "";
            return value.ToDateTime().ToShortDateString();
        }
        #endregion

        # region Button Event

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            LinkedEmpNoAdapter linkedEmpNo = new LinkedEmpNoAdapter();
            OpenDB();
            // Fills dt with generated link rows for the current company and year. They are bound
            // first because SaveGrid reads its values from the grid's controls.
            bResult = linkedEmpNo.GetEmployeeDuplicateNIRC(ref DbConn, false, item, ref dt);

            if (!bResult)
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
            }
            else
            {
                this.gvLinkedEmp.DataSource = dt;
                this.gvLinkedEmp.DataBind();

                if (dt.Rows.Count == 0)
                {
                    this.gvLinkedEmp.DataSource = null;
                    this.gvLinkedEmp.DataBind();
                }

                // The generated rows replace the stored ones through the normal save. On a failed
                // save the grid still shows the generated rows, unsaved.
                if (SaveGrid())
                {
                    GetEmpMergeRecord();

                    // dt was reloaded by GetEmpMergeRecord just before, so the count is the number
                    // of rows now stored.
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Link process done.\\nNumber of record(s) linked: " + dt.Rows.Count.ToString(), 430, false);
                }

            }
            CloseDB();
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // Appends to the table last loaded, generated or deleted from. Values typed into
            // existing rows since then are not in that table, so the rebind shows the stored
            // values again.
            if (ViewState["vEmpmerge"] != null)
                dt = (DataTable)ViewState["vEmpmerge"];

            if (dt == null)
            {
                // Used when no table was loaded yet. The columns match what the grid binds, so a
                // blank row can be shown.
                dt = new DataTable();
                dt.Columns.Add("EMP_NO", typeof(string));
                dt.Columns.Add("EMP_NO1", typeof(string));
                dt.Columns.Add("EMP_NAME", typeof(string));
                dt.Columns.Add("EMP_NAME1", typeof(string));
                dt.Columns.Add("HIRED_DATE", typeof(DateTime));
            }

            DataRow dr = dt.NewRow();
            dr["EMP_NO"] = "";
            dr["EMP_NO1"] = "";
            dr["EMP_NAME"] = "";
            dr["EMP_NAME1"] = "";
            dr["HIRED_DATE"] = DBNull.Value;
            dt.Rows.Add(dr);
            this.gvLinkedEmp.DataSource = dt;
            this.gvLinkedEmp.DataBind();
        }

        /// <summary>
        /// Discards unsaved grid edits by reloading the stored links.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetEmpMergeRecord();
            CloseDB();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();

            // The grid is reloaded whether or not the save succeeded, so after a failure it shows
            // what is actually stored.
            if (SaveGrid())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }

            GetEmpMergeRecord();

            CloseDB();
        }

        protected void btnClearAll_Click(object sender, EventArgs e)
        {
            // Deletes only the checked rows, not every row as the button name suggests.
            OpenDB();
            DaleteEmpMerg();
            CloseDB();
        }

        /// <summary>
        /// Builds the report table from the grid's current control values, saved or not. SEQ
        /// numbers the rows from 1 in grid order.
        /// </summary>
        protected DataTable PrepareData()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("SEQ", typeof(int)));
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("EMP_NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("LINK_EMP_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("LINK_EMP_NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("HIRED_DATE", typeof(DateTime)));

            for (int i = 0; i < gvLinkedEmp.Rows.Count; i++)
            {
                string empno = ((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpNo")).Value.Trim();
                string empname = ((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpName")).Value.Trim();
                string linkempno = ((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmp")).Value.Trim();
                string linkempname = ((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmpname")).Value.Trim();
                string hireddate = ((TextBox)gvLinkedEmp.Rows[i].FindControl("txtHiredDate")).Text.Trim();


                DataRow dr = dt.NewRow();
                dr["SEQ"] = i + 1;
                dr["EMP_NO"] = empno;
                dr["EMP_NAME"] = empname;
                dr["LINK_EMP_NO"] = linkempno;
                dr["LINK_EMP_NAME"] = linkempname;
                // The hired date text goes into a DateTime column, so a value the column cannot
                // convert fails here. Blank text becomes DBNull.
                dr["HIRED_DATE"] = hireddate != "" ? (object)hireddate : DBNull.Value;
                dt.Rows.Add(dr);

            }
            // The template addresses the table by this name, so renaming it requires changing the
            // template too.
            dt.TableName = "dtLinked";
            return dt;
        }

        protected void btnReport_Click(object sender, EventArgs e)
        {
            IRAS_REPORT objIRAS = new IRAS_REPORT();
            string CompanyName = string.Empty;
            bool isOkay = false;

            OpenDB();
            // The connection is used here only for the company-name lookup and is closed before
            // the report is built.
            DbConn.dbDataSet.Clear();

            if (PayrollSession.IsMcoVersion == "1")
                item.sCompanyCode = this.ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();

            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            // The registration number is passed only in MCO mode, otherwise an empty string. On
            // failure the connection is closed and no report is sent.
            isOkay = objIRAS.GetCompanyNameByCode(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.IsMcoVersion ? item.sRCBNo : "", ref CompanyName);

            if (!isOkay)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                item.sCompanyName = CompanyName;
            }
            CloseDB();

            string fileName = "LinkEmployeeRecord";
            XlsFile xls = new XlsFile(true);

            // The template path is relative to this page and is resolved on disk through MapPath.
            string pExcelTemplateBasePath = "../IrasTemplate/LinkEmployeeRecord.xls";

            DataSet ds = new DataSet();
            ds.Tables.Add(PrepareData());


            if (!string.IsNullOrEmpty(pExcelTemplateBasePath))
            {
                xls.Open(MapPath(pExcelTemplateBasePath));

                using (FlexCelReport report = new FlexCelReport())
                {
                    // Set Table and Valud
                    if (ds != null)
                    {
                        // Besides the table, the template gets the print date, the user, the query
                        // code ("ALL" when none is set) and the company name.
                        report.AddTable(ds);
                        report.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                        report.SetValue("UserID", item.sUserID);
                        report.SetValue("QuerySelection", !string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL");
                        report.SetValue("CompanyName", item.sCompanyName);
                    }

                    // Run the Report
                    report.Run(xls);

                    using (MemoryStream stream = new MemoryStream())
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                            // Only the first sheet is exported. The rows are autofitted, and
                            // printing is scaled to one page wide with no limit on height.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;

                            FlexCel.Core.TPaperDimensions dim = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);

                            pdf.PageSize = dim;
                            pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            pdf.Workbook.PrintToFit = true;
                            pdf.Workbook.PrintNumberOfVerticalPages = 0;
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            stream.Position = 0;
                            // The buffered PDF is sent as a download named LinkEmployeeRecord.pdf.
                            // Response.End stops the rest of the page from being written into the
                            // file.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.End();
                        }
                    }

                }
            }
        }

        #endregion

        /// <summary>
        /// Page_Load has already taken the new dropdown value, and this handler rebuilds the full
        /// context before reloading the grid for the newly chosen company.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {

            OpenDB();
            EMSGlobal emsGlobal = new EMSGlobal();
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = emsGlobal.EmsGlobalQuery();
            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            // With AutoPostBack this handler only runs when the dropdown is visible, which happens
            // in MCO mode. The token branch covers the other case.
            if (PayrollSession.IsMcoVersion == "1")
                item.sCompanyCode = this.ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();

            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            GetEmpMergeRecord();
            CloseDB();
        }
    }
}
