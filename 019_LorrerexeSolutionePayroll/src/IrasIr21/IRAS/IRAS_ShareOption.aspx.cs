/*
 * Backs a web form for editing one employee's yearly share option rows in table APPD8B. The rows
 * are split by TYPE into four grids (A_ESOP, B_EESOP, C_CSOP, D_ERIS) plus REM rows holding two
 * remarks, and rdoSelect picks which single panel is shown and saved. Each request rebuilds the
 * shared parameter object item from the session tokens, query string, ViewState and controls, and
 * every handler passes it to the adapters between OpenDB and CloseDB. Rows are grouped by GRPID
 * with three rows per type per group. A setup flag chooses between one group per page, moved
 * through ddlNextPageNo, and all groups on one page. In the all-groups mode, typed but unsaved
 * values are copied into the session before a rebind and written back after it, so New and Save
 * keep edits made in other tabs.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_ShareOption : EPayrollBasePage
    {
        string sPeriod = string.Empty;
        string Year = string.Empty;
        /// <summary>
        /// Rows matched in the ViewState employee table. Paginate and MoveButtonDisable both set it
        /// and then read dr[0]["ROWNO"] or dr[0]["EMP_NO"] from it.
        /// </summary>
        DataRow[] dr;
        /// <summary>
        /// Set on every load from setup parameter A8B_NoPaging. True means all of an employee's
        /// groups are shown at once instead of one GRPID per page of ddlNextPageNo. It changes how
        /// GetItemValue derives the group and which adapter query GridDataBind runs.
        /// </summary>
        bool isPagingDisabled;
        /// <summary>
        /// Parameter bag handed to every adapter call. A page object lives for a single request, so
        /// Page_Load and GetItemValue fill it again on each postback before any handler uses it.
        /// </summary>
        IrasIr21.Class.CommonClass item = new IrasIr21.Class.CommonClass();
        IrasIr21.Adapter.CommonAdapter adtC = new IrasIr21.Adapter.CommonAdapter();
        IrasIr21.Adapter.ShareOptionAdapter adtSo = new IrasIr21.Adapter.ShareOptionAdapter();
        Core.BaseAdapter BaseObj = new Core.BaseAdapter();
        DataTable dt = null;
        /// <summary>
        /// Shared result flag that every adapter call overwrites, so it is only meaningful right
        /// after the call that set it.
        /// </summary>
        bool bResult = false;
        /// <summary>
        /// Zero-based position of the selected employee in the ViewState employee table.
        /// MoveButtonDisable sets it and compares it against intTotalcount.
        /// </summary>
        int intCurIndex;
        /// <summary>
        /// Holds the employee row count in Paginate, but the last valid index (row count minus one)
        /// after MoveButtonDisable has run.
        /// </summary>
        int intTotalcount;
        /// <summary>
        /// Validation text set by SaveShareOption when it rejects a row. btnSave_Click shows it
        /// only when DbConn.ErrMsg is empty, which is how it tells a rule failure from a database
        /// failure.
        /// </summary>
        string sErrorMsg = "";

        /// <summary>
        /// Employee last shown, kept across requests in the session. A missing or empty entry reads
        /// as an empty string, which matches no list item.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty) return Session["IRAS.EMP_NO"].ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// Company code from the ComCode query string key, passed through UrlDecode. An absent key
        /// gives empty, which Page_Load treats as a signal to fall back to the session.
        /// </summary>
        private string SelectedCompanyCode
        {
            get
            {
                if (Request.QueryString["ComCode"] != null) return Server.UrlDecode(Request.QueryString["ComCode"]);
                return string.Empty;
            }
        }

        /// <summary>
        /// Company chosen earlier in the session. In the multi-company version both delete handlers
        /// take it as item.sCompanyCode.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) return Session["IRAS.SelectedCompanyCode"].ToString();
                return string.Empty;
            }
        }
         

        /// <summary>
        /// Runs on every request. It chooses the paging mode, rebuilds item and resolves the
        /// company, and on first load it binds the employee list and grids. On postbacks it
        /// restores the company details from ViewState, which later handlers need for default rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only "1", after trimming, switches paging off. Any other value, empty included,
            // keeps one group per page.
            if (BaseObj.LoadSetupParam("A8B_NoPaging", "ePayroll").Trim()=="1")
            {
                isPagingDisabled = true;
            }
            else
            {
                isPagingDisabled = false;
            }

            // Without paging, the lbAdd and lbDel link buttons handle adding and deleting groups
            // and btnNew is hidden. With paging it is the other way round.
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
            EMSGlobal EMSGlobal = new EMSGlobal();
            Session["IRAS.BATCH"] = null;
            // The year comes from the login token, and the range below spans that whole year. The
            // periods are the year followed by a month, so year Y gives "Y01" to "Y12".
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            // The date strings are in day/month/year order and Convert.ToDateTime parses them with
            // the current culture. That culture must read the day first for "31/12/" to parse.
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = EMSGlobal.EmsGlobalQuery();
            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;
            item.UDRecordType = "A8B";
            item.sPARAM = "";

            // An Edit_EmpNo query value overrides the remembered employee. It is stored in the
            // session so the first-load selection below picks it.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }

            if (Request.QueryString["param"] != null)
            {
                // The upper-cased param is also kept in the hidden field inputQuery, so the value
                // goes back with the form.
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
                inputQuery.Value = item.sPARAM;
            }

            item.sTableName = "APPD8B";

            //multi-company version: reuse the company selected earlier in the session when none is passed in
            if (EPayrollSession.IsMcoVersion == "1")
            {
                // The session value is used only when ComCode is absent. Otherwise the query value
                // becomes current and replaces the session entry, even when it is empty because
                // both are missing.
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
                // In the single-company version a token company of "ALL" (any case) stops the load
                // right after the warning. Nothing is bound, and on postback the ViewState company
                // details are not restored.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            // This replaces the sUquery set earlier in the method, so this is the value the
            // adapters receive.
            item.sUquery = EMSGlobal.UserQuery();
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            if (!IsPostBack)
            {
                OpenDB();
                // Company name and ROC number are fetched only here, on first load, and parked in
                // ViewState. Postbacks read them back further down.
                bResult = GetCompanyInfo();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

                ddlEmployee_DataBind();
                // Selects the remembered employee if the list contains it. Otherwise the list's
                // first entry stays selected and becomes the remembered employee.
                if (ddlEmployee.Items.Count > 0)
                {
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        ddlEmployee.SelectedValue = EMP_NO;
                    else AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }
                item.sEmpNo = ddlEmployee.SelectedValue;
                // On first load ddlNextPageNo still has its default selection, so the first group
                // shown is that default page.
                item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);

                bResult = GridDataBind();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                MoveButtonDisable();
                CloseDB();
                if (ddlEmployee != null)
                {
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }

                if (ddlNextPageNo.SelectedValue == "15")
                {
                    btnLastNPO.Enabled = true;
                    btnNextNPO.Enabled = true;

                }

                if (ddlNextPageNo.SelectedValue == "1")
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;

                }
                // Only the A_ESOP panel starts visible, matching rdoSelect value "1".
                // rdoSelect_SelectedIndexChanged keeps the panels and the radio choice in step
                // after that.
                pnl1.Visible = true;
                pnl2.Visible = false;
                pnl3.Visible = false;
                pnl4.Visible = false;
                pnl5.Visible = false;

                rdoSelect.SelectedValue = "1";

            }

            // GetCompanyInfo runs only on first load, so postbacks take the company name and ROC
            // number from ViewState. InsertDefault copies them into new rows.
            if (IsPostBack)
            {
                item.sCompanyName = (string)ViewState["companyname"];
                item.sRCBNo = (string)ViewState["rocno"];
            }

            JqueryConfirmDialog(85);

            // In the all-groups mode the group pager cell is hidden altogether.
            if (isPagingDisabled)
            {
                SecPageNo.Visible = false;
            }
        }

        /// <summary>
        /// Strips thousands separators before converting, so "1,234.50" becomes 1234.50. A null
        /// argument throws on Trim, and non-numeric text makes Convert.ToDecimal throw
        /// FormatException.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Refreshes item from the controls before a handler queries or writes. With paging off,
        /// the group is one past the groups shown: each group has three A_ESOP rows, so 6 rows give
        /// 6 / 3 + 1 = 3, the number a new group receives. With paging on it is the page selected
        /// in ddlNextPageNo.
        /// </summary>
        protected void GetItemValue()
        {
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = isPagingDisabled? (gvEmpSO.Rows.Count / 3) + 1:Convert.ToInt16(ddlNextPageNo.SelectedValue);
            item.sCompanyName = (string) ViewState["companyname"];
            item.sRCBNo = (string) ViewState["rocno"];
        }
        /// <summary>
        /// Looks up the company name and ROC number for item.sCompanyCode and the country through
        /// the share option adapter. It stores both in ViewState for later postbacks and in item
        /// for this request. On failure it shows the database error and returns false.
        /// </summary>
        private bool GetCompanyInfo()
        {
            string companyName = string.Empty;
            string rocno = string.Empty;

            bResult = adtSo.GetCompanyNameAndROCNoByCode(ref this.DbConn, false, item.sCompanyCode, item.sCountryName,
                        ref companyName, ref rocno);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            ViewState["companyname"] = companyName;
            ViewState["rocno"] = rocno;
            item.sCompanyName = companyName;
            item.sRCBNo = rocno;
            return true;
        }
        /// <summary>
        /// Fills the employee list from CommonAdapter.GetAllEmployee using item. It keeps the raw
        /// table in ViewState so that Paginate and MoveButtonDisable can map employee numbers to
        /// their ROWNO positions without another query.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            IrasIr21.Adapter.CommonAdapter adj = new IrasIr21.Adapter.CommonAdapter();
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);

            this.dt = new DataTable();
            // On a failed query the method returns before clearing the list, so the list keeps
            // whatever items it already had.
            if (!adj.GetAllEmployee(ref this.DbConn, false, this.item, ref this.dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg);
                return;
            }
            ddlEmployee.Items.Clear();

            if (this.dt != null && this.dt.Rows.Count > 0)
            {
                String s = string.Empty;
                foreach (DataRow row in this.dt.Rows)
                {
                    // EmployeeDisplaySequence "1" shows "NAME [NO]", "2" shows the name alone, and
                    // any other value shows "NO [NAME]". The item value is always the trimmed
                    // employee number.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                        s = row["EMP_NAME"].ToString().Trim() + " [" + row["EMP_NO"].ToString().Trim() + "]";
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                        s = row["EMP_NAME"].ToString().Trim();
                    else
                        s = row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]";

                    string sEmpNo = row["EMP_NO"].ToString().Trim();

                    // The text is upper-cased unless IsNotAutoUpperCase is "1". Only the display
                    // text changes, never the value.
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        s = s.ToUpper();
                    }
                    ddlEmployee.Items.Add(new ListItem(s,  sEmpNo )) ;
                }
            }
            // The table is stored even when it is empty. MoveButtonDisable checks the row count
            // before searching it.
            ViewState["TempEmployee"] = dt;
        }

        /// <summary>
        /// Returns the trimmed text of the value, or "" when it is blank. DBNull.Value becomes ""
        /// through ToString, while a null argument throws.
        /// </summary>
        public string ProcessExerciseType(Object sharetype)
        {
            if (string.IsNullOrEmpty(sharetype.ToString().Trim()))
            {
                return "";
            }
            return sharetype.ToString().Trim();
        }

        /// <summary>
        /// Loads the employee's APPD8B rows in one query, then filters that one table four times by
        /// TYPE, each view sorted by GRPID, so the four grids line up group by group. The REM row
        /// supplies the remark boxes. It also sets the toolbar buttons, and returns false only when
        /// the query fails.
        /// </summary>
        protected bool GridDataBind()
        {
            DataTable dt = new DataTable();
            // With paging off the rows come through GetAPPD8B. With paging on they come through
            // GetAPPD8BByPage, with item.iGRPId taken from ddlNextPageNo.
            if (isPagingDisabled)
            {
                bResult = adtSo.GetAPPD8B(ref this.DbConn, false, item, ref dt, false); 
            }
            else
            {
                bResult = adtSo.GetAPPD8BByPage(ref this.DbConn, false, item, ref dt);
            }
            
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                DataView dv = new DataView(dt);
               
                dv.RowFilter = "TYPE = 'A_ESOP'";
                dv.Sort = "GRPID";
                gvEmpSO.DataSource = dv;
                gvEmpSO.DataBind();

                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'B_EESOP'";
                dv.Sort = "GRPID";
                gvEESO.DataSource = dv;
                gvEESO.DataBind();

                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'C_CSOP'";
                dv.Sort = "GRPID";
                gvCSO.DataSource = dv;
                gvCSO.DataBind();
               
                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'D_ERIS'";
                dv.Sort = "GRPID";
                gvSUO.DataSource = dv;
                gvSUO.DataBind();

                
                // Remarks come from the first REM row in the view. Whenever any rows exist, a REM
                // row must exist too, or dv[0] throws. GenerateDefaultRow inserts two REM rows for
                // each new group.
                dv = new DataView(dt);
                dv.RowFilter = "TYPE = 'REM'";
                txtRemark1.Text = dv[0]["REMARK1"].ToString().Trim();
                txtRemark2.Text = dv[0]["REMARK2"].ToString().Trim();
                txtIncNo.Text = dv[0]["INC_NO"].ToString().Trim();
                // With paging on, a page that already has data takes no new group, so New is off.
                // With paging off New stays on so another group can be appended.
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
                // With no rows at all, the populate box is ticked so that the first group created
                // by New carries the company's RCB number and name. Only New stays usable.
                chkIsPopuplateRCBNo.Checked = true;

                gvEmpSO.DataSource = null;
                gvEmpSO.DataBind();

                gvEESO.DataSource = null;
                gvEESO.DataBind();
                
                gvCSO.DataSource = null;
                gvCSO.DataBind();
                
                gvSUO.DataSource = null;
                gvSUO.DataBind();

                txtRemark1.Text ="";
                txtRemark2.Text = "";
                txtIncNo.Text = "";

                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;

            }
            return true;
        }

        /// <summary>
        /// Handles the first, previous, next and last group buttons. It works out the target page
        /// number from the CommandArgument, selects it in ddlNextPageNo, sets the four buttons for
        /// the ends of the range and rebinds the grids for that group.
        /// </summary>
        protected void MoveRecord(Object sender, CommandEventArgs e)
        {
            btnLastNPO.Enabled = true;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;
            OpenDB();
            // Page values are treated as consecutive integers from 1, so "last" equals the item
            // count. Assigning a value that is not in the list throws, so Previous must stay
            // disabled at page 1 and Next at the end.
            int iGROUPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    iGROUPId = 1;
                    btnPreviousNPO.Enabled = true;
                    btnFirstNPO.Enabled = true;
                    break;

                case "previous":
                    iGROUPId = iGROUPId - 1;
                    break;

                case "next":
                    iGROUPId = iGROUPId + 1;
                    break;

                case "last":
                    iGROUPId = ddlNextPageNo.Items.Count;
                    btnLastNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    break;
            }

            ddlNextPageNo.SelectedValue = iGROUPId.ToString();
            // Page "15" has Next and Last turned off, and page "1" has First and Previous turned
            // off.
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


            // GetItemValue reads the page number from ddlNextPageNo. It therefore has to run after
            // the selection above and before the rebind.
            GetItemValue();

            GridDataBind();
            CloseDB();

        }
        /// <summary>
        /// Loads the newly chosen employee's groups, then MoveButtonDisable updates the record
        /// buttons for the new position in the employee list.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();

            GridDataBind();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Jumping to a page through the dropdown rebinds first and then resets the group buttons,
        /// using the same end rules as MoveRecord.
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

      

        /// <summary>
        /// Adds a group of default rows for the current employee. The latest group of the selected
        /// tab must be complete first (ValidateAddRecord), and rows are inserted only if the target
        /// group has none yet. In the all-groups mode the form's unsaved edits survive the rebind.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetItemValue();
           
            if (ValidateAddRecord())
            {
                // An empty employee list leaves no selected value, so there is no employee to
                // attach rows to.
                if (item.sEmpNo == String.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "There is no Employee.");
                    return;
                }

                // In paging mode item.iGRPId is the current page, so nothing is inserted if that
                // page already has rows. With paging off it is one past the last group.
                GenerateDefaultRow();
                if (isPagingDisabled)
                {
                    // The snapshot must be taken before GridDataBind, because the rebind replaces
                    // every grid row with database values. UpdateChangedData then writes the typed
                    // values back over rows with a matching INC_NO, and the new rows keep their
                    // defaults.
                    KeepChangedData("APPD8B");
                 }
                GridDataBind();
                if (Session["TempAPPD8B"] != null)
                {
                    UpdateChangedData();
                }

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
        /// Deletes the ticked groups in the all-groups mode. It removes each ticked row by INC_NO
        /// and TYPE from all four grids, then the REM rows of the groups ticked in the A_ESOP grid.
        /// It then renumbers the remaining groups above the lowest removed one so GRPIDs stay
        /// consecutive, and database failures roll back, close the connection and throw.
        /// </summary>
        protected void btnDel_Click(object sender, EventArgs e)
        {
            if (Delete_Validation())
            {
                GetItemValue();
                //multi-company version: the selected company code is kept in the session
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    item.sCompanyCode = SESSION_SelectedCompanyCode;
                }

                List<string> lstID = new List<string>();
                List<string> lstGrpIDToKeep = new List<string>();

                // Only the A_ESOP grid supplies group numbers. chkIDelete_CheckedChanged ticks
                // every row of a group in all four grids, so a ticked group appears here whenever
                // it has A_ESOP rows.
                for (int i = 0; i < gvEmpSO.Rows.Count; i++)
                {
                    CheckBox chkDelete = (CheckBox)gvEmpSO.Rows[i].FindControl("chkIDelete");
                    if (chkDelete.Checked == true)
                    {
                        Label lblID = (Label)gvEmpSO.Rows[i].FindControl("lblID");
                        Label lblGRPID = (Label)gvEmpSO.Rows[i].FindControl("lblGRPID");
                        lstID.Add(lblID.Text.Trim());
                        // Each group is listed once however many of its rows are ticked. For
                        // example, three ticked rows of group 2 add "2" a single time.
                        if (!lstGrpIDToKeep.Contains(lblGRPID.Text.Trim()))
                        {
                            lstGrpIDToKeep.Add(lblGRPID.Text.Trim());
                        }
                    }
                   
                }

                foreach (string sID in lstID)
                {
                    OpenDB();
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", item.sEmpNo);
                    dic.Add("YEAR", item.sYear);
                    dic.Add("COMPANYCODE", item.sCompanyCode);
                    dic.Add("INC_NO", sID);
                    // Matching on TYPE as well limits each delete to rows of the grid the ticked
                    // row came from.
                    dic.Add("TYPE", "A_ESOP");

                    bResult = adtC.DeleteTable(ref this.DbConn, true, item.sTableName, dic);

                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(DbConn.ErrMsg);
                    }
                   
                }

                List<string> lstEESOPID = new List<string>();
                for (int i = 0; i < gvEESO.Rows.Count; i++)
                {
                    CheckBox chkDelete = (CheckBox)gvEESO.Rows[i].FindControl("chkIDelete");
                    if (chkDelete.Checked == true)
                    {
                        Label lblID = (Label)gvEESO.Rows[i].FindControl("lblID");
                        lstEESOPID.Add(lblID.Text.Trim());
                    }

                }

                foreach (string sID in lstEESOPID)
                {
                    OpenDB();
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", item.sEmpNo);
                    dic.Add("YEAR", item.sYear);
                    dic.Add("COMPANYCODE", item.sCompanyCode);
                    dic.Add("INC_NO", sID);
                    dic.Add("TYPE", "B_EESOP");

                    bResult = adtC.DeleteTable(ref this.DbConn, true, item.sTableName, dic);

                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(DbConn.ErrMsg);
                    }
                }

                List<string> lstCSOP = new List<string>();

                for (int i = 0; i < gvCSO.Rows.Count; i++)
                {
                    CheckBox chkDelete = (CheckBox)gvCSO.Rows[i].FindControl("chkIDelete");
                    if (chkDelete.Checked == true)
                    {
                        Label lblID = (Label)gvCSO.Rows[i].FindControl("lblID");
                        lstCSOP.Add(lblID.Text.Trim());
                    }

                }

                foreach (string sID in lstCSOP)
                {
                    OpenDB();
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", item.sEmpNo);
                    dic.Add("YEAR", item.sYear);
                    dic.Add("COMPANYCODE", item.sCompanyCode);
                    dic.Add("INC_NO", sID);
                    dic.Add("TYPE", "C_CSOP");

                    bResult = adtC.DeleteTable(ref this.DbConn, true, item.sTableName, dic);

                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(DbConn.ErrMsg);
                    }
                }

                List<string> lstSUOP = new List<string>();

                for (int i = 0; i < gvSUO.Rows.Count; i++)
                {
                    CheckBox chkDelete = (CheckBox)gvSUO.Rows[i].FindControl("chkIDelete");
                    if (chkDelete.Checked == true)
                    {
                        Label lblID = (Label)gvSUO.Rows[i].FindControl("lblID");
                        lstSUOP.Add(lblID.Text.Trim());
                    }

                }

                foreach (string sID in lstSUOP)
                {
                    OpenDB();
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", item.sEmpNo);
                    dic.Add("YEAR", item.sYear);
                    dic.Add("COMPANYCODE", item.sCompanyCode);
                    dic.Add("INC_NO", sID);
                    dic.Add("TYPE", "D_ERIS");

                    bResult = adtC.DeleteTable(ref this.DbConn, true, item.sTableName, dic);

                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(DbConn.ErrMsg);
                    }
                }

                // REM rows have no grid of their own, so they are removed by group: each ticked
                // group loses its remark rows.
                foreach (string sGRPID in lstGrpIDToKeep)
                {
                    OpenDB();
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", item.sEmpNo);
                    dic.Add("YEAR", item.sYear);
                    dic.Add("GRPID", sGRPID);
                    dic.Add("COMPANYCODE", item.sCompanyCode);
                    dic.Add("TYPE", "REM");

                    bResult = adtC.DeleteTable(ref this.DbConn, true, item.sTableName, dic);

                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(DbConn.ErrMsg);
                    }
                }

                //renumber the GRPIDs after deletion so that the sequence stays continuous
                try
                {
                    int minGRPIDBeforeDeletion = 9999; //any default value just to store the minimum
                    foreach (string sGRPID in lstGrpIDToKeep)
                    {
                        // int.Parse throws on non-numeric label text. The catch below turns that
                        // into a rollback and a new exception.
                        int iTempGRPID = int.Parse(sGRPID);
                        if (iTempGRPID < minGRPIDBeforeDeletion)
                        {
                            minGRPIDBeforeDeletion = iTempGRPID;
                        }
                        
                    }
                   
                    DataTable dt = null;
                    
                    // The maximum is read after the deletions, so it is the highest group still
                    // present for the employee.
                    int iMaxGrpID = adtSo.GetMaxGrpIdByEmp(ref this.DbConn, false, item);
                    
                    // Example: groups 1 to 5 with groups 2 and 4 deleted give a minimum of 2 and a
                    // maximum of 5. Group 3 has rows and becomes 2, group 4 has none and is
                    // skipped, and group 5 becomes 3, leaving 1, 2, 3. If no A_ESOP group was
                    // ticked, the minimum stays 9999 and the loop starts above it.
                    int iGrpIdCounter = minGRPIDBeforeDeletion;
                    //GRPID REARRANGEMENT WILL ONLY HAPPEN FOR RECORDS THAT GO ABOVE IT
                    for (int iGrpId = minGRPIDBeforeDeletion+1; iGrpId <= iMaxGrpID; iGrpId++)
                    {
                        item.iGRPId = iGrpId;
                        // Each pass sets item.iGRPId to the old group number. The rows found only
                        // decide whether that group still exists before UpdateGrpIdByEmpAndGrpId
                        // receives the new number.
                        adtSo.GetAPPD8B(ref this.DbConn, false, item, ref dt, true);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            bResult = adtSo.UpdateGrpIdByEmpAndGrpId(ref this.DbConn, false, item, iGrpIdCounter);

                            if (!bResult)
                            {
                                DbConn.TransRollback();
                                CloseDB();
                                throw new Exception(DbConn.ErrMsg);
                            }
                            // The counter advances only when a group was moved, which is what
                            // closes the gaps.
                            iGrpIdCounter = iGrpIdCounter + 1;
                        }

                    }

                }
                catch (Exception anyException)
                {
                    DbConn.TransRollback();
                    CloseDB();
                    // A database message takes precedence. Otherwise the original exception text
                    // and stack trace go into the new exception.
                    if (DbConn.ErrMsg != string.Empty)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                    throw new Exception(anyException.Message + " Stack Trace: " + anyException.StackTrace);
                }
             


                // The grids are reloaded after renumbering, so the GRPIDs shown match what the
                // database now holds.
                GridDataBind();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                CloseDB();




            }

        }

        /// <summary>
        /// Returns true when at least one delete box in the A_ESOP grid is ticked; otherwise it
        /// warns and returns false. Ticks made in other grids count here only through the
        /// group-wide syncing done by chkIDelete_CheckedChanged.
        /// </summary>
        protected bool Delete_Validation()
        {
            string errorMsg = string.Empty;
            bool bAnyCheck = false;

            for (int i = 0; i < gvEmpSO.Rows.Count; i++)
            {
                CheckBox chkDelete = (CheckBox)gvEmpSO.Rows[i].FindControl("chkIDelete");
                if (chkDelete.Checked == true)
                {
                    bAnyCheck = true;
                }
            }
            if (!bAnyCheck)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is no data being selected for deletion.");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Writes the edited rows of one grid through CommonAdapter.UpdateTable, or the remarks
        /// when rdoSelect is "5" (gv is then null and not read). It returns false either on a rule
        /// failure, with the text in sErrorMsg, or on a database failure. Rows written before the
        /// failing row are undone only by the caller's rollback.
        /// </summary>
        protected bool SaveShareOption(GridView gv)
        {

            if (rdoSelect.SelectedValue == "5")
            {
                Dictionary<string, object> dicNewValue = new Dictionary<string, object>();
                Dictionary<string, object> dicOldValue = new Dictionary<string, object>();

                dicNewValue.Add("REMARK1", txtRemark1.Text);
                dicNewValue.Add("REMARK2", txtRemark2.Text);
                dicOldValue.Add("EMP_NO", ddlEmployee.SelectedValue);
                dicOldValue.Add("YEAR", item.sYear);
                dicOldValue.Add("COMPANYCODE", item.sCompanyCode);
                dicOldValue.Add("TYPE", "REM");
                // The remark row is matched by the current page's group, read straight from
                // ddlNextPageNo rather than from item.
                dicOldValue.Add("GRPID", ddlNextPageNo.SelectedValue);


                bResult = adtC.UpdateTable(ref DbConn, true, "APPD8B", dicNewValue, dicOldValue);
                if(!bResult)
                {
                    return false;
                }
               
            }
            else
            {
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    Dictionary<string, object> dicNewValue = new Dictionary<string, object>();
                    Dictionary<string, object> dicOldValue = new Dictionary<string, object>();

                    TextBox txtRCBNo = (TextBox)gv.Rows[i].FindControl("txtRCBNo");
                    TextBox txtCompName = (TextBox)gv.Rows[i].FindControl("txtCompName");
                    DropDownList ddlPlanType = (DropDownList)gv.Rows[i].FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gv.Rows[i].FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gv.Rows[i].FindControl("txtDate_Exercise_StockOption");
                    TextBox txtExercise_Price_SO = (TextBox)gv.Rows[i].FindControl("txtExercise_Price_SO");
                    TextBox txtMktVal_Time_SO_Grant = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_SO_Grant");
                    TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_Exercise_StockOption");
                    TextBox txtNumber_Share_Acquired = (TextBox)gv.Rows[i].FindControl("txtNumber_Share_Acquired");
                    HtmlInputText txtGross_Amt_Qualify_TaxExemption = (HtmlInputText)gv.Rows[i].FindControl("txtGross_Amt_Qualify_TaxExemption");
                    HtmlInputText txtGross_Amt_StockOption_Gain = (HtmlInputText)gv.Rows[i].FindControl("txtGross_Amt_StockOption_Gain");

                    
                    // Only the current tab's scheme column is written: B_EESOP writes EESOP,
                    // C_CSOP writes CSOP and D_ERIS writes ERIS. A_ESOP writes none of them, so
                    // those columns keep their stored values.
                    if (rdoSelect.SelectedValue == "2")
                    {
                        HtmlInputText txtEESOP_Scheme = (HtmlInputText)gv.Rows[i].FindControl("txtEESOP_Scheme");
                        // A blank field is set to "0" in the control itself, so the user sees the
                        // zero after the postback as well as it being saved.
                        if (txtEESOP_Scheme.Value == string.Empty)
                        {
                            txtEESOP_Scheme.Value = "0";
                        }
                        dicNewValue.Add("EESOP", ConvertToDecimal(txtEESOP_Scheme.Value));
                    }
                    else if (rdoSelect.SelectedValue == "3")
                    {
                        HtmlInputText txtCSOP_Scheme = (HtmlInputText)gv.Rows[i].FindControl("txtCSOP_Scheme");
                        if (txtCSOP_Scheme.Value == string.Empty)
                        {
                            txtCSOP_Scheme.Value = "0";
                        }
                        dicNewValue.Add("CSOP", ConvertToDecimal(txtCSOP_Scheme.Value));
                    }
                    else if (rdoSelect.SelectedValue == "4")
                    {
                        HtmlInputText txtERIS_Scheme = (HtmlInputText)gv.Rows[i].FindControl("txtERIS_Scheme");
                        if (txtERIS_Scheme.Value == string.Empty)
                        {
                            txtERIS_Scheme.Value = "0";
                        }
                        dicNewValue.Add("ERIS", ConvertToDecimal(txtERIS_Scheme.Value));
                    }


                    // The same zero-filling applies to every amount and count, so ConvertToDecimal
                    // below never sees an empty string from these fields.
                    if (txtExercise_Price_SO.Text == string.Empty)
                    {
                        txtExercise_Price_SO.Text = "0";
                    }
                    if (txtMktVal_Time_SO_Grant.Text == string.Empty)
                    {
                        txtMktVal_Time_SO_Grant.Text = "0";
                    }
                    if (txtMktVal_Time_Exercise_StockOption.Text == string.Empty)
                    {
                        txtMktVal_Time_Exercise_StockOption.Text = "0";
                    }
                    if (txtNumber_Share_Acquired.Text == string.Empty)
                    {
                        txtNumber_Share_Acquired.Text = "0";
                    }
                    if (txtGross_Amt_Qualify_TaxExemption.Value == string.Empty)
                    {
                        txtGross_Amt_Qualify_TaxExemption.Value = "0";
                    }
                    if (txtGross_Amt_StockOption_Gain.Value == string.Empty)
                    {
                        txtGross_Amt_StockOption_Gain.Value = "0";
                    }

                    // A row with shares acquired or a qualifying amount needs a plan type and a
                    // grant date. Example: shares 0 and a qualifying amount of 500 on the second
                    // row, with no plan type, gives "Plan type must not be blank at Row [2]." A
                    // row of all zeros passes with blanks.
                    if ((ConvertToDecimal(txtNumber_Share_Acquired.Text) != 0)|| (ConvertToDecimal(txtGross_Amt_Qualify_TaxExemption.Value) != 0))
                    {

                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank at Row [" + (i + 1) + "].";
                            return false;
                        }
                        else if (txtESOP_ESOW_GrantedDate.Text == string.Empty)
                        {
                            sErrorMsg = "ESOP/ESOW Granted Date must not be blank at Row [" + (i + 1) + "].";
                            return false;
                        }
                    }

                    // The same rule applies to the gain amount. A row is rejected by whichever
                    // check trips first.
                    if ((ConvertToDecimal(txtNumber_Share_Acquired.Text) != 0) || (ConvertToDecimal(txtGross_Amt_StockOption_Gain.Value) != 0))
                    {
                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank atRow [" + (i + 1) + "].";
                            return false;
                        }
                        else if (txtESOP_ESOW_GrantedDate.Text == string.Empty)
                        {
                            sErrorMsg = "ESOP/ESOW Granted Date must not be blank at Row [" + (i + 1) + "].";
                            return false;
                        }
                    }

                    // Rows are matched by INC_NO alone, taken from the grid's DataKeys, so each
                    // grid must list INC_NO among its DataKeyNames.
                    dicOldValue.Add("INC_NO", gv.DataKeys[i].Values["INC_NO"].ToString());
                    dicNewValue.Add("RCB_NO", txtRCBNo.Text );
                    dicNewValue.Add("COMPY_NAME", txtCompName.Text);
                    dicNewValue.Add("SHARE_TYPE", ddlPlanType.SelectedValue);

                    // A blank date is stored as DBNull. A non-blank one is parsed with the current
                    // culture and throws if it cannot be read.
                    if (!string.IsNullOrEmpty(txtESOP_ESOW_GrantedDate.Text))
                    {
                        dicNewValue.Add("DATE_SOG", Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text));
                    }
                    else
                    {
                        dicNewValue.Add("DATE_SOG", DBNull.Value);
                    }
                    
                    if (!string.IsNullOrEmpty(txtDate_Exercise_StockOption.Text))
                    {
                        dicNewValue.Add("DATE_ESO", Convert.ToDateTime(txtDate_Exercise_StockOption.Text));
                    }
                    else
                    {
                        dicNewValue.Add("DATE_ESO", DBNull.Value);
                    }

                    dicNewValue.Add("PRICE_SO", ConvertToDecimal(txtExercise_Price_SO.Text));
                    dicNewValue.Add("MKT_VAL_SOG", ConvertToDecimal(txtMktVal_Time_SO_Grant.Text));
                    dicNewValue.Add("MKT_VAL_ESO", ConvertToDecimal(txtMktVal_Time_Exercise_StockOption.Text));
                    dicNewValue.Add("NUM_SHARE_ACQ", ConvertToDecimal(txtNumber_Share_Acquired.Text));
                    dicNewValue.Add("GROSS_NQTE", ConvertToDecimal(txtGross_Amt_Qualify_TaxExemption.Value));
                    dicNewValue.Add("GROSS_SOG", ConvertToDecimal(txtGross_Amt_StockOption_Gain.Value));
                    dicNewValue.Add("COMPANYCODE", item.sCompanyCode);

                    bResult = adtC.UpdateTable(ref DbConn, true, item.sTableName, dicNewValue, dicOldValue);

                    if (!bResult)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the tab chosen in rdoSelect. It first checks grant and exercise dates on that grid
        /// only (remarks skip the check), then runs SaveShareOption in one transaction and commits
        /// or rolls back. An rdoSelect value outside "1" to "5" leaves validation false, so nothing
        /// happens.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool bValidate = false;
            if (rdoSelect.SelectedValue == "1")
            {
                bValidate = ValidateDate(gvEmpSO);
            }
            else if (rdoSelect.SelectedValue == "2")
            {
                bValidate = ValidateDate(gvEESO);
            }
            else if (rdoSelect.SelectedValue == "3")
            {
                bValidate = ValidateDate(gvCSO);
            }
            else if (rdoSelect.SelectedValue == "4")
            {
                bValidate = ValidateDate(gvSUO);
            }
            else if (rdoSelect.SelectedValue == "5")
            {
                bValidate = true;
            }

            if (bValidate)
            {
                OpenDB();

                // A transaction is opened before the per-row updates, and each branch below rolls
                // it back on failure before showing a message.
                DbConn.TransBegin();

                if (rdoSelect.SelectedValue == "1")
                {
                    bResult = SaveShareOption(gvEmpSO);
                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        // A non-empty database message means the adapter failed. Otherwise the
                        // failure came from a SaveShareOption rule and sErrorMsg holds the text.
                        // The four branches below repeat this test.
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg) && DbConn.ErrMsg.Trim() != "")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, sErrorMsg);
                        }
                        return;
                    }
                   
                }
                else if (rdoSelect.SelectedValue == "2")
                {
                    bResult = SaveShareOption(gvEESO);
                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg) && DbConn.ErrMsg.Trim() != "")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, sErrorMsg);
                        }
                        return;
                    }
                   
                }
                else if (rdoSelect.SelectedValue == "3")
                {
                    bResult = SaveShareOption(gvCSO);
                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg) && DbConn.ErrMsg.Trim() != "")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, sErrorMsg);
                        }
                        return;
                    }
                    
                }
                else if (rdoSelect.SelectedValue == "4")
                {
                    bResult = SaveShareOption(gvSUO);
                    if (!bResult)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        if (!string.IsNullOrEmpty(DbConn.ErrMsg) && DbConn.ErrMsg.Trim() != "")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, sErrorMsg);
                        }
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
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, sErrorMsg);
                        }
                        return;
                    }
                }          

                DbConn.TransCommit();

                // Other tabs may still hold unsaved edits. With paging off they are snapshotted
                // before the rebind and written back after it, so saving one tab does not discard
                // what was typed in the others.
                GetItemValue();
                if (isPagingDisabled)
                {
                    KeepChangedData("APPD8B");
                }
                GridDataBind();
                if (Session["TempAPPD8B"] != null)
                {
                    UpdateChangedData();
                }
                MsgBoxPayroll(this.Page, MessageIcon.Success, rdoSelect.SelectedItem.Text + " has been saved successfully.");
                CloseDB();
            }

        }

        /// <summary>
        /// Deletes every APPD8B row of group item.iGRPId for the employee, year and company, all
        /// types together because TYPE is not in the key, then reloads the grids. Unlike
        /// btnDel_Click, no renumbering follows.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            GetItemValue();
            //multi-company version: the selected company code is kept in the session
            if (EPayrollSession.IsMcoVersion == "1")
            {
                item.sCompanyCode = SESSION_SelectedCompanyCode;
            }
            OpenDB();

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("EMP_NO", item.sEmpNo);
            dic.Add("YEAR", item.sYear);
            dic.Add("GRPID", item.iGRPId);
            dic.Add("COMPANYCODE", item.sCompanyCode);



            bResult = adtC.DeleteTable(ref this.DbConn, true, item.sTableName, dic);

            if (!bResult)
            {
                DbConn.TransRollback();
                CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }

            GridDataBind();
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            CloseDB();
        }

        /// <summary>
        /// Drops unsaved edits by reloading the current employee and group from the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// Maps the short codes used by GenerateDefaultRow to the TYPE values stored in APPD8B. An
        /// unknown code yields "".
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
        /// Inserts default rows for group item.iGRPId only when the employee has no rows for that
        /// year and group (and company, in the multi-company version). A new group gets 3 rows each
        /// of A_ESOP, B_EESOP, C_CSOP and D_ERIS plus 2 REM rows, 14 in all, inside one
        /// transaction.
        /// </summary>
        protected void GenerateDefaultRow()
        {
            EMSGlobal adjEMSG = new EMSGlobal();
            bool bExist = false;

            // The multi-company check adds COMPANYCODE to the key, so another company's rows with
            // the same group do not block the insert.
            if (item.IsMcoVersion)
            {
                bResult = adjEMSG.CheckHasRecord(ref this.DbConn, false, ref bExist,
                    item.sTableName, "EMP_NO", "YEAR",
                    "GRPID", "COMPANYCODE", item.sEmpNo, item.sYear, item.iGRPId.ToString(), item.sCompanyCode);

                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            else
            {
                bResult = adjEMSG.CheckHasRecord(ref this.DbConn, false, ref bExist,
                    item.sTableName, "EMP_NO", "YEAR",
                    "GRPID", item.sEmpNo, item.sYear, item.iGRPId.ToString());

                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            
           

            if (!bExist)
            {
                DbConn.TransBegin();
                InsertDefault("ESO");
                InsertDefault("EESO");
                InsertDefault("CSO");
                InsertDefault("SUO");
                InsertDefault("REM");
                DbConn.TransCommit();
            }
        }

        /// <summary>
        /// Inserts blank rows of one type for the current employee, year, group and company: three
        /// rows, or two for REM. Dates are DBNull, amounts are zero and the plan type is empty. RCB
        /// number and company name are copied from item only when chkIsPopuplateRCBNo is ticked.
        /// </summary>
        protected void InsertDefault(string sotype)
        {
            
            // Three rows per type is what GetItemValue's rows / 3 and ValidateAddRecord's
            // last-three-rows check rely on.
            int iRowToCreate = 3;
            if (sotype == "REM")
            {
                iRowToCreate = 2;

            }

            for (int rowCount = 0; rowCount < iRowToCreate; rowCount++)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("EMP_NO", item.sEmpNo);
                dic.Add("YEAR", item.sYear);
                dic.Add("TYPE", GetType(sotype));
                dic.Add("GRPID", item.iGRPId);
                if (chkIsPopuplateRCBNo.Checked)
                {
                    dic.Add("RCB_NO", item.sRCBNo);
                    dic.Add("COMPY_NAME", item.sCompanyName);
                }
                else
                {
                    dic.Add("RCB_NO", "");
                    dic.Add("COMPY_NAME", "");
                }
                dic.Add("COMPANYCODE", item.sCompanyCode);
                dic.Add("DATE_SOG", DBNull.Value);
                dic.Add("DATE_ESO", DBNull.Value);
                dic.Add("PRICE_SO", 0);
                dic.Add("MKT_VAL_SOG", 0);
                dic.Add("MKT_VAL_ESO", 0);
                dic.Add("NUM_SHARE_ACQ", 0);
                dic.Add("GROSS_NQTE", 0);
                dic.Add("GROSS_SOG", 0);
                dic.Add("EESOP", 0);
                dic.Add("CSOP", 0);
                dic.Add("ERIS", 0);
                dic.Add("SHARE_TYPE", "");

                bResult = adtC.InsertTable(ref this.DbConn, true, item.sTableName, dic);


                // On failure the error is shown, the transaction is rolled back and the connection
                // closed before returning.
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
        }
        /// <summary>
        /// Moves to the first, previous, next or last employee using the ROWNO column of the
        /// ViewState employee table, treated as zero-based and consecutive. Example: with 5
        /// employees and the current one at ROWNO 2, "prev" selects ROWNO 1 and "last" selects
        /// ROWNO 4. It then reloads the grids, remembers the new employee in the session and
        /// refreshes the buttons.
        /// </summary>
        protected void Paginate(Object sender, CommandEventArgs e)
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
                        // The current row is found by employee number, then its neighbour by
                        // ROWNO. At ROWNO 0 no row matches and dr[0] throws, so Previous must be
                        // disabled there, which MoveButtonDisable does.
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
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            GetItemValue();
            OpenDB();
            GridDataBind();
            // The employee lookup fills the Temp table, and the employee number is stored in the
            // session only when a row is found. EMP_NO then names the employee that Page_Load
            // restores.
            if (!adtSo.GetEmployeeByEmpCode(ref this.DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            CloseDB();

            CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables or greys out the employee record buttons from the selected employee's ROWNO.
        /// First and Previous are off at 0, Next and Last at the last index (row count minus 1),
        /// and each disabled button gets its Bw CSS class. With one employee both ends meet at 0
        /// and all four are off; an empty list also gives 0 and 0.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            // When an employee is selected, the lookup above must have found it, because dr[0] is
            // read without a check.
            if (ddlEmployee.SelectedValue.Trim() != "")
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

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
        /// Hides all five panels and shows only the one for the chosen value. The same value
        /// decides which grid Save and New work on.
        /// </summary>
        protected void rdoSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnl1.Visible = false;
            pnl2.Visible = false;
            pnl3.Visible = false;
            pnl4.Visible = false;
            pnl5.Visible = false;

            if (rdoSelect.SelectedValue == "1")
            {
                pnl1.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "2")
            {
                pnl2.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "3")
            {
                pnl3.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "4")
            {
                pnl4.Visible = true;
            }
            else if (rdoSelect.SelectedValue == "5")
            {
                pnl5.Visible = true;
            }
        }

        /// <summary>
        /// Snapshots what is currently typed in all four grids and the remark boxes into a new
        /// table stored in Session["TempAPPD8B"]. The entry is cleared first, so a snapshot that
        /// fails part-way is logged and left null, and UpdateChangedData then has nothing to apply.
        /// </summary>
        public void KeepChangedData(string tableName)
        {
            Session["TempAPPD8B"] = null;
            try
            {
                DataTable newTempInputDT = CreateEmptyTable(tableName);
               
                InsertTempInputData(gvEmpSO, ref newTempInputDT);
                InsertTempInputData(gvEESO, ref newTempInputDT);
                InsertTempInputData(gvCSO, ref newTempInputDT);
                InsertTempInputData(gvSUO, ref newTempInputDT);
                // A null grid tells InsertTempInputData to add the single REM row from the remark
                // boxes.
                InsertTempInputData(null, ref newTempInputDT);
                Session["TempAPPD8B"] = newTempInputDT;
            }
            catch (Exception ex)
            {
                Session["TempAPPD8B"] = null;
                WriteLog("IRAS Share Option : Failed to keep changed data. " + ex, null);
            }
        }

        /// <summary>
        /// Copies one grid row's editable controls into a snapshot row. A control the grid lacks
        /// gives 0 or DBNull, amounts lose their commas before conversion, and blank or whitespace
        /// text gives 0. Remark columns are nulled because remarks travel in the separate REM row.
        /// </summary>
        public static void InsertTempInputRowData(GridViewRow gvr, ref DataRow drInputData)
        {
            if (gvr != null)
            {

                TextBox txtRCBNo = (TextBox)gvr.FindControl("txtRCBNo");
                TextBox txtCompName = (TextBox)gvr.FindControl("txtRCBNo");
                DropDownList ddlPlanType = (DropDownList)gvr.FindControl("ddlPlanType");
                TextBox txtESOP_ESOW_GrantedDate = (TextBox) gvr.FindControl("txtESOP_ESOW_GrantedDate");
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


                if (txtRCBNo != null)
                {
                    drInputData["RCB_NO"] = txtRCBNo.Text;
                }

                if (txtCompName != null)
                {
                    drInputData["COMPY_NAME"] = txtCompName.Text;
                }


                if (ddlPlanType != null)
                {
                    drInputData["SHARE_TYPE"] = ddlPlanType.SelectedValue;
                }


                // Dates are parsed with the current culture. Text that cannot be read throws, and
                // KeepChangedData's catch then abandons the whole snapshot.
                if (txtESOP_ESOW_GrantedDate != null && !string.IsNullOrEmpty(txtESOP_ESOW_GrantedDate.Text.Trim()))
                {
                    drInputData["DATE_SOG"] = Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text);
                }
                else
                {
                    drInputData["DATE_SOG"] = DBNull.Value;
                }

                if (txtESOP_ESOW_GrantedDate != null && !string.IsNullOrEmpty(txtDate_Exercise_StockOption.Text.Trim()))
                {
                    drInputData["DATE_ESO"] = Convert.ToDateTime(txtDate_Exercise_StockOption.Text);
                }
                else
                {
                    drInputData["DATE_ESO"] = DBNull.Value;
                }

                if (txtExercise_Price_SO != null && !string.IsNullOrEmpty(txtExercise_Price_SO.Text.Trim()))
                {
                    drInputData["PRICE_SO"] = Convert.ToDecimal(txtExercise_Price_SO.Text.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["PRICE_SO"] = 0;
                }

                if (txtMktVal_Time_SO_Grant != null && !string.IsNullOrEmpty(txtMktVal_Time_SO_Grant.Text.Trim()))
                {
                    drInputData["MKT_VAL_SOG"] = Convert.ToDecimal(txtMktVal_Time_SO_Grant.Text.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["MKT_VAL_SOG"] = 0;
                }

                if (txtMktVal_Time_Exercise_StockOption != null && !string.IsNullOrEmpty(txtMktVal_Time_Exercise_StockOption.Text.Trim()))
                {
                    drInputData["MKT_VAL_ESO"] = Convert.ToDecimal(txtMktVal_Time_Exercise_StockOption.Text.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["MKT_VAL_ESO"] = 0;
                }

                if (txtNumber_Share_Acquired != null && !string.IsNullOrEmpty(txtNumber_Share_Acquired.Text.Trim()))
                {
                    drInputData["NUM_SHARE_ACQ"] = Convert.ToDecimal(txtNumber_Share_Acquired.Text.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["NUM_SHARE_ACQ"] = 0;
                }

                if (txtGross_Amt_Qualify_TaxExemption != null && !string.IsNullOrEmpty(txtGross_Amt_Qualify_TaxExemption.Value.Trim()))
                {
                    drInputData["GROSS_NQTE"] = Convert.ToDecimal(txtGross_Amt_Qualify_TaxExemption.Value.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["GROSS_NQTE"] = 0;
                }

                if (txtGross_Amt_StockOption_Gain != null && !string.IsNullOrEmpty(txtGross_Amt_StockOption_Gain.Value.Trim()))
                {
                    drInputData["GROSS_SOG"] = Convert.ToDecimal(txtGross_Amt_StockOption_Gain.Value.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["GROSS_SOG"] = 0;
                }

                if (txtEESOP_Scheme != null && !string.IsNullOrEmpty(txtEESOP_Scheme.Value.Trim()))
                {
                    drInputData["EESOP"] = Convert.ToDecimal(txtEESOP_Scheme.Value.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["EESOP"] = 0;
                }

                if (txtCSOP_Scheme != null && !string.IsNullOrEmpty(txtCSOP_Scheme.Value.Trim()))
                {
                    drInputData["CSOP"] = Convert.ToDecimal(txtCSOP_Scheme.Value.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["CSOP"] = 0;
                }

                if (txtERIS_Scheme != null && !string.IsNullOrEmpty(txtERIS_Scheme.Value.Trim()))
                {
                    drInputData["ERIS"] = Convert.ToDecimal(txtERIS_Scheme.Value.Trim().Replace(",", ""));
                }
                else
                {
                    drInputData["ERIS"] = 0;
                }

                // Remark1 and Remark2 reach the REMARK1 and REMARK2 columns because DataRow lookup
                // by name falls back to ignoring case when the name is unique.
                drInputData["Remark1"] = DBNull.Value;
                drInputData["Remark2"] = DBNull.Value;

            }
        }
        /// <summary>
        /// Static, so it reaches the page through HttpContext.Current.Handler. A null grid adds one
        /// REM row with GRPID 1 filled from txtRemark1, txtRemark2 and txtIncNo. Otherwise each
        /// grid row adds one row keyed by its EMP_NO, YEAR, INC_NO and TYPE DataKeys, which the
        /// grids must declare, and those rows leave GRPID null.
        /// </summary>
        public static void InsertTempInputData(GridView gv, ref DataTable dtInputData)
        {
            Page tempPage = (Page)HttpContext.Current.Handler;
            if (gv == null)
            {
                DataRow drInputData = dtInputData.NewRow();
                drInputData = dtInputData.NewRow();
                drInputData["TYPE"] = "REM";
                drInputData["GRPID"] = 1;

                TextBox txtRemark1 = (TextBox)tempPage.FindControl("txtRemark1");
                TextBox txtRemark2 = (TextBox)tempPage.FindControl("txtRemark2");
                TextBox txtIncNo = (TextBox)tempPage.FindControl("txtIncNo");

                drInputData["Remark1"] = txtRemark1.Text;
                drInputData["Remark2"] = txtRemark2.Text;
                // INC_NO is an int column, so text that is not a number throws when assigned.
                // KeepChangedData catches that and leaves the snapshot null.
                drInputData["INC_NO"] = txtIncNo.Text;

                dtInputData.Rows.Add(drInputData);
            }
            else
            {
                if (gv != null && gv.Rows.Count > 0)
                {

                    for (int i = 0; i < gv.Rows.Count; i++)
                    {
                        DataRow drInputData = dtInputData.NewRow();
                        drInputData["EMP_NO"] = gv.DataKeys[i].Values["EMP_NO"];
                        drInputData["YEAR"] = gv.DataKeys[i].Values["YEAR"];
                        drInputData["INC_NO"] = gv.DataKeys[i].Values["INC_NO"];
                        drInputData["TYPE"] = gv.DataKeys[i].Values["TYPE"];

                        InsertTempInputRowData(gv.Rows[i], ref drInputData);

                        dtInputData.Rows.Add(drInputData);
                    }
                }

            }
        }

        /// <summary>
        /// Builds the column set the snapshot methods write into. INC_NO is typed int so that
        /// UpdateGridViewRowWithTempData's filter, such as "INC_NO = 5", compares numbers. Any name
        /// other than "APPD8B" returns a table with no columns, and the first column write then
        /// throws.
        /// </summary>
        public static DataTable CreateEmptyTable(string tableName)
        {
            DataTable newTempInputDT = new DataTable(tableName);
            if (tableName == "APPD8B")
            {
                newTempInputDT.Columns.Add("EMP_NO", typeof(string));
                newTempInputDT.Columns.Add("YEAR", typeof(string));
                newTempInputDT.Columns.Add("GRPID", typeof(int));
                newTempInputDT.Columns.Add("TYPE", typeof(string));
                newTempInputDT.Columns.Add("RCB_NO", typeof(string));
                newTempInputDT.Columns.Add("INC_NO", typeof(int));
                newTempInputDT.Columns.Add("COMPY_NAME", typeof(string));
                newTempInputDT.Columns.Add("DATE_SOG", typeof(DateTime));
                newTempInputDT.Columns.Add("DATE_ESO", typeof(DateTime));
                newTempInputDT.Columns.Add("PRICE_SO", typeof(decimal));
                newTempInputDT.Columns.Add("MKT_VAL_SOG", typeof(decimal));
                newTempInputDT.Columns.Add("MKT_VAL_ESO", typeof(decimal));
                newTempInputDT.Columns.Add("NUM_SHARE_ACQ", typeof(decimal));
                newTempInputDT.Columns.Add("EESOP", typeof(decimal));
                newTempInputDT.Columns.Add("CSOP", typeof(decimal));
                newTempInputDT.Columns.Add("GROSS_NQTE", typeof(decimal));
                newTempInputDT.Columns.Add("GROSS_SOG", typeof(decimal));
                newTempInputDT.Columns.Add("SHARE_TYPE", typeof(string));
                newTempInputDT.Columns.Add("ERIS", typeof(decimal));
                newTempInputDT.Columns.Add("REMARK1", typeof(string));
                newTempInputDT.Columns.Add("REMARK2", typeof(string));
            }

            return newTempInputDT;

        }

        /// <summary>
        /// Applies and then discards the snapshot taken by KeepChangedData. Grid controls are
        /// refilled row by row by INC_NO, and the remark boxes from the snapshot's REM row. It runs
        /// after GridDataBind on the same page instance, so typed values overwrite database values;
        /// any error is logged and the snapshot dropped.
        /// </summary>
        public void UpdateChangedData()
        {
            try
            {
                if (Session["TempAPPD8B"] != null)
                {
                    Page page = (Page)HttpContext.Current.Handler;

                    GridView gvEmpSO = (GridView)page.FindControl("gvEmpSO");
                    GridView gvEESO = (GridView)page.FindControl("gvEESO");
                    GridView gvCSO = (GridView)page.FindControl("gvCSO");
                    GridView gvSUO = (GridView)page.FindControl("gvSUO");
                    TextBox txtRemark1 = (TextBox)page.FindControl("txtRemark1");
                    TextBox txtRemark2 = (TextBox)page.FindControl("txtRemark2");

                    DataTable dtChanged = (DataTable)Session["TempAPPD8B"];
                    DataView dvChanged = dtChanged.DefaultView;
                    //Update everything except the 2 text boxes for REMARKS
                    if (dtChanged != null && dtChanged.Rows.Count > 0 && gvEmpSO != null && gvEmpSO.Rows.Count > 0 )
                    {
                        UpdateGridViewRowWithTempData(ref gvEmpSO, dvChanged);
                        UpdateGridViewRowWithTempData(ref gvEESO, dvChanged);
                        UpdateGridViewRowWithTempData(ref gvCSO, dvChanged);
                        UpdateGridViewRowWithTempData(ref gvSUO, dvChanged);
                    }
                    if (dtChanged != null && dtChanged.Rows.Count > 0 && txtRemark1 != null && txtRemark2 != null)
                    {
                        // This filter replaces whatever filter the grid pass left behind. GRPID 1
                        // matches the value InsertTempInputData gives the REM row.
                        dvChanged.RowFilter = "TYPE = 'REM' AND GRPID = '1'";
                        if (dvChanged.Count > 0)
                        {
                            txtRemark1.Text = dvChanged[0]["Remark1"].ToString();
                            txtRemark2.Text = dvChanged[0]["Remark2"].ToString();
                        }
                    }
                     
                   
                    // Clearing the entry after use means a later rebind without a new snapshot
                    // shows plain database values.
                    Session["TempAPPD8B"] = null;
                }
            }
            catch (Exception ex)
            {
                Session["TempAPPD8B"] = null;
                WriteLog("IRAS Share Option : Failed to Update changed data. " + ex, null);
            }
        }
        /// <summary>
        /// For each grid row, filters the snapshot to the row with the same INC_NO and copies its
        /// values into that row's controls. Rows with no match, such as rows just inserted, keep
        /// their database values. Dates come back as the culture's default DateTime text and
        /// decimals without grouping separators.
        /// </summary>
        public void UpdateGridViewRowWithTempData(ref GridView gv, DataView dv)
        {
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                string incNo = gv.DataKeys[i].Values["INC_NO"].ToString();

                dv.RowFilter = "INC_NO = "+incNo;

                if (dv.Count > 0)
                {
                    GridViewRow gvr = gv.Rows[i];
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

                    // Setting a plan type that is not in the list throws, and UpdateChangedData
                    // catches it, so the rest of the snapshot is not applied.
                    ddlPlanType.SelectedValue = dv[0]["SHARE_TYPE"].ToString();
                    txtESOP_ESOW_GrantedDate.Text = dv[0]["DATE_SOG"].ToString();
                    txtDate_Exercise_StockOption.Text = dv[0]["DATE_ESO"].ToString();
                    txtExercise_Price_SO.Text = dv[0]["PRICE_SO"].ToString();
                    txtMktVal_Time_SO_Grant.Text = dv[0]["MKT_VAL_SOG"].ToString();
                    txtMktVal_Time_Exercise_StockOption.Text = dv[0]["MKT_VAL_ESO"].ToString();
                    txtNumber_Share_Acquired.Text = dv[0]["NUM_SHARE_ACQ"].ToString();
                    txtGross_Amt_Qualify_TaxExemption.Value = dv[0]["GROSS_NQTE"].ToString();
                    txtGross_Amt_StockOption_Gain.Value = dv[0]["GROSS_SOG"].ToString();

                    // Scheme inputs may be missing from a grid, so each one is written only when
                    // found.
                    if (txtEESOP_Scheme != null )
                    {
                        txtEESOP_Scheme.Value = dv[0]["EESOP"].ToString();
                    }

                    if (txtCSOP_Scheme != null )
                    {
                        txtCSOP_Scheme.Value = dv[0]["CSOP"].ToString();
                    }

                    if (txtERIS_Scheme != null )
                    {
                        txtERIS_Scheme.Value = dv[0]["ERIS"].ToString();
                    }
                }
            }
        }

        protected bool ValidateDateAllGrid()
        {
            //check 4 grid
            string dataTested = string.Empty;
            dataTested += ValidateDate(gvEmpSO).ToString();
            dataTested += ValidateDate(gvEESO).ToString();
            dataTested += ValidateDate(gvSUO).ToString();
            dataTested += ValidateDate(gvCSO).ToString();
          
            if (dataTested != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, dataTested);
                return false;
            }
            

            return true;

        }

        /// <summary>
        /// Runs the grid check for the tab chosen in rdoSelect before New adds a group, and warns
        /// which grid has a blank latest group. An empty grid passes. Any other tab value, the
        /// remarks tab included, returns false, so New does nothing.
        /// </summary>
        protected bool ValidateAddRecord()
        {
            bool bTested = false;
            if (rdoSelect.SelectedValue == "1")
            {
                if (gvEmpSO.Rows.Count > 0)
                {
                    bTested = ValidateAddRecord(gvEmpSO);
                    if (bTested == false)
                    {
                        string dataTested = "Please Fill the blank record in 'Employee Stock Option' Grid." ;

                        MsgBoxPayroll(this.Page, MessageIcon.Warning, dataTested);
                        return bTested;
                    }
                }
                else
                {
                    return true;
                }
            }

            else if (rdoSelect.SelectedValue == "2")
            {
                if (gvEESO.Rows.Count > 0)
                {
                    bTested =  ValidateAddRecord(gvEESO);
                    if (bTested == false)
                    {
                        string dataTested = "Please Fill the blank record in 'Enterprise Real Employee Stock Option' Grid.";

                        MsgBoxPayroll(this.Page, MessageIcon.Warning, dataTested);
                        return bTested;
                    }
                }
                else
                {
                    return true;
                }

            }

            else if (rdoSelect.SelectedValue == "3")
            {
                if (gvCSO.Rows.Count > 0)
                {
                    bTested = ValidateAddRecord(gvCSO);
                    if (bTested == false)
                    {
                        string dataTested = "Please Fill the blank record in 'Company Stock Option' Grid.";

                        MsgBoxPayroll(this.Page, MessageIcon.Warning, dataTested);
                        return bTested;
                    }
                    return true;
                }
                else
                {
                    return true;
                }

            }
            else if (rdoSelect.SelectedValue == "4")
            {
                if (gvSUO.Rows.Count > 0)
                {
                    bTested = ValidateAddRecord(gvSUO);
                    if (bTested == false)
                    {
                        string dataTested = "Please Fill the blank record in 'Start-Ups Option' Grid.";

                        MsgBoxPayroll(this.Page, MessageIcon.Warning, dataTested);
                        return bTested;
                    }
                    return true;
                }
                else
                {
                    return true;
                }

            }
            return bTested;
        }

        /// <summary>
        /// Checks that no row's grant date falls after its exercise date. Rows with either date
        /// blank are skipped, and equal dates pass. Any failing row shows one error box and the
        /// method returns false; unreadable date text throws during parsing.
        /// </summary>
        protected bool ValidateDate(GridView gv)
        {

            string dataTested = "";
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                string incNo = gv.DataKeys[i].Values["INC_NO"].ToString();
                if (gv.Rows.Count > 0)
                {
                    GridViewRow gvr = gv.Rows[i];
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gvr.FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gvr.FindControl("txtDate_Exercise_StockOption");
                    if (txtESOP_ESOW_GrantedDate.Text != "" && txtDate_Exercise_StockOption.Text != "" &&
                        Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text) > Convert.ToDateTime(txtDate_Exercise_StockOption.Text))
                    {
                        dataTested = "Date of exercise of stock option must be later than or equal to the Date of Grant.";
                    }

                }
            }

           

            if (dataTested != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, dataTested);
                return false;
            }

            return true;
             
        }

        /// <summary>
        /// Checks the last three rows, the newest group, for plan type, grant date and exercise
        /// date. Example: with 6 rows it looks at indexes 5, 4 and 3, and any blank among them
        /// gives false. The grid is expected to hold whole groups of three rows.
        /// </summary>
        protected bool ValidateAddRecord(GridView gv)
        {
            bool bTested = true;
            int rowCount = gv.Rows.Count;
            int i = rowCount-1;
            if (rowCount > 0)
            {
                for (; i >= rowCount-3 ; i--)
                {
                    GridViewRow gvr = gv.Rows[i];
                    DropDownList ddlPlanType = (DropDownList)gvr.FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gvr.FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtDate_Exercise_StockOption = (TextBox)gvr.FindControl("txtDate_Exercise_StockOption");
                
                    if ((ddlPlanType.SelectedItem.Text == string.Empty) ||
                        (txtESOP_ESOW_GrantedDate.Text == string.Empty) ||
                        (txtDate_Exercise_StockOption.Text == string.Empty) )
                    {
                        bTested = false;
                    }
                }
            }
            return bTested;
        }
        /// <summary>
        /// Ticking or clearing one row's delete box does the same to every row with the same GRPID
        /// label in all four grids, so groups are deleted as units. Example: ticking a group 2 row
        /// in the C_CSOP grid ticks every group 2 row in A_ESOP, B_EESOP, C_CSOP and D_ERIS.
        /// </summary>
        protected void chkIDelete_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            // The box sits in a cell of a GridViewRow, so two Parent steps reach the row and four
            // reach the GridView. The GRPID label is read from cell 2 of that row.
            int rowIndex = ((sender as CheckBox).Parent.Parent as GridViewRow).RowIndex;
            Label lblGrpId = ((Label)((GridView)chk.Parent.Parent.Parent.Parent).Rows[rowIndex].Cells[2].FindControl("lblGRPID"));
            //select the rows of every grid that have the same grpID
            
            Page page = (Page)HttpContext.Current.Handler;

            GridView gvEmpSO = (GridView)page.FindControl("gvEmpSO");
            
                
                    for (int i = 0; i < gvEmpSO.Rows.Count; i++)
                    {
                        Label lblRowGRPId = ((Label)gvEmpSO.Rows[i].Cells[2].FindControl("lblGRPID"));
                        if (lblRowGRPId.Text == lblGrpId.Text)
                        {
                             CheckBox chkDelete = (CheckBox)gvEmpSO.Rows[i].Cells[0].FindControl("chkIDelete");
                             chkDelete.Checked = chk.Checked;
                        }
                    }
                
            GridView gvEESO = (GridView)page.FindControl("gvEESO");
           
                    for (int i = 0; i < gvEESO.Rows.Count; i++)
                    {
                        Label lblRowGRPId = ((Label)gvEESO.Rows[i].Cells[2].FindControl("lblGRPID"));
                        if (lblRowGRPId.Text == lblGrpId.Text)
                        {
                            CheckBox chkDelete = (CheckBox)gvEESO.Rows[i].Cells[0].FindControl("chkIDelete");
                            chkDelete.Checked = chk.Checked;
                        }
                    }
                

            GridView gvCSO = (GridView)page.FindControl("gvCSO");

            
                    for (int i = 0; i < gvCSO.Rows.Count; i++)
                    {
                        Label lblRowGRPId = ((Label)gvCSO.Rows[i].Cells[2].FindControl("lblGRPID"));
                        if (lblRowGRPId.Text == lblGrpId.Text)
                        {
                            CheckBox chkDelete = (CheckBox)gvCSO.Rows[i].Cells[0].FindControl("chkIDelete");
                            chkDelete.Checked = chk.Checked;
                        }
                    }
                

            GridView gvSUO = (GridView)page.FindControl("gvSUO");

            
                    for (int i = 0; i < gvSUO.Rows.Count; i++)
                    {
                        Label lblRowGRPId = ((Label)gvSUO.Rows[i].Cells[2].FindControl("lblGRPID"));
                        if (lblRowGRPId.Text == lblGrpId.Text)
                        {
                            CheckBox chkDelete = (CheckBox)gvSUO.Rows[i].Cells[0].FindControl("chkIDelete");
                            chkDelete.Checked = chk.Checked;
                        }
                    }
                

        }
        /// <summary>
        /// The header box of any grid ticks or clears every header box and every row delete box in
        /// all four grids, keeping them in step with the group-wide row ticking.
        /// </summary>
        protected void chkCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            Page page = (Page)HttpContext.Current.Handler;

            GridView gvEmpSO = (GridView)page.FindControl("gvEmpSO");
            CheckBox chkheader = (CheckBox)gvEmpSO.HeaderRow.FindControl("chkCheckAll");
            chkheader.Checked = chk.Checked;
            
                    for (int i = 0; i < gvEmpSO.Rows.Count; i++)
                    {
                            CheckBox chkDelete = (CheckBox)gvEmpSO.Rows[i].Cells[0].FindControl("chkIDelete");
                            chkDelete.Checked = chk.Checked;
                    }
                

            GridView gvEESO = (GridView)page.FindControl("gvEESO");
            chkheader = (CheckBox)gvEESO.HeaderRow.FindControl("chkCheckAll");
            chkheader.Checked = chk.Checked;
            
                    for (int i = 0; i < gvEESO.Rows.Count; i++)
                    {
                            CheckBox chkDelete = (CheckBox)gvEESO.Rows[i].Cells[0].FindControl("chkIDelete");
                            chkDelete.Checked = chk.Checked;
                    }
                

            GridView gvCSO = (GridView)page.FindControl("gvCSO");
            chkheader = (CheckBox)gvCSO.HeaderRow.FindControl("chkCheckAll");
            chkheader.Checked = chk.Checked;
            
                    for (int i = 0; i < gvCSO.Rows.Count; i++)
                    {
                            CheckBox chkDelete = (CheckBox)gvCSO.Rows[i].Cells[0].FindControl("chkIDelete");
                            chkDelete.Checked = chk.Checked;
                    }
                

            GridView gvSUO = (GridView)page.FindControl("gvSUO");
            chkheader = (CheckBox)gvSUO.HeaderRow.FindControl("chkCheckAll");
            chkheader.Checked = chk.Checked;
            for (int i = 0; i < gvSUO.Rows.Count; i++)
                    {
                            CheckBox chkDelete = (CheckBox)gvSUO.Rows[i].Cells[0].FindControl("chkIDelete");
                            chkDelete.Checked = chk.Checked;
                    }
                

        }

    }

    
}
