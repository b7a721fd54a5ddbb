/*
 * Lets a user view and edit the password policy stored for a payroll profile, through text boxes,
 * per-setting check boxes and a list of four complexity options. On first load, Page_Load binds
 * the profile dropdown and GetPwdSetting fills every field from the service; each per-setting
 * check box then reloads only its own field. btnSave_Click checks the enabled fields and writes
 * them back through UpdatePayparaFromPasswordSetting. The access token and the selected profile
 * code are set in Page_Load and used by every handler that follows, and the code is also kept in
 * session across requests. UserAccess runs at PreRender, after the handlers, and decides whether
 * Save and Cancel are shown.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    /// <summary>
    /// A plain holder of string values, one per property, with no logic of its own.
    /// </summary>
    public class ProrateObject
    {
        public string Npl { get; set; }
        public string Absent { get; set; }
        public string Annual { get; set; }
        public string Sick { get; set; }
        public string Nsp { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public string Other3 { get; set; }
        public string Other4 { get; set; }
        public string Other5 { get; set; }
        public string Other6 { get; set; }
        public string Other7 { get; set; }
        public string Other8 { get; set; }
        public string Other9 { get; set; }
        public string Other10 { get; set; }
        public string Other11 { get; set; }
        public string Other12 { get; set; }
        public string Other13 { get; set; }
        public string Other14 { get; set; }
        public string Other15 { get; set; }
        public string Code { get; set; }
        public string Year { get; set; }
        public string DeductCode { get; set; }
        public string CrossRate { get; set; }
    }
    /// <summary>
    /// Code-behind for the password setting page. Loaded values come from the service into the
    /// controls, and saved values go from the controls back to the service.
    /// </summary>
    public class N_PwdSetting : EPayrollBasePage
    {
        /// <summary>
        /// Set on every request in Page_Load, before any event handler runs, and passed to every
        /// service call.
        /// </summary>
        BO.AccessToken accesstoken;
        /// <summary>
        /// Either the session value on first load or the dropdown value on postback; it is written
        /// back to session at the end of Page_Load.
        /// </summary>
        string profileCode;

        protected System.Web.UI.UpdatePanel upEmsDetails;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected System.Web.UI.WebControls.TextBox txtProfileName;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.CheckBox chkIsComplexPwd;
        /// <summary>
        /// Items are read by position: 0 upper case, 1 lower case, 2 number, 3 symbol, so the list
        /// needs at least four items.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBoxList chkComplexItems;
        protected System.Web.UI.WebControls.Label lblNoOfTries;
        protected System.Web.UI.WebControls.CheckBox chkIsNoOfTries;
        protected System.Web.UI.WebControls.TextBox txtNoOfTries;
        protected System.Web.UI.WebControls.Label lblMinPwChar;
        protected System.Web.UI.WebControls.CheckBox chkIsMinPwChar;
        protected System.Web.UI.WebControls.TextBox txtMinPwChar;
        protected System.Web.UI.WebControls.CheckBox chkMinLetters;
        protected System.Web.UI.WebControls.TextBox txtMinLetters;
        protected System.Web.UI.WebControls.Label lblReUsePwdCycle;
        protected System.Web.UI.WebControls.CheckBox chkIsReUsePwCycle;
        protected System.Web.UI.WebControls.TextBox txtReUsePwdCycle;
        protected System.Web.UI.WebControls.CheckBox chkIsPasswordAlertInDays;
        protected System.Web.UI.WebControls.TextBox txtPasswordExpiredAlert;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's entry in the master page menu as the active link.
            System.Web.UI.HtmlControls.HtmlAnchor myAnchor = (System.Web.UI.HtmlControls.HtmlAnchor)this.Master.FindControl("node_4001030_400013");
            myAnchor.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();
            // A missing login or database token means the session has expired, so the user is sent
            // to the timeout page.
            if ((Session["LoginToken"] == null) || (Session["DbToken"] == null))
                Response.Redirect ("/" + PathUtil.GetSolutionName() + "/timeout.html");

            // On first load the profile code kept in session wins over the dropdown, so the chosen
            // profile survives return visits; a postback keeps the profile chosen in the dropdown.
            if (!IsPostBack && Session["profileCode"] != null)
            {
                profileCode = Session["profileCode"].ToString().Trim();
            }
            else
            {
                profileCode = ddlProfileCode.SelectedValue.Trim();
            }

            ddlProfileCode.SelectedValue = profileCode;

            // Binding and loading happen only on the first request; on a postback, view state
            // keeps the controls and the handlers refresh what they need.
            if (!IsPostBack)
            {
                ProfileCodeDataBind();
                GetPwdSetting(false);
            }

            // Kept in session so a later visit opens on the same profile.
            Session["profileCode"] = profileCode;
            LoadValidationDialog(600);
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        protected void Page_Unload(object sender, System.EventArgs e)
        {
            base.CloseDB();
            // Runs after all handlers, so the session keeps the profile that is finally selected,
            // including a change made in ddlProfileCode_SelectedIndexChanged.
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        #region Function
        private void AuditUpdateEpayRoll()
        {
        }

        /// <summary>
        /// Blank or non-numeric input gives 0, so callers treat it as "no value": " 12 " gives 12,
        /// "abc" gives 0.
        /// </summary>
        private static int ToIntOrZero(string text)
        {
            int value;
            return int.TryParse(text.Trim(), out value) ? value : 0;
        }

        /// <summary>
        /// Fills the profile dropdown from the service's profile list; any exception from the call
        /// propagates to the page.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            PayPara1Service.PayPara1BALClient payroll = new PayPara1Service.PayPara1BALClient();

            try
            {
                List<Profile> dtlist = payroll.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = dtlist;
                ddlProfileCode.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Button/RadioButton/CheckBox
        /// <summary>
        /// Reloads every field for the newly chosen profile.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetPwdSetting(false);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {          
            bool IsComplex = false;
            int status = 0;
            PayPara1Service.PayPara1BALClient payroll = new PayPara1Service.PayPara1BALClient();
            BO.Profile profile = new BO.Profile();

            // The complexity rule counts as on if at least one of the four options is selected.
            for (int i = 0; i < chkComplexItems.Items.Count; i++)
            {
                if (chkComplexItems.Items[i].Selected == true)
                {
                    IsComplex = true;
                    break;
                }
            }
            var sErrMsg="";
            // Number of tries, reuse cycle and expiry alert are rejected only when their box is
            // ticked and the text is blank or parses to 0, e.g. "abc" gives 0 and fails. Each
            // failure adds its own line to one combined message.
            if (chkIsNoOfTries.Checked && (txtNoOfTries.Text.Trim() == string.Empty || ToIntOrZero(txtNoOfTries.Text) == 0))
                sErrMsg = "- Number of Tries must have value.<br>";

            // Minimum characters must parse to 6 through 16; "5" and "17" both fail, and so does
            // "x", which parses to 0.
            if (chkIsMinPwChar.Checked && (txtMinPwChar.Text == string.Empty || ToIntOrZero(txtMinPwChar.Text) < 6 || ToIntOrZero(txtMinPwChar.Text) > 16))
                sErrMsg += "- Minimum Password Characters betwee Min 6 to Max 16.<br>";

            if (chkIsReUsePwCycle.Checked && (txtReUsePwdCycle.Text.Trim () == string.Empty || ToIntOrZero(txtReUsePwdCycle.Text) == 0))
                sErrMsg += "- Re Use of Password must have value.<br>";

            if (chkIsPasswordAlertInDays.Checked && (txtPasswordExpiredAlert.Text.Trim() == string.Empty || ToIntOrZero(txtPasswordExpiredAlert.Text) == 0))
                sErrMsg += "- Password Expired must have value.";

            // Minimum letters fails on blank or any value of 0 or less.
            if (chkMinLetters.Checked && (txtMinLetters.Text == string.Empty || ToIntOrZero(txtMinLetters.Text) <= 0))
                sErrMsg += "- Minimum Password Letters must have value.<br>";

            if (sErrMsg != string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, sErrMsg, 500);
            }
            else
            {
                // Period and cycle come from the login session, not from this page.
                profile.Allowance.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                profile.Allowance.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                // A blank box is saved as 0, which is also how GetPwdSetting later reads a setting
                // as switched off.
                profile.PasswordSetting.LoginErrorCount = txtNoOfTries.Text.Trim() == string.Empty ? 0 : Convert.ToInt16(txtNoOfTries.Text);
                // Saved as trimmed text, so a blank box stays blank rather than 0.
                profile.PasswordSetting.MinimumPasswordCharacter = txtMinPwChar.Text.Trim();
                profile.PasswordSetting.MinLetters = txtMinLetters.Text.Trim() == string.Empty ? 0 : Convert.ToInt16(txtMinLetters.Text);
                profile.PasswordSetting.ReusePasswordCycle = txtReUsePwdCycle.Text.Trim () == string.Empty ? 0 : Convert.ToInt16(txtReUsePwdCycle.Text);
                // Each option is stored as "T" or "F" by its position in the list.
                profile.PasswordSetting.HasUpper = chkComplexItems.Items[0].Selected == true ? "T" : "F";
                profile.PasswordSetting.HasLower = chkComplexItems.Items[1].Selected == true ? "T" : "F";
                profile.PasswordSetting.HasNumber = chkComplexItems.Items[2].Selected == true ? "T" : "F";
                profile.PasswordSetting.HasSymbol = chkComplexItems.Items[3].Selected == true ? "T" : "F";
                profile.PasswordSetting.PasswordExpiredCount = txtPasswordExpiredAlert.Text.Trim() == string.Empty ? 0 : Convert.ToInt16(txtPasswordExpiredAlert.Text);
                profile.Code = ddlProfileCode.SelectedValue;

                // IsComplex is "T" if any of four settings is ticked or any complexity option is
                // selected. The minimum letters setting does not count toward it.
                if (chkIsNoOfTries.Checked || chkIsMinPwChar.Checked || chkIsReUsePwCycle.Checked || chkIsPasswordAlertInDays.Checked || IsComplex == true)
                    profile.PasswordSetting.IsComplex = "T";
                else
                    profile.PasswordSetting.IsComplex = "F";

                // A status of 0 shows the save confirmation; any other status shows no message
                // from this handler.
                status = payroll.UpdatePayparaFromPasswordSetting(profile, accesstoken);

                if (status == 0)
                {
                    JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "PASSWORD SETTING");
                }
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GetPwdSetting(false);
        }

        /// <summary>
        /// With IsCheckChange false, every field, check box and complexity option is filled from
        /// the stored profile. With true, only the field chosen by Chk ("1" to "5") is refreshed,
        /// so Chk must not be null in that case.
        /// </summary>
        protected void GetPwdSetting(bool IsCheckChange, string Chk = null)
        {
            PayPara1Service.PayPara1BALClient payroll = new PayPara1Service.PayPara1BALClient();
            BO.Profile profile = new BO.Profile();
            profile.Code = ddlProfileCode.SelectedValue;

            // The profile is passed by ref, and the call fills it in using the code set above.
            payroll.LoadPasswordSetting(ref profile, accesstoken);

            if (profile != null)
            {
                txtProfileName.Text = profile.Name;

                if (IsCheckChange == true)
                {
                    // Re-ticking a box restores the stored value, not text the user typed before
                    // unticking it; unticking clears and locks the box.
                    if (Chk.ToString() == "1")
                    {
                        if (chkIsNoOfTries.Checked)
                        {
                            txtNoOfTries.Text = profile.PasswordSetting.LoginErrorCount == 0 ? string.Empty : profile.PasswordSetting.LoginErrorCount.ToString();
                            txtNoOfTries.Enabled = true;
                        }
                        else
                        {
                            txtNoOfTries.Text = "";
                            txtNoOfTries.Enabled = false;
                        }
                    }

                    if (Chk.ToString() == "2")
                    {
                        if (chkIsMinPwChar.Checked)
                        {
                            txtMinPwChar.Text = profile.PasswordSetting.MinimumPasswordCharacter;
                            txtMinPwChar.Enabled = true;
                        }
                        else
                        {
                            txtMinPwChar.Text = "";
                            txtMinPwChar.Enabled = false;
                        }
                    }

                    if (Chk.ToString() == "3")
                    {
                        if (chkIsReUsePwCycle.Checked)
                        {
                            txtReUsePwdCycle.Text = profile.PasswordSetting.ReusePasswordCycle == 0 ? string.Empty : profile.PasswordSetting.ReusePasswordCycle.ToString();
                            txtReUsePwdCycle.Enabled = true;
                        }
                        else
                        {
                            txtReUsePwdCycle.Text = "";
                            txtReUsePwdCycle.Enabled = false;
                        }
                    }

                    if (Chk.ToString() == "4")
                    {
                        if (chkIsPasswordAlertInDays.Checked)
                        {
                            txtPasswordExpiredAlert.Text = profile.PasswordSetting.PasswordExpiredCount == 0 ? string.Empty : profile.PasswordSetting.PasswordExpiredCount.ToString();
                            txtPasswordExpiredAlert.Enabled = true;
                        }
                        else
                        {
                            txtPasswordExpiredAlert.Text = "";
                            txtPasswordExpiredAlert.Enabled = false;
                        }
                    }

                    if (Chk.ToString() == "5")
                    {
                        if (chkMinLetters.Checked)
                        {
                            // Unlike the full load below, a stored 0 shows here as "0" rather than
                            // blank.
                            txtMinLetters.Text = profile.PasswordSetting.MinLetters.ToString();
                            txtMinLetters.Enabled = true;
                        }
                        else
                        {
                            txtMinLetters.Text = "";
                            txtMinLetters.Enabled = false;
                        }
                    }
                }
                else
                {
                    // Stored zeros show as blank boxes, and the checks that follow read those
                    // blanks as "setting off".
                    txtNoOfTries.Text = profile.PasswordSetting.LoginErrorCount == 0 ? string.Empty : profile.PasswordSetting.LoginErrorCount.ToString();
                    txtMinPwChar.Text = profile.PasswordSetting.MinimumPasswordCharacter;
                    txtReUsePwdCycle.Text = profile.PasswordSetting.ReusePasswordCycle == 0 ? string.Empty : profile.PasswordSetting.ReusePasswordCycle.ToString();
                    txtPasswordExpiredAlert.Text = profile.PasswordSetting.PasswordExpiredCount == 0 ? string.Empty : profile.PasswordSetting.PasswordExpiredCount.ToString();
                    txtMinLetters.Text = profile.PasswordSetting.MinLetters == 0 ? string.Empty : profile.PasswordSetting.MinLetters.ToString();

                    if (txtNoOfTries.Text.Trim() == string.Empty)
                    {
                        chkIsNoOfTries.Checked = false;
                        txtNoOfTries.Enabled = false;
                    }
                    else
                    {
                        chkIsNoOfTries.Checked = true;
                        txtNoOfTries.Enabled = true;
                    }

                    // Minimum characters is text, so a stored "0" also counts as off, as does a
                    // blank.
                    if (txtMinPwChar.Text.Trim() == string.Empty || txtMinPwChar.Text.Trim() == "0")
                    {
                        chkIsMinPwChar.Checked = false;
                        txtMinPwChar.Enabled = false;
                    }
                    else
                    {
                        chkIsMinPwChar.Checked = true;
                        txtMinPwChar.Enabled = true;
                    }

                    if (txtReUsePwdCycle.Text.Trim() == string.Empty)
                    {
                        chkIsReUsePwCycle.Checked = false;
                        txtReUsePwdCycle.Enabled = false;
                    }
                    else
                    {
                        chkIsReUsePwCycle.Checked = true;
                        txtReUsePwdCycle.Enabled = true;
                    }

                    if (txtPasswordExpiredAlert.Text.Trim() == string.Empty)
                    {
                        chkIsPasswordAlertInDays.Checked = false;
                        txtPasswordExpiredAlert.Enabled = false;
                    }
                    else
                    {
                        chkIsPasswordAlertInDays.Checked = true;
                        txtPasswordExpiredAlert.Enabled = true;
                    }

                    // txtMinLetters was already blanked for 0 above, but the "0" test covers both
                    // cases the same way.
                    if (txtMinLetters.Text.Trim() == string.Empty || txtMinLetters.Text.Trim() == "0")
                    {
                        chkMinLetters.Checked = false;
                        txtMinLetters.Enabled = false;
                    }
                    else
                    {
                        chkMinLetters.Checked = true;
                        txtMinLetters.Enabled = true;
                    }
                    chkComplexItems.Items[0].Selected = profile.PasswordSetting.HasUpper == "T" ? true : false;
                    chkComplexItems.Items[1].Selected = profile.PasswordSetting.HasLower == "T" ? true : false;
                    chkComplexItems.Items[2].Selected = profile.PasswordSetting.HasNumber == "T" ? true : false;
                    chkComplexItems.Items[3].Selected = profile.PasswordSetting.HasSymbol == "T" ? true : false;
                }

                // The master check box is recomputed after either branch with the same rule
                // btnSave_Click uses, so it follows the fields just loaded.
                bool IsComplex = false;

                for (int i = 0; i < chkComplexItems.Items.Count; i++)
                {
                    if (chkComplexItems.Items[i].Selected == true)
                    {
                        IsComplex = true;
                        break;
                    }
                }

                if (chkIsNoOfTries.Checked || chkIsMinPwChar.Checked || chkIsReUsePwCycle.Checked || chkIsPasswordAlertInDays.Checked || IsComplex == true)
                    chkIsComplexPwd.Checked = true;
                else
                    chkIsComplexPwd.Checked = false;
            }
        }

        /// <summary>
        /// Ticking reloads the stored values and then enables every field. Unticking disables every
        /// field and clears all text and complexity options.
        /// </summary>
        protected void chkIsComplexPwd_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkIsComplexPwd.Checked == true)
            {
                GetPwdSetting(false);
                EnableDisable(true);
                // GetPwdSetting unticks the master box when nothing is stored, so it is set again
                // to keep the user's choice.
                chkIsComplexPwd.Checked = true;
            }
            else
            {
                EnableDisable(false);
            }
        }

        /// <summary>
        /// Enabling only unlocks the controls and leaves their text as it is; disabling also clears
        /// all five boxes and deselects every complexity option.
        /// </summary>
        protected void EnableDisable(bool enable)
        {
            txtNoOfTries.Enabled = enable;
            txtMinPwChar.Enabled = enable;
            txtReUsePwdCycle.Enabled = enable;
            chkComplexItems.Enabled = enable;
            txtPasswordExpiredAlert.Enabled = enable;
            txtMinLetters.Enabled = enable;

            if (enable == false)
            {
                for (int i = 0; i < chkComplexItems.Items.Count; i++)
                {
                    chkComplexItems.Items[i].Selected = false;
                }

                txtNoOfTries.Text = "";
                txtMinPwChar.Text = "";
                txtReUsePwdCycle.Text = "";
                txtPasswordExpiredAlert.Text = "";
                txtMinLetters.Text = "";
            }
        }

        /// <summary>
        /// Save and Cancel are hidden first and shown again only if the first row for node 400013
        /// allows add or edit. Without a session token the buttons keep whatever visibility they
        /// already had.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] as EPayrollToken != null)
            {
                DataTable dt = (Session["EPayrollToken"] as EPayrollToken).DtUserAccess;
                DataView dv = new DataView(dt);

                btnSave.Visible = false;
                btnCancel.Visible = false;

                dv.RowFilter = "NODE_ID = '400013'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnCancel.Visible = true;
                    }

                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnCancel.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each per-setting handler passes its own code, 1 to 5, so GetPwdSetting refreshes only
        /// that setting's box.
        /// </summary>
        protected void chkIsNoOfTries_CheckedChanged(object sender, System.EventArgs e)
        {
            GetPwdSetting(true, "1");
        }

        protected void chkIsMinPwChar_CheckedChanged(object sender, System.EventArgs e)
        {
            GetPwdSetting(true, "2");
        }

        protected void chkIsReUsePwCycle_CheckedChanged(object sender, System.EventArgs e)
        {
            GetPwdSetting(true, "3");
        }

        protected void chkIsPasswordAlertInDays_CheckedChanged(object sender, System.EventArgs e)
        {
            GetPwdSetting(true, "4");
        }

        protected void chkMinLetters_CheckedChanged(object sender, System.EventArgs e)
        {
            GetPwdSetting(true, "5");
        }
        #endregion
    }
}
