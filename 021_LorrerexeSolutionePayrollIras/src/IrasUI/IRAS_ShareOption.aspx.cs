/*
 * Edits one employee's share-option rows in the APPD8B table for one company, tax year, batch and
 * revision, as an ASP.NET Web Forms page. Page_Load rebuilds the shared item parameter object on
 * every request from the session tokens and the query string, and on the first load it binds the
 * company details, the employee list, the A_ESOP grid and the REM remarks row. Postback handlers
 * copy the control state back into item through GetItemValue, open DbConn, call the adapters,
 * rebind with GridDataBind and close DbConn. The setup flag A8B_NoPaging chooses between two
 * layouts: a paged one, where each group page holds three stock-option rows and two remark rows,
 * and a single one with thirty stock-option rows and one remark row. Saving updates the grid rows
 * or the remark row in one transaction, and for batch A it also makes sure an IR8A_ADJ amendment
 * record exists.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using System.Web.Services;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ShareOption : IrasBasePage
    {
        #region Variables Declaration

        /// <summary>
        /// Rows picked from the employee table in ViewState["TempEmployee"]. Paginate fills it to
        /// choose the next employee, and MoveButtonDisable fills it again with the selected
        /// employee's row to read its ROWNO.
        /// </summary>
        DataRow[] dr = null;
        string sPeriod = string.Empty;
        string Year = string.Empty;

        /// <summary>
        /// Parameter object handed to every adapter call. The page instance is new on each request,
        /// so Page_Load fills it again every time. GetItemValue copies the employee, group page and
        /// company details back in before handlers touch the database.
        /// </summary>
        CommonClass item = new CommonClass();
        FormsAdapter formsAdapter = new FormsAdapter();
        /// <summary>
        /// Adapter used for the company lookup, the APPD8B grid reads and the employee lookup
        /// during navigation.
        /// </summary>
        ShareOptionAdapter adtSo = new ShareOptionAdapter();
        BaseAdapter BaseObj = new BaseAdapter();

        /// <summary>
        /// True when the setup parameter A8B_NoPaging is "1". It is set at the top of every
        /// Page_Load and picks the paged layout (three stock-option rows per group page) or the
        /// single layout (thirty rows, all under GRPID 1).
        /// </summary>
        bool isPagingDisabled = false;
        /// <summary>
        /// Employee table filled by ddlEmployee_DataBind, which also keeps it in
        /// ViewState["TempEmployee"] so navigation works across postbacks.
        /// </summary>
        DataTable dt = null;
        /// <summary>
        /// Message set by SaveShareOption when a row breaks the plan-type or grant-date rule.
        /// btnSave_Click shows it only when DbConn.ErrMsg is empty, so a database error takes
        /// priority.
        /// </summary>
        string sErrorMsg = "";
        /// <summary>
        /// Shared success flag that many methods overwrite; read it right after the call that set
        /// it, because the next call replaces it.
        /// </summary>
        bool bResult = false;
        /// <summary>
        /// Set by btnSave_Click when it inserted a new IR8A_ADJ record, so the success message can
        /// add that an amendment was generated. It is reset to false at the start of each save.
        /// </summary>
        bool IsGenIdj = false;
        #endregion

        #region Properties

        /// <summary>
        /// Employee kept in session across requests. A missing or empty entry yields string.Empty,
        /// which Page_Load treats as not listed and replaces with the dropdown's current selection.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Company code from the ComCode query string, URL-decoded, or string.Empty when the
        /// parameter is absent. It becomes item.sCompanyCode and keys every read, write and audit
        /// description, so a request without it works with an empty company code.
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
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Batch code from the query string, URL-decoded, or empty. It becomes REC_ID in every key
        /// and the batch indicator. Only "A" triggers the IR8A_ADJ step on save, and only "R"
        /// triggers the revised-record step when default rows are created.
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
        /// Session copy of the batch. Page_Load stores only O, A or R here, so the last such value
        /// is kept when a later request carries another code or none. CheckValidateSubmitted reads
        /// this copy, not the query string.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty)
                        return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Raw revision text from the query string. Page_Load turns it into item.iRevision with
        /// Convert.ToInt16, where an empty value means 0, while CheckValidateSubmitted passes an
        /// empty value as revision 1.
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

        #endregion

        #region Page Events

        /// <summary>
        /// Runs on every request. It reads the paging flag and rebuilds item from the login and
        /// payroll tokens and the query string. Only on the first load does it open the database to
        /// bind the company details, employees and grid. On postbacks the company name and
        /// registration number come back from ViewState instead.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The paging flag decides which add button is visible: lbAdd and lbDel in the single
            // layout, btnNew in the paged one.
            isPagingDisabled = BaseObj.LoadSetupParam("A8B_NoPaging", "ePayroll").Trim() == "1";
            if (isPagingDisabled)
            {
                lbAdd.Visible = true;
                lbDel.Visible = true;

                btnNew.Visible = false;
            }
            else
            {
                lbAdd.Visible = false;
                lbDel.Visible = false;
                btnNew.Visible = true;
            }
            Session["success_year_off_assessment"] = null;

            EMSGlobal emsGlobalObj = new EMSGlobal();
            // The login year fixes the whole date range. For year 2023 this gives 01/01/2023 to
            // 31/12/2023 and periods "202301" to "202312". Convert.ToDateTime parses with the
            // current culture, so "31/12/..." needs a culture that reads the day first.
            item.sYear = ((LoginToken)(Session["LoginToken"])).Year.ToString().Trim();
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((PayrollToken)(Session["PayrollToken"])).XQuery.ToString().Trim();
            item.sUquery = emsGlobalObj.EmsGlobalQuery();
            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;
            item.UDRecordType = "A8B";

            item.sPARAM = "";
            // Soft cast, so the null check below guards the reads of XQuery, the user id and the
            // country.
            PayrollToken currObj = Session["PayrollToken"] as PayrollToken;

            if (((PayrollToken)Session["PayrollToken"]) != null)
            {
                item.sXquery = currObj.XQuery;
                item.sUserID = currObj.SUserId;

                // When the payroll token has no user id, the employee number already held in item
                // stands in for it.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = currObj.Country;
                // Only SINGAPORE maps to a currency code ("SGD"). Any other country leaves
                // sCountryCode as CommonClass set it.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            // An Edit_EmpNo query value replaces the session employee, so the first-load selection
            // below picks that employee if the list contains it.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }

            if (Request.QueryString["param"] != null)
            {
                // The param value is trimmed and upper-cased, then copied into the hidden
                // inputQuery field so it is rendered into the page.
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
                inputQuery.Value = item.sPARAM;
            }

            // Only the three known batch codes are remembered. For example, batch "X" or no batch
            // leaves the previous session value untouched.
            if (batch == "O" || batch == "A" || batch == "R") Session["IRAS.BATCH"] = batch;

            // Example: revision "2" gives iRevision 2, and a missing revision gives 0. A
            // non-numeric value makes Convert.ToInt16 throw before anything is bound.
            item.iRevision = revision != string.Empty ? Convert.ToInt16(revision) : 0;
            lblRecordType.Text = GetRecordType(batch, item.iRevision);
            lblSelectedCompany.Text = SelectedCompanyCode;

            item.sBatchIndicator = batch;
            // Every read, write and audit entry on this page goes to APPD8B through
            // item.sTableName.
            item.sTableName = "APPD8B";
            item.sCompanyCode = SelectedCompanyCode;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            // Replaces the user query set a few lines above with EMSGlobal.UserQuery(), so only
            // this value reaches the adapters.
            item.sUquery = EMSGlobal.UserQuery();
            item.IsMcoVersion = true;

            // First load only: the database is opened once here and closed after the grid and
            // buttons are set.
            if (!IsPostBack)
            {
                OpenDB();
                bResult = GetCompanyInfo();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                ddlEmployee_DataBind();

                // Keeps the selection in step with the session. A stored employee that is still
                // listed is selected again. Otherwise the dropdown's default selection is written
                // to session, so later requests see the same employee.
                if (ddlEmployee.Items.Count > 0)
                {
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        ddlEmployee.SelectedValue = EMP_NO;
                    else
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }
                item.sEmpNo = ddlEmployee.SelectedValue;

                // The group page comes from ddlNextPageNo's initial selection. In the paged layout
                // GridDataBind loads only this page.
                item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);


                bResult = GridDataBind();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                // Must follow ddlEmployee_DataBind, because it reads ViewState["TempEmployee"] to
                // find the selected employee's ROWNO.
                MoveButtonDisable();
                CheckValidateSubmitted();

                CloseDB();
                // The total shown is the number of employees in the dropdown, not the number of
                // share-option rows.
                if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                if (ddlNextPageNo.SelectedValue == "15")
                {
                    btnLastNPO.Enabled = true;
                    btnNextNPO.Enabled = true;
                }
                // On page 1 the first and previous group-page buttons are disabled. MoveRecord and
                // ddlNextPageNo_SelectedIndexChanged apply the same rule later, with page 15 as
                // the upper end.
                if (ddlNextPageNo.SelectedValue == "1")
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;
                }
                // The stock-option panel is shown first and the remarks panel hidden, matching
                // radio value "1"; rdoSelect_SelectedIndexChanged switches them afterwards.
                pnl1.Visible = true;
                pnl5.Visible = false;

                rdoSelect.SelectedValue = "1";
            }
            if (IsPostBack)
            {
                // GetCompanyInfo runs only on the first load, so later requests restore the
                // company name and registration number from ViewState. Without this step
                // InsertDefaultData would have no company name to prefill.
                item.sCompanyName = (string)ViewState["companyname"];
                item.sRCBNo = (string)ViewState["rocno"];
            }

            JqueryConfirmDialog(85);

            if (isPagingDisabled)
            {
                // The group-page navigator is hidden in the single layout, where every row has
                // GRPID 1.
                SecPageNo.Visible = false;
            }
        }

        #endregion

        #region General Function

        /// <summary>
        /// Stores the employee that the EMP_NO property returns on later requests.
        /// </summary>
        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }
        /// <summary>
        /// Copies the control state into item before database work: the selected employee, the
        /// group page (always 1 in the single layout) and the company details kept in ViewState.
        /// Handlers call it because a postback is handled by a new page instance, and the values
        /// set on the first load are gone.
        /// </summary>
        protected void GetItemValue()
        {
            item.sEmpNo = ddlEmployee.SelectedValue;

            item.iGRPId = isPagingDisabled ? 1 : Convert.ToInt16(ddlNextPageNo.SelectedValue);


            item.sCompanyName = (string)ViewState["companyname"];
            item.sRCBNo = (string)ViewState["rocno"];
        }
        /// <summary>
        /// Looks up the company name and registration number for item's company code and country.
        /// It keeps them in ViewState for postbacks and in item for this request. On failure it
        /// shows DbConn.ErrMsg and returns false without touching ViewState.
        /// </summary>
        private bool GetCompanyInfo()
        {
            IRAS_REPORT adtIr = new IRAS_REPORT();
            string sCompName = string.Empty;
            string sROCNo = string.Empty;

            bResult = adtSo.GetCompanyNameAndROCNoByCode(ref DbConn, false, item.sCompanyCode, item.sCountryName, ref sCompName, ref sROCNo);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }
            ViewState["companyname"] = sCompName;
            ViewState["rocno"] = sROCNo;
            item.sCompanyName = sCompName;
            item.sRCBNo = sROCNo;

            return true;
        }
        /// <summary>
        /// Refills ddlEmployee from FormsAdapter.GetAllEmployee using item. The item text follows
        /// EmployeeDisplaySequence: "1" gives "NAME [NO]", "2" gives the name only, and anything
        /// else gives "NO [NAME]". The item value is always the trimmed EMP_NO. For example, EMP_NO
        /// "E01" and name "Tan" under sequence "1" give "Tan [E01]", upper-cased to "TAN [E01]"
        /// unless IsNotAutoUpperCase is "1".
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            FormsAdapter adt = new FormsAdapter();
            // item is filled from the current selections before the query, because GetAllEmployee
            // receives item.
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            dt = new DataTable();
            if (!adt.GetAllEmployee(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // The list is cleared only after a successful query. A failed query leaves the
                // previous items and ViewState as they were.
                ddlEmployee.Items.Clear();
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        string _EmployeeName = string.Empty;
                        foreach (DataRow _Employee in dt.Rows)
                        {
                            if (PayrollSession.EmployeeDisplaySequence == "1")
                                _EmployeeName = _Employee["EMP_NAME"].ToString().Trim() + " [" + _Employee["EMP_NO"].ToString().Trim() + "]";
                            else if (PayrollSession.EmployeeDisplaySequence == "2")
                                _EmployeeName = _Employee["EMP_NAME"].ToString().Trim();
                            else
                                _EmployeeName = _Employee["EMP_NO"].ToString().Trim() + " [" + _Employee["EMP_NAME"].ToString().Trim() + "]";

                            string _EmployeeValue = _Employee["EMP_NO"].ToString().Trim();

                            if (PayrollSession.IsNotAutoUpperCase != "1")
                            {
                                _EmployeeName = _EmployeeName.ToUpper();
                            }

                            ddlEmployee.Items.Add(new ListItem(_EmployeeName, _EmployeeValue));
                        }
                    }
                }

                // The table, whose ROWNO column drives employee navigation, is kept in ViewState
                // even when it is empty.
                ViewState["TempEmployee"] = dt;
            }
        }
        /// <summary>
        /// Returns the trimmed text of a share type value. A DBNull value gives an empty string,
        /// because its ToString is empty.
        /// </summary>
        public string ProcessExerciseType(object sharetype)
        {
            if (string.IsNullOrEmpty(sharetype.ToString().Trim())) return "";
            else return sharetype.ToString().Trim();
        }
        /// <summary>
        /// Loads the employee's APPD8B rows: all of them in the single layout, or only the current
        /// GRPID in the paged one. It then splits them: A_ESOP rows sorted by GRPID go to gvEmpSO,
        /// and the first REM row fills the remark boxes. Snapshots of both go to session as the old
        /// values for the save audit, and the buttons are set for a filled or an empty result. It
        /// returns false only when the adapter call fails.
        /// </summary>
        protected bool GridDataBind()
        {
            DataTable dtGrid = new DataTable();
            DataView dvEmpSO = null;
            if (isPagingDisabled)
                bResult = adtSo.GetAPPD8B(ref DbConn, false, item, ref dtGrid, false);
            else
                bResult = adtSo.GetAPPD8BByPage(ref DbConn, false, item, ref dtGrid);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }
            else
            {
                if (dtGrid != null)
                {
                    if (dtGrid.Rows.Count > 0)
                    {
                        dvEmpSO = new DataView(dtGrid);
                        // The snapshot in Session["old_gvempso"] comes from this same filtered and
                        // sorted view. Its row order therefore matches the grid rows that
                        // SaveShareOption pairs it with by index.
                        dvEmpSO.RowFilter = "TYPE = 'A_ESOP'";
                        dvEmpSO.Sort = "GRPID";
                        gvEmpSO.DataSource = dvEmpSO;
                        gvEmpSO.DataBind();
                        Session["old_gvempso"] = dvEmpSO.ToTable();

                        dvEmpSO = new DataView(dtGrid);
                        dvEmpSO.RowFilter = "TYPE = 'REM'";

                        // Reads the first REM row. Default rows always include REM rows alongside
                        // the stock-option rows, and this step depends on that whenever any row
                        // exists.
                        txtRemark1.Text = dvEmpSO[0]["REMARK1"].ToString().Trim();
                        txtRemark2.Text = dvEmpSO[0]["REMARK2"].ToString().Trim();
                        txtIncNo.Text = dvEmpSO[0]["INC_NO"].ToString().Trim();

                        Session["old_remark"] = dvEmpSO.ToTable();

                        // Once rows exist, New stays available only in the single layout; in the
                        // paged layout the current group page is already filled.
                        if (isPagingDisabled)
                        {
                            btnNew.Enabled = true;
                        }
                        else
                        {
                            btnNew.Enabled = false;
                        }
                        btnSave.Enabled = true;
                        btnDelete.Enabled = true;
                        btnCancel.Enabled = true;
                    }
                    else
                    {
                        // No rows yet: the registration-number checkbox is ticked so the next
                        // default rows get the company details, and only New is enabled.
                        chkIsPopuplateRCBNo.Checked = true;
                        gvEmpSO.DataSource = null;
                        gvEmpSO.DataBind();

                        txtRemark1.Text = "";
                        txtRemark2.Text = "";
                        txtIncNo.Text = "";

                        btnNew.Enabled = true;
                        btnSave.Enabled = false;
                        btnDelete.Enabled = false;
                        btnCancel.Enabled = false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region Grid Events

        /// <summary>
        /// Moves between group pages. Example: on page 3, "next" selects "4" and "previous" selects
        /// "2". "First" selects "1", and "last" selects the value equal to the item count, such as
        /// "15" for fifteen items. The ends then disable their own buttons, so the value stays
        /// within the list. Afterwards item is refreshed and the grid rebound for the new GRPID.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            btnLastNPO.Enabled = true;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;

            OpenDB();
            int intResult = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    intResult = 1;
                    btnPreviousNPO.Enabled = true;
                    btnFirstNPO.Enabled = true;
                    break;
                case "previous":
                    intResult--;
                    break;
                case "next":
                    intResult++;
                    break;
                case "last":
                    intResult = ddlNextPageNo.Items.Count;
                    btnLastNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    break;
            }
            ddlNextPageNo.SelectedValue = intResult.ToString();
            // Page 15 is treated as the last group page and page 1 as the first, matching the
            // checks in Page_Load and ddlNextPageNo_SelectedIndexChanged.
            if (ddlNextPageNo.SelectedValue == "15")
            {
                btnLastNPO.Enabled = false;
                btnNextNPO.Enabled = false;
            }
            if (ddlNextPageNo.SelectedValue == "1")
            {
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
            }
            // GetItemValue must run after the selection change, so that item.iGRPId carries the
            // new page into GridDataBind.
            GetItemValue();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// Reloads the grid for the newly selected employee, then updates the navigation buttons
        /// and the New button from the submission check, all within one open connection.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            MoveButtonDisable();

            CheckValidateSubmitted();

            CloseDB();
        }

        /// <summary>
        /// Applies only to amendment and revision batches (session batch A or R). New is enabled
        /// only when ValidateEmployeeSubmitted returns true for the selected employee, year, batch
        /// and revision, with a missing revision passed as 1. For other batches the New button
        /// keeps its current state.
        /// </summary>
        private void CheckValidateSubmitted()
        {
            if (SESSION_BATCH == "A" || SESSION_BATCH == "R")
            {
                if (!ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), item.sYear, SESSION_BATCH, revision == string.Empty ? 1 : Convert.ToInt32(revision)))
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
        /// Rebinds for the chosen group page, then enables all four page buttons and disables the
        /// pair at page 1 or page 15.
        /// </summary>
        protected void ddlNextPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();
            btnLastNPO.Enabled = true;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;
            if (ddlNextPageNo.SelectedValue == "15")
            {
                btnLastNPO.Enabled = false;
                btnNextNPO.Enabled = false;
            }
            if (ddlNextPageNo.SelectedValue == "1")
            {
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Adds rows for the selected employee and group page. ValidateAddRecord first requires the
        /// existing rows to be filled. GenerateDefaultRow then inserts blank rows when none exist,
        /// and the grid is rebound. In the single layout, values typed but not yet saved are
        /// captured before the rebind and restored after it.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetItemValue();

            if (ValidateAddRecord())
            {
                // An empty dropdown value means there is no employee to add rows for.
                if (item.sEmpNo == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "There is no Employee.");
                    return;
                }

                // A false result means the existence check or the revised-record step failed, and
                // the error has already been shown.
                bool _PassDefault = GenerateDefaultRow();
                if (!_PassDefault)
                {
                    CloseDB();
                    return;
                }

                // Order matters: KeepChangedData must read the posted grid values before
                // GridDataBind replaces the rows. UpdateChangedData writes them back only after
                // the new rows exist.
                if (isPagingDisabled) KeepChangedData("APPD8B");
                GridDataBind();
                if (Session["TempAPPD8B"] != null) UpdateChangedData();

                CloseDB();
                if (isPagingDisabled)
                {
                    btnNew.Enabled = true;
                }
                else
                {
                    btnNew.Enabled = false;
                }
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }
        }

        /// <summary>
        /// Runs the same steps as btnNew_Click.
        /// </summary>
        protected void btnNewNoPaging_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetItemValue();

            if (ValidateAddRecord())
            {
                if (item.sEmpNo == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "There is no Employee.");
                    return;
                }

                bool _PassDefault = GenerateDefaultRow();
                if (!_PassDefault)
                {
                    CloseDB();
                    return;
                }

                if (isPagingDisabled) KeepChangedData("APPD8B");
                GridDataBind();
                if (Session["TempAPPD8B"] != null) UpdateChangedData();

                CloseDB();
                if (isPagingDisabled)
                {
                    btnNew.Enabled = true;
                }
                else
                {
                    btnNew.Enabled = false;
                }
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }
        }
        /// <summary>
        /// Deletes the ticked stock-option rows one INC_NO at a time and writes an audit entry for
        /// each. It then deletes the employee's REM row with GRPID 1 and rebinds. A failed delete
        /// rolls back, closes the connection and throws DbConn.ErrMsg as an exception.
        /// </summary>
        protected void btnDel_Click(object sender, EventArgs e)
        {
            if (Delete_Validation() == true)
            {
                AuditAdapter AuditTrail = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
                GetItemValue();
                List<string> IDValues = new List<string>();
                List<string> GrpIDValues = new List<string>();
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                Lorrerex.eSolution.ePayroll.BO.Audit oAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                // The text of each ticked row's lblID label is the INC_NO used as the delete key
                // below.
                for (int i = 0; i < gvEmpSO.Rows.Count; i++)
                {
                    CheckBox chkIDelete = (CheckBox)gvEmpSO.Rows[i].FindControl("chkIDelete");

                    if (chkIDelete.Checked == true)
                    {
                        Label lblID = (Label)gvEmpSO.Rows[i].FindControl("lblID");
                        IDValues.Add(lblID.Text.Trim());
                    }

                }


                // Each delete is keyed by employee, year, company, INC_NO, type A_ESOP, batch and
                // revision, so only the ticked stock-option rows of this batch and revision are
                // removed.
                foreach (string id in IDValues)
                {
                    OpenDB();
                    parameters = new Dictionary<string, object>();
                    parameters.Add("EMP_NO", item.sEmpNo);
                    parameters.Add("YEAR", item.sYear);
                    parameters.Add("COMPANYCODE", item.sCompanyCode);
                    parameters.Add("INC_NO", id);
                    parameters.Add("TYPE", "A_ESOP");
                    parameters.Add("REC_ID", batch);
                    parameters.Add("REVISION", item.iRevision);

                    bResult = formsAdapter.DeleteTable(ref DbConn, true, item.sTableName, parameters);
                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        // The throw leaves the handler at once, so the remaining ids are not
                        // processed and no message box is shown.
                        throw new Exception(DbConn.ErrMsg);
                    }

                    oAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    oAudit.NewValue = AuditTrail.ToDebugString(parameters);
                    oAudit.Description = item.sCompanyCode + " - Employee Stock Option - YEAR : " + Year;
                    oAudit.Operation = "DELETE";
                    oAudit.Otherdesciption = "Delete Share Option - " + batch + " (" + item.iRevision.ToString() + ")";
                    oAudit.TableName = item.sTableName;
                    InsertAuditTrail(oAudit, AuditTrail);
                }

                // The REM row is deleted whenever Delete_Validation passed, whichever stock-option
                // rows were ticked.
                OpenDB();
                parameters = new Dictionary<string, object>();
                parameters.Add("EMP_NO", item.sEmpNo);
                parameters.Add("YEAR", item.sYear);
                parameters.Add("GRPID", 1);
                parameters.Add("COMPANYCODE", item.sCompanyCode);
                parameters.Add("TYPE", "REM");
                parameters.Add("REC_ID", batch);
                parameters.Add("REVISION", item.iRevision);

                bResult = formsAdapter.DeleteTable(ref DbConn, true, item.sTableName, parameters);
                if (!bResult)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                oAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                oAudit.NewValue = AuditTrail.ToDebugString(parameters);
                oAudit.Description = item.sCompanyCode + "Remark - YEAR : " + Year;
                oAudit.Operation = "DELETE";
                oAudit.Otherdesciption = "Delete Share Option - " + batch + " (" + item.iRevision.ToString() + ")";
                oAudit.TableName = item.sTableName;
                InsertAuditTrail(oAudit, AuditTrail);

                GridDataBind();
                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
                CloseDB();
            }
        }
        /// <summary>
        /// Returns true if at least one gvEmpSO row has chkIDelete ticked. Otherwise it warns and
        /// returns false, and btnDel_Click does nothing.
        /// </summary>
        protected bool Delete_Validation()
        {
            string errmsg = string.Empty;
            bool isValid = false;
            for (int k = 0; k < gvEmpSO.Rows.Count; k++)
            {
                CheckBox chkIDelete = (CheckBox)gvEmpSO.Rows[k].FindControl("chkIDelete");

                if (chkIDelete.Checked == true)
                {
                    isValid = true;
                }

            }
            if (isValid == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is no data being selected for deletion.");
                return false;
            }
            return true;
        }
        #endregion

        #region Button Control
        /// <summary>
        /// Writes the current input to APPD8B on DbConn, inside the transaction opened by
        /// btnSave_Click; it neither commits nor rolls back. Radio value "5" updates the remarks
        /// row, and any other value updates every grid row by INC_NO. It returns false with
        /// sErrorMsg set when a row breaks the plan-type or grant-date rule, and also returns false
        /// when UpdateTable fails. Each successful update is audited against the session snapshot
        /// taken by GridDataBind.
        /// </summary>
        protected bool SaveShareOption(GridView gv)
        {
            AuditAdapter AuditTrail = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            DataTable oldTable = null;
            if (rdoSelect.SelectedValue == "5")
            {
                oldTable = (Session["old_remark"] != null) ? (DataTable)Session["old_remark"] : null;

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                Dictionary<string, object> keyTemp = new Dictionary<string, object>();
                parameters.Add("REMARK1", txtRemark1.Text);
                parameters.Add("REMARK2", txtRemark2.Text);
                keyTemp.Add("EMP_NO", ddlEmployee.SelectedValue);
                keyTemp.Add("TYPE", "REM");
                // The remarks row is found by employee, TYPE REM, group page, batch and revision.
                // The single layout uses GRPID 1, the only group it creates.
                keyTemp.Add("GRPID", isPagingDisabled ? "1" : ddlNextPageNo.SelectedValue);
                keyTemp.Add("REC_ID", batch);
                keyTemp.Add("REVISION", item.iRevision);

                bResult = formsAdapter.UpdateTable(ref DbConn, true, "APPD8B", parameters, keyTemp, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, batch, item.iRevision);
                if (!bResult)
                {
                    return false;
                }

                Lorrerex.eSolution.ePayroll.BO.Audit oAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                oAudit.Description = SelectedCompanyCode + " - Remark - YEAR : " + item.sYear;
                oAudit.Operation = "UPDATE";
                oAudit.Otherdesciption = "Update Share Option - " + batch + " (" + item.iRevision.ToString() + ")";
                oAudit.TableName = item.sTableName;
                // The before-values for the audit come from the first row of the
                // Session["old_remark"] snapshot.
                InsertAuditTrail(parameters, oAudit, AuditTrail, oldTable.Rows[0]);
            }
            else
            {
                for (int row = 0; row < gv.Rows.Count; row++)
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    Dictionary<string, object> keyTemp = new Dictionary<string, object>();
                    TextBox txtRCBNo = (TextBox)gv.Rows[row].FindControl("txtRCBNo");
                    TextBox txtCompName = (TextBox)gv.Rows[row].FindControl("txtCompName");
                    DropDownList ddlPlanType = (DropDownList)gv.Rows[row].FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gv.Rows[row].FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gv.Rows[row].FindControl("txtDate_Exercise_StockOption");
                    TextBox txtExercise_Price_SO = (TextBox)gv.Rows[row].FindControl("txtExercise_Price_SO");
                    TextBox txtMktVal_Time_SO_Grant = (TextBox)gv.Rows[row].FindControl("txtMktVal_Time_SO_Grant");
                    TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gv.Rows[row].FindControl("txtMktVal_Time_Exercise_StockOption");
                    TextBox txtNumber_Share_Acquired = (TextBox)gv.Rows[row].FindControl("txtNumber_Share_Acquired");
                    HtmlInputText txtGross_Amt_Qualify_TaxExemption = (HtmlInputText)gv.Rows[row].FindControl("txtGross_Amt_Qualify_TaxExemption");
                    HtmlInputText txtGross_Amt_StockOption_Gain = (HtmlInputText)gv.Rows[row].FindControl("txtGross_Amt_StockOption_Gain");

                    string _Description = string.Empty;

                    // Only radio value "1" sets the audit description and the old-value snapshot,
                    // and btnSave_Click reaches this branch only with that value.
                    if (rdoSelect.SelectedValue == "1")
                    {
                        _Description = "Employee Stock Option";
                        oldTable = (Session["old_gvempso"] != null) ? (DataTable)Session["old_gvempso"] : null;
                    }

                    // Blank amount fields are set to "0" in the controls themselves. The checks
                    // and ConvertToDecimal below then see a number, and the re-rendered page shows
                    // 0.
                    if (txtExercise_Price_SO.Text == string.Empty) txtExercise_Price_SO.Text = "0";
                    if (txtMktVal_Time_SO_Grant.Text == string.Empty) txtMktVal_Time_SO_Grant.Text = "0";
                    if (txtMktVal_Time_Exercise_StockOption.Text == string.Empty) txtMktVal_Time_Exercise_StockOption.Text = "0";
                    if (txtNumber_Share_Acquired.Text == string.Empty) txtNumber_Share_Acquired.Text = "0";
                    if (txtGross_Amt_Qualify_TaxExemption.Value == string.Empty) txtGross_Amt_Qualify_TaxExemption.Value = "0";
                    if (txtGross_Amt_StockOption_Gain.Value == string.Empty) txtGross_Amt_StockOption_Gain.Value = "0";

                    // A row with shares acquired or a gross amount qualifying for exemption needs
                    // a plan type and a grant date. Example: row 2 with 100 shares and no plan
                    // type sets "Plan type must not be blank at Row [2]." and returns false.
                    // btnSave_Click's rollback then undoes the rows already updated in this call.
                    if (ConvertToDecimal(txtNumber_Share_Acquired.Text) != 0 || ConvertToDecimal(txtGross_Amt_Qualify_TaxExemption.Value) != 0)
                    {
                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank at Row [" + (row + 1).ToString() + "].";
                            return false;
                        }

                        if (txtESOP_ESOW_GrantedDate.Text == string.Empty)
                        {
                            sErrorMsg = "ESOP/ESOW Granted Date must not be blank at Row [" + (row + 1).ToString() + "].";
                            return false;
                        }
                    }

                    // The same two checks apply when the gain amount is non-zero, so a row with
                    // only a gain of 500 still needs a plan type and a grant date.
                    if (ConvertToDecimal(txtNumber_Share_Acquired.Text) != 0 || ConvertToDecimal(txtGross_Amt_StockOption_Gain.Value) != 0)
                    {
                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank atRow [" + (row + 1).ToString() + "].";
                            return false;
                        }

                        if (txtESOP_ESOW_GrantedDate.Text == string.Empty)
                        {
                            sErrorMsg = "ESOP/ESOW Granted Date must not be blank at Row [" + (row + 1).ToString() + "].";
                            return false;
                        }
                    }

                    #region UpdateSharesOptionDtl

                    // Within the table the row is identified by INC_NO from the grid's DataKeys
                    // plus the batch and revision. The company, year and employee are passed to
                    // UpdateTable separately.
                    keyTemp.Add("INC_NO", gv.DataKeys[row].Values["INC_NO"].ToString());
                    keyTemp.Add("REC_ID", batch);
                    keyTemp.Add("REVISION", item.iRevision);

                    parameters.Add("RCB_NO", txtRCBNo.Text);
                    parameters.Add("COMPY_NAME", txtCompName.Text);
                    parameters.Add("SHARE_TYPE", ddlPlanType.SelectedValue);

                    // An empty date is stored as DBNull. A filled date is parsed with
                    // Convert.ToDateTime, and text it cannot parse throws an exception that
                    // btnSave_Click catches.
                    if (!string.IsNullOrEmpty(txtESOP_ESOW_GrantedDate.Text))
                    {
                        parameters.Add("DATE_SOG", Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text));
                    }
                    else
                    {
                        parameters.Add("DATE_SOG", DBNull.Value);
                    }

                    if (!string.IsNullOrEmpty(txtDate_Exercise_StockOption.Text))
                    {
                        parameters.Add("DATE_ESO", Convert.ToDateTime(txtDate_Exercise_StockOption.Text));
                    }
                    else
                    {
                        parameters.Add("DATE_ESO", DBNull.Value);
                    }

                    parameters.Add("PRICE_SO", ConvertToDecimal(txtExercise_Price_SO.Text));
                    parameters.Add("MKT_VAL_SOG", ConvertToDecimal(txtMktVal_Time_SO_Grant.Text));
                    parameters.Add("MKT_VAL_ESO", ConvertToDecimal(txtMktVal_Time_Exercise_StockOption.Text));
                    parameters.Add("NUM_SHARE_ACQ", ConvertToDecimal(txtNumber_Share_Acquired.Text));
                    parameters.Add("GROSS_NQTE", ConvertToDecimal(txtGross_Amt_Qualify_TaxExemption.Value));
                    parameters.Add("GROSS_SOG", ConvertToDecimal(txtGross_Amt_StockOption_Gain.Value));
                    parameters.Add("COMPANYCODE", item.sCompanyCode);
                    parameters.Add("REC_ID", batch);
                    parameters.Add("REVISION", item.iRevision);

                    bResult = formsAdapter.UpdateTable(ref DbConn, true, item.sTableName, parameters, keyTemp, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, batch, item.iRevision);

                    if (!bResult)
                    {
                        return false;
                    }

                    Lorrerex.eSolution.ePayroll.BO.Audit oAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    oAudit.Description = _Description + "Row : " + (row + 1).ToString() + " - YEAR : " + item.sYear + " - COMPANY : " + SelectedCompanyCode;
                    oAudit.Operation = "UPDATE";
                    oAudit.Otherdesciption = "Update Share Option - " + batch + " (" + item.iRevision.ToString() + ")";
                    oAudit.TableName = item.sTableName;
                    // The audit pairs grid row n with row n of the Session["old_gvempso"]
                    // snapshot. This relies on the grid still holding the rows from the last
                    // GridDataBind.
                    InsertAuditTrail(parameters, oAudit, AuditTrail, oldTable.Rows[row]);

                    #endregion
                }
            }

            return true;
        }
        /// <summary>
        /// Saves the selected panel. The date-order check runs only for the stock-option grid
        /// (radio "1"); the remarks panel skips it. Inside one transaction it calls
        /// SaveShareOption, adds an IR8A_ADJ amendment record for batch A when none exists, commits
        /// and rebinds, keeping unsaved values in the single layout. Any exception is logged and
        /// shown, followed by CloseDB.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // passCheckDate starts true only for radio "5". Radio "1" replaces it with the
                // date check, and any other value leaves it false, so nothing is saved.
                bool passCheckDate = rdoSelect.SelectedValue == "5";
                AuditAdapter AuditTrail = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
                IsGenIdj = false;

                if (rdoSelect.SelectedValue == "1")
                {
                    passCheckDate = ValidateDate(gvEmpSO);
                }

                if (passCheckDate)
                {
                    OpenDB();
                    DbConn.TransBegin();

                    if (rdoSelect.SelectedValue == "1")
                    {
                        bResult = SaveShareOption(gvEmpSO);
                        if (!bResult)
                        {
                            DbConn.TransRollback();
                            CloseDB();
                            // A database error message takes priority over the validation message
                            // in sErrorMsg.
                            if (!string.IsNullOrEmpty(DbConn.ErrMsg) && DbConn.ErrMsg.Trim() != "")
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            else
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, sErrorMsg);
                            return;
                        }
                    }
                    else if (rdoSelect.SelectedValue == "5")
                    {
                        bResult = SaveShareOption(null);
                        if (!bResult)
                        {
                            DbConn.TransRollback();
                            CloseDB();
                            if (!string.IsNullOrEmpty(DbConn.ErrMsg) && DbConn.ErrMsg.Trim() != "")
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            else
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, sErrorMsg);
                            return;
                        }
                    }

                    // For batch A the employee needs an IR8A_ADJ row of TYPE "C" for this year,
                    // batch A and revision. CheckHasRecord sets _bHas, and only when it is false
                    // is a row inserted with VALUEINKIND 0 and audited.
                    if (batch == "A")
                    {
                        bool _bHas = false;
                        EMSGlobal _oEmsGlobal = new EMSGlobal();
                        // The five column names are followed by the five values in the same order:
                        // employee, year, "C", "A" and the revision.
                        _oEmsGlobal.CheckHasRecord(ref DbConn, true, ref _bHas, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION", ddlEmployee.SelectedValue, item.sYear
                            , "C", "A", item.iRevision.ToString());
                        if (!_bHas)
                        {
                            Dictionary<string, object> data = new Dictionary<string, object>();
                            data.Add("EMPCODE", ddlEmployee.SelectedValue);
                            data.Add("IRYEAR", item.sYear);
                            data.Add("TYPE", "C");
                            data.Add("BATCH_IND", "A");
                            data.Add("REVISION", item.iRevision);
                            data.Add("VALUEINKIND", 0);
                            data.Add("COMPANYCODE", item.sCompanyCode);

                            if (!formsAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", data, item.sCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, item.iRevision))
                            {
                                // If the insert fails, the adapter's own message is shown and the
                                // whole save, including the share-option updates, is rolled back.
                                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                            IsGenIdj = true;

                            string[] oFilteredKeys = new string[]
                            {
                            "TYPE", "BATCH_IND", "VALUEINKIND"
                            };
                            Dictionary<string, object> oParameters = GetAuditParameter(data, oFilteredKeys);
                            Lorrerex.eSolution.ePayroll.BO.Audit oAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                            oAudit.Description = "YEAR : " + item.sYear;
                            oAudit.Operation = "INSERT";
                            oAudit.Otherdesciption = "Share Option - Generate Adjustment Amendment Record";
                            oAudit.TableName = "IR8A_ADJ";
                            InsertAuditTrail(oParameters, oAudit, AuditTrail);
                        }
                    }

                    // The commit comes before the rebind, so GridDataBind reads the saved rows and
                    // takes fresh audit snapshots.
                    DbConn.TransCommit();

                    GetItemValue();
                    // Same keep, rebind and restore order as in btnNew_Click.
                    if (isPagingDisabled) KeepChangedData("APPD8B");
                    GridDataBind();
                    if (Session["TempAPPD8B"] != null) UpdateChangedData();
                    if (IsGenIdj)
                        MsgBoxPayroll(this.Page, MessageIcon.Info, rdoSelect.SelectedItem.Text + " has been saved successfully." + "<br>IR8A Amendment also generated.");
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Info, rdoSelect.SelectedItem.Text + " has been saved successfully.");
                    CloseDB();
                }
            }
            catch (Exception ex)
            {
                Log("IRAS_ShareOption : Save button click error details -" + ex.Message + "", null);
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message + "");
                CloseDB();
            }
        }

        /// <summary>
        /// Deletes every APPD8B row of the selected employee, year, current group page, company,
        /// batch and revision. Both the stock-option rows and the remark rows of that page go, then
        /// the delete is audited and the grid rebound. A failed delete rolls back, closes the
        /// connection and throws DbConn.ErrMsg.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            AuditAdapter AuditTrail = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            GetItemValue();
            OpenDB();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("EMP_NO", item.sEmpNo);
            parameters.Add("YEAR", item.sYear);
            parameters.Add("GRPID", item.iGRPId);
            parameters.Add("COMPANYCODE", item.sCompanyCode);
            parameters.Add("REC_ID", batch);
            parameters.Add("REVISION", item.iRevision);

            bResult = formsAdapter.DeleteTable(ref DbConn, true, item.sTableName, parameters);
            if (!bResult)
            {
                DbConn.TransRollback();
                CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }

            Lorrerex.eSolution.ePayroll.BO.Audit oAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            oAudit.NewValue = "";
            oAudit.Description = item.sCompanyCode + " - Share Option - YEAR : " + Year;
            oAudit.Operation = "DELETE";
            oAudit.Otherdesciption = "Delete Share Option";
            oAudit.TableName = item.sTableName;
            InsertAuditTrail(oAudit, AuditTrail);
            GridDataBind();
            MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            CloseDB();
        }
        /// <summary>
        /// Discards unsaved edits by rebinding the grid and remarks from the database for the
        /// current employee and group page.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();
        }
        #endregion

        #region Function
        /// <summary>
        /// Maps a short share-option code to the TYPE value stored in APPD8B, for example "ESO" to
        /// "A_ESOP" and "REM" to "REM". An unknown code gives an empty string.
        /// </summary>
        protected string GetType(string sSOType)
        {
            if (sSOType == "ESO")
            {
                return "A_ESOP";
            }
            else if (sSOType == "EESO")
            {
                return "B_EESOP";
            }
            else if (sSOType == "CSO")
            {
                return "C_CSOP";
            }
            else if (sSOType == "SUO")
            {
                return "D_ERIS";
            }
            else if (sSOType == "REM")
            {
                return "REM";
            }
            return "";
        }
        /// <summary>
        /// Creates blank rows for the current employee, year, group page, company, batch and
        /// revision when CheckHasRecord finds none; if rows exist, it returns true without
        /// inserting. The inserts run in their own transaction, and for batch R
        /// GenerateRevisedRecord runs inside it before the commit. It returns false when the
        /// existence check fails or GenerateRevisedRecord throws.
        /// </summary>
        protected bool GenerateDefaultRow()
        {
            EMSGlobal _oEMSGlobal = new EMSGlobal();
            bool _bHas = false;

            // The six column names pair in order with the six values that follow them.
            bResult = _oEMSGlobal.CheckHasRecord(ref DbConn, false, ref _bHas, item.sTableName, "EMP_NO", "YEAR", "GRPID", "COMPANYCODE", "REC_ID", "REVISION", item.sEmpNo.ToString(), item.sYear.ToString(), item.iGRPId.ToString(), item.sCompanyCode, item.sBatchIndicator, item.iRevision.ToString());
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            if (!_bHas)
            {
                DbConn.TransBegin();
                if (isPagingDisabled)
                {
                    InsertNoPagingDefault("ESO");
                    InsertNoPagingDefault("REM");
                }
                else
                {
                    InsertDefault("ESO");
                    InsertDefault("REM");
                }

                // InsertDefaultData returns nothing, so an empty DbConn.ErrMsg is what shows that
                // the inserts succeeded before the revised record is generated.
                if (item.sBatchIndicator == "R" && string.IsNullOrEmpty(DbConn.ErrMsg))
                {
                    try
                    {
                        // basePageItem receives the current item before GenerateRevisedRecord
                        // runs.
                        basePageItem = item;
                        string retrulMessage = GenerateRevisedRecord(ddlEmployee.SelectedValue, item.sCompanyCode, item.iRevision, item.sBatchIndicator, item.sYear);
                    }
                    catch (Exception e)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + e.Message + "");
                        CloseDB();
                        return false;
                    }
                }
                DbConn.TransCommit();
            }
            return true;
        }
        /// <summary>
        /// Paged layout: three stock-option rows and two remark rows for the current group page,
        /// all with the same GRPID.
        /// </summary>
        protected void InsertDefault(string sotype)
        {
            AuditAdapter AuditTrail = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            int nocount = 3;

            if (sotype == "REM") nocount = 2;

            for (int i = 0; i < nocount; i++)
            {
                InsertDefaultData(sotype);
            }
        }

        /// <summary>
        /// Single layout: thirty stock-option rows and one remark row, all under GRPID 1, because
        /// GetItemValue fixes the page at 1.
        /// </summary>
        protected void InsertNoPagingDefault(string sotype)
        {
            AuditAdapter AuditTrail = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            int nocount = 30;
            if (sotype == "REM") nocount = 1;

            for (int i = 0; i < nocount; i++)
            {
                InsertDefaultData(sotype);
            }
        }

        /// <summary>
        /// Inserts one blank APPD8B row of the given type for the current employee, year and group
        /// page: dates DBNull, amounts 0, plan type empty. The registration number and company name
        /// are prefilled from item only when chkIsPopuplateRCBNo is ticked. On failure it shows the
        /// error, rolls back and closes the connection.
        /// </summary>
        private void InsertDefaultData(string sotype)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("EMP_NO", item.sEmpNo);
            parameters.Add("YEAR", item.sYear);
            parameters.Add("TYPE", GetType(sotype));
            parameters.Add("GRPID", item.iGRPId);

            if (chkIsPopuplateRCBNo.Checked)
            {
                parameters.Add("RCB_NO", item.sRCBNo);
                parameters.Add("COMPY_NAME", item.sCompanyName);
            }
            else
            {
                parameters.Add("RCB_NO", "");
                parameters.Add("COMPY_NAME", "");
            }

            parameters.Add("COMPANYCODE", item.sCompanyCode);
            parameters.Add("DATE_SOG", DBNull.Value);
            parameters.Add("DATE_ESO", DBNull.Value);
            parameters.Add("PRICE_SO", 0);
            parameters.Add("MKT_VAL_SOG", 0);
            parameters.Add("MKT_VAL_ESO", 0);
            parameters.Add("NUM_SHARE_ACQ", 0);
            parameters.Add("GROSS_NQTE", 0);
            parameters.Add("GROSS_SOG", 0);
            parameters.Add("EESOP", 0);
            parameters.Add("CSOP", 0);
            parameters.Add("ERIS", 0);
            parameters.Add("SHARE_TYPE", "");
            parameters.Add("REC_ID", batch);
            parameters.Add("REVISION", item.iRevision);

            bResult = formsAdapter.InsertTable(ref DbConn, true, item.sTableName, parameters, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, batch, item.iRevision);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
            }
        }

        protected bool ValidateDateAllGrid()
        {
            string errmsg = string.Empty;

            errmsg = errmsg + ValidateDate(gvEmpSO).ToString();

            if (errmsg != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, errmsg);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks run before adding rows, and only radio "1" is considered. An empty grid passes,
        /// and a filled grid must pass the layout's blank-row check or a warning is shown. For any
        /// other radio value it returns false, so New does nothing while the remarks panel is
        /// selected.
        /// </summary>
        protected bool ValidateAddRecord()
        {
            bool pass = false;

            // Employee Stock Option
            if (rdoSelect.SelectedValue == "1")
            {
                if (gvEmpSO.Rows.Count > 0)
                {
                    pass = isPagingDisabled ? ValidateAddNoPagingRecord(gvEmpSO) : ValidateAddRecord(gvEmpSO);

                    if (!pass)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please Fill the blank record in 'Employee Stock Option' Grid.");
                        return pass;
                    }
                }
                else
                {
                    return true;
                }
            }

            return pass;
        }

        /// <summary>
        /// Checks every grid row whose grant and exercise dates are both filled: the grant date
        /// must not be after the exercise date. Example: grant 15/03/2023 with exercise 01/03/2023
        /// fails. Rows with a blank date are skipped, and a single message is shown however many
        /// rows fail.
        /// </summary>
        protected bool ValidateDate(GridView gv)
        {
            string message = "";

            for (int row = 0; row < gv.Rows.Count; row++)
            {
                string _strINCNo = gv.DataKeys[row].Values["INC_NO"].ToString();

                if (gv.Rows.Count > 0)
                {
                    GridViewRow gvr = gv.Rows[row];
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gvr.FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gvr.FindControl("txtDate_Exercise_StockOption");

                    if (txtESOP_ESOW_GrantedDate.Text != "" && txtDate_Exercise_StockOption.Text != "")
                    {
                        if (Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text) > Convert.ToDateTime(txtDate_Exercise_StockOption.Text))
                        {
                            message = "Date of exercise of stock option must be later than or equal to the Date of Grant.";
                        }
                    }
                }
            }
            if (message != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Paged-layout check on the last three grid rows, the block InsertDefault adds per page.
        /// With six rows it checks indexes 5, 4 and 3. Any of them with an empty plan type, grant
        /// date or exercise date makes it return false.
        /// </summary>
        protected bool ValidateAddRecord(GridView gv)
        {
            bool pass = true;
            int _TotalRecord = gv.Rows.Count;
            int _Counter = gv.Rows.Count - 1;

            if (_TotalRecord > 0)
            {
                while (_Counter >= _TotalRecord - 3)
                {
                    GridViewRow gvr = gv.Rows[_Counter];
                    DropDownList ddlPlanType = (DropDownList)gvr.FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gvr.FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gvr.FindControl("txtDate_Exercise_StockOption");
                    TextBox txtExercise_Price_SO = (TextBox)gvr.FindControl("txtExercise_Price_SO");
                    TextBox txtMktVal_Time_SO_Grant = (TextBox)gvr.FindControl("txtMktVal_Time_SO_Grant");
                    TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gvr.FindControl("txtMktVal_Time_Exercise_StockOption");
                    TextBox txtNumber_Share_Acquired = (TextBox)gvr.FindControl("txtNumber_Share_Acquired");
                    HtmlInputText txtGross_Amt_Qualify_TaxExemption = (HtmlInputText)gvr.FindControl("txtGross_Amt_Qualify_TaxExemption");
                    HtmlInputText txtGross_Amt_StockOption_Gain = (HtmlInputText)gvr.FindControl("txtGross_Amt_StockOption_Gain");

                    // The plan type is judged by its displayed text, so a list item whose text is
                    // empty counts as blank.
                    if (ddlPlanType.SelectedItem.Text == string.Empty
                        || txtESOP_ESOW_GrantedDate.Text == string.Empty
                        || txtDate_Exercise_StockOption.Text == string.Empty
                        )
                    {
                        pass = false;
                    }
                    _Counter--;
                }
            }

            return pass;
        }

        /// <summary>
        /// Single-layout check: every grid row needs a plan type, a grant date and an exercise
        /// date, and the first blank row returns false. With thirty default rows, all thirty must
        /// be filled before more can be added.
        /// </summary>
        protected bool ValidateAddNoPagingRecord(GridView gv)
        {
            if (gv.Rows.Count > 0)
            {
                for (int row = 0; row < gv.Rows.Count; row++)
                {
                    GridViewRow gvr = gv.Rows[row];
                    DropDownList ddlPlanType = (DropDownList)gvr.FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gvr.FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gvr.FindControl("txtDate_Exercise_StockOption");
                    TextBox txtExercise_Price_SO = (TextBox)gvr.FindControl("txtExercise_Price_SO");
                    TextBox txtMktVal_Time_SO_Grant = (TextBox)gvr.FindControl("txtMktVal_Time_SO_Grant");
                    TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gvr.FindControl("txtMktVal_Time_Exercise_StockOption");
                    TextBox txtNumber_Share_Acquired = (TextBox)gvr.FindControl("txtNumber_Share_Acquired");
                    HtmlInputText txtGross_Amt_Qualify_TaxExemption = (HtmlInputText)gvr.FindControl("txtGross_Amt_Qualify_TaxExemption");
                    HtmlInputText txtGross_Amt_StockOption_Gain = (HtmlInputText)gvr.FindControl("txtGross_Amt_StockOption_Gain");

                    if (ddlPlanType.SelectedItem.Text == string.Empty
                        || txtESOP_ESOW_GrantedDate.Text == string.Empty
                        || txtDate_Exercise_StockOption.Text == string.Empty
                        )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Ticks or unticks every gvEmpSO row whose GRPID label matches the clicked row's, so the
        /// rows of one group page are selected together. The row is two parents above the checkbox
        /// (cell, row), and the grid is four (cell, row, inner table, grid).
        /// </summary>
        protected void chkIDelete_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkIDelete = (CheckBox)sender;
            GridViewRow gf = (sender as CheckBox).Parent.Parent as GridViewRow;
            int rowID = gf.RowIndex;

            GridView gv = (GridView)chkIDelete.Parent.Parent.Parent.Parent;
            Label lblGRPID = (Label)gv.Rows[rowID].Cells[2].FindControl("lblGRPID");
            string _GRPID = lblGRPID.Text;
            Page _Page = (Page)HttpContext.Current.Handler;

            GridView gvEmpSO = (GridView)_Page.FindControl("gvEmpSO");

            for (int j = 0; j < gvEmpSO.Rows.Count; j++)
            {
                Label _lblGRPID = (Label)gvEmpSO.Rows[j].Cells[2].FindControl("lblGRPID");
                if (_lblGRPID.Text == _GRPID)
                {
                    CheckBox _chkIDelete = (CheckBox)gvEmpSO.Rows[j].Cells[0].FindControl("chkIDelete");
                    _chkIDelete.Checked = chkIDelete.Checked;
                }
            }
        }

        /// <summary>
        /// Copies the sender's state to the header checkbox and to the chkIDelete box of every
        /// gvEmpSO row.
        /// </summary>
        protected void chkCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkK = (CheckBox)sender;

            Page _Page = (Page)HttpContext.Current.Handler;
            GridView gvEmpSO = (GridView)_Page.FindControl("gvEmpSO");
            CheckBox _chkCheckAll = (CheckBox)gvEmpSO.HeaderRow.FindControl("chkCheckAll");
            _chkCheckAll.Checked = chkK.Checked;

            CheckBox chk;

            for (int i = 0; i < gvEmpSO.Rows.Count; i++)
            {
                chk = (CheckBox)gvEmpSO.Rows[i].Cells[0].FindControl("chkIDelete");
                chk.Checked = chkK.Checked;
            }

      
        }
        #endregion

        #region Move around Default Setup

        /// <summary>
        /// Per-request navigation state set by MoveButtonDisable: the selected employee's ROWNO and
        /// the last ROWNO (count minus one). Both start at 0 on each request.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        /// <summary>
        /// Moves between employees using the ROWNO column of ViewState["TempEmployee"]. Example:
        /// with ten employees and the current one at ROWNO 4, "prev" selects ROWNO 3, "next" ROWNO
        /// 5, "first" ROWNO 0 and "last" ROWNO 9. The chosen employee is then selected and the grid
        /// rebound. After a lookup its employee number is stored in session, and the New and
        /// navigation buttons are updated.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Two lookups: the first finds the current employee's row to read its
                        // ROWNO, and the second finds the row one position away.
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // dr holds the row chosen above. It stays null when the command matched none of the
            // four cases, which gives an empty selection.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            GetItemValue();
            OpenDB();
            GridDataBind();
            // GetEmployeeByEmpCode fills DbConn.dbDataSet.Tables["Temp"]. The session employee is
            // updated only when that table has a row.
            if (!adtSo.GetEmployeeByEmpCode(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }

                CheckValidateSubmitted();

                CloseDB();
                MoveButtonDisable();
            }
        }

        /// <summary>
        /// Enables or greys out the four employee buttons by comparing the selected employee's
        /// ROWNO with the last index. With ten employees, ROWNO 0 disables first and previous, and
        /// ROWNO 9 disables next and last; the "Bw" style classes give the disabled look. An empty
        /// selection sets both values to 0, which disables all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            // dr is refreshed only when the employee table exists and has rows.
            if ((DataTable)ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // check button first, previous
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

            // check button next, last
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
        #endregion

        #region Share Option Type

        /// <summary>
        /// Shows the panel for the chosen option: pnl1 for "1" and pnl5 for "5". Any other value
        /// hides both.
        /// </summary>
        protected void rdoSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnl1.Visible = false;
            pnl5.Visible = false;
            if (rdoSelect.SelectedValue == "1")
            {
                pnl1.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "5")
            {
                pnl5.Visible = true;
            }
        }
        #endregion

        #region Changed Data Handler

        /// <summary>
        /// Captures unsaved input before a rebind: first the gvEmpSO rows, then one REM row from
        /// the remark boxes, stored in Session["TempAPPD8B"] for UpdateChangedData. On any
        /// exception the session entry stays null and the error is logged, so nothing is restored.
        /// </summary>
        public void KeepChangedData(string tableName)
        {
            Session["TempAPPD8B"] = null;
            try
            {
                DataTable dt = CreateEmptyTable(tableName);

                InsertTempInputData(gvEmpSO, ref dt);

                InsertTempInputData(null, ref dt);

                Session["TempAPPD8B"] = dt;
            }
            catch (Exception ex)
            {
                Session["TempAPPD8B"] = null;
                Log("IRAS Share Option : Failed to keep changed data. " + ex, null);
            }
        }

        /// <summary>
        /// Copies one grid row's controls into a DataRow. Missing controls are skipped, empty dates
        /// become DBNull and empty amounts become 0. Commas are stripped before Convert.ToDecimal,
        /// so "1,250.50" becomes 1250.50. The remark columns are set to DBNull for grid rows.
        /// </summary>
        public static void InsertTempInputRowData(GridViewRow gvr, ref DataRow drInputData)
        {
            if (gvr != null)
            {
                TextBox txtRCBNo = (TextBox)gvr.FindControl("txtRCBNo");
                TextBox txtCompName = (TextBox)gvr.FindControl("txtRCBNo");
                DropDownList ddlPlanType = (DropDownList)gvr.FindControl("ddlPlanType");
                TextBox txtESOP_ESOW_GrantedDate = (TextBox)gvr.FindControl("txtESOP_ESOW_GrantedDate");
                TextBox txtDate_Exercise_StockOption = (TextBox)gvr.FindControl("txtDate_Exercise_StockOption");
                TextBox txtExercise_Price_SO = (TextBox)gvr.FindControl("txtExercise_Price_SO");
                TextBox txtMktVal_Time_SO_Grant = (TextBox)gvr.FindControl("txtMktVal_Time_SO_Grant");
                TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gvr.FindControl("txtMktVal_Time_Exercise_StockOption");
                TextBox txtNumber_Share_Acquired = (TextBox)gvr.FindControl("txtNumber_Share_Acquired");
                HtmlInputText txtGross_Amt_Qualify_TaxExemption = (HtmlInputText)gvr.FindControl("txtGross_Amt_Qualify_TaxExemption");
                HtmlInputText txtGross_Amt_StockOption_Gain = (HtmlInputText)gvr.FindControl("txtGross_Amt_StockOption_Gain");
                HtmlInputText txtEESOP_Scheme = (HtmlInputText)gvr.FindControl("txtEESOP_Scheme");
                HtmlInputText txtCSOP_Scheme = (HtmlInputText)gvr.FindControl("txtCSOP_Scheme");
                HtmlInputText txtERIS_Scheme = (HtmlInputText)gvr.FindControl("txtERIS_Scheme");

                #region Add data to DataRow
                if (txtRCBNo != null) drInputData["RCB_NO"] = txtRCBNo.Text;
                if (txtCompName != null) drInputData["COMPY_NAME"] = txtCompName.Text;
                if (ddlPlanType != null) drInputData["SHARE_TYPE"] = ddlPlanType.SelectedValue;
                if (txtESOP_ESOW_GrantedDate != null && !string.IsNullOrEmpty(txtESOP_ESOW_GrantedDate.Text.Trim()))
                    drInputData["DATE_SOG"] = Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text);
                else
                    drInputData["DATE_SOG"] = DBNull.Value;
                if (txtESOP_ESOW_GrantedDate != null && !string.IsNullOrEmpty(txtDate_Exercise_StockOption.Text.Trim()))
                    drInputData["DATE_ESO"] = Convert.ToDateTime(txtDate_Exercise_StockOption.Text);
                else
                    drInputData["DATE_ESO"] = DBNull.Value;
                if (txtExercise_Price_SO != null && !string.IsNullOrEmpty(txtExercise_Price_SO.Text.Trim()))
                    drInputData["PRICE_SO"] = Convert.ToDecimal(txtExercise_Price_SO.Text.Trim().Replace(",", ""));
                else
                    drInputData["PRICE_SO"] = 0;
                if (txtMktVal_Time_SO_Grant != null && !string.IsNullOrEmpty(txtMktVal_Time_SO_Grant.Text.Trim()))
                    drInputData["MKT_VAL_SOG"] = Convert.ToDecimal(txtMktVal_Time_SO_Grant.Text.Trim().Replace(",", ""));
                else
                    drInputData["MKT_VAL_SOG"] = 0;
                if (txtMktVal_Time_Exercise_StockOption != null && !string.IsNullOrEmpty(txtMktVal_Time_Exercise_StockOption.Text.Trim()))
                    drInputData["MKT_VAL_ESO"] = Convert.ToDecimal(txtMktVal_Time_Exercise_StockOption.Text.Trim().Replace(",", ""));
                else
                    drInputData["MKT_VAL_ESO"] = 0;
                if (txtNumber_Share_Acquired != null && !string.IsNullOrEmpty(txtNumber_Share_Acquired.Text.Trim()))
                    drInputData["NUM_SHARE_ACQ"] = Convert.ToDecimal(txtNumber_Share_Acquired.Text.Trim().Replace(",", ""));
                else
                    drInputData["NUM_SHARE_ACQ"] = 0;
                if (txtGross_Amt_Qualify_TaxExemption != null && !string.IsNullOrEmpty(txtGross_Amt_Qualify_TaxExemption.Value.Trim()))
                    drInputData["GROSS_NQTE"] = Convert.ToDecimal(txtGross_Amt_Qualify_TaxExemption.Value.Trim().Replace(",", ""));
                else
                    drInputData["GROSS_NQTE"] = 0;
                if (txtGross_Amt_StockOption_Gain != null && !string.IsNullOrEmpty(txtGross_Amt_StockOption_Gain.Value.Trim()))
                    drInputData["GROSS_SOG"] = Convert.ToDecimal(txtGross_Amt_StockOption_Gain.Value.Trim().Replace(",", ""));
                else
                    drInputData["GROSS_SOG"] = 0;
                if (txtEESOP_Scheme != null && !string.IsNullOrEmpty(txtEESOP_Scheme.Value.Trim()))
                    drInputData["EESOP"] = Convert.ToDecimal(txtEESOP_Scheme.Value.Trim().Replace(",", ""));
                else
                    drInputData["EESOP"] = 0;
                if (txtCSOP_Scheme != null && !string.IsNullOrEmpty(txtCSOP_Scheme.Value.Trim()))
                    drInputData["CSOP"] = Convert.ToDecimal(txtCSOP_Scheme.Value.Trim().Replace(",", ""));
                else
                    drInputData["CSOP"] = 0;
                if (txtERIS_Scheme != null && !string.IsNullOrEmpty(txtERIS_Scheme.Value.Trim()))
                    drInputData["ERIS"] = Convert.ToDecimal(txtERIS_Scheme.Value.Trim().Replace(",", ""));
                else
                    drInputData["ERIS"] = 0;

                drInputData["Remark1"] = DBNull.Value;
                drInputData["Remark2"] = DBNull.Value;
                #endregion
            }
        }

        /// <summary>
        /// Static, so it reaches the page through HttpContext.Current.Handler. With no grid it adds
        /// one REM row at GRPID 1, holding the remark texts and an INC_NO parsed from txtIncNo (0
        /// when blank or not a whole number). With a grid it adds one row per grid row, taking
        /// EMP_NO, YEAR, INC_NO and TYPE from DataKeys and the rest from the controls. Names such
        /// as "Remark1" resolve to "REMARK1" because DataTable column lookup ignores case.
        /// </summary>
        public static void InsertTempInputData(GridView gv, ref DataTable dtInputData)
        {
            Page _Page = (Page)HttpContext.Current.Handler;
            int iINC_NO = 0;

            if (gv == null)
            {
                // Get Remarks
                DataRow drInputData = dtInputData.NewRow();
                drInputData = dtInputData.NewRow();
                drInputData["TYPE"] = "REM";
                drInputData["GRPID"] = 1;

                TextBox txtREM1 = (TextBox)_Page.FindControl("txtRemark1");
                TextBox txtREM2 = (TextBox)_Page.FindControl("txtRemark2");
                TextBox txtIncNo = (TextBox)_Page.FindControl("txtIncNo");
                drInputData["Remark1"] = txtREM1.Text;
                drInputData["Remark2"] = txtREM2.Text;
                drInputData["INC_NO"] = (!string.IsNullOrEmpty(txtIncNo.Text) && int.TryParse(txtIncNo.Text, out iINC_NO)) ? iINC_NO : 0;

                dtInputData.Rows.Add(drInputData);
            }
            else
            {
                // Detail Grid Type
                if (gv != null && gv.Rows.Count > 0)
                {
                    for (int row = 0; row < gv.Rows.Count; row++)
                    {
                        DataRow drInputData = dtInputData.NewRow();
                        drInputData["EMP_NO"] = gv.DataKeys[row].Values["EMP_NO"];
                        drInputData["YEAR"] = gv.DataKeys[row].Values["YEAR"];
                        // INC_NO becomes 0 when the key is blank or not a whole number; for
                        // example, "12" gives 12.
                        drInputData["INC_NO"] = (!string.IsNullOrEmpty(gv.DataKeys[row].Values["INC_NO"].ToString().Trim()) && int.TryParse(gv.DataKeys[row].Values["INC_NO"].ToString().Trim(), out iINC_NO)) ? iINC_NO : 0;
                        drInputData["TYPE"] = gv.DataKeys[row].Values["TYPE"];
                        InsertTempInputRowData(gv.Rows[row], ref drInputData);

                        dtInputData.Rows.Add(drInputData);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an empty in-memory table with the APPD8B columns used for the carried-over input.
        /// Any other table name gives a table without columns.
        /// </summary>
        public static DataTable CreateEmptyTable(string tableName)
        {
            DataTable dt = new DataTable(tableName);

            switch (tableName)
            {
                case "APPD8B":
                    // Table Fields
                    dt.Columns.Add("EMP_NO", typeof(string));
                    dt.Columns.Add("YEAR", typeof(string));
                    dt.Columns.Add("GRPID", typeof(int));
                    dt.Columns.Add("TYPE", typeof(string));
                    dt.Columns.Add("RCB_NO", typeof(string));
                    dt.Columns.Add("INC_NO", typeof(int));
                    dt.Columns.Add("COMPY_NAME", typeof(string));
                    dt.Columns.Add("DATE_SOG", typeof(DateTime));
                    dt.Columns.Add("DATE_ESO", typeof(DateTime));
                    dt.Columns.Add("PRICE_SO", typeof(decimal));
                    dt.Columns.Add("MKT_VAL_SOG", typeof(decimal));
                    dt.Columns.Add("MKT_VAL_ESO", typeof(decimal));
                    dt.Columns.Add("NUM_SHARE_ACQ", typeof(decimal));
                    dt.Columns.Add("EESOP", typeof(decimal));
                    dt.Columns.Add("CSOP", typeof(decimal));
                    dt.Columns.Add("GROSS_NQTE", typeof(decimal));
                    dt.Columns.Add("GROSS_SOG", typeof(decimal));
                    dt.Columns.Add("SHARE_TYPE", typeof(string));
                    dt.Columns.Add("ERIS", typeof(decimal));
                    dt.Columns.Add("REMARK1", typeof(string));
                    dt.Columns.Add("REMARK2", typeof(string));
                    break;
            }

            return dt;
        }

        /// <summary>
        /// Writes the values saved by KeepChangedData back into the freshly bound page. Grid rows
        /// are matched by INC_NO, and the remark boxes are filled from the REM row with GRPID 1.
        /// The session entry is cleared afterwards, and also after an exception, which is only
        /// logged.
        /// </summary>
        public void UpdateChangedData()
        {
            try
            {
                if (Session["TempAPPD8B"] != null)
                {
                    TextBox txtREM1 = null;
                    TextBox txtREM2 = null;
                    Page _Page = (Page)HttpContext.Current.Handler;
                    GridView gvEmpSO = (GridView)_Page.FindControl("gvEmpSO");
                    GridView gvEESO = (GridView)_Page.FindControl("gvEESO");
                    GridView gvCSO = (GridView)_Page.FindControl("gvCSO");
                    GridView gvSUO = (GridView)_Page.FindControl("gvSUO");
                    txtREM1 = (TextBox)_Page.FindControl("txtRemark1");
                    txtREM2 = (TextBox)_Page.FindControl("txtRemark2");
                    DataTable dtChanged = (DataTable)Session["TempAPPD8B"];

                    // The filters below are set on the table's DefaultView, so each later
                    // RowFilter replaces the one before it.
                    DataView dv = dtChanged.DefaultView;

                    if (dtChanged != null && dtChanged.Rows.Count > 0 && gvEmpSO != null && gvEmpSO.Rows.Count > 0)
                    {
                        UpdateGridViewRowWithTempData(ref gvEmpSO, dv);
                    }

                    if (dtChanged != null && dtChanged.Rows.Count > 0 && txtREM1 != null && txtREM2 != null)
                    {
                        dv.RowFilter = "TYPE = 'REM' AND GRPID = '1'";

                        if (dv.Count > 0)
                        {
                            txtREM1.Text = dv[0]["Remark1"].ToString();
                            txtREM2.Text = dv[0]["Remark2"].ToString();
                        }
                    }

                    Session["TempAPPD8B"] = null;
                }
            }
            catch (Exception ex)
            {
                Session["TempAPPD8B"] = null;
                Log("IRAS Share Option : Failed to Update changed data. " + ex, null);
            }
        }

        /// <summary>
        /// For each grid row, filters the carried-over rows by that row's INC_NO and copies the
        /// first match into the controls. Values go through ToString, so a DBNull shows as empty
        /// text, a decimal as its number and a date in the current culture's date-and-time form.
        /// </summary>
        public void UpdateGridViewRowWithTempData(ref GridView gv, DataView dv)
        {
            for (int row = 0; row < gv.Rows.Count; row++)
            {
                string _strINCNo = gv.DataKeys[row].Values["INC_NO"].ToString();

                // INC_NO is written unquoted, so a key of 7 gives the filter "INC_NO = 7" against
                // the integer column.
                dv.RowFilter = "INC_NO = " + _strINCNo + "";

                if (dv.Count > 0)
                {
                    GridViewRow gvr = gv.Rows[row];

                    TextBox txtRCBNo = (TextBox)gvr.FindControl("txtRCBNo");
                    TextBox txtCompName = (TextBox)gvr.FindControl("txtRCBNo");
                    DropDownList ddlPlanType = (DropDownList)gvr.FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gvr.FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gvr.FindControl("txtDate_Exercise_StockOption");
                    TextBox txtExercise_Price_SO = (TextBox)gvr.FindControl("txtExercise_Price_SO");
                    TextBox txtMktVal_Time_SO_Grant = (TextBox)gvr.FindControl("txtMktVal_Time_SO_Grant");
                    TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gvr.FindControl("txtMktVal_Time_Exercise_StockOption");
                    TextBox txtNumber_Share_Acquired = (TextBox)gvr.FindControl("txtNumber_Share_Acquired");
                    HtmlInputText txtGross_Amt_Qualify_TaxExemption = (HtmlInputText)gvr.FindControl("txtGross_Amt_Qualify_TaxExemption");
                    HtmlInputText txtGross_Amt_StockOption_Gain = (HtmlInputText)gvr.FindControl("txtGross_Amt_StockOption_Gain");
                    HtmlInputText txtEESOP_Scheme = (HtmlInputText)gvr.FindControl("txtEESOP_Scheme");
                    HtmlInputText txtCSOP_Scheme = (HtmlInputText)gvr.FindControl("txtCSOP_Scheme");
                    HtmlInputText txtERIS_Scheme = (HtmlInputText)gvr.FindControl("txtERIS_Scheme");

                    ddlPlanType.SelectedValue = dv[0]["SHARE_TYPE"].ToString();
                    txtESOP_ESOW_GrantedDate.Text = dv[0]["DATE_SOG"].ToString();
                    txtDate_Exercise_StockOption.Text = dv[0]["DATE_ESO"].ToString();
                    txtExercise_Price_SO.Text = dv[0]["PRICE_SO"].ToString();
                    txtMktVal_Time_SO_Grant.Text = dv[0]["MKT_VAL_SOG"].ToString();
                    txtMktVal_Time_Exercise_StockOption.Text = dv[0]["MKT_VAL_ESO"].ToString();
                    txtNumber_Share_Acquired.Text = dv[0]["NUM_SHARE_ACQ"].ToString();
                    txtGross_Amt_Qualify_TaxExemption.Value = dv[0]["GROSS_NQTE"].ToString();
                    txtGross_Amt_StockOption_Gain.Value = dv[0]["GROSS_SOG"].ToString();
                    if (txtEESOP_Scheme != null) txtEESOP_Scheme.Value = dv[0]["EESOP"].ToString();
                    if (txtCSOP_Scheme != null) txtCSOP_Scheme.Value = dv[0]["CSOP"].ToString();
                    if (txtERIS_Scheme != null) txtERIS_Scheme.Value = dv[0]["ERIS"].ToString();

                }
            }
        }
        #endregion

    }
}
