/*
 * Loads and saves one payroll profile's calculation settings: daily-rate hours, overtime, shift,
 * rest-day and NPL fund grids, plus single-value formula, ceiling, rounding and entry-switch
 * fields. On first load it fills the code dropdowns and the profile list, picks a profile from
 * session or the list default, binds the grids from one DataSet, then fills the single fields from
 * a SystemSetting. The session country selects which grid columns, rest-day grid and per-row fund
 * controls are used, so the load and save paths must agree on it. Save reads every grid row back
 * into lists and sends them with the settings in one UpdateCompanyMiscSetupAll call; PreRender
 * then hides buttons by the user's access rights.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyMiscParameterService;
using Lorrerex.eSolution.ePayroll.PayPara1Service;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_CompanyMiscParameter : EPayrollBasePage
    {
        /// <summary>
        /// Static, so one value is shared by every request and user in the application rather than
        /// held per page.
        /// </summary>
        public static string IsDivHide = "F";
        /// <summary>
        /// Rebuilt on each request because a new page instance serves every request; Page_Load sets
        /// it from session or the dropdown.
        /// </summary>
        string profileCode;
        /// <summary>
        /// Fetched at the start of Page_Load and passed to every service call below, so nothing may
        /// call the services before that line.
        /// </summary>
        AccessToken accesstoken;
        CodeBALClient codeBAL;
        /// <summary>
        /// Created in GridViewBind and reused by GetPaypara1ByProfileCode, so GridViewBind must run
        /// first or that method meets a null client.
        /// </summary>
        CompanyMiscParameterBALClient comparaBAL;

        /// <summary>
        /// Runs on every request: it checks the login, applies country visibility, does the
        /// first-load binding, then syncs the profile session and wires the NSP dialog.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region invoice for page title
            // Marks this page's menu entry active in the master page navigation.
            HtmlAnchor node = (HtmlAnchor)Master.FindControl("node_4001030_400011");
            node.Attributes.Add("class", "nav-link active");
            #endregion

            #region not login
            // Both tokens are required; if either is missing the user is sent to the timeout page,
            // and Response.Redirect ends the response so the rest of the method does not run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }
            #endregion

            accesstoken = GetAccessToken();

            // Runs before any grid is bound and on postbacks too, so column and control visibility
            // always follows the session country.
            GridViewShowHideByCountryPayroll();

            if (!IsPostBack)
            {
                // Dropdowns are filled before GetPaypara1ByProfileCode runs, because that method
                // only selects values already present in their Items.
                DropDownDataBinding();
                ProfileCodeDataBind();

                // A profile remembered in session wins; otherwise the list's current selection,
                // which after binding is its first item, is used.
                if (Session["profileCode"] != null)
                {
                    profileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    profileCode = ddlProfileCode.SelectedValue.Trim();
                }
                // Guards against a remembered code that is no longer in the list, e.g. session
                // holds a deleted profile, so the code falls back to the default item instead of
                // setting SelectedValue to a missing value, which would throw.
                if (ddlProfileCode.Items.FindByValue(profileCode) == null)
                {
                    profileCode = ddlProfileCode.SelectedValue.Trim();
                }

                // Kept under its own session key and refreshed again whenever the profile dropdown
                // changes.
                Session["nspprofilecode"] = profileCode;

                ddlProfileCode.SelectedValue = profileCode;
                // Must come before GetPaypara1ByProfileCode because it creates the comparaBAL
                // client that method uses.
                GridViewBind();
                GetPaypara1ByProfileCode();

                // Only one rest-day grid is shown per country; countries other than these two keep
                // whatever visibility the markup sets.
                if (EPayrollSession.Country == "INDONESIA")
                {
                    gvRestDayNew.Visible = false;
                    gvRestDaySetup.Visible = true;
                }

                if (EPayrollSession.Country == "SINGAPORE")
                {
                    gvRestDayNew.Visible = true;
                    gvRestDaySetup.Visible = false;
                }
            }

            // Runs after the first-load branch on every request; on a postback SelectedValue
            // already holds the posted choice, so session tracks what the user picked.
            profileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = profileCode;

            string nspurl = "../CompanySetup/N_NSPSetup.aspx";

            // Attaches a jQuery UI dialog titled NSP SETUP to btnNSPsetup that loads the NSP setup
            // page in an iframe with fade effects; it is registered again on each request.
            JQueryDialogAppendIFrame(btnNSPsetup.ID, "NSP SETUP", 640, 340, false, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, nspurl);
        }
        /// <summary>
        /// Saves the selection once more at the end of the request, after event handlers such as
        /// Cancel may have rebound and changed the dropdown.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        /// <summary>
        /// Reloads both the grids and the single-value fields for the newly chosen profile; unsaved
        /// edits for the previous profile are discarded.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            profileCode = ddlProfileCode.SelectedValue;
            Session["nspprofilecode"] = profileCode;
            GridViewBind();
            GetPaypara1ByProfileCode();
        }

        /// <summary>
        /// Discards unsaved edits by rebinding every list and grid from the service, then restores
        /// the profile that was selected before the rebind.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            string selectedProfile = ddlProfileCode.SelectedValue;
            DropDownDataBinding();
            ProfileCodeDataBind();
            // If the profile no longer exists after rebinding, the dropdown keeps its default
            // first item and the page shows that profile instead.
            if (ddlProfileCode.Items.FindByValue(selectedProfile) != null)
            {
                ddlProfileCode.SelectedValue = selectedProfile;
            }
            GridViewBind();
            GetPaypara1ByProfileCode();
        }

        /// <summary>
        /// One Code object is reused: the category changes from DAI to OTF between the two loads,
        /// so the order of assignment and call matters.
        /// </summary>
        private void DropDownDataBinding()
        {
            var code = new Code();
            code.IsActive = 1;
            code.Category.Code = "DAI";
            DropdownListDataBindDAI(code);

            code.Category.Code = "OTF";
            DropdownListDataBind(code, ddlOTDailyRate);

            // These lists are not rebound on postback, so adding the blank item only on first load
            // keeps Cancel from stacking another blank entry each time it runs.
            if (!Page.IsPostBack)
            {
                ddlOTDailyRate.Items.Insert(0, new ListItem("", ""));
                ddlOTRateSetting.Items.Insert(0, new ListItem("", ""));
                ddlWorkingDayRoundingMethod.Items.Insert(0, new ListItem("", ""));
                ddlOTCelling.Items.Insert(0, new ListItem("", ""));
                ddlRoundingMethod.Items.Insert(0, new ListItem("", ""));
                ddlAvgShiftMonth.Items.Insert(0, new ListItem("", ""));
                ddlRestDayRate.Items.Insert(0, new ListItem("", ""));
                ddlRDRound.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Loads the DAI codes once and binds the same table to four dropdowns that share that code
        /// list.
        /// </summary>
        private void DropdownListDataBindDAI(Code code)
        {
            codeBAL = new CodeBALClient();
            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Adds a computed column that joins description and code, taking column 1 as the
                // description and column 0 as the code; a row with code 01 and description Monthly
                // gives "Monthly [01]".
                var descCode = dt.Columns.Add("DESC_CODE");
                descCode.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Binding a DataTable goes through its DefaultView, so the items come out ordered
                // by description.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddlDailyRate.DataSource = dt;
                ddlDailyRate.DataBind();

                ddlNPLDailyRate.DataSource = dt;
                ddlNPLDailyRate.DataBind();

                ddlAbsentDailyRate.DataSource = dt;
                ddlAbsentDailyRate.DataBind();

                ddlRestDayFormula.DataSource = dt;
                ddlRestDayFormula.DataBind();
            }
            // The blank item goes in even when no codes load, so "" is always a valid choice;
            // GetPaypara1ByProfileCode falls back to it when a saved code is not in the list.
            ddlDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlNPLDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlAbsentDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlRestDayFormula.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Same binding as the DAI version but for one dropdown; the caller's Code object decides
        /// the category loaded.
        /// </summary>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            codeBAL = new CodeBALClient();
            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                var descCode = dt.Columns.Add("DESC_CODE");
                descCode.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Binds all profiles returned by the service; the catch rethrows the original exception
        /// unchanged, so failures reach the page's normal error handling.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            PayPara1BALClient client = new PayPara1BALClient();
            try
            {
                List<Profile> ldl = client.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = ldl;
                ddlProfileCode.DataBind();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches one DataSet for the profile and binds its tables by position: 0 day-rate hours,
        /// 1 overtime, 2 shift, 3 rest day for the current country, and 4 the NPL fund grid only
        /// for Singapore when present.
        /// </summary>
        private void GridViewBind()
        {
            // Reset on each bind; it becomes T only when a Singapore DataSet lacks the fifth
            // table, and the hidden field carries that flag to the rendered page.
            IsHideDiv.Value = "F";


            Profile profile = new Profile();

            profile.Code = ddlProfileCode.SelectedValue;
            // The profile code and the session country together form the query key.
            profile.Country.Code = EPayrollSession.Country;
            comparaBAL = new CompanyMiscParameterBALClient();

            DataSet ds = comparaBAL.LoadDatabyProfileCode(profile, accesstoken);

            //Day Rate
            gvHoursDay.DataSource = ds.Tables[0];
            gvHoursDay.DataBind();

            //Over Time
            gvOTRateSetup.DataSource = ds.Tables[1];
            gvOTRateSetup.DataBind();

            //Shift
            gvShitSetup.DataSource = ds.Tables[2];
            gvShitSetup.DataBind();

            //Rest day
            if (EPayrollSession.Country == "SINGAPORE")
            {
                gvRestDayNew.DataSource = ds.Tables[3];
                gvRestDayNew.DataBind();
                // The fifth table is optional; with exactly four tables the NPL grid is left
                // unbound and the hide flag is set.
                if (ds.Tables.Count > 4)
                {
                    gvNplCpfSetup.DataSource = ds.Tables[4];
                    gvNplCpfSetup.DataBind();
                }
                else
                    IsHideDiv.Value = "T";
            }

            // Indonesia reads the same table index 3 but binds it to the other rest-day grid,
            // whose columns differ.
            if (EPayrollSession.Country == "INDONESIA")
            {
                gvRestDaySetup.DataSource = ds.Tables[3];
                gvRestDaySetup.DataBind();
            }

        }

        /// <summary>
        /// Maps a fund value for display: blank or T becomes N, anything else is returned trimmed.
        /// " T " trims to "T" and gives "N"; "Y" stays "Y". A DBNull value prints as "" and so also
        /// gives "N".
        /// </summary>
        public string GetIsFund(Object value)
        {
            if (value.ToString().Trim() == "" || value.ToString().Trim() == "T")
            {
                return "N";
            }
            else
            {
                return value.ToString().Trim();
            }
        }

        /// <summary>
        /// L passes through and B or G are returned trimmed; any other value becomes B. The checks
        /// use the untrimmed text, so " G" is not matched and gives "B".
        /// </summary>
        public string GetRestDaySalaryType(Object value)
        {
            if (value.ToString() == "L")
                return "L";
            else if (value.ToString() != "B" && value.ToString() != "G")
                return "B";
            else
                return value.ToString().Trim();
        }

        /// <summary>
        /// Fills the single-value fields from the saved SystemSetting. Each dropdown is set only
        /// when its Items contain the saved code, otherwise it falls back to the blank item,
        /// because setting SelectedValue to a missing value throws.
        /// </summary>
        private void GetPaypara1ByProfileCode()
        {
            var systemsetting = new SystemSetting();
            systemsetting.Profile.Code = ddlProfileCode.SelectedValue;
            // The setting is passed by ref, so the service can fill it in place or replace it with
            // another object.
            comparaBAL.LoadMiscDataByProflieCode(ref systemsetting, accesstoken);

            if ((systemsetting != null))
            {
                txtProfileName.Text = systemsetting.Profile.Name;
                txtHoursWorkPerYr.Text = systemsetting.hourworkperyear;

                if (ddlDailyRate.Items.FindByValue(systemsetting.dayratefmlrcode) != null)
                {
                    ddlDailyRate.SelectedValue = systemsetting.dayratefmlrcode;
                }
                else
                {
                    ddlDailyRate.SelectedValue = string.Empty;
                }

                if (ddlNPLDailyRate.Items.FindByValue(systemsetting.nplratefmlrcode) != null)
                {
                    ddlNPLDailyRate.SelectedValue = systemsetting.nplratefmlrcode;
                }
                else
                {
                    ddlNPLDailyRate.SelectedValue = string.Empty;
                }


                // premium is numeric while the codes are text, so it is padded to two characters:
                // 5 becomes "05" and 12 stays "12". A longer text such as "5.00" is not padded and
                // selects an item only if one has that exact value.
                if (ddlAbsentDailyRate.Items.FindByValue(systemsetting.premium.ToString().PadLeft(2, '0')) != null)
                {
                    ddlAbsentDailyRate.SelectedValue = systemsetting.premium.ToString().PadLeft(2, '0');
                }
                else
                {
                    ddlAbsentDailyRate.SelectedValue = string.Empty;
                }


                if (ddlOTDailyRate.Items.FindByValue(systemsetting.otratefmlcord) != null)
                {
                    ddlOTDailyRate.SelectedValue = systemsetting.otratefmlcord;
                }
                else
                {
                    ddlOTDailyRate.SelectedValue = string.Empty;
                }

                if (ddlOTRateSetting.Items.FindByValue(systemsetting.code1) != null)
                {
                    ddlOTRateSetting.SelectedValue = systemsetting.code1;
                }
                else
                {
                    ddlOTRateSetting.SelectedValue = string.Empty;
                }


                if (ddlWorkingDayRoundingMethod.Items.FindByValue(systemsetting.code6) != null)
                {
                    ddlWorkingDayRoundingMethod.SelectedValue = systemsetting.code6;
                }
                else
                {
                    ddlWorkingDayRoundingMethod.SelectedValue = string.Empty;
                }

                if (ddlOTCelling.Items.FindByValue(systemsetting.otceilingbasic) != null)
                {
                    ddlOTCelling.SelectedValue = systemsetting.otceilingbasic;
                }
                else
                {
                    ddlOTCelling.SelectedValue = string.Empty;
                }

                txtOTCellingMin.Text = systemsetting.otceilingmin;
                txtOTCellingMax.Text = systemsetting.otceilingmax;
                txtOTHourCelling.Text = systemsetting.othrsceiling;

                if (ddlRoundingMethod.Items.FindByValue(systemsetting.code5) != null)
                {
                    ddlRoundingMethod.SelectedValue = systemsetting.code5;
                }
                else
                {
                    ddlRoundingMethod.SelectedValue = string.Empty;
                }


                if (ddlRDRound.Items.FindByValue(systemsetting.rdround) != null)
                {
                    ddlRDRound.SelectedValue = systemsetting.rdround;
                }
                else
                {
                    ddlRDRound.SelectedValue = string.Empty;
                }

                if (ddlAvgShiftMonth.Items.FindByValue(systemsetting.shfavgmonth) != null)
                {
                    ddlAvgShiftMonth.SelectedValue = systemsetting.shfavgmonth;
                }
                else
                {
                    ddlAvgShiftMonth.SelectedValue = string.Empty;
                }


                if (ddlRestDayFormula.Items.FindByValue(systemsetting.code12) != null)
                {
                    ddlRestDayFormula.SelectedValue = systemsetting.code12;
                }
                else
                {
                    ddlRestDayFormula.SelectedValue = string.Empty;
                }


                if (ddlRestDayRate.Items.FindByValue(systemsetting.code15) != null)
                {
                    ddlRestDayRate.SelectedValue = systemsetting.code15;
                }
                else
                {
                    ddlRestDayRate.SelectedValue = string.Empty;
                }


                // Only the exact value T ticks a box; any other value, including blank, leaves it
                // unticked. Saving writes T or F back.
                chkEnableNPLEntry.Checked = systemsetting.onnpl == "T" ? true : false;
                chkEnableOtEntry.Checked = systemsetting.onot == "T" ? true : false;
                chkEnableNPLHourEntry.Checked = systemsetting.onnplhour == "T" ? true : false;
                chkEnableAbsentEntry.Checked = systemsetting.onabsent == "T" ? true : false;
                chkEnableResdayEntry.Checked = systemsetting.onrestday == "T" ? true : false;
                chkEnableShiftEntry.Checked = systemsetting.onsfh == "T" ? true : false;
            }
        }

        /// <summary>
        /// Column indexes are positions in the markup's column lists, so adding or reordering grid
        /// columns there shifts which columns these lines hide.
        /// </summary>
        protected void GridViewShowHideByCountryPayroll()
        {
            if (EPayrollSession.Country == "INDONESIA")
            {
                gvOTRateSetup.Columns[3].Visible = false;
                gvOTRateSetup.Columns[8].Visible = false;
                gvOTRateSetup.Columns[9].Visible = false;

                gvShitSetup.Columns[3].Visible = false;
                gvShitSetup.Columns[9].Visible = false;
                gvShitSetup.Columns[10].Visible = false;

                gvRestDaySetup.Columns[1].Visible = false;
                gvRestDaySetup.Columns[6].Visible = false;

                lblWorkingDayRoundingMethod.Visible = false;
                ddlWorkingDayRoundingMethod.Visible = false;

                btnNSPsetup.Visible = false;

                trRoundMethoud.Visible = false;
                lblOTCeiliingMin.Visible = false;
                txtOTCellingMin.Visible = false;
            }

            if (EPayrollSession.Country == "SINGAPORE")
            {
                gvOTRateSetup.Columns[4].Visible = false;
                gvShitSetup.Columns[4].Visible = false;
                gvRestDaySetup.Columns[2].Visible = false;
            }
        }

        #region Set Objects

        /// <summary>
        /// Builds one day-rate entry per grid row, taking the row key from DataKeys, the hours from
        /// the row's textbox and the label from the first cell.
        /// </summary>
        private List<PayparaDayRate> SetDailyRate()
        {
            var paraDayRate = new PayparaDayRate();
            var list = new List<PayparaDayRate>();
            for (int i = 0; i < gvHoursDay.Rows.Count; i++)
            {
                // A fresh object per row, so list entries do not share one instance; the one
                // created before the loop is always replaced.
                paraDayRate = new PayparaDayRate();
                var txtHour = (TextBox)gvHoursDay.Rows[i].FindControl("txtHour");

                // The first data key is cast straight to int, so the grid's first key column must
                // hold an integer or the cast throws.
                paraDayRate.AutoID = (int)gvHoursDay.DataKeys[i].Values[0];
                paraDayRate.dailyhour = txtHour.Text.Trim();
                paraDayRate.daydesc = gvHoursDay.Rows[i].Cells[0].Text;

                list.Add(paraDayRate);
            }

            return list;
        }

        /// <summary>
        /// Builds one overtime entry per grid row, pairing the description the row was bound with
        /// (lblOtOld) with the edited one so both reach the service.
        /// </summary>
        private List<PayparaOverTime> SetOverTime()
        {
            var paraOt = new PayparaOverTime();
            DropDownList ddlCPF = null;
            CheckBox chkJST = null;
            var list = new List<PayparaOverTime>();
            for (int i = 0; i < gvOTRateSetup.Rows.Count; i++)
            {
                paraOt = new PayparaOverTime();
                paraOt.AutoID = (int)gvOTRateSetup.DataKeys[i].Values[0];

                var txtDescription = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtDescription");
                var txtFactor = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtFactor");
                var txtStatus = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtStatus");
                // Each country has its own fund control in the row: Singapore uses the ddlCPF
                // dropdown, Indonesia the chkJST checkbox. For other countries neither is looked
                // up and fund is left unset.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    ddlCPF = (DropDownList)gvOTRateSetup.Rows[i].FindControl("ddlCPF");
                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    chkJST = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkJST");
                }
                var txtTax = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtTax");
                var chkIsGrp = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkIsGrp");
                var chkNpl = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkNpl");
                var chkMso = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkMso");
                var txtMinOT = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtMinOT");
                var lblOtOld = (Label)gvOTRateSetup.Rows[i].FindControl("lblOtOld");

                paraOt.otdescOld = lblOtOld.Text.Trim();
                paraOt.otdesc = txtDescription.Text.Trim();
                paraOt.otrate = txtFactor.Text.Trim();
                paraOt.otstatus = txtStatus.Text.Trim();
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    paraOt.fund = ddlCPF.SelectedValue;
                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    // The fund flag uses T or N here, while the other row flags use T or F.
                    paraOt.fund = chkJST.Checked ? "T" : "N";
                }
                paraOt.tax = txtTax.Text.Trim();
                paraOt.grp = chkIsGrp.Checked ? "T" : "F";
                paraOt.npl = chkNpl.Checked ? "T" : "F";
                paraOt.socso = chkMso.Checked ? "T" : "F";
                paraOt.sdfmin = txtMinOT.Text.Trim();

                list.Add(paraOt);
            }

            return list;
        }

        /// <summary>
        /// Builds one shift entry per grid row, pairing the bound shift name with the edited one;
        /// fund and the rest-day flag depend on the country.
        /// </summary>
        private List<PayparaShift> SetShift()
        {
            var paraShift = new PayparaShift();
            DropDownList ddlCPF = null;
            DropDownList ddlUnit = null;
            CheckBox chkJST = null;
            var list = new List<PayparaShift>();
            for (int i = 0; i < gvShitSetup.Rows.Count; i++)
            {
                paraShift = new PayparaShift();
                paraShift.AutoID = (int)gvShitSetup.DataKeys[i].Values[0];

                var txtShiftDesc = (TextBox)gvShitSetup.Rows[i].FindControl("txtShiftDesc");
                ddlUnit = (DropDownList)gvShitSetup.Rows[i].FindControl("ddlUnit");
                var txtRATE = (TextBox)gvShitSetup.Rows[i].FindControl("txtRATE");
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    ddlCPF = (DropDownList)gvShitSetup.Rows[i].FindControl("ddlCPF");
                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    chkJST = (CheckBox)gvShitSetup.Rows[i].FindControl("chkJST");
                }
                var txtTax = (TextBox)gvShitSetup.Rows[i].FindControl("txtTax");
                var chkIsOT = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsOT");
                var chkIsGRP = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsGRP");
                var chkIsNPL = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsNPL");
                var chkIsMos = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsMos");
                var chkIsRD = (CheckBox)gvShitSetup.Rows[i].FindControl("chkIsRD");
                var lblShiftDesc = (Label)gvShitSetup.Rows[i].FindControl("lblShiftDesc");

                paraShift.shiftnameOld = lblShiftDesc.Text.Trim();
                paraShift.unit = ddlUnit.SelectedValue;
                paraShift.shiftname = txtShiftDesc.Text.Trim();
                paraShift.rate = txtRATE.Text.Trim();
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    paraShift.fund = ddlCPF.SelectedValue;
                    // The rest-day flag is read only for Singapore; for other countries rd keeps
                    // its default value.
                    paraShift.rd = chkIsRD.Checked ? "T" : "F";
                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    paraShift.fund = chkJST.Checked ? "T" : "N";
                }
                paraShift.tax = txtTax.Text.Trim();
                paraShift.ot = chkIsOT.Checked ? "T" : "F";
                paraShift.grp = chkIsGRP.Checked ? "T" : "F";
                paraShift.npl = chkIsNPL.Checked ? "T" : "F";
                paraShift.socso = chkIsMos.Checked ? "T" : "F";

                list.Add(paraShift);
            }

            return list;
        }

        /// <summary>
        /// Reads the Indonesia rest-day grid; rows carry no key and are tagged with the selected
        /// profile code instead. Save calls this only for Indonesia.
        /// </summary>
        protected List<PayparaRestDay> SetRestDay()
        {
            var paraRestDay = new PayparaRestDay();
            DropDownList ddlCPF = null;
            CheckBox chkJST = null;
            var list = new List<PayparaRestDay>();
            for (int i = 0; i < gvRestDaySetup.Rows.Count; i++)
            {
                paraRestDay = new PayparaRestDay();
                paraRestDay.Profile.Code = ddlProfileCode.SelectedValue.Trim();

                var txtDescription = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtDescription");
                var txtTax = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtTax");
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    ddlCPF = (DropDownList)gvRestDaySetup.Rows[i].FindControl("ddlCPF");
                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    chkJST = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkJST");
                }
                var chkIsOT = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsOT");
                var chkIsNPL = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsNPL");
                var chkIsMOS = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsMOS");

                paraRestDay.restdaytax = txtTax.Text.Trim();
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    paraRestDay.restdayfund = ddlCPF.SelectedValue;
                }
                if (EPayrollSession.Country == "INDONESIA")
                {
                    paraRestDay.restdayfund = chkJST.Checked ? "T" : "N";
                }
                // Rest-day flags are written as T or N, and the premium-group flag as Y or N.
                paraRestDay.restdayot = chkIsOT.Checked ? "T" : "N";
                paraRestDay.restdaynpl = chkIsNPL.Checked ? "T" : "N";
                paraRestDay.ispremiumgrp = chkIsMOS.Checked ? "Y" : "N";

                list.Add(paraRestDay);
            }

            return list;
        }

        /// <summary>
        /// Reads the Singapore rest-day grid; the row ID and rest-day type come from the first and
        /// second data keys, and the flags are written as Y or N.
        /// </summary>
        private List<PayparaRestDaySg> SetRestDaySg()
        {
            var paraRestDaySg = new PayparaRestDaySg();
            var list = new List<PayparaRestDaySg>();
            for (int i = 0; i < gvRestDayNew.Rows.Count; i++)
            {
                paraRestDaySg = new PayparaRestDaySg();

                var txtRestDayDesc = (TextBox)gvRestDayNew.Rows[i].FindControl("txtRestDayDesc");
                var txtFactor = (TextBox)gvRestDayNew.Rows[i].FindControl("txtFactor");
                var txtRestDayRateType = (TextBox)gvRestDayNew.Rows[i].FindControl("txtRestDayRateType");
                var ddlCPF = (DropDownList)gvRestDayNew.Rows[i].FindControl("ddlCPF");
                var ddlRestDayNewSalaryType = (DropDownList)gvRestDayNew.Rows[i].FindControl("ddlRestDayNewSalaryType");
                var txtRestDayTax = (TextBox)gvRestDayNew.Rows[i].FindControl("txtRestDayTax");
                var chkIsOT = (CheckBox)gvRestDayNew.Rows[i].FindControl("chkIsOT");
                var chkIsNPL = (CheckBox)gvRestDayNew.Rows[i].FindControl("chkIsNPL");
                var chkIsMos = (CheckBox)gvRestDayNew.Rows[i].FindControl("chkIsMos");

                paraRestDaySg.ID = (int)gvRestDayNew.DataKeys[i].Values[0];
                paraRestDaySg.RESTDAY_TYPE = gvRestDayNew.DataKeys[i].Values[1].ToString();
                paraRestDaySg.RESTDAY_DESC = txtRestDayDesc.Text.Trim();
                // An empty factor becomes 0; any other text is parsed with the current culture,
                // and a non-number throws a FormatException that btnSave_Click shows as an error
                // message.
                paraRestDaySg.FACTOR = txtFactor.Text == string.Empty ? 0 : Convert.ToDouble(txtFactor.Text);
                paraRestDaySg.RESTDAY_RATE_TYPE = txtRestDayRateType.Text;
                paraRestDaySg.RESTDAY_FUND = ddlCPF.SelectedValue;
                paraRestDaySg.RESTDAY_TAX = txtRestDayTax.Text.Trim();
                paraRestDaySg.RESTDAY_OT = chkIsOT.Checked ? "Y" : "N";
                paraRestDaySg.RESTDAY_NPL = chkIsNPL.Checked ? "Y" : "N";
                paraRestDaySg.RESTDAY_MSO = chkIsMos.Checked ? "Y" : "N";
                paraRestDaySg.RESTDAY_SALARY_TYPE = ddlRestDayNewSalaryType.SelectedValue;

                list.Add(paraRestDaySg);
            }

            return list;
        }

        /// <summary>
        /// Reads the NPL fund grid. GridViewBind binds it only for Singapore, so for Indonesia the
        /// grid has no rows and the list comes back empty.
        /// </summary>
        private List<PayparaNpl> SetLeaveSetting()
        {
            var paraNpl = new PayparaNpl();
            var list = new List<PayparaNpl>();
            for (int i = 0; i < gvNplCpfSetup.Rows.Count; i++)
            {
                paraNpl = new PayparaNpl();

                var lblNplCode = (Label)gvNplCpfSetup.Rows[i].FindControl("lblNplCode");
                var ddlCPF = (DropDownList)gvNplCpfSetup.Rows[i].FindControl("ddlCPF");

                paraNpl.ID = (int)gvNplCpfSetup.DataKeys[i].Values[0];
                paraNpl.NplCode = lblNplCode.Text.Trim();
                paraNpl.IsFund = ddlCPF.SelectedValue;
                list.Add(paraNpl);
            }
            return list;
        }

        /// <summary>
        /// The reverse of GetPaypara1ByProfileCode: every single-value field is read back into a
        /// new SystemSetting, along with the login period and cycle.
        /// </summary>
        protected SystemSetting SetCompanyMiscParameter()
        {
            var so = new SystemSetting();

            so.Profile.Code = ddlProfileCode.SelectedValue.Trim();

            so.hourworkperyear = txtHoursWorkPerYr.Text.Trim();
            so.dayratefmlrcode = ddlDailyRate.SelectedValue.Trim();
            so.nplratefmlrcode = ddlNPLDailyRate.SelectedValue.Trim();
            // The blank item saves as 0; otherwise the padded code converts back to a number, so
            // "05" saves as 5.
            so.premium = ddlAbsentDailyRate.SelectedValue == "" ? 0 : Convert.ToDecimal(ddlAbsentDailyRate.SelectedValue.Trim());
            so.otratefmlcord = ddlOTDailyRate.SelectedValue.Trim();
            so.code1 = ddlOTRateSetting.SelectedValue.Trim();
            so.code6 = ddlWorkingDayRoundingMethod.SelectedValue.Trim();
            so.otceilingbasic = ddlOTCelling.SelectedValue.Trim();
            so.otceilingmin = txtOTCellingMin.Text.Trim();
            so.otceilingmax = txtOTCellingMax.Text.Trim();
            so.othrsceiling = txtOTHourCelling.Text.Trim();
            so.code5 = ddlRoundingMethod.SelectedValue.Trim();
            so.rdround = ddlRDRound.SelectedValue.Trim();
            so.onot = chkEnableOtEntry.Checked ? "T" : "F";
            so.onnpl = chkEnableNPLEntry.Checked ? "T" : "F";
            so.onnplhour = chkEnableNPLHourEntry.Checked ? "T" : "F";
            so.onabsent = chkEnableAbsentEntry.Checked ? "T" : "F";
            so.onsfh = chkEnableShiftEntry.Checked ? "T" : "F";
            so.shfavgmonth = ddlAvgShiftMonth.SelectedValue;
            so.onrestday = chkEnableResdayEntry.Checked ? "T" : "F";
            so.code12 = ddlRestDayFormula.SelectedValue;
            so.code15 = ddlRestDayRate.SelectedValue;

            so.Period.Value = LoginSession.Period;
            so.Cycle.Code = LoginSession.Cycle;

            return so;
        }

        #endregion

        /// <summary>
        /// Collects the settings and every grid into lists and saves them in one service call;
        /// lists for the other country's grids stay empty.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            var profile = new Profile();
            var client = new CompanyMiscParameterBALClient();
            try
            {
                var systemsetting = new SystemSetting();
                systemsetting = SetCompanyMiscParameter();
                var restdayList = new List<PayparaRestDay>();
                if (EPayrollSession.Country == "INDONESIA")
                {
                    restdayList = SetRestDay();
                }

                var shiftList = new List<PayparaShift>();
                shiftList = SetShift();
                var otList = new List<PayparaOverTime>();
                otList = SetOverTime();
                var dailyratelist = new List<PayparaDayRate>();
                dailyratelist = SetDailyRate();
                var restdaysginaporelist = new List<PayparaRestDaySg>();
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    restdaysginaporelist = SetRestDaySg();
                }
                var nplCpfList = SetLeaveSetting();

                // Any exception from building the lists or from the service is caught below, and
                // its message is shown to the user.
                client.UpdateCompanyMiscSetupAll(systemsetting, shiftList, otList, dailyratelist, restdayList, restdaysginaporelist, nplCpfList, accesstoken);

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                // Only the grids are reloaded after saving; the single-value fields already show
                // the values just posted.
                GridViewBind();
            }
            catch (Exception ax)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ax.Message, false, null);
            }
        }

        /// <summary>
        /// PreRender runs after the event handlers, so the access rules below have the last word on
        /// button visibility.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// Applies the rights row for node 400011. ALLOW_ADD F with ALLOW_EDIT T shows both
        /// buttons; ALLOW_EDIT not T hides both; ALLOW_ADD T with ALLOW_EDIT T leaves markup
        /// defaults; ALLOW_ADD neither T nor F with ALLOW_EDIT T hides only Cancel.
        /// </summary>
        private void UserAccess()
        {
            // Casting a missing session entry gives null, so without an EPayrollToken no rule runs
            // and the buttons keep their markup visibility.
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView view = new DataView(dt);
                view.RowFilter = "NODE_ID = '400011'";

                if (view != null && view.Count > 0)
                {
                    if (view[0]["ALLOW_ADD"].ToString() == "T")
                    {
                    }
                    else
                    {
                        btnCancel.Visible = false;
                    }

                    // This check runs after the ALLOW_ADD one, so an edit right with ALLOW_ADD
                    // exactly F can show Cancel again after it was hidden.
                    if (view[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (view[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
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
}
