/*
 * Lets a user view and edit one employee's share-plan records in table APPD3X for the login year
 * and the selected company, split by a group number chosen in ddlNextPageNo. Page_Load fills the
 * shared item object from session tokens, the query string and the company record, then binds the
 * employee list and the grids. GridDataBind runs one query per employee and group and splits the
 * rows by TYPE into four grids plus a remarks panel. The radio list picks the visible panel, and
 * that same value decides which grid btnSave_Click writes back inside a transaction. New inserts
 * default rows when none exist, Delete removes the whole group in a transaction, and two sets of
 * buttons step through groups and employees.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    /// <summary>
    /// Fields such as item, dr, bResult and intCurIndex start fresh on every request. The selected
    /// employee, the employee table and the company details carry across postbacks through Session
    /// and ViewState.
    /// </summary>
    public class IR21_Appendix3 : EPayrollBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected HtmlInputHidden inputQuery;
        protected ValidationSummary vsSum;
        protected CustomValidator CustomValidator;
        protected HtmlGenericControl css3menu1;
        protected HtmlTable Table1;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;
        protected Label Label2;
        protected CustomDropDown.ePayrollDropDown ddlEmployee;
        protected Label lblTotalCount;
        protected CheckBox chkIsPopuplateRCBNo;
        protected Button btnFirstNPO;
        protected Button btnPreviousNPO;
        protected DropDownList ddlNextPageNo;
        protected Button btnNextNPO;
        protected Button btnLastNPO;
        protected RadioButtonList rdoSelect;
        protected Panel pnl1;
        protected GridView gvEmpSO;
        protected Panel pnl2;
        protected GridView gvEESO;
        protected Panel pnl3;
        protected GridView gvCSO;
        protected Panel pnl4;
        protected GridView gvSUO;
        protected Panel pnl5;
        protected TextBox txtRemark1;
        protected TextBox txtRemark2;
        /// <summary>
        /// Created only in Paginate, where it looks up the newly selected employee.
        /// </summary>
        IRASAdapter irasAdapter = null;
        /// <summary>
        /// Used only inside ddlEmployee_DataBind. It carries the trimmed number and name from each
        /// data row until they are turned into list items.
        /// </summary>
        public class EMPCODELIST
        {
            private string _EMPNO;
            private string _EMPNAME;

            public string EMPNO
            {
                set { _EMPNO = value; }
                get { return _EMPNO; }
            }

            public string EMPNAME
            {
                set { _EMPNAME = value; }
                get { return _EMPNAME; }
            }
        }

        /// <summary>
        /// Holds the result of a DataTable.Select. Paginate and MoveButtonDisable both assign it,
        /// and each reads dr[0] right after its own Select.
        /// </summary>
        DataRow[] dr = null;
        private string sPeriod = string.Empty;
        private string Year = string.Empty;
        /// <summary>
        /// Parameter bag passed to every adapter call. Page_Load sets the year, period, company and
        /// table fields on each request, and GetItemValue refreshes the employee, group and company
        /// values before event handlers query or write.
        /// </summary>
        CommonClass item = new CommonClass();
        CommonAdapter adtC = new CommonAdapter();
        ShareOptionAdapter adtSo = new ShareOptionAdapter();
        DataTable dt = null;
        /// <summary>
        /// Set by SaveShareOption when a row fails validation or a value fails to parse.
        /// btnSave_Click shows it in the error box.
        /// </summary>
        private string sErrorMsg = "";
        /// <summary>
        /// Shared success flag. InsertDefault sets it on every insert, and GenerateDefaultRow tests
        /// it between calls so the chain stops after the first failed insert.
        /// </summary>
        bool bResult = false;
        /// <summary>
        /// ROWNO of the selected employee in the session employee table, a 1-based position.
        /// MoveButtonDisable sets it, and it is 0 until that runs in the current request.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        /// <summary>
        /// Returns the employee kept in session, or an empty string when the key is missing or
        /// empty. Callers can therefore compare it without a null check.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IR21.EMP_NO"] != null)
                {
                    if (Session["IR21.EMP_NO"].ToString() != string.Empty)
                        return Session["IR21.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs on every request before any button or list event. On a first load it builds the
        /// whole screen, and on a postback it only restores company details and button states.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            EMSGlobal adtData = new EMSGlobal();
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.sMonth = ((LoginToken)Session["LoginToken"]).Month.ToString().Trim();

            // Builds the first day of the login month by parsing text in the current culture. For
            // example, month 3 of year Y becomes "01/3/Y", so the parse depends on a day-first
            // date format.
            item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
            // Takes the first of the month, adds one month and steps back one day to reach the
            // month's last day. For February in a leap year this gives the 29th.
            item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

            // The period covers the whole login year. For year string Y it runs from "Y01" to
            // "Y12".
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";

            item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = adtData.EmsGlobalQuery();
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;
            item.sPARAM = "";
            item.UDRecordType = "S3";
            // A preselected employee in the query string overrides the one in session. The
            // first-load block then selects it if it appears in the list.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IR21.EMP_NO"] = item.UDEditEmpNo;
            }

            // The uppercased parameter is also copied into the hidden input so the client page can
            // read it.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
                this.inputQuery.Value = item.sPARAM;
            }

            // Every insert, update, delete and existence check on this page targets this table
            // through item.sTableName.
            item.sTableName = "APPD3X";

            // When the company code is "ALL", the method returns after the warning. Nothing is
            // bound, the postback restore below is skipped, and the button setup at the end never
            // runs.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                return;
            }

            // The order of steps matters on first load. Company details are needed by default
            // rows, the employee list must exist before item.sEmpNo is taken from it, and the grid
            // needs both.
            if (!Page.IsPostBack)
            {
                OpenDB();
                bResult = GetCompanyInfo();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

                ddlEmployee_DataBind();

                // If the session employee is in the list, it is selected. Otherwise the dropdown's
                // default selection (the first item) is written to session so later requests agree
                // with the screen.
                if (ddlEmployee.Items.Count > 0)
                {
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        ddlEmployee.SelectedValue = EMP_NO;  
                    else
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }
                item.sEmpNo = ddlEmployee.SelectedValue;
                // The group dropdown value must be numeric; Convert.ToInt16 throws on anything
                // else.
                item.iGRPId =Convert.ToInt16(ddlNextPageNo.SelectedValue);
                bResult = GridDataBind();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

                // MoveButtonDisable reads Session["TempEmployee"], which ddlEmployee_DataBind has
                // just stored.
                MoveButtonDisable();                                
                CloseDB();

                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                if (ddlNextPageNo.SelectedValue == "15")
                {
                    btnLastNPO.Enabled = true;
                    btnNextNPO.Enabled = true;
                }
                // Group value "1" is treated as the first group, so the first and previous group
                // buttons are turned off.
                if (ddlNextPageNo.SelectedValue == "1")
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;
                }

                // Panel 1 and radio value "1" start in step, which matches the first save branch
                // in btnSave_Click.
                pnl1.Visible = true;
                pnl2.Visible = false;
                pnl3.Visible = false;
                pnl4.Visible = false;
                pnl5.Visible = false;
                rdoSelect.SelectedValue = "1";
            }

            // GetCompanyInfo runs only on the first load, so postbacks take the company name and
            // RCB number from ViewState.
            if (Page.IsPostBack)
            {
                item.sCompanyName = (string)ViewState["companyname"];
                item.sRCBNo = (string)ViewState["rocno"];                
            }

            // This runs after any GridDataBind call in Page_Load. An empty employee list therefore
            // always leaves the edit buttons off, even when the grid bind enabled some of them.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }

            JqueryConfirmDialog(85);
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IR21.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Copies the current employee, group and company values into item. Event handlers call it
        /// before GridDataBind or GenerateDefaultRow, because Page_Load sets none of these from the
        /// controls on a postback.
        /// </summary>
        protected void GetItemValue()
        {
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            item.sCompanyName = (string)ViewState["companyname"];
            item.sRCBNo = (string)ViewState["rocno"];
        }

        /// <summary>
        /// Looks up the company name and RCB number by company code and country. The values go into
        /// ViewState for later postbacks and into item for the current request; a failed lookup
        /// shows the connection error and returns false.
        /// </summary>
        private bool GetCompanyInfo()
        {
            IRAS_REPORT irasRep = new IRAS_REPORT();

            string coyName = string.Empty;
            string rcbNo = string.Empty;

            bResult = adtSo.GetCompanyNameAndROCNoByCode(ref DbConn, false, item.sCompanyCode, item.sCountryName, ref coyName, ref rcbNo);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            ViewState["companyname"] = coyName;
            ViewState["rocno"] = rcbNo;
            item.sCompanyName = coyName;
            item.sRCBNo = rcbNo;

            return true;
        }

        /// <summary>
        /// Rebuilds the employee dropdown from the adapter. The adapter receives item with the
        /// current selection and group, which on a first load are whatever the controls hold before
        /// binding.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter adtC = new CommonAdapter();

            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);

            dt = new DataTable();
            // On failure the method returns before clearing the list, so the old items and the old
            // session table stay in place.
            if (!adtC.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            ddlEmployee.Items.Clear();

            List<EMPCODELIST> EMPLIST = new List<EMPCODELIST>();
            foreach (DataRow dr in dt.Rows)
            {
                EMPCODELIST objXXresult = new EMPCODELIST();

                objXXresult.EMPNO = dr["EMP_NO"].ToString().Trim();
                objXXresult.EMPNAME = dr["EMP_NAME"].ToString().Trim();

                EMPLIST.Add(objXXresult);
            }

            foreach (EMPCODELIST objXX in EMPLIST)
            {
                // The employee number is padded with non-breaking spaces to 12 characters so the
                // names line up; ordinary spaces would collapse in HTML. For example, "E001" gets
                // eight padding characters before "|". PadRight(0) leaves the name unchanged.
                string textValue1 = string.Format("{0}|{1}", objXX.EMPNO.PadRight(12, '\xA0'), objXX.EMPNAME.PadRight(0, '\xA0'));

                ddlEmployee.Items.Add(new ListItem(textValue1, objXX.EMPNO.ToString()));
            }

            // The full table, including its ROWNO column, is kept for Paginate and
            // MoveButtonDisable to find positions.
            Session["TempEmployee"] = dt;
        }

        /// <summary>
        /// Fetches every row for the employee, year and group in item, then gives each grid a
        /// DataView filtered to one TYPE value. When rows exist, Save, Delete and Cancel are
        /// enabled; when there are none, only New is enabled.
        /// </summary>
        protected bool GridDataBind()
        {
            DataTable dt = new DataTable();
            DataView dV = null;

            bResult = adtSo.GetAPPD8BByPage(ref DbConn, false, item, ref dt);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                dV = new DataView(dt);
                dV.RowFilter = "TYPE = 'A_ESOP'";
                gvEmpSO.DataSource = dV;
                gvEmpSO.DataBind();

                dV = new DataView(dt);
                dV.RowFilter = "TYPE = 'B_EESOP'";
                gvEESO.DataSource = dV;
                gvEESO.DataBind();

                dV = new DataView(dt);
                dV.RowFilter = "TYPE = 'C_CSOP'";
                gvCSO.DataSource = dV;
                gvCSO.DataBind();

                dV = new DataView(dt);
                dV.RowFilter = "TYPE = 'D_ERIS'";
                gvSUO.DataSource = dV;
                gvSUO.DataBind();

                dV = new DataView(dt);
                dV.RowFilter = "TYPE = 'REM'";
                // Whenever any row exists, the data must include a REM row, or dV[0] throws.
                // InsertDefault writes one REM row with each group's share rows.
                txtRemark1.Text = dV[0]["REMARK1"].ToString().Trim();
                txtRemark2.Text = dV[0]["REMARK2"].ToString().Trim();

                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }
            else
            {
                // With no rows, the checkbox is ticked so that a following New fills the company
                // RCB number and name into the default rows.
                chkIsPopuplateRCBNo.Checked = true;
                gvEmpSO.DataSource = null;
                gvEmpSO.DataBind();

                gvEESO.DataSource = null;
                gvEESO.DataBind();

                gvCSO.DataSource = null;
                gvCSO.DataBind();

                gvSUO.DataSource = null;
                gvSUO.DataBind();

                txtRemark1.Text = "";
                txtRemark2.Text = "";

                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
            }

            return true;
        }


        /// <summary>
        /// Steps between group numbers. The "last" case uses the item count, so the group values
        /// are expected to run from 1 to N in list order. For example, "next" from group 4 selects
        /// "5".
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            btnLastNPO.Enabled = true;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;

            OpenDB();
                                       
            int intNextPageNo = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    intNextPageNo = 1;
                    btnPreviousNPO.Enabled = true;
                    btnFirstNPO.Enabled = true;
                    break;
                case "previous":
                    intNextPageNo -= 1;
                    break;
                case "next":
                    intNextPageNo += 1;
                    break;
                case "last":
                    intNextPageNo = ddlNextPageNo.Items.Count;

                    btnLastNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    break;
            }
             
            // Setting SelectedValue to a value not in the list throws. The end-of-range button
            // disabling below is what keeps "previous" and "next" within range.
            ddlNextPageNo.SelectedValue = intNextPageNo.ToString();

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

            // GetItemValue must run after the new selection is set so that item.iGRPId carries the
            // new group into GridDataBind.
            GetItemValue();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// Reloads the grids and the employee-navigation buttons for the newly chosen employee.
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
        /// Reloads the chosen group, enables all four group buttons, then disables the pair at
        /// either end of the range.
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
        /// GetItemValue must come first because GenerateDefaultRow keys its check and its inserts
        /// on item. GridDataBind then shows the inserted rows before the button states are set
        /// here.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetItemValue();
            GenerateDefaultRow();
            GridDataBind();            
            CloseDB();

            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = true;
            btnCancel.Enabled = true;
        }

        /// <summary>
        /// For panel 5, one update writes both remarks to the row keyed by employee, year, TYPE
        /// "REM" and group, and gv is not used. For the other panels, each grid row is updated by
        /// its INC_NO key. The method runs inside the caller's transaction, and any false result
        /// makes the caller roll back.
        /// </summary>
        protected bool SaveShareOption(GridView gv)
        {
            if(rdoSelect.SelectedValue == "5")
            {
                Dictionary<string, object> colValue = new Dictionary<string, object>();
                Dictionary<string, object> colWhere = new Dictionary<string, object>();

                colValue.Add("REMARK1", txtRemark1.Text);
                colValue.Add("REMARK2", txtRemark2.Text);

                colWhere.Add("EMP_NO", ddlEmployee.SelectedValue);
                colWhere.Add("YEAR", item.sYear);
                colWhere.Add("TYPE", "REM");
                colWhere.Add("GRPID", ddlNextPageNo.SelectedValue);

                bResult = adtC.UpdateTable(ref DbConn, true, item.sTableName, colValue, colWhere, "", "", "", "");
                if (!bResult)
                {
                    return false;
                }
            }
            else
            {
                try
                {
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    Dictionary<string, object> colValue = new Dictionary<string, object>();
                    Dictionary<string, object> colWhere = new Dictionary<string, object>();

                    TextBox txtRCBNo = (TextBox)gv.Rows[i].FindControl("txtRCBNo");
                    TextBox txtCompName = (TextBox)gv.Rows[i].FindControl("txtCompName");
                    DropDownList ddlType = (DropDownList)gv.Rows[i].FindControl("ddlPlanType");
                    TextBox txtESOP_ESOW_GrantedDate = (TextBox)gv.Rows[i].FindControl("txtESOP_ESOW_GrantedDate");
                    TextBox txtExercise_Price_SO = (TextBox)gv.Rows[i].FindControl("txtExercise_Price_SO");
                    TextBox txtMktVal_Time_SO_Grant = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_SO_Grant");
                    TextBox txtMktVal_Time_Exercise_StockOption = (TextBox)gv.Rows[i].FindControl("txtMktVal_Time_Exercise_StockOption");
                    HtmlInputText txtNumber_Share_Acquired = (HtmlInputText)gv.Rows[i].FindControl("txtNumber_Share_Acquired");
                    TextBox txtDate_ExpiredDate = (TextBox)gv.Rows[i].FindControl("txtDate_ExpiredDate");

                    if (Convert.ToDouble(txtNumber_Share_Acquired.Value) > 0)
                    {
                        if (ddlType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank.Row [" + (i+1).ToString() + "]";
                            return false;
                        }
                    }

                    if (Convert.ToDouble(txtNumber_Share_Acquired.Value) > 0)
                    {
                        if (ddlType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank.Row [" + (i + 1).ToString() + "]";
                            return false;
                        }
                    }
                    
                    // The row's INC_NO data key selects the record to update, so rows are matched
                    // by key and not by their order on screen.
                    colWhere.Add("INC_NO", gv.DataKeys[i].Values["INC_NO"].ToString());

                    colValue.Add("RCB_NO", txtRCBNo.Text);
                    colValue.Add("COMPY_NAME", txtCompName.Text);
                    colValue.Add("SHARE_TYPE", ddlType.SelectedValue);
                    // A blank grant date is stored as DBNull. Other text is parsed with the
                    // current culture, and unparseable text raises FormatException.
                    if (!string.IsNullOrEmpty(txtESOP_ESOW_GrantedDate.Text))
                    {
                        colValue.Add("DATE_SOG", Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text));
                    }
                    else
                    {
                        colValue.Add("DATE_SOG", DBNull.Value);
                    }

                    // The price and market-value fields must hold numbers. Blank or non-numeric
                    // text raises FormatException, and the caller's rollback also undoes rows
                    // already updated earlier in the loop.
                    colValue.Add("PRICE_SO", Convert.ToDouble(txtExercise_Price_SO.Text));
                    colValue.Add("MKT_VAL_SOG", Convert.ToDouble(txtMktVal_Time_SO_Grant.Text));
                    colValue.Add("MKT_VAL_ESO", Convert.ToDouble(txtMktVal_Time_Exercise_StockOption.Text));
                    colValue.Add("NUM_SHARE_ACQ", Convert.ToDouble(txtNumber_Share_Acquired.Value));

                    if (!string.IsNullOrEmpty(txtDate_ExpiredDate.Text))
                    {
                        colValue.Add("DATE_EXP", Convert.ToDateTime(txtDate_ExpiredDate.Text));
                    }
                    else
                    {
                        colValue.Add("DATE_EXP", DBNull.Value);
                    }

                    bResult = adtC.UpdateTable(ref DbConn, true, item.sTableName, colValue, colWhere, "", "", "", "");
                    if (!bResult)
                    {
                        return false;
                    }
                }
                }
                catch (FormatException ex)
                {
                    // The parser's message becomes the error shown to the user. Earlier row
                    // updates are undone by the caller's rollback.
                    sErrorMsg = ex.Message;
                    return false;
                }
            }

            return true;
            
        }

        /// <summary>
        /// Opens one transaction so that all row updates for the chosen grid commit together or not
        /// at all. The radio value decides which grid is saved, and it matches the visible panel.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
          
            OpenDB();
            DbConn.TransBegin();

            if(rdoSelect.SelectedValue == "1")
            {
                bResult = SaveShareOption(gvEmpSO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if(rdoSelect.SelectedValue == "2")
            {
                bResult = SaveShareOption(gvEESO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if(rdoSelect.SelectedValue == "3")
            {
                bResult = SaveShareOption(gvCSO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if(rdoSelect.SelectedValue == "4")
            {
                bResult = SaveShareOption(gvSUO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if (rdoSelect.SelectedValue == "5")
            {
                // Passing null is acceptable here because the "5" branch of SaveShareOption writes
                // only the remark text boxes.
                bResult = SaveShareOption(null);
                if (!bResult)
                {                    
                    MsgBoxPayroll(this.Page, MessageIcon.Error, sErrorMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }

            // Any radio value outside 1–5 reaches this point with nothing written, and the empty
            // transaction is committed.
            DbConn.TransCommit();

            // Rebinding after the commit shows the values as stored, and it resets the button
            // states.
            GetItemValue();
            GridDataBind();

            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);

            CloseDB();
        }

        /// <summary>
        /// Deletes every row for the employee, year and group at once, covering all four share
        /// types and the remarks, not only the visible panel. After the rebind, only New is
        /// enabled.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();

            Dictionary<string, object> colWhere = new Dictionary<string, object>();
            colWhere.Add("EMP_NO", item.sEmpNo);
            colWhere.Add("YEAR", item.sYear);            
            colWhere.Add("GRPID", item.iGRPId);
            
            DbConn.TransBegin();
            bResult = adtC.DeleteTable(ref DbConn, true, item.sTableName, colWhere);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            DbConn.TransCommit();
            GridDataBind();

            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);

            CloseDB();
        }

        /// <summary>
        /// Throws away unsaved grid edits by rebinding from the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// Maps the short codes used by GenerateDefaultRow to the TYPE values that GridDataBind
        /// filters on. An unknown code gives an empty string.
        /// </summary>
        protected string GetType(string sSOType)
        {
            if (sSOType == "ESO") { return "A_ESOP"; }
            else if (sSOType == "EESO") { return "B_EESOP"; }
            else if (sSOType == "CSO") { return "C_CSOP"; }
            else if (sSOType == "SUO") { return "D_ERIS"; }
            else if (sSOType == "REM") { return "REM"; }
            return "";
        }

        /// <summary>
        /// Inserts default rows only when none exist for the employee, year and group, so pressing
        /// New again adds no duplicates. The types are inserted in the order ESO, EESO, CSO, SUO,
        /// REM, giving 3+3+3+3+1 = 13 rows in one transaction.
        /// </summary>
        protected void GenerateDefaultRow()
        {
            EMSGlobal emsGlobal = new EMSGlobal();
            bool bCount = false;

            // The check is keyed on EMP_NO, YEAR and GRPID, matching the columns InsertDefault
            // writes. A failed check shows the error and closes the connection.
            bResult = emsGlobal.CheckHasRecord(ref DbConn, false, ref bCount, item.sTableName, "EMP_NO", "YEAR", "GRPID",
                                      item.sEmpNo, item.sYear, item.iGRPId.ToString());

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }


            //Generate default row
            if (!bCount)
            {
                DbConn.TransBegin();


                InsertDefault("ESO");
                if (bResult) InsertDefault("EESO");
                if (bResult) InsertDefault("CSO");
                if (bResult) InsertDefault("SUO");
                if (bResult) InsertDefault("REM");

                // Commits only when every insert succeeded. A failed insert has already rolled
                // back inside InsertDefault.
                if (bResult) DbConn.TransCommit();

            }
        }

        /// <summary>
        /// Writes three blank rows for a share type, or one row for "REM". Every row has zero
        /// amounts, null dates and an empty share type. GRPID comes straight from the dropdown,
        /// which is the same source GetItemValue used for the existence check.
        /// </summary>
        protected void InsertDefault(string sotype)
        {
            int loopvalye = 3;
            if (sotype == "REM")
                loopvalye = 1;

            for (int i = 0; i < loopvalye; i++)
            {
                //Generate default row
                Dictionary<string, object> colValue1 = new Dictionary<string, object>();

                colValue1.Add("EMP_NO", item.sEmpNo);
                colValue1.Add("YEAR", item.sYear);
                // The page reads its rows back by company (GetAPPD8BByPage), so they are written with it.
                colValue1.Add("COMPANYCODE", item.sCompanyCode);
                colValue1.Add("TYPE", GetType(sotype));
                colValue1.Add("GRPID", ddlNextPageNo.SelectedValue);

                // The checkbox decides whether the company's RCB number and name are prefilled or
                // left empty.
                if (chkIsPopuplateRCBNo.Checked)
                {
                    colValue1.Add("RCB_NO", item.sRCBNo);
                    colValue1.Add("COMPY_NAME", item.sCompanyName);
                }
                else
                {
                    colValue1.Add("RCB_NO", "");
                    colValue1.Add("COMPY_NAME", "");
                }

                colValue1.Add("DATE_SOG", DBNull.Value);
                colValue1.Add("DATE_ESO", DBNull.Value);
                colValue1.Add("PRICE_SO", 0);
                colValue1.Add("MKT_VAL_SOG", 0);
                colValue1.Add("MKT_VAL_ESO", 0);
                colValue1.Add("NUM_SHARE_ACQ", 0);
                colValue1.Add("GROSS_NQTE", 0);
                colValue1.Add("GROSS_SOG", 0);
                colValue1.Add("EESOP", 0);
                colValue1.Add("CSOP", 0);
                colValue1.Add("ERIS", 0);
                colValue1.Add("SHARE_TYPE", "");

                // On failure the method shows the error, rolls back, closes the connection and
                // returns. The false bResult tells GenerateDefaultRow to skip the remaining types.
                bResult = adtC.InsertTable(ref DbConn, true, item.sTableName, colValue1, "", "", "", "");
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
        /// Moves the employee selection by ROWNO in the session table. "first" picks ROWNO 1,
        /// "last" picks the row count, and "prev" or "next" find the current row's ROWNO and select
        /// one less or one more. For example, ROWNO 3 with "next" selects '4'. This expects ROWNO
        /// to run from 1 to the row count.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
            }

            // A command that matches no case leaves dr null, and the empty value is then selected.
            ddlEmployee.SelectedValue = (dr != null) ? dr[0]["EMP_NO"].ToString().Trim() : "";

            OpenDB();
            GridDataBind();
            CloseDB();
           
            #region Employee Details
            OpenDB();
            irasAdapter = new IRASAdapter();
            // Looks up the selected employee into the "Temp" table and stores its EMP_NO in
            // session. The EMP_NO property and later requests then pick the same employee.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }

                CloseDB();
                MoveButtonDisable();
            }

            #endregion
        }

        /// <summary>
        /// Enables or disables the four employee-navigation buttons and switches each CSS class to
        /// its "Bw" variant when a button is off. With 5 employees, ROWNO 1 turns off First and
        /// Previous, and ROWNO 5 turns off Next and Last.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ddlEmployee.SelectedValue == "")
            {
                this.btnFirst.Enabled = false;
                this.btnFirst.CssClass = "moveFirstBw";

                this.btnPrevious.Enabled = false;
                this.btnPrevious.CssClass = "movePreviousBw";

                this.btnLast.Enabled = false;
                this.btnLast.CssClass = "moveLastBw";

                this.btnNext.Enabled = false;
                this.btnNext.CssClass = "moveNextBw";

            }
            else
            {
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;

                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

                // When btnNew's CommandArgument is "AddNew", all four buttons are turned off.
                if (btnNew.CommandArgument == "AddNew")
                {
                    this.btnFirst.Enabled = false;
                    this.btnFirst.CssClass = "moveFirstBw";

                    this.btnPrevious.Enabled = false;
                    this.btnPrevious.CssClass = "movePreviousBw";

                    this.btnLast.Enabled = false;
                    this.btnLast.CssClass = "moveLastBw";

                    this.btnNext.Enabled = false;
                    this.btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    // Both 1 and -1 count as the first position.
                    if (intCurIndex == 1 || intCurIndex == -1)
                    {

                        this.btnFirst.Enabled = false;
                        this.btnFirst.CssClass = "moveFirstBw";

                        this.btnPrevious.Enabled = false;
                        this.btnPrevious.CssClass = "movePreviousBw";

                    }
                    else
                    {
                        this.btnFirst.Enabled = true;
                        this.btnFirst.CssClass = "moveFirst";

                        this.btnPrevious.Enabled = true;
                        this.btnPrevious.CssClass = "movePrevious";
                    }

                    if (intCurIndex == intTotalcount)
                    {
                        this.btnLast.Enabled = false;
                        this.btnLast.CssClass = "moveLastBw";

                        this.btnNext.Enabled = false;
                        this.btnNext.CssClass = "moveNextBw";
                    }
                    else
                    {
                        this.btnLast.Enabled = true;
                        this.btnLast.CssClass = "moveLast";

                        this.btnNext.Enabled = true;
                        this.btnNext.CssClass = "moveNext";

                    }
                }
            }
        }

        /// <summary>
        /// Hides every panel, then shows the one matching the radio value. The same value tells
        /// btnSave_Click which grid to save.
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
    }
}
