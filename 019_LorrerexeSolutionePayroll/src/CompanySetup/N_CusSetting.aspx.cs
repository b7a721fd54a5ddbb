/*
 * Edits per-profile customize settings for payroll: profile, company and code lookups fill the
 * dropdowns, and the session's parameter group decides which views load. For "FT" the page shows
 * the MVC grids, with default settings on a third view. For "PT" it shows the allowance view, and
 * that third view is also offered. The selected profile code is carried between requests in
 * Session["profileCode"], and every service call passes the token fetched at the start of
 * Page_Load. Saving dispatches on the radio option. If any MVC value changed, a confirm popup
 * appears, and confirming sends the changed rows for recalculation using two settings kept in
 * ViewState by GetAllGlobalTORMENEX.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_CusSetting : EPayrollBasePage
    {
        /// <summary>
        /// Reassigned from the profile dropdown on every Page_Load, so event handlers, which run
        /// after Page_Load, see the current selection.
        /// </summary>
        private string sProfileCode = string.Empty;
        /// <summary>
        /// Assigned only on the first request and empty on postbacks; the event handlers read
        /// EPayrollSession.sCusParamGroup directly instead.
        /// </summary>
        private string sCustParamGroup = string.Empty;
        /// <summary>
        /// Set by SaveMVC when any MVC row differs from its hidden original, and read by
        /// btnSave_Click in the same request; as an instance field it starts false on every
        /// request.
        /// </summary>
        private bool bIsChangeMVCValue = false;
        /// <summary>
        /// Assigned in Page_Load before any control event runs, and passed to every service call on
        /// the page.
        /// </summary>
        private AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A null result from the master page lookup would throw on the next line.
            HtmlAnchor aProfileSetup = (HtmlAnchor)Master.FindControl("A5");
            aProfileSetup.Attributes.Add("class", "nav-link active");
            accesstoken = GetAccessToken();
            // Response.Redirect(string) ends the response, so nothing below runs once either
            // session token is missing.
            if (Session["LoginToken"] == null || Session["DbToken"] == null) Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
          
            if (!Page.IsPostBack)
            {
                sCustParamGroup = EPayrollSession.sCusParamGroup;
                // The session value is preferred so the last chosen profile survives a return to
                // the page; otherwise the dropdown's own value is used.
                if (Session["profileCode"] != null)
                {
                    sProfileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    sProfileCode = ddlProfileCode.SelectedValue.Trim();
                }
                // The dropdowns must be bound before a value is assigned; setting SelectedValue to
                // a value missing from a bound list throws ArgumentOutOfRangeException.
                DropdownDataBind();
                ddlProfileCode.SelectedValue = sProfileCode;
                // "FT" loads the MVC grids and default settings, "PT" loads the allowance fields,
                // and any other group loads neither.
                if (sCustParamGroup == "FT")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (sCustParamGroup == "PT")
                {
                    GetAllowanceData();
                }
                CloseDB();
            }

            // Messages are cleared here because event handlers run after Page_Load and may set
            // them again within the same request.
            lblErrMsg.Text = string.Empty;
            lblSuccessMsg.Text = string.Empty;
            // Reading the value back and storing it in session on every request keeps
            // Session["profileCode"] in step with the dropdown before any handler runs.
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = sProfileCode;

            // On the allowance view the holiday and annual-leave code boxes and every description
            // box become read-only in the browser, while codes 3 to 12 stay editable.
            if (rdoSelection.SelectedValue == "1")
            {
                txtAllowHoliday.Attributes.Add("readonly", "readonly");
                txtAllowAnnualLeaveEnchashment.Attributes.Add("readonly", "readonly");
                txtAllowDesc3.Attributes.Add("readonly", "readonly");
                txtAllowDesc4.Attributes.Add("readonly", "readonly");
                txtAllowDesc5.Attributes.Add("readonly", "readonly");
                txtAllowDesc6.Attributes.Add("readonly", "readonly");
                txtAllowDesc7.Attributes.Add("readonly", "readonly");
                txtAllowDesc8.Attributes.Add("readonly", "readonly");
                txtAllowDesc9.Attributes.Add("readonly", "readonly");
                txtAllowDesc10.Attributes.Add("readonly", "readonly");
                txtAllowDesc11.Attributes.Add("readonly", "readonly");
                txtAllowDesc12.Attributes.Add("readonly", "readonly");
                txtAllowHolidayDesc.Attributes.Add("readonly", "readonly");
                txtALlowAnnualLEDesc.Attributes.Add("readonly", "readonly");

            }

            // "FT" drops the second radio option and "PT" drops the first, then the first
            // remaining option is selected. The view index chosen here (0 or 1) matches that
            // option.
            if (!Page.IsPostBack)
            {
                if (sCustParamGroup == "FT")
                {
                    rdoSelection.Items.RemoveAt(1);
                    rdoSelection.SelectedIndex = 0;
                    MultiView1.ActiveViewIndex = 0;
                }
                else if (sCustParamGroup == "PT")
                {
                    rdoSelection.Items.RemoveAt(0);
                    rdoSelection.SelectedIndex = 0;
                    MultiView1.ActiveViewIndex = 1;
                }
            }

            // SelectedItem is null when the profile list is empty, and this line would then throw.
            txtProfileName.Text = ddlProfileCode.SelectedItem.Text;
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Runs after rendering on every request, so the session holds whatever profile was
            // finally selected.
            CloseDB();
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        #region DataBind

        /// <summary>
        /// Profile codes are bound before companies because CompanyDataBindByCountry filters on the
        /// profile dropdown's current value. The same Code object is reused, with only its category
        /// switched between the two binds and IsActive left at 1.
        /// </summary>
        protected void DropdownDataBind()
        {
            ProfileCodeDataBind();
            CompanyDataBindByCountry();

            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = "TEN";
            DropdownListDataBind(code, ddlTenureOfService);

            code.Category.Code = "PAT";
            DropdownListDataBind(code, ddlPayType);
        }

        /// <summary>
        /// Loads active codes for one category and adds a computed column formatted as description
        /// plus code in brackets; for example, description "Monthly" with code "M" shows "Monthly
        /// [M]". The sort goes on DefaultView, which is the view a bound DataTable supplies. A
        /// blank item is always inserted at index 0, even when no rows came back, so "" is always a
        /// selectable fallback value.
        /// </summary>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            CodeService.CodeBALClient objCode = new CodeService.CodeBALClient();
            DataTable dt = objCode.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn ShowCode = dt.Columns.Add("DESC_CODE");
                ShowCode.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Binds companies for the session country and the current profile, showing "name [code]"
        /// sorted by that text. The table has no row check, so an empty result binds an empty list.
        /// </summary>
        private void CompanyDataBindByCountry()
        {

            CompanyService.CompanyBALClient objCompany = new CompanyService.CompanyBALClient();
            Profile p = new Profile();
            p.Code = ddlProfileCode.SelectedValue;
            p.Country.Name = EPayrollSession.Country;
            DataTable dt = new DataTable();
            try
            {
                dt = objCompany.LoadCompanyCodeAndNameByCountryAndProfileCode(p, accesstoken).Tables[0];
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                objCompany = null;
            }
            // add display text
            DataColumn ShowCode = dt.Columns.Add("Show");
            ShowCode.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            DataView dv = new DataView(dt);
            dv.Sort = "Show";
            ddlDefaultCompanyCode.DataSource = dv;
            ddlDefaultCompanyCode.DataBind();

            // The blank, "ALL" and "NONE" entries are removed only when the list has more than one
            // item and the Payroll_Custom_TORMENEX flag is not "1".
            if (ddlDefaultCompanyCode.Items.Count > 1)
            {
                if (EPayrollSession.Payroll_Custom_TORMENEX != "1")
                {
                    ddlDefaultCompanyCode.Items.Remove(string.Empty);
                    ddlDefaultCompanyCode.Items.Remove(ddlDefaultCompanyCode.Items.FindByValue("ALL"));
                    ddlDefaultCompanyCode.Items.Remove(ddlDefaultCompanyCode.Items.FindByValue("NONE"));
                }
            }
        }

        /// <summary>
        /// Binds the profile list returned by the service; text and value fields come from the
        /// dropdown's markup.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            PayPara1Service.PayPara1BALClient payParaBal = new PayPara1Service.PayPara1BALClient();
            try
            {
                List<Profile> lstProfile = payParaBal.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = lstProfile;
                ddlProfileCode.DataBind();
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                payParaBal = null;
            }
        }

        #endregion

        #region Save Function

        /// <summary>
        /// Works in two passes. The first two loops only detect edits: a percent textbox that
        /// differs from its hidden original, or a checkbox whose state differs from its hidden flag
        /// (an empty flag counts as 0). The next loops build the lists to save. Returns the
        /// service's result, which btnSave_Click treats as success when it is 0.
        /// </summary>
        protected int SaveMVC()
        {
            int record = 0;
            PayPara1Service.PayPara1BALClient payParaBal = new PayPara1Service.PayPara1BALClient();
            CrossMonth crossmonth = new CrossMonth();
            List<MvcNew> lstMVC = new List<MvcNew>();
            List<MvcNew> lstTORMENEX = new List<MvcNew>();

            for (int iRow = 0; iRow < gvMvcAmount.Rows.Count; iRow++)
            {
                string sText = ((TextBox)gvMvcAmount.Rows[iRow].FindControl("txtMVCPERCENT")).Text.Trim();
                string sHid = ((HiddenField)gvMvcAmount.Rows[iRow].FindControl("hidMVCPercent")).Value.Trim();

                if (sText != sHid)
                {
                    bIsChangeMVCValue = true;
                }
                else
                {

                }
            }
            for (int iRow = 0; iRow < gvIsMVC.Rows.Count; iRow++)
            {
                int sChkChange = 0;
                int sHidChangelst = 0;
                sChkChange = (((CheckBox)gvIsMVC.Rows[iRow].FindControl("chkIsMvc")).Checked ? 1 : 0);
                if (!string.IsNullOrEmpty(((HiddenField)gvIsMVC.Rows[iRow].FindControl("hidIsMvc")).Value)) sHidChangelst = Convert.ToInt16(((HiddenField)gvIsMVC.Rows[iRow].FindControl("hidIsMvc")).Value); else sHidChangelst = 0;
                if (sChkChange != sHidChangelst)
                {
                    bIsChangeMVCValue = true;
                }
                else
                {

                }
            }

            // The cross-month flag and profile go in a separate object from the two row lists.
            crossmonth.IsXMonth = (chkIsEnableCrossMonth.Checked ? 1 : 0);
            crossmonth.Profile.Code = ddlProfileCode.SelectedValue;

            // Only checked rows are sent, each as type "T" with Amount 1; unchecked rows are left
            // out of the list entirely.
            for (int iRow = 0; iRow < gvIsMVC.Rows.Count; iRow++)
            {
                MvcNew mc = new MvcNew();
                CheckBox chkIsMvc = (CheckBox)gvIsMVC.Rows[iRow].FindControl("chkIsMvc");
                if (chkIsMvc.Checked)
                {
                    mc.Type = "T";
                    mc.Profile.Code = ddlProfileCode.SelectedValue;
                    mc.Amount = (((CheckBox)gvIsMVC.Rows[iRow].FindControl("chkIsMvc")).Checked ? 1 : 0);
                    mc.Code = gvIsMVC.DataKeys[iRow].Values["CODE"].ToString();
                    lstMVC.Add(mc);
                }
            }
            // Only rows with a positive percent are sent, as type "C"; a blank box counts as 0 and
            // is skipped. Convert.ToInt16 throws on text like "12.5" or values above 32767, so
            // "12" saves while "12.5" fails.
            for (int iRow = 0; iRow < gvMvcAmount.Rows.Count; iRow++)
            {
                MvcNew mc = new MvcNew();
                string sMVCPercentAmount = ((TextBox)gvMvcAmount.Rows[iRow].FindControl("txtMVCPERCENT")).Text;
                if (!string.IsNullOrEmpty(sMVCPercentAmount))
                {
                    mc.Amount = (int)Convert.ToInt16(sMVCPercentAmount);
                }
                else
                {
                    mc.Amount = 0;
                }
                if (mc.Amount > 0)
                {
                    mc.Code = gvMvcAmount.DataKeys[iRow].Values["CODE"].ToString();
                    mc.Type = "C";
                    mc.Profile.Code = ddlProfileCode.SelectedValue;
                    lstTORMENEX.Add(mc);
                }
            }


            record = payParaBal.SaveMVC(crossmonth, lstMVC, lstTORMENEX, accesstoken);
            return record;
        }

        /// <summary>
        /// Sends codes 3 to 12 with their exclude flags ("T" when ticked, otherwise "F"), plus the
        /// two read-only holiday and annual-leave codes; description fields are not sent.
        /// </summary>
        protected int SaveAllowance()
        {
            int record = 0;
            PayPara1Service.PayPara1BALClient payParaBal = new PayPara1Service.PayPara1BALClient();
            Profile profile = new Profile();

            profile.ExtraCodeAllowHoliday = txtAllowHoliday.Text;
            profile.ExtraCodeAnnualLeaveEnchashment = txtAllowAnnualLeaveEnchashment.Text;
            profile.ExtarCode3 = txtAllow3.Text;
            profile.ExtarCode4 = txtAllow4.Text;
            profile.ExtarCode5 = txtAllow5.Text;
            profile.ExtarCode6 = txtAllow6.Text;
            profile.ExtarCode7 = txtAllow7.Text;
            profile.ExtarCode8 = txtAllow8.Text;
            profile.ExtarCode9 = txtAllow9.Text;
            profile.ExtarCode10 = txtAllow10.Text;
            profile.ExtarCode11 = txtAllow11.Text;
            profile.ExtarCode12 = txtAllow12.Text;
            profile.ExcludeAllow3 = (chkExcludeAllow3.Checked ? "T" : "F");
            profile.ExcludeAllow4 = (chkExcludeAllow4.Checked ? "T" : "F");
            profile.ExcludeAllow5 = (chkExcludeAllow5.Checked ? "T" : "F");
            profile.ExcludeAllow6 = (chkExcludeAllow6.Checked ? "T" : "F");
            profile.ExcludeAllow7 = (chkExcludeAllow7.Checked ? "T" : "F");
            profile.ExcludeAllow8 = (chkExcludeAllow8.Checked ? "T" : "F");
            profile.ExcludeAllow9 = (chkExcludeAllow9.Checked ? "T" : "F");
            profile.ExcludeAllow10 = (chkExcludeAllow10.Checked ? "T" : "F");
            profile.ExcludeAllow11 = (chkExcludeAllow11.Checked ? "T" : "F");
            profile.ExcludeAllow12 = (chkExcludeAllow12.Checked ? "T" : "F");
            profile.Code = ddlProfileCode.SelectedValue;

            record = payParaBal.Update_CustomizeAllowanceSetting(profile, accesstoken);
            return record;
        }

        /// <summary>
        /// A dropdown left on its blank item sends an empty string for that setting.
        /// </summary>
        protected int SaveDefaultSetting()
        {

            int record = 0;
            PayPara1Service.PayPara1BALClient payParaBal = new PayPara1Service.PayPara1BALClient();
            Profile profile = new Profile();

            profile.DefaultTenure = ddlTenureOfService.SelectedValue;
            profile.DefaultCompany = ddlDefaultCompanyCode.SelectedValue;
            profile.DefaultPayType = ddlPayType.SelectedValue;
            profile.DefaultSemiMonth = (chkSemiMonth.Checked ? "T" : "F");
            profile.ShiftWorker = ddlShitWorker.SelectedValue;
            profile.Code = ddlProfileCode.SelectedValue;

            record = payParaBal.Update_CustomizeDefaultSetting(profile, accesstoken);
            return record;
        }

        #endregion

        #region Get all data with profile code

        /// <summary>
        /// The service fills the profile by reference for the selected profile code and the login
        /// year. The result fills both codes and descriptions, and only an exclude value of exactly
        /// "T" ticks its box.
        /// </summary>
        protected void GetAllowanceData()
        {
            PayPara1Service.PayPara1BALClient payPara1BAL = new PayPara1Service.PayPara1BALClient();
            Profile p = new Profile();
            p.Code = ddlProfileCode.SelectedValue;
            p.Allowance.Period.Year = LoginSession.Year;
            payPara1BAL.GetCustomizeAllowanceByProfileCodeAndYear(ref p, accesstoken);

            txtAllowHoliday.Text = p.ExtraCodeAllowHoliday;
            txtAllowAnnualLeaveEnchashment.Text = p.ExtraCodeAnnualLeaveEnchashment;
            txtAllow3.Text = p.ExtarCode3;
            txtAllow4.Text = p.ExtarCode4;
            txtAllow5.Text = p.ExtarCode5;
            txtAllow6.Text = p.ExtarCode6;
            txtAllow7.Text = p.ExtarCode7;
            txtAllow8.Text = p.ExtarCode8;
            txtAllow9.Text = p.ExtarCode9;
            txtAllow10.Text = p.ExtarCode10;
            txtAllow11.Text = p.ExtarCode11;
            txtAllow12.Text = p.ExtarCode12;
            txtAllowHolidayDesc.Text = p.DescHoliday;
            txtALlowAnnualLEDesc.Text = p.DescAnnual;
            txtAllowDesc3.Text = p.Desc3;
            txtAllowDesc4.Text = p.Desc4;
            txtAllowDesc5.Text = p.Desc5;
            txtAllowDesc6.Text = p.Desc6;
            txtAllowDesc7.Text = p.Desc7;
            txtAllowDesc8.Text = p.Desc8;
            txtAllowDesc9.Text = p.Desc9;
            txtAllowDesc10.Text = p.Desc10;
            txtAllowDesc11.Text = p.Desc11;
            txtAllowDesc12.Text = p.Desc12;
            chkExcludeAllow3.Checked = ((p.ExcludeAllow3 == "T" ? 1 : 0) != 0);
            chkExcludeAllow4.Checked = ((p.ExcludeAllow4 == "T" ? 1 : 0) != 0);
            chkExcludeAllow5.Checked = ((p.ExcludeAllow5 == "T" ? 1 : 0) != 0);
            chkExcludeAllow6.Checked = ((p.ExcludeAllow6 == "T" ? 1 : 0) != 0);
            chkExcludeAllow7.Checked = ((p.ExcludeAllow7 == "T" ? 1 : 0) != 0);
            chkExcludeAllow8.Checked = ((p.ExcludeAllow8 == "T" ? 1 : 0) != 0);
            chkExcludeAllow9.Checked = ((p.ExcludeAllow9 == "T" ? 1 : 0) != 0);
            chkExcludeAllow10.Checked = ((p.ExcludeAllow10 == "T" ? 1 : 0) != 0);
            chkExcludeAllow11.Checked = ((p.ExcludeAllow11 == "T" ? 1 : 0) != 0);
            chkExcludeAllow12.Checked = ((p.ExcludeAllow12 == "T" ? 1 : 0) != 0);
        }
        /// <summary>
        /// The first returned table feeds the checkbox grid and the second feeds the percent grid.
        /// The same profile object is then filled by reference with the default settings.
        /// </summary>
        protected void GetAllGlobalTORMENEX()
        {
            try
            {

                DataSet ds = new DataSet();

                PayPara1Service.PayPara1BALClient objpay = new PayPara1Service.PayPara1BALClient();
                Profile pf = new Profile();
                pf.Code = ddlProfileCode.SelectedValue;
                ds = objpay.LoadIsMVCandMVCAmount(pf, accesstoken);
                gvIsMVC.DataSource = ds.Tables[0];
                gvIsMVC.DataBind();
                gvMvcAmount.DataSource = ds.Tables[1];
                gvMvcAmount.DataBind();
                objpay.GetCustomizeSettingByProfileCode(ref pf, accesstoken);
                chkIsEnableCrossMonth.Checked = pf.IsXMonth;
                // Each dropdown falls back when the stored value is not in its list, since
                // assigning an absent value would throw. Tenure tries the stored value, then
                // "NONE", then blank; the others go straight to blank.
                ddlTenureOfService.SelectedValue = (ddlTenureOfService.Items.FindByValue(pf.DefaultTenure) != null ? pf.DefaultTenure : (ddlTenureOfService.Items.FindByValue("NONE") != null ? "NONE" : ""));
                ddlDefaultCompanyCode.SelectedValue = ddlDefaultCompanyCode.Items.FindByValue(pf.DefaultCompany) != null ? pf.DefaultCompany : "";
                chkSemiMonth.Checked = ((pf.DefaultSemiMonth == "T" ? 1 : 0) != 0);
                ddlShitWorker.SelectedValue = ddlShitWorker.Items.FindByValue(pf.ShiftWorker) != null ? pf.ShiftWorker : "";
                ddlPayType.SelectedValue = ddlPayType.Items.FindByValue(pf.DefaultPayType) != null ? pf.DefaultPayType : "";

                // Kept for btnYesChangeMVC_Click on a later postback, which reads them back
                // without reloading the profile.
                ViewState["CODE9"] = pf.SystemSetting.mvcmethod;
                ViewState["smvcround"] = pf.SystemSetting.mvc;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Dispatches on the radio option: "0" saves MVC, "1" allowances, and "2" default settings.
        /// A result of 0 counts as success. Only SaveMVC sets bIsChangeMVCValue. When it is set,
        /// the success message is skipped and the confirm popup is shown instead; a non-zero result
        /// with no MVC change shows nothing.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            int record = 0;
            if (rdoSelection.SelectedValue == "0")
            {
                record = SaveMVC();
            }
            if (rdoSelection.SelectedValue == "1")
            {
                record = SaveAllowance();
            }
            if (rdoSelection.SelectedValue == "2")
            {
                record = SaveDefaultSetting();
            }

            if (record == 0 && !bIsChangeMVCValue)
            {
                JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "CUSTOMIZE SETTING", false);
                lblSuccessMsg.Text = "SAVE SUCCESSFUL";
            }
            if (bIsChangeMVCValue)
            {
                this.mpeConfirmChageMVC.Show();
            }
        }

        /// <summary>
        /// Reloads the current view from the service, discarding edits. Option "2" reloads through
        /// GetAllGlobalTORMENEX in both groups because the default settings are filled there.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (EPayrollSession.sCusParamGroup == "FT")
            {
                if (rdoSelection.SelectedValue == "0")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
            else if (EPayrollSession.sCusParamGroup == "PT")
            {
                if (rdoSelection.SelectedValue == "1")
                {
                    GetAllowanceData();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
        }
        /// <summary>
        /// Reloads the visible view's data for the newly chosen profile, using the same group and
        /// option rules as btnCancel_Click.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (EPayrollSession.sCusParamGroup == "FT")
            {
                if (rdoSelection.SelectedValue == "0")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (rdoSelection.SelectedValue == "2")
                {

                    GetAllGlobalTORMENEX();
                }
            }
            else if (EPayrollSession.sCusParamGroup == "PT")
            {
                if (rdoSelection.SelectedValue == "1")
                {
                    GetAllowanceData();
                }
                else if (rdoSelection.SelectedValue == "2")
                {

                    GetAllGlobalTORMENEX();
                }
            }
        }

        protected void btnYesChangeMVC_Click(object sender, EventArgs e)
        {
            PayPara1Service.PayPara1BALClient objpaypara1Mvc = new PayPara1Service.PayPara1BALClient();
            List<Mvc> lstmvc = new List<Mvc>();
            Profile pf = new Profile();
            for (int iRow = 0; iRow < gvMvcAmount.Rows.Count; iRow++)
            {
                string sText = ((TextBox)gvMvcAmount.Rows[iRow].FindControl("txtMVCPERCENT")).Text.Trim();
                string sHid = ((HiddenField)gvMvcAmount.Rows[iRow].FindControl("hidMVCPercent")).Value.Trim();

                if (sText != sHid)
                {
                    sText = sText == string.Empty ? "0" : sText;
                    Mvc objMvc = new Mvc();

                    objMvc.mvcmethod = (string)ViewState["CODE9"];
                    objMvc.smvcround = (string)ViewState["smvcround"];
                    objMvc.nvcpercent = Convert.ToDouble(sText);
                    objMvc.nvcmax = Convert.ToDouble(sText);
                    objMvc.category = gvMvcAmount.Rows[iRow].Cells[0].Text.Trim();
                    lstmvc.Add(objMvc);
                }
            }

            pf.Code = ddlProfileCode.SelectedValue;
            pf.Country.Code = EPayrollSession.Country;
            int IsSucc = objpaypara1Mvc.ReCalculateKFCMVC(lstmvc, pf, accesstoken);

            // 0 means success here; any other result leaves the page without a message.
            if (IsSucc == 0)
            {
                lblSuccessMsg.Text = "Re-generate Employee MVC Successful.";
                MsgBox.MsgPrompt(Page, lblSuccessMsg.Text);
                bIsChangeMVCValue = false;
            }
        }


        #endregion

        /// <summary>
        /// Switches the MultiView to the index equal to the option value, then loads that view's
        /// data by the same rules as btnCancel_Click.
        /// </summary>
        protected void rdoSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoSelection.SelectedValue == "0")
            {
                MultiView1.ActiveViewIndex = 0;
                // sProfileCode was read from this same dropdown in Page_Load of this request.
                ddlProfileCode.SelectedValue = sProfileCode;

            }
            else if (rdoSelection.SelectedValue == "1")
            {
                MultiView1.ActiveViewIndex = 1;
            }
            else if (rdoSelection.SelectedValue == "2")
            {
                MultiView1.ActiveViewIndex = 2;
            }
            if (EPayrollSession.sCusParamGroup == "FT")
            {
                if (rdoSelection.SelectedValue == "0")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
            else if (EPayrollSession.sCusParamGroup == "PT")
            {
                if (rdoSelection.SelectedValue == "1")
                {
                    GetAllowanceData();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
        }
    }
}
