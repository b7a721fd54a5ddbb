/*
 * Handles the report-writer page's report header and column settings: creating a new report,
 * loading, editing and deleting an existing one, and saving one column's options. Each handler
 * copies control values into a ReportWriterProfileItem and passes it to adpReportWriter methods
 * over the DbConn opened by OpenDB. Query results come back as named tables in DbConn.dbDataSet,
 * and BindColumnTable then refreshes the column grid. State is shared through lblRptID, which
 * holds the current report id, and through the Session keys ReportTitle, sReportId and
 * RWExistedDescription. A report must first be created or picked before btnFieldSave_Click will
 * save a column.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        /// <summary>
        /// Builds the cycle list for a single column from the field-level checkboxes, in the fixed
        /// order E, M, B, S, 1 to 5. For example, End Month and Second checked give "E,2", and no
        /// boxes checked give an empty string. btnFieldSave_Click stores the result as the column's
        /// Cycle.
        /// </summary>
        protected string RetrieveCycles()
        {
            string sResult = string.Empty;
            List<string> arrCycle = new List<string>();

            sResult += chkEndMonth.Checked ? "E," : "";
            sResult += chkMidMonth.Checked ? "M," : "";
            sResult += chkBonus.Checked ? "B," : "";
            sResult += chkSpecial.Checked ? "S," : "";
            sResult += chkFirst.Checked ? "1," : "";
            sResult += chkSecond.Checked ? "2," : "";
            sResult += chkThird.Checked ? "3," : "";
            sResult += chkFourth.Checked ? "4," : "";
            sResult += chkFifth.Checked ? "5," : "";

            // Each code is appended with a trailing comma, so the last character is cut off. An
            // empty result is returned unchanged.
            sResult = (!String.IsNullOrEmpty(sResult) && sResult.Length > 0 ? sResult.Substring(0, sResult.Length - 1) : sResult);

            return sResult;
        }

        /// <summary>
        /// Reads the nine cycle checkboxes on the existing-report popup, mapping boxes 1 to 9 to M,
        /// E, S, B, 1, 2, 3, 4, 5. ddlExistedReports_SelectedIndexChanged uses the same mapping to
        /// re-check the boxes from FCYCLE, so a saved string loads back unchanged. For example,
        /// boxes 2 and 7 give "E,3".
        /// </summary>
        protected string RetrieveOldCycles()
        {
            string sResult = string.Empty;
            List<string> arrCycle = new List<string>();

            sResult += chkCycleExisted1.Checked ? "M," : "";
            sResult += chkCycleExisted2.Checked ? "E," : "";
            sResult += chkCycleExisted3.Checked ? "S," : "";
            sResult += chkCycleExisted4.Checked ? "B," : "";
            sResult += chkCycleExisted5.Checked ? "1," : "";
            sResult += chkCycleExisted6.Checked ? "2," : "";
            sResult += chkCycleExisted7.Checked ? "3," : "";
            sResult += chkCycleExisted8.Checked ? "4," : "";
            sResult += chkCycleExisted9.Checked ? "5," : "";

            sResult = (!String.IsNullOrEmpty(sResult) && sResult.Length > 0 ? sResult.Substring(0, sResult.Length - 1) : sResult);

            return sResult;
        }

        /// <summary>
        /// Same mapping as RetrieveOldCycles, but for the new-report popup's checkboxes.
        /// btnReportNewSave_Click stores the result as the header's FCycle.
        /// </summary>
        protected string RetrieveNewCycles()
        {

            string sResult = string.Empty;
            List<string> arrCycle = new List<string>();

            sResult += chkCycleNew1.Checked ? "M," : "";
            sResult += chkCycleNew2.Checked ? "E," : "";
            sResult += chkCycleNew3.Checked ? "S," : "";
            sResult += chkCycleNew4.Checked ? "B," : "";
            sResult += chkCycleNew5.Checked ? "1," : "";
            sResult += chkCycleNew6.Checked ? "2," : "";
            sResult += chkCycleNew7.Checked ? "3," : "";
            sResult += chkCycleNew8.Checked ? "4," : "";
            sResult += chkCycleNew9.Checked ? "5," : "";

            sResult = (!String.IsNullOrEmpty(sResult) && sResult.Length > 0 ? sResult.Substring(0, sResult.Length - 1) : sResult);

            return sResult;
        }

        /// <summary>
        /// Creates a report header from the new-report popup and makes it the current report. Name
        /// and description are checked before any database work is done.
        /// </summary>
        protected void btnReportNewSave_Click(object sender, EventArgs e)
        {

            if (String.IsNullOrEmpty(txtReportName.Text) || String.IsNullOrEmpty(txtDescription.Text))
            {
                // The popup is shown again so the user can correct the input without reopening it.
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Report Name and Description cannot be blank.");
                ModalPopupExtenderNewReport.Show();
                return;
            }

            this.OpenDB();

            ReportWriterProfileItem oReportWriterProfileItem = new ReportWriterProfileItem();

            oReportWriterProfileItem.sCountryCode = sCountryCode;
            oReportWriterProfileItem.UserId = sUserId;
            // The adapter supplies the new report id before the insert. That same id is later
            // shown in lblRptID and stored in Session.
            oReportWriterProfileItem.ReportId = this.adpReportWriter.GetReportMainIdByFilter(ref this.DbConn, false);
            oReportWriterProfileItem.ReportName = (string)txtReportName.Text.ToString().Trim();

            oReportWriterProfileItem.ReportType = "T','F";
            if (!this.adpReportWriter.CheckReportMainTable(ref this.DbConn, false, oReportWriterProfileItem))
            {
                // When the check fails and DbConn carries an error message, that message is shown
                // instead of the duplicate-name warning.
                MsgBoxPayroll(this.Page, MessageIcon.Warning, String.IsNullOrEmpty(DbConn.ErrMsg)? "The report name already exists!":DbConn.ErrMsg);
                ModalPopupExtenderNewReport.Show();
                return;
            }

            oReportWriterProfileItem.ReportDescr = (string)txtDescription.Text.ToString().Trim().Replace("'", "''");
            oReportWriterProfileItem.ReportType = (string)ddlRptType.SelectedItem.Value;
            // The sharing flag comes from the dropdown's value, and Int32.Parse throws if that
            // value is not numeric.
            oReportWriterProfileItem.IsShared = Int32.Parse(ddlNewShare.SelectedItem.Value);

            oReportWriterProfileItem.FPeriodFrom = ddlNewPeriodFrom.SelectedValue;
            oReportWriterProfileItem.FPeriodTo = ddlNewPeriodTo.SelectedValue;
            oReportWriterProfileItem.FCycle = RetrieveNewCycles();

            this.adpReportWriter.InsertReportMainTable(ref this.DbConn, false, oReportWriterProfileItem);
            // Once lblRptID is set, btnFieldSave_Click no longer asks the user to create or choose
            // a report.
            lblRptID.Text = oReportWriterProfileItem.ReportId.ToString();

            lblResult.Text = "Selected report : " + (string)txtReportName.Text.ToString().Trim();
            HFReportTitle.Value = (string)txtReportName.Text.ToString().Trim();
            lblRptType.Text = (string)ddlRptType.SelectedItem.Value;
            if (txtDescription.Text != "")
            {
                lblResult.Text = lblResult.Text + "(" + (string)txtDescription.Text.ToString().Trim() + ")";
            }

            // The column grid is rebound while the connection is still open, and it is closed only
            // afterwards.
            this.BindColumnTable();
            // The title is stored as "Name(Description)" together with the report id, so other
            // members can read the current report from Session.
            Session["ReportTitle"] = (string)txtReportName.Text.ToString().Trim() + "(" + (string)txtDescription.Text.ToString().Trim() + ")";
            Session["sReportId"] = (string)lblRptID.Text;
            this.CloseDB();

        }

        /// <summary>
        /// Loads the chosen existing report into the popup. The header is read twice, into the
        /// tables ReportExisted1 and ReportMainByID. For type F the preset period and cycle
        /// controls are filled and shown; for any other type they are hidden.
        /// </summary>
        protected void ddlExistedReports_SelectedIndexChanged(object sender, EventArgs e)
        {

            ReportWriterProfileItem oReportWriterProfileItem = new ReportWriterProfileItem();
            oReportWriterProfileItem.sCountryCode = sCountryCode;
            oReportWriterProfileItem.ReportId = Int32.Parse(ddlExistedReport.SelectedItem.Value.ToString());

            this.OpenDB();

            this.adpReportWriter.OpenReportMainByFilter(ref this.DbConn, false, oReportWriterProfileItem, "ReportExisted1");
            // The preset section is skipped entirely when the first query returns no table or no
            // rows.
            if (this.DbConn.dbDataSet.Tables["ReportExisted1"] != null && DbConn.dbDataSet.Tables["ReportExisted1"].Rows.Count > 0)
            {

                // IF FORMAT = T , CANCEL SET
                if (DbConn.dbDataSet.Tables["ReportExisted1"].Rows[0]["ReportType"] != null && !String.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportExisted1"].Rows[0]["ReportType"].ToString()) && DbConn.dbDataSet.Tables["ReportExisted1"].Rows[0]["ReportType"].ToString().Trim() == "F")
                {
                    // Finds the item whose text matches the stored FPERIODFROM. If nothing
                    // matches, nIndex stays 0 and the first item is selected. The next loop does
                    // the same for FPERIODTO.
                    int nIndex = 0;
                    for (int i = 0; i < ddlPeriodFromExisted.Items.Count; i++)
                    {
                        if (DbConn.dbDataSet.Tables["ReportExisted1"] != null && ddlPeriodFromExisted.Items[i].Text == DbConn.dbDataSet.Tables["ReportExisted1"].Rows[0]["FPERIODFROM"].ToString().Trim())
                        {
                            nIndex = i;
                            break;
                        }
                    }

                    int nIndex2 = 0;
                    for (int i = 0; i < ddlPeriodFromExisted.Items.Count; i++)
                    {
                        if (DbConn.dbDataSet.Tables["ReportExisted1"] != null && ddlPeriodToExisted.Items[i].Text == DbConn.dbDataSet.Tables["ReportExisted1"].Rows[0]["FPERIODTO"].ToString().Trim())
                        {
                            nIndex2 = i;
                            break;
                        }
                    }

                    ddlPeriodFromExisted.SelectedIndex = nIndex;
                    ddlPeriodToExisted.SelectedIndex = nIndex2;

                    // All nine boxes are cleared first, so boxes checked for a previously selected
                    // report do not remain checked.
                    chkCycleExisted1.Checked = chkCycleExisted2.Checked = chkCycleExisted3.Checked = chkCycleExisted4.Checked = chkCycleExisted5.Checked = chkCycleExisted6.Checked = chkCycleExisted7.Checked = chkCycleExisted8.Checked = chkCycleExisted9.Checked = false;
                    char[] charSeparator = new char[] { ',' };

                    // An empty FCYCLE splits into one empty element that matches no code, so every
                    // box stays cleared. For example, "M,3" checks boxes 1 and 7.
                    string sCycle = DbConn.dbDataSet.Tables["ReportExisted1"] != null && !String.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportExisted1"].Rows[0]["FCYCLE"].ToString()) ? DbConn.dbDataSet.Tables["ReportExisted1"].Rows[0]["FCYCLE"].ToString() : string.Empty;
                    string[] result = sCycle.Split(charSeparator);
                    if (result.GetLength(0) > 0)
                    {
                        for (int i = 0; i < result.GetLength(0); i++)
                        {
                            if (result[i] == "M") chkCycleExisted1.Checked = true;
                            if (result[i] == "E") chkCycleExisted2.Checked = true;
                            if (result[i] == "S") chkCycleExisted3.Checked = true;
                            if (result[i] == "B") chkCycleExisted4.Checked = true;
                            if (result[i] == "1") chkCycleExisted5.Checked = true;
                            if (result[i] == "2") chkCycleExisted6.Checked = true;
                            if (result[i] == "3") chkCycleExisted7.Checked = true;
                            if (result[i] == "4") chkCycleExisted8.Checked = true;
                            if (result[i] == "5") chkCycleExisted9.Checked = true;
                        }
                    }

                    // Style["x"] is tested first so that an existing entry is overwritten rather
                    // than added again. Type F shows both panels and enlarges the scroll area to
                    // 250px.
                    if (dvExistedVerticalScroll.Style["height"] != null) dvExistedVerticalScroll.Style["height"] = "250px"; else dvExistedVerticalScroll.Style.Add("height", "250px");
                    if (pnlPresetsExisted.Style["display"] != null) pnlPresetsExisted.Style["display"] = "block"; else pnlPresetsExisted.Style.Add("display", "block");
                    if (pnlCycleExisted.Style["display"] != null) pnlCycleExisted.Style["display"] = "block"; else pnlCycleExisted.Style.Add("display", "block");
                }
                else
                {
                    // Non-F reports hide the presets and cycle panels and shrink the scroll area
                    // to 170px.
                    if (pnlPresetsExisted.Style["display"] != null) pnlPresetsExisted.Style["display"] = "none"; else pnlPresetsExisted.Style.Add("display", "none");
                    if (pnlCycleExisted.Style["display"] != null) pnlCycleExisted.Style["display"] = "none"; else pnlCycleExisted.Style.Add("display", "none");
                    if (dvExistedVerticalScroll.Style["height"] != null) dvExistedVerticalScroll.Style["height"] = "170px"; else dvExistedVerticalScroll.Style.Add("height", "170px");
                }
            }

            // The popup is shown again, because the postback would otherwise close it.
            ModalPopupExtenderReportList.Show();

            // The second read supplies the id, description and owner shown in the popup.
            this.adpReportWriter.OpenReportMainByFilter(ref this.DbConn, false, oReportWriterProfileItem, "ReportMainByID");
            DataRow dr = DbConn.dbDataSet.Tables["ReportMainByID"].Rows[0];
            lblRptID.Text = dr["REPORTID"].ToString();
            txtEDescr.Text = dr["REPORTDESCR"].ToString();
            txtUserId.Text = dr["USERID"].ToString().Trim();
            // The OK and Save handlers read this Session value to build the result label and the
            // report title.
            Session["RWExistedDescription"] = dr["REPORTDESCR"].ToString();
            HFReportTitle.Value = dr["REPORTDESCR"].ToString();

            // An ISSHARED value of "1" selects the first dropdown item; any other value selects
            // the second. This depends on the item order in ddlIsShared. The Delete handler
            // matches the items by their text instead.
            if (dr["ISSHARED"] != null && dr["ISSHARED"].ToString().Trim() == "1")
                ddlIsShared.SelectedIndex = 0;
            else
                ddlIsShared.SelectedIndex = 1;

        }

        /// <summary>
        /// Makes the selected existing report current. It runs only when both pre-validation checks
        /// pass, and both checks are always evaluated. The detail import and delete calls run in
        /// this order before the grid is rebound.
        /// </summary>
        protected void btnExistedReportOK_Click(object sender, EventArgs e)
        {
            bool bPreValidationPass, bPreValidationPassCol;
            bPreValidationPass = PreValidationCheck();
            bPreValidationPassCol = PreValidationCheckCol();

            if (bPreValidationPass && bPreValidationPassCol)
            {
                if (ddlExistedReport.SelectedItem == null) return;
                lblRptID.Text = (string)ddlExistedReport.SelectedItem.Value.ToString();
                ReportWriterProfileItem oReportWriterProfileItem = new ReportWriterProfileItem();
                oReportWriterProfileItem.sCountryCode = sCountryCode;
                oReportWriterProfileItem.ReportId = Int32.Parse(lblRptID.Text.ToString());

                this.OpenDB();
                this.adpReportWriter.ImportToRptDtlTable(ref this.DbConn, false, oReportWriterProfileItem, "");
                this.adpReportWriter.DeleteReportDetailByFilter(ref this.DbConn, false, oReportWriterProfileItem, "");
                this.BindColumnTable();

                // The label shows the dropdown text plus the description in brackets, taken from
                // Session if it is set and otherwise from txtEDescr.
                lblResult.Text = "Selected report: " + (string)ddlExistedReport.SelectedItem.Text.ToString().Trim();
                if (Session["RWExistedDescription"] != null && !String.IsNullOrEmpty(Session["RWExistedDescription"].ToString()))
                    lblResult.Text = lblResult.Text + "(" + (string)Session["RWExistedDescription"].ToString().Trim() + ")";
                else if (txtEDescr.Text != "")
                    lblResult.Text = lblResult.Text + "(" + (string)txtEDescr.Text.ToString() + ")";

                // Convert.ToString turns a missing Session value into an empty string, so the
                // title becomes "Name()" when there is no description.
                Session["ReportTitle"] = (string)ddlExistedReport.SelectedItem.Text.ToString().Trim() + "(" + Convert.ToString(Session["RWExistedDescription"]).Trim() + ")";
                Session["sReportId"] = (string)lblRptID.Text;

            }
        }

        /// <summary>
        /// Closing the popup while GridView3 has no rows clears lblRptID, so btnFieldSave_Click
        /// will again ask the user to pick a report.
        /// </summary>
        protected void btnExistedReportClose_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderReportList.Hide();
            if (GridView3.Rows.Count == 0)
            {
                lblRptID.Text = "";
            }
        }

        /// <summary>
        /// Writes the edited description, sharing flag, preset period and cycles back to the
        /// selected header. It then runs the same import, delete and rebind sequence as the OK
        /// handler and reports success.
        /// </summary>
        protected void btnExistedReportSave_Click(object sender, EventArgs e)
        {

            bool bPreValidationPass, bPreValidationPassCol;
            bPreValidationPass = PreValidationCheck();
            bPreValidationPassCol = PreValidationCheckCol();

            if (bPreValidationPass && bPreValidationPassCol)
            {
                this.OpenDB();

                ReportWriterProfileItem oReportWriterProfileItem = new ReportWriterProfileItem();
                oReportWriterProfileItem.sCountryCode = sCountryCode;

                if (ddlExistedReport.SelectedItem == null) return;
                oReportWriterProfileItem.ReportId = Int32.Parse(ddlExistedReport.SelectedItem.Value.ToString());
                // The description is trimmed and its single quotes are doubled, as in the
                // new-report path.
                oReportWriterProfileItem.ReportDescr = txtEDescr.Text.Trim().ToString().Replace("'", "''");
                oReportWriterProfileItem.IsShared = Int32.Parse(ddlIsShared.SelectedItem.Value.ToString());

                oReportWriterProfileItem.FPeriodFrom = ddlPeriodFromExisted.SelectedValue;
                oReportWriterProfileItem.FPeriodTo = ddlPeriodToExisted.SelectedValue;
                // The cycles come from the existing-popup checkboxes, using the M, E, S, B, 1 to 5
                // mapping.
                oReportWriterProfileItem.FCycle = RetrieveOldCycles();

                this.adpReportWriter.UpdateReportMainTableByFilter(ref this.DbConn, false, oReportWriterProfileItem);

                this.adpReportWriter.ImportToRptDtlTable(ref this.DbConn, false, oReportWriterProfileItem, "");
                this.adpReportWriter.DeleteReportDetailByFilter(ref this.DbConn, false, oReportWriterProfileItem, "");
                this.BindColumnTable();

                lblResult.Text = "Selected report: " + (string)ddlExistedReport.SelectedItem.Text.ToString().Trim();
                if (Session["RWExistedDescription"] != null && !String.IsNullOrEmpty(Session["RWExistedDescription"].ToString()))
                    lblResult.Text = lblResult.Text + "(" + (string)Session["RWExistedDescription"].ToString().Trim() + ")";
                else if (txtEDescr.Text != "")
                    lblResult.Text = lblResult.Text + "(" + (string)txtEDescr.Text.ToString() + ")";
                Session["ReportTitle"] = (string)ddlExistedReport.SelectedItem.Text.ToString().Trim() + "(" + Convert.ToString(Session["RWExistedDescription"]).Trim() + ")";
                Session["sReportId"] = (string)lblRptID.Text;
                this.CloseDB();
                // The success message appears only after every adapter call has returned without
                // throwing.
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Saved Successfully!");

            }

        }

        /// <summary>
        /// Deletes the selected header and then reloads the current user's reports of both types.
        /// The first report is auto-selected and its description, sharing flag and column grid are
        /// loaded. If no report is left, only the description box is cleared.
        /// </summary>
        protected void btnExistedReportDelete_Click(object sender, EventArgs e)
        {

            this.OpenDB();

            ReportWriterProfileItem oReportWriterProfileItem = new ReportWriterProfileItem();
            oReportWriterProfileItem.sCountryCode = sCountryCode;

            if (ddlExistedReport.SelectedItem == null) return;
            oReportWriterProfileItem.ReportId = Int32.Parse(ddlExistedReport.SelectedItem.Value.ToString());
            this.adpReportWriter.DeleteReportMainTableByFilter(ref this.DbConn, false, oReportWriterProfileItem);


            oReportWriterProfileItem.UserId = sUserId;
            // This is the same two-type filter string used for the name check in
            // btnReportNewSave_Click.
            oReportWriterProfileItem.ReportType = "T','F";
            this.adpReportWriter.OpenReportMainTable(ref this.DbConn, false, oReportWriterProfileItem, "ReportMain");
            ddlExistedReport.DataSource = this.DbConn.dbDataSet.Tables["ReportMain"];
            ddlExistedReport.DataTextField = "REPORTNAME";
            ddlExistedReport.DataValueField = "REPORTID";
            ddlExistedReport.DataBind();
            // The first remaining report becomes the selection, so the fields below describe a
            // report that is still in the list.
            if (ddlExistedReport.Items.Count > 0) ddlExistedReport.SelectedIndex = 0;
            if (ddlExistedReport.SelectedItem == null)
            {
                txtEDescr.Text = "";
            }
            else
            {
                oReportWriterProfileItem = new ReportWriterProfileItem();
                oReportWriterProfileItem.sCountryCode = sCountryCode;
                oReportWriterProfileItem.ReportId = Int32.Parse(ddlExistedReport.SelectedItem.Value.ToString());
                ReportWriterProfileItem rwpr = new ReportWriterProfileItem();
                rwpr.sCountryCode = sCountryCode;
                // The adapter returns the profile object that fills the description and sharing
                // controls.
                rwpr = this.adpReportWriter.GetReportMainProfileByFilter(ref this.DbConn, false, oReportWriterProfileItem);
                txtEDescr.Text = (string)rwpr.ReportDescr;

                // An IsShared of 0 selects "Exclusive" and any other value selects "Shared". If
                // the text is not found, IndexOf returns -1 and the selection is cleared.
                if (rwpr.IsShared == 0)
                    ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("Exclusive"));
                else
                {
                    ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("Shared"));
                }

                this.BindColumnTable();

                this.CloseDB();
            }
        }

        /// <summary>
        /// Saves one column's settings for the current report. For non-F reports, the default
        /// period is the Period from the login token, or the current year followed by "01" when
        /// there is no token.
        /// </summary>
        protected void btnFieldSave_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            string sDefaultPeriod = Session["LoginToken"] != null ? ((LoginToken)Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + "01";

            // A report id must already be set, either by creating a report or by choosing an
            // existing one. Otherwise only an alert is registered.
            if (lblRptID.Text.ToString().Trim() == "")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('Please create one new report or choose one existed report!')</script>");

            }
            else
            {

                // A width that does not parse as a Single, including an empty one, stops the save
                // before any object is built.
                try
                {
                    Single.Parse(txtWidth.Text.ToString().Trim());
                }
                catch (Exception)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The width parameter is not correct!')</script>");
                    return;
                }

                ReportWriterProfileItem oReportWriterProfileItem = new ReportWriterProfileItem();
                oReportWriterProfileItem.sCountryCode = sCountryCode;
                // Int32.Parse throws if txtID or lblRptID does not hold an integer.
                oReportWriterProfileItem.FieldId = Int32.Parse((string)txtID.Text.Trim().ToString());
                oReportWriterProfileItem.ReportId = Int32.Parse(lblRptID.Text.ToString().Trim());
                oReportWriterProfileItem.CodeFlag = (string)ddlFormat.SelectedItem.Value.ToString();
                // The HTML apostrophe entity is first turned back into a quote, and quotes are
                // then doubled. Removing "amp;" turns "&amp;" into "&". For example, "O&#39;Neil"
                // becomes "O''Neil".
                oReportWriterProfileItem.ColumnName = (string)txtHeading.Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;","");
                oReportWriterProfileItem.ColumnDescr = (string)txtDescr.Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;","");
                oReportWriterProfileItem.Header = (string)txtHeader.Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;","");
                oReportWriterProfileItem.Width = ((string)txtWidth.Text.ToString().Trim() == "" ? 0 : (Single.Parse((string)txtWidth.Text.ToString().Trim())));
                oReportWriterProfileItem.UserDefineField = (string)txtUSQL.Text.ToString().Trim().Replace("&#39;", "'").Replace("'", "''").Replace("amp;","");
                // The filter's display text is stored, not its value.
                oReportWriterProfileItem.UserDefineField2 = (string)ddlFilter.SelectedItem.Text.ToString(); ;
                oReportWriterProfileItem.Width = ((string)txtWidth.Text.ToString().Trim() == "" ? 0 : (Single.Parse((string)txtWidth.Text.ToString().Trim())));
                // Type F takes its period range from ddlFEFrom and ddlFETo, or blank when nothing
                // is chosen. Other types use the default period for both ends.
                oReportWriterProfileItem.Cycle = (!String.IsNullOrEmpty(lblRptType.Text) && lblRptType.Text.Trim() == "F") ? RetrieveCycles() : RetrieveCycles();
                oReportWriterProfileItem.PeriodFrom = (!String.IsNullOrEmpty(lblRptType.Text) && lblRptType.Text.Trim() == "F") ? !String.IsNullOrEmpty(ddlFEFrom.SelectedValue) && ddlFEFrom.SelectedValue.Trim() != "" ? ddlFEFrom.SelectedValue : "" : sDefaultPeriod;
                oReportWriterProfileItem.PeriodTo = (!String.IsNullOrEmpty(lblRptType.Text) && lblRptType.Text.Trim() == "F") ? !String.IsNullOrEmpty(ddlFETo.SelectedValue) && ddlFETo.SelectedValue.Trim() != "" ? ddlFETo.SelectedValue : "" : sDefaultPeriod;

                // For the two-column and sub-column arithmetic headings, PeriodFrom and PeriodTo
                // are overwritten with the column numbers from txtColumnFrom and txtColumnTo. A
                // blank one shows an error prompt, but the save continues.
                if (oReportWriterProfileItem.ColumnName == "TWO_COLUMN_ADD" || oReportWriterProfileItem.ColumnName == "TWO_COLUMN_MINUS"
                    || oReportWriterProfileItem.ColumnName == "TWO_COLUMN_MULTIPLY" || oReportWriterProfileItem.ColumnName == "TWO_COLUMN_DIVISION"
                    || oReportWriterProfileItem.ColumnName == "SUB_COLUMN_ADD" || oReportWriterProfileItem.ColumnName == "SUB_COLUMN_MINUS")
                {
                    if (txtColumnFrom.Text.Trim() == String.Empty)
                        MsgBox.ErrPrompt(this, "Column From should not be blank.");
                    else
                    {
                        ReportWriterProfileItem rwpr = new ReportWriterProfileItem();
                        rwpr.ReportId = Int32.Parse(lblRptID.Text.ToString().Trim());
                        // Int32.Parse throws here if the column number is not an integer.
                        rwpr.FieldId = Int32.Parse(txtColumnFrom.Text.ToString().Trim());
                    }

                    if (txtColumnTo.Text.Trim() == String.Empty)
                        MsgBox.ErrPrompt(this, "Column To should not be blank.");
                    else
                    {
                        ReportWriterProfileItem rwpr = new ReportWriterProfileItem();
                        rwpr.ReportId = Int32.Parse(lblRptID.Text.ToString().Trim());
                        rwpr.FieldId = Int32.Parse(txtColumnTo.Text.ToString().Trim());
                    }
                    oReportWriterProfileItem.PeriodFrom = txtColumnFrom.Text.Trim();
                    oReportWriterProfileItem.PeriodTo = txtColumnTo.Text.Trim();

                }

                // The allowance amount type comes from the dropdown's value.
                oReportWriterProfileItem.AllowAmtType = (string)ddlAllowAmtType.SelectedItem.Value.ToString();

                if (txtStartDate.Text.ToString().Trim() != String.Empty)
                {
                    oReportWriterProfileItem.DateFrom = (string)txtStartDate.Text.ToString();
                }
                else
                {
                    oReportWriterProfileItem.DateFrom = "";
                }

                if (txtEndDate.Text.ToString().Trim() != String.Empty)
                {
                    oReportWriterProfileItem.DateTo = (string)txtEndDate.Text.ToString().Trim();
                }
                else
                {
                    oReportWriterProfileItem.DateTo = "";
                }

                // The month filter applies only while its box is visible. A value from 1 to 12
                // replaces the UserDefineField taken from txtUSQL, and a visible empty box clears
                // it.
                if (!String.IsNullOrEmpty(txtMonthFilter.Text.ToString().Trim()) && txtMonthFilter.Visible)
                {
                    int nMonth;
                    if (!Int32.TryParse(txtMonthFilter.Text.ToString().Trim(), out nMonth) || nMonth > 12 || nMonth < 1)
                    {
                        // The connection is closed before returning, because this path skips the
                        // CloseDB at the end.
                        MsgBox.ErrPrompt(this, "Invalid month value.");
                        this.CloseDB();
                        return;
                    }
                    else
                        oReportWriterProfileItem.UserDefineField = txtMonthFilter.Text.ToString().Trim();
                }
                else if (String.IsNullOrEmpty(txtMonthFilter.Text.ToString().Trim()) && txtMonthFilter.Visible)
                    oReportWriterProfileItem.UserDefineField = "";

                // Both dates must parse, and From must not be later than To. If
                // CheckDateFromToColumn returns false, START_DATE/END_DATE and DATE columns are
                // checked for date data already entered. Any other column keeps isExist at 0 and
                // is updated. A parse failure shows an error and nothing is saved.
                if (oReportWriterProfileItem.DateFrom != "" && oReportWriterProfileItem.DateTo != "")
                {
                    try
                    {
                        DateTime dDate = Convert.ToDateTime(oReportWriterProfileItem.DateFrom);
                        dDate = Convert.ToDateTime(oReportWriterProfileItem.DateTo);

                        if (Convert.ToDateTime(oReportWriterProfileItem.DateFrom) > Convert.ToDateTime(oReportWriterProfileItem.DateTo))
                            MsgBox.ErrPrompt(this, "To Date must not earlier than From Date.");
                        else
                        {
                            if (this.adpReportWriter.CheckDateFromToColumn(ref this.DbConn, false, oReportWriterProfileItem))
                            {
                                this.adpReportWriter.UpdateReportDetailTableByFilter(ref this.DbConn, false, oReportWriterProfileItem);
                            }
                            else
                            {
                                int isExist = 0;
                                if (oReportWriterProfileItem.ColumnName == "START_DATE" || oReportWriterProfileItem.ColumnName == "END_DATE")
                                {
                                    isExist = this.adpReportWriter.CheckCurrColumnDataStartEnd(ref this.DbConn, false, oReportWriterProfileItem);
                                }
                                else if (oReportWriterProfileItem.ColumnName == "DATE")
                                {
                                    isExist = this.adpReportWriter.CheckCurrColumnDataDate(ref this.DbConn, false, oReportWriterProfileItem);
                                }

                                if (isExist == 0)
                                {
                                    this.adpReportWriter.UpdateReportDetailTableByFilter(ref this.DbConn, false, oReportWriterProfileItem);
                                }
                                else
                                {
                                    MsgBox.ErrPrompt(this, "From/To Date info already filled in. Not required to fill in another date information.");
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        MsgBox.ErrPrompt(this, "Invalid From Date/To Date.");
                    }
                }
                else
                {
                    // With one or both dates blank, the column is updated without any date checks.
                    this.adpReportWriter.UpdateReportDetailTableByFilter(ref this.DbConn, false, oReportWriterProfileItem);
                }

                // The grid is rebound even after an error prompt, so it shows the stored state
                // before the connection closes.
                this.BindColumnTable();


                this.CloseDB();
            }
        }

    }
}
