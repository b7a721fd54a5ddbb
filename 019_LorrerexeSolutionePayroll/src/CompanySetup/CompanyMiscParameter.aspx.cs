/*
 * Shows and saves one payroll profile's miscellaneous settings: hours per day, overtime rates,
 * shift rates, rest-day rules and the profile's main parameter row. On the first request the page
 * fills the drop-down lists, picks a profile code and runs the five loaders, each of which opens
 * the database, reads one table and binds it into a grid or the form fields. Changing the profile
 * or pressing Cancel reruns the same loaders. Save opens one transaction and runs five update
 * steps in a fixed order. Each step stops at the first failure, and the transaction is committed
 * only when all five succeed. The selected profile code is kept in session so that it survives
 * between visits.
 */
using Lorrerex.DB;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    /// <summary>
    /// Code-behind for the misc-parameter page. Each request gets a new instance, so per-request
    /// state such as profileCode must be rebuilt in Page_Load from the drop-down.
    /// </summary>
    public class CompanyMiscParameter : EPayrollBasePage
    {
        // Initializing Adapter and assign is to field variables
        CompanyAdapter adtGlobComp = new CompanyAdapter();
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        /// <summary>
        /// year is taken from the login token on every request. profileCode is the key that every
        /// loader queries by, and the save steps instead read the drop-down directly.
        /// </summary>
        string year, profileCode;
        /// <summary>
        /// These hold the views last bound to each grid. They are assigned only by the loaders and
        /// are not read back when saving.
        /// </summary>
        DataView dvHourDay, dvOTRate, dvShiftRate, dvRestDay;

        /// <summary>
        /// These protected fields are matched by ID to the controls declared in the page markup, so
        /// renaming a control there means renaming the field here.
        /// </summary>
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlProfileCode;
        protected TextBox txtProfileName;
        protected Label lblMiscParamter;
        protected Label lblErrorMsg;
        protected Panel pnlHoursDay;
        protected GridView gvHoursDay;
        protected TextBox txtHoursWorkPerYr;
        protected Panel pnlSelectFormula;
        protected DropDownList ddlDailyRate;
        protected DropDownList ddlNPLDailyRate;
        protected DropDownList ddlAbsentDailyRate;
        protected DropDownList ddlOTDailyRate;
        protected DropDownList ddlWorkingDayRoundingMethod;
        protected CheckBox chkEnableNPLEntry;
        protected CheckBox chkEnableNPLHourEntry;
        protected CheckBox chkEnableAbsentEntry;
        protected Button btnNSPsetup;
        protected Panel pnlOtRateSetup;
        protected GridView gvOTRateSetup;
        protected DropDownList ddlOTCelling;
        protected TextBox txtOTCellingMin;
        protected DropDownList ddlRoundingMethod;
        protected TextBox txtOTCellingMax;
        protected TextBox txtOTHourCelling;
        protected CheckBox chkEnableOtEntry;
        protected DropDownList ddlOTRateSetting;
        protected Panel pnlShitSetup;
        protected GridView gvShitSetup;
        protected CheckBox chkEnableShiftEntry;
        protected DropDownList ddlAvgShiftMonth;
        protected Panel pnlRestDaySetup;
        protected GridView gvRestDaySetup;
        protected CheckBox chkEnableResdayEntry;
        protected DropDownList ddlRestDayFormula;
        protected DropDownList ddlRestDayRate;
        protected Button btnSave;
        protected Button btnCancel;
        protected Button btnFake;
        protected AjaxControlToolkit.ModalPopupExtender mdeNsp;
        protected Panel pnlNspPopup;
        protected Label Label16;
        protected AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected Panel pnlPopup;

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)Master.FindControl("node_4001030_400011")).Attributes.Add("class", "pressed");//Highlight left panel menu.
            // A missing login or database token sends the user to the timeout page.
            // Response.Redirect with one argument ends the response, so the rest of Page_Load does
            // not run in that case.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            // This guard keeps the cast from running on a null session value.
            if (Session["LoginToken"] != null)
                year = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year;

            if (!IsPostBack)
            {
                // The lists must be filled before a profile is chosen, because the choice at 93
                // checks whether the stored code exists in ddlProfileCode's items.
                DropDownDataBinding();


                // The session code is reused only if it still exists in the list. Otherwise the
                // list's current selection is used, which on a fresh bind is its first item, i.e.
                // the highest code under the descending sort.
                if (Session["profileCode"] != null && ddlProfileCode.Items.FindByValue(Session["profileCode"].ToString().Trim()) != null)
                    profileCode = Session["profileCode"].ToString().Trim();
                else
                    profileCode = ddlProfileCode.SelectedValue.Trim();
                // This copy is written under a separate session key, and only on the first
                // request, not when the profile changes later.
                Session["nspprofilecode"] = profileCode;


                // Every loader reads the profileCode field, so it must be set before these calls.
                GetAllHoursDayByProfileCode();

                GetAllOTRateByProfileCode();

                GetAllShitfSetupByProfileCode();

                GetAllRestDayByProfileCode();

                GetPaypara1ByProfileCode();
                // The list is reselected after loading so that a code restored from session is
                // also the one shown.
                ddlProfileCode.SelectedValue = profileCode;
            }
            // On postbacks this is the only place profileCode is set before event handlers run.
            // Note that the value is trimmed here but not in the change and cancel handlers.
            profileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = profileCode;
        }

        /// <summary>
        /// Handles the Unload event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Unload(object sender, EventArgs e)
        {
            // Closes any connection a handler left open, then remembers the selection so the next
            // visit opens the same profile.
            base.CloseDB();
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        #region Binding method
        /// <summary>
        /// Profiles the code data bind.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            DataTable dt = null;
            DataView dv = null;

            try
            {
                // The caller (DropDownDataBinding) has already opened DbConn. On failure the list
                // stays unbound and the method returns with the connection still open.
                if (!adtGlobComp.OpenTablePaypara1(ref DbConn, "sPaypara"))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }

                // The adapter puts its result into DbConn's shared DataSet under the table name
                // passed in, which is how every loader here retrieves its rows.
                dt = DbConn.dbDataSet.Tables["sPaypara"];
                // The whole parameter table is kept in session under its own key, and this page
                // does not read it back.
                Session["GetAllPayPara"] = dt;
                if (dt.Rows.Count > 0)
                {
                    dv = new DataView(dt);
                    // Codes are listed in descending order. For example, codes "P01" and "P02" are
                    // listed as "P02" then "P01", so "P02" becomes the default selection.
                    dv.Sort = "PROFILECODE DESC";

                    this.ddlProfileCode.DataSource = dv;
                    this.ddlProfileCode.DataValueField = "PROFILECODE";
                    this.ddlProfileCode.DataTextField = "PROFILECODE";
                    this.ddlProfileCode.DataBind();
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported on the page and the connection is closed. The method
                // then returns to DropDownDataBinding, which goes on with its fills.
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
                return;
            }
        }

        /// <summary>
        /// Dropdowns the data binding.
        /// </summary>
        private void DropDownDataBinding()
        {
            // Database Connection
            base.OpenDB();

            // Profile Code
            ProfileCodeDataBind();

            // Get the value on the daily rate fields
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDailyRate, "Code", "Code", "Desc", "CATEGORY", "DAI", "IsActive", "1");
            // The daily, NPL-daily, absent-daily and rest-day-formula lists are filled with the
            // same arguments and so offer the same choices. The OT list differs only by the "OTF"
            // value.
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlNPLDailyRate, "Code", "Code", "Desc", "CATEGORY", "DAI", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlAbsentDailyRate, "Code", "Code", "Desc", "CATEGORY", "DAI", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlOTDailyRate, "Code", "Code", "Desc", "CATEGORY", "OTF", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlRestDayFormula, "Code", "Code", "Desc", "CATEGORY", "DAI", "IsActive", "1");


            // Close Database Connection
            base.CloseDB();

            // A blank first item is added after the fill so that it survives DataBind.
            // GetPaypara1ByProfileCode selects string.Empty when a stored code is missing from a
            // list. Setting SelectedValue to a value that is not in the list throws, so every list
            // that method sets needs this blank.
            ddlDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlNPLDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlAbsentDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlOTDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlRestDayFormula.Items.Insert(0, new ListItem("", ""));

            // These six lists get their other items from the markup. The blank is added here for
            // the same reason as above.
            ddlOTRateSetting.Items.Insert(0, new ListItem("", ""));
            ddlWorkingDayRoundingMethod.Items.Insert(0, new ListItem("", ""));
            ddlOTCelling.Items.Insert(0, new ListItem("", ""));
            ddlRoundingMethod.Items.Insert(0, new ListItem("", ""));
            ddlAvgShiftMonth.Items.Insert(0, new ListItem("", ""));
            ddlRestDayRate.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Gets all hours day by profile code.
        /// </summary>
        private void GetAllHoursDayByProfileCode()
        {
            // Opening Database Connection
            base.OpenDB();

            // GetOneHoursDayByProfileCode
            if (!adtGlobComp.OpenTableHoursDay(ref DbConn, false, "sHoursDay", profileCode))
            {
                // Closing Database Connection
                base.CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            // Closing Database Connection
            base.CloseDB();

            // The table is read after CloseDB because the rows are already held in memory by the
            // DataSet.
            DataTable dt = DbConn.dbDataSet.Tables["sHoursDay"];
            if (dt.Rows.Count > 0)
            {
                dvHourDay = new DataView(dt);
                gvHoursDay.DataSource = dvHourDay;
                gvHoursDay.DataBind();

                // Grid row i is filled from table row i. This depends on the unsorted view keeping
                // the table's row order.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The hour box is a template control in the row, so it is located by its ID
                    // and filled by hand.
                    TextBox txtHour = (TextBox)gvHoursDay.Rows[i].FindControl("txtHour");

                    txtHour.Text = dt.Rows[i]["DAILY_HOUR"].ToString();
                }
            }
        }

        /// <summary>
        /// Gets all OT rate by profile code.
        /// </summary>
        private void GetAllOTRateByProfileCode()
        {
            // Opening Database Connection
            base.OpenDB();

            // GetAllOTRateByProfileCode
            if (!adtGlobComp.OpenTableOTRate(ref DbConn, false, "sOTRate", profileCode))
            {
                // Closing Database Connection
                base.CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            // Closing Database Connection
            base.CloseDB();

            // Same open, read, close pattern as the hours loader. A failed read leaves the grid as
            // it was and shows the adapter's error.
            DataTable dt = DbConn.dbDataSet.Tables["sOTRate"];
            if (dt.Rows.Count > 0)
            {
                dvOTRate = new DataView(dt);
                gvOTRateSetup.DataSource = dvOTRate;
                gvOTRateSetup.DataBind();

                // For each row, the flag columns are trimmed and compared with "T", and any other
                // value leaves the box unchecked. Save writes "N" for unchecked, which reads back
                // as unchecked.
                string IS_GRP, IS_NPL, IS_MOS, CPF;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TextBox txtDescription, txtFactor, txtStatus, txtTax, txtMinOT;
                    DropDownList ddlCPF;
                    CheckBox cbIsGrp, cbNpl, cbMso;

                    txtDescription = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtDescription");
                    txtFactor = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtFactor");
                    txtStatus = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtStatus");
                    ddlCPF = (DropDownList)gvOTRateSetup.Rows[i].FindControl("ddlCPF");
                    txtTax = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtTax");
                    cbIsGrp = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkIsGrp");
                    cbNpl = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkNpl");
                    cbMso = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkMso");
                    txtMinOT = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtMinOT");

                    // The IS_SOCSO column drives the chkMso box, and the OT save step writes that
                    // box back to the same column.
                    IS_GRP = dt.Rows[i]["IS_GRP"].ToString().Trim();
                    IS_NPL = dt.Rows[i]["IS_NPL"].ToString().Trim();
                    IS_MOS = dt.Rows[i]["IS_SOCSO"].ToString().Trim();
                    CPF = dt.Rows[i]["IS_FUND"].ToString().Trim();

                    txtDescription.Text = dt.Rows[i]["OT_DESC"].ToString().Trim();
                    txtFactor.Text = dt.Rows[i]["OT_RATE"].ToString().Trim();
                    txtStatus.Text = dt.Rows[i]["OT_STATUS"].ToString().Trim();
                    txtTax.Text = dt.Rows[i]["IS_TAX"].ToString().Trim();
                    txtMinOT.Text = dt.Rows[i]["SDF_MIN"].ToString().Trim();

                    // The stored fund code is selected only if the row's list contains it.
                    // Otherwise, on a first request only, a blank item is put at the top so the
                    // list does not display an unrelated code.
                    if (ddlCPF.Items.FindByValue(CPF) != null)
                        ddlCPF.SelectedValue = CPF.Trim();
                    else if (!IsPostBack)
                        ddlCPF.Items.Insert(0, new ListItem("", ""));

                    if (IS_GRP == "T")
                        cbIsGrp.Checked = true;
                    else cbIsGrp.Checked = false;

                    if (IS_NPL == "T")
                        cbNpl.Checked = true;
                    else cbNpl.Checked = false;

                    if (IS_MOS == "T")
                        cbMso.Checked = true;
                    else cbMso.Checked = false;
                }
            }
        }

        /// <summary>
        /// Gets all shitf setup by profile code.
        /// </summary>
        private void GetAllShitfSetupByProfileCode()
        {
            // Opening Database Connection
            base.OpenDB();

            // GetAllShitfSetupByProfileCode
            if (!adtGlobComp.OpenTableSFSetup(ref DbConn, false, "sShitRate", profileCode))
            {
                // Closing Database Connection
                base.CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            // Closing Database Connection
            base.CloseDB();

            // Shift rates use the same load pattern. Here the column values are compared without
            // trimming, unlike in the OT loader.
            DataTable dt = DbConn.dbDataSet.Tables["sShitRate"];
            if (dt.Rows.Count > 0)
            {
                dvShiftRate = new DataView(dt);
                gvShitSetup.DataSource = dvShiftRate;
                gvShitSetup.DataBind();

                // Save writes "F" for an unchecked shift flag. Anything other than "T" loads as
                // unchecked, so the two sides stay consistent.
                string IS_OT, IS_GRP, IS_NPL, IS_MOS, CPF;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TextBox txtShiftDesc;
                    TextBox txtRATE;
                    DropDownList ddlCPF;
                    TextBox txtTax;
                    CheckBox cbIsOT, cbIsGRP, cbIsNPL, cbIsMos;

                    txtShiftDesc = (TextBox)gvShitSetup.Rows[i].FindControl("txtShiftDesc");
                    txtRATE = (TextBox)gvShitSetup.Rows[i].FindControl("txtRATE");
                    ddlCPF = (DropDownList)gvShitSetup.Rows[i].FindControl("ddlCPF");
                    txtTax = (TextBox)gvShitSetup.Rows[i].FindControl("txtTax");
                    cbIsOT = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsOT");
                    cbIsGRP = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsGRP");
                    cbIsNPL = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsNPL");
                    cbIsMos = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsMos");

                    // IS_SOCSO feeds chkIsMos, and IS_FUND selects the row's ddlCPF value, in the
                    // same way as the OT grid.
                    IS_OT = dt.Rows[i]["IS_OT"].ToString();
                    IS_GRP = dt.Rows[i]["IS_GRP"].ToString();
                    IS_NPL = dt.Rows[i]["IS_NPL"].ToString();
                    IS_MOS = dt.Rows[i]["IS_SOCSO"].ToString();
                    CPF = dt.Rows[i]["IS_FUND"].ToString();

                    txtShiftDesc.Text = dt.Rows[i]["SHIFT_DESC"].ToString();
                    txtRATE.Text = dt.Rows[i]["RATE"].ToString();
                    txtTax.Text = dt.Rows[i]["IS_TAX"].ToString();

                    // Same fund-code rule as the OT grid: select the code if present, else add a
                    // blank item on the first request only.
                    if (ddlCPF.Items.FindByValue(CPF) != null)
                        ddlCPF.SelectedValue = CPF.Trim();
                    else if (!IsPostBack)
                        ddlCPF.Items.Insert(0, new ListItem("", ""));

                    if (IS_OT == "T")
                        cbIsOT.Checked = true;
                    else cbIsOT.Checked = false;

                    if (IS_GRP == "T")
                        cbIsGRP.Checked = true;
                    else cbIsGRP.Checked = false;

                    if (IS_NPL == "T")
                        cbIsNPL.Checked = true;
                    else cbIsNPL.Checked = false;

                    if (IS_MOS == "T")
                        cbIsMos.Checked = true;
                    else cbIsMos.Checked = false;
                }
            }
        }

        /// <summary>
        /// Gets all rest day by profile code.
        /// </summary>
        private void GetAllRestDayByProfileCode()
        {
            // Opening Database Connection
            base.OpenDB();

            // GetAllRestDayByProfileCode
            if (!adtGlobComp.OpenTableRestDay(ref DbConn, "sRestDay", profileCode))
            {
                // Closing Database Connection
                base.CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            // Closing Database Connection
            base.CloseDB();

            // Unlike the other grid loaders, this one binds even when no rows come back. An empty
            // table then clears the grid and the loop below does nothing.
            DataTable dt = DbConn.dbDataSet.Tables["sRestDay"];
            dvRestDay = new DataView(dt);
            gvRestDaySetup.DataSource = dvRestDay;
            gvRestDaySetup.DataBind();

            // Each rest-day row maps RESTDAY_OT, RESTDAY_NPL and IS_PREMIUM_GRP to the three check
            // boxes and RESTDAY_FUND to the fund list.
            string IS_NPL, IS_GRP, IS_OT, CPF;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TextBox txtTax;
                DropDownList ddlCPF;
                CheckBox cbIsOT, cbIsNPL, cbIsMOS;

                txtTax = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtTax");
                ddlCPF = (DropDownList)gvRestDaySetup.Rows[i].FindControl("ddlCPF");
                cbIsOT = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsOT");
                cbIsNPL = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsNPL");
                cbIsMOS = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsMOS");

                // Only the tax box and the flags are filled here. Any other columns are shown
                // through the grid's own binding.
                IS_OT = dt.Rows[i]["RESTDAY_OT"].ToString();
                IS_NPL = dt.Rows[i]["RESTDAY_NPL"].ToString();
                IS_GRP = dt.Rows[i]["IS_PREMIUM_GRP"].ToString();
                CPF = dt.Rows[i]["RESTDAY_FUND"].ToString();

                txtTax.Text = dt.Rows[i]["RESTDAY_TAX"].ToString();

                if (ddlCPF.Items.FindByValue(CPF) != null)
                    ddlCPF.SelectedValue = CPF.Trim();
                else if (!IsPostBack)
                    ddlCPF.Items.Insert(0, new ListItem("", ""));

                if (IS_OT == "T")
                    cbIsOT.Checked = true;
                else cbIsOT.Checked = false;

                if (IS_NPL == "T")
                    cbIsNPL.Checked = true;
                else cbIsNPL.Checked = false;

                // IS_PREMIUM_GRP is paired with the box named chkIsMOS. RestDayByDictionary writes
                // the same box back to the same column, so the value round-trips.
                if (IS_GRP == "T")
                    cbIsMOS.Checked = true;
                else cbIsMOS.Checked = false;
            }
        }

        /// <summary>
        /// Gets the paypara1 by profile code.
        /// </summary>
        private void GetPaypara1ByProfileCode()
        {
            // Opening Database Connection
            base.OpenDB();

            //Get the data from paypara1 with a certain profilecode
            if (!adtGlobComp.GetOnePaypara1ByProfileCode(ref DbConn, "sPaypara1", profileCode))
            {
                base.CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            base.CloseDB();

            // Only the first returned row is used. When none comes back, the form fields keep
            // their current values and only the error label is set.
            DataTable dt = DbConn.dbDataSet.Tables["sPaypara1"];
            if (dt.Rows.Count > 0)
            {
                // Each coded field below follows the same rule: a trimmed stored code is selected
                // if the list contains it, else the blank item is selected.
                DataRow dr = dt.Rows[0];
                txtProfileName.Text = dr["PROFILEDESC"].ToString().Trim();
                txtHoursWorkPerYr.Text = dr["HRS_WRK_PERYR"].ToString().Trim();

                string tempDailyRateFormula = dr["DAYRATE_FMLR_CODE"].ToString().Trim();
                if (ddlDailyRate.Items.FindByValue(tempDailyRateFormula) != null)
                    ddlDailyRate.SelectedValue = tempDailyRateFormula;
                else ddlDailyRate.SelectedValue = string.Empty;

                string tempNPLDailyRateFormula = dr["NPLRATE_FMLR_CODE"].ToString().Trim();
                if (ddlNPLDailyRate.Items.FindByValue(tempNPLDailyRateFormula) != null)
                    ddlNPLDailyRate.SelectedValue = tempNPLDailyRateFormula;
                else ddlNPLDailyRate.SelectedValue = string.Empty;

                // The absent-daily formula is stored in the PREMIUM column and saved back to it
                // from ddlAbsentDailyRate.
                string tempAbsentDailyRateFormula = dr["PREMIUM"].ToString().Trim();
                // The stored value is left-padded with '0' to two characters before lookup. For
                // example, "5" becomes "05" and matches an item "05". Save writes "05" back, so
                // later loads match directly.
                if (ddlAbsentDailyRate.Items.FindByValue(tempAbsentDailyRateFormula.PadLeft(2, '0')) != null)
                    ddlAbsentDailyRate.SelectedValue = tempAbsentDailyRateFormula.PadLeft(2, '0');
                else ddlAbsentDailyRate.SelectedValue = string.Empty;

                string tempOTDailyRateFormula = dr["OTRATE_FMLR_CODE"].ToString().Trim();
                if (ddlOTDailyRate.Items.FindByValue(tempOTDailyRateFormula) != null)
                    ddlOTDailyRate.SelectedValue = tempOTDailyRateFormula;
                else ddlOTDailyRate.SelectedValue = string.Empty;

                string tempOTRate = dr["CODE1"].ToString().Trim();
                if (ddlOTRateSetting.Items.FindByValue(tempOTRate) != null)
                    ddlOTRateSetting.SelectedValue = tempOTRate;
                else ddlOTRateSetting.SelectedValue = string.Empty;

                string tempWorkingDayRoundingMethod = dr["CODE6"].ToString().Trim();
                if (ddlWorkingDayRoundingMethod.Items.FindByValue(tempWorkingDayRoundingMethod) != null)
                    ddlWorkingDayRoundingMethod.SelectedValue = tempWorkingDayRoundingMethod;
                else ddlWorkingDayRoundingMethod.SelectedValue = string.Empty;

                string tempOTCelling = dr["OT_CEILING_BASIC"].ToString().Trim();
                if (ddlOTCelling.Items.FindByValue(tempOTCelling) != null)
                    ddlOTCelling.SelectedValue = tempOTCelling;
                else ddlOTCelling.SelectedValue = string.Empty;

                txtOTCellingMin.Text = dr["OT_CEILING_MIN"].ToString().Trim();
                txtOTCellingMax.Text = dr["OT_CEILING_MAX"].ToString().Trim();
                txtOTHourCelling.Text = dr["OT_HRS_CEILING"].ToString().Trim();

                string tempOTRoundingMethod = dr["CODE5"].ToString().Trim();
                if (ddlRoundingMethod.Items.FindByValue(tempOTRoundingMethod) != null)
                    ddlRoundingMethod.SelectedValue = tempOTRoundingMethod;
                else ddlRoundingMethod.SelectedValue = string.Empty;

                string tempShiftAvgMonth = dr["SHF_AVG_MTH"].ToString().Trim();
                if (ddlAvgShiftMonth.Items.FindByValue(tempShiftAvgMonth) != null)
                    ddlAvgShiftMonth.SelectedValue = tempShiftAvgMonth;
                else ddlAvgShiftMonth.SelectedValue = string.Empty;

                string tempRestDayFormula = dr["CODE12"].ToString().Trim();
                if (ddlRestDayFormula.Items.FindByValue(tempRestDayFormula) != null)
                    ddlRestDayFormula.SelectedValue = tempRestDayFormula;
                else ddlRestDayFormula.SelectedValue = string.Empty;

                string tempRestDayRate = dr["CODE15"].ToString().Trim();
                if (ddlRestDayRate.Items.FindByValue(tempRestDayRate) != null)
                    ddlRestDayRate.SelectedValue = tempRestDayRate;
                else ddlRestDayRate.SelectedValue = string.Empty;

                // The enable switches are "T" for on and anything else for off. UpdatePayPara1
                // writes "T" or "F".
                if (dr["ON_OT"].ToString().Trim() == "T")
                    chkEnableOtEntry.Checked = true;
                else chkEnableOtEntry.Checked = false;

                if (dr["ON_NPL"].ToString().Trim() == "T")
                    chkEnableNPLEntry.Checked = true;
                else chkEnableNPLEntry.Checked = false;

                if (dr["ON_NPLHOUR"].ToString().Trim() == "T")
                    chkEnableNPLHourEntry.Checked = true;
                else chkEnableNPLHourEntry.Checked = false;

                if (dr["ON_ABSENT"].ToString().Trim() == "T")
                    chkEnableAbsentEntry.Checked = true;
                else chkEnableAbsentEntry.Checked = false;

                if (dr["ON_RESTDAY"].ToString().Trim() == "T")
                    chkEnableResdayEntry.Checked = true;
                else chkEnableResdayEntry.Checked = false;

                if (dr["ON_SHF"].ToString().Trim() == "T")
                    chkEnableShiftEntry.Checked = true;
                else chkEnableShiftEntry.Checked = false;

            }
            else
                lblErrorMsg.Text = "Paypara1 data not found.";
        }
        #endregion

        #region Dropdown method
        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlProfileCode control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching profiles reloads all five sections from the database, so unsaved edits on
            // the old profile are discarded. The session copy is updated in Page_Unload.
            profileCode = ddlProfileCode.SelectedValue;
            GetAllHoursDayByProfileCode();

            GetAllOTRateByProfileCode();

            GetAllShitfSetupByProfileCode();

            GetAllRestDayByProfileCode();

            GetPaypara1ByProfileCode();
        }
        #endregion

        #region Update CompMiscParameter method
        /// <summary>
        /// Hours the days dictionary.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        protected bool HourDaysDictionary()
        {
            // Each visible hour row is written back using PROFILECODE plus the row's first data
            // key as the condition. The grid's DataKeyNames setting in the markup therefore
            // decides which column is ID.
            for (int i = 0; i < gvHoursDay.Rows.Count; i++)
            {
                Dictionary<string, object> conhash = new Dictionary<string, object>();
                conhash.Add("PROFILECODE", ddlProfileCode.SelectedValue.Trim());
                // DataKeys[i] lines up with Rows[i]. If the grid holds no rows, the loop does
                // nothing and the step returns true.
                conhash.Add("ID", gvHoursDay.DataKeys[i].Values[0]);

                Dictionary<string, object> sethash = new Dictionary<string, object>();
                TextBox txtHour = (TextBox)gvHoursDay.Rows[i].FindControl("txtHour");
                sethash.Add("DAILY_HOUR", txtHour.Text.Trim());

                // These update calls pass true, while the loaders pass false to their read calls.
                // Here the call runs inside the transaction opened in btnSave_Click.
                if (!adtGlobComp.UpdateHoursDay(ref DbConn, true, sethash, conhash))
                {
                    // On failure the step rolls back and closes the connection itself, then
                    // returns false. btnSave_Click then skips the remaining steps.
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// OTs the rate by dictionary.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        protected bool OTRateByDictionary()
        {
            // OT rows are written back the same way, keyed by profile code and row ID. Every text
            // value is trimmed before it is stored.
            for (int i = 0; i < gvOTRateSetup.Rows.Count; i++)
            {
                Dictionary<string, object> conhash = new Dictionary<string, object>();
                conhash.Add("PROFILECODE", ddlProfileCode.SelectedValue.Trim());
                conhash.Add("ID", gvOTRateSetup.DataKeys[i].Values[0]);

                Dictionary<string, object> sethash = new Dictionary<string, object>();
                TextBox txtDescription, txtFactor, txtStatus, txtTax, txtMinOT;
                DropDownList ddlCPF;
                CheckBox cbIsGrp, cbNpl, cbMos;

                txtDescription = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtDescription");
                txtFactor = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtFactor");
                txtStatus = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtStatus");
                ddlCPF = (DropDownList)gvOTRateSetup.Rows[i].FindControl("ddlCPF");
                txtTax = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtTax");
                cbIsGrp = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkIsGrp");
                cbNpl = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkNpl");
                cbMos = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkMso");
                txtMinOT = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtMinOT");

                sethash.Add("OT_DESC", txtDescription.Text.Trim());
                sethash.Add("OT_RATE", txtFactor.Text.Trim());
                sethash.Add("OT_STATUS", txtStatus.Text.Trim());
                // The fund code is taken from the row's list. If the blank item added by the
                // loader is selected, an empty string is saved.
                sethash.Add("IS_FUND", ddlCPF.SelectedValue.Trim());
                sethash.Add("IS_TAX", txtTax.Text.Trim());

                // Unchecked boxes are written as "N". The loader treats anything other than "T" as
                // unchecked, so this reads back correctly.
                if (cbIsGrp.Checked)
                    sethash.Add("IS_GRP", "T");
                else sethash.Add("IS_GRP", "N");

                if (cbNpl.Checked)
                    sethash.Add("IS_NPL", "T");
                else sethash.Add("IS_NPL", "N");

                if (cbMos.Checked)
                    sethash.Add("IS_SOCSO", "T");
                else sethash.Add("IS_SOCSO", "N");

                // The minimum-OT box is saved to SDF_MIN, the same column the loader fills it
                // from.
                sethash.Add("SDF_MIN", txtMinOT.Text.Trim());

                if (!adtGlobComp.UpdateOTRate(ref DbConn, true, sethash, conhash))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shifts the setup by dictionary.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        protected bool ShiftSetupByDictionary()
        {
            // Shift rows are written back keyed by profile code and row ID. Unchecked flags are
            // stored as "F" rather than the "N" used by the OT grid.
            for (int i = 0; i < gvShitSetup.Rows.Count; i++)
            {
                Dictionary<string, object> conhash = new Dictionary<string, object>();
                conhash.Add("PROFILECODE", ddlProfileCode.SelectedValue.Trim());
                conhash.Add("ID", gvShitSetup.DataKeys[i].Values[0]);

                Dictionary<string, object> sethash = new Dictionary<string, object>();
                TextBox txtShiftDesc, txtRATE, txtTax;
                DropDownList ddlCPF;
                CheckBox cbIsOT, cbIsGRP, cbIsNPL, cbIsMos;

                txtShiftDesc = (TextBox)gvShitSetup.Rows[i].FindControl("txtShiftDesc");
                txtRATE = (TextBox)gvShitSetup.Rows[i].FindControl("txtRATE");
                ddlCPF = (DropDownList)gvShitSetup.Rows[i].FindControl("ddlCPF");
                txtTax = (TextBox)gvShitSetup.Rows[i].FindControl("txtTax");
                cbIsOT = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsOT");
                cbIsGRP = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsGRP");
                cbIsNPL = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsNPL");
                cbIsMos = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsMos");

                sethash.Add("SHIFT_DESC", txtShiftDesc.Text.Trim());
                sethash.Add("RATE", txtRATE.Text.Trim());
                sethash.Add("IS_FUND", ddlCPF.SelectedValue.Trim());
                sethash.Add("IS_TAX", txtTax.Text.Trim());

                // Each flag maps to exactly one column with the same name used by the loader, so
                // the rate grids round-trip field for field.
                if (cbIsOT.Checked)
                    sethash.Add("IS_OT", "T");
                else sethash.Add("IS_OT", "F");

                if (cbIsGRP.Checked)
                    sethash.Add("IS_GRP", "T");
                else sethash.Add("IS_GRP", "F");

                if (cbIsNPL.Checked)
                    sethash.Add("IS_NPL", "T");
                else sethash.Add("IS_NPL", "F");

                if (cbIsMos.Checked)
                    sethash.Add("IS_SOCSO", "T");
                else sethash.Add("IS_SOCSO", "F");

                // The same failure handling as the other steps: prompt, roll back, close and
                // return false.
                if (!adtGlobComp.UpdateSFSetup(ref DbConn, true, sethash, conhash))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rests the day by dictionary.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        protected bool RestDayByDictionary()
        {
            // Unlike the other grids, this one has no row key in the condition. Each row is
            // written through UpdatePaypara1 with the profile code alone as the condition.
            for (int i = 0; i < gvRestDaySetup.Rows.Count; i++)
            {
                Dictionary<string, object> conhash = new Dictionary<string, object>();
                // With only the profile code as the condition, every rest-day row targets the same
                // profile. If the grid holds several rows, each later row's update runs after the
                // earlier ones.
                conhash.Add("PROFILECODE", ddlProfileCode.SelectedValue.Trim());

                Dictionary<string, object> sethash = new Dictionary<string, object>();
                TextBox txtTax;
                DropDownList ddlCPF;
                CheckBox cbIsOT, cbIsNPL, cbIsMOS;

                txtTax = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtTax");
                ddlCPF = (DropDownList)gvRestDaySetup.Rows[i].FindControl("ddlCPF");
                cbIsOT = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsOT");
                cbIsNPL = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsNPL");
                cbIsMOS = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsMOS");

                sethash.Add("RESTDAY_TAX", txtTax.Text.Trim());
                sethash.Add("RESTDAY_FUND", ddlCPF.SelectedValue.Trim());

                if (cbIsOT.Checked)
                    sethash.Add("RESTDAY_OT", "T");
                else sethash.Add("RESTDAY_OT", "N");

                if (cbIsNPL.Checked)
                    sethash.Add("RESTDAY_NPL", "T");
                else sethash.Add("RESTDAY_NPL", "N");

                if (cbIsMOS.Checked)
                    sethash.Add("IS_PREMIUM_GRP", "T");
                else sethash.Add("IS_PREMIUM_GRP", "N");

                // The columns written here (RESTDAY_TAX, RESTDAY_FUND, RESTDAY_OT, RESTDAY_NPL,
                // IS_PREMIUM_GRP) are not in UpdatePayPara1's set. The following step therefore
                // does not overwrite them.
                if (!adtGlobComp.UpdatePaypara1(ref DbConn, true, sethash, conhash))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Updates the pay para1.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        protected bool UpdatePayPara1()
        {
            // One update covers the profile's whole parameter row, using only the profile code as
            // the condition. It collects every header field, list and switch on the form.
            Dictionary<string, object> conhash = new Dictionary<string, object>();
            conhash.Add("PROFILECODE", ddlProfileCode.SelectedValue.Trim());

            Dictionary<string, object> sethash = new Dictionary<string, object>();
            sethash.Add("HRS_WRK_PERYR", txtHoursWorkPerYr.Text.Trim());
            sethash.Add("DAYRATE_FMLR_CODE", ddlDailyRate.SelectedValue.Trim());
            sethash.Add("NPLRATE_FMLR_CODE", ddlNPLDailyRate.SelectedValue.Trim());
            sethash.Add("PREMIUM", ddlAbsentDailyRate.SelectedValue.Trim());
            sethash.Add("OTRATE_FMLR_CODE", ddlOTDailyRate.SelectedValue.Trim());
            sethash.Add("CODE1", ddlOTRateSetting.SelectedValue.Trim());
            sethash.Add("CODE6", ddlWorkingDayRoundingMethod.SelectedValue.Trim());
            sethash.Add("OT_CEILING_BASIC", ddlOTCelling.SelectedValue.Trim());
            sethash.Add("OT_CEILING_MIN", txtOTCellingMin.Text.Trim());
            sethash.Add("OT_CEILING_MAX", txtOTCellingMax.Text.Trim());
            sethash.Add("OT_HRS_CEILING", txtOTHourCelling.Text.Trim());
            sethash.Add("CODE5", ddlRoundingMethod.SelectedValue.Trim());

            // Enable switches are stored as "T" or "F", matching the "T" test in
            // GetPaypara1ByProfileCode.
            if (chkEnableOtEntry.Checked)
                sethash.Add("ON_OT", "T");
            else sethash.Add("ON_OT", "F");

            if (chkEnableNPLEntry.Checked)
                sethash.Add("ON_NPL", "T");
            else sethash.Add("ON_NPL", "F");

            if (chkEnableNPLHourEntry.Checked)
                sethash.Add("ON_NPLHOUR", "T");
            else sethash.Add("ON_NPLHOUR", "F");

            if (chkEnableAbsentEntry.Checked)
                sethash.Add("ON_ABSENT", "T");
            else sethash.Add("ON_ABSENT", "F");

            if (chkEnableShiftEntry.Checked)
                sethash.Add("ON_SHF", "T");
            else sethash.Add("ON_SHF", "F");

            sethash.Add("SHF_AVG_MTH", ddlAvgShiftMonth.SelectedValue.Trim());

            if (chkEnableResdayEntry.Checked)
                sethash.Add("ON_RESTDAY", "T");
            else sethash.Add("ON_RESTDAY", "F");

            sethash.Add("CODE12", ddlRestDayFormula.SelectedValue.Trim());
            sethash.Add("CODE15", ddlRestDayRate.SelectedValue.Trim());

            // This is the last step of the save sequence. Its result decides whether btnSave_Click
            // commits.
            if (!adtGlobComp.UpdatePaypara1(ref DbConn, true, sethash, conhash))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return false;
            }
            return true;
        }
        #endregion

        #region Save & Cancel
        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Each flag records whether its step and all earlier steps succeeded.
            bool f1 = false, f2 = false, f3 = false, f4 = false, f5 = false;

            // Database Connection & Start Transaction
            base.OpenDB();
            // All five steps share this one transaction, so a failure in any step discards the
            // writes of the earlier ones.
            DbConn.TransBegin();
            try
            {
                /*-- To Update the Misc parameter fields --*/
                f1 = HourDaysDictionary();

                // The && short-circuit skips a step once an earlier one fails. For example, if the
                // OT step returns false, f2 is false, the shift, rest-day and parameter steps
                // never run, and f3 to f5 stay false.
                f2 = f1 && OTRateByDictionary();

                f3 = f2 && ShiftSetupByDictionary();

                f4 = f3 && RestDayByDictionary();

                f5 = f4 && UpdatePayPara1();

                // Because of the chaining, this test is true exactly when f5 is true.
                if (f1 && f2 != false && f3 != false && f4 != false && f5 != false)
                {
                    // The commit happens only after all five steps report success. The label and
                    // message box then confirm the update.
                    DbConn.TransCommit();
                    lblMiscParamter.Text = "UPDATE SUCCESSFUL";
                    JqueryMsgBox(this.Page, true, EPayrollBasePage.MsgBoxMessageType.Update, "MISC PARAMETER", true);
                    base.CloseDB();
                }
                else
                {
                    // A failing step has already prompted the user, rolled back and closed the
                    // connection before this branch runs.
                    DbConn.TransRollback();
                    base.CloseDB();
                    // Terminate the procedure here
                }
            }
            catch (Exception ex)
            {
                // An exception from any step, such as a template control missing from a row, is
                // reported on the page, and the transaction is rolled back.
                MsgBox.ErrCatch(this.Page, ex);
                DbConn.TransRollback();
                base.CloseDB();
                // Terminate the procedure here. Don't proceed to other operations.
            }
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel reloads every section from the database for the selected profile. This
            // discards unsaved edits without writing anything.
            profileCode = ddlProfileCode.SelectedValue;
            GetAllHoursDayByProfileCode();

            GetAllOTRateByProfileCode();

            GetAllShitfSetupByProfileCode();

            GetAllRestDayByProfileCode();

            GetPaypara1ByProfileCode();
        }
        #endregion
    }
}
