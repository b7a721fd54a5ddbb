/*
 * Edits the password rules stored per profile code in PAYPARA1: the failed-try limit, the minimum
 * length, the re-use cycle, a complex-password flag and four character-class flags. The first load
 * fills the profile list and restores the last chosen profile from session. GetPwdSetting then
 * copies that profile's row into the controls. Saving checks the inputs, writes an audit record
 * and updates the row for the selected profile. Every database step opens and closes the shared
 * DbConn around its own work, and Page_Load and Page_Unload keep Session["profileCode"] in step
 * with the dropdown.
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
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DataUtil;
using BusinessLogic = Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class PwdSetting : EPayrollBasePage
    {
        /// <summary>
        /// Holds the last table loaded by GetPwdSetting. Like every field here, it lives for one
        /// request only.
        /// </summary>
        private DataTable dt;
        /// <summary>
        /// Profile code that GetPwdSetting loads. It must be set from the dropdown before each
        /// load, because a new page object starts with it null.
        /// </summary>
        private string sProfileCode;
        private string sYear;
        private string userID;
        private string sCycle;
        private string sPeriod;
        /// <summary>
        /// User id written to audit records. If the ePayroll token has none, Page_Load falls back
        /// to the login EmpNo.
        /// </summary>
        private string epayrollUserID = string.Empty;

        private GlobalSetting_TORMENEX adtGloTormenex = new GlobalSetting_TORMENEX();
        private CompanyAdapter adtGlobComp = new CompanyAdapter();
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        private string empID = string.Empty;
        /// <summary>
        /// Picks the audit branch in AuditUpdateEpayRoll. "T" and "F" log a single activation
        /// event, and any other value logs every field.
        /// </summary>
        private string sIsActivate = string.Empty;
        /// <summary>
        /// Audit writer shared by the audit steps. It is rebuilt on the current connection each
        /// time and dropped after use.
        /// </summary>
        BusinessLogic.AUDIT auditmain;
        protected void Page_Load(object sender, EventArgs e)
        {

            ((HtmlAnchor)Master.FindControl("node_4001030_400013")).Attributes.Add("class", "pressed");
            // Both tokens are required. Response.Redirect with one argument ends the request, so
            // code below never runs for an expired session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            if (Session["LoginToken"] != null)
            {
                sYear = ((LoginToken)Session["LoginToken"]).Year;
                userID = ((LoginToken)Session["LoginToken"]).EmpNo;
                sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
                sPeriod = ((LoginToken)Session["LoginToken"]).Period;
            }

            if (Session["EPayrollToken"] != null)
            {
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                empID = ((EPayrollToken)Session["EPayrollToken"]).Empno;
            }
            if (string.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userID;
            }
            // Fills the list and picks the profile on the first request only. Postbacks keep the
            // user's choice through view state.
            if (!IsPostBack)
            {
                DropDownDataBinding();

                if (Session["profileCode"] != null)
                {
                    sProfileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    sProfileCode = ddlProfileCode.SelectedValue.Trim();
                }
                // A stored code must still be in the list, because setting SelectedValue to an
                // unknown value throws.
                ddlProfileCode.SelectedValue = sProfileCode;
                txtProfileName.Text = ddlProfileCode.SelectedItem.Text;
                GetPwdSetting();
            }
            lblErrMsg.Text = string.Empty;
            lblSuccessMsg.Text = string.Empty;
            // Runs on every request, so postback handlers such as btnCancel_Click and
            // chkIsComplexPwd_CheckedChanged see the current profile. Page_Load runs before
            // control events.
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = sProfileCode;
        }

        /// <summary>
        /// Closes the connection if it was left open, and saves the profile again so it is
        /// remembered after any event changed it.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            base.CloseDB();
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        /// <summary>
        /// Needs an open DbConn, because the audit object is built on its connection and
        /// transaction. The field branch reads the controls directly, so the values it logs match
        /// what btnSave_Click puts in dicData.
        /// </summary>
        private void AuditUpdateEpayRoll()
        {

            if (sIsActivate == "T")
            {
                auditmain = new BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("PAYPARA1", "PASSWORD SETTING", "", "", epayrollUserID, DateTime.Now, empID, "PASSWORD", "ACTIVATE COMPLEX PASSWORD",
                                                   "", sPeriod, sCycle);
                auditmain = null;
            }
            else if (sIsActivate == "F")
            {
                auditmain = new BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("PAYPARA1", "PASSWORD SETTING", "", "", epayrollUserID, DateTime.Now, empID, "PASSWORD", "DE-ACTIVATE COMPLES PASSWORD",
                                                   "", sPeriod, sCycle);
                auditmain = null;
            }
            else
            {
                auditmain = new BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Add("PAYPARA1", "ERROR_LOCK_COUNT", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", txtNoOfTries.Text);
                auditmain.Add("PAYPARA1", "MIN_PW_CHAR", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", txtMinPwChar.Text);
                auditmain.Add("PAYPARA1", "REUSE_PW_CYCLE", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", txtReUsePwdCycle.Text);

                if (chkIsComplexPwd.Checked)
                {
                    auditmain.Add("PAYPARA1", "IS_COMPLEX_PWD", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "T");
                }
                else
                {
                    auditmain.Add("PAYPARA1", "IS_COMPLEX_PWD", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "F");
                }

                // Items 0 to 3 of chkComplexItems stand for uppercase, lowercase, numbers and
                // symbols, in that order. The list must have at least four items.
                if (chkComplexItems.Items[0].Selected)
                {
                    auditmain.Add("PAYPARA1", "HAS_UPPERCASE", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "T");
                }
                else
                {
                    auditmain.Add("PAYPARA1", "HAS_UPPERCASE", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "F");
                }
                if (chkComplexItems.Items[1].Selected)
                {
                    auditmain.Add("PAYPARA1", "HAS_LOWERCASE", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "T");
                }
                else
                {
                    auditmain.Add("PAYPARA1", "HAS_LOWERCASE", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "F");
                }
                if (chkComplexItems.Items[2].Selected)
                {
                    auditmain.Add("PAYPARA1", "HAS_NUMBERS", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "T");
                }
                else
                {
                    auditmain.Add("PAYPARA1", "HAS_NUMBERS", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "F");
                }
                if (chkComplexItems.Items[3].Selected)
                {
                    auditmain.Add("PAYPARA1", "HAS_SYMBOLS", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "T");
                }
                else
                {
                    auditmain.Add("PAYPARA1", "HAS_SYMBOLS", "STRING", "PROFILECODE", ddlProfileCode.SelectedValue, "STRING", "F");
                }

                auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "", "PASSWORD");
                auditmain = null;
            }

        }

        /// <summary>
        /// Opens and closes its own connection. Besides binding the codes with PROFILEDESC as the
        /// visible text, it logs a "Log in" audit event once per first visit.
        /// </summary>
        private void DropDownDataBinding()
        {
            base.OpenDB();
            WebUtil.WebControl.FillDropDownList(DbConn, ddlProfileCode, "PAYPARA1", "PROFILECODE", "PROFILECODE", null, null, null, null, "PROFILEDESC");
            auditmain = new BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("PAYPARA1", "PASSWORD SETTING", "", "", epayrollUserID, DateTime.Now, "", "PASSWORD", "PASSWORD SETTING Log in",
                               "", sPeriod, sCycle);
            base.CloseDB();
        }

        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            sProfileCode = ddlProfileCode.SelectedValue;
            txtProfileName.Text = ddlProfileCode.SelectedItem.Text;
            GetPwdSetting();

        }

        /// <summary>
        /// Checks run in this order: blank fields, the 6 to 16 length range, then at least one
        /// character class. Any failure shows a prompt and returns before the database is opened.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            bool hasActivate = false;

            // All checks on field values apply only to complex passwords. When the box is
            // unchecked, the fields are saved as they stand, which is blank after
            // EnableDisable(false).
            if (chkIsComplexPwd.Checked == true)
            {
                if (txtNoOfTries.Text.Trim() == "" || txtMinPwChar.Text.Trim() == "" || txtReUsePwdCycle.Text.Trim() == "")
                {
                    MsgBox.MsgPrompt(Page, "Activate the Complex Password?\\n\\n1. No of Tries cannot be blank.\\n2. Minimum Password Characters (Min 6 to Max 16 Characters) cannot be blank.\\n3. Re Use of Password after specified number of cycle cannot be blank");
                    return;
                }

                if (txtMinPwChar.Text == String.Empty)
                {
                    txtMinPwChar.Text = "0";        //make it default to 0
                }

                // Only reached when the box holds text, since blank fields return above.
                // Non-numeric text or a value beyond the Int16 range also shows the prompt.
                short minPwChar;
                // Example: "5" or "17" fails the range check. "abc" and "40000" fail TryParse.
                if (!Int16.TryParse(txtMinPwChar.Text, out minPwChar) || minPwChar < 6 || minPwChar > 16)
                {
                    MsgBox.MsgPrompt(Page, "Minimum Password Characters (Min 6 to Max 16 Characters)");
                    return;
                }
            }

            // A complex password needs at least one selected class. Example: all four items clear
            // gives hasActivate false, and the second prompt is shown.
            if (chkIsComplexPwd.Checked == true)
            {
                for (int i = 0; i < chkComplexItems.Items.Count; i++)
                {
                    if (chkComplexItems.Items[i].Selected)
                    {
                        hasActivate = true;
                        break;
                    }
                }
            }
            else
            {
                hasActivate = true;
            }

            if (hasActivate == false)
            {
                MsgBox.MsgPrompt(Page, "Activate the Complex Password?\\n\\nMinimum Contains 1 of the each following items:\\n1. Uppercase Letters\\n2. Lowercase Letters\\n3. Numbers\\n4. Symbols/Special Character");
                return;
            }

            // The keys are PAYPARA1 column names, the same ones GetPwdSetting reads back. Every
            // flag is stored as "T" or "F".
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData.Add("ERROR_LOCK_COUNT", txtNoOfTries.Text);
            dicData.Add("MIN_PW_CHAR", txtMinPwChar.Text);
            dicData.Add("REUSE_PW_CYCLE", txtReUsePwdCycle.Text);


            if (chkIsComplexPwd.Checked == true)
            {
                dicData.Add("IS_COMPLEX_PWD", "T");
            }
            else
            {
                dicData.Add("IS_COMPLEX_PWD", "F");
            }

            if (chkComplexItems.Items[0].Selected)
            {
                dicData.Add("HAS_UPPERCASE", "T");
            }
            else
            {
                dicData.Add("HAS_UPPERCASE", "F");
            }
            if (chkComplexItems.Items[1].Selected)
            {
                dicData.Add("HAS_LOWERCASE", "T");
            }
            else
            {
                dicData.Add("HAS_LOWERCASE", "F");
            }
            if (chkComplexItems.Items[2].Selected)
            {
                dicData.Add("HAS_NUMBERS", "T");
            }
            else
            {
                dicData.Add("HAS_NUMBERS", "F");
            }
            if (chkComplexItems.Items[3].Selected)
            {
                dicData.Add("HAS_SYMBOLS", "T");
            }
            else
            {
                dicData.Add("HAS_SYMBOLS", "F");
            }


            // Limits the update to the row of the selected profile code.
            Dictionary<string, object> condData = new Dictionary<string, object>();
            condData.Add("PROFILECODE", ddlProfileCode.SelectedValue);

            base.OpenDB();

            // Runs before the update and on the same open connection, so the audit record is
            // written even if the update then fails.
            AuditUpdateEpayRoll();


            bool isUpdated = adtGlobComp.UpdatePaypara1(ref DbConn, false, dicData, condData);

            base.CloseDB();

            // DbConn.ErrMsg is read after the connection has been closed.
            if (!isUpdated)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }

            lblSuccessMsg.Text = "SAVE SUCCESSFUL.";
            MsgBox.SaveSuccess(Page);
        }

        /// <summary>
        /// Throws away unsaved edits by reloading the stored row for the selected profile.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            sProfileCode = ddlProfileCode.SelectedValue;
            GetPwdSetting();
        }

        /// <summary>
        /// Loads the row into table "sTemp" of DbConn's data set, then reads it after the
        /// connection is closed. With no rows, the controls keep their values, but the enabled
        /// state still follows the checkbox.
        /// </summary>
        protected void GetPwdSetting()
        {
            base.OpenDB();

            bool isLoaded = adtGlobComp.GetOnePaypara1ByProfileCode(ref DbConn, "sTemp", sProfileCode);

            base.CloseDB();

            if (!isLoaded)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["sTemp"] != null)
            {
                dt = DbConn.dbDataSet.Tables["sTemp"];

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    txtNoOfTries.Text = dr["ERROR_LOCK_COUNT"].ToString().Trim();
                    txtMinPwChar.Text = dr["MIN_PW_CHAR"].ToString().Trim();
                    txtReUsePwdCycle.Text = dr["REUSE_PW_CYCLE"].ToString().Trim();

                    // A stored 0 is shown as blank. A complex setting saved from that state
                    // therefore needs a value typed in again.
                    if (txtNoOfTries.Text == "0")
                    {
                        txtNoOfTries.Text = string.Empty;
                    }
                    if (txtMinPwChar.Text == "0")
                    {
                        txtMinPwChar.Text = string.Empty;
                    }
                    if (txtReUsePwdCycle.Text == "0")
                    {
                        txtReUsePwdCycle.Text = string.Empty;
                    }

                    // Only "T" checks a box. "F", empty text or a DBNull value, which gives empty
                    // text, all leave it unchecked.
                    string isComplexPwd = dr["IS_COMPLEX_PWD"].ToString().Trim();
                    if (!string.IsNullOrEmpty(isComplexPwd))
                    {
                        if (isComplexPwd == "T")
                        {
                            chkIsComplexPwd.Checked = true;
                        }
                        else
                        {
                            chkIsComplexPwd.Checked = false;
                        }
                    }
                    else
                    {
                        chkIsComplexPwd.Checked = false;
                    }

                    string hasUppercase = dr["HAS_UPPERCASE"].ToString();
                    if (!string.IsNullOrEmpty(hasUppercase))
                    {
                        if (hasUppercase == "T")
                        {
                            chkComplexItems.Items[0].Selected = true;
                        }
                        else
                        {
                            chkComplexItems.Items[0].Selected = false;
                        }
                    }
                    else
                    {
                        chkComplexItems.Items[0].Selected = false;
                    }

                    string hasLowercase = dr["HAS_LOWERCASE"].ToString();
                    if (!string.IsNullOrEmpty(hasLowercase))
                    {
                        if (hasLowercase == "T")
                        {
                            chkComplexItems.Items[1].Selected = true;
                        }
                        else
                        {
                            chkComplexItems.Items[1].Selected = false;
                        }
                    }
                    else
                    {
                        chkComplexItems.Items[1].Selected = false;
                    }

                    string hasNumbers = dr["HAS_NUMBERS"].ToString();
                    if (!string.IsNullOrEmpty(hasNumbers))
                    {
                        if (hasNumbers == "T")
                        {
                            chkComplexItems.Items[2].Selected = true;
                        }
                        else
                        {
                            chkComplexItems.Items[2].Selected = false;
                        }
                    }
                    else
                    {
                        chkComplexItems.Items[2].Selected = false;
                    }

                    string hasSymbols = dr["HAS_SYMBOLS"].ToString();
                    if (!string.IsNullOrEmpty(hasSymbols))
                    {
                        if (hasSymbols == "T")
                        {
                            chkComplexItems.Items[3].Selected = true;
                        }
                        else
                        {
                            chkComplexItems.Items[3].Selected = false;
                        }
                    }
                    else
                    {
                        chkComplexItems.Items[3].Selected = false;
                    }
                }

                // Setting this after loading also clears the fields for a non-complex profile.
                // Example: a row with IS_COMPLEX_PWD "F" and MIN_PW_CHAR 8 ends up with empty,
                // disabled boxes.
                if (chkIsComplexPwd.Checked == true)
                {
                    EnableDisable(true);
                }
                else
                {
                    EnableDisable(false);
                }
            }
        }

        /// <summary>
        /// Checking the box reloads the stored row first. That reload can uncheck the box and clear
        /// the fields, so the next two lines enable the controls and check the box again. Example:
        /// stored flag "T" shows the stored numbers, while stored flag "F" gives empty, enabled
        /// boxes.
        /// </summary>
        protected void chkIsComplexPwd_CheckedChanged(object sender, EventArgs e)
        {
            if (chkIsComplexPwd.Checked == true)
            {
                GetPwdSetting();
                EnableDisable(true);
                chkIsComplexPwd.Checked = true;
            }

            else
            {
                EnableDisable(false);
            }
        }

        /// <summary>
        /// Turns the controls on or off together. Turning them off also clears every text box and
        /// class item, so a later save sends blank numbers and "F" for each class.
        /// </summary>
        protected void EnableDisable(Boolean enable)
        {
            txtNoOfTries.Enabled = enable;
            txtMinPwChar.Enabled = enable;
            txtReUsePwdCycle.Enabled = enable;
            chkComplexItems.Enabled = enable;

            if (enable == false)
            {
                for (int i = 0; i < chkComplexItems.Items.Count; i++)
                {
                    chkComplexItems.Items[i].Selected = false;
                }

                txtNoOfTries.Text = "";
                txtMinPwChar.Text = "";
                txtReUsePwdCycle.Text = "";
            }
        }

    }
}
