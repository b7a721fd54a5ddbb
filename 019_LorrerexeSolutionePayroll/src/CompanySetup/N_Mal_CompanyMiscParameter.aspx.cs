/*
 * Displays and saves one payroll profile's company settings for the Malaysia country code. A
 * profile dropdown drives the page: each profile change reloads four grids and a set of
 * single-value fields from the company-misc service. On first load the code lists are bound before
 * the profile list. GridViewBind must run before GetPaypara1ByProfileCode, because it creates the
 * comparaBAL client that the second method reuses. Saving reads every grid row and field back into
 * service objects and sends them in one update call. The chosen profile is kept in session so it
 * survives requests, and button visibility is set from the user's access rights at pre-render.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyMiscParameterService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using System.Data;


namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_Mal_CompanyMiscParameter : EPayrollBasePage
    {
        /// <summary>
        /// Per-request working copy of the selected profile; the value that outlives the request is
        /// kept in Session["profileCode"].
        /// </summary>
        String profileCode = null; 
        /// <summary>
        /// Fetched on every load and passed to every service call on the page.
        /// </summary>
        AccessToken accesstoken;
        CodeBALClient codeBAL;
        /// <summary>
        /// Assigned only in GridViewBind and reused by GetPaypara1ByProfileCode, so that method
        /// depends on GridViewBind having run earlier in the same request.
        /// </summary>
        CompanyMiscParameterBALClient comparaBAL;
        protected void Page_Load(object sender, EventArgs e)
        {
             // Marks this page's entry in the master page's navigation as active; if no control
             // with that id exists, the cast yields null and the next line throws.
             HtmlAnchor navAnchor = (HtmlAnchor)this.Master.FindControl("node_" + "4001030" + "_" + "400011");
            navAnchor.Attributes.Add("class", "nav-link active");

            // Both session tokens must exist before any service call; Response.Redirect ends the
            // request here, so nothing below runs for an expired session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");
            accesstoken = GetAccessToken();
            // Lists and grids are built only on first load; on postbacks their items and rows come
            // back from view state, and the event handlers rebind them when needed.
            if (!IsPostBack)
            {
                // Code lists are filled before any profile is selected, so
                // GetPaypara1ByProfileCode can look up stored codes in them.
                DropDownDataBinding();
                ProfileCodeDataBind();
                if (Session["profileCode"] != null)
                {
                    profileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    profileCode = ddlProfileCode.SelectedValue.Trim();
                }
                // A profile remembered in session may no longer be offered; for example, if the
                // session holds a code missing from the list, the dropdown's current selection
                // (the first bound item) is used instead.
                if (ddlProfileCode.Items.FindByValue(profileCode) == null)
                {
                    profileCode = ddlProfileCode.SelectedValue.Trim();
                }
                // Session["nspprofilecode"] is refreshed here and on every profile change.
                Session["nspprofilecode"] = profileCode;
                ddlProfileCode.SelectedValue = profileCode;
                GridViewBind();
                GetPaypara1ByProfileCode();
            }
            
            // Runs on every request after posted data is loaded, so the session always follows the
            // selection the user just posted.
            profileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = profileCode;
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
            
            // Written again after the event handlers, so a selection changed by Cancel or a
            // profile change is also remembered.
            Session["profileCode"] =ddlProfileCode.SelectedValue.Trim();

        }
        /// <summary>
        /// Auto-postback handler: reloads the grids and then the single-value fields for the newly
        /// chosen profile.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            profileCode = ddlProfileCode.SelectedValue;
            Session["nspprofilecode"] = profileCode;
            GridViewBind();
            GetPaypara1ByProfileCode();
        }
        /// <summary>
        /// Discards edits by rebuilding every list and grid from the service, keeping the current
        /// profile if the reloaded list still contains it.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            string selectedProfile = ddlProfileCode.SelectedValue;
            DropDownDataBinding();
            ProfileCodeDataBind();
            if (ddlProfileCode.Items.FindByValue(selectedProfile) != null)
            {
                ddlProfileCode.SelectedValue = selectedProfile;
            }
            GridViewBind();
            GetPaypara1ByProfileCode();
        }
        /// <summary>
        /// The blank items in this method are inserted only on first load; on a Cancel postback
        /// these lists keep their existing items, so repeated cancels do not add more blanks.
        /// </summary>
        private void DropDownDataBinding()
        {
            Code code = new Code();
            code.IsActive = 1;
            // One Code object is reused for two lookups; only its category changes between the
            // calls.
            code.Category.Code = "DAI";
            DropdownListDataBindDAI(code);
            code.Category.Code = "OTF";
            DropdownListDataBind(code, ddlOTDailyRate);
            if (!Page.IsPostBack)
            {
                ddlOTDailyRate.Items.Insert(0, new ListItem("", ""));
                ddlOTRateSetting.Items.Insert(0, new ListItem("", ""));
                ddlWorkingDayRoundingMethod.Items.Insert(0, new ListItem("", ""));
                ddlGRPRounding.Items.Insert(0, new ListItem("", ""));
                ddlRoundingMethod.Items.Insert(0, new ListItem("", ""));
                ddlAvgShiftMonth.Items.Insert(0, new ListItem("", ""));
                
                ddlRestDayRate.Items.Insert(0, new ListItem("", ""));
            }
        }
        
        /// <summary>
        /// Loads one code table and binds it to the four formula dropdowns that share it, then
        /// gives each of them an empty first choice whether or not any rows came back.
        /// </summary>
        private void DropdownListDataBindDAI(Code code)
        {
            codeBAL = new CodeBALClient();
            DataTable table = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (table.Rows.Count > 0)
            {
                DataColumn col = table.Columns.Add("DESC_CODE");
                // The computed column joins the description and code columns; for example, a
                // description of "Basic" and a code of "01" give "Basic [01]".
                col.Expression = table.Columns[1].ColumnName + "+' ['+" + table.Columns[0].ColumnName + "+']'";
                // Binding a DataTable goes through its DefaultView, so this sort by description
                // orders the displayed items.
                table.DefaultView.Sort = table.Columns[1].ColumnName + " ASC";
                ddlDailyRate.DataSource = table;
                ddlDailyRate.DataBind();
                ddlNPLDailyRate.DataSource = table;
                ddlNPLDailyRate.DataBind();
                ddlAbsentDailyRate.DataSource = table;
                ddlAbsentDailyRate.DataBind();
                
                ddlRestDayFormula.DataSource = table;
                ddlRestDayFormula.DataBind();
            }
            ddlDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlNPLDailyRate.Items.Insert(0, new ListItem("", ""));
            ddlAbsentDailyRate.Items.Insert(0, new ListItem("", ""));
            
            ddlRestDayFormula.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Single-list version of the DAI binding: it fills one dropdown from the category set on
        /// the code and always adds a blank first item.
        /// </summary>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            codeBAL = new CodeBALClient();
            DataTable table = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (table.Rows.Count > 0)
            {
                DataColumn col = table.Columns.Add("DESC_CODE");
                col.Expression = table.Columns[1].ColumnName + "+' ['+" + table.Columns[0].ColumnName + "+']'";
                table.DefaultView.Sort = table.Columns[1].ColumnName + " ASC";
                ddl.DataSource = table;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        private void ProfileCodeDataBind()
        {

            // Creates a fresh client for each call; exceptions from LoadProfile reach the caller
            // unchanged.
            Lorrerex.eSolution.ePayroll.PayPara1Service.PayPara1BALClient clint = new Lorrerex.eSolution.ePayroll.PayPara1Service.PayPara1BALClient();
            try
            {
                List<Profile> _profile = clint.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = _profile;
                ddlProfileCode.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The profile code and the fixed country code select the data set. It must hold at least
        /// four tables, and their order determines which grid each one fills.
        /// </summary>
        private void GridViewBind()
        {

            Profile profile = new Profile();
            profile.Code = ddlProfileCode.SelectedValue;
            profile.Country.Code = "MALAYSIA";

            // Recreates the shared client that GetPaypara1ByProfileCode uses next.
            comparaBAL = new CompanyMiscParameterBALClient();
            DataSet data = new DataSet();
            data = comparaBAL.LoadDatabyProfileCode(profile, accesstoken);
            gvHoursDay.DataSource = data.Tables[0];
            gvHoursDay.DataBind();
            gvOTRateSetup.DataSource = data.Tables[1];
            gvOTRateSetup.DataBind();
            gvShitSetup.DataSource = data.Tables[2];
            gvShitSetup.DataBind();
            gvRestDaySetup.DataSource = data.Tables[3];
            gvRestDaySetup.DataBind();
        }
        /// <summary>
        /// Maps a blank or "T" value to "N" and passes any other value through trimmed; for
        /// example, "T" gives "N" and " F " gives "F". A null value throws at ToString.
        /// </summary>
        public string GetIsFund(object value)
        {
            if (value.ToString().Trim() == string.Empty || value.ToString().Trim() == "T")
            {
                return "N";
            }
            else
                return value.ToString().Trim();
        }

        
        /// <summary>
        /// Fills the single-value controls from the settings stored for the selected profile. Each
        /// dropdown takes the stored code only when its list contains it; otherwise it falls back
        /// to the empty-valued item. That fallback needs a blank item in the list, since assigning
        /// a value the list lacks throws.
        /// </summary>
        private void GetPaypara1ByProfileCode()
        {
           
            SystemSetting paypara = new SystemSetting();
            paypara.Profile.Code = ddlProfileCode.SelectedValue;
            // The service fills the object passed by reference and may replace it, which is why it
            // is checked for null afterwards.
            comparaBAL.LoadMiscDataByProflieCode(ref paypara,  accesstoken);
            if (paypara != null)
            {
                txtProfileName.Text = paypara.Profile.Name;
                txtHoursWorkPerYr.Text = paypara.hourworkperyear;
                if (ddlDailyRate.Items.FindByValue(paypara.dayratefmlrcode) != null)
                {
                    ddlDailyRate.SelectedValue = paypara.dayratefmlrcode;
                }
                else
                {
                    ddlDailyRate.SelectedValue = string.Empty;
                }
                if (ddlNPLDailyRate.Items.FindByValue(paypara.nplratefmlrcode) != null)
                {
                    ddlNPLDailyRate.SelectedValue = paypara.nplratefmlrcode;
                }
                else
                {
                    ddlNPLDailyRate.SelectedValue = string.Empty;
                }
                // The absent-rate code is held as a number and padded to two digits to match list
                // values; for example, a premium of 5 becomes "5" and then "05".
                if (ddlAbsentDailyRate.Items.FindByValue(paypara.premium.ToString().PadLeft(2, '0')) != null)
                {
                    ddlAbsentDailyRate.SelectedValue = paypara.premium.ToString().PadLeft(2, '0');
                }
                else
                {
                    ddlAbsentDailyRate.SelectedValue = string.Empty;
                }
              
                if (ddlOTDailyRate.Items.FindByValue(paypara.otratefmlcord) != null)
                {
                    ddlOTDailyRate.SelectedValue = paypara.otratefmlcord;
                }
                else
                {
                    ddlOTDailyRate.SelectedValue = string.Empty;
                }
                if (ddlOTRateSetting.Items.FindByValue(paypara.code1) != null)
                {
                    ddlOTRateSetting.SelectedValue = paypara.code1;
                }
                else
                {
                    ddlOTRateSetting.SelectedValue = string.Empty;
                }

                if (ddlWorkingDayRoundingMethod.Items.FindByValue(paypara.code6) != null)
                {
                    ddlWorkingDayRoundingMethod.SelectedValue = paypara.code6;
                }
                else
                {
                    ddlWorkingDayRoundingMethod.SelectedValue = string.Empty;
                }
                if (ddlGRPRounding.Items.FindByValue(paypara.grpround) != null)
                {
                    ddlGRPRounding.SelectedValue = paypara.grpround;
                }
                else
                {
                    ddlGRPRounding.SelectedValue = string.Empty;
                }
                // The value stored as AnnualSalaryMonth is shown and edited in txtOTHourCelling,
                // and SetCompanyMiscParameter writes it back from the same box.
                txtOTHourCelling.Text = (paypara.AnnualSalaryMonth).ToString();
                if (ddlRoundingMethod.Items.FindByValue(paypara.code5) != null)
                {
                    ddlRoundingMethod.SelectedValue = paypara.code5;
                }
                else
                {
                    ddlRoundingMethod.SelectedValue = string.Empty;
                }
                if (ddlAvgShiftMonth.Items.FindByValue(paypara.shfavgmonth) != null)
                {
                    ddlAvgShiftMonth.SelectedValue = paypara.shfavgmonth;
                }
                else
                {
                    ddlAvgShiftMonth.SelectedValue = string.Empty;
                }
                
                if (ddlRestDayFormula.Items.FindByValue(paypara.code12) != null)
                {
                    ddlRestDayFormula.SelectedValue = paypara.code12;
                }
                else
                {
                    ddlRestDayFormula.SelectedValue = string.Empty;
                }
                if (ddlRDRound.Items.FindByValue(paypara.rdround) != null)
                {
                    ddlRDRound.SelectedValue = paypara.rdround;
                }
                else
                {
                    ddlRDRound.SelectedValue = string.Empty;
                }
                if (ddlRestDayRate.Items.FindByValue(paypara.code15) != null)
                {
                    ddlRestDayRate.SelectedValue = paypara.code15;
                }
                else
                {
                    ddlRestDayRate.SelectedValue = string.Empty;
                }

                // Only an exact "T" checks a box; "F", null or any other value leaves it
                // unchecked.
                chkOTRDForAllCycle.Checked = paypara.onOTRDForAllCycle == "T" ? true : false;
                chkEnableNPLEntry.Checked = paypara.onnpl == "T" ? true : false;
                chkEnableOtEntry.Checked = paypara.onot == "T" ? true : false;
                chkEnableNPLHourEntry.Checked = paypara.onnplhour == "T" ? true : false;
                chkEnableAbsentEntry.Checked = paypara.onabsent == "T" ? true : false;
                chkEnableResdayEntry.Checked = paypara.onrestday == "T" ? true : false;
                chkEnableShiftEntry.Checked = paypara.onsfh == "T" ? true : false;
     
            }
        }

        /// <summary>
        /// Builds one record per hours-per-day grid row. The row's first data key must be a boxed
        /// int for the cast to succeed.
        /// </summary>
        private List<PayparaDayRate> SetDailyRate()
        {
            List<PayparaDayRate> DailyRateList = new List<PayparaDayRate>();
            for (int i = 0; i < gvHoursDay.Rows.Count; i++)
            {
                TextBox txtHour = (TextBox)gvHoursDay.Rows[i].FindControl("txtHour");
                PayparaDayRate PayDayRate = new PayparaDayRate();
                PayDayRate.AutoID = (int)gvHoursDay.DataKeys[i].Values[0];
                PayDayRate.dailyhour = txtHour.Text.Trim();
                // Takes the description from the first cell's text rather than from an input
                // control, so it is saved as shown in the row.
                PayDayRate.daydesc = gvHoursDay.Rows[i].Cells[0].Text;
                DailyRateList.Add(PayDayRate);
                
            }
            return DailyRateList;
        }
        /// <summary>
        /// Builds one overtime record per grid row, matched by the row's int data key. Checkboxes
        /// are stored as "T" or "F", and the rate, tax and minimum fields are passed on as trimmed
        /// text without parsing.
        /// </summary>
        private List<PayparaOverTime> SetOverTime()
        {
            List<PayparaOverTime> OverTimeList = new List<PayparaOverTime>();
            for (int i = 0; i < gvOTRateSetup.Rows.Count; i++)
            {
                TextBox txtDescription = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtDescription");
                TextBox txtFactor = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtFactor");
                TextBox txtStatus = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtStatus");
                CheckBox chkfund = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkEpf");
                TextBox txtTax = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtTax");
                CheckBox chkVol = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkVol");
                CheckBox chkSocSo = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkSocSo");
                CheckBox chkPCB = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkPCB");
                CheckBox chkAddPay = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkAddPay");
                CheckBox chkSDF = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkSDF");
                CheckBox chkNPL = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkNPL");
                TextBox txtMinOT = (TextBox)gvOTRateSetup.Rows[i].FindControl("txtMinOT");
                CheckBox chkIsEis = (CheckBox)gvOTRateSetup.Rows[i].FindControl("chkEis");

                PayparaOverTime PayOT = new PayparaOverTime();
                PayOT.AutoID = (int)gvOTRateSetup.DataKeys[i].Values[0];
                PayOT.otdesc = txtDescription.Text.Trim();
                PayOT.otrate = txtFactor.Text.Trim();
                PayOT.otstatus = txtStatus.Text.Trim();
                PayOT.fund = chkfund.Checked ? "T" : "F";
                PayOT.tax = txtTax.Text.Trim();
                PayOT.voluntary = chkVol.Checked ? "T" : "F";
                PayOT.socso = chkSocSo.Checked ? "T" : "F";
                PayOT.pcb = chkPCB.Checked ? "T" : "F";
                PayOT.pcbfreq = chkAddPay.Checked ? "T" : "F";
                PayOT.sdf = chkSDF.Checked ? "T" : "F";
                PayOT.npl = chkNPL.Checked ? "T" : "F";
                PayOT.sdfmin = txtMinOT.Text.Trim();
                PayOT.IS_EIS = chkIsEis.Checked ? "T" : "F";
                
                OverTimeList.Add(PayOT);
                
            }
            return OverTimeList;
        }
        /// <summary>
        /// Same pattern for the shift grid: text fields are passed as trimmed strings and each
        /// checkbox becomes "T" or "F".
        /// </summary>
        private List<PayparaShift> SetShift()
        {
            List<PayparaShift> ShiftList = new List<PayparaShift>();

            for (int i = 0; i < gvShitSetup.Rows.Count; i++)
            {
                TextBox txtShiftDesc = (TextBox)gvShitSetup.Rows[i].FindControl("txtShiftDesc");
                TextBox txtRate = (TextBox)gvShitSetup.Rows[i].FindControl("txtRATE");
                TextBox txtTax = (TextBox)gvShitSetup.Rows[i].FindControl("txtTax");
                CheckBox chkFund = (CheckBox)gvShitSetup.Rows[i].FindControl("chkEpf");
                CheckBox chkVol = (CheckBox)gvShitSetup.Rows[i].FindControl("chkVol");
                CheckBox chkSocSo = (CheckBox)gvShitSetup.Rows[i].FindControl("chkSocSo");
                CheckBox chkPCB = (CheckBox)gvShitSetup.Rows[i].FindControl("chkPCB");
                CheckBox chkPCBFreq = (CheckBox)gvShitSetup.Rows[i].FindControl("chkAddPay");
                CheckBox chkSDF = (CheckBox)gvShitSetup.Rows[i].FindControl("chkSDF");
                CheckBox chkOT = (CheckBox)gvShitSetup.Rows[i].FindControl("chkOT");
                CheckBox chkRD = (CheckBox)gvShitSetup.Rows[i].FindControl("chkRD");
                CheckBox chkGRP = (CheckBox)gvShitSetup.Rows[i].FindControl("chkGRP");
                CheckBox chkNpl = (CheckBox)gvShitSetup.Rows[i].FindControl("chkNPL");
                CheckBox chkBaitulmal = (CheckBox)gvShitSetup.Rows[i].FindControl("chkBAITULMAL");
                
                CheckBox chkIsEis = (CheckBox)gvShitSetup.Rows[i].FindControl("chkEis");

                PayparaShift PayParaShift = new PayparaShift();
                PayParaShift.AutoID = (int)gvShitSetup.DataKeys[i].Values[0];
                PayParaShift.shiftname = txtShiftDesc.Text.Trim();
                PayParaShift.rate = txtRate.Text.Trim();
                PayParaShift.tax = txtTax.Text.Trim();
                PayParaShift.fund= chkFund.Checked ? "T" : "F";
                PayParaShift.voluntary = chkVol.Checked ? "T" : "F";
                PayParaShift.socso = chkSocSo.Checked ? "T" : "F";
                PayParaShift.pcb = chkPCB.Checked ? "T" : "F";
                PayParaShift.pcbfreq = chkPCBFreq.Checked ? "T" : "F";
                PayParaShift.sdf = chkSDF.Checked ? "T" : "F";
                PayParaShift.ot = chkOT.Checked ? "T" : "F";
                PayParaShift.rd = chkRD.Checked ? "T" : "F";
                PayParaShift.grp = chkGRP.Checked ? "T" : "F";
                PayParaShift.npl = chkNpl.Checked ? "T" : "F";
                PayParaShift.baitulmal = chkBaitulmal.Checked ? "T" : "F";
                PayParaShift.IS_EIS = chkIsEis.Checked ? "T" : "F";
                
                ShiftList.Add(PayParaShift);
            }
            return ShiftList;
            
        }
        /// <summary>
        /// Rest-day records carry the profile code and parsed numbers. An empty or non-numeric rate
        /// or tax box throws a FormatException, which stops the whole save.
        /// </summary>
        protected List<PayparaRestDay> SetRestDay()
        {
            List<PayparaRestDay> RestDayList = new List<PayparaRestDay>();
            for (int i = 0; i < gvRestDaySetup.Rows.Count; i++)
            {
                TextBox txtRestDay = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtRestDay");
                TextBox txtRATE = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtRATE");
                TextBox txtStatus = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtStatus");
                CheckBox chkfund = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkIsEPF");
                TextBox txtEANo = (TextBox)gvRestDaySetup.Rows[i].FindControl("txtEANo");
                CheckBox chkVol = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkVol");
                CheckBox chkSocSo = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkSocSo");
                CheckBox chkPCB = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkPCB");
                CheckBox chkAddPay = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkAddPay");
                CheckBox chkSDF = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkSDF");
                CheckBox chkOT = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkOT");
                CheckBox chkNPL = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkNPL");
                CheckBox chkBaitulmal = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkBAITULMAL");
                CheckBox chkIsEis = (CheckBox)gvRestDaySetup.Rows[i].FindControl("chkEis");

                PayparaRestDay PayParaRestDay = new PayparaRestDay();
                PayParaRestDay.Profile.Code = ddlProfileCode.SelectedValue.Trim();
                PayParaRestDay.desc = txtRestDay.Text.Trim();
                PayParaRestDay.rate = decimal.Parse(txtRATE.Text.Trim());
                PayParaRestDay.RestdayType = txtStatus.Text.Trim();
                // In this grid an unchecked box is stored as "N", except for the EIS flag, which
                // uses "F", and the extra-pay flag, which becomes 1 or 0.
                PayParaRestDay.fund = chkfund.Checked ? "T" : "N";
                PayParaRestDay.tax = int.Parse(txtEANo.Text.Trim());
                PayParaRestDay.voluntary = chkVol.Checked ? "T" : "N";
                PayParaRestDay.socso = chkSocSo.Checked ? "T" : "N";
                PayParaRestDay.pcb = chkPCB.Checked ? "T" : "N";
                PayParaRestDay.pcbfreq = chkAddPay.Checked ? 1 : 0;
                PayParaRestDay.sdf = chkSDF.Checked ? "T" : "N";
                PayParaRestDay.ot = chkOT.Checked ? "T" : "N"; ;
                PayParaRestDay.npl = chkNPL.Checked ? "T" : "N";
                PayParaRestDay.baitulmal = chkBaitulmal.Checked ? "T" : "N";
                PayParaRestDay.AutoID = (int)gvRestDaySetup.DataKeys[i].Values[0];
                PayParaRestDay.IS_EIS = chkIsEis.Checked ? "T" : "F";
                
                RestDayList.Add(PayParaRestDay);
            }
            return RestDayList;
        }
        /// <summary>
        /// Collects the single-value settings into one object; selected values are trimmed except
        /// for the shift-month, rest-day formula and rest-day rate lists.
        /// </summary>
        protected SystemSetting SetCompanyMiscParameter()
        {

            SystemSetting talks = new SystemSetting();
            talks.Profile.Code = ddlProfileCode.SelectedValue.Trim();
            talks.hourworkperyear = txtHoursWorkPerYr.Text.Trim();
            talks.dayratefmlrcode = ddlDailyRate.SelectedValue.Trim();
            talks.nplratefmlrcode = ddlNPLDailyRate.SelectedValue.Trim();
            // A blank absent-rate choice becomes 0; otherwise the code text is converted to a
            // number, so "05" becomes 5.
            talks.premium = ddlAbsentDailyRate.SelectedValue == "" ? System.Convert.ToDecimal(0) : Convert.ToDecimal(ddlAbsentDailyRate.SelectedValue.Trim());
           
            talks.otratefmlcord = ddlOTDailyRate.SelectedValue.Trim();
            talks.code1 = ddlOTRateSetting.SelectedValue.Trim();
            talks.code6 = ddlWorkingDayRoundingMethod.SelectedValue.Trim();
            talks.grpround = ddlGRPRounding.SelectedValue.Trim();
            // A blank box becomes 0. Any other text is converted with the current culture and
            // throws on non-numeric input.
            talks.AnnualSalaryMonth = txtOTHourCelling.Text.Trim()==string.Empty?System.Convert.ToDecimal(0):Convert.ToDecimal(txtOTHourCelling.Text);
            talks.code5 = ddlRoundingMethod.SelectedValue.Trim();
            talks.rdround = ddlRDRound.SelectedValue.Trim();
            talks.onOTRDForAllCycle = chkOTRDForAllCycle.Checked ? "T" : "F";
            talks.onot = chkEnableOtEntry.Checked ? "T" : "F";
            talks.onnpl = chkEnableNPLEntry.Checked ? "T" : "F";
            talks.onnplhour = chkEnableNPLHourEntry.Checked ? "T" : "F";
            talks.onabsent = chkEnableAbsentEntry.Checked ? "T" : "F";
            talks.onsfh = chkEnableShiftEntry.Checked ? "T" : "F";
            talks.shfavgmonth = ddlAvgShiftMonth.SelectedValue;
            talks.onrestday = chkEnableResdayEntry.Checked ? "T" : "F";
            talks.code12 = ddlRestDayFormula.SelectedValue;
            talks.code15 = ddlRestDayRate.SelectedValue;
            // Period and cycle come from the login session, not from any control on this page.
            talks.Period.Value = LoginSession.Period;
            talks.Cycle.Code = LoginSession.Cycle;

            return talks;
        }
        /// <summary>
        /// Gathers the header settings and all four grids, then saves them in a single service
        /// call. The success message appears only if that call returns normally.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            Profile profile = new Profile();
            CompanyMiscParameterBALClient payparaCompMiscBAL = new CompanyMiscParameterBALClient();
            
            try
            {

                SystemSetting talks = new SystemSetting();
                talks = SetCompanyMiscParameter();

                List<PayparaRestDay> RestDayList = new List<PayparaRestDay>();
                RestDayList = SetRestDay();
                List<PayparaShift> PayShift = new List<PayparaShift>();
                PayShift = SetShift();
                List<PayparaOverTime> PayOvertime = new List<PayparaOverTime>();
                PayOvertime = SetOverTime();
                List<PayparaDayRate> PayParaDayRate = new List<PayparaDayRate>();
                
                PayParaDayRate = SetDailyRate();

                

                payparaCompMiscBAL.UpdateCompanyMiscSetupAll_My(talks, PayShift, PayOvertime, PayParaDayRate, RestDayList, accesstoken);
               
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                
            }
            catch (Exception ex)
            {

                // Any failure, including a parse error in the rest-day grid, reaches the caller as
                // a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Runs after the event handlers, so the access check has the final say on button
        /// visibility for every response.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }
        private void UserAccess()
        {
            // When the token is missing or holds no row for this node, the buttons keep their
            // default visibility.
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                DataTable useraccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView useraccess1 = new DataView(useraccess);
                // Filters the user's access rows down to this page's node.
                useraccess1.RowFilter = "NODE_ID = '400011'";
                if (useraccess1 != null && useraccess1.Count != 0)
                {
                    // When adding is not allowed ("F" or any other value), Cancel is hidden; a
                    // later branch may show it again.
                    if (useraccess1[0]["ALLOW_ADD"].ToString() == "T")
                    {
                    }
                    else
                    {
                        btnCancel.Visible = false;
                    }
                    // Results by case: add "F" and edit "T" show both buttons; edit not "T" hides
                    // both; add "T" and edit "T" leave them unchanged.
                    if (useraccess1[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (useraccess1[0]["ALLOW_ADD"].ToString() == "F")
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
