/*
 * Drives a paged, editable grid of casual pay records for one batch, period and cycle, with
 * back-end service clients doing every read and write. On first load it fills the period, code and
 * allowance lists. LoadAndDataBind then fetches one page, keeps that page's records in session as
 * the old set, rebinds the grid and emits jQuery UI autocomplete scripts for the row code fields.
 * The save, delete, copy, rename and paging handlers each end by calling LoadAndDataBind again,
 * and ViewState carries the row count, page count and current page across postbacks. Static web
 * methods answer client calls, and an export path fills a FlexCel template and streams it as a
 * download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;

using Lorrerex.eSolution.ePayroll.CasualAllowanceService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Web.Services;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualDataEntry : EPayrollBasePage
    {

        /// <summary>
        /// Built from session values by GetAccessToken at the start of every request in Page_Load
        /// and passed to each service call made by the instance methods. The static web methods
        /// build their own token because they cannot reach this field.
        /// </summary>
        private AccessToken accesstoken;
        protected UpdatePanel updatepanel;
        /// <summary>
        /// Its posted value is echoed back as the fileDownloadToken cookie in the Excel download
        /// response.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        /// <summary>
        /// Holds the list of records that LoadAndDataBind loaded for the current page.
        /// btnSave_Click passes it to SaveCasualData as the previous state alongside the edited
        /// rows, then clears it.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["casual_old_object"]; }
            set { Session["casual_old_object"] = value; }
        }


        //----------------Page Load---------------------------------------------//

        protected void Page_Load(object sender, EventArgs e)
        {
            // Refreshed on every request, postbacks included, because instance fields do not
            // survive between requests.
            accesstoken = GetAccessToken();

            HtmlAnchor menu_casual = (HtmlAnchor)Master.FindControl("menu_casualentry");
            // The master page must contain an anchor with this ID; if it does not, the cast yields
            // null and the attribute call throws.
            menu_casual.Attributes.Add("class", "nav-link active");

            // First-load sequence, and its order matters. PeriodDataBind fills ddlPeriod, which
            // LoadAndDataBind reads. BindAllowance puts the allowance table in session and
            // BindData fills ddlDepartment and ddlSection, and BindDataAutoComplete (called from
            // LoadAndDataBind) turns both into autocomplete lists. The session keys are cleared
            // first so tables from a previous visit do not carry into this one.
            if (!IsPostBack)
            {
                Session["session_allow"] = null;
                Session["session_data"] = null;
                Session["session_c_data"] = null;
                PeriodDataBind();

                LoadPeriodAndCycle();

                BindAllowance();

                BindData();
                LoadAndDataBind();
            }

            // Runs on every request, after any first-load binding but before event handlers. While
            // the blank batch item is selected, this keeps New, Total Amount and the fixed-column
            // list disabled. A handler that rebinds later in the same request may enable them
            // again through LoadAndDataBind.
            if (ddlBatchNo.SelectedValue == "")
            {
                btnNew.Enabled = false;
                btnShowTotalAmount.Enabled = false;
                ddlFixedColumn.Enabled = false;
            }

            JqueryConfirmDialog(85);
            // The HTML readonly attribute stops typing in the browser. Unlike the TextBox ReadOnly
            // property, it still lets the posted value reach Text, which the copy and rename
            // handlers read as the source batch.
            txtCopyOldBatchNo.Attributes.Add("readonly", "readonly"); txtCopyOldBatchDesc.Attributes.Add("readonly", "readonly");
            txtRenameBatchNo.Attributes.Add("readonly", "readonly"); txtRenameBatchDesc.Attributes.Add("readonly", "readonly");

            // When the copy period list has more than one item, each request re-selects the login
            // period and cycle in the copy and rename lists. This happens only where those values
            // exist in the list, because setting SelectedValue to a missing value throws.
            if (ddlCopyPeriod.Items.Count > 1)
            {
                if (ddlCopyPeriod.Items.FindByValue(LoginSession.Period) != null)
                {
                    ddlCopyPeriod.SelectedValue = LoginSession.Period;
                }

                if (ddlCopyCycle.Items.FindByValue(LoginSession.Cycle) != null)
                {
                    ddlCopyCycle.SelectedValue = LoginSession.Cycle;
                }

                if (ddlRenamePeriod.Items.FindByValue(LoginSession.Period) != null)
                {
                    ddlRenamePeriod.SelectedValue = LoginSession.Period;
                }

                if (ddlRenameCycle.Items.FindByValue(LoginSession.Cycle) != null)
                {
                    ddlRenameCycle.SelectedValue = LoginSession.Cycle;
                }
            }

            // Reset on every request so the option list always renders blank. LoadData reads the
            // separate hfOtherOption hidden field, not this list.
            ddlOtherOption.SelectedValue = "";

            LoadValidationDialogWithVerticalScroll(500, false);

            JQueryDialog("divSummary", btnShowTotalAmount.ID, "Total Amount", 600, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade);
            // Cleared before any click handler runs. btnCreateNewRow_Click sets it to "AddNew"
            // later in the same request, so the add-mode flag that UserAccess checks lasts for
            // that one request only.
            btnNew.CommandArgument = "";

            // Runs last, so the rights-based visibility applies on top of whatever the earlier
            // steps enabled. It changes Visible, not Enabled.
            UserAccess();
        }

        /// <summary>
        /// Fills five lists from one Code query object, changing only its category code between
        /// calls; the three batch lists share one query. Each call goes through
        /// DropdownListDataBind, which adds a blank first item.
        /// </summary>
        private void BindData()
        {
            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = "BAT";

            DropdownListDataBind(code, ddlBatchNo);
            DropdownListDataBind(code, ddlCopyNewBatchNo);
            DropdownListDataBind(code, ddlRenameNewBatchNo);

            code.Category.Code = "DEP";
            DropdownListDataBind(code, this.ddlDepartment);

            code.Category.Code = "SEC";
            DropdownListDataBind(code, ddlSection);
        }

        /// <summary>
        /// Loads the active allowance codes of the login year and keeps them in session for
        /// BindDataAutoComplete. DESC_CODE is an expression column that joins the second column and
        /// the first: description D with code C gives "D [C]". When the service returns no rows,
        /// nothing is stored and the session key stays null from Page_Load, so no allowance array
        /// is built.
        /// </summary>
        protected void BindAllowance()
        {
            Allowance obj = new Allowance();
            obj.Period.Year = LoginSession.Year;
            DataTable dtResult = new DataTable();
            AllowanceBALClient service = new AllowanceBALClient();
            obj.Is_Active = "T";
            dtResult = service.LoadUniqueAllowanceCodeByYear(obj, accesstoken).Tables[0];

            if (dtResult.Rows.Count > 0)
            {
                DataColumn dc = dtResult.Columns.Add("DESC_CODE");
                dc.Expression = dtResult.Columns[1] + "+' ['+" + dtResult.Columns[0] + "+']'";

                // Only the default view is sorted. GetListOfDescFromDataTable walks Rows, so the
                // autocomplete array keeps the row order the service returned.
                dtResult.DefaultView.Sort = dtResult.Columns[1] + " ASC";
                Session["session_allow"] = dtResult;
            }
        }

        /// <summary>
        /// Binds one list from the code service, with DESC_CODE built the same way as in
        /// BindAllowance. Binding a DataTable goes through its DefaultView, so the description sort
        /// applies to the list. The blank item at index 0 is inserted even when the query returns
        /// no rows, so the list always has at least that item and "" means nothing is chosen.
        /// </summary>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            CodeBALClient service = new CodeBALClient();
            DataTable dtGet = service.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dtGet.Rows.Count > 0)
            {
                DataColumn dc = dtGet.Columns.Add("DESC_CODE");
                dc.Expression = dtGet.Columns[1] + "+' ['+" + dtGet.Columns[0] + "+']'";

                dtGet.DefaultView.Sort = dtGet.Columns[1] + " ASC";
                ddl.DataSource = dtGet;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
        }

        /// <summary>
        /// Central reload, used on first load and by nearly every handler. It counts the batch's
        /// records and works out the page window from the startcount field, which is 1 unless a
        /// paging handler set it during this request. It then fetches only that window, keeps it in
        /// session as the old list, binds the grid and regenerates the autocomplete script. The
        /// year is the first four characters of ddlPeriod's value, so an empty selection makes
        /// Substring throw.
        /// </summary>
        private void LoadAndDataBind()
        {
            CasualAllowanceBALClient service = new CasualAllowanceBALClient();
            Casual obj = new Casual();
            obj.BATCHNO = ddlBatchNo.SelectedValue;
            obj.PERIOD_OBJ.Year = ddlPeriod.SelectedValue.Substring(0, 4);
            obj.PERIOD = ddlPeriod.SelectedValue;
            obj.CYCLE = ddlCycle.SelectedValue;
            obj.Query.XQuery = EPayrollSession.XQuery;
            obj.Query.UQuery = EMSGlobal.UserQuery();

            RowRange range = new RowRange();
            pagesize = SetRowMaxPerPage();
            rowcount = GetRowCount(obj);
            // Order matters here: GetRowCount stores the total in ViewState, and GetPage reads it
            // back to count pages.
            range = GetPage(rowcount, pagesize, startcount);

            ddlPeriod.SelectedValue = ddlPeriod.SelectedValue;
            ddlCycle.SelectedValue = ddlCycle.SelectedValue;

            List<Casual> list = new List<Casual>();
            DataTable dt = new DataTable();
            list = service.LoadAllDataByBatchNoAndRowRange(obj, range, accesstoken);
            // Stored before the emptiness check, so an empty page leaves an empty list here, and
            // btnSave_Click still passes that list as the old state.
            Session_old_object = list;
            dt = Lorrerex.eSolution.Class.Extensions.ToTable(list);

            if (dt.Rows.Count > 0)
            {
                gvDataEntry.DataSource = dt;
                gvDataEntry.DataBind();
                // Set only when rows exist; an empty result leaves any earlier table under this
                // key.
                Session["session_c_data"] = dt;
                // Must follow DataBind, because the script targets the ClientID of each row's
                // controls. When there are no rows, no autocomplete script is registered in this
                // request.
                BindDataAutoComplete();
            }
            else
            {
                gvDataEntry.DataSource = null;
                gvDataEntry.DataBind();
            }

            // With rows, every action is enabled. With none, only New, the totals button, the
            // column-fixing list and the batch list stay usable, and save, delete, cancel, paging
            // and other options are disabled.
            if (gvDataEntry.Rows.Count > 0)
            {
                btnNew.Enabled = true;
                btnShowTotalAmount.Enabled = true;
                ddlFixedColumn.Enabled = true;
                btnDelete.Enabled = true;
                btnSave.Enabled = true;
                btnCancel.Enabled = true;
                ddlPages.Enabled = true;
                ddlBatchNo.Enabled = true;
                ddlOtherOption.Enabled = true;
            }
            else
            {
                btnNew.Enabled = true;
                btnShowTotalAmount.Enabled = true;
                ddlFixedColumn.Enabled = true;

                if (ddlBatchNo.Items.Count > 0)
                {
                    ddlBatchNo.Enabled = true;
                }
                else
                {
                    ddlBatchNo.Enabled = false;
                }

                btnDelete.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                ddlPages.Enabled = false;
                ddlOtherOption.Enabled = false;
            }
        }

        /// <summary>
        /// Maps rights from the session token's access table, matched on fixed parent and node IDs,
        /// onto button visibility. ALLOW_ADD = T shows New; otherwise New and Cancel are hidden.
        /// ALLOW_EDIT = T with ALLOW_ADD = F shows Save and Cancel and hides New. When ALLOW_EDIT
        /// is not T, Save and Cancel are hidden unless btnNew carries "AddNew", which keeps them
        /// visible so new rows can be saved. With both rights T, Save and Cancel keep their current
        /// visibility. With no token or no matching row, nothing changes.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                DataTable dtAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvAccess = new DataView(dtAccess);
                dvAccess.RowFilter = "PARENT_ID = '10070000' AND NODE_ID='1070010'";

                if (dvAccess != null && dvAccess.Count > 0)
                {
                    if (dvAccess[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnNew.Visible = true;
                    }
                    else
                    {
                        btnNew.Visible = false;
                        btnCancel.Visible = false;
                    }

                    if (dvAccess[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDelete.Visible = true;
                    }
                    else
                    {
                        btnDelete.Visible = false;
                    }

                    if (dvAccess[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dvAccess[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = true;
                            btnNew.Visible = false;
                            btnCancel.Visible = true;
                        }
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCancel.Visible = false;

                        if (btnNew.CommandArgument == "AddNew")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
                        else
                        {
                            btnSave.Visible = false;
                            btnCancel.Visible = false;
                        }
                    }
                }
            }
        }

        #region drop down list of period and cycle
        /// <summary>
        /// Fills the copy and rename lists with the periods the service returns for the login year.
        /// The range is bounded by two Period values: the year followed by 01 and the year followed
        /// by 12. Both period lists get the full table. Both cycle lists get a distinct CYCLE table
        /// from DataView.ToTable(true, ...), so each cycle appears once however many periods share
        /// it. Blank items are added only when nothing was bound.
        /// </summary>
        private void LoadPeriodAndCycle()
        {
            CasualAllowanceBALClient service = new CasualAllowanceBALClient();

            List<Period> prdlist = new List<Period>();
            Period prdstart = new Period();
            prdstart.Value = LoginSession.Year + "01";  //Start Period Value
            prdlist.Add(prdstart);

            Period prdend = new Period();
            prdend.Value = LoginSession.Year + "12";    //End Period Value
            prdlist.Add(prdend);

            List<Casual> lstPeriod = new List<Casual>();
            lstPeriod = service.LoadPeriodAndCycleByYear(prdlist, accesstoken);

            DataTable dtPeriod = Lorrerex.eSolution.Class.Extensions.ToTable(lstPeriod);
            if (dtPeriod != null && dtPeriod.Rows.Count > 0)
            {
                //get distinct cycle list
                DataView dvCopyPeriod = new DataView(dtPeriod);
                DataTable dtCopyCycle = dvCopyPeriod.ToTable(true, new string[] { "CYCLE" });

                ddlCopyPeriod.DataSource = dtPeriod;
                ddlCopyPeriod.DataBind();

                ddlCopyCycle.DataSource = dtCopyCycle;
                ddlCopyCycle.DataBind();

                ddlRenamePeriod.DataSource = dtPeriod;
                ddlRenamePeriod.DataBind();

                ddlRenameCycle.DataSource = dtCopyCycle;
                ddlRenameCycle.DataBind();

            }

            if (this.ddlCopyPeriod.Items.Count == 0)
            {
                ddlCopyPeriod.Items.Insert(0, new ListItem("", ""));
                ddlCopyCycle.Items.Insert(0, new ListItem("", ""));

                ddlRenamePeriod.Items.Insert(0, new ListItem("", ""));
                ddlRenameCycle.Items.Insert(0, new ListItem("", ""));
            }
        }
        #endregion

        #region Tab 1 Entry

        /// <summary>
        /// Binds ddlPeriod to the login year's periods, then selects the login cycle and period.
        /// ddlCycle is not bound here, so its items must already exist for the assignment. Any
        /// exception, including one from selecting a value that is not in a list, is shown through
        /// MsgBox.ErrPrompt and does not stop the load.
        /// </summary>
        protected void PeriodDataBind()
        {
            try
            {
                DataSet dsCreation = new DataSet();
                PeriodBALClient periodService = new PeriodBALClient();
                Period period = new Period();

                period.Year = LoginSession.Year;
                dsCreation = periodService.BindDDLPeriod(period, accesstoken);
                ddlPeriod.DataSource = dsCreation.Tables[0];
                ddlPeriod.DataBind();
                ddlCycle.SelectedValue = LoginSession.Cycle;
                ddlPeriod.SelectedValue = LoginSession.Period;
            }
            catch (Exception err)
            {
                MsgBox.ErrPrompt(Page, err.Message);
            }
        }

        #region CreateEmptyRow

        /// <summary>
        /// Returns an empty table whose columns mirror the Casual fields, so blank rows can be
        /// bound for new entry. The ID column stays DBNull in each added row. Its data key then
        /// converts to an empty string, which btnSave_Click maps to ID 0, meaning a new record.
        /// </summary>
        private DataTable CreateEmptyRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("EMPCODE", typeof(string));
            dt.Columns.Add("EMPNAME", typeof(string));
            dt.Columns.Add("PDATE", typeof(DateTime));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("BATCHNO", typeof(string));
            dt.Columns.Add("VOUCHER", typeof(string));
            dt.Columns.Add("DEPARTMENT_CODE", typeof(string));
            dt.Columns.Add("DEPARTMENT_CODE_DESC", typeof(string));
            dt.Columns.Add("RATE", typeof(double));
            dt.Columns.Add("HOUR", typeof(double));
            dt.Columns.Add("AMOUNT", typeof(double));
            dt.Columns.Add("ALLOW_CODE1", typeof(string));
            dt.Columns.Add("ALLOW_CODE2", typeof(string));
            dt.Columns.Add("ALLOW_CODE3", typeof(string));
            dt.Columns.Add("ALLOW_CODE4", typeof(string));
            dt.Columns.Add("ALLOW_CODE5", typeof(string));
            dt.Columns.Add("ALLOW_CODE1_DESC", typeof(string));
            dt.Columns.Add("ALLOW_CODE2_DESC", typeof(string));
            dt.Columns.Add("ALLOW_CODE3_DESC", typeof(string));
            dt.Columns.Add("ALLOW_CODE4_DESC", typeof(string));
            dt.Columns.Add("ALLOW_CODE5_DESC", typeof(string));
            dt.Columns.Add("AMOUNT1", typeof(double));
            dt.Columns.Add("AMOUNT2", typeof(double));
            dt.Columns.Add("AMOUNT3", typeof(double));
            dt.Columns.Add("AMOUNT4", typeof(double));
            dt.Columns.Add("AMOUNT5", typeof(double));
            dt.Columns.Add("TOTAL_AMOUNT", typeof(double));
            dt.Columns.Add("SECTION_CODE", typeof(string));
            dt.Columns.Add("SECTION_CODE_DESC", typeof(string));
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("RANK", typeof(Int64));
            return dt;
        }
        #endregion

        /// <summary>
        /// Reloads the grid for the newly chosen batch and copies its code and display text into
        /// the read-only source fields of the copy and rename forms. When the blank item is chosen,
        /// LoadAndDataBind has just enabled New and the related controls, so this handler disables
        /// them again.
        /// </summary>
        protected void ddlBatchNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAndDataBind();
            txtCopyOldBatchNo.Text = ddlBatchNo.SelectedValue; txtCopyOldBatchDesc.Text = ddlBatchNo.SelectedItem.Text;
            txtRenameBatchNo.Text = ddlBatchNo.SelectedValue; txtRenameBatchDesc.Text = ddlBatchNo.SelectedItem.Text;

            ddlOtherOption.Enabled = true;

            if (ddlBatchNo.SelectedValue == "")
            {
                btnNew.Enabled = false;
                btnShowTotalAmount.Enabled = false;
                ddlFixedColumn.Enabled = false;
            }


        }

        #region Create New Row
        /// <summary>
        /// Switches the grid into add mode. It replaces the bound data with blank rows, fills in
        /// default values, rebuilds the autocomplete script for the new controls and reapplies
        /// rights. Existing records are not shown while adding, so Save sees only the blank rows,
        /// and Cancel reloads the stored page.
        /// </summary>
        protected void btnCreateNewRow_Click(object sender, EventArgs e)
        {
            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = false;
            btnCancel.Enabled = true;
            btnShowTotalAmount.Enabled = false;
            ddlFixedColumn.Enabled = false;

            DataTable dtCheckNewRow = new DataTable();
            DataTable dt = new DataTable();
            dt = CreateEmptyRow();

            int init_row_count = 0;
            HttpBrowserCapabilities browser = Request.Browser;
            if (browser.Browser == "IE")
            {
                init_row_count = 11;
            }
            else
            {
                // Uses the same rule as SetRowMaxPerPage (11 rows in IE), so the blank page has as
                // many rows as a loaded page.
                init_row_count = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            for (int i = 0; i < init_row_count; i++)
            {
                dt.Rows.Add();
            }

            gvDataEntry.DataSource = dt;
            gvDataEntry.DataBind();

            // Here rowcount is the batch total that GetRowCount kept in ViewState, so numbering
            // continues after the existing records. With 25 stored records the first blank row is
            // labelled 26 (i = 0, so 0 + 25 + 1). With no stored count, rowcount is 1 and the
            // first label is 2.
            if (this.ViewState["rowcount"] != null)
            {
                rowcount = (int)this.ViewState["rowcount"];
            }
            else
            {
                rowcount = 1;
            }

            for (int i = 0; i < gvDataEntry.Rows.Count; i++)
            {
                // Column 1 is hidden in every row and in the header while adding; the header
                // assignment repeats on each pass with the same effect.
                gvDataEntry.Rows[i].Cells[1].Visible = false;
                gvDataEntry.HeaderRow.Cells[1].Visible = false;
                Label lblNo = (Label)gvDataEntry.Rows[i].FindControl("no");
                lblNo.Text = (i + rowcount + 1).ToString(); //This will help to generate row number per page

                TextBox txtAmount1 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount1");
                TextBox txtAmount2 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount2");
                TextBox txtAmount3 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount3");
                TextBox txtAmount4 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount4");
                TextBox txtAmount5 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount5");
                TextBox txtTotalAmount = (TextBox)gvDataEntry.Rows[i].FindControl("txtTotalAmount");
                TextBox txtHourDay = (TextBox)gvDataEntry.Rows[i].FindControl("txtHourDay");
                TextBox txtRATE = (TextBox)gvDataEntry.Rows[i].FindControl("txtRATE");
                TextBox txtAmount = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount");
                TextBox txtDepartmentCode = (TextBox)gvDataEntry.Rows[i].FindControl("txtDepartmentCode");
                HiddenField hfDepartmentCode = (HiddenField)gvDataEntry.Rows[i].FindControl("hfDepartment");
                TextBox txtSection = (TextBox)gvDataEntry.Rows[i].FindControl("txtSection");
                HiddenField hfSection = (HiddenField)gvDataEntry.Rows[i].FindControl("hfSection");

                // Defaults are zero amounts, one hour or day, and NONE for department and section.
                // NONE goes into both the visible text and the hidden code, and Save reads the
                // hidden code.
                txtAmount1.Text = "0";
                txtAmount2.Text = "0";
                txtAmount3.Text = "0";
                txtAmount4.Text = "0";
                txtAmount5.Text = "0";
                txtTotalAmount.Text = "0";
                txtHourDay.Text = "1";
                txtRATE.Text = "0";
                txtAmount.Text = "0";
                txtDepartmentCode.Text = "NONE";
                txtSection.Text = "NONE";
                hfDepartmentCode.Value = "NONE";
                hfSection.Value = "NONE";

            }
            BindDataAutoComplete();
            // Set after Page_Load has cleared it, so UserAccess sees add mode and keeps Save and
            // Cancel visible for users without edit rights.
            btnNew.CommandArgument = "AddNew";
            UserAccess();
        }
        #endregion

        #region SAVE & UPDATE TEMPDATA/TIMEDATA
        /// <summary>
        /// Builds a Casual for every grid row that has an employee code and sends them all, with
        /// the previous page list from session, in one SaveCasualData call. Any parse failure, such
        /// as letters in an amount, throws before the service call, so nothing is saved and the
        /// error message is shown. If no row qualifies, nothing is sent, no success message appears
        /// and the grid is not reloaded.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            CasualAllowanceBALClient service = new CasualAllowanceBALClient();
            List<Casual> lstcasual = new List<Casual>();

            try
            {
                Casual cda = new Casual();
                List<Casual> cdalist = new List<Casual>();

                for (int i = 0; i < gvDataEntry.Rows.Count; i++)
                {
                    // check whether it is a new record (FIRST check if it's BLANK RECORD)
                    // if it's blank, don't save it. 

                    Casual casualObj = new Casual();
                    casualObj.BATCHNO = ddlBatchNo.SelectedValue;
                    casualObj.PERIOD = ddlPeriod.SelectedValue;
                    casualObj.CYCLE = ddlCycle.SelectedValue;

                    // Blank IDs come from rows made by CreateEmptyRow and become 0; rows that were
                    // loaded carry their stored ID.
                    if (((IDictionary)gvDataEntry.DataKeys[i].Values)["ID"].ToString().Trim() == "")
                    {
                        casualObj.ID = 0;
                    }
                    else
                    {
                        casualObj.ID = Convert.ToInt32(((IDictionary)gvDataEntry.DataKeys[i].Values)["ID"]);
                    }

                    TextBox txtEmpCode = (TextBox)gvDataEntry.Rows[i].FindControl("txtEmpCode");
                    casualObj.EMPCODE = txtEmpCode.Text;

                    // Rows without an employee code are skipped entirely, whatever else they
                    // contain; this includes unused blank rows from add mode.
                    if (txtEmpCode.Text.Trim() == string.Empty)
                    {
                        //// DO NOT SAVE EMPTY RECORD
                    }
                    else
                    {
                        HiddenField hfDepartmentCode = (HiddenField)gvDataEntry.Rows[i].FindControl("hfDepartment");
                        HiddenField hfSecCode = (HiddenField)gvDataEntry.Rows[i].FindControl("hfSection");
                        TextBox txtVoucher = (TextBox)gvDataEntry.Rows[i].FindControl("txtVoucher");
                        TextBox txtPdate = (TextBox)gvDataEntry.Rows[i].FindControl("txtPdate");
                        TextBox txtHourDay = (TextBox)gvDataEntry.Rows[i].FindControl("txtHourDay");
                        TextBox txtRate = (TextBox)gvDataEntry.Rows[i].FindControl("txtRATE");
                        TextBox txtAmount = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount");

                        TextBox txtAllow1 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow1");
                        TextBox txtAllow2 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow2");
                        TextBox txtAllow3 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow3");
                        TextBox txtAllow4 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow4");
                        TextBox txtAllow5 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow5");

                        HiddenField hidAllowance1 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance1");
                        HiddenField hidAllowance2 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance2");
                        HiddenField hidAllowance3 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance3");
                        HiddenField hidAllowance4 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance4");
                        HiddenField hidAllowance5 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance5");
                        
                        TextBox txtAmount1 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount1");
                        TextBox txtAmount2 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount2");
                        TextBox txtAmount3 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount3");
                        TextBox txtAmount4 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount4");
                        TextBox txtAmount5 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAmount5");
                        TextBox txtTotalAmount = (TextBox)gvDataEntry.Rows[i].FindControl("txtTotalAmount");

                        double _Amount = (txtAmount.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount.Text)) ;
                        double _Amount1 = (txtAmount1.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount1.Text));
                        double _Amount2 = (txtAmount2.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount2.Text));
                        double _Amount3 = (txtAmount3.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount3.Text));
                        double _Amount4 = (txtAmount4.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount4.Text));
                        double _Amount5 = (txtAmount5.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount5.Text));

                        // The total is recomputed on the server from the base amount and the five
                        // allowance amounts and written back to the text box. TOTAL_AMOUNT is then
                        // read from that text: 100 + 20 + 5 + 0 + 0 + 0 gives 125.
                        txtTotalAmount.Text = (_Amount + _Amount1 + _Amount2 + _Amount3 + _Amount4 + _Amount5).ToString();

                        casualObj.DEPARTMENT_CODE = hfDepartmentCode.Value;
                        casualObj.SECTION_CODE = hfSecCode.Value;
                        casualObj.VOUCHER = txtVoucher.Text;
                        // An empty date becomes DateTime.MinValue. Non-empty text is parsed by
                        // Convert.ToDateTime using the current culture.
                        casualObj.PDATE = (txtPdate.Text.Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(txtPdate.Text));
                        casualObj.HOUR = (txtHourDay.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtHourDay.Text));
                        casualObj.RATE = (txtRate.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtRate.Text));
                        casualObj.AMOUNT = (txtAmount.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount.Text));

                        // Allowance codes come from the hidden fields that the autocomplete select
                        // handler fills. Clearing the visible text also clears the hidden code
                        // here, so an allowance removed in the browser is saved with no code.
                        if (txtAllow1.Text.Trim() == string.Empty)
                        {
                            hidAllowance1.Value = "";
                        }
                        if (txtAllow2.Text.Trim() == string.Empty)
                        {
                            hidAllowance2.Value = "";
                        }
                        if (txtAllow3.Text.Trim() == string.Empty)
                        {
                            hidAllowance3.Value = "";
                        }
                        if (txtAllow4.Text.Trim() == string.Empty)
                        {
                            hidAllowance4.Value = "";
                        }
                        if (txtAllow5.Text.Trim() == string.Empty)
                        {
                            hidAllowance5.Value = "";
                        }

                        casualObj.ALLOW_CODE1 = hidAllowance1.Value;
                        casualObj.ALLOW_CODE2 = hidAllowance2.Value;
                        casualObj.ALLOW_CODE3 = hidAllowance3.Value;
                        casualObj.ALLOW_CODE4 = hidAllowance4.Value;
                        casualObj.ALLOW_CODE5 = hidAllowance5.Value;

                        casualObj.AMOUNT1 = txtAmount1.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount1.Text);
                        casualObj.AMOUNT2 = txtAmount2.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount2.Text);
                        casualObj.AMOUNT3 = txtAmount3.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount3.Text);
                        casualObj.AMOUNT4 = txtAmount4.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount4.Text);
                        casualObj.AMOUNT5 = txtAmount5.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtAmount5.Text);
                        casualObj.TOTAL_AMOUNT = (txtTotalAmount.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtTotalAmount.Text));
                        lstcasual.Add(casualObj);
                    }



                }

                if (lstcasual != null && lstcasual.Count > 0)
                {
                    // Session_old_object is cast back to the list stored by LoadAndDataBind. Both
                    // session entries are cleared before the reload, which stores fresh values.
                    service.SaveCasualData(lstcasual, (List<Casual>)(this.Session_old_object), accesstoken);
                    Session["session_c_data"] = null;
                    Session_old_object = null;
                    LoadAndDataBind();
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            // Ends add mode whether the save succeeded, failed or had nothing to send.
            btnNew.CommandArgument = "";
        }


        #endregion

        #region btnDelete_Click
        /// <summary>
        /// Collects the checked rows into delete keys and sends them in one call, even when none
        /// are checked. Each key holds the ID and trimmed employee code from the data keys, the
        /// selected batch, and the login period and cycle, not the dropdown ones. The grid reloads
        /// whether or not the call succeeded.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            List<Casual> _Del = new List<Casual>();

            try
            {
                for (int i = 0; i < gvDataEntry.Rows.Count; i++)
                {
                    CheckBox cb = (CheckBox)this.gvDataEntry.Rows[i].Cells[0].FindControl("cbSelectAll_item");
                    if (cb.Checked)
                    {
                        Casual _celement = new Casual();
                        _celement.ID = Convert.ToInt32(((IDictionary)gvDataEntry.DataKeys[i].Values)["ID"]);
                        _celement.EMPCODE = ((IDictionary)gvDataEntry.DataKeys[i].Values)["EMPCODE"].ToString().Trim();
                        _celement.PERIOD = LoginSession.Period;
                        _celement.CYCLE = LoginSession.Cycle;
                        _celement.BATCHNO = ddlBatchNo.SelectedValue;
                        _Del.Add(_celement);
                    }
                }

                CasualAllowanceBALClient service = new CasualAllowanceBALClient();
                service.DeleteDataByIDList(_Del, accesstoken);

                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            // Stored before the reload; GetPage, which runs inside that reload, resets this
            // ViewState entry to null.
            ViewState["old_pcount"] = ddlPages.SelectedValue;

            LoadAndDataBind();
        }
        #endregion

        #region cbSelectAll_CheckedChanged
        /// <summary>
        /// Server-side select-all: copies the header checkbox state to the checkbox in every grid
        /// row, which btnDelete_Click then reads.
        /// </summary>
        protected void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cbSelectAll = (CheckBox)sender;
            foreach (GridViewRow gv in this.gvDataEntry.Rows)
            {
                CheckBox cb = (CheckBox)gv.FindControl("cbSelectAll_item");
                cb.Checked = cbSelectAll.Checked;
            }
        }
        #endregion

        #region btnCancel_Click

        /// <summary>
        /// Discards unsaved edits and blank add-mode rows by reloading the stored page. Add mode
        /// also ends, because Page_Load cleared btnNew's flag earlier in this request.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            LoadAndDataBind();
        }

        #endregion

        /// <summary>
        /// Adds hover highlighting and a pointer cursor to data rows only; header, footer and pager
        /// rows are skipped.
        /// </summary>
        protected void gvDataEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
            }


        }


        #region Autocomplete

        /// <summary>
        /// Turns a dropdown's items into a JavaScript array declaration for jQuery UI autocomplete.
        /// Each item becomes { value, label }, and when concatCode is true the label gets the code
        /// in brackets; commas go only between items. Take a list with the blank item plus value A
        /// and text Alpha, with concatCode false: it gives var arrDep = [ { value : "" , label: ""
        /// } , { value : "A" , label: "Alpha" } ] ; An empty array name returns "" and so produces
        /// no declaration.
        /// </summary>
        private string GetListOfDescFromDDL(DropDownList ddl, string sArrayName, bool concatCode)
        {
            string str = "";

            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }

            str = " var " + sArrayName.Trim() + " = [ \n";

            for (int i = 0; i < ddl.Items.Count; i++)
            {
                if (concatCode)
                {
                    str = str + " { value : \"" + ddl.Items[i].Value.Trim() + "\" , label: \"" + ddl.Items[i].Text.Trim() + " [" + ddl.Items[i].Value.Trim() + "]\" } ";
                }
                else
                {
                    str = str + " { value : \"" + ddl.Items[i].Value.Trim() + "\" , label: \"" + ddl.Items[i].Text.Trim() + "\" } ";
                }

                if (i == (ddl.Items.Count - 1))
                {
                    //do nothing
                }
                else
                {
                    str += " , ";
                }
            }

            str += " ] ;   \n ";

            return str;

        }


        /// <summary>
        /// Produces the same output shape as GetListOfDescFromDDL but reads rows of the allowance
        /// table. The code comes from ALLOW_CODE and the label from DESC, so the table stored by
        /// BindAllowance must have both columns.
        /// </summary>
        private string GetListOfDescFromDataTable(DataTable dt, string sArrayName, bool concatCode)
        {
            string str = "";

            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }

            str = " var " + sArrayName.Trim() + " = [ \n";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (concatCode)
                {
                    str = str + " { value : \"" + dt.Rows[i]["ALLOW_CODE"].ToString().Trim() + "\" , label: \"" + dt.Rows[i]["DESC"].ToString().Trim() + " [" + dt.Rows[i]["ALLOW_CODE"].ToString().Trim() + "]\" } ";
                }
                else
                {
                    str = str + " { value : \"" + dt.Rows[i]["ALLOW_CODE"].ToString().Trim() + "\" , label: \"" + dt.Rows[i]["DESC"].ToString().Trim() + "\" } ";
                }

                if (i == (dt.Rows.Count - 1))
                {
                    //do nothing
                }
                else
                {
                    str += " , ";
                }
            }

            str += " ] ;   \n ";

            return str;

        }

        /// <summary>
        /// Emits three startup scripts: one for the allowance boxes, one for the department boxes
        /// and one for the section boxes in every grid row. Each script declares its option array
        /// and binds jQuery UI autocomplete to each box. Focus opens the full list (minLength 0).
        /// Choosing an item puts its code in the row's hidden field and its label in the box.
        /// Leaving a box clears it when its text matches no menu entry. The array text is cached in
        /// fields that live for one request only.
        /// </summary>
        private void BindDataAutoComplete()
        {
            DataTable dtGloAllowance = new DataTable(); //To get Global Allowance
            StringBuilder sbGloAllowance = new StringBuilder();
            string sJQueryFunc = "<script type='text/javascript'> " +
                                          " $(document).ready(function () {";
            string sJQueryFunc2 = "}); " +
                                         "</script>";

            // The allowance array is built only when BindAllowance stored a table; otherwise the
            // cached text stays empty and no array declaration is emitted.
            if (sAllowanceList == "")
            {
                if (Session["session_allow"] != null)
                {
                    dtGloAllowance = (DataTable)Session["session_allow"];
                    sAllowanceList = GetListOfDescFromDataTable(dtGloAllowance, sArrNameForAllow, true);
                }
            }

            sbGloAllowance.Append(sAllowanceList);
            for (int i = 0; i < gvDataEntry.Rows.Count; i++)
            {
                TextBox txtAllowance1 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow1");
                HiddenField hidAllowance1 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance1");
                if (txtAllowance1 != null)
                {
                    // The select handler writes the chosen code to hidAllowance1, which
                    // btnSave_Click reads; the text box shows only the label.
                    sbGloAllowance.Append("$('input#" + txtAllowance1.ClientID + "').autocomplete({ source: " + sArrNameForAllow + " , minLength: 0, delay: 100,scroll: true,  position: { my: \"left bottom\", at: \"left top\", collision: \"flip\" }, change: function (event, ui) {  var referenceValue = $(this).val();  var matches = false;  $('.ui-autocomplete li').each(function(){  if( $(this).text()==referenceValue ){  matches = true;  return false;  }  });  if(!matches){ $(this).val(''); }},  open: function (event, ui) {   $('body').css('overflow', 'hidden');   $('.ui-widget-overlay').css('width', '100%');  }, close: function (event, ui) {     $('body').css('overflow', 'auto');  }, select: function (event, ui) {   event.preventDefault ? event.preventDefault() : event.returnValue = false;    $('input#" + hidAllowance1.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).autocomplete(\"search\", \"\"); });  \n");
                }

                TextBox txtAllowance2 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow2");
                HiddenField hidAllowance2 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance2");
                if (txtAllowance2 != null)
                {
                    sbGloAllowance.Append("$('input#" + txtAllowance2.ClientID + "').autocomplete({ source: " + sArrNameForAllow + " , minLength: 0, delay: 100,scroll: true,  position: { my: \"left bottom\", at: \"left top\", collision: \"flip\" }, change: function (event, ui) {  var referenceValue = $(this).val();  var matches = false;  $('.ui-autocomplete li').each(function(){  if( $(this).text()==referenceValue ){  matches = true;  return false;  }  });  if(!matches){ $(this).val(''); }},  open: function (event, ui) {   $('body').css('overflow', 'hidden');   $('.ui-widget-overlay').css('width', '100%');  }, close: function (event, ui) {     $('body').css('overflow', 'auto');  }, select: function (event, ui) {   event.preventDefault ? event.preventDefault() : event.returnValue = false;    $('input#" + hidAllowance2.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).autocomplete(\"search\", \"\"); });  \n");
                }

                TextBox txtAllowance3 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow3");
                HiddenField hidAllowance3 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance3");
                if (txtAllowance3 != null)
                {
                    sbGloAllowance.Append("$('input#" + txtAllowance3.ClientID + "').autocomplete({ source: " + sArrNameForAllow + " , minLength: 0, delay: 100,scroll: true,  position: { my: \"left bottom\", at: \"left top\", collision: \"flip\" }, change: function (event, ui) {  var referenceValue = $(this).val();  var matches = false;  $('.ui-autocomplete li').each(function(){  if( $(this).text()==referenceValue ){  matches = true;  return false;  }  });  if(!matches){ $(this).val(''); }},  open: function (event, ui) {   $('body').css('overflow', 'hidden');   $('.ui-widget-overlay').css('width', '100%');  }, close: function (event, ui) {     $('body').css('overflow', 'auto');  }, select: function (event, ui) {   event.preventDefault ? event.preventDefault() : event.returnValue = false;    $('input#" + hidAllowance3.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).autocomplete(\"search\", \"\"); });  \n");
                }

                TextBox txtAllowance4 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow4");
                HiddenField hidAllowance4 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance4");
                if (txtAllowance4 != null)
                {
                    sbGloAllowance.Append("$('input#" + txtAllowance4.ClientID + "').autocomplete({ source: " + sArrNameForAllow + " , minLength: 0, delay: 100,scroll: true,  position: { my: \"left bottom\", at: \"left top\", collision: \"flip\" }, change: function (event, ui) {  var referenceValue = $(this).val();  var matches = false;  $('.ui-autocomplete li').each(function(){  if( $(this).text()==referenceValue ){  matches = true;  return false;  }  });  if(!matches){ $(this).val(''); }},  open: function (event, ui) {   $('body').css('overflow', 'hidden');   $('.ui-widget-overlay').css('width', '100%');  }, close: function (event, ui) {     $('body').css('overflow', 'auto');  }, select: function (event, ui) {   event.preventDefault ? event.preventDefault() : event.returnValue = false;    $('input#" + hidAllowance4.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).autocomplete(\"search\", \"\"); });  \n");
                }

                TextBox txtAllowance5 = (TextBox)gvDataEntry.Rows[i].FindControl("txtAllow5");
                HiddenField hidAllowance5 = (HiddenField)gvDataEntry.Rows[i].FindControl("hidAllowance5");
                if (txtAllowance5 != null)
                {
                    sbGloAllowance.Append("$('input#" + txtAllowance5.ClientID + "').autocomplete({ source: " + sArrNameForAllow + " , minLength: 0, delay: 100,scroll: true,  position: { my: \"left bottom\", at: \"left top\", collision: \"flip\" }, change: function (event, ui) {  var referenceValue = $(this).val();  var matches = false;  $('.ui-autocomplete li').each(function(){  if( $(this).text()==referenceValue ){  matches = true;  return false;  }  });  if(!matches){ $(this).val(''); }},  open: function (event, ui) {   $('body').css('overflow', 'hidden');   $('.ui-widget-overlay').css('width', '100%');  }, close: function (event, ui) {     $('body').css('overflow', 'auto');  }, select: function (event, ui) {   event.preventDefault ? event.preventDefault() : event.returnValue = false;    $('input#" + hidAllowance5.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).autocomplete(\"search\", \"\"); });  \n");
                }

            }

            string sJQueryScriptforAllow = sJQueryFunc + sbGloAllowance.ToString() + sJQueryFunc2;
            // Distinct keys (Script, Script_dep, Script_sec) keep the three blocks from replacing
            // one another. A second registration with the same key and type in the same request is
            // ignored.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(Page, System.Web.UI.RegisteredScriptType.ClientStartupScript.GetType(), "Script", sJQueryScriptforAllow, false);
            
            StringBuilder sbAutoDep = new StringBuilder();
            string sJQueryFuncForDep = "<script type='text/javascript'> " +
                                          " $(document).ready(function () {";
            string sJQueryFuncForDep2 = "}); " + "</script>";

            // Department options come from ddlDepartment's items, including its blank first item,
            // so BindData must have filled that list.
            if (sDepList == "")
                sDepList = GetListOfDescFromDDL(ddlDepartment, sArrNameForDep, false);

            sbAutoDep.Append(sDepList);

            for (int i = 0; i < gvDataEntry.Rows.Count; i++)
            {
                TextBox txtBx = (TextBox)gvDataEntry.Rows[i].FindControl("txtDepartmentCode");
                HiddenField hfBx = (HiddenField)gvDataEntry.Rows[i].FindControl("hfDepartment");
                if (txtBx != null)
                {
                    // Follows the same pattern as the allowance boxes, with the code going to
                    // hfDepartment, which btnSave_Click reads.
                    sbAutoDep.Append("$('input#" + txtBx.ClientID + "').autocomplete({ source: " + sArrNameForDep + " , minLength: 0, delay: 100,scroll: true,  position: { my: \"left bottom\", at: \"left top\", collision: \"flip\" }, change: function (event, ui) {  var referenceValue = $(this).val();  var matches = false;  $('.ui-autocomplete li').each(function(){  if( $(this).text()==referenceValue ){  matches = true;  return false;  }  });  if(!matches){ $(this).val(''); }},  open: function (event, ui) {   $('body').css('overflow', 'hidden');   $('.ui-widget-overlay').css('width', '100%');  }, close: function (event, ui) {     $('body').css('overflow', 'auto');  }, select: function (event, ui) {   event.preventDefault ? event.preventDefault() : event.returnValue = false;   $('input#" + hfBx.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).autocomplete(\"search\", \"\"); });  \n");
                }
            }

            string sJQueryScriptforDep = sJQueryFuncForDep + sbAutoDep.ToString() + sJQueryFuncForDep2;
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(Page, System.Web.UI.RegisteredScriptType.ClientStartupScript.GetType(), "Script_dep", sJQueryScriptforDep, false);

            StringBuilder sbAutoSec = new StringBuilder();
            string sJQueryFuncForSec = "<script type='text/javascript'> " +
                                          " $(document).ready(function () {";
            string sJQueryFuncForSec2 = "}); " +
                                         "</script>";

            // Section options come from ddlSection in the same way, and the chosen codes go to
            // hfSection.
            if (sSecList == "")
                sSecList = GetListOfDescFromDDL(ddlSection, sArrNameForSec, false);

            sbAutoSec.Append(sSecList);

            for (int i = 0; i < gvDataEntry.Rows.Count; i++)
            {
                TextBox txtBx = (TextBox)gvDataEntry.Rows[i].FindControl("txtSection");
                HiddenField hfBx = (HiddenField)gvDataEntry.Rows[i].FindControl("hfSection");
                if (txtBx != null)
                {
                    sbAutoSec.Append("$('input#" + txtBx.ClientID + "').autocomplete({ source: " + sArrNameForSec + " , minLength: 0, delay: 100,scroll: true,  position: { my: \"left bottom\", at: \"left top\", collision: \"flip\" }, change: function (event, ui) {  var referenceValue = $(this).val();  var matches = false;  $('.ui-autocomplete li').each(function(){  if( $(this).text()==referenceValue ){  matches = true;  return false;  }  });  if(!matches){ $(this).val(''); }},  open: function (event, ui) {   $('body').css('overflow', 'hidden');   $('.ui-widget-overlay').css('width', '100%');  }, close: function (event, ui) {     $('body').css('overflow', 'auto');  }, select: function (event, ui) {   event.preventDefault ? event.preventDefault() : event.returnValue = false;    $('input#" + hfBx.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).autocomplete(\"search\", \"\"); });  \n");
                }
            }

            string sJQueryScriptforSec = sJQueryFuncForSec + sbAutoSec.ToString() + sJQueryFuncForSec2;
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(Page, System.Web.UI.RegisteredScriptType.ClientStartupScript.GetType(), "Script_sec", sJQueryScriptforSec, false);
        }
   
        #endregion
        #region COPY & RENAME

        #region btnCopyBatchNo_Click

        /// <summary>
        /// Sends a source and a target to the copy service. The source period and cycle come from
        /// the copy lists, and the source batch comes from the read-only box filled when a batch
        /// was chosen. The target is the batch picked in ddlCopyNewBatchNo under the login period
        /// and cycle. This service takes the new object first and the old one second. Errors show
        /// through MsgPrompt, and the grid reloads only on success.
        /// </summary>
        protected void btnCopyBatchNo_Click(object sender, EventArgs e)
        {
            try
            {

                CasualAllowanceBALClient datafrombalClient = new CasualAllowanceBALClient();
                Casual oldCasual = new Casual();

                oldCasual.PERIOD = ddlCopyPeriod.SelectedValue;
                oldCasual.CYCLE = ddlCopyCycle.SelectedValue;
                oldCasual.BATCHNO = txtCopyOldBatchNo.Text;

                Casual newCasual = new Casual();
                newCasual.BATCHNO = ddlCopyNewBatchNo.SelectedValue;
                newCasual.PERIOD = LoginSession.Period;
                newCasual.CYCLE = LoginSession.Cycle;

                datafrombalClient.CopyCasualDataByBatchNoAndPeriodAndCycle(newCasual, oldCasual, accesstoken);
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Copy Successful.");

                LoadAndDataBind();
            }
            catch (Exception er)
            {
                MsgBox.MsgPrompt(this.Page, er.Message);
            }
        }

        #endregion

        #region btnRenameBatch_Click

        /// <summary>
        /// Passes the source batch, identified the same way as the copy source, and the batch
        /// chosen in ddlRenameNewBatchNo under the login period and cycle to the rename service.
        /// Unlike the copy call, this one takes the old object first.
        /// </summary>
        protected void btnRenameBatch_Click(object sender, EventArgs e)
        {
            try
            {
                CasualAllowanceBALClient datafrombalClient = new CasualAllowanceBALClient();
                Casual obj = new Casual();

                obj.PERIOD = ddlRenamePeriod.SelectedValue;
                obj.CYCLE = ddlRenameCycle.SelectedValue;
                obj.BATCHNO = txtRenameBatchNo.Text;

                Casual newObj = new Casual();
                newObj.BATCHNO = ddlRenameNewBatchNo.SelectedValue;
                newObj.PERIOD = LoginSession.Period;
                newObj.CYCLE = LoginSession.Cycle;

                datafrombalClient.RenameCasualDataByPeriodAndCycle(obj, newObj, accesstoken);
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Rename Successful.");

                LoadAndDataBind();
            }
            catch (Exception er)
            {
                MsgBox.MsgPrompt(this.Page, er.Message);
            }
        }

        #endregion
        #endregion

        #region Export to Excel

        /// <summary>
        /// Always requests the Excel format.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #region Loaddata
        /// <summary>
        /// Load all the casual data of the selected batch
        /// </summary>
        /// <returns>DataSet with the casual data</returns>
        protected DataSet LoadData()
        {
            CasualAllowanceBALClient service = new CasualAllowanceBALClient();
            ArrayList arrData = new ArrayList();
            Casual obj = new Casual();
            List<Casual> list = new List<Casual>();
            DataSet _bdDs = new DataSet();

            try
            {
                AccessToken accesstoken = GetAccessToken();

                // With the EP option, every non-blank batch code is joined with ',' between codes.
                // Codes A and B build A','B',' and cutting the last three characters gives A','B;
                // a single code A gives A. With no non-blank codes the string is empty, the length
                // test fails and BATCHNO stays unset. Any other option loads only the selected
                // batch.
                if (hfOtherOption.Value == "EP")
                {
                    string allBatchNo = "";
                    foreach (ListItem li in ddlBatchNo.Items)
                    {
                        if (!String.IsNullOrWhiteSpace(li.Value))
                        {
                            allBatchNo += li.Value + "','";
                        }
                    }
                    if (allBatchNo.Length > 3)
                        obj.BATCHNO = allBatchNo.Substring(0, allBatchNo.Length - 3);
                }

                else
                    obj.BATCHNO = ddlBatchNo.SelectedValue;

                // As in LoadAndDataBind, the year is the first four characters of the period
                // value.
                obj.PERIOD_OBJ.Year = ddlPeriod.SelectedValue.Substring(0, 4);
                obj.PERIOD = ddlPeriod.SelectedValue;
                obj.CYCLE = ddlCycle.SelectedValue;

                // Unlike the paged grid load, this fetches every record for the batch selection.
                list = service.LoadAllDataByBatchNo(obj, accesstoken);
                DataTable dt = Lorrerex.eSolution.Class.Extensions.ToTable(list);
                // FlexCelReport registers each table of the set under its TableName, so the
                // template's data ranges must refer to "dt".
                dt.TableName = "dt";
                _bdDs.Tables.Add(dt);
            }
            catch (Exception er)
            {
                throw er;
            }

            return _bdDs;
        }
        #endregion

        #region CreateReport
        /// <summary>
        /// To create report in FlexCel 
        /// </summary>
        /// <returns>ExcelFile object used by FlexCel</returns>
        private ExcelFile CreateReport()
        {
            // Opens the template from the application's upload folder, adds the loaded data plus
            // Date and UserID values, and runs the report into the workbook. Any exception,
            // including one rethrown by LoadData, is shown as a message and returns null, which
            // ExportReport treats as nothing to send. An out-of-memory failure, detected from the
            // message text, triggers a forced collection and a request to shorten the range.
            try
            {
                // Create FlexCel (Excel) report
                XlsFile xls = new XlsFile(true);

                string sTemplatePath = @"../Upload/Template/CasualDataExport.xls";

                if (!string.IsNullOrEmpty(sTemplatePath))
                {
                    xls.Open(Server.MapPath(sTemplatePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet obj = new DataSet();
                        obj = LoadData();

                        if (obj != null)
                        {
                            fr.AddTable(obj);
                            fr.SetValue("Date", DateTime.Now.ToShortDateString() + ": " + DateTime.Now.ToShortTimeString());
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                        }
                        else
                        {
                            return null;
                        }

                        // Run fills the opened template in place and the same XlsFile is returned;
                        // disposing the report object at the end of the using block leaves the
                        // workbook intact.
                        fr.Run(xls);

                        return xls;
                    }

                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }

        }
        #endregion

        /// <summary>
        /// Selects which branch ExportReport takes.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #region Export To Excel Report Function
        /// <summary>
        /// Export report in PDF or Excel format.
        /// </summary>
        /// <param name="reportFormat">Designate the format of report to be exported.</param>
        private void ExportReport(ReportFormat reportFormat)
        {
            // Builds the workbook, renders it into memory and writes it to the response with
            // attachment headers. A null workbook sends nothing, leaving the page to render the
            // error message. Response.End ends the request, so nothing after it runs.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                //--------------Initialize FlexCel PDF-------------
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    xls.ActiveSheet = 1; // Export only Sheet1

                                    //Assigns the existing, previously opened XLS file into the 
                                    // Workbook property of the FlexCelPdfExport class
                                    pdf.Workbook = xls;

                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                                    //Begin the exporting process to PDF
                                    xls.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                    // Fits the output to one page wide; a vertical page count of 0
                                    // leaves the height unconstrained, so long data flows onto
                                    // more pages.
                                    xls.PrintToFit = true;
                                    xls.PrintNumberOfVerticalPages = 0;

                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    ms.Position = 0;

                                    // Download the PDF file.
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=CasualData.pdf");
                                    // The length is the full buffer size, since ToArray copies the
                                    // whole stream whatever its position.
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";

                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                            }
                            break;
                        case ReportFormat.Excel:
                            {
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                xls.Save(ms);

                                ms.Position = 0;

                                // Download the Excel file.
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CasualData.xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());

                                // The posted TokenValue goes back as a cookie in the same response
                                // that carries the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }


        # endregion
        #endregion

        #region Gridview 
        #region Gridview pagination

        /// <summary>
        /// Paging state. These fields reset on every request, and the lasting copies are the
        /// rowcount, pcount and startcount ViewState entries. startcount is the 1-based page
        /// number.
        /// </summary>
        private int startcount = 1;
        private int rowcount = 0;
        private int pagesize = 0;
        private int pagecount = 0;
        /// <summary>
        /// Asks the service for the total record count of the batch, period and cycle. It stores
        /// the count in ViewState so later postbacks, such as the add-row numbering, can read it
        /// without another call.
        /// </summary>
        private int GetRowCount(Casual obj)
        {
            CasualAllowanceBALClient service = new CasualAllowanceBALClient();
            rowcount = service.GetRecordCountByBatchAndPeriodAndCycle(obj, accesstoken);
            this.ViewState["rowcount"] = rowcount;

            return rowcount;
        }

        /// <summary>
        /// Computes the page count and the 1-based, inclusive row window for one page. Take 25
        /// rows, 10 per page, page 3: integer division gives 2, and the remainder 5 adds a page for
        /// 3. Start is (3 - 1) * 10 + 1 = 21 and End is 21 - 1 + 10 = 30, which passes the last row
        /// and is sent as is. Exactly 20 rows give 2 pages. The division uses the field restored
        /// from ViewState and the remainder uses the argument; LoadAndDataBind passes the same
        /// value for both. A page size of 0 throws DivideByZeroException.
        /// </summary>
        protected RowRange GetPage(int _rowcount, int _pagesize, int _startcount)
        {
            RowRange test = new RowRange();
            pagecount = 0;

            if (this.ViewState["rowcount"] != null)
                rowcount = (int)this.ViewState["rowcount"];

            //pager dropdown
            pagecount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / pagesize)));

            if (_rowcount % _pagesize != 0)
                pagecount++;


            this.ViewState["pcount"] = pagecount;

            test.Start = ((_startcount - 1) * _pagesize) + 1;
            test.End = test.Start - 1 + _pagesize;

            startcount = _startcount;

            this.ViewState["startcount"] = _startcount;
            this.ViewState["old_pcount"] = null;

            return test;
        }

        /// <summary>
        /// IE always gets 11 rows per page. Other browsers use the page-size list, whose value must
        /// be numeric for Convert.ToInt16.
        /// </summary>
        protected int SetRowMaxPerPage()
        {
            int max_row_per_page = 0;
            HttpBrowserCapabilities browser = Request.Browser;

            if (browser.Browser == "IE")
            {
                max_row_per_page = Convert.ToInt16(11);
            }
            else
            {
                max_row_per_page = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            return max_row_per_page;

        }

        /// <summary>
        /// startcount is at its default of 1 in this request, so a new page size always shows the
        /// first page.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAndDataBind();
        }


        /// <summary>
        /// Calls the appropriate method on the collection 
        /// class to return the necessary data for display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            // Restores the page count and current page from ViewState, moves startcount according
            // to the command (first, prev, next or last, matched without regard to case), then
            // reloads. nextpg is the 0-based index of the current page: with 3 pages on page 3 it
            // is 2, so next is refused, and prev on page 1 (index 0) is refused as well. An
            // unknown argument leaves the page unchanged but still reloads.
            pagesize = SetRowMaxPerPage();

            if (this.ViewState["pcount"] != null)
                pagecount = (int)this.ViewState["pcount"];


            if (this.ViewState["startcount"] != null)
                startcount = (int)this.ViewState["startcount"];

            int nextpg = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (nextpg > 0)
                    {
                        startcount--;
                    }
                    break;
                case "next":
                    if (nextpg < pagecount - 1)
                    {
                        startcount++;
                    }
                    break;
                case "last":
                    startcount = pagecount;
                    break;
            }

            LoadAndDataBind();
        }

        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Dropdown positions map straight to page numbers: index 0 is page 1.
            startcount = ddlPages.SelectedIndex + 1;
            LoadAndDataBind();
        }

        /// <summary>
        /// Runs whenever the grid binds. It syncs PageIndex with startcount and rebuilds the page
        /// list with one entry per page, selecting the current one. First and Previous are greyed
        /// out on the first page. Next and Last are greyed out on the last page or when there is at
        /// most one page. During LoadAndDataBind, GetPage has already stored pcount for this
        /// request.
        /// </summary>
        protected void gvDataEntry_DataBound(object sender, EventArgs e)
        {
            gvDataEntry.PageIndex = startcount - 1;

            if (this.ViewState["pcount"] != null)
                pagecount = (int)this.ViewState["pcount"];

            if (ddlPages != null)
            {
                ddlPages.Items.Clear();
                for (int i = 0; i < pagecount; i++)
                {
                    int pageno = i + 1;
                    ListItem li = new ListItem(pageno.ToString(), pageno.ToString());
                    ddlPages.Items.Add(li);
                    if (i == gvDataEntry.PageIndex)
                        li.Selected = true;
                }
            }
            if (lblPageCount != null)
                lblPageCount.Text = pagecount.ToString();

            //enable or disable navigation buttons
            if (gvDataEntry.PageIndex == 0)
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
            if (ddlPages.Items.Count <= 1 || ddlPages.SelectedIndex == (ddlPages.Items.Count - 1))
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

        #endregion Gridview pagination

        /// <summary>
        /// Static so the static web methods can build the same token. Every value comes from
        /// session objects, so the calling request needs a live session.
        /// </summary>
        protected static AccessToken GetAccessToken()
        {
            AccessToken accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

            return accesstoken;
        }

        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmpID(string contextKey)
        {
            // Returns "code$name" from the first row of the duplicate-check result whose first
            // column equals the key, ignoring case and outer spaces. For key e01 and a row holding
            // E01 and name N, the result is E01$N. An empty key, no exact match or any exception
            // (logged through MsgBox.ErrCatch) gives "0".
            string sResult = "0";

            if (string.IsNullOrEmpty(contextKey))
            {
                return sResult;
            }

            try
            {
                System.Data.IDataReader idrdr = null;
                DataSet dsGet = new DataSet();

                AccessToken _accesstoken = GetAccessToken();
                Employee obj = new Employee();
                EmployeeBALClient datafrombalClient = new EmployeeBALClient();

                obj.No = contextKey;

            
                dsGet = datafrombalClient.CheckDuplicateEmpNo(obj, _accesstoken);
                idrdr = dsGet.Tables[0].CreateDataReader();


                string[] strSet = new string[6];

                while (idrdr.Read())
                {
                    strSet[0] = idrdr.GetValue(0).ToString().Trim();
                    strSet[1] = idrdr.GetValue(1).ToString().Trim();

                        if(strSet[0].ToUpper().Trim()==contextKey.Trim().ToUpper())
                        {
                            sResult = strSet[0]+ "$" + strSet[1];
                            return sResult;
                             
                        }                    
                }

                return sResult;

            }
            catch (Exception er)
            {
                MsgBox.ErrCatch(null, er);
                return sResult;
            }
        }

        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static double GetSalaryByEmpNoAndDate(string empno, string pdate)
        {
            // Returns the employee service's latest salary for the given employee and date, or 0
            // when the date text is empty or anything throws. The date must be in dd/MM/yyyy. Text
            // in any other format is not parsed, and the lookup still runs with PayeffectiveDate
            // left at its initial value.
            double nBasic = 0;
            DateTime dtTemp = System.DateTime.Now;

            if (string.IsNullOrEmpty(pdate))
            {
                return nBasic;
            }

            try
            {
                DataSet dsGet = new DataSet();

                AccessToken _accesstoken = GetAccessToken();
                Employee obj = new Employee();
                EmployeeBALClient datafrombalClient = new EmployeeBALClient();

                obj.No = empno;

                if (DateTime.TryParseExact(pdate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtTemp))
                    obj.Progression.PayeffectiveDate = dtTemp;

                nBasic = datafrombalClient.GetLatestSalaryByEmpNo(obj, _accesstoken);
                return nBasic;
            }
            catch (Exception er)
            {
                MsgBox.ErrCatch(null, er);
                return nBasic;
            }
        }

        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetGrandTotalByBatch(string batchId)
        {
            // Sums the base amount, the five allowance amounts and the total over every record of
            // the batch in the login period and cycle (not the dropdown choices). It returns seven
            // n2-formatted values joined by |. For two records with AMOUNT 100 and 50.5, the first
            // field is 150.50. The | separator keeps fields apart even when n2 adds group
            // separators, as in 1,234.50 under an en-US culture. An empty batch id, no records or
            // an exception returns an empty string.
            CasualAllowanceBALClient service = new CasualAllowanceBALClient();
            ArrayList arrData = new ArrayList();
            Casual obj = new Casual();
            List<Casual> list = new List<Casual>();

            if (string.IsNullOrEmpty(batchId))
            {
                return "";
            }

            try
            {
                AccessToken accesstoken = GetAccessToken();
                
                obj.BATCHNO = batchId;

                obj.PERIOD_OBJ.Year = LoginSession.Year;
                obj.PERIOD = LoginSession.Period;
                obj.CYCLE = LoginSession.Cycle;

                list = service.LoadAllDataByBatchNo(obj, accesstoken);
                
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        obj.AMOUNT += list[i].AMOUNT;
                        obj.AMOUNT1 += list[i].AMOUNT1;
                        obj.AMOUNT2 += list[i].AMOUNT2;
                        obj.AMOUNT3 += list[i].AMOUNT3;
                        obj.AMOUNT4 += list[i].AMOUNT4;
                        obj.AMOUNT5 += list[i].AMOUNT5;
                        obj.TOTAL_AMOUNT += list[i].TOTAL_AMOUNT;
                    }

                    arrData.Add(string.Format("{0:n2}", obj.AMOUNT));
                    arrData.Add(string.Format("{0:n2}", obj.AMOUNT1));
                    arrData.Add(string.Format("{0:n2}", obj.AMOUNT2));
                    arrData.Add(string.Format("{0:n2}", obj.AMOUNT3));
                    arrData.Add(string.Format("{0:n2}", obj.AMOUNT4));
                    arrData.Add(string.Format("{0:n2}", obj.AMOUNT5));
                    arrData.Add(string.Format("{0:n2}", obj.TOTAL_AMOUNT));
                    
                }

                return string.Join("|", arrData.ToArray());
            }
            catch (Exception er)
            {
                MsgBox.ErrCatch(null, er);
                return "";
            }
        }
        #endregion

        #region new period and cycle filter
        /// <summary>
        /// Period or cycle changes reload from page 1, because startcount holds its default value
        /// in this request.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {            
            LoadAndDataBind();
        }
        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAndDataBind();
        }
        #endregion

        #endregion

        # region global allowance
        /// <summary>
        /// Name of the JavaScript array declared in the allowance script and used as the
        /// autocomplete source of every allowance box; both uses read this field, so they stay
        /// equal.
        /// </summary>
        private string sArrNameForAllow = "arrAllow";
        /// <summary>
        /// Per-request cache of the generated allowance array text; empty means it has not been
        /// built yet.
        /// </summary>
        private string sAllowanceList = "";
        #endregion

        # region global depart and section
        /// <summary>
        /// Department and section arrays follow the same pairing of a shared array name with cached
        /// text.
        /// </summary>
        private string sArrNameForDep = "arrDep";
        private string sDepList = "";
        private string sArrNameForSec = "arrSec";
        private string sSecList = "";
        #endregion
    }
}
