/*
 * Runs a web page for entering casual-pay rows into a chosen batch for the login period and cycle.
 * Picking a batch loads its rows into a grid, and a side panel adds, updates or deletes single
 * entries through the casual allowance service client. The setup value casual_batch_mapping is
 * reread on every request into batchSetupMapping and switches between two input modes. When it is
 * "dep", employees come from a per-batch dropdown with department and rate filled in, and the copy
 * and rename options are removed. State between postbacks lives in the hidden fields hfID and
 * hfIndex, in btnNew.CommandArgument ("addnew" while adding), and in which controls are enabled.
 * Static page methods answer script calls for salary, rate, department, a single row and batch
 * totals, and other options copy, rename or export a batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CasualAllowanceService;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Runtime.Serialization.Json;
using System.Linq;
using System.Web.Services;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup {

    /// <summary>
    /// Code-behind for the casual data entry page. Every handler first relies on Page_Load having
    /// set accesstoken and batchSetupMapping for the current request.
    /// </summary>
    public class NewCasualDataEntry : EPayrollBasePage {
        /// <summary>
        /// Lower-cased value of the casual_batch_mapping setup parameter. The code compares it only
        /// with "dep" and with the empty string. Any other value takes the non-dep path everywhere,
        /// except the EMPNAME sort in LoadAndDataBind.
        /// </summary>
        public string batchSetupMapping = "";
        /// <summary>
        /// Token taken from the base page in Page_Load. Instance handlers pass it to the service
        /// clients, while the static web methods build their own with GetAccessTokenStatic.
        /// </summary>
        private BO.AccessToken accesstoken;

        protected UpdatePanel updatePanel;
        protected HtmlInputHidden TokenValue;
        protected HiddenField hfID;
        protected HiddenField hfIndex;
        protected HiddenField hfGridView1SV;
        protected HiddenField hfGridView1SH;
        protected Button bntLoadallowance;
        protected CustomDropDown.ePayrollDropDown ddlBatchNo;
        protected Button btnShowTotalAmount;
        protected DropDownList ddlOtherOption;
        protected HiddenField hfOtherOption;
        protected DropDownList ddlPeriod;
        protected DropDownList ddlCycle;
        protected HtmlInputButton btnMap;
        protected Panel pnl;
        protected TextBox txtDepartment;
        protected TextBox txtEmpCode;
        protected Button btnEmpPopupSearch;
        protected CustomDropDown.ePayrollDropDown ddlEmpNoByDepartment;
        protected TextBox txtEmpName;
        protected TextBox txtCompanyCode;
        protected CustomDropDown.ePayrollDropDown ddlDepartment;
        protected CustomDropDown.ePayrollDropDown ddlSection;
        protected TextBox txtSection;
        protected TextBox txtVoucher;
        protected TextBox txtPdate;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected TextBox txtHourDay;
        protected TextBox txtRATE;
        protected TextBox txtAmount;
        protected TextBox txtTotalAmount;
        protected CustomDropDown.ePayrollDropDown ddlAllowCode1;
        protected TextBox txtAllowAmount1;
        protected CustomDropDown.ePayrollDropDown ddlAllowCode2;
        protected TextBox txtAllowAmount2;
        protected CustomDropDown.ePayrollDropDown ddlAllowCode3;
        protected TextBox txtAllowAmount3;
        protected CustomDropDown.ePayrollDropDown ddlAllowCode4;
        protected TextBox txtAllowAmount4;
        protected CustomDropDown.ePayrollDropDown ddlAllowCode5;
        protected TextBox txtAllowAmount5;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCacel;
        protected DropDownList ddlFreezeColumn;
        protected Label lblMessaeg;
        protected DropDownList ddlSearch;
        protected TextBox txtSearch;
        protected Button btnSearch;
        protected GridView gvDataEntry;
        protected Label lblTotalHour;
        protected Label lblTotalAmount;
        protected TextBox txtCopyOldBatchNo;
        protected TextBox txtCopyOldBatchDesc;
        protected DropDownList ddlCopyPeriod;
        protected DropDownList ddlCopyCycle;
        protected DropDownList ddlCopyNewBatchNo;
        protected Button btnCopyBatchNo;
        protected TextBox txtRenameBatchNo;
        protected TextBox txtRenameBatchDesc;
        protected DropDownList ddlRenamePeriod;
        protected DropDownList ddlRenameCycle;
        protected DropDownList ddlRenameNewBatchNo;
        protected Button btnRenameBatch;
        protected Button btnExportToExcel;

        /// <summary>
        /// Runs on every request. It marks the page's menu link active, reloads the mapping mode,
        /// and on first load only binds all dropdowns and puts the page in its "no batch selected"
        /// state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            accesstoken = GetAccessToken();

            HtmlAnchor master_a = (HtmlAnchor)this.Master.FindControl("menu_casualentry");
            master_a.Attributes.Add("class", "nav-link active");

            batchSetupMapping = "";
            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
            // Reread on every request because a page instance field does not survive postbacks.
            // Every handler below branches on this value.
            batchSetupMapping = baseAdapter.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();


            if (!IsPostBack) {
                // Clear Session
                Session["session_allow"] = null;

                // Cleared on first load so that no session data from an earlier visit to this page
                // remains.
                Session["session_data"] = null;
                Session["session_c_data"] = null;

                // Binding order matters: ddlPeriod must hold its items before the SelectedValue
                // assignments below look up the login period with FindByValue.
                PeriodDataBind();
                LoadPeriodAndCycle();
                BindAllowance();
                BindData();
                // Until a batch is picked, the entry panel, the action buttons and the search
                // controls stay disabled. ddlBatchNo_SelectedIndexChanged and LoadAndDataBind turn
                // them back on.
                pnl.Enabled = false;

                ddlBatchNo.Enabled = true;
                btnShowTotalAmount.Enabled = false;

                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCacel.Enabled = false;

                gvDataEntry.DataSource = null;
                gvDataEntry.DataBind();
                ddlFreezeColumn.SelectedValue = "3";

                ddlSearch.Enabled = false;
                txtSearch.Text = string.Empty;
                txtSearch.Enabled = false;
                btnSearch.Enabled = false;

                // Period and cycle are display-only here. btnSave_Click still reads them, and
                // LoadAndDataBind forces them back to the login values.
                ddlPeriod.Enabled = false;
                ddlCycle.Enabled = false;
                btnNew.CommandArgument = "";
                // Falls back to the empty value when the login period or cycle is not among the
                // bound items.
                ddlPeriod.SelectedValue = (ddlPeriod.Items.FindByValue(LoginSession.Period) != null) ? LoginSession.Period : "";
                ddlCycle.SelectedValue = (ddlCycle.Items.FindByValue(LoginSession.Cycle) != null) ? LoginSession.Cycle : "";

                // In "dep" mode the CB and RB entries are taken out of the other-option list.
                // BindData also skips filling their target batch dropdowns in this mode.
                if (batchSetupMapping == "dep") {
                    // user can't copy to previous batch or between different mapping
                    ddlOtherOption.Items.Remove(ddlOtherOption.Items.FindByValue("CB"));
                    ddlOtherOption.Items.Remove(ddlOtherOption.Items.FindByValue("RB"));
                }
            }

            // Amount and total are set only by code (client script, and btnSave_Click for the
            // total), so the browser is told to make them read-only.
            txtAmount.Attributes.Add("readonly", "readonly");
            txtTotalAmount.Attributes.Add("readonly", "readonly");

            JqueryConfirmDialog(85);
            txtCopyOldBatchNo.Attributes.Add("readonly", "readonly");
            txtCopyOldBatchDesc.Attributes.Add("readonly", "readonly");
            txtRenameBatchNo.Attributes.Add("readonly", "readonly");
            txtRenameBatchDesc.Attributes.Add("readonly", "readonly");

            // A count above one means LoadPeriodAndCycle bound real periods rather than its single
            // blank placeholder. Only then are the copy and rename selectors defaulted to the
            // login period and cycle, where those exist.
            if (ddlCopyPeriod.Items.Count > 1) {
                if (ddlCopyPeriod.Items.FindByValue(LoginSession.Period) != null) {
                    ddlCopyPeriod.SelectedValue = LoginSession.Period;
                }
                if (ddlCopyCycle.Items.FindByValue(LoginSession.Cycle) != null) {
                    ddlCopyCycle.SelectedValue = LoginSession.Cycle;
                }

                if (ddlRenamePeriod.Items.FindByValue(LoginSession.Period) != null) {
                    ddlRenamePeriod.SelectedValue = LoginSession.Period;
                }
                if (ddlRenameCycle.Items.FindByValue(LoginSession.Cycle) != null) {
                    ddlRenameCycle.SelectedValue = LoginSession.Cycle;
                }
            }

            // Reset on every request, so the other-option dropdown never keeps a previous choice
            // across postbacks.
            ddlOtherOption.SelectedValue = "";

            LoadValidationDialogWithVerticalScroll(500, false);

            // Attaches a jQuery dialog for the element divSummary to the total-amount button.
            JQueryDialog("divSummary", btnShowTotalAmount.ID, "Total Amount", 600, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false);

            // Runs after the first-load setup so the add-permission check is applied on every
            // request.
            UserAccess();

            lblMessaeg.Text = string.Empty;
            txtCompanyCode.Attributes.Add("readonly", "readonly");
            txtDepartment.Attributes.Add("readonly", "readonly");
            txtSection.Attributes.Add("readonly", "readonly");
            txtEmpName.Attributes.Add("readonly", "readonly");
            // Makes Enter in the search box click btnSearch on the client and return false, so the
            // key does not also submit the form in its default way.
            txtSearch.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnSearch.ClientID + "').click();return false;}} else {return true}; ");


        }

        /// <summary>
        /// Fills the batch dropdown from active codes of category BAT. Outside "dep" mode it also
        /// fills the copy and rename target batches, the department list and the section list. One
        /// Code object is reused, and only its category changes between calls.
        /// </summary>
        private void BindData() {
            BO.Code code = new BO.Code();
            code.IsActive = 1;
            code.Category.Code = "BAT";

            DropdownListDataBind(code, ddlBatchNo);

            if (batchSetupMapping != "dep") { // only can transfer between the same mapping
                DropdownListDataBind(code, ddlCopyNewBatchNo);
                DropdownListDataBind(code, ddlRenameNewBatchNo);


                // For the customized company value "JFH" the department dropdown is filled from
                // category CST instead of DEP.
                if ((EPayrollSession.Customize_Company == "JFH")) {
                    code.Category.Code = "CST";
                    DropdownListDataBind(code, ddlDepartment);
                } else {
                    code.Category.Code = "DEP";
                    DropdownListDataBind(code, ddlDepartment);
                }

                code.Category.Code = "SEC";
                DropdownListDataBind(code, ddlSection);
            }
        }
        /// <summary>
        /// Loads the casual allowances for the login year and binds the same table to all five
        /// allowance-code dropdowns. Each then gets a blank first item, so an allowance slot can be
        /// left empty and ClearData can select "".
        /// </summary>
        protected void BindAllowance() {
            BO.Period per = new BO.Period();
            per.Year = LoginSession.Year;

            DataTable dt = new DataTable();

            CasualAllowanceBALClient client = new CasualAllowanceBALClient();
            BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();
            dt = client.LoadCasualAllowance(per, accessTokenDB).Tables[0] ;

            if (dt.Rows.Count > 0)
            {
                // Adds a computed display column. For DESC "Meal" and CODE "M1" the expression
                // yields "Meal [M1]".
                DataColumn newColumn = dt.Columns.Add("DESC_CODE") ; 

                newColumn.Expression = dt.Columns["DESC"].ColumnName + "+' ['+" + dt.Columns["CODE"].ColumnName + "+']'";

                // The sort goes on the table's DefaultView, which is what data binding a DataTable
                // reads. The five dropdowns therefore list items ordered by the second column.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
            }

            ddlAllowCode1.DataSource = dt;
            ddlAllowCode1.DataBind();
            ddlAllowCode2.DataSource = dt;
            ddlAllowCode2.DataBind();
            ddlAllowCode3.DataSource = dt;
            ddlAllowCode3.DataBind();
            ddlAllowCode4.DataSource = dt;
            ddlAllowCode4.DataBind();
            ddlAllowCode5.DataSource = dt;
            ddlAllowCode5.DataBind();

            // Inserted after DataBind because binding replaces the item list. Inserting first
            // would lose the blank entry.
            this.ddlAllowCode1.Items.Insert(0, new ListItem("", ""));
            this.ddlAllowCode2.Items.Insert(0, new ListItem("", ""));
            this.ddlAllowCode3.Items.Insert(0, new ListItem("", ""));
            this.ddlAllowCode4.Items.Insert(0, new ListItem("", ""));
            this.ddlAllowCode5.Items.Insert(0, new ListItem("", ""));

        }
        /// <summary>
        /// Loads code and description rows for the given code's category, with MAPCODE and period
        /// overwritten from the mapping mode and login period. It binds them with a "description
        /// [code]" display column, sorted by the second column, and always adds a blank first item,
        /// even when no rows came back.
        /// </summary>
        private void DropdownListDataBind(BO.Code code, DropDownList ddl) {
            CodeBALClient client = new CodeBALClient();

            code.MAPCODE = batchSetupMapping.Trim().ToLower();
            code.Period.Value = LoginSession.Period;
            DataTable dt = client.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0) {
                DataColumn newColumn = dt.Columns.Add("DESC_CODE");
                
                // Only the batch dropdown in "dep" mode swaps the order. It shows the first column
                // before the brackets (for columns "B1","Day" that is "B1 [Day]"). Every other
                // case shows "Day [B1]".
                if (ddl.ID == "ddlBatchNo" && batchSetupMapping == "dep")
                    newColumn.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                else
                    newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";


                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }
            // Added whether or not rows were bound, so "" is always a valid SelectedValue for
            // these dropdowns. ClearData depends on that.
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        #region <DataEntry GridView>
        /// <summary>
        /// Reloads the grid for a batch under the login period and cycle, using the current search
        /// filter. It refreshes the hour and amount totals and sets the buttons from whether rows
        /// exist, whether a row is selected (hfID) and whether add mode is on.
        /// </summary>
        public void LoadAndDataBind(int PageIndex, int PageSize, string BatchNo) {
            CasualAllowanceBALClient ccasualClient = new CasualAllowanceBALClient();
            BO.Casual casual = new BO.Casual();

            // This local token hides the accesstoken field and is built from session values like
            // the web methods' token.
            BO.AccessToken accesstoken = GetAccessTokenStatic();

            casual.BATCHNO = BatchNo;
            casual.PERIOD_OBJ.Year = LoginSession.Year;
            casual.PERIOD = LoginSession.Period;
            casual.CYCLE = LoginSession.Cycle;

            casual.Query.XQuery = EPayrollSession.XQuery; 
            casual.Query.UQuery = EMSGlobal.UserQuery();
            ddlPeriod.SelectedValue = LoginSession.Period;
            ddlCycle.SelectedValue = LoginSession.Cycle;

            // SortBy carries the SQL fragment from SearchParam, so the search box filters the rows
            // returned here.
            casual.SORTBY = SearchParam();

            // Asks for rows 1 through 1,000,000 in one call.
            BO.RowRange rowRange = new BO.RowRange();
            rowRange.Start = 1;
            rowRange.End = 1000000;

            DataSet ds = ccasualClient.GetDataByBatchNoAndRowRange(casual, rowRange, accesstoken);
            DataTable dtResult = new DataTable();

            if ((ds != null) && (ds.Tables[0] != null) && (ds.Tables[0].Rows.Count > 0)) {
                dtResult = ds.Tables[0];

                // Rows are sorted by employee name when the mapping is empty, or in "dep" mode
                // outside add mode. Otherwise the service's order is kept.
                if ((batchSetupMapping == "dep" && btnNew.CommandArgument == "") || batchSetupMapping == "")
                { 
                    dtResult.DefaultView.Sort = dtResult.Columns["EMPNAME"].ColumnName + " ASC";
                }

            }

            gvDataEntry.DataSource = dtResult;
            gvDataEntry.DataBind();

            // Totals are updated only when rows exist. With an empty result the labels keep their
            // earlier text. The sums go through Compute over the HOUR and TOTAL_AMOUNT columns, so
            // hours 2.5 and 4 show as "6.50".
            if ((dtResult != null) && (dtResult.Rows.Count > 0)) {
                lblTotalAmount.Text = "0.00";
                lblTotalHour.Text = "0.00";

                var sum_hour = ds.Tables[0].Compute("Sum(HOUR)", string.Empty);
                var sum_amount = ds.Tables[0].Compute("Sum(TOTAL_AMOUNT)", string.Empty);

                lblTotalHour.Text = string.Format("{0:n2}", sum_hour);
                lblTotalAmount.Text = string.Format("{0:n2}", sum_amount);
            }

            if (gvDataEntry.Rows.Count > 0) {
                btnSave.Enabled = true;
                btnCacel.Enabled = true;
                btnShowTotalAmount.Enabled = true;
                ddlOtherOption.Enabled = true;

                ddlSearch.Enabled = true;
                txtSearch.Enabled = true;
                btnSearch.Enabled = true;

                // Save stays disabled while no grid row has been picked (hfID empty) and add mode
                // is off. The panel then has nothing to save.
                if (((hfID.Value == string.Empty && btnNew.CommandArgument == ""))) {
                    btnSave.Enabled = false;
                }

                // In "dep" mode the second grid column is hidden.
                if (batchSetupMapping == "dep")
                    gvDataEntry.Columns[1].Visible = false;

                btnDelete.Enabled = true;
            } else {
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCacel.Enabled = false;
                btnShowTotalAmount.Enabled = false;
                pnl.Enabled = false;

                // With no rows the batch dropdown stays usable only if it has items, so the user
                // can still switch batches.
                if (ddlBatchNo.Items.Count > 0)
                    ddlBatchNo.Enabled = true;
                else
                    ddlBatchNo.Enabled = false;

                ddlOtherOption.Enabled = false;
            }
        }

        /// <summary>
        /// Looks up this page's entry in the user-access table held by the session token and shows
        /// btnNew only when ALLOW_ADD is "T". With no session token or no matching row, btnNew
        /// keeps its current visibility.
        /// </summary>
        private void UserAccess() {
            if (Session["EPayrollToken"] != null) {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = @"PARENT_ID = '10070000' AND NODE_ID='1070010'";
                if ((dv != null) && (dv.Count > 0)) {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T") {
                        btnNew.Visible = true;
                    } else {
                        btnNew.Visible = false;
                    }
                }

            }
        }

        /// <summary>
        /// Asks the service for the periods and cycles of the login year, passing two periods built
        /// from the year with the month suffixes "01" and "12". It binds the rows to the copy and
        /// rename period lists and the distinct CYCLE values to their cycle lists.
        /// </summary>
        private void LoadPeriodAndCycle() {
            CasualAllowanceBALClient client = new CasualAllowanceBALClient();

            List<BO.Period> list = new List<BO.Period>();
            BO.Period period = new BO.Period();
            period.Value = LoginSession.Year + "01";
            list.Add(period);
            period = new BO.Period();
            period.Value = LoginSession.Year + "12";
            list.Add(period);

            List<BO.Casual> casualList = new List<BO.Casual>();
            casualList = client.LoadPeriodAndCycleByYear(list, accesstoken);

            DataTable dt = casualList.ToTable();

            if ((dt != null) && (dt.Rows.Count > 0)) {
                DataView dv = new DataView(dt);
                // The ToTable(true, ...) form keeps only distinct CYCLE values, so each cycle
                // appears once even when several periods share it.
                DataTable dtcopyCycle = dv.ToTable(true, "CYCLE");

                ddlCopyPeriod.DataSource = dt;
                ddlCopyPeriod.DataBind();

                ddlCopyCycle.DataSource = dtcopyCycle;
                ddlCopyCycle.DataBind();

                ddlRenamePeriod.DataSource = dt;
                ddlRenamePeriod.DataBind();

                ddlRenameCycle.DataSource = dtcopyCycle;
                ddlRenameCycle.DataBind();
            }
            // Placeholders are added only when nothing was bound. The check in Page_Load on more
            // than one item tells real data apart from this single blank entry.
            if (ddlCopyPeriod.Items.Count == 0) {
                ddlCopyPeriod.Items.Insert(0, new ListItem("", ""));
                ddlCopyCycle.Items.Insert(0, new ListItem("", ""));

                ddlRenamePeriod.Items.Insert(0, new ListItem("", ""));
                ddlRenameCycle.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Binds the period dropdown for the login year. A service failure is shown as an error
        /// message box and leaves the dropdown empty.
        /// </summary>
        protected void PeriodDataBind() {
            try {
                DataSet ds = new DataSet();
                PeriodBALClient periodBALClient = new PeriodBALClient();
                BO.Period period = new BO.Period();
                period.Year = LoginSession.Year;
                ds = periodBALClient.BindDDLPeriod(period, accesstoken);
                this.ddlPeriod.DataSource = ds.Tables[0];
                this.ddlPeriod.DataBind();
            } catch (Exception ex) {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Builds the service token from static session values. Static page methods cannot reach
        /// the page instance's accesstoken field, so they use this instead.
        /// </summary>
        protected static BO.AccessToken GetAccessTokenStatic() {

            BO.AccessToken accessToken = new BO.AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            return accessToken;
        }

        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static double GetSalaryByEmpNoAndDate(Dictionary<string, object> param) {
            string empNo = param["EMP_NO"].ToString().Trim();
            string effDate = param["EFF_DATE"].ToString().Trim();
            string batchNo = string.Empty;
            string depCode = string.Empty;

            // Only the entry count is checked. A third key with a different name would make the
            // BATCH_NO lookup throw before the try block.
            if (param.Count > 2) {
                batchNo = param["BATCH_NO"].ToString().Trim();
                depCode = param["DEPARTMENT"].ToString().Trim();
            }

            double retAmt = 0.00;

            if (string.IsNullOrEmpty(effDate)) {
                return retAmt;
            }

            DateTime effDT;
            // The date must match dd/MM/yyyy exactly under the invariant culture, with two-digit
            // day and month and a four-digit year. Any other shape returns 0 without calling the
            // service.
            string[] formats = new string[] { "dd/MM/yyyy" };
            DateTime validDT;

            if (DateTime.TryParseExact(effDate, formats, CultureInfo.InvariantCulture, DateTimeStyles.None,
                out validDT)) {
                effDT = Convert.ToDateTime(validDT);
            } else {
                return 0;
            }

            try {
                DataSet ds = new DataSet();
                BO.AccessToken accessToken = GetAccessTokenStatic();
                BO.Employee emp = new BO.Employee();
                EmployeeBALClient client = new EmployeeBALClient();
                emp.No = empNo;
                emp.Progression.PayeffectiveDate = Convert.ToDateTime(effDT);
                emp.BatchNo = batchNo;
                emp.Department.Value = depCode;

                // retAmt is assigned only if the call succeeds, so the catch below still returns
                // 0.00 after a failure.
                retAmt = client.GetLatestSalaryByEmpNo(emp, accessToken);
                return retAmt;
            } catch (Exception) {
                return retAmt;
            }
        }

        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static string GetGrandTotalByBatch(string batchId) {
            CasualAllowanceBALClient client = new CasualAllowanceBALClient();

            System.Collections.ArrayList rArray = new System.Collections.ArrayList();

            BO.Casual casual = new BO.Casual();

            List<BO.Casual> list = new List<BO.Casual>();

            if (string.IsNullOrEmpty(batchId)) {
                return "";
            }

            try {
                BO.AccessToken accessToken = GetAccessTokenStatic();

                casual.BATCHNO = batchId;
                casual.PERIOD_OBJ.Year = LoginSession.Year;
                casual.PERIOD = LoginSession.Period;
                casual.CYCLE = LoginSession.Cycle;

                list = client.LoadAllDataByBatchNo(casual, accessToken);

                // The sums accumulate on the same Casual object that carried the query values. Two
                // rows with AMOUNT 10 and 5.5 give "15.50" as the first field.
                if (list.Count > 0) {
                    for (int i = 0; i < list.Count; i++) {
                        casual.AMOUNT += list[i].AMOUNT;
                        casual.AMOUNT1 += list[i].AMOUNT1;
                        casual.AMOUNT2 += list[i].AMOUNT2;
                        casual.AMOUNT3 += list[i].AMOUNT3;
                        casual.AMOUNT4 += list[i].AMOUNT4;
                        casual.AMOUNT5 += list[i].AMOUNT5;
                        casual.TOTAL_AMOUNT += list[i].TOTAL_AMOUNT;
                    }
                    // The seven fields always come out in this order, and a script caller
                    // splitting on "|" depends on it. The n2 format adds group separators under
                    // the current culture, so 1234.5 becomes "1,234.50" under en-US.
                    rArray.Add(string.Format("{0:n2}", casual.AMOUNT));
                    rArray.Add(string.Format("{0:n2}", casual.AMOUNT1));
                    rArray.Add(string.Format("{0:n2}", casual.AMOUNT2));
                    rArray.Add(string.Format("{0:n2}", casual.AMOUNT3));
                    rArray.Add(string.Format("{0:n2}", casual.AMOUNT4));
                    rArray.Add(string.Format("{0:n2}", casual.AMOUNT5));
                    rArray.Add(string.Format("{0:n2}", casual.TOTAL_AMOUNT));
                }

                // With an empty list rArray holds nothing, and the join gives the same "" as the
                // blank-id case.
                return string.Join("|", rArray.ToArray());

            } catch (Exception ex) {
                Lorrerex.WebUtil.MsgBox.ErrCatch((Page)null, ex);
                return "";
            }
        }

        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static my_casual GetDataByID(Dictionary<string, object> param) {
            int id = Convert.ToInt32(param["ID"]);
            BO.AccessToken accessToken = GetAccessTokenStatic();
            CasualAllowanceBALClient client = new CasualAllowanceBALClient();

            my_casual cmy = new my_casual();

            DataRow dr = client.LoadAllDataBybyID(id, accessToken).Tables[0].Rows[0];

            cmy.EMPCODE = dr["EMPCODE"].ToString().Trim();
            cmy.EMP_NAME = dr["EMP_NAME"].ToString().Trim();
            cmy.VOUCHER = dr["VOUCHER"].ToString().Trim();
            cmy.DEPARTMENT_CODE = dr["DEPARTMENT_CODE"].ToString().Trim();
            cmy.SECTION_CODE = dr["SECTION_CODE"].ToString().Trim();
            cmy.RATE = Convert.ToDouble(dr["RATE"]);
            cmy.HOUR = Convert.ToDouble(dr["HOUR"]);
            cmy.AMOUNT = Convert.ToDouble(dr["AMOUNT"]);
            cmy.TOTAL_AMOUNT = Convert.ToDouble(dr["TOTAL_AMOUNT"]);
            // A blank PDATE, or one equal to the literal compared here, becomes a default DateTime
            // rather than being parsed.
            cmy.PDATE = (string.IsNullOrEmpty(dr["PDATE"].ToString().Trim()) || (dr["PDATE"].ToString().Trim() == "01/01/1900")) ? new DateTime() : Convert.ToDateTime(dr["PDATE"]);

            cmy.ALLOW_CODE1 = dr["ALLOW_CODE1"].ToString().Trim();
            cmy.ALLOW_CODE2 = dr["ALLOW_CODE2"].ToString().Trim();
            cmy.ALLOW_CODE3 = dr["ALLOW_CODE3"].ToString().Trim();
            cmy.ALLOW_CODE4 = dr["ALLOW_CODE4"].ToString().Trim();
            cmy.ALLOW_CODE5 = dr["ALLOW_CODE5"].ToString().Trim();

            cmy.AMOUNT1 = Convert.ToDouble(dr["AMOUNT1"]);
            cmy.AMOUNT2 = Convert.ToDouble(dr["AMOUNT2"]);
            cmy.AMOUNT3 = Convert.ToDouble(dr["AMOUNT3"]);
            cmy.AMOUNT4 = Convert.ToDouble(dr["AMOUNT4"]);
            cmy.AMOUNT5 = Convert.ToDouble(dr["AMOUNT5"]);

            cmy.CompanyCode = dr["COMPANYCODE"].ToString().Trim();
            cmy.CompanyName = dr["COMPANYNAME"].ToString().Trim();

            return cmy;
        }

        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static my_casual GetDepartmentAndSectionByEmpNo(Dictionary<string, object> param) {
            string empNo = param["EMP_NO"].ToString();
            string batchNo = param["BATCH_NO"].ToString().Trim();
            string depCode = param["DEPARTMENT"].ToString().Trim();
            BO.AccessToken accessToken = GetAccessTokenStatic();
            CasualAllowanceBALClient client = new CasualAllowanceBALClient();
            my_casual cmy = new my_casual();
            DataTable dt = new DataTable();

            // In batch mode a missing rate row throws, which the script caller receives as a
            // failed call. In plain mode an empty result instead returns the empty my_casual
            // below.
            if ((batchNo != null) && (batchNo.Trim() != string.Empty)) {
                dt = client.GetDepartmentAndSectionAndRateByEmpNo(empNo, depCode, accessToken).Tables[0];
                if ((dt == null) || (dt.Rows.Count == 0))
                    throw new Exception("Rate not found in Department - Rate setting.");
            } else
                dt = client.GetDepartmentAndSectionByEmpNo(empNo, accessToken).Tables[0];

            if ((dt == null) || (dt.Rows.Count == 0))
                return cmy;

            DataRow dr = dt.Rows[0];

            cmy.DEPARTMENT_CODE = dr["DEPARTMENT_CODE"].ToString().Trim();
            cmy.SECTION_CODE = dr["SECTION_CODE"].ToString().Trim();

            cmy.CompanyCode = dr["COMPANY_CODE"].ToString().Trim();
            cmy.CompanyName = dr["COMPANYNAME"].ToString().Trim();

            if ((batchNo != null) && (batchNo.Trim() != string.Empty))
                cmy.RATE = Convert.ToDouble(dr["HR_RATE"]);

            return cmy;
        }
        #endregion

        /// <summary>
        /// Refreshes everything that depends on the selected batch: the grid (cleared for a blank
        /// choice) and the copy and rename source textboxes. It always enables the entry panel and
        /// the other-option list.
        /// </summary>
        private void LoadByBatch() {
            if (this.ddlBatchNo.SelectedValue == "") {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCacel.Enabled = false;
                btnShowTotalAmount.Enabled = false;
            }
            pnl.Enabled = true;
            DataSet ds = new DataSet();
            if (this.ddlBatchNo.SelectedValue != "") {
                // The paging arguments passed here are not read by LoadAndDataBind.
                LoadAndDataBind(1, 5, this.ddlBatchNo.SelectedValue);
            } else {
                gvDataEntry.DataSource = null;
                gvDataEntry.DataBind();
            }

            // Copy and rename take their source batch from these read-only boxes, so they must
            // follow every batch change.
            txtCopyOldBatchNo.Text = this.ddlBatchNo.SelectedValue;
            txtCopyOldBatchDesc.Text = this.ddlBatchNo.SelectedItem.Text;

            txtRenameBatchNo.Text = this.ddlBatchNo.SelectedValue;
            txtRenameBatchDesc.Text = this.ddlBatchNo.SelectedItem.Text;
            ddlOtherOption.Enabled = true;

        }

        #region <Other>
        /// <summary>
        /// Empties the entry panel for the current mapping mode and clears hfID, so the next save
        /// is an insert (ID 0 in btnSave_Click). It also disables Save.
        /// </summary>
        private void ClearData() {
            if (batchSetupMapping == "dep") {
                ddlEmpNoByDepartment.SelectedValue = "";
                txtSection.Text = "";
            } else {
                txtEmpCode.Text = string.Empty;
                ddlDepartment.SelectedValue = string.Empty;
                ddlSection.SelectedValue = string.Empty;
            }

            txtVoucher.Text = string.Empty;
            txtPdate.Text = string.Empty;
            txtRATE.Text = string.Empty;
            txtHourDay.Text = string.Empty;
            txtAmount.Text = string.Empty;
            txtTotalAmount.Text = string.Empty;

            ddlAllowCode1.SelectedValue = string.Empty;
            ddlAllowCode2.SelectedValue = string.Empty;
            ddlAllowCode3.SelectedValue = string.Empty;
            ddlAllowCode4.SelectedValue = string.Empty;
            ddlAllowCode5.SelectedValue = string.Empty;

            txtAllowAmount1.Text = string.Empty;
            txtAllowAmount2.Text = string.Empty;
            txtAllowAmount3.Text = string.Empty;
            txtAllowAmount4.Text = string.Empty;
            txtAllowAmount5.Text = string.Empty;

            hfID.Value = string.Empty;

            btnSave.Enabled = false;

            txtCompanyCode.Text = string.Empty;
        }

        /// <summary>
        /// Copies all rows of the current batch, from the period and cycle chosen in the copy
        /// selectors, into the target batch under the login period and cycle. Errors are shown in a
        /// prompt, and the grid is not reloaded afterward.
        /// </summary>
        protected void btnCopyBatchNo_Click(object sender, EventArgs e) {
            try {
                CasualAllowanceBALClient client = new CasualAllowanceBALClient();
                BO.Casual fromCasual = new BO.Casual();
                fromCasual.PERIOD = ddlCopyPeriod.SelectedValue;
                fromCasual.CYCLE = ddlCopyCycle.SelectedValue;
                fromCasual.BATCHNO = txtCopyOldBatchNo.Text;

                BO.Casual toCasual = new BO.Casual();
                toCasual.BATCHNO = ddlCopyNewBatchNo.SelectedValue;
                toCasual.PERIOD = LoginSession.Period;
                toCasual.CYCLE = LoginSession.Cycle;
                // The destination is passed first and the source second. The rename call below
                // uses the opposite order.
                client.CopyCasualDataByBatchNoAndPeriodAndCycle(toCasual, fromCasual, accesstoken);
                lblMessaeg.Text = "Copy Successful.";
            } catch (Exception ex) {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, ex.Message);
            }

        }
        /// <summary>
        /// Moves the current batch's rows from the chosen rename period and cycle to the target
        /// batch under the login period and cycle, then reloads the grid for the still-selected
        /// batch.
        /// </summary>
        protected void btnRenameBatch_Click(object sender, EventArgs e) {
            try {
                CasualAllowanceBALClient client = new CasualAllowanceBALClient();
                BO.Casual fromCasual = new BO.Casual();
                fromCasual.PERIOD = ddlRenamePeriod.SelectedValue;
                fromCasual.CYCLE = ddlRenameCycle.SelectedValue;
                fromCasual.BATCHNO = txtRenameBatchNo.Text;

                BO.Casual toCasual = new BO.Casual();
                toCasual.BATCHNO = ddlRenameNewBatchNo.SelectedValue;
                toCasual.PERIOD = LoginSession.Period;
                toCasual.CYCLE = LoginSession.Cycle;
                client.RenameCasualDataByPeriodAndCycle(fromCasual, toCasual, accesstoken);
                lblMessaeg.Text = "Rename Successful.";
                LoadAndDataBind(1, 5, this.ddlBatchNo.SelectedValue);
            } catch (Exception ex) {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }
        /// <summary>
        /// Always exports as Excel. ExportReport also has a PDF branch that this page never
        /// requests.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e) {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Builds the export data set for the login period and cycle. Its single table is named
        /// "dt", which is the name the template sees. Option EP gathers every non-blank batch in
        /// ddlBatchNo, and any other option uses the selected batch.
        /// </summary>
        protected DataSet LoadData() {
            CasualAllowanceBALClient client = new CasualAllowanceBALClient();

            System.Collections.ArrayList rArray = new System.Collections.ArrayList();

            BO.Casual casual = new BO.Casual();

            List<BO.Casual> list = new List<BO.Casual>();

            DataSet ds = new DataSet();

            try {
                BO.AccessToken accessToken = GetAccessToken();

                casual.PERIOD_OBJ.Year = LoginSession.Year;
                casual.PERIOD = LoginSession.Period;
                casual.CYCLE = LoginSession.Cycle;

                // For batches "A" and "B" the loop builds "A','B','", and the trim of three
                // characters leaves "A','B". A single batch "A" gives "A". With no batches the
                // string stays shorter than four characters, and BATCHNO is left unset.
                if (hfOtherOption.Value == "EP") {
                    string strBatchNo="";
                    foreach (ListItem item in ddlBatchNo.Items)
                    {
                        if (!string.IsNullOrWhiteSpace(item.Value))
                        {
                            strBatchNo = strBatchNo + item.Value + "','";
                        }

                    }

                    if (strBatchNo.Length > 3)
                        casual.BATCHNO = strBatchNo.Substring(0,strBatchNo.Length - 3);
                } else
                    casual.BATCHNO = this.ddlBatchNo.SelectedValue;

                // The other-option value goes along as ReportType, so the service receives the
                // chosen export option as well as the batch list.
                casual.ReportType = hfOtherOption.Value;
                list = client.LoadAllDataByBatchNo(casual, accessToken);

                DataTable resultTable = list.ToTable();

                resultTable.TableName = "dt";
                ds.Tables.Add(resultTable);
            } catch (Exception ex) {
                // Rethrown to CreateReport, whose catch turns it into an error prompt and a null
                // result.
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Opens the Excel template from the upload folder and fills it with LoadData's table plus
        /// Date and UserID values. It returns the filled workbook, or null after showing a prompt
        /// on any failure, so callers must check for null.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport() {
            try {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                string templatePath = "../Upload/Template/CasualDataExport.xls";
                if (!string.IsNullOrEmpty(templatePath)) {
                    xls.Open(MapPath(templatePath));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport()) {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        if (ds != null) {

                            fr.AddTable(ds);
                            fr.SetValue("Date", DateTime.Now.ToShortDateString() + ": " + DateTime.Now.ToShortTimeString());
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                        } else {
                            return null;
                        }

                        fr.Run(xls);
                        return xls;
                    }
                } else {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

            } catch (Exception ex) {
                // Detection goes by the exception message text. A match forces a garbage
                // collection and shows a size message instead of the raw error.
                if (ex.Message.IndexOf("OutOfMemoryException") > -1) {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                } else {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Output formats for ExportReport, numbered 1 for Excel and 2 for PDF.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };

        /// <summary>
        /// Writes the report into memory and sends it as an attachment, then ends the response.
        /// When CreateReport returns null nothing is written, and the page renders normally with
        /// its prompt.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat) {
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null) {
                using (MemoryStream memoryStream = new MemoryStream()) {
                    switch (reportFormat) {
                        case ReportFormat.Excel:
                            // Row heights are autofitted across the workbook with an adjustment of
                            // 1 before saving. The PDF branch uses 0.9.
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                            xls.Save(memoryStream);

                            // The stream must be rewound after Save so that Content-Length and
                            // ToArray cover the whole file.
                            memoryStream.Position = 0;
                            Response.Clear();

                            Response.AddHeader("Content-Disposition", "attachment; filename=CasualData.xls");
                            Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";

                            Response.BinaryWrite(memoryStream.ToArray());
                            // Returns the hidden TokenValue in the fileDownloadToken cookie with
                            // the Excel download. Only this branch sets it.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                            Response.Flush();

                            break;
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport()) {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;

                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);

                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, Single.Parse(".9"));
                                // PrintToFit with zero vertical pages fits the sheet to the page
                                // width and lets it run over as many pages as it needs.
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(memoryStream); 
                                pdf.ExportSheet();
                                pdf.EndExport();

                                memoryStream.Position = 0;
                                Response.Clear();

                                Response.AddHeader("Content-Disposition", "attachment; filename=CasualData.pdf");
                                Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";

                                Response.BinaryWrite(memoryStream.ToArray());
                                Response.Flush();
                            }
                            break;

                        default:
                            break;
                    }
                }

                // Stops the page lifecycle so no page markup gets appended to the file bytes
                // already written.
                Response.End();
            }
        }
        #endregion

        /// <summary>
        /// Reacts to a batch choice. In "dep" mode it first reloads or clears the employee list for
        /// that batch. It then reloads the grid and enables New only when a batch is selected,
        /// disabling btnMap at the same time.
        /// </summary>
        protected void ddlBatchNo_SelectedIndexChanged(object sender, EventArgs e) {

            if (batchSetupMapping == "dep") {
                ddlEmpNoByDepartment.Items.Clear();
                if (this.ddlBatchNo.SelectedValue == "") {
                    ClearData();
                } else
                    BindEmployeeByDepartment();
            }

            LoadByBatch();
            // Forced off after LoadByBatch, because a fresh batch has no row picked yet.
            btnSave.Enabled = false;

            if (this.ddlBatchNo.SelectedValue != string.Empty) {
                btnMap.Disabled = true;
                btnNew.Enabled = true;
            } else {
                btnMap.Disabled = false;
                btnNew.Enabled = false;
            }

            // Search is switched off whenever New is off, which covers the blank-batch case.
            if (!btnNew.Enabled) {
                ddlSearch.Enabled = false;
                txtSearch.Text = string.Empty;
                txtSearch.Enabled = false;
                btnSearch.Enabled = false;
            }

        }

        /// <summary>
        /// Makes the first three cells of each data row call the client function doEdit with the
        /// row's ID and grid index. The script then fills hfID and hfIndex, which btnSave_Click
        /// reads.
        /// </summary>
        protected void gvDataEntry_RowDataBound(object sender, GridViewRowEventArgs e) {
            if (e.Row.RowType == DataControlRowType.DataRow) {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                Object id = drv["ID"];

                // The trailing "return false" stops the click from doing anything else after
                // doEdit runs.
                e.Row.Cells[1].Attributes.Add("onclick", string.Format("javascript:doEdit({0},{1}); return false;", id, e.Row.RowIndex));
                e.Row.Cells[2].Attributes.Add("onclick", string.Format("javascript:doEdit({0},{1}); return false;", id, e.Row.RowIndex));
                e.Row.Cells[3].Attributes.Add("onclick", string.Format("javascript:doEdit({0},{1}); return false;", id, e.Row.RowIndex));

            }

        }

        /// <summary>
        /// Enters add mode: it clears the panel, sets CommandArgument to "addnew", and labels Save
        /// as "ADD". Search, New and Delete are disabled until the add ends through Save, Cancel or
        /// a batch change.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e) {
            ClearData();
            pnl.Enabled = true;
            btnNew.Enabled = false;
            btnNew.CommandArgument = "addnew";
            btnDelete.Enabled = false;
            btnSave.Enabled = true;
            btnCacel.Enabled = true;

            btnSave.Text = "ADD";
            hfID.Value = "";
            ddlSearch.Enabled = false;
            txtSearch.Text = string.Empty;
            txtSearch.Enabled = false;
            btnSearch.Enabled = false;

            ddlEmpNoByDepartment.Enabled = true;

            // In "dep" mode the rate is made read-only because it comes from the employee's
            // department-rate lookup.
            if (batchSetupMapping == "dep")
                txtRATE.Attributes.Add("readonly", "readonly");
        }
        /// <summary>
        /// Inserts the panel as a new entry when hfID is empty, or updates the entry whose ID is in
        /// hfID. The total is recomputed on the server, optionally rounded up to 5 cents, and
        /// saved, and then the grid is reloaded for the batch.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e) {
            List<BO.Casual> list = new List<BO.Casual>();

            CasualAllowanceBALClient client = new CasualAllowanceBALClient();

            BO.Casual casual = new BO.Casual();
            casual.BATCHNO = ddlBatchNo.SelectedValue;
            casual.PERIOD = ddlPeriod.SelectedValue;
            casual.CYCLE = ddlCycle.SelectedValue;

            int rowIndex = 0;
            // An empty hfID means insert (ID 0). Otherwise hfIndex holds the grid row to highlight
            // after the update, and add mode is left.
            if ((hfID.Value == "")) {
                casual.ID = 0;
            } else {
                casual.ID = Convert.ToInt32(hfID.Value);
                rowIndex = Convert.ToInt32(hfIndex.Value);
                btnNew.CommandArgument = "";
            }

            // The employee, department and section come from different controls in each mapping
            // mode. ClearData and btnNew_Click follow the same split.
            if (batchSetupMapping == "dep") {
                casual.EMPCODE = ddlEmpNoByDepartment.SelectedValue;
                casual.DEPARTMENT_CODE = txtDepartment.Text;
                casual.SECTION_CODE = txtSection.Text;
            } else {
                casual.EMPCODE = txtEmpCode.Text;
                casual.DEPARTMENT_CODE = ddlDepartment.SelectedValue;
                casual.SECTION_CODE = ddlSection.SelectedValue;
            }

            double amount = txtAmount.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtAmount.Text);
            double amount1 = txtAllowAmount1.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtAllowAmount1.Text);
            double amount2 = txtAllowAmount2.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtAllowAmount2.Text);
            double amount3 = txtAllowAmount3.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtAllowAmount3.Text);
            double amount4 = txtAllowAmount4.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtAllowAmount4.Text);
            double amount5 = txtAllowAmount5.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtAllowAmount5.Text);
            txtTotalAmount.Text = (amount + amount1 + amount2 + amount3 + amount4 + amount5).ToString();


            casual.VOUCHER = txtVoucher.Text;
            casual.PDATE = (txtPdate.Text.Trim() == string.Empty) ? new DateTime() : Convert.ToDateTime(txtPdate.Text);
            casual.HOUR = txtHourDay.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtHourDay.Text);

            casual.RATE = txtRATE.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtRATE.Text);
            casual.AMOUNT = txtAmount.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtAmount.Text);
            casual.ALLOW_CODE1 = ddlAllowCode1.SelectedValue;
            casual.ALLOW_CODE2 = ddlAllowCode2.SelectedValue;
            casual.ALLOW_CODE3 = ddlAllowCode3.SelectedValue;
            casual.ALLOW_CODE4 = ddlAllowCode4.SelectedValue;
            casual.ALLOW_CODE5 = ddlAllowCode5.SelectedValue;
            casual.AMOUNT1 = amount1;
            casual.AMOUNT2 = amount2;
            casual.AMOUNT3 = amount3;
            casual.AMOUNT4 = amount4;
            casual.AMOUNT5 = amount5;
            casual.TOTAL_AMOUNT = txtTotalAmount.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtTotalAmount.Text);
            casual.COMPANYCODE = txtCompanyCode.Text;

            // With 5-cent rounding on, a total of 12.34 is saved as 12.35 (see RTF_Highest5Cent).
            if(EPayrollSession.IsRound5Cent)
                casual.TOTAL_AMOUNT = RTF_Highest5Cent(casual.TOTAL_AMOUNT);
            
            client.SaveCasualDataCasual(casual, accesstoken);

            LoadByBatch();
            // Shows the total actually saved, which includes any rounding. In "dep" add mode the
            // block below clears it again.
            txtTotalAmount.Text = casual.TOTAL_AMOUNT.ToString();
            if (hfID.Value == "") {
                lblMessaeg.Text = "Save successful.";

                ddlSearch.Enabled = false;
                txtSearch.Text = string.Empty;
                txtSearch.Enabled = false;
                btnSearch.Enabled = false;
            } else {
                lblMessaeg.Text = "Update successful.";
                btnNew.Enabled = true;
                btnCacel.Enabled = true;
                btnSave.Text = "UPDATE";
                btnDelete.Enabled = true;
                btnSave.Enabled = false;
                // Prefixes the row's existing CSS class with hover_row so the updated row stands
                // out. The grid was just rebound, so rowIndex must still point at the same row.
                gvDataEntry.Rows[rowIndex].CssClass = "hover_row " + gvDataEntry.Rows[rowIndex].CssClass;
            }

            // In "dep" add mode the employee, department and rate stay filled while hours, date
            // and all amounts are cleared, so that employee's next entry can be keyed right away.
            if ((batchSetupMapping == "dep") && (btnNew.CommandArgument == "addnew")) {
                txtHourDay.Text = string.Empty;
                txtPdate.Text = string.Empty;
                ddlAllowCode1.SelectedValue = "";
                ddlAllowCode2.SelectedValue = "";
                ddlAllowCode3.SelectedValue = "";
                ddlAllowCode4.SelectedValue = "";
                ddlAllowCode5.SelectedValue = "";
                txtAllowAmount1.Text = string.Empty;
                txtAllowAmount2.Text = string.Empty;
                txtAllowAmount3.Text = string.Empty;
                txtAllowAmount4.Text = string.Empty;
                txtAllowAmount5.Text = string.Empty;
                txtTotalAmount.Text = "";
                txtAmount.Text = string.Empty;

            }

        }
        /// <summary>
        /// Deletes every row whose item checkbox is ticked, by grid data key ID, under the login
        /// period and cycle and the selected batch. It then reloads and clears the panel whether or
        /// not the delete failed.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e) {
            List<BO.Casual> casualList = new List<BO.Casual>();

            try {
                for (int i = 0; i <= gvDataEntry.Rows.Count - 1; i++) {
                    CheckBox chk = (CheckBox)gvDataEntry.Rows[i].FindControl("cbSelectAll_item");
                    if (chk.Checked) {
                        int htmIDValue = Convert.ToInt32(gvDataEntry.DataKeys[i].Values["ID"]);

                        BO.Casual casual = new BO.Casual();

                        casual.ID = Convert.ToInt32(htmIDValue);
                        casual.EMPCODE = txtEmpCode.Text;
                        casual.PERIOD = LoginSession.Period;
                        casual.CYCLE = LoginSession.Cycle;
                        casual.BATCHNO = ddlBatchNo.SelectedValue;
                        casualList.Add(casual);
                    }
                }
                CasualAllowanceBALClient client = new CasualAllowanceBALClient();
                // IDs are sent in chunks of at most 500. For 1,200 ticked rows the service is
                // called three times, with 500, 500 and 200 IDs.
                int buffer = 500;
                for (int i = 0; i < casualList.Count; i += buffer) {
                    List<BO.Casual> chckList = casualList.Skip(i).Take(Math.Min(buffer, casualList.Count - i)).ToList();
                    client.DeleteDataByIDList(chckList, accesstoken);
                }
                lblMessaeg.Text = "Record deleted.";
            } catch (Exception ex) {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
            }

            LoadByBatch();

            ClearData();


            btnNew.Enabled = true;
        }
        /// <summary>
        /// Leaves add mode and drops any row selection, then reloads the grid for the current
        /// batch. It re-enables New and search and locks the employee dropdown until New is used
        /// again.
        /// </summary>
        protected void btnCacel_Click(object sender, EventArgs e) {
            btnNew.CommandArgument = "";
            btnNew.Enabled = true;
            LoadAndDataBind(1, 5, this.ddlBatchNo.SelectedValue);
            ClearData();
            gvDataEntry.SelectedIndex = -1;
            ddlSearch.Enabled = true;
            txtSearch.Text = string.Empty;
            txtSearch.Enabled = true;
            btnSearch.Enabled = true;
            ddlEmpNoByDepartment.Enabled = false;
        }
        /// <summary>
        /// Rebinds all five allowance dropdowns on request, which resets every selected allowance
        /// code to the blank first item.
        /// </summary>
        protected void bntLoadallowance_Click(object sender, EventArgs e) {
            BindAllowance();
        }
       
        #region
        /// <summary>
        /// Turns the search choice and text into a SQL fragment for LoadAndDataBind. Single quotes
        /// in the text are doubled, so EMPNAME with "O'Neil" gives " AND EMP_NAME LIKE
        /// '%O''Neil%'". A blank search or an unmatched choice gives "".
        /// </summary>
        protected string SearchParam() {
            string str = string.Empty;
            if (ddlSearch.SelectedValue == @"EMPNO") { if (txtSearch.Text.Trim() != string.Empty) str = @" AND EMPCODE LIKE " + String.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''")); }
            if (ddlSearch.SelectedValue == @"EMPNAME") { if (txtSearch.Text.Trim() != string.Empty) str = @" AND EMP_NAME LIKE " + String.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''")); }
            if (ddlSearch.SelectedValue == @"DEP") { if (txtSearch.Text.Trim() != string.Empty) str = @" AND DEPARTMENT_CODE LIKE " + String.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''")); }
            if (ddlSearch.SelectedValue == @"SEC") { if (txtSearch.Text.Trim() != string.Empty) str = @" AND SECTION_CODE LIKE " + String.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''")); }
            if (ddlSearch.SelectedValue == @"PDATE") { if (txtSearch.Text.Trim() != string.Empty) str = @" AND PDATE LIKE " + String.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''")); }
            if (ddlSearch.SelectedValue == @"VOUCHER") { if (txtSearch.Text.Trim() != string.Empty) str = @" AND VOUCHER LIKE " + String.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''")); }
            return str;
        }

        /// <summary>
        /// Loads the employees for the selected batch under the query built from the login period
        /// and the session and user filters. Each is shown as "name [code]", sorted by the second
        /// column. The department textbox is taken from the first row.
        /// </summary>
        private void BindEmployeeByDepartment() {
            BO.AccessToken accesstoken = GetAccessToken();
            string sQuery = GetAllQuery(LoginSession.Period,EPayrollSession.XQuery, EMSGlobal.UserQuery());

            CasualAllowanceBALClient client = new CasualAllowanceBALClient();
            ddlEmpNoByDepartment.Items.Clear();
            txtDepartment.Text = "";

            try {
                DataSet ds = client.GetEmployeeByDepartment(sQuery, this.ddlBatchNo.SelectedValue, accesstoken);
                if ((ds != null) && (ds.Tables.Count > 0)) {
                    DataTable dt = ds.Tables[0];

                    DataColumn newColumn = dt.Columns.Add("EMP_NAME_CODE");
                    // The name is expected in the second column and the code in the first. The
                    // display column is built from their positions, not their names.
                    newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                    ddlEmpNoByDepartment.DataSource = dt;
                    ddlEmpNoByDepartment.DataBind();

                    // The "- Select -" item and the department are set only when employees came
                    // back. The list stays disabled until btnNew_Click enables it.
                    if ((dt != null) && (dt.Rows.Count > 0)) {
                        ddlEmpNoByDepartment.Items.Insert(0, new ListItem("- Select -", ""));
                        txtDepartment.Text = dt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                    }

                    ddlEmpNoByDepartment.Enabled = false;

                }
            } catch (Exception ex) {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }


        }

        /// <summary>
        /// Drops the current row selection and reloads the grid with the filter built by
        /// SearchParam, keeping focus on the search box.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e) {
            gvDataEntry.SelectedIndex = -1;
            LoadAndDataBind(1, 5, this.ddlBatchNo.SelectedValue);
            txtSearch.Focus();
        }
        #endregion
        
        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static double RTF_Highest5Cent(double aValue) {

            // Goes through decimal so the digit tests below work on exact decimal digits. A double
            // such as 12.34 is not exactly representable.
            decimal dValue = decimal.Parse(aValue.ToString());

            //Get to 2 dp
            decimal dNum = (dValue - Math.Truncate(dValue)) * 10;
            //Get decimal numbers
            decimal dDecimal = dNum - Math.Truncate(dNum);

            // For 12.34, dNum is 3.4 and dDecimal is 0.4, so dNum becomes 3.5. An exact .5, as in
            // 12.35, matches neither branch and stays.
            if (dDecimal > 0 && dDecimal < .5m) {
                dNum = Math.Truncate(dNum) + .5m; //Round to 5 cent
            } else if (dDecimal > .5m) {
                dNum = Math.Truncate(dNum) + 1; //Round to next integer, to set next 10 cent
            }

            // Turns tenths back into a fraction: 3.5 becomes 0.35, which is added to the whole
            // part 12 to give 12.35.
            dNum *= .10m;

            return double.Parse((Math.Truncate(dValue) + dNum).ToString());
        }

        /// <summary>
        /// Returns the latest salary for the selected department employee, department and batch.
        /// Unlike GetSalaryByEmpNoAndDate it sets no effective date.
        /// </summary>
        private double GetSalaryByDep() {
            EmployeeBALClient empClient = new EmployeeBALClient();
            BO.Employee emp = new BO.Employee();
            BO.AccessToken accessToken = GetAccessToken();
            emp.No = ddlEmpNoByDepartment.SelectedValue;
            emp.Department.Value = txtDepartment.Text;
            emp.BatchNo = ddlBatchNo.SelectedValue;
            double r = empClient.GetLatestSalaryByEmpNo(emp, accessToken);
            return r;
        }
        /// <summary>
        /// Copies the header checkbox's state to every row's cbSelectAll_item checkbox. These are
        /// the boxes that btnDelete_Click reads.
        /// </summary>
        protected void cbSelectAll_CheckedChanged(object sender, EventArgs e) {
            CheckBox cb = (CheckBox)sender;

            foreach (GridViewRow gridViewRow in gvDataEntry.Rows) {
                CheckBox chk = (CheckBox)gridViewRow.FindControl("cbSelectAll_item");
                chk.Checked = cb.Checked;
            }
        }
    }
}
