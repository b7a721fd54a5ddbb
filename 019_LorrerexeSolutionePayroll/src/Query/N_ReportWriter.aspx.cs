/*
 * Lets a user build, edit, copy, delete, preview and sync payroll report-writer templates.
 * Page_Load derives a country code and user id, and on the first request binds the report list,
 * the period lists and the column catalogue. Button events call AddNewRecord and BindMainGridview
 * to add columns to the selected report and redraw its grid. Shared state sits in hidden fields,
 * in Session["dt_detail"] (the detail rows of the report on screen) and in
 * btnNewQuery.CommandArgument, which is "addnew" while a new report is pending. Preview fills many
 * Session keys and redirects to ReportWriterReport.aspx, static web methods serve AJAX reorder,
 * row save and sort loading, and troubleshoot replays every template and downloads a log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.IO;
using Lorrerex.eSolution.Adapter;
using System.Web.Script.Serialization;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class N_ReportWriter : EPayrollBasePage
    {
        /// <summary>
        /// Two-letter country code worked out again on every request in Page_Load from the session
        /// country. It stays empty when none of the three checks match. It is copied into the
        /// column-catalogue request and into the adapter profile items used by preview and
        /// troubleshoot.
        /// </summary>
        string COUNTRYCODE = string.Empty;
        /// <summary>
        /// Uppercased user id read from the session token on every load. btnSaveAs_Click passes it
        /// to SaveAsNewRpt and the troubleshoot run uses it.
        /// </summary>
        protected string sUserId = string.Empty;
        /// <summary>
        /// Runs on every request, before any button or dropdown event handler, because that is the
        /// ASP.NET page lifecycle. The first request builds all lists. Every request then
        /// re-applies button state and fieldset visibility and handles a return from the report
        /// page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Visibility is recomputed on every request, so the troubleshoot button exists only
            // while the session user id is exactly DEVADMIN.
            if (EPayrollSession.sUserId == "DEVADMIN") btnTroubleshoot.Visible = true;
            else btnTroubleshoot.Visible = false;

            // The three checks are independent. IDN gives ID and SGP gives SG, both tested on
            // CountryCode, while MY is tested on the Country name MALAYSIA rather than a code. Any
            // other country leaves COUNTRYCODE empty.
            if (EPayrollSession.CountryCode == "IDN") COUNTRYCODE = "ID";

            if (EPayrollSession.CountryCode == "SGP") COUNTRYCODE = "SG";

            if (EPayrollSession.Country == "MALAYSIA") COUNTRYCODE = "MY";

            // The session item is cast directly. If "EPayrollToken" is missing, the cast yields
            // null and reading SUserId throws NullReferenceException.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            #region isPostBack
            if (!IsPostBack)
            {
                // The database is opened first because GetSetupParam below, and
                // BindDatabaseGroup/BindDatabaseInGroup, all work on the page's DbConn.
                OpenDB();
                // Sync is offered only when the setup parameter equals "1". In that case the
                // database-group list is bound and its grid is filled for the group the dropdown
                // selects after binding, which is its first item. Any other value hides the sync
                // button.
                if (Lorrerex.eSolution.ePayroll.EPayrollToken.GetSetupParam("ReportWriterSync", ref DbConn) == "1")
                {
                    btnSyncPopup.Visible = true;
                    BindDatabaseGroup();
                    BindDatabaseSelection(ddlDbGroup.SelectedValue);
                }
                else
                {
                    btnSyncPopup.Visible = false;
                }
                // Hidden by an inline style rather than Visible=false, so the fieldset stays in
                // the markup. Lines further down re-evaluate the style on every request from
                // ddlRptType.
                fieldSetFinicial.Attributes.Add("style", "display:none");
                // This must run before ddlPeriod is set at the next steps, because
                // BindExistingReport inside it is what fills ddlPeriod and the other period lists.
                this.resetDataNControl();
                // Select mode: save, delete, cancel and the name box are off, and preview/save-as
                // are disabled until a report is chosen.
                this.EnableDisableControl("s");
                // Cleared so the first column-catalogue load is requested with an empty table
                // name.
                hfTableSelected.Value = "";
                this.BindHeaderTable();
                // The login period is selected only if it exists in the list. Otherwise the blank
                // item that BindExistingReport inserts at index 0 is selected.
                ddlPeriod.SelectedValue = ddlPeriod.Items.FindByValue(LoginSession.Period) != null ? LoginSession.Period : "";
                // The login cycle is trimmed and compared with item values in both cycle checkbox
                // lists. Every item whose value matches is pre-ticked, so a value present in both
                // lists ticks both.
                string ss = LoginSession.Cycle.ToString().Trim();
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Value == ss)
                        ckbCycle1.Items[i].Selected = true;
                }

                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    if (ckbCycle2.Items[i].Value == ss)
                        ckbCycle2.Items[i].Selected = true;
                }
            }
            #endregion isPostBack

            // Disabled on every request. Only btnNewQuery_Click, which runs after this, or
            // EnableDisableControl("n") turn it back on for that response.
            ddlRptType.Enabled = false;
            // Preview and save-as follow whether a report is selected (blank value means none).
            // Event handlers that run later may change them again in the same request.
            bool isEnable = ddlReportList.SelectedValue == "" ? false : true;
            EnableDisablePreviewSaveAs(isEnable);

            // Report type "F" shows the financial fieldset with a border. Every other value,
            // including blank and "T", hides it with an inline style.
            if (ddlRptType.SelectedValue == "F")
                fieldSetFinicial.Attributes.Add("style", "display:block; border:solid 1px #ccc;");
            else
                fieldSetFinicial.Attributes.Add("style", "display:none;");

            // One-shot hand-off: when the user comes back from the report page, the report id
            // stored in the session is re-selected and bound. The key is then nulled so later
            // postbacks do not re-select it.
            if (Session["ReportId_Back"] != null)
            {
                string sReportId = Session["ReportId_Back"].ToString();
                ddlReportList.SelectedValue = sReportId;
                BindMainGridview();
                EnableDisablePreviewSaveAs(true);
                Session["ReportId_Back"] = null;
            }

            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
        }


        #region functions
        /// <summary>
        /// Runs after all event handlers, so it sees the grids in their final bound state. Each
        /// result table is hidden when its grid has no rows.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            #region Sprint9: Hide table when no record
            if (this.gvTabular.Rows.Count == 0)
                this.tblTabula.Visible = false;
            else
                this.tblTabula.Visible = true;
            if (this.gvDetails.Rows.Count == 0)
                this.tblFinancial.Visible = false;
            else
                this.tblFinancial.Visible = true;
            #endregion Sprint9

            // When the hidden reload flag is "T", the detail grid is rebound once and the flag
            // cleared. The rebind happens after the visibility checks above, so those checks used
            // the rows from before it.
            if (this.hfReloadPage.Value == "T")
            {
                BindMainGridview();
                this.hfReloadPage.Value = "";
            }
        }

        /// <summary>
        /// Shows exactly one of the two layouts: true selects the financial panel, false the
        /// tabular one. The grid of the hidden layout is emptied so stale rows are not kept in view
        /// state.
        /// </summary>
        protected void ShowHideGridview(bool IsFinicial)
        {
            if (IsFinicial)
            {
                pnlFinancial.Visible = true;
                pnlTabular.Visible = false;
                this.gvTabular.DataSource = null;
                this.gvTabular.DataBind();
            }
            else
            {
                pnlTabular.Visible = true;
                pnlFinancial.Visible = false;
                this.gvDetails.DataSource = null;
                this.gvDetails.DataBind();
            }
        }

        /// <summary>
        /// Baseline state with every editing control enabled and visible. EnableDisableControl
        /// always starts from here and then switches off what a mode does not allow.
        /// </summary>
        protected void EnableAllControl()
        {
            this.btnNewQuery.Enabled = true;
            this.btnSaveQuery.Enabled = true;
            this.btnDeleteQuery.Enabled = true;
            this.btnCancel.Enabled = true;

            this.ddlReportList.Enabled = true;
            this.txtDescription.Enabled = true;
            this.txtNewQueryName.Enabled = true;

            this.txtNewQueryName.Visible = true;
            this.ddlReportList.Visible = true;

            this.btnPreview.Enabled = true;
            this.btnSaveAs.Enabled = true;
        }
        protected void EnableDisablePreviewSaveAs(bool isEnable)
        {
            this.btnPreview.Enabled = isEnable;
            this.btnSaveAs.Enabled = isEnable;
        }
        /// <summary>
        /// Applies a mode over the all-enabled baseline. "s", "n" and "c" are handled. "e" and any
        /// other value change nothing after the baseline, leaving every control enabled.
        /// </summary>
        protected void EnableDisableControl(string eventName)
        {
            // e - edit
            // n - new
            // s - select
            // c - cancel
            this.EnableAllControl();

            if (eventName == "s")
            {
                this.btnSaveQuery.Enabled = false;
                this.btnDeleteQuery.Enabled = false;
                this.btnCancel.Enabled = false;

                this.txtDescription.Enabled = false;
                this.txtNewQueryName.Enabled = false;
                this.txtNewQueryName.Visible = false;

                // In select mode nothing is chosen yet, so preview and save-as are disabled as
                // well.
                EnableDisablePreviewSaveAs(false);
            }

            // New mode hides the report list so the enabled name box takes its place, and unlocks
            // the report type so the new report's type can be picked.
            if (eventName == "n")
            {
                this.btnNewQuery.Enabled = false;
                this.ddlReportList.Enabled = false;

                this.ddlReportList.Visible = false;
                this.ddlRptType.Enabled = true;
            }
            // Cancel/bound mode keeps the report list usable but hides the new-name box.
            // BindMainGridview uses it after loading a report.
            if (eventName == "c")
            {
                this.txtNewQueryName.Enabled = false;
                this.txtNewQueryName.Visible = false;
            }
        }
        /// <summary>
        /// One service call returns two tables. Tables[0] is the report list for the session user
        /// and login period; Tables[1] is the period list bound to seven period dropdowns. Each
        /// list gets a leading blank item with value "", which the rest of the page reads as
        /// "nothing selected". Any failure shows a generic error and may leave some lists already
        /// rebound.
        /// </summary>
        protected void BindExistingReport()
        {
            try
            {
                Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient ReportMainBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();

                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = GetAccessTokenDB();
                Lorrerex.eSolution.ePayroll.BO.ReportCodeM timeRcMaster = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
                // The list is filtered by the session user id and the login period stored on the
                // request object.
                timeRcMaster.USERID = EPayrollSession.sUserId;
                timeRcMaster.PERIOD = LoginSession.Period;

                DataSet ds = ReportMainBAL.GetReportWriterList(timeRcMaster, aToken);

                ddlReportList.Items.Clear();
                ddlReportList.DataSource = ds.Tables[0];
                ddlReportList.DataBind();
                // The blank entry is inserted after DataBind; inserting it before would be
                // discarded by the bind.
                ddlReportList.Items.Insert(0, new ListItem("", ""));


                // The same period table is bound to the new-report, edit-row, save-as and preview
                // period selectors, so all of them offer identical values.
                ddlNewPeriodFrom.Items.Clear();
                ddlNewPeriodFrom.DataSource = ds.Tables[1];
                ddlNewPeriodFrom.DataBind();
                ddlNewPeriodFrom.Items.Insert(0, new ListItem("", ""));

                ddlNewPeriodTo.Items.Clear();
                ddlNewPeriodTo.DataSource = ds.Tables[1];
                ddlNewPeriodTo.DataBind();
                ddlNewPeriodTo.Items.Insert(0, new ListItem("", ""));

                ddlEditFromPeriod.Items.Clear();
                ddlEditFromPeriod.DataSource = ds.Tables[1];
                ddlEditFromPeriod.DataBind();
                ddlEditFromPeriod.Items.Insert(0, new ListItem("", ""));

                ddlEditToPeriod.Items.Clear();
                ddlEditToPeriod.DataSource = ds.Tables[1];
                ddlEditToPeriod.DataBind();
                ddlEditToPeriod.Items.Insert(0, new ListItem("", ""));

                ddlSaveAsPeriodFrom.Items.Clear();
                ddlSaveAsPeriodFrom.DataSource = ds.Tables[1];
                ddlSaveAsPeriodFrom.DataBind();
                ddlSaveAsPeriodFrom.Items.Insert(0, new ListItem("", ""));

                ddlSaveAsPeriodTo.Items.Clear();
                ddlSaveAsPeriodTo.DataSource = ds.Tables[1];
                ddlSaveAsPeriodTo.DataBind();
                ddlSaveAsPeriodTo.Items.Insert(0, new ListItem("", ""));

                ddlPeriod.Items.Clear();
                ddlPeriod.DataSource = ds.Tables[1];
                ddlPeriod.DataBind();
                ddlPeriod.Items.Insert(0, new ListItem("", ""));

                // Rebinding leaves the blank item selected, so preview and save-as are turned off
                // to match.
                EnableDisablePreviewSaveAs(false);
            }
            catch (Exception)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to update UI", false, null);
            }
        }

        /// <summary>
        /// Loads the columns a user can add to a report from the ReportCodeM table for the selected
        /// table and country, then reshapes them for gvCode. It adds the TableName/DisplayTblName
        /// columns if the result lacks them, drops two dependent-child header rows and normalises
        /// description casing.
        /// </summary>
        protected void BindHeaderTable()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken;
            Lorrerex.eSolution.ePayroll.ReportCodeMasterService.ReportCodeMasterBALClient ReportCodeMasterBAL = new Lorrerex.eSolution.ePayroll.ReportCodeMasterService.ReportCodeMasterBALClient();

            aToken = GetAccessTokenDB();

            #region For CodeMaster table - 'ReportCodeM'

            Lorrerex.eSolution.ePayroll.BO.ReportCodeM timeRcMaster = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
            timeRcMaster.TABLENAME = hfTableSelected.Value;
            timeRcMaster.COUNTRY = COUNTRYCODE;

            // Both the table name held in hfTableSelected and COUNTRYCODE go into the request, so
            // an empty country code is also sent as empty.
            DataSet ds = ReportCodeMasterBAL.LoadDataByTableName(timeRcMaster, aToken); // get data from [ReportCodeM] table

            string sHeader = "";

            // A null table or zero rows clears the column grid instead of binding an empty source.
            if (ds.Tables[0] == null || ds.Tables[0].Rows.Count == 0)
            {
                gvCode.DataSource = null;
                gvCode.DataBind();
            }
            else
            {
                if (!ds.Tables[0].Columns.Contains("TableName"))
                {
                    ds.Tables[0].Columns.Add("TableName", typeof(string));
                }

                if (!ds.Tables[0].Columns.Contains("DisplayTblName"))
                {
                    ds.Tables[0].Columns.Add("DisplayTblName", typeof(string));
                }

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Child-dependent headers are removed from two catalogues: "DEPENDENT CHILD"
                    // when EMPLOYEE is selected and "EA DEPENDENT CHILD" when EMP_PAYITEM_MY is
                    // selected.
                    if (hfTableSelected.Value == "EMPLOYEE" && row["HEADER"].ToString() == "DEPENDENT CHILD")
                    {
                        row.Delete();
                    }
                    else if (hfTableSelected.Value == "EMP_PAYITEM_MY" && row["HEADER"].ToString() == "EA DEPENDENT CHILD")
                    {
                        row.Delete();
                    }
                    else
                    {
                        sHeader = row["DESCRIPTION"].ToString();
                        // Descriptions in this list, which includes the six arithmetic markers
                        // that AddNewRecord checks for, keep their upper case. All others are
                        // lowercased and then title-cased with the current culture. The
                        // lowercasing is needed because ToTitleCase leaves all-uppercase words
                        // unchanged: "BASIC PAY" becomes "basic pay" and then "Basic Pay".
                        if (sHeader == "BANK BRANCH" || sHeader == "BANK ID" || sHeader == "BANK ACCOUNT NO" || sHeader == "DEFAULT BANK NAME" || sHeader == "BANK NAME" || sHeader == "DEFAULT BANK BIC SWIFT CODE" || sHeader == "BANK BIC SWIFT CODE" || sHeader == "BENEFICIARY BANK NAME" || sHeader == "TWO_COLUMN_ADD" || sHeader == "TWO_COLUMN_MINUS" || sHeader == "TWO_COLUMN_MULTIPLY" || sHeader == "TWO_COLUMN_DIVISION" || sHeader == "SUB_COLUMN_ADD" || sHeader == "SUB_COLUMN_MINUS")
                        {
                            row["DESCRIPTION"] = sHeader.ToUpper();
                        }
                        else
                        {
                            row["DESCRIPTION"] = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(sHeader.ToLower());
                        }

                        // The display table name is title-cased the same way. When the column was
                        // added just above, the value is DBNull, ToString gives "", and it stays
                        // empty.
                        sHeader = row["DisplayTblName"].ToString();
                        row["DisplayTblName"] = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(sHeader.ToLower());
                    }
                }
                // Commits the Delete calls, so the removed header rows are gone from the table
                // before it is bound.
                ds.Tables[0].AcceptChanges();
                this.gvCode.DataSource = ds.Tables[0];
                this.gvCode.DataBind();
            }

            #endregion ReportCodeM
        }

        /// <summary>
        /// Central refresh of the selected report. It clears the hidden first/second/third table
        /// and column fields, then either resets to an empty screen or loads the report's master
        /// and detail rows by id and binds them to the grid matching the report type.
        /// </summary>
        protected void BindMainGridview()
        {
            #region assign master to detail

            this.hfFirstTable.Value = "";
            this.hfFirstColum.Value = "";
            this.hfSecondTable.Value = "";
            this.hfSecondColum.Value = "";
            this.hfThirdTable.Value = "";
            this.hfThirdColum.Value = "";

            // Empty screen case: nothing is selected and no new report is pending.
            if (ddlReportList.SelectedValue == "" && this.btnNewQuery.CommandArgument != "addnew")
            {
                txtNewQueryName.Text = "";
                this.ResetFinacial();
                // ResetFinacial has just set ddlRptType to "", which is not "T", so this branch
                // shows the financial panel.
                this.ShowHideGridview((ddlRptType.SelectedValue == "T" ? false : true));
            }
            else
            {
                Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient ReportMainBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = GetAccessTokenDB();
                Lorrerex.eSolution.ePayroll.BO.ReportMain timeRMaster = new Lorrerex.eSolution.ePayroll.BO.ReportMain();
                timeRMaster.ID = Convert.ToInt32(ddlReportList.SelectedValue);
                // The name box receives the selected report id (the list value), not the display
                // name.
                txtNewQueryName.Text = ddlReportList.SelectedValue;
                // The result has Tables[0], the report header row with type, share flag,
                // description and the financial period/cycle, and Tables[1], the report's column
                // rows.
                DataSet ds = ReportMainBAL.GetReportDetailsByID(timeRMaster, aToken);

                DataTable dtMaster = ds.Tables[0];
                DataTable dtDetail = ds.Tables[1];

                // Defaults to tabular, so a report with no header row is shown in the tabular
                // layout.
                string ReportType = "T";
                hfReportType.Value = "T";
                if (dtMaster != null && dtMaster.Rows.Count > 0)
                {
                    // Everything is cleared first so that values from the previously shown report,
                    // such as ticked cycle boxes, do not survive into this one.
                    this.ResetFinacial();

                    ReportType = dtMaster.Rows[0]["REPORTTYPE"].ToString().Trim();
                    string IsShared = dtMaster.Rows[0]["ISSHARED"].ToString().Trim();
                    string ReportDescr = dtMaster.Rows[0]["REPORTDESCR"].ToString().Trim();

                    this.txtDescription.Text = ReportDescr;
                    // FindByValue guards each SelectedValue assignment: a stored value missing
                    // from the list selects the blank item instead.
                    ddlRptType.SelectedValue = ddlRptType.Items.FindByValue(ReportType) != null ? ReportType : "";
                    ddlNewShare.SelectedValue = ddlNewShare.Items.FindByValue(IsShared) != null ? IsShared : "";

                    this.hfReportType.Value = ReportType;

                    if (ReportType == "F") //Query Type
                    {
                        fieldSetFinicial.Attributes.Add("style", "display:block; border:solid 1px #ccc;");

                        ddlNewPeriodFrom.Enabled = true;
                        ddlNewPeriodTo.Enabled = true;

                        string NewFPeriodFrom = dtMaster.Rows[0]["FPERIODFROM"].ToString().Trim();
                        string NewFPeriodTo = dtMaster.Rows[0]["FPERIODTO"].ToString().Trim();
                        string NewFCycle = dtMaster.Rows[0]["FCYCLE"].ToString().Trim();

                        ddlNewPeriodFrom.SelectedValue = ddlNewPeriodFrom.Items.FindByValue(NewFPeriodFrom) != null ? NewFPeriodFrom : "";
                        ddlNewPeriodTo.SelectedValue = ddlNewPeriodTo.Items.FindByValue(NewFPeriodTo) != null ? NewFPeriodTo : "";

                        // AddNewRecord reads the period range from these hidden fields, not from
                        // the dropdowns, so they must mirror the restored selection.
                        this.hfNewPeriodFrom.Value = ddlNewPeriodFrom.SelectedValue;
                        this.hfNewPeriodTo.Value = ddlNewPeriodTo.SelectedValue;

                        // FCYCLE is the comma list written by GetCycle in the order M,E,S,B,1..5.
                        // For example "M,B,3" ticks chkCycleNew1, chkCycleNew4 and chkCycleNew7.
                        // An empty FCYCLE splits into one "" element, which matches no box.
                        char[] seperateCycle = { ',' };

                        string[] seperatedValues = NewFCycle.Split(seperateCycle);
                        int valuesLength = seperatedValues.GetLength(0);

                        if (valuesLength > 0)
                        {
                            for (int chkbox = 0; chkbox < valuesLength; chkbox++)
                            {
                                if (seperatedValues[chkbox] == "M") this.chkCycleNew1.Checked = true;
                                if (seperatedValues[chkbox] == "E") this.chkCycleNew2.Checked = true;
                                if (seperatedValues[chkbox] == "S") this.chkCycleNew3.Checked = true;
                                if (seperatedValues[chkbox] == "B") this.chkCycleNew4.Checked = true;
                                if (seperatedValues[chkbox] == "1") this.chkCycleNew5.Checked = true;
                                if (seperatedValues[chkbox] == "2") this.chkCycleNew6.Checked = true;
                                if (seperatedValues[chkbox] == "3") this.chkCycleNew7.Checked = true;
                                if (seperatedValues[chkbox] == "4") this.chkCycleNew8.Checked = true;
                                if (seperatedValues[chkbox] == "5") this.chkCycleNew9.Checked = true;
                            }
                        }
                    }
                    else
                    {
                        fieldSetFinicial.Attributes.Add("style", "display:none");
                    }
                }

                // "T" shows the tabular grid and any other type the financial grid, using the type
                // read from the header row or the "T" default.
                ShowHideGridview((ReportType == "T" ? false : true));

                if (dtDetail != null && dtDetail.Rows.Count > 0)
                {
                    // Caches the detail rows for later postbacks. AddNewRecord takes the report id
                    // and the next FIELDID from this table, and the key is set to null when the
                    // report has no columns.
                    Session["dt_detail"] = dtDetail;

                    // Copies the table and column of up to the first four detail rows into hidden
                    // fields, and the first row's period range into the hfRowZero fields. With two
                    // rows, First and Second are filled and Third keeps the empty value set at the
                    // top.
                    for (int cl = 0; cl < dtDetail.Rows.Count; cl++)
                    {
                        if (dtDetail.Rows.Count > 0)
                        {
                            this.hfFirstTable.Value = dtDetail.Rows[0]["TableName"].ToString().Trim();
                            this.hfFirstColum.Value = dtDetail.Rows[0]["ColumnName"].ToString().Trim();
                            this.hfRowZeroPeriodFrom.Value = dtDetail.Rows[0]["PERIODFROM"].ToString().Trim();
                            this.hfRowZeroPeriodTo.Value = dtDetail.Rows[0]["PERIODTO"].ToString().Trim();
                        }
                        if (dtDetail.Rows.Count > 1)
                        {
                            this.hfSecondTable.Value = dtDetail.Rows[1]["TableName"].ToString().Trim();
                            this.hfSecondColum.Value = dtDetail.Rows[1]["ColumnName"].ToString().Trim();
                        }
                        if (dtDetail.Rows.Count > 2)
                        {
                            this.hfThirdTable.Value = dtDetail.Rows[2]["TableName"].ToString().Trim();
                            this.hfThirdColum.Value = dtDetail.Rows[2]["ColumnName"].ToString().Trim();
                        }
                        if (dtDetail.Rows.Count > 3)
                        {
                            this.hfFourthTable.Value = dtDetail.Rows[3]["TableName"].ToString().Trim();
                            this.hfFourthColum.Value = dtDetail.Rows[3]["ColumnName"].ToString().Trim();
                        }
                    }


                }
                else
                    Session["dt_detail"] = null;


                // The same detail table feeds whichever grid matches the report type. An empty
                // table binds null so the grid renders nothing.
                if (ReportType == "T")
                {
                    this.gvTabular.DataSource = (dtDetail != null && dtDetail.Rows.Count > 0) ? dtDetail : null;
                    this.gvTabular.DataBind();
                }
                else
                {
                    this.gvDetails.DataSource = (dtDetail != null && dtDetail.Rows.Count > 0) ? dtDetail : null;
                    this.gvDetails.DataBind();
                }

                ds.Dispose();
                dtMaster.Dispose();
                dtDetail.Dispose();

                // Mode "c": the report list stays available and the new-name box is hidden now
                // that a report is on screen.
                EnableDisableControl("c");
            }
            #endregion assign master to detail
        }

        /// <summary>
        /// Maps a table code to its display label, e.g. "EMP_PROS" gives "CAREER" and "DISC" gives
        /// "DISCIPLINE". Any code not listed returns "".
        /// </summary>
        public string GetTableDescription(string TableName)
        {
            switch (TableName)
            {
                case "MEDICAL"://Medical
                    return "MEDICAL";
                case "EMPLOYEE"://Employee
                    return "EMPLOYEE";
                case "EMP_PROS"://Career
                    return "CAREER";
                case "CFG_APPROVAL_VIEW":
                    return "CFG APPROVAL";
                case "EMP_ALW":
                    return "EMPLOYEE ALLOWANCE";
                case "EMPLOYMT"://Employment
                    return "EMPLOYMENT";
                case "EMPMISC":
                    return "EMPLOYEE MISC";
                case "EMP_PAYITEM_MY":
                    return "EMPLOYEE STATUTORY";
                case "EMPSERV"://EmpServ
                    return "EMPSERV PROFILE";
                case "TERMINATION"://Termination
                    return "TERMINATION";
                case "P_HTRX"://Payroll
                    return "PAYROLL TRANSACTION";
                case "EMPLEAVE"://EmpLeave
                    return "EMPLOYEE LEAVE";
                case "EMP_LVTX":
                    return "LEAVE ENTITLE";
                case "EMPCHILD":
                    return "EMPCHILD";
                case "LEAV_TRX":
                    return "LEAVE TRANSACTION";
                case "ACCIDENT"://ACCIDENT
                    return "ACCIDENT";
                case "ASSETS"://ASSETS
                    return "ASSETS";
                case "BENEFIT":
                    return "BENEFIT";
                case "DISC"://DISC
                    return "DISCIPLINE";
                case "EDUCATE"://EDUCATE
                    return "EDUCATION";
                case "ACTIVITY":
                    return "EXTERNAL ACTIVITY";
                case "FAMILY"://FAMILY
                    return "FAMILY";
                case "INSURAN"://INSURAN
                    return "INSURANCE";
                case "JOB_EVAL"://JOB_EVAL
                    return "JOB EVALUATION";
                case "JOB_HIS"://JOB_HIS
                    return "JOB HISTORY";
                case "LOANS"://LOANS
                    return "LOANS";
                case "MEDINFO"://MEDINFO
                    return "MEDICAL RECORD";
                case "MEMBER"://MEMBER
                    return "MEMBERSHIP";
                case "NSMAN"://NSMAN
                    return "NATIONAL SERVICE";
                case "ACHIEVE"://ACHIEVE
                    return "PERSONAL ACHIEVEMENT";
                case "SKILLS"://SKILLS
                    return "SKILL";
                case "TRAINING"://TRAINING
                    return "STAFF TRAINING";
                case "SHARE":
                    return "STOCK OPTION";
                case "VACCINATION":
                    return "OCCUPATIONAL HEALTH RECORDS";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Clears the header-level inputs of both the new-report and edit-row sections. Each
        /// SelectedValue = "" depends on a blank item being present; BindExistingReport inserts one
        /// into the period lists.
        /// </summary>
        protected void ResetFinacial()
        {
            this.txtDescription.Text = "";
            this.ddlNewPeriodFrom.SelectedValue = "";
            this.ddlNewPeriodTo.SelectedValue = "";
            this.ddlRptType.SelectedValue = "";
            this.ddlNewShare.SelectedValue = "";

            chkCycleNew1.Checked = false;
            chkCycleNew2.Checked = false;
            chkCycleNew2.Checked = false;
            chkCycleNew3.Checked = false;
            chkCycleNew4.Checked = false;

            chkCycleNew5.Checked = false;
            chkCycleNew6.Checked = false;
            chkCycleNew7.Checked = false;
            chkCycleNew8.Checked = false;
            chkCycleNew9.Checked = false;

            this.ddlEditFromPeriod.SelectedValue = "";
            this.ddlEditToPeriod.SelectedValue = "";

            this.chkEdit1.Checked = false;
            this.chkEdit2.Checked = false;
            this.chkEdit3.Checked = false;
            this.chkEdit4.Checked = false;
            this.chkEdit5.Checked = false;

            this.chkEditB.Checked = false;
            this.chkEditE.Checked = false;
            this.chkEditM.Checked = false;
            this.chkEditS.Checked = false;
        }

        /// <summary>
        /// Full reset to the no-report state: drops the cached detail rows, rebinds the report and
        /// period lists (which selects the blank report) and clears the header inputs. After that,
        /// ddlRptType is "", so ShowHideGridview receives false and the tabular panel is shown.
        /// Both grids and the reload flag are then cleared.
        /// </summary>
        protected void resetDataNControl()
        {
            Session["dt_detail"] = null;
            BindExistingReport();
            ResetFinacial();
            ShowHideGridview((ddlRptType.SelectedValue == "F" ? true : false));

            this.gvDetails.DataSource = null;
            this.gvDetails.DataBind();
            this.gvTabular.DataSource = null;
            this.gvTabular.DataBind();

            this.hfReloadPage.Value = "";
        }

        /// <summary>
        /// Joins the ticked cycle boxes into a comma list in fixed order M,E,S,B,1,2,3,4,5 and
        /// trims the final comma. For example, boxes 1, 4 and 7 ticked give "M,B,3", and no boxes
        /// give "". BindMainGridview parses this same format back into the boxes.
        /// </summary>
        protected string GetCycle()
        {
            string CycleList = string.Empty;

            //first row
            CycleList += this.chkCycleNew1.Checked ? "M," : "";
            CycleList += this.chkCycleNew2.Checked ? "E," : "";
            CycleList += this.chkCycleNew3.Checked ? "S," : "";
            CycleList += this.chkCycleNew4.Checked ? "B," : "";

            //second row
            CycleList += this.chkCycleNew5.Checked ? "1," : "";
            CycleList += this.chkCycleNew6.Checked ? "2," : "";
            CycleList += this.chkCycleNew7.Checked ? "3," : "";
            CycleList += this.chkCycleNew8.Checked ? "4," : "";
            CycleList += this.chkCycleNew9.Checked ? "5," : "";

            // Removes only the trailing comma; an empty list is returned as is.
            CycleList = (!string.IsNullOrEmpty(CycleList) && CycleList.Length > 0) ? CycleList.Substring(0, CycleList.Length - 1) : CycleList;

            return CycleList;
        }
        #endregion functions

        #region events
        /// <summary>
        /// Rebinds the grid for the newly chosen report and enables preview/save-as only when a
        /// real report, not the blank item, is selected. Errors are shown as a message box rather
        /// than thrown.
        /// </summary>
        protected void ddlReportList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindMainGridview();

                bool isEnable = ddlReportList.SelectedValue == "" ? false : true;
                EnableDisablePreviewSaveAs(isEnable);
            }
            catch (Exception ex)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }
        /// <summary>
        /// Adds one column, described by hidden fields the client fills when a catalogue row is
        /// picked, to the current report. In new mode the same call also creates the report itself.
        /// Returns false and shows the service's warning when the insert reports an error. On
        /// success it rebinds the screen, and in new mode it selects the id the service returned.
        /// </summary>
        private bool AddNewRecord()
        {
            Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter rc = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter();
            base.OpenDB();
            Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errObj = new Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ();

            DataTable dt = new DataTable();
            int fieldID = 0;
            int ReportID = 0;

            // The grid layout is chosen from the current report type before anything is saved.
            ShowHideGridview((ddlRptType.SelectedValue == "F" ? true : false));

            // The report id comes from the cached detail rows when they exist. Otherwise it comes
            // from the list selection, except in new mode, where it stays 0.
            if (Session["dt_detail"] != null)
            {
                dt = (DataTable)Session["dt_detail"];
                ReportID = Convert.ToInt32(dt.Rows[0]["REPORTID"]);
            }
            else
            {
                // An empty table with the detail schema, so the FIELDID step below finds no rows
                // and the first column gets FIELDID 0.
                dt = CreateEmptyRow();
                if (ddlReportList.SelectedValue != string.Empty && this.btnNewQuery.CommandArgument != "addnew")
                {
                    ReportID = Convert.ToInt32(ddlReportList.SelectedValue);
                }
            }

            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = GetAccessTokenDB();

            // The next FIELDID is the last cached row's FIELDID plus one, for example 5 giving 6,
            // so it depends on the order in which the rows were returned. The same rule applies to
            // both report types, and any other type leaves fieldID at 0.
            if (ddlRptType.SelectedValue == "T")
            {
                if (dt.Rows.Count > 0)
                {
                    fieldID = Convert.ToInt16(dt.Rows[dt.Rows.Count - 1]["FIELDID"]) + 1; // get lastest fieldID
                }
            }
            if (ddlRptType.SelectedValue == "F")
            {
                if (dt.Rows.Count > 0)
                {
                    fieldID = Convert.ToInt16(dt.Rows[dt.Rows.Count - 1]["FIELDID"]) + 1; // get lastest fieldID
                }
            }

            Lorrerex.eSolution.ePayroll.BO.ReportDetail ReportObj = new Lorrerex.eSolution.ePayroll.BO.ReportDetail();
            // The report name is sent only while a new report is pending. For existing reports the
            // name field is not set here.
            if (this.btnNewQuery.CommandArgument == "addnew")
            {
                ReportObj.ReportMain.Name = txtNewQueryName.Text;
            }

            ReportObj.ReportMain.Type = ddlRptType.SelectedValue;
            ReportObj.ReportMain.Selection = "";
            ReportObj.ReportMain.Description = txtDescription.Text;
            // The financial period range comes from the hidden fields that BindMainGridview fills,
            // and the cycle from GetCycle.
            ReportObj.ReportMain.FPERIODFROM = hfNewPeriodFrom.Value;
            ReportObj.ReportMain.FPERIODTO = hfNewPeriodTo.Value;
            ReportObj.ReportMain.FCYCLE = GetCycle();
            // Share value "1" means shared; any other value, including blank, means not shared.
            ReportObj.ReportMain.IsShared = (ddlNewShare.SelectedValue == "1" ? true : false);

            // "mainsave" marks a header-only save: IsAddNewRow "F" and width 0. CommandArgument is
            // kept in view state, so once set the value stays on later postbacks.
            if (this.btnSaveQuery.CommandArgument == "mainsave")
            {
                ReportObj.ReportMain.IsAddNewRow = "F";
                hfLenght.Value = "0";
            }


            Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient ReportDetailBAL = new Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient();
            ReportObj.ReportMain.ID = ReportID;
            ReportObj.ReportMain.User.UserID = EPayrollSession.sUserId;
            ReportObj.FieldId = fieldID;

            // The six arithmetic markers are stored uppercased, the same form BindHeaderTable
            // keeps them in. Every other description is stored exactly as the client sent it.
            string ColumnDescription = hfColumnDescr.Value.ToUpper();
            if (ColumnDescription == "TWO_COLUMN_ADD" || ColumnDescription == "TWO_COLUMN_MINUS" || ColumnDescription == "TWO_COLUMN_MULTIPLY" || ColumnDescription == "TWO_COLUMN_DIVISION" || ColumnDescription == "SUB_COLUMN_ADD" || ColumnDescription == "SUB_COLUMN_MINUS")
                ReportObj.ColumnDescr = ColumnDescription;
            else
                ReportObj.ColumnDescr = hfColumnDescr.Value;

            // hfLenght must hold an integer within Int16 range; an empty value makes
            // Convert.ToInt16 throw FormatException.
            ReportObj.Width = Convert.ToInt16(hfLenght.Value);

            ReportObj.PeriodFrom.Value = "";
            ReportObj.PeriodTo.Value = "";

            ReportObj.Cycle.Code = "";
            ReportObj.UserSQL = "";
            ReportObj.CodeFlag = "0";
            ReportObj.Header = this.hfHeader.Value;

            // With the "ALL" catalogue selected, the table comes from the picked row's own table
            // name rather than from the catalogue selection.
            if (hfTableSelected.Value == "ALL")
                ReportObj.TableName = hfTableName.Value;
            else
                ReportObj.TableName = hfTableSelected.Value;

            ReportObj.ColumnName = this.hfCode.Value;
            ReportObj.FieldType = hfDataType.Value;

            ReportObj.DelFlag = "0";

            // The FULL column of EMP_LVTX is saved against table EMPENT instead.
            if (ReportObj.TableName == "EMP_LVTX" && ReportObj.ColumnName == "FULL")
            {
                ReportObj.TableName = "EMPENT";
            }
            //assign para to ReportMain and ReportDetail
            if (ddlRptType.SelectedValue == "F")
            {
                if (ReportObj.ColumnName == "BONUSEMPLOYEECPF" || ReportObj.ColumnName == "BONUSEMPLOYERCPF" || ReportObj.ColumnName == "BONUS_NETT_WAGE")
                    ReportObj.Cycle.Code = "B";
                else if (ReportObj.ColumnName == "SPECIALEMPLOYEECPF" || ReportObj.ColumnName == "SPECIALEMPLOYERCPF" || ReportObj.ColumnName == "SPECIAL_NETT_WAGE")
                    ReportObj.Cycle.Code = "S";
            }

            // Counts how often this column name already appears in the report. Any repeat sets
            // ColumnMFlag to "1".
            int columnRepeatCount = rc.GetColumnCount(ref DbConn, false, ReportObj.ColumnName, ReportID);
            ReportObj.ColumnMFlag = columnRepeatCount > 0 ? "1" : "0";

            errObj = ReportDetailBAL.InsertNewRecordReportWriter(ReportObj, aToken);

            // A non-empty ERROR_MSG1 means the insert was rejected; the message is shown as a
            // warning and nothing is rebound.
            if (errObj.ERROR_MSG1 != string.Empty)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Warning, errObj.ERROR_MSG1, false, null);
                return false;
            }
            else
            {
                // In new mode the list is rebound first so the new report exists in it. ERROR_MSG3
                // is then selected as the new report id and the add-new flag is cleared before the
                // grid refresh.
                if (this.btnNewQuery.CommandArgument == "addnew")
                {
                    this.BindExistingReport();
                    ddlReportList.SelectedValue = errObj.ERROR_MSG3;
                    btnNewQuery.CommandArgument = "";
                }
                this.BindMainGridview();
                return true;
            }
        }
        protected void gvCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows get the hover highlight; header and footer rows have DataItemIndex
            // -1.
            if (e.Row.DataItemIndex != -1)
            {
                e.Row.Attributes.Add("onmouseover", "currentcolor=style.backgroundColor;style.cursor='pointer';style.backgroundColor='#F6F6F3'");
                e.Row.Attributes.Add("onmouseout", "style.backgroundColor=currentcolor");
            }
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            AddNewRecord();
        }
        /// <summary>
        /// Sets the header-only save flag before calling AddNewRecord, and shows the update message
        /// only when the save succeeded.
        /// </summary>
        protected void btnSaveQuery_Click(object sender, EventArgs e)
        {
            this.btnSaveQuery.CommandArgument = "mainsave";
            if (AddNewRecord())
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
            }
        }

        /// <summary>
        /// Deletes the whole selected report. Nothing is deleted when the blank item is selected,
        /// but the page is still reset. On an exception the reset in finally is skipped, the
        /// exception propagates, and the select-mode call after the block is not reached.
        /// </summary>
        protected void btnDeleteQuery_Click(object sender, EventArgs e)
        {
            int rIndex = 0;
            bool isError = false;

            try
            {
                if (ddlReportList.SelectedValue != string.Empty)
                {
                    Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = GetAccessTokenDB();
                    Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj = new Lorrerex.eSolution.ePayroll.BO.ReportMain();
                    ReportObj.ID = Convert.ToInt32(ddlReportList.SelectedValue);
                    rIndex = ddlReportList.SelectedIndex;

                    Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient ReportDetailBAL = new Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient();
                    ReportDetailBAL.DeleteByReportID(ReportObj, aToken);
                }
            }
            catch (Exception ex)
            {
                isError = true;
                throw ex;
            }
            finally
            {
                if (!isError)
                    this.resetDataNControl();
            }
            this.EnableDisableControl("s");
        }

        /// <summary>
        /// Switches to new-report mode. The flag is set first; the list is then hidden via mode "n"
        /// and everything is reset. Because this handler runs after Page_Load, re-enabling
        /// ddlRptType here overrides the disable done there, and the type defaults to tabular with
        /// the financial fieldset hidden.
        /// </summary>
        protected void btnNewQuery_Click(object sender, EventArgs e)
        {
            this.btnNewQuery.CommandArgument = "addnew"; //Controlling of radiobox + Reset all control

            EnableDisablePreviewSaveAs(false);
            this.EnableDisableControl("n");
            this.resetDataNControl();

            ddlRptType.Enabled = true;
            ddlRptType.SelectedValue = "T";
            fieldSetFinicial.Attributes.Add("style", "display:none");
            this.txtNewQueryName.Text = "";
            this.txtNewQueryName.Focus();
        }

        /// <summary>
        /// Back to select mode with cleared data. The add-new flag is dropped so BindMainGridview
        /// treats the blank selection as empty again.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            this.EnableDisableControl("s");
            this.resetDataNControl();
            this.btnNewQuery.CommandArgument = "";
        }

        /// <summary>
        /// Copies the selected report under a new name, description, type and share flag through
        /// SaveAsNewRpt. Financial copies also take the save-as period range and cycle. The page
        /// resets only when the service returns true; exceptions are shown as an error message.
        /// </summary>
        protected void btnSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                string ReportId = ddlReportList.SelectedValue;
                string ReportName = txtSaveAsReportName.Text;
                string ReportDescr = txtSaveAsReportDescr.Text;
                string ReportType = ddlSaveAsRptType.SelectedValue;
                string IsShared = ddlSaveAsIsShared.SelectedValue;

                string PeriodFrom = "";
                string PeriodTo = "";
                string Cycle = "";

                if (ReportType == "F")
                {
                    PeriodFrom = ddlSaveAsPeriodFrom.SelectedValue;
                    PeriodTo = ddlSaveAsPeriodTo.SelectedValue;

                    // Each ticked box appends ",code" and Substring(1) then drops the leading
                    // comma. Ticking M and B builds ",M,B" and gives "M,B", the same format
                    // GetCycle produces.
                    if (chkSaveAsM.Checked) Cycle += ",M";
                    if (chkSaveAsE.Checked) Cycle += ",E";
                    if (chkSaveAsS.Checked) Cycle += ",S";
                    if (chkSaveAsB.Checked) Cycle += ",B";
                    if (chkSaveAs1.Checked) Cycle += ",1";
                    if (chkSaveAs2.Checked) Cycle += ",2";
                    if (chkSaveAs3.Checked) Cycle += ",3";
                    if (chkSaveAs4.Checked) Cycle += ",4";
                    if (chkSaveAs5.Checked) Cycle += ",5";


                    if (!string.IsNullOrEmpty(Cycle))
                        Cycle = Cycle.Substring(1, Cycle.Length -1);
                }

                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AToken = GetAccessTokenDB();
                Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient ReportMainBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();

                bool isSuccess = ReportMainBAL.SaveAsNewRpt(ReportId, ReportName, ReportDescr, ReportType, IsShared, PeriodFrom, PeriodTo, Cycle, sUserId, AToken);

                if (isSuccess)
                {
                    this.resetDataNControl();
                    this.EnableDisableControl("s");
                    MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                }
            }
            catch (Exception ex)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Prepares and opens the report output. It saves the chosen grouping, sorting and
        /// page-break option to the report, resolves period and cycle, writes the options the
        /// report page reads into Session, moves the user-defined rows into the report detail,
        /// loads the report's SQL fields and redirects.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.hfReloadPage.Value == "T")
                {
                    this.BindMainGridview();
                    this.hfReloadPage.Value = "";
                }



                Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj = new Lorrerex.eSolution.ePayroll.BO.ReportMain();
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = GetAccessTokenDB();
                // The report id is converted with Convert.ToInt16 for the service object and with
                // int.Parse for the adapter profile below.
                ReportObj.ReportID = Convert.ToInt16(this.ddlReportList.SelectedValue);
                ReportObj.ID = Convert.ToInt16(this.ddlReportList.SelectedValue);

                Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient ReportDetailBAL = new Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient();
                // Group-by choices are persisted as dropdown indexes, the same form ddlSortBind
                // returns and troubleshoot restores with SelectedIndex. The Session keys further
                // down take the item values instead.
                ReportObj.FirstGroupBy = ddlGroupby1.SelectedIndex.ToString();
                ReportObj.SecondGroupBy = ddlGroupby2.SelectedIndex.ToString();
                ReportObj.ThirdGroupBy = ddlGroupby3.SelectedIndex.ToString();
                ReportObj.ForthGroupBy = ddlGroupby4.SelectedIndex.ToString();
                ReportObj.FirstSortBy = hfSort1.Value;
                ReportObj.SecondSortBy = hfSort2.Value;
                ReportObj.ThirdSortBy = hfSort3.Value;
                ReportObj.ForthSortBy = hfSort4.Value;
                // "rdo" is read from the posted request fields by name. Values other than rdo1 to
                // rdo4 leave Rdo unset.
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo1") ReportObj.Rdo = "rdo1";
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo2") ReportObj.Rdo = "rdo2";
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo3") ReportObj.Rdo = "rdo3";
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo4") ReportObj.Rdo = "rdo4";

                Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient ReportMainBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();
                ReportMainBAL.UpdateReportWriterPreviewFilter(ReportObj, aToken);

                Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem wp = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();
                wp.sCountryCode = COUNTRYCODE;
                wp.UserId = EPayrollSession.sUserId;
                wp.ReportId = int.Parse(ddlReportList.SelectedValue);

                string Cycle = "";
                string TmpCycle = "";
                // Selected cycle values are joined with "','" and the last three characters are
                // cut. Choosing values M and B gives "M','B', " before the cut and "M','B" after
                // it, which becomes 'M','B' once wrapped in single quotes.
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Selected)
                    {
                        TmpCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                        Cycle += TmpCycle;   // for Monthly selection
                    }
                }

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Selected)
                    {
                        TmpCycle = ckbCycle2.Items[j].Value.ToString() + "','";
                        Cycle += TmpCycle;   // for excep/supplem/special/bonus
                    }
                }

                // A single selection such as "M','" (length 4) becomes "M". No selection leaves ""
                // untouched.
                if (Cycle.Length > 3)
                {
                    Cycle = Cycle.Substring(0, Cycle.Length - 3);
                }

                // Builds the readable counterpart from the item texts joined by "/", dropping the
                // last slash.
                string CycleDesc = "";
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Selected)
                    {
                        CycleDesc += ckbCycle1.Items[i].Text.ToString() + "/";
                    }
                }

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Selected)
                    {
                        CycleDesc += ckbCycle2.Items[j].Text.ToString() + "/";
                    }
                }

                if (CycleDesc.Length > 1)
                {
                    CycleDesc = CycleDesc.Substring(0, CycleDesc.Length - 1);
                }

                base.OpenDB();
                Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter rw = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter();

                //Get date and description (MM/YYYY) of preview from 'ReportDetail' table
                //Default value set in Control.Visible = false (Moved from codebehind to controls.aspx) 
                //Below setting only for financial
                Session["RPTTYPE"] = !string.IsNullOrEmpty(ddlRptType.SelectedValue) ? ddlRptType.SelectedValue.Trim() : "T";

                if (Session["RPTTYPE"] != null && Session["RPTTYPE"].ToString() == "F")
                {
                    // Financial reports take their range from stored data. The header's
                    // FPERIODFROM/FPERIODTO are used when both are set, otherwise the first
                    // ReportDetail row's PERIODFROM/PERIODTO. If both are blank a warning is
                    // shown, the loading bar is hidden and preview stops. isSuccess reflects only
                    // the second call.
                    bool isSuccess = rw.OpenReportMainByFilter(ref DbConn, false, wp, "CHECKPRINTOKRPTYPE");
                    isSuccess = rw.GetReportDetailPeriodFromTo(ref DbConn, false, wp, "ReportDetail");

                    if (isSuccess && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"] != null && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString())
                            && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString()))
                        {
                            Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString();
                            Session["sPeriodTo"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString();
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString())
                                && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString()))
                            {
                                Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString();
                                Session["sPeriodTo"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString();
                            }
                            else
                            {
                                this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period from and to cannot be blank!", false, null);
                                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "a", "javascript:HideLoadingBar()", true);
                                return;
                            }
                        }

                        // A stored comma list such as "M,B" is rewritten to "M','B" so it matches
                        // the tabular cycle format above. A single code is used unchanged, and the
                        // text key simply repeats the codes.
                        string FirstGroupDesc = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();

                        if (FirstGroupDesc.Contains(","))
                            Session["sCycle"] = FirstGroupDesc.Replace(",", "','");
                        else
                        Session["sCycle"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();
                        Session["sCycleText"] = Session["sCycle"];
                    }
                }
                else
                {
                    // Tabular preview uses the single period chosen in ddlPeriod as both ends of
                    // the range.
                    Session["sPeriodFrom"] = ddlPeriod.SelectedItem.Value.ToString();
                    Session["sPeriodTo"] = ddlPeriod.SelectedItem.Value.ToString();
                    Session["sCycle"] = Cycle;
                    Session["sCycleText"] = CycleDesc;
                }

                Session["sGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString();
                Session["sGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString();
                Session["sGroupDesc1"] = ddlGroupby1.SelectedItem.Text.Trim();
                Session["sGroupDesc2"] = ddlGroupby2.SelectedItem.Text.Trim();
                Session["sGroupby3"] = ddlGroupby3.SelectedItem.Value.ToString();
                Session["sGroupby4"] = ddlGroupby4.SelectedItem.Value.ToString();
                Session["sGroupDesc3"] = ddlGroupby3.SelectedItem.Text.Trim();
                Session["sGroupDesc4"] = ddlGroupby4.SelectedItem.Text.Trim();

                Session["sOrderby1"] = hfSortVal1.Value;
                Session["sOrderby2"] = hfSortVal2.Value;
                Session["sOrderby3"] = hfSortVal3.Value;
                Session["sOrderby4"] = hfSortVal4.Value;

                Session["SubTotal"] = this.chkSubTotal.Checked ? "1" : "0";
                Session["sUserId"] = EPayrollSession.sUserId;
                // The report-type option is sent only when at least one of the first two group-by
                // values is non-blank. The third and fourth are not tested.
                Session["sReportType"] = (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "") ? "" : ddlReportType.SelectedItem.Value.ToString();
                Session["sGrandTotal"] = this.chbGrandTotal.Checked ? "1" : "0";
                Session["ReportWriterExcludeHeaderTextExport"] = this.chkExcludeHeadTextEx.Checked ? "1" : "0";
                Session["ReportWriterRetrieveLatestRecord"] = this.chkRetrieveLatestRecord.Checked ? "1" : "0";

                Session["IncludeZero"] = this.chkIncludeZero.Checked ? "1" : "0";
                Session["ExcludeZeroValue"] = this.chkExcludeZeroVal.Checked ? "1" : "0";
                // ReportWriterReport reads these two as ReportWriterIndex sets them; this page has neither option.
                Session["IncludeDataBeforeHired"] = "0";
                Session["PrintAllEmployees"] = "0";

                // All four page-break keys are cleared, then only the one matching the posted
                // radio value is set to "1".
                Session["NewPage1"] = null;
                Session["NewPage2"] = null;
                Session["NewPage3"] = null;
                Session["NewPage4"] = null;

                if (Request.Params["rdo"] == null)
                {
                    Session["NewPage1"] = null;
                    Session["NewPage2"] = null;
                    Session["NewPage3"] = null;
                    Session["NewPage4"] = null;
                }
                else if (Request.Params["rdo"].ToString() == "rdo1") Session["NewPage1"] = "1";
                else if (Request.Params["rdo"].ToString() == "rdo2") Session["NewPage2"] = "1";
                else if (Request.Params["rdo"].ToString() == "rdo3") Session["NewPage3"] = "1";
                else if (Request.Params["rdo"].ToString() == "rdo4") Session["NewPage4"] = "1";

                // Builds a comma list of the ticked resignation options in the order CM, CY, PY.
                // All three ticked gives "CM,CY,PY", CY and PY gives "CY,PY", and PY alone gives
                // "PY". Nothing ticked leaves null.
                Session["sIncludeResign"] = null;
                if (rbCurMthResign.Checked) Session["sIncludeResign"] = "CM";
                if (rbCurYearResign.Checked && rbCurMthResign.Checked) Session["sIncludeResign"] = "CM,CY";
                else if (rbCurYearResign.Checked) Session["sIncludeResign"] = "CY";
                if (Session["sIncludeResign"] != null && !string.IsNullOrEmpty(Session["sIncludeResign"].ToString()) && rbPastYearResign.Checked) Session["sIncludeResign"] = Session["sIncludeResign"].ToString() + ",PY";
                else if (rbPastYearResign.Checked) Session["sIncludeResign"] = "PY";

                Session["sReportId"] = ddlReportList.SelectedValue.ToString();
                // The title is the list text of the report followed by its description in
                // parentheses, e.g. "Payroll Summary(Monthly)".
                Session["ReportTitle"] = ddlReportList.SelectedItem.Text.ToString() + "(" + txtDescription.Text.ToString() + ")";

                // The from/to field table is stored in Session only when SelectDateFromAndDateTo
                // reports success.
                bool isFromToField = rw.SelectDateFromAndDateTo(ref DbConn, false, wp, "dtFromToField", Session["sReportId"].ToString()); // if Period From and Period To is Selected 
                if (isFromToField) Session["dtFromToField"] = DbConn.dbDataSet.Tables["dtFromToField"];

                // Same import-then-delete pair as the troubleshoot loop, here with the "IN"
                // filter. The rows are copied into the report detail before the filter delete
                // runs.
                rw.ImportToRptDtlTable(ref DbConn, false, wp, "IN");
                rw.DeleteReportDetailByFilter(ref DbConn, false, wp, "IN");

                //get selected field
                DataSet dsSqlQuery = ReportDetailBAL.LoadUserDefinedQuery(ReportObj, aToken);

                Session["dtSQLField"] = dsSqlQuery.Tables[0];
                dsSqlQuery = null;
                // The database is closed before redirecting. The session keys set above are the
                // whole hand-off to the report page, which is opened with empty filter parameters.
                base.CloseDB();

                Session["CallFromNewReportWriter"] = "1";

                // ReportWriterReport reads both filter values from the query string, as ReportWriterIndex passes them; this page filters on no date column.
                Response.Redirect("ReportWriterReport.aspx?sGVFilteredDateCol=&sDdlFilter=");
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }
        /// <summary>
        /// Redraws the grid, e.g. after rows were edited on the client through SaveRow.
        /// </summary>
        protected void btnUpdateRow_Click(object sender, EventArgs e)
        {
            this.BindMainGridview();
        }

        /// <summary>
        /// AJAX reorder: maps each 1-based position to the auto id at that index and sends the map
        /// to UpdateFieldIDByAutoID. For autoid [42,17,30] it sends {1:42, 2:17, 3:30}. sortedIDs
        /// only sets the count, so autoid must be at least as long.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod()]
        public static void Reorder(int[] sortedIDs, int[] autoid)
        {
            Dictionary<int, int> Order = new Dictionary<int, int>();
            int Key = 0;
            for (int index = 0; index < sortedIDs.Length; index++)
            {
                Key = index + 1;
                Order.Add(Key, autoid[index]);
            }

            // Static web methods have no page instance, so the access token is built by hand from
            // session values instead of through GetAccessTokenDB.
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            aToken.SqlServer = EPayrollSession.SqlServerName;
            aToken.CompanyKey = LoginSession.Company;
            aToken.User = EPayrollSession.Empno;
            aToken.IsEncrypt = EPayrollSession.IsEncrypt;

            Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient ReportDetailBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();
            ReportDetailBAL.UpdateFieldIDByAutoID(Order, aToken);
        }

        /// <summary>
        /// AJAX save of one report column from a client dictionary. It returns "success", "error"
        /// when a calculation source column cannot be found, or the exception message from the
        /// update. Every key read here must be present; a missing key throws KeyNotFoundException
        /// before the try block.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod()]
        public static string SaveRow(Dictionary<string, Object> param)
        {
            bool isSuccess = true;

            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            aToken.SqlServer = EPayrollSession.SqlServerName;
            aToken.CompanyKey = LoginSession.Company;
            aToken.User = EPayrollSession.Empno;
            aToken.IsEncrypt = EPayrollSession.IsEncrypt;

            Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient ReportDetailBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();
            Lorrerex.eSolution.ePayroll.BO.ReportDetail ReportObj = new Lorrerex.eSolution.ePayroll.BO.ReportDetail();

            ReportObj.Id = Convert.ToInt32(param["ID"]);
            ReportObj.ColumnDescr = param["DESC"].ToString();
            ReportObj.Header = param["HEADER"].ToString();
            ReportObj.Width = Convert.ToInt16(param["WIDTH"]);
            ReportObj.UserSQL = param["FILTER"].ToString();
            ReportObj.CodeFlag = param["FORMAT"].ToString();//0-code; 1-decode
            ReportObj.FieldId = Convert.ToInt32(param["FIELDID"]);

            // For a calculated field ("T") the description is uppercased and FROMPERIOD/TOPERIOD
            // carry the FIELDIDs of the two source columns. For any other field they are a period
            // range.
            if (param["FieldCalculation"].ToString() == "T")
            {
                ReportObj.ColumnDescr = ReportObj.ColumnDescr.ToUpper();
                ReportObj.ColFrom = param["FROMPERIOD"].ToString();
                ReportObj.ColTo = param["TOPERIOD"].ToString();
            }
            else
            {
                ReportObj.PeriodFrom.Value = param["FROMPERIOD"].ToString();
                ReportObj.PeriodTo.Value = param["TOPERIOD"].ToString();
            }

            // Flags equal to "1" select cycles. They are joined in the order 1,2,3,4,5,B,E,M,S,
            // which differs from GetCycle's order: C2 and M give "2,M".
            string c1 = param["C1"].ToString();
            string c2 = param["C2"].ToString();
            string c3 = param["C3"].ToString();
            string c4 = param["C4"].ToString();
            string c5 = param["C5"].ToString();
            string b = param["B"].ToString();
            string e = param["E"].ToString();
            string m = param["M"].ToString();
            string s = param["S"].ToString();

            string cyc = string.Empty;

            //first row
            cyc += c1 == "1" ? "1," : "";
            cyc += c2 == "1" ? "2," : "";
            cyc += c3 == "1" ? "3," : "";
            cyc += c4 == "1" ? "4," : "";

            //second row
            cyc += c5 == "1" ? "5," : "";
            cyc += b == "1" ? "B," : "";
            cyc += e == "1" ? "E," : "";
            cyc += m == "1" ? "M," : "";
            cyc += s == "1" ? "S," : "";


            cyc = (!string.IsNullOrEmpty(cyc) && cyc.Length > 0) ? cyc.Substring(0, cyc.Length - 1) : cyc;

            ReportObj.Cycle.Code = cyc;


            // Non-empty dates are parsed with the current culture and stored as MM-dd-yyyy; an
            // unparsable value throws.
            if (param["FromDate"].ToString() != "")
            {
                ReportObj.DateFrom = Convert.ToDateTime(param["FromDate"].ToString()).ToString("MM-dd-yyyy");
            }
            if (param["ToDate"].ToString() != "")
            {
                ReportObj.DateTo = Convert.ToDateTime(param["ToDate"].ToString()).ToString("MM-dd-yyyy");
            }

            ReportObj.AllowAmtType = param["ddlAllowAmtType"].ToString();

            // Checks a calculated field before saving: each source FIELDID must resolve to a
            // column name within the report. Otherwise "error" is returned after closing the
            // connection this method opens from Session["DbToken"].
            if (param["FieldCalculation"].ToString() == "T")
            {
                Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter rc = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter();
                Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem wp = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();

                Lorrerex.DbUtil.DbConnect DbConn = new DbConnect();
                DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

                wp.ReportId = Convert.ToInt32(param["ReportId"]);
                wp.FieldId = Convert.ToInt32(ReportObj.ColFrom);
                string colname = rc.GetColumnValueByRptIdFieldId(ref DbConn, false, wp, "ColumnName");
                if (string.IsNullOrEmpty(colname))
                {
                    DbConn.CloseConnection();
                    return "error";
                }
                wp.FieldId = Convert.ToInt32(ReportObj.ColTo);
                colname = rc.GetColumnValueByRptIdFieldId(ref DbConn, false, wp, "ColumnName");
                if (string.IsNullOrEmpty(colname))
                {
                    DbConn.CloseConnection();
                    return "error";
                }

                DbConn.CloseConnection();
            }
            

            // Only exceptions from the update are caught; their message is returned to the client
            // in place of "success".
            try
            {
                ReportDetailBAL.UpateByID(ReportObj, aToken);
            }
            catch (Exception ex)
            {
                isSuccess = false;
                return ex.Message;
            }
            if (isSuccess) return "success";
            else return "error";
        }//Ajax Call

        /// <summary>
        /// AJAX loader for the sort/group dialog. Each entry carries a detail column as
        /// Code=TABLENAME and Desc=COLUMNNAME. The first entry also carries the saved group-by and
        /// sort-by indexes, with blanks sent as "0", and a "T" in whichever r flag matches the
        /// saved page-break value.
        /// </summary>
        [WebMethod]
        public static List<RwCode> ddlSortBind(Dictionary<string, Object> param)
        {
            int ReportID = Convert.ToInt32(param["REPORTID"]);

            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            aToken.SqlServer = EPayrollSession.SqlServerName;
            aToken.CompanyKey = LoginSession.Company;
            aToken.User = EPayrollSession.Empno;
            aToken.IsEncrypt = EPayrollSession.IsEncrypt;


            List<RwCode> rc = new List<RwCode>();
            Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient ReportDetailBAL = new Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient();

            Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj = new Lorrerex.eSolution.ePayroll.BO.ReportMain();
            ReportObj.ID = ReportID;
            ReportObj.ReportID = ReportID;

            DataSet ds = ReportDetailBAL.LoadSortBy(ReportObj, aToken);

            DataTable dtDetail = new DataTable();
            dtDetail = ds.Tables[0];

            for (int i = 0; i < dtDetail.Rows.Count; i++)
            {
                RwCode rw = new RwCode();
                rw.Code = dtDetail.Rows[i]["TABLENAME"].ToString().Trim();
                rw.Desc = dtDetail.Rows[i]["COLUMNNAME"].ToString().Trim();
                rc.Add(rw);
            }

            dtDetail.Dispose();
            dtDetail = new DataTable();
            dtDetail = ds.Tables[1];

            rc[0].g1 = dtDetail.Rows[0]["FirstGroupBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["FirstGroupBy"].ToString();
            rc[0].g2 = dtDetail.Rows[0]["SecondGroupBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["SecondGroupBy"].ToString();
            rc[0].g3 = dtDetail.Rows[0]["ThirdGroupBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["ThirdGroupBy"].ToString();
            rc[0].g4 = dtDetail.Rows[0]["ForthGroupBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["ForthGroupBy"].ToString();

            rc[0].s1 = dtDetail.Rows[0]["FirstSortBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["FirstSortBy"].ToString();
            rc[0].s2 = dtDetail.Rows[0]["SecondSortBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["SecondSortBy"].ToString();
            rc[0].s3 = dtDetail.Rows[0]["ThirdSortBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["ThirdSortBy"].ToString();
            rc[0].s4 = dtDetail.Rows[0]["ForthSortBy"].ToString().Trim() == string.Empty ? "0" : dtDetail.Rows[0]["ForthSortBy"].ToString();

            if (dtDetail.Rows[0]["Rdo"].ToString() == "rdo1") rc[0].r1 = "T";
            if (dtDetail.Rows[0]["Rdo"].ToString() == "rdo2") rc[0].r2 = "T";
            if (dtDetail.Rows[0]["Rdo"].ToString() == "rdo3") rc[0].r3 = "T";
            if (dtDetail.Rows[0]["Rdo"].ToString() == "rdo4") rc[0].r4 = "T";

            return rc;
        }

        /// <summary>
        /// JSON shape returned by ddlSortBind: Code and Desc are filled per column, while g1–g4,
        /// s1–s4 and r1–r4 are set only on the first element.
        /// </summary>
        public class RwCode
        {
            public string Code { get; set; }
            public string Desc { get; set; }
            public string g1 { get; set; }
            public string g2 { get; set; }
            public string g3 { get; set; }
            public string g4 { get; set; }
            public string s1 { get; set; }
            public string s2 { get; set; }
            public string s3 { get; set; }
            public string s4 { get; set; }
            public string r1 { get; set; }
            public string r2 { get; set; }
            public string r3 { get; set; }
            public string r4 { get; set; }
        }

        /// <summary>
        /// Zero-row table with the detail columns, used by AddNewRecord when no detail rows are
        /// cached so that the FIELDID lookup finds nothing.
        /// </summary>
        private DataTable CreateEmptyRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("REPORTID", typeof(int));
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("FIELDID", typeof(int));
            dt.Columns.Add("COLUMNDESCR", typeof(string));
            dt.Columns.Add("WIDTH", typeof(string));
            dt.Columns.Add("PERIODFROM", typeof(string));
            dt.Columns.Add("PERIODTO", typeof(string));
            dt.Columns.Add("Cycle", typeof(string));
            dt.Columns.Add("USERSQL", typeof(string));
            dt.Columns.Add("CODEFLAG", typeof(string));
            dt.Columns.Add("FROMAT", typeof(string));
            dt.Columns.Add("HEADER", typeof(string));
            dt.Columns.Add("TABLENAME", typeof(string));
            dt.Columns.Add("COLUMNNAME", typeof(string));
            dt.Columns.Add("DATATYPE", typeof(string));
            dt.Columns.Add("FIELDTYPE", typeof(string));

            return dt;
        }

        /// <summary>
        /// Deletes one report column by its auto id within the selected report. A blank
        /// hfDeleteRowID returns silently. The success message is skipped when hfDontShowAgain is
        /// "T", and the cache is cleared before rebinding so the next add reads fresh rows.
        /// </summary>
        public void btnRowDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB aToken;
                Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj = new Lorrerex.eSolution.ePayroll.BO.ReportMain();

                aToken = GetAccessTokenDB();

                if (hfDeleteRowID.Value != string.Empty)
                    ReportObj.ID = Convert.ToInt32(hfDeleteRowID.Value);
                else
                    return;

                ReportObj.ReportID = Convert.ToInt32(ddlReportList.SelectedValue);

                Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient ReportDetailBAL = new Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient();
                ReportDetailBAL.DeleteByAutoID(ReportObj, aToken);

                if (hfDontShowAgain.Value != "T")
                    this.MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);

                Session["dt_detail"] = null;
                this.BindMainGridview();
            }
            catch (Exception ex)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Reloads the column catalogue for the table the client wrote into hfTableSelected.
        /// </summary>
        protected void btnLoadTable_Click(object sender, EventArgs e)
        {
            this.BindHeaderTable();
        }

        /// <summary>
        /// Replays every tabular and financial template of the user through the same adapter steps
        /// as preview. It records OK or FAIL per report for the OpenTempTransTable and
        /// OpenEmpTraxTable steps and sends the log as an Excel attachment. blnSQLExecution is set
        /// to true just above the check.
        /// </summary>
        protected void btnTroubleshoot_Click(object sender, EventArgs e)
        {
            bool blnSQLExecution = true;
            if (blnSQLExecution)
            {
                //Step1. Get all Excel report lists from ReportMain
                Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter adt = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter();
                Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem rwch = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();

                rwch.sCountryCode = COUNTRYCODE;
                rwch.UserId = this.sUserId;
                // Both types are given in the quoted-list form used for cycles, so they read as
                // 'T','F' once wrapped in quotes.
                rwch.ReportType = "T','F";
                rwch.sCountryCode = COUNTRYCODE;

                //Step2. Get T_USER_DEFINED_QUERY fields and execute SQLString
                base.OpenDB();

                DataTable dt = new DataTable();
                DataTable logdt = new DataTable();

                logdt.Columns.Add("Message");
                logdt.Columns.Add("Status");
                logdt.Columns.Add("ReportID");
                DataRow logdr = null;


                adt.OpenReportListTableForPrint(ref DbConn, false, rwch, "ReportMain");
                // A copy is iterated because DbConn's tables are cleared at the end of every pass.
                dt = DbConn.dbDataSet.Tables["ReportMain"].Copy();

                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    DataRow dr = dt.Rows[r];

                    rwch.ReportId = int.Parse(dr["ReportId"].ToString());

                    adt.ImportToRptDtlTable(ref DbConn, false, rwch, ""); // move user defined row on slected report to report detail
                    adt.DeleteReportDetailByFilter(ref DbConn, false, rwch, ""); // remove selected rows on user defined
                    bool NullCheckOpenReportDetailTempTable = adt.OpenReportDetailTempTable(ref DbConn, false, rwch, "ReportDetail", "NullCheckDataTable");
                    bool isSuccess1 = adt.OpenReportDetailTempTable(ref DbConn, false, rwch, "ReportDetail", "NullCheckDataTable"); // get all data from report detail tempelate 

                    // The new table gets one blank row at index 0 and then one row per
                    // ReportDetail row at indexes 1..n. Dropdown index 0 is therefore empty and
                    // index k is detail row k-1, which lines up with saved sort indexes where "0"
                    // means none.
                    DataTable NullCheck = new DataTable();
                    if (NullCheck.Rows.Count == 0)
                    {
                        NullCheck.Columns.Add("ColumnName");
                        NullCheck.Columns.Add("Value");
                        NullCheck.Rows.Add();
                    }

                    for (int i = 1; i < DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count + 1; i++)
                    {
                        NullCheck.Rows.Add();

                        NullCheck.Rows[i]["ColumnName"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[i - 1]["ColumnName"].ToString();
                        NullCheck.Rows[i]["Value"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[i - 1]["TableName"].ToString() + "." + DbConn.dbDataSet.Tables["ReportDetail"].Rows[i - 1]["ColumnName"].ToString();
                    }

                    #region Load sortby dropdown

                    // Each sort dropdown shows the column name and carries "Table.Column" as its
                    // value. Session sOrderby keys later take that value.
                    ddlSortby1.DataSource = NullCheck;
                    ddlSortby1.DataTextField = "ColumnName";
                    ddlSortby1.DataValueField = "Value";
                    ddlSortby1.DataBind();

                    ddlSortby2.DataSource = NullCheck;
                    ddlSortby2.DataTextField = "ColumnName";
                    ddlSortby2.DataValueField = "Value";
                    ddlSortby2.DataBind();

                    ddlSortby3.DataSource = NullCheck;
                    ddlSortby3.DataTextField = "ColumnName";
                    ddlSortby3.DataValueField = "Value";
                    ddlSortby3.DataBind();

                    ddlSortby4.DataSource = NullCheck;
                    ddlSortby4.DataTextField = "ColumnName";
                    ddlSortby4.DataValueField = "Value";
                    ddlSortby4.DataBind();
                    #endregion

                    // Restores the saved group-by, sort-by and page-break settings of this report.
                    // Any failure, such as no filter row, a non-numeric value or an index out of
                    // range, is swallowed and leaves the previous selections.
                    adt.SelectFilterSetting(ref DbConn, false, "dtFilter", dr["ReportId"].ToString());

                    try
                    {
                        ddlGroupby1.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["FirstGroupBy"].ToString());
                        ddlGroupby2.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["SecondGroupBy"].ToString());
                        ddlGroupby3.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ThirdGroupBy"].ToString());
                        ddlGroupby4.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ForthGroupBy"].ToString());
                        ddlSortby1.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["FirstSortBy"]);
                        ddlSortby2.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["SecondSortBy"]);
                        ddlSortby3.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ThirdSortBy"]);
                        ddlSortby4.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ForthSortBy"]);

                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo1") rdo1.Checked = true;
                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo2") rdo2.Checked = true;
                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo3") rdo3.Checked = true;
                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo4") rdo4.Checked = true;
                    }
                    catch
                    {

                    }

                    // Calls the client-side ddlChange on load. The same type and key are
                    // registered on every pass, and ASP.NET keeps only the first registration of a
                    // type/key pair.
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "a", "<script language='javascript'>ddlChange();</script>");


                    Session["sReportId"] = dr["ReportId"].ToString();
                    Session["sReportType"] = dr["ReportType"].ToString();

                    rwch = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();
                    rwch.sCountryCode = COUNTRYCODE;
                    rwch.UserId = EPayrollSession.sUserId;
                    rwch.ReportId = int.Parse(dr["ReportId"].ToString());

                    #region cycle
                    // Same cycle string and cycle text construction as btnPreview_Click, driven by
                    // the page's cycle checkboxes.
                    string Cycle = "";
                    string TmpCycle = "";
                    for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    {
                        if (ckbCycle1.Items[i].Selected)
                        {
                            TmpCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                            Cycle += TmpCycle;   // for Monthly selection
                        }
                    }

                    for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    {
                        if (ckbCycle2.Items[j].Selected)
                        {
                            TmpCycle = ckbCycle2.Items[j].Value.ToString() + "','";
                            Cycle += TmpCycle;   // for excep/supplem/special/bonus
                        }
                    }

                    if (Cycle.Length > 3)
                    {
                        Cycle = Cycle.Substring(0, Cycle.Length - 3);
                    }


                    string CycleDesc = "";
                    for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    {
                        if (ckbCycle1.Items[i].Selected)
                        {
                            CycleDesc += ckbCycle1.Items[i].Text.ToString() + "/";
                        }
                    }

                    for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    {
                        if (ckbCycle2.Items[j].Selected)
                        {
                            CycleDesc += ckbCycle2.Items[j].Text.ToString() + "/";
                        }
                    }

                    if (CycleDesc.Length > 1)
                    {
                        CycleDesc = CycleDesc.Substring(0, CycleDesc.Length - 1);
                    }
                    #endregion

                    //Get date and description (MM/YYYY) of preview from 'ReportDetail' table
                    //Default value set in Control.Visible = false (Moved from codebehind to controls.aspx) 
                    //Below setting only for financial
                    Session["RPTTYPE"] = !string.IsNullOrEmpty(dr["ReportType"].ToString()) ? dr["ReportType"].ToString() : "T";

                    // Same financial period resolution as preview. When both period sources are
                    // blank an alert is registered and return leaves the whole handler, so no log
                    // file is sent.
                    if (Session["RPTTYPE"] != null && Session["RPTTYPE"].ToString() == "F")
                    {
                        bool isSuccess = adt.OpenReportMainByFilter(ref DbConn, false, rwch, "CHECKPRINTOKRPTYPE");
                        isSuccess = adt.GetReportDetailPeriodFromTo(ref DbConn, false, rwch, "ReportDetail");

                        if (isSuccess && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"] != null && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString())
                                && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString()))
                            {
                                Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString();
                                Session["sPeriodTo"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString();
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString())
                                    && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString()))
                                {
                                    Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString();
                                    Session["sPeriodTo"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString();
                                }
                                else
                                {
                                    Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Period from and to can not be blank!')</script>");
                                    return;
                                }
                            }

                            Session["sCycle"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();
                            Session["sCycleText"] = Session["sCycle"];
                        }
                    }
                    else
                    {
                        Session["sPeriodFrom"] = ddlPeriod.SelectedValue == "" ? LoginSession.Period : "";
                        Session["sPeriodTo"] = ddlPeriod.SelectedValue == "" ? LoginSession.Period : "";
                        Session["sCycle"] = Cycle;
                        Session["sCycleText"] = CycleDesc;
                    }

                    // The user-defined SQL fields and the period table are stored in Session only
                    // when their select calls succeed.
                    isSuccess1 = adt.SelectUserDefineField(ref DbConn, false, rwch, "dtSQLField", Session["sReportId"].ToString());
                    bool isPerioFT = adt.SelectPeriodFromTo(ref DbConn, false, rwch, "dtPeriodFromTo", Session["sReportId"].ToString());

                    if (isSuccess1) Session["dtSQLField"] = DbConn.dbDataSet.Tables["dtSQLField"];
                    if (isPerioFT) Session["dtPeriodFromTo"] = DbConn.dbDataSet.Tables["dtPeriodFromTo"];

                    Session["sGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString();
                    Session["sGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString();
                    Session["sGroupDesc1"] = ddlGroupby1.SelectedItem.Text.Trim();
                    Session["sGroupDesc2"] = ddlGroupby2.SelectedItem.Text.Trim();
                    Session["sGroupby3"] = ddlGroupby3.SelectedItem.Value.ToString();
                    Session["sGroupby4"] = ddlGroupby4.SelectedItem.Value.ToString();
                    Session["sGroupDesc3"] = ddlGroupby3.SelectedItem.Text.Trim();
                    Session["sGroupDesc4"] = ddlGroupby4.SelectedItem.Text.Trim();
                    // Unlike preview, which reads hidden fields, the order-by values here come
                    // from the sort dropdowns restored above.
                    Session["sOrderby1"] = ddlSortby1.SelectedItem.Value.ToString();
                    Session["sOrderby2"] = ddlSortby2.SelectedItem.Value.ToString();
                    Session["sOrderby3"] = ddlSortby3.SelectedItem.Value.ToString();
                    Session["sOrderby4"] = ddlSortby4.SelectedItem.Value.ToString();

                    Session["sUserId"] = sUserId;
                    Session["sReportType"] = (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "") ? "" : ddlReportType.SelectedItem.Value.ToString();
                    Session["sGrandTotal"] = this.chbGrandTotal.Checked ? "1" : "0";
                    Session["ReportWriterExcludeHeaderTextExport"] = this.chkExcludeHeadTextEx.Checked ? "1" : "0";
                    Session["ReportWriterRetrieveLatestRecord"] = this.chkRetrieveLatestRecord.Checked ? "1" : "0";

                    Session["IncludeZero"] = this.chkIncludeZero.Checked ? "1" : "0";
                    Session["ExcludeZeroValue"] = this.chkExcludeZeroVal.Checked ? "1" : "0";

                    Session["NewPage1"] = null;
                    Session["NewPage2"] = null;
                    Session["NewPage3"] = null;
                    Session["NewPage4"] = null;

                    if (Request.Params["rdo"] == null)
                    {
                        Session["NewPage1"] = null;
                        Session["NewPage2"] = null;
                        Session["NewPage3"] = null;
                        Session["NewPage4"] = null;
                    }
                    else if (Request.Params["rdo"].ToString() == "rdo1") Session["NewPage1"] = "1";
                    else if (Request.Params["rdo"].ToString() == "rdo2") Session["NewPage2"] = "1";
                    else if (Request.Params["rdo"].ToString() == "rdo3") Session["NewPage3"] = "1";
                    else if (Request.Params["rdo"].ToString() == "rdo4") Session["NewPage4"] = "1";

                    Session["sIncludeResign"] = null;
                    if (rbCurMthResign.Checked) Session["sIncludeResign"] = "CM";
                    if (rbCurYearResign.Checked && rbCurMthResign.Checked) Session["sIncludeResign"] = "CM,CY";
                    else if (rbCurYearResign.Checked) Session["sIncludeResign"] = "CY";
                    if (Session["sIncludeResign"] != null && !string.IsNullOrEmpty(Session["sIncludeResign"].ToString()) && rbPastYearResign.Checked) Session["sIncludeResign"] = Session["sIncludeResign"].ToString() + ",PY";
                    else if (rbPastYearResign.Checked) Session["sIncludeResign"] = "PY";

                    adt.ImportToRptDtlTable(ref DbConn, false, rwch, "IN");
                    adt.DeleteReportDetailByFilter(ref DbConn, false, rwch, "IN");

                    string sTitle = string.Empty;
                    string sColumn = string.Empty;
                    string cycle = string.Empty;
                    string sReportId = string.Empty;
                    string sReportType = string.Empty;
                    string sGroupBy1 = string.Empty;
                    string sGroupBy2 = string.Empty;
                    string sGroupBy3 = string.Empty;
                    string sGroupBy4 = string.Empty;
                    string sGroupDesc1 = string.Empty;
                    string sGroupDesc2 = string.Empty;
                    string sGroupDesc3 = string.Empty;
                    string sGroupDesc4 = string.Empty;
                    string sGrandTotal = string.Empty;
                    string sIncludeResign = string.Empty;
                    string retrieveLatest = string.Empty;
                    string excludeHeadText = string.Empty;
                    string includeZero = string.Empty;
                    string excludeZeroVal = string.Empty;
                    string sPeriodFrom = string.Empty;
                    string sPeriodTo = string.Empty;
                    string sCycle = string.Empty;
                    string NewPage1 = string.Empty;
                    string NewPage2 = string.Empty;
                    string NewPage3 = string.Empty;
                    string NewPage4 = string.Empty;

                    cycle = Session["sCycleText"] != null && !string.IsNullOrEmpty(Session["sCycleText"].ToString()) ? Session["sCycleText"].ToString().Trim() : ""; 
                    sCycle = Session["sCycle"] != null && !string.IsNullOrEmpty(Session["sCycle"].ToString()) ? Session["sCycle"].ToString().Trim() : "";

                    sUserId = Session["LoginToken"] != null && !string.IsNullOrEmpty((Session["LoginToken"] as LoginToken).EmpNo) ? (Session["LoginToken"] as LoginToken).EmpNo.ToUpper() : "";
                    sReportId = Session["sReportId"] != null && !string.IsNullOrEmpty(Session["sReportId"].ToString()) ? Session["sReportId"].ToString().Trim() : "";
                    sReportType = Session["sReportType"] != null && !string.IsNullOrEmpty(Session["sReportType"].ToString()) ? Session["sReportType"].ToString().Trim() : "";

                    sGroupBy1 = Session["sGroupby1"] != null && !string.IsNullOrEmpty(Session["sGroupby1"].ToString()) ? Session["sGroupby1"].ToString().Trim() : "";
                    sGroupBy2 = Session["sGroupby2"] != null && !string.IsNullOrEmpty(Session["sGroupby2"].ToString()) ? Session["sGroupby2"].ToString().Trim() : "";
                    sGroupBy3 = Session["sGroupby3"] != null && !string.IsNullOrEmpty(Session["sGroupby3"].ToString()) ? Session["sGroupby3"].ToString().Trim() : "";
                    sGroupBy4 = Session["sGroupby4"] != null && !string.IsNullOrEmpty(Session["sGroupby4"].ToString()) ? Session["sGroupby4"].ToString().Trim() : "";
                    sGroupDesc1 = Session["sGroupDesc1"] != null && !string.IsNullOrEmpty(Session["sGroupDesc1"].ToString()) ? Session["sGroupDesc1"].ToString().Trim() : "";
                    sGroupDesc2 = Session["sGroupDesc2"] != null && !string.IsNullOrEmpty(Session["sGroupDesc2"].ToString()) ? Session["sGroupDesc2"].ToString().Trim() : "";
                    sGroupDesc3 = Session["sGroupDesc3"] != null && !string.IsNullOrEmpty(Session["sGroupDesc3"].ToString()) ? Session["sGroupDesc3"].ToString().Trim() : "";
                    sGroupDesc4 = Session["sGroupDesc4"] != null && !string.IsNullOrEmpty(Session["sGroupDesc4"].ToString()) ? Session["sGroupDesc4"].ToString().Trim() : "";
                    sGrandTotal = Session["sGrandTotal"] != null && !string.IsNullOrEmpty(Session["sGrandTotal"].ToString()) ? Session["sGrandTotal"].ToString().Trim() : "";
                    sIncludeResign = Session["sIncludeResign"] != null && !string.IsNullOrEmpty(Session["sIncludeResign"].ToString()) ? Session["sIncludeResign"].ToString().Trim() : "";
                    sPeriodFrom = Session["sPeriodFrom"] != null && !string.IsNullOrEmpty(Session["sPeriodFrom"].ToString()) ? Session["sPeriodFrom"].ToString().Trim() : "";
                    sPeriodTo = Session["sPeriodTo"] != null && !string.IsNullOrEmpty(Session["sPeriodTo"].ToString()) ? Session["sPeriodTo"].ToString().Trim() : "";
                    excludeHeadText = Session["ReportWriterExcludeHeaderTextExport"] != null && !string.IsNullOrEmpty(Session["ReportWriterExcludeHeaderTextExport"].ToString()) ? Session["ReportWriterExcludeHeaderTextExport"].ToString().Trim() : "";
                    retrieveLatest = Session["ReportWriterRetrieveLatestRecord"] != null && !string.IsNullOrEmpty(Session["ReportWriterRetrieveLatestRecord"].ToString()) ? Session["ReportWriterRetrieveLatestRecord"].ToString().Trim() : "";
                    
                    // Read without null checks because these two keys were set a few lines earlier
                    // in the same pass.
                    includeZero = Session["IncludeZero"].ToString();
                    excludeZeroVal = Session["ExcludeZeroValue"].ToString();

                    sTitle = " FOR PERIOD " + adt.GetMonthAndYear(sPeriodFrom); 
                    NewPage1 = Session["NewPage1"] != null && !string.IsNullOrEmpty(Session["NewPage1"].ToString()) ? Session["NewPage1"].ToString() : "";
                    NewPage2 = Session["NewPage2"] != null && !string.IsNullOrEmpty(Session["NewPage2"].ToString()) ? Session["NewPage2"].ToString() : "";
                    NewPage3 = Session["NewPage3"] != null && !string.IsNullOrEmpty(Session["NewPage3"].ToString()) ? Session["NewPage3"].ToString() : "";
                    NewPage4 = Session["NewPage4"] != null && !string.IsNullOrEmpty(Session["NewPage4"].ToString()) ? Session["NewPage4"].ToString() : "";

                    DbConn.Timeout = 0;

                    // A fresh profile item carries the resolved period, cycle, report id, type,
                    // grouping and totals into the two table-building calls.
                    rwch = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();
                    rwch.PeriodFrom = sPeriodFrom;
                    rwch.PeriodTo = sPeriodTo;
                    rwch.Cycle = sCycle;
                    rwch.ReportId = int.Parse(Session["sReportId"].ToString());
                    rwch.ReportType = Session["RPTTYPE"] != null ? Session["RPTTYPE"].ToString() != null ? Session["RPTTYPE"].ToString() : "T" : "T";
                    rwch.Groupby1 = sGroupBy1;
                    rwch.Groupby2 = sGroupBy2;
                    rwch.Groupby3 = sGroupBy3;
                    rwch.Groupby4 = sGroupBy4;
                    rwch.GrandTotal = sGrandTotal;
                    rwch.IncludeResign = sIncludeResign;
                    rwch.IncludeZero = includeZero;
                    rwch.ExcludeZeroValue = excludeZeroVal;


                    DataTable dtSQLField = new DataTable();
                    if (Session["dtSQLField"] != null)
                    {
                        dtSQLField = (DataTable)Session["dtSQLField"];
                    }

                    // Filled from Session["dtFromToField"] when present; otherwise an empty table
                    // is passed.
                    DataTable dtPeriodFromTo = new DataTable();
                    if (Session["dtFromToField"] != null)
                    {
                        dtPeriodFromTo = (DataTable)Session["dtFromToField"];
                    }


                    // For financial templates the stored FPERIODFROM, FPERIODTO and FCYCLE
                    // override the values above when non-empty. If the lookup itself fails,
                    // continue moves to the next report without adding a log row.
                    if (rwch.ReportType != null && !string.IsNullOrEmpty(rwch.ReportType) && rwch.ReportType.Trim() == "F")
                    {
                        bool isSuccess2 = adt.OpenReportMainByFilter(ref DbConn, false, rwch, "LoadPeriodCheck");
                        if (!isSuccess2)
                        {
                            continue;
                        }
                        else
                        {
                            if (DbConn.dbDataSet.Tables["LoadPeriodCheck"] != null && DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows.Count > 0)
                            {
                                rwch.PeriodFrom = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString())
                                    ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString()
                                    : rwch.PeriodFrom;
                                rwch.PeriodTo = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString())
                                    ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString()
                                    : rwch.PeriodTo;
                                rwch.Cycle = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString())
                                    ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString()
                                    : rwch.Cycle;
                            }
                        }
                    }

                    // Each step that returns false or throws adds its own FAIL row, so one report
                    // can log two failures. The OK row is added only when neither step failed.
                    bool isFailed = false;
                    try
                    {
                        isSuccess1 = adt.OpenTempTransTable(dtSQLField, dtPeriodFromTo, ref DbConn, false, rwch, Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), "EMPTRAX");
                        if (!isSuccess1)
                        {
                            logdr = logdt.NewRow();
                            logdr["Message"] = dr["ReportName"].ToString() + " Template OpenTempTransTable Function Fail!";
                            logdr["Status"] = "FAIL";
                            logdr["ReportID"] = dr["ReportId"].ToString();
                            logdt.Rows.Add(logdr);

                            isFailed = true; // true for skip checking below
                        }
                    }
                    catch (Exception)
                    {
                        logdr = logdt.NewRow();
                        logdr["Message"] = dr["ReportName"].ToString() + " Template OpenTempTransTable Function Fail!";
                        logdr["Status"] = "FAIL";
                        logdr["ReportID"] = dr["ReportId"].ToString();
                        logdt.Rows.Add(logdr);

                        isFailed = true; // true for skip checking below
                    }

                    try
                    {
                        isSuccess1 = adt.OpenEmpTraxTable(dtSQLField, dtPeriodFromTo, ref DbConn, false, rwch, "EMPTABLE", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), Session["sOrderby1"].ToString(), Session["sOrderby2"].ToString(), Session["sOrderby3"].ToString(), Session["sOrderby4"].ToString(), "T");
                        if (!isSuccess1)
                        {
                            logdr = logdt.NewRow();
                            logdr["Message"] = dr["ReportName"].ToString() + " Template OpenEmpTraxTable Function Fail!";
                            logdr["Status"] = "FAIL";
                            logdr["ReportID"] = dr["ReportId"].ToString();
                            logdt.Rows.Add(logdr);

                            isFailed = true; // true for skip checking below
                        }
                    }
                    catch (Exception)
                    {
                        logdr = logdt.NewRow();
                        logdr["Message"] = dr["ReportName"].ToString() + " Template OpenEmpTraxTable Function Fail!";
                        logdr["Status"] = "FAIL";
                        logdr["ReportID"] = dr["ReportId"].ToString();
                        logdt.Rows.Add(logdr);

                        isFailed = true;
                    }

                    if (!isFailed)
                    {
                        logdr = logdt.NewRow();
                        logdr["Message"] = dr["ReportName"].ToString() + " Template OK!";
                        logdr["Status"] = "OK";
                        logdr["ReportID"] = dr["ReportId"].ToString();
                        logdt.Rows.Add(logdr);
                    }

                    DbConn.dbDataSet.Tables.Clear(); // clean avoid duplicate table issue
                }

                //Step3. Genrate Checking log report
                string strUploadFileName = "CheckingLog.xls";

                // The log table is rendered to HTML through a DataGrid and sent with an Excel
                // content type as CheckingLog.xls. Response.End stops the page from rendering
                // anything after it.
                StringWriter tw = new StringWriter();
                HtmlTextWriter hw = new HtmlTextWriter(tw);

                DataGrid dgExport = new DataGrid();
                dgExport.DataSource = logdt;
                dgExport.DataBind();
                dgExport.RenderControl(hw);

                Response.ContentType = "application/vnd.ms-excel";
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + strUploadFileName);
                this.EnableViewState = false;
                Response.Write(tw.ToString());
                Response.End();
            }
        }

        /// <summary>
        /// Saves the ticks of the group currently shown before binding the newly chosen group, so
        /// selections made in several groups add up in Session["SelectedDbList"].
        /// </summary>
        protected void ddlDbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                base.OpenDB();
                string userId = EPayrollSession.sUserId;

                SaveDatabaseSelection();
                BindDatabaseSelection(ddlDbGroup.SelectedValue);
            }
            catch (Exception ex)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                base.CloseDB();
            }  
        }

        /// <summary>
        /// Keeps Session["SelectedDbList"] in step with the visible grid. An unticked database that
        /// is in the list is removed, and a ticked one missing from the list is added with its
        /// label as both constructor values. Databases not shown in the grid keep their state.
        /// </summary>
        private void SaveDatabaseSelection()
        {
            List<Lorrerex.eSolution.ePayroll.BO.Database> lstSelectedDb = new List<Lorrerex.eSolution.ePayroll.BO.Database>();
            if (Session["SelectedDbList"] != null)
                lstSelectedDb = (List<Lorrerex.eSolution.ePayroll.BO.Database>)Session["SelectedDbList"];

            foreach (GridViewRow gvRow in gvUserDbAssignment.Rows)
            {
                HtmlInputCheckBox chkDbName = gvRow.FindControl("chkIsDbAssigned") as HtmlInputCheckBox;
                Label lblDbName = gvRow.FindControl("lblDbName") as Label;

                Lorrerex.eSolution.ePayroll.BO.Database selectedDb = lstSelectedDb.Find(d => d.Name == lblDbName.Text);

                if (!chkDbName.Checked && selectedDb != null)
                    lstSelectedDb.Remove(selectedDb);
                else if (chkDbName.Checked && selectedDb == null)
                    lstSelectedDb.Add(new Lorrerex.eSolution.ePayroll.BO.Database(lblDbName.Text, lblDbName.Text));

                Session["SelectedDbList"] = lstSelectedDb;
            }
        }

        /// <summary>
        /// Binds the databases of a group and ticks those already in the session selection. When
        /// the selection is empty, the ticks from the fresh bind are left unchanged.
        /// </summary>
        private void BindDatabaseSelection(string dbGroupId)
        {
            BindDatabaseInGroup(dbGroupId);

            if (gvUserDbAssignment != null && gvUserDbAssignment.Rows.Count > 0)
            {
                Lorrerex.eSolution.ePayroll.Managers.UserDBAccessControlManager userDbAcMgr = new Lorrerex.eSolution.ePayroll.Managers.UserDBAccessControlManager();

                List<Lorrerex.eSolution.ePayroll.BO.Database> lstSelectedDb = new List<Lorrerex.eSolution.ePayroll.BO.Database>();
                if (Session["SelectedDbList"] != null)
                    lstSelectedDb = (List<Lorrerex.eSolution.ePayroll.BO.Database>)Session["SelectedDbList"];


                if (lstSelectedDb != null && lstSelectedDb.Count > 0)
                {
                    foreach (GridViewRow gvRow in gvUserDbAssignment.Rows)
                    {
                        HtmlInputCheckBox chkDbName = gvRow.FindControl("chkIsDbAssigned") as HtmlInputCheckBox;
                        Label lblDbName = gvRow.FindControl("lblDbName") as Label;

                        Lorrerex.eSolution.ePayroll.BO.Database selectedDb = lstSelectedDb.Find(d => d.Name == lblDbName.Text);

                        if (selectedDb != null && !string.IsNullOrEmpty(selectedDb.Name))
                            chkDbName.Checked = true;
                        else
                            chkDbName.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the group dropdown ordered by group name using the page's open DbConn, which
        /// Page_Load opens before calling this.
        /// </summary>
        private void BindDatabaseGroup()
        {
            Lorrerex.eSolution.ePayroll.Adapter.DatabaseGroupHandler handler = new Lorrerex.eSolution.ePayroll.Adapter.DatabaseGroupHandler();

            List<Lorrerex.eSolution.ePayroll.BO.DatabaseGroup> dbGroup = handler.GetAll(DbConn);
            dbGroup = dbGroup.OrderBy(o => o.GroupName).ToList();

            if (dbGroup != null && dbGroup.Count > 0)
            {
                ddlDbGroup.DataSource = dbGroup;
                ddlDbGroup.DataBind();
            }
            else
            {
                ddlDbGroup.DataSource = new List<Lorrerex.eSolution.ePayroll.BO.DatabaseGroup>();
                ddlDbGroup.DataBind();
            }
        }

        /// <summary>
        /// Binds the group's databases ordered by name, or an empty list when there are none. The
        /// list as returned by GetDatabases, possibly null, is also kept in
        /// Session["AllDbListByGroupId"].
        /// </summary>
        private void BindDatabaseInGroup(string dbGroupId)
        {
            Lorrerex.eSolution.ePayroll.Managers.DatabaseGroupManager dbGrpManager = new Lorrerex.eSolution.ePayroll.Managers.DatabaseGroupManager();
            List<Lorrerex.eSolution.ePayroll.BO.Database> databases = dbGrpManager.GetDatabases(dbGroupId, DbConn);

            if (databases != null && databases.Count > 0)
            {
                databases = databases.OrderBy(o => o.Name).ToList();
                gvUserDbAssignment.DataSource = databases;
                gvUserDbAssignment.DataBind();
            }
            else
            {
                gvUserDbAssignment.DataSource = new List<Lorrerex.eSolution.ePayroll.BO.Database>();
                gvUserDbAssignment.DataBind();
            }

            Session["AllDbListByGroupId"] = databases;
        }

        /// <summary>
        /// Pushes the selected report template to the databases ticked across groups. Visible ticks
        /// are saved first. Syncing needs a selected report id above 0 and a session selection, and
        /// a blank report selection makes Convert.ToInt32 throw, which is rethrown. The database is
        /// closed in every case.
        /// </summary>
        protected void btnSyncPopup_Click(object sender, EventArgs e)
        {
            try
            {
                SaveDatabaseSelection();
                int ReportID = Convert.ToInt32(ddlReportList.SelectedValue);

                if (Session["SelectedDbList"] != null && ReportID > 0)
                {
                    Lorrerex.eSolution.ePayroll.Managers.TokenManager tokenMgr = new Lorrerex.eSolution.ePayroll.Managers.TokenManager(Session["LoginToken"] as LoginToken,
                                                               Session["DbToken"] as DbToken,
                                                               this.GetAccessTokenDB(),
                                                               this.GetAccessToken(),
                                                               null);

                    Lorrerex.eSolution.ePayroll.Managers.SyncManager syncMgr = new Lorrerex.eSolution.ePayroll.Managers.SyncManager();
                    bool isSuccess = syncMgr.Sync(Enums.Sync.ReportWriterTemplate, tokenMgr, ReportID, (List<Lorrerex.eSolution.ePayroll.BO.Database>)Session["SelectedDbList"]);
                
                    if (isSuccess)
                        this.MsgBoxPayroll(this.Page, MessageIcon.Success, string.Format("Report [{0}] has successfully been synced to sub-databases.", ddlReportList.SelectedItem.Text), false, null);
                }

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                base.CloseDB();
            }  
        }
        #endregion events
    }
}
