/*
 * Lets a user edit share option rows for one employee, one year and one numbered group (GRPID) in
 * the APPD2X table. Page_Load builds the shared CommonClass item from session tokens and the query
 * string, fills the employee list, and binds the grids. GridDataBind splits the fetched rows by
 * TYPE into four grids and two remark boxes. The rdoSelect radio list picks the visible panel and
 * the grid that Save writes. Most handlers follow the same order: GetItemValue, OpenDB, the
 * action, GridDataBind, CloseDB. Employee navigation uses the employee table cached in
 * Session["TempEmployee"], and group paging steps through ddlNextPageNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21_Appendix2 : EPayrollBasePage
    {


        /// <summary>
        /// Created in Paginate and used there only, to look up the newly selected employee into a
        /// "Temp" table on DbConn.
        /// </summary>
        private IRASAdapter irasAdapter;



        /// <summary>
        /// Rows returned by DataTable.Select on the cached employee table. Paginate and
        /// MoveButtonDisable both write it, and Paginate reads it after its switch to pick the
        /// employee to select.
        /// </summary>
        private DataRow[] dr = null;
        string sPeriod = string.Empty;
        string Year = string.Empty;
        /// <summary>
        /// Carries the period, company, employee and group to every adapter call. It is rebuilt on
        /// each request, so postback handlers must refill it through GetItemValue before they
        /// query.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Runs the generic UpdateTable, InsertTable and DeleteTable calls against item.sTableName.
        /// </summary>
        CommonAdapter adtC = new CommonAdapter();
        /// <summary>
        /// Reads the company name and ROC number, and fetches the rows of one group through
        /// GetAPPD8BByPage.
        /// </summary>
        ShareOptionAdapter adtSo = new ShareOptionAdapter();
        /// <summary>
        /// Holds one employee number and name while ddlEmployee_DataBind turns the employee table
        /// into dropdown items.
        /// </summary>
        public class EMPCODELIST
        {
            private string _EMPNO;
            private string _EMPNAME;

            public string EMPNO
            {
                get
                {
                    return this._EMPNO;
                }
                set
                {
                    this._EMPNO = value;
                }
            }
            public string EMPNAME
            {
                get
                {
                    return this._EMPNAME;
                }
                set
                {
                    this._EMPNAME = value;
                }
            }

        }

        /// <summary>
        /// Filled by ddlEmployee_DataBind. GridDataBind declares its own local table with the same
        /// name and does not touch this one.
        /// </summary>
        DataTable dt = null;
        /// <summary>
        /// Only the plan-type check in SaveShareOption sets this. btnSave_Click shows it whenever a
        /// save returns false.
        /// </summary>
        string sErrorMsg = "";
        /// <summary>
        /// Shared result flag. InsertDefault leaves its last insert result here, and
        /// GenerateDefaultRow reads it to decide whether to insert the next type and whether to
        /// commit.
        /// </summary>
        bool bResult = false;
        /// <summary>
        /// Set by MoveButtonDisable to the ROWNO of the selected employee. ROWNO counts from 1.
        /// </summary>
        int intCurIndex = 0;
        /// <summary>
        /// Number of rows in Session["TempEmployee"], set in Paginate and MoveButtonDisable.
        /// </summary>
        int intTotalcount = 0;

        /// <summary>
        /// Remembers the employee across pages in Session["IR21.EMP_NO"]. Returns empty when the
        /// key is missing or holds blank text, so callers never see null.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IR21.EMP_NO"] != null)
                {
                    if (Session["IR21.EMP_NO"].ToString() != string.Empty) return Session["IR21.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // Supplies the query text stored in item.sUquery.
            EMSGlobal adt = new EMSGlobal();

            // The year and month come from the login token, so every query on this page uses that
            // period.
            item.sYear = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.sMonth = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Month.ToString().Trim();
            // The first day of the login month, built as "01/month/year" text and parsed with the
            // current culture. The next line gets the last day. For example, 2023 and 2 give new
            // DateTime(2023,2,1).AddMonths(1) = 1 March, and AddDays(-1) gives 28 February.
            item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
            item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
            // Covers the whole login year. For 2023 the period runs from "202301" to "202312".
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = adt.EmsGlobalQuery();
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;
            item.sPARAM = "";

            // An Edit_EmpNo query value is URL-decoded and written to the session, so it beats any
            // employee remembered earlier.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IR21.EMP_NO"] = item.UDEditEmpNo;
            }

            // The uppercased param value is kept in the hidden inputQuery field so the client page
            // can read it.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
                inputQuery.Value = item.sPARAM;
            }

            // Every read, insert, update, delete and existence check on this page targets this
            // table.
            item.sTableName = "APPD2X";
            // With company "ALL", only the warning is shown. No list, grid or button state is
            // bound for the request.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please select the company.", false, null);
            }
            else
            {
                // The first load fetches the company info, builds the employee list and binds the
                // grid once. Later requests rely on ViewState, the session and the handlers.
                if (!Page.IsPostBack)
                {
                OpenDB();

                    bResult = GetCompanyInfo();
                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                        return;
                    }

                    // The remembered employee is selected when it is in the list. Otherwise the
                    // dropdown's default selection, the first item, is stored in the session so
                    // other pages pick it up.
                    ddlEmployee_DataBind();
                    if (ddlEmployee.Items.Count > 0)
                    {
                        if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                            ddlEmployee.SelectedValue = EMP_NO;
                        else
                            AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                    }

                    // Convert.ToInt16 needs a numeric group value in ddlNextPageNo, or it throws.
                    item.sEmpNo = ddlEmployee.SelectedValue;
                    item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);

                    bResult = GridDataBind();
                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                        return;
                    }

                    // Needs Session["TempEmployee"], which ddlEmployee_DataBind has just stored.
                    MoveButtonDisable();
                    CloseDB();

                    if (ddlEmployee != null)
                        lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                    if (ddlNextPageNo.SelectedValue == "15")
                    {
                        btnLastNPO.Enabled = true;
                        btnNextNPO.Enabled = true;
                    }
                    // On group "1" there is no earlier group, so first and previous are turned
                    // off.
                    if (ddlNextPageNo.SelectedValue == "1")
                    {
                        btnPreviousNPO.Enabled = false;
                        btnFirstNPO.Enabled = false;
                    }

                    // Panel 1 and radio value "1" both mean the employee share option grid, so
                    // they open together.
                    pnl1.Visible = true;
                    pnl2.Visible = false;
                    pnl3.Visible = false;
                    pnl4.Visible = false;
                    pnl5.Visible = false;
                    rdoSelect.SelectedValue = "1";


                }

                // The item is new on every request, so the company name and ROC number saved by
                // GetCompanyInfo are read back from ViewState.
                if (Page.IsPostBack)
                {
                    item.sCompanyName = (string)ViewState["companyname"];
                    item.sRCBNo = (string)ViewState["rocno"];
                }

                // With no employees there is nothing to create, save, cancel or delete, so all
                // four buttons are turned off.
                if (ddlEmployee.Items.Count == 0)
                {
                    btnNew.Enabled = false;
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    btnDelete.Enabled = false;
                }

                JqueryConfirmDialog(EPayrollBasePage.confirmParam.confirmL12);
            }
        }


        /// <summary>
        /// Writes the same session key that the EMP_NO property reads and that Paginate updates.
        /// </summary>
        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IR21.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Copies the current employee, group and cached company values into item. Handlers must
        /// call it before GridDataBind, GenerateDefaultRow or delete, because a postback Page_Load
        /// does not set sEmpNo or iGRPId.
        /// </summary>
        protected void GetItemValue()
        {
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            item.sCompanyName = (string)ViewState["companyname"];
            item.sRCBNo = (string)ViewState["rocno"];
        }

        /// <summary>
        /// Looks up the company name and ROC number by company code and country. It stores them in
        /// item and in ViewState so postbacks can restore them. Returns false after showing the
        /// DbConn error.
        /// </summary>
        private bool GetCompanyInfo()
        {
            IRAS_REPORT report = new IRAS_REPORT();

            string sCompanyName = string.Empty;
            string sROCNo = string.Empty;
            bResult = adtSo.GetCompanyNameAndROCNoByCode(ref  DbConn, false, item.sCompanyCode, item.sCountryName, ref sCompanyName, ref sROCNo);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                return false;
            }
            this.ViewState["companyname"] = sCompanyName;
            this.ViewState["rocno"] = sROCNo;
            item.sCompanyName = sCompanyName;
            item.sRCBNo = sROCNo;
            return true;
        }

        /// <summary>
        /// Loads the employees for item's period and company. Each item's text is the number padded
        /// to 12 with non-breaking spaces, a "|" and the name, and its value is the number alone.
        /// For example, "E001" gets eight non-breaking spaces. PadRight(0) leaves the name as it
        /// is.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter adt = new CommonAdapter();

            // GetAllEmployee_IR21 receives item, so the employee and group are set before the
            // call.
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.iGRPId = Convert.ToInt16(ddlNextPageNo.SelectedValue);

            dt = new DataTable();
            if (!adt.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
            }
            else{
                // Clearing happens only after a successful query. On failure the old items stay
                // and only the error is shown.
                ddlEmployee.Items.Clear();

                List<EMPCODELIST> listEmp = new List<EMPCODELIST>();

                foreach (DataRow dr in dt.Rows)
                {
                    EMPCODELIST ls = new EMPCODELIST();
                    ls.EMPNO = dr["EMP_NO"].ToString().Trim();
                    ls.EMPNAME = dr["EMP_NAME"].ToString().Trim();
                    listEmp.Add(ls);
                }
                foreach (EMPCODELIST e in listEmp)
                {
                    string RrpwithValue = string.Format("{0}|{1}", e.EMPNO.PadRight(12, '\u00A0'), e.EMPNAME.PadRight(0, '\u00A0'));
                    ddlEmployee.Items.Add(new ListItem(RrpwithValue, e.EMPNO.ToString()));
                }

                // The full table, including its ROWNO column, is cached for Paginate and
                // MoveButtonDisable. Those methods find neighbours by ROWNO instead of by dropdown
                // index.
                Session["TempEmployee"] = dt;
            }
            
        }

        /// <summary>
        /// Returns the value trimmed, and blank or whitespace text as "". A DBNull value also
        /// yields "", because DBNull.ToString() is empty.
        /// </summary>
        public string ProcessExerciseType(object sharetype)
        {
            if (string.IsNullOrEmpty(sharetype.ToString().Trim())) return "";
            else return sharetype.ToString().Trim();
        }


        /// <summary>
        /// Fetches the rows for item's employee, year and group, then shows each TYPE in its own
        /// grid through a filtered DataView over the same table. The TYPE strings match those that
        /// GetType gives InsertDefault, so default rows land in the right grid. Returns false only
        /// when the query fails.
        /// </summary>
        protected bool GridDataBind()
        {
            DataTable dt = new DataTable();
            DataView view = null;
            bResult = adtSo.GetAPPD8BByPage(ref DbConn, false, item, ref dt);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                return false;
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                //Employee Share Option
                view = new DataView(dt);
                view.RowFilter = "TYPE = 'A_ESOP'";
                gvEmpSO.DataSource = view;
                gvEmpSO.DataBind();

                view = new DataView(dt);
                view.RowFilter = "TYPE = 'B_EESOP'";
                gvEESO.DataSource = view;
                gvEESO.DataBind();

                view = new DataView(dt);
                view.RowFilter = "TYPE = 'C_CSOP'";
                gvCSO.DataSource = view;
                gvCSO.DataBind();

                view = new DataView(dt);
                view.RowFilter = "TYPE = 'D_ERIS'";
                gvSUO.DataSource = view;
                gvSUO.DataBind();

                view = new DataView(dt);
                // The remarks come from the first row whose TYPE is REM.
                view.RowFilter = "TYPE = 'REM'";
                txtRemark1.Text = view[0]["REMARK1"].ToString().Trim();
                txtRemark2.Text = view[0]["REMARK2"].ToString().Trim();

                // Once rows exist, New stays off and editing is allowed, because
                // GenerateDefaultRow would insert nothing.
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }
            else {

                // With no rows, the checkbox starts checked so a following New copies the company
                // ROC number and name into the default rows.
                chkIsPopuplateRCBNo.Checked = true;
                // Binding null empties each grid, so no rows from an earlier employee or group
                // remain on screen.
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
        /// Moves between groups in ddlNextPageNo. "first" sets 1, "last" sets the item count, and
        /// "previous" or "next" step by one from the current value. For example, group "3" with
        /// "next" becomes "4".
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            btnLastNPO.Enabled = true;
            btnNextNPO.Enabled = true;
            btnPreviousNPO.Enabled = true;
            btnFirstNPO.Enabled = true;


            OpenDB();
            int index = Convert.ToInt16(ddlNextPageNo.SelectedValue);
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":

                    index = 1;
                    // These two are turned off again by the group "1" check below, because index
                    // is then 1.
                    btnPreviousNPO.Enabled = true;
                    btnFirstNPO.Enabled = true;
                    break;
                case "previous":
                    index--;
                    break;
                case "next":
                    index++;
                    break;
                case "last":
                    index = ddlNextPageNo.Items.Count;
                    btnLastNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    break;
            }

            // Setting SelectedValue to a value the dropdown does not contain throws.
            ddlNextPageNo.SelectedValue = index.ToString();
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

            // Called after the dropdown changes so item.iGRPId holds the new group before the grid
            // is rebound.
            GetItemValue();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// A new employee needs a fresh grid and fresh navigation buttons, because the ROWNO and
        /// end checks depend on the selection.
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
        /// Rebinds the grid for the chosen group. Then all four group buttons are turned on, and
        /// the ones that would leave groups "1" to "15" are turned off.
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
        /// Runs GetItemValue before GenerateDefaultRow, because the existence check and inserts
        /// read item.sEmpNo and iGRPId. The rebind then shows the new rows.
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
        /// For radio value "5", updates only the REM row's two remarks, matched by employee, year,
        /// TYPE and group, and ignores gv, which may be null. Otherwise updates every row of gv by
        /// its INC_NO key. The scheme column written follows the radio value: "2" EESOP, "3" CSOP,
        /// "4" ERIS. Value "1" writes none of them.
        /// </summary>
        protected bool SaveShareOption(GridView gv)
        {
            if (rdoSelect.SelectedValue == "5")
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                Dictionary<string, object> conditions = new Dictionary<string, object>();
                values.Add("REMARK1", txtRemark1.Text);
                values.Add("REMARK2", txtRemark2.Text);
                conditions.Add("EMP_NO", ddlEmployee.SelectedValue);
                conditions.Add("YEAR", item.sYear);
                conditions.Add("TYPE", "REM");
                conditions.Add("GRPID", ddlNextPageNo.SelectedValue);

                bResult = adtC.UpdateTable(ref DbConn, true, item.sTableName, values, conditions);
                if (!bResult) { return false;}
            }
            else {
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    Dictionary<string, object> conditions = new Dictionary<string, object>();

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
                    // Each FindControl ID must match a template control in the grid's markup, and
                    // the cast must fit that control's type.
                    DropDownList ddlTypeOfExecise = (DropDownList)gv.Rows[i].FindControl("ddlTypeOfExecise");

                    values.Add("EXERCISE_TYPE", ddlTypeOfExecise.SelectedValue);

                    if (rdoSelect.SelectedValue == "2")
                    {
                        HtmlInputText txtEESOP_Scheme = (HtmlInputText)gv.Rows[i].FindControl("txtEESOP_Scheme");    
                        if (txtEESOP_Scheme.Value == string.Empty) txtEESOP_Scheme.Value = "0";
                        values.Add("EESOP", Convert.ToDouble(txtEESOP_Scheme.Value));
                    }
                    else if (rdoSelect.SelectedValue == "3")
                    {
                        HtmlInputText txtCSOP_Scheme = (HtmlInputText)gv.Rows[i].FindControl("txtCSOP_Scheme"); 
                        if (txtCSOP_Scheme.Value == string.Empty) txtCSOP_Scheme.Value = "0";
                     
                        values.Add("CSOP", Convert.ToDouble(txtCSOP_Scheme.Value));
                    }
                    else if (rdoSelect.SelectedValue == "4")
                    {
                        HtmlInputText txtERIS_Scheme = (HtmlInputText)gv.Rows[i].FindControl("txtERIS_Scheme");
                        if (txtERIS_Scheme.Value == string.Empty) txtERIS_Scheme.Value = "0";
                        values.Add("ERIS", Convert.ToDouble(txtERIS_Scheme.Value));
                    }

                    if (txtExercise_Price_SO.Text == string.Empty) txtExercise_Price_SO.Text = "0";
                    if (txtMktVal_Time_SO_Grant.Text == string.Empty) txtMktVal_Time_SO_Grant.Text = "0";
                    if (txtMktVal_Time_Exercise_StockOption.Text == string.Empty) txtMktVal_Time_Exercise_StockOption.Text = "0";
                    if (txtNumber_Share_Acquired.Text == string.Empty) txtNumber_Share_Acquired.Text = "0";
                    if (txtGross_Amt_Qualify_TaxExemption.Value == string.Empty) txtGross_Amt_Qualify_TaxExemption.Value = "0";
                    if (txtGross_Amt_StockOption_Gain.Value == string.Empty) txtGross_Amt_StockOption_Gain.Value = "0";

                    //CHECK PLAN Type
                    if (Convert.ToDouble(txtGross_Amt_Qualify_TaxExemption.Value) > 0)
                    {
                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank." + "Row [" + (i + 1).ToString() + "]";
                            return false;
                        }

                    }

                    if (Convert.ToDouble(txtGross_Amt_StockOption_Gain.Value) > 0)
                    {
                        if (ddlPlanType.SelectedValue == "")
                        {
                            sErrorMsg = "Plan type must not be blank." + "Row [" + (i + 1).ToString() + "]";
                            return false;
                        }

                    }

                    // Needs INC_NO among the grid's DataKeyNames. It makes each update hit exactly
                    // that stored row.
                    conditions.Add("INC_NO", gv.DataKeys[i].Values["INC_NO"].ToString());
                    values.Add("RCB_NO", txtRCBNo.Text);
                    values.Add("COMPY_NAME", txtCompName.Text);
                    values.Add("SHARE_TYPE", ddlPlanType.SelectedValue);

                    // An empty date is stored as DBNull. Text that is not a date makes
                    // Convert.ToDateTime throw, and btnSave_Click catches it and rolls back.
                    if (!string.IsNullOrEmpty(txtESOP_ESOW_GrantedDate.Text))
                    {
                        values.Add("DATE_SOG", Convert.ToDateTime(txtESOP_ESOW_GrantedDate.Text));
                    }
                    else
                    {
                        values.Add("DATE_SOG", DBNull.Value);
                    }

                    if (!string.IsNullOrEmpty(txtDate_Exercise_StockOption.Text))
                    {
                        values.Add("DATE_ESO", Convert.ToDateTime(txtDate_Exercise_StockOption.Text));
                    }
                    else
                    {
                        values.Add("DATE_ESO", DBNull.Value);
                    }
                    values.Add("PRICE_SO", Convert.ToDouble(txtExercise_Price_SO.Text));
                    values.Add("MKT_VAL_SOG", Convert.ToDouble(txtMktVal_Time_SO_Grant.Text));
                    values.Add("MKT_VAL_ESO", Convert.ToDouble(txtMktVal_Time_Exercise_StockOption.Text));
                    values.Add("NUM_SHARE_ACQ", Convert.ToDouble(txtNumber_Share_Acquired.Text));

                    values.Add("GROSS_NQTE", Convert.ToDouble(txtGross_Amt_Qualify_TaxExemption.Value));
                    values.Add("GROSS_SOG", Convert.ToDouble(txtGross_Amt_StockOption_Gain.Value));
                    bResult = adtC.UpdateTable(ref DbConn, true, item.sTableName, values, conditions);
                    if (!bResult)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Saves the section picked by the radio list inside one transaction. Value "1" is gvEmpSO,
        /// "2" gvEESO, "3" gvCSO, "4" gvSUO and "5" the remarks. A false result or an exception
        /// rolls back, shows a message and closes the connection, so no row of a partly written
        /// grid stays saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();

            DbConn.TransBegin();

            try
            {
            if (rdoSelect.SelectedValue == "1")
            {
                bResult = SaveShareOption(gvEmpSO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sErrorMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

            }
            else if (rdoSelect.SelectedValue == "2")
            {
                bResult = SaveShareOption(gvEESO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sErrorMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

            }
            else if (rdoSelect.SelectedValue == "3")
            {
                bResult = SaveShareOption(gvCSO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sErrorMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

            }
            else if (rdoSelect.SelectedValue == "4")
            {
                bResult = SaveShareOption(gvSUO);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sErrorMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            else if (rdoSelect.SelectedValue == "5")
            {
                bResult = SaveShareOption(null);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sErrorMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            // Reached only when no branch returned early. After the commit the grid is rebound
            // from the database so the stored values are shown.
            DbConn.TransCommit();

            GetItemValue();
            GridDataBind();
            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Save);
            CloseDB();
        }

        /// <summary>
        /// Deletes every row of the employee, year and group in one call, covering all four share
        /// types and the remarks. After success GridDataBind finds no rows and turns New back on.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("EMP_NO", item.sEmpNo);
            conditions.Add("YEAR", item.sYear);
            conditions.Add("GRPID", item.iGRPId);

            bResult = adtC.DeleteTable(ref DbConn, true, item.sTableName, conditions);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                DbConn.TransRollback();
                CloseDB();
            }
            else
            {
                GridDataBind();
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Delete);
                CloseDB();
            }

        }

        /// <summary>
        /// Drops unsaved edits by rebinding the grids and remarks from the database.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GetItemValue();
            OpenDB();
            GridDataBind();
            CloseDB();
        }

        /// <summary>
        /// Turns a short code into the TYPE value that is stored. GridDataBind filters on these
        /// same values. An unknown code gives "".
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
        /// Checks for rows by EMP_NO, YEAR and GRPID. If there are none, it inserts defaults in one
        /// transaction in this order: ESO, EESO, CSO, SUO, REM. That makes 4 × 3 + 2 = 14 rows.
        /// </summary>
        protected void GenerateDefaultRow()
        {
            EMSGlobal ems = new EMSGlobal();
            bool blnExist = false;
            bResult = ems.CheckHasRecord(ref DbConn, false, ref blnExist, item.sTableName, "EMP_NO", "YEAR", "GRPID", item.sEmpNo, item.sYear, item.iGRPId.ToString());
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }
            else if (!blnExist)
            {
                DbConn.TransBegin();
                InsertDefault("ESO");
                if (bResult) InsertDefault("EESO");
                if (bResult) InsertDefault("CSO");
                if (bResult) InsertDefault("SUO");
                if (bResult) InsertDefault("REM");
                if (bResult) DbConn.TransCommit();
            }
        }
        /// <summary>
        /// Inserts 3 rows for a share type, or 2 for REM. All numbers are zero, the dates are null
        /// and the plan type is blank. The checkbox decides whether the RCB number and company name
        /// are filled in from item or left empty.
        /// </summary>
        protected void InsertDefault(string sotype)
        {
            int rowcount = 3;
            if (sotype == "REM") rowcount = 2;
            for (int i = 0; i < rowcount; i++)
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                values.Add("EMP_NO", item.sEmpNo);
                values.Add("YEAR", item.sYear);
                values.Add("TYPE", GetType(sotype));
                // The group comes from the dropdown text here, while the existence check in
                // GenerateDefaultRow uses item.iGRPId. GetItemValue keeps the two equal.
                values.Add("GRPID", ddlNextPageNo.SelectedValue);
                if (chkIsPopuplateRCBNo.Checked)
                {
                    values.Add("RCB_NO", item.sRCBNo);
                    values.Add("COMPY_NAME", item.sCompanyName);
                }
                else {
                    values.Add("RCB_NO", "");
                    values.Add("COMPY_NAME", "");
                }

                values.Add("DATE_SOG", DBNull.Value);
                values.Add("DATE_ESO", DBNull.Value);
                values.Add("PRICE_SO", 0);
                values.Add("MKT_VAL_SOG", 0);
                values.Add("MKT_VAL_ESO", 0);
                values.Add("NUM_SHARE_ACQ", 0);

                values.Add("GROSS_NQTE", 0);
                values.Add("GROSS_SOG", 0);

                values.Add("EESOP", 0);
                values.Add("CSOP", 0);
                values.Add("ERIS", 0);

                values.Add("SHARE_TYPE", "");

                // InsertDefault runs inside GenerateDefaultRow's transaction. On failure it rolls
                // back and closes the connection, but it only returns from this call.
                // GenerateDefaultRow then skips the later types and the commit.
                bResult = adtC.InsertTable(ref DbConn, true, item.sTableName, values);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
            }

        }

        /// <summary>
        /// Moves between employees by the ROWNO column of the cached table, which starts at 1, and
        /// "last" uses the row count. "prev" and "next" first find the selected employee's ROWNO
        /// and then select the row one below or above it. For example, ROWNO 4 with "prev" selects
        /// ROWNO 3.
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
            // When no case matched, dr is null and the selection is set to "".
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            // Refreshes item so the grid below loads the newly selected employee.
            GetItemValue();

            OpenDB();
            GridDataBind();
            CloseDB();

            OpenDB();
            irasAdapter = new IRASAdapter();
            // Fetches the employee into the "Temp" table, and its EMP_NO becomes the remembered
            // session employee. The navigation buttons are then set for the new position.
            if (!irasAdapter.Employee_GetByEMP_NO(ref this.DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false);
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
        }
        /// <summary>
        /// Enables or greys out the employee navigation buttons. With no selection, or while
        /// btnNew's CommandArgument is "AddNew", all four are off with their "Bw" classes.
        /// Otherwise first and previous go off at ROWNO 1, and last and next go off when ROWNO
        /// equals the count. For example, with 5 employees, ROWNO 5 leaves first and previous on
        /// and turns last and next off.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ddlEmployee.SelectedValue == "")
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                // Finds the selected employee's row in the cached table so its ROWNO can serve as
                // the current position.
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;
                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

                if (btnNew.CommandArgument == "AddNew")
                {
                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    if (intCurIndex == 1 || intCurIndex == -1)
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
            }
        }

        /// <summary>
        /// Shows only the panel whose number matches the radio value, from 1 to 5. btnSave_Click
        /// reads the same value, so the visible panel is the section that gets saved.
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
