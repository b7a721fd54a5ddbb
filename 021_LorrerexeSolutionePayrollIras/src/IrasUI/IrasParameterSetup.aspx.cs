/*
 * Drives the IRAS parameter setup page for the payroll year held in the login session. On first
 * load it fills the period and allowance lists, then reads the year's IR8APARA row into the form,
 * or copies a few fields from the previous year when none exists. Save deletes and reinserts the
 * year's row, writes an audit trail and writes the separate row with YEAR 9998. On the first save
 * for a year in the MCO version, it can also rebuild the EMPMERGE employee links. Fields are
 * recomputed on every request, and the database connection is opened and closed around each batch
 * of work.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System;
using System.Data;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ParameterSetup : IrasBasePage
    {
        #region GlobalVariable
        /// <summary>
        /// Session year, set again on every request in Page_Load; OldYear and NextYear are one year
        /// either side and feed labels and messages.
        /// </summary>
        int Year = 0;
        int OldYear = 0;
        int NextYear = 0;
        bool bResult = false;
        /// <summary>
        /// Assigned only during the first, non-postback load or lazily in SetPayerIDAndOrg, and
        /// cleared after that load; SaveFunction and the linking methods create their own local
        /// adapters instead.
        /// </summary>
        CommonAdapter adt;
        /// <summary>
        /// Request context built in Page_Load from the session tokens; it is passed to the
        /// employee-linking query, and AutoLinkedEmployeeByUEN changes its sCompanyCode
        /// temporarily.
        /// </summary>
        Adapters.CommonClass item = new Adapters.CommonClass();
        #endregion

        #region ControlSideMethod
        /// <summary>
        /// Set to "display:none" by IRASParam_DataBind when the stored bonus declaration date is
        /// empty; otherwise it stays null.
        /// </summary>
        public String HiddenClassName { get; private set; }
        #endregion

        #region ServerSideMethod
        #region PageLoad
        /// <summary>
        /// Runs on every request, postbacks included, because the year fields and item are plain
        /// instance state that is lost between requests and the save path needs them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
            // Example: a session year of 2023 gives Year 2023, OldYear 2022 and NextYear 2024.
            Year = Convert.ToInt16(((LoginToken)HttpContext.Current.Session["LoginToken"]).Year);
            OldYear = Year - 1;
            NextYear = Year + 1;

            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            // Periods are the year followed by a month number, so 2023 gives "202301" to "202312".
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = EMSGlobal.UserQuery();
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country;

            if (LoginSession.LoginToken != null)
            {
                item.sEmpNo = LoginSession.EmpNo;
                item.sCycle = LoginSession.Cycle;
                item.sPeriod = LoginSession.Period;
            }

            if (PayrollSession.PayrollToken != null)
            {
                item.sUserID = PayrollSession.sUserId;
            }

            // Lists are bound before IRASParam_DataBind because that method picks NSP values only
            // when they already exist in the lists; on postback, view state keeps the controls
            // filled.
            if (!IsPostBack)
            {
                adt = new CommonAdapter();
                OpenDB();
                Dropdown_DataBind(Year);
                IRASParam_DataBind();
                CloseDB();
                adt = null;

            }
        }
        #endregion

        #region SetPayerIDAndOrg
        /// <summary>
        /// Fills the organisation type, payer ID type and contact fields from the previous year's
        /// parameter row (year - 1). IRASParam_DataBind calls it when the current year has no row,
        /// so a new year starts from last year's answers.
        /// </summary>
        protected void SetPayerIDAndOrg(int year)
        {
            if (adt == null)
                adt = new CommonAdapter();
            DataTable dt = new DataTable();

            // The MCO version filters the earlier settings by the company registration number; the
            // other version reads them by year only.
            if (PayrollSession.IsMcoVersion == "1")
            {
                bResult = adt.GetPreviousParameterSetting(ref DbConn, false, (year - 1), PayrollSession.CompanyRegistrationNumber, ref dt);
            }
            else
            {
                bResult = adt.GetPreviousParameterSetting(ref DbConn, false, (year - 1), ref dt);
            }

            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sPayerIDType = dt.Rows[0]["PAYER_ID"].ToString().Trim();
                    string sTypeOfOrganisation = dt.Rows[0]["COMPANY_TYPE"].ToString().Trim();

                    // A stored code is selected only if the list still holds that value; otherwise
                    // the list keeps its current selection.
                    if (ddlTypeOfOrganisation.Items.FindByValue(sTypeOfOrganisation) != null)
                    {
                        ddlTypeOfOrganisation.SelectedValue = sTypeOfOrganisation;
                    }
                    if (ddlPayerIDType.Items.FindByValue(sPayerIDType) != null)
                    {
                        ddlPayerIDType.SelectedValue = sPayerIDType;
                    }

                    txtEmail.Text = dt.Rows[0]["EMAIL_ADDR"].ToString().Trim();
                    txtTelephoneNumber.Text = dt.Rows[0]["TELNO"].ToString().Trim();
                    txtAutorisedPerson.Text = dt.Rows[0]["AUTHORISED_PERSON"].ToString().Trim();
                    txtDesignation.Text = dt.Rows[0]["DESIGNATION"].ToString().Trim();
                }
                else
                {
                    // When there is no previous-year row, both lists are reset to the empty value.
                    ddlTypeOfOrganisation.SelectedValue = "";
                    ddlPayerIDType.SelectedValue = "";
                }
            }
        }
        #endregion

        #region DefaultDataSave
        protected void DefaultDataSave()
        {
            InitializeControl(Year);

            Dictionary<string, object> drPara = new Dictionary<string, object>();
            drPara.Add("YEAR", Year);
            drPara.Add("COMPANY_TYPE", ddlTypeOfOrganisation.SelectedValue);
            drPara.Add("PAYER_ID", ddlPayerIDType.SelectedValue);
            drPara.Add("COMM_PAYMENT", ddlGrossCommissionPaymentBy.SelectedValue);
            drPara.Add("BONUS_FROM", ddlBonusForPeriodFrom.SelectedValue);
            drPara.Add("BONUS_TO", ddlBonusForPeriodTo.SelectedValue);
            drPara.Add("INCLUDE2_CURRENT", "T");
            drPara.Add("NSP1", ddlNSPCode1.SelectedValue);
            drPara.Add("NSP2", ddlNSPCode2.SelectedValue);
            drPara.Add("CONVERTPERIOD", ddlPeriod.SelectedValue);
            drPara.Add("AUTO_COMPUTE_RESIDENCE", "F");
            bResult = adt.InsertTable(ref DbConn, false, "IR8APARA", drPara, "", "", "", "");
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
        }
        #endregion

        #region GetParam
        /// <summary>
        /// Maps the form controls to IR8APARA column names. Check boxes become "T" or "F", and
        /// empty date boxes become DBNull instead of being parsed. YEAR is not included here;
        /// SaveFunction adds it before inserting.
        /// </summary>
        protected Dictionary<string, object> GetParam()
        {
            Dictionary<string, object> dr = new Dictionary<string, object>();

            // Always stored as true. IRASParam_DataBind reads it back into IsLinkedEmpNo, so after
            // any save the automatic employee linking in SaveFunction is skipped for that year.
            dr.Add("BOOLEAN1", true);
            dr.Add("COMPANY_TYPE", ddlTypeOfOrganisation.SelectedValue);
            dr.Add("PAYER_ID", ddlPayerIDType.SelectedValue);
            dr.Add("COMM_PAYMENT", ddlGrossCommissionPaymentBy.SelectedValue);
            dr.Add("BONUS_PERIOD", ddlBonusUpTo.SelectedValue);
            dr.Add("PAID_1997_1998", (chkBonusYN.Checked) ? "T" : "F");
            // Non-empty text is parsed with Convert.ToDateTime under the current culture; text
            // that cannot be parsed throws.
            if (txtBonusDeclarationDate.Text != string.Empty)
                dr.Add("1998_BONUS_DECLARED", Convert.ToDateTime(txtBonusDeclarationDate.Text));
            else
                dr.Add("1998_BONUS_DECLARED", DBNull.Value);
            dr.Add("BONUS_PAID_1999", (chkBonusIn2010.Checked) ? "T" : "F");
            dr.Add("NSP1", ddlNSPCode1.SelectedValue);
            dr.Add("NSP2", ddlNSPCode2.SelectedValue);
            if (txtDirectorApprovalDate.Text != string.Empty)
            {
                dr.Add("DIRECTOR_APPROVAL", Convert.ToDateTime(txtDirectorApprovalDate.Text));
            }
            else
            {
                dr.Add("DIRECTOR_APPROVAL", DBNull.Value);
            }
            if (txtERISDate.Text != string.Empty)
            {
                dr.Add("ERIS_DATE", Convert.ToDateTime(txtERISDate.Text));
            }
            else
            {
                dr.Add("ERIS_DATE", DBNull.Value);
            }
            dr.Add("IS_CONVERTED", (chkConvertedIn2010.Checked) ? "T" : "F");
            dr.Add("AUTHORISED_PERSON", txtAutorisedPerson.Text);
            dr.Add("DESIGNATION", txtDesignation.Text);
            dr.Add("EMAIL_ADDR", txtEmail.Text);
            dr.Add("AUTO_COMPUTE_RESIDENCE", (chkAutoComputeRv.Checked) ? "T" : "F");
            dr.Add("INCOME_TAX", (chkIncomeTaxBorneByEmployer.Checked) ? "T" : "F");
            dr.Add("INCLUDE1", (chkIncludeBonusCPFContribute.Checked) ? "T" : "F");
            dr.Add("INCLUDE2", (chkInlucdeCPFNextYear.Checked) ? "T" : "F");
            dr.Add("COMM_PERIOD2", ddlDirectoryAppPeriod.SelectedValue);
            dr.Add("BONUS_FROM", ddlBonusForPeriodFrom.SelectedValue);
            dr.Add("BONUS_TO", ddlBonusForPeriodTo.SelectedValue);
            dr.Add("CONVERTPERIOD", ddlPeriod.SelectedValue);
            dr.Add("METHOD", (chkLengthOfService.Checked) ? "T" : "F");
            dr.Add("IS_OVERWRITE_HLP", (chkOverwriteHomeLeavePassage.Checked) ? "T" : "F");
            // The company key column depends on the year, and it matches the delete filter in
            // SaveFunction: before 2017 the MCO version stores COMPANY_CODE, from 2017 it stores
            // CO_REG, and the non-MCO version stores an empty CO_REG.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Year < 2017)
                    dr.Add("COMPANY_CODE", PayrollSession.sCompanyCode);
                else
                    dr.Add("CO_REG", PayrollSession.CompanyRegistrationNumber);
            }
            else
                dr.Add("CO_REG", "");
            dr.Add("TELNO", txtTelephoneNumber.Text);
            dr.Add("COPY_COMPANY_ADDRESS", (chkCopyAddress.Checked) ? "T" : "F");
            return dr;
        }
        #endregion

        #region SaveFunction
        /// <summary>
        /// Replaces the year's IR8APARA row by deleting and then inserting it, records an audit
        /// entry, inserts or updates the row with YEAR 9998, and may auto-link employees. It ends
        /// by rebinding the form from the database. On any adapter failure it shows the error,
        /// closes the connection and returns, leaving later steps undone.
        /// </summary>
        protected void SaveFunction()
        {
            CommonAdapter adt = new CommonAdapter();
            AuditAdapter ad_audit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);
            // Rows that IRASParam_DataBind kept in session at the last bind; old_object is the
            // before-image given to the audit trail.
            DataRow old_object = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;
            DataRow old_object2 = Session["old_hf9998"] != null ? (DataRow)Session["old_hf9998"] : null;


            OpenDB();

            // Runs before GetParam reads the form, so an unticked bonus box always saves
            // BONUS_PERIOD as an empty value.
            if (!chkBonusYN.Checked)
            {
                ddlBonusUpTo.SelectedValue = "";
                ddlBonusUpTo.Enabled = false;
            }

            Dictionary<string, object> drParam = new Dictionary<string, object>();
            // The delete filter uses the same key columns as GetParam, so it removes exactly the
            // row about to be reinserted; for example, MCO with Year 2016 matches YEAR plus
            // COMPANY_CODE.
            if (PayrollSession.IsMcoVersion == "1")
            {
                drParam.Add("YEAR", Year);
                if (Year < 2017)
                    drParam.Add("COMPANY_CODE", PayrollSession.sCompanyCode);
                else
                    drParam.Add("CO_REG", PayrollSession.CompanyRegistrationNumber);
            }
            else
                drParam.Add("YEAR", Year);

            bResult = adt.DeleteTable(ref DbConn, false, "IR8APARA", drParam);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                Dictionary<string, object> dr = GetParam();
                // GetParam leaves YEAR out, so the row key is completed here.
                dr.Add("YEAR", Year);
                bResult = adt.InsertTable(ref DbConn, false, "IR8APARA", dr, "", "", "", "");
                if (!bResult)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    ////Save audit trail

                    BO.Audit audit = new BO.Audit();
                    audit.Description = PayrollSession.IsMcoVersion == "1" ? PayrollSession.CompanyRegistrationNumber + " - YEAR : " + item.sYear : "YEAR : " + item.sYear;
                    audit.Operation = "UPDATE";
                    audit.Otherdesciption = "Update IRAS Setting";
                    audit.TableName = "IR8APARA";

                    // The audit entry receives the new values in dr and the row read at the last
                    // bind.
                    this.InsertAuditTrail(dr, audit, ad_audit, old_object);

                    // A separate IR8APARA row keyed by YEAR 9998 holds only INCLUDE2, taken from
                    // the current-year CPF check box.
                    dr = new Dictionary<string, object>();
                    dr.Add("INCLUDE2", (chkInlucdeCPFCurrentYear.Checked) ? "T" : "F");
                    dr.Add("YEAR", "9998");

                    drParam = new Dictionary<string, object>();
                    drParam.Add("YEAR", "9998");
                    // hf9998 is filled only when the 9998 row was found at bind time or written by
                    // an earlier save, so an empty value means an insert and anything else means
                    // an update.
                    if (hf9998.Value == "")
                    {
                        bResult = adt.InsertTable(ref DbConn, false, "IR8APARA", dr, "", "", "", "");
                        if (!bResult)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                    else
                    {
                        bResult = adt.UpdateTable(ref DbConn, false, "IR8APARA", dr, drParam, "", "", "", "");
                        if (!bResult)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }

                    string temp = "Save Successfully.";

                    // Linking runs only when the loaded row had a blank or false BOOLEAN1, and
                    // only in the MCO version.
                    if (IsLinkedEmpNo.Value == string.Empty || IsLinkedEmpNo.Value == "F")
                    {
                        if (PayrollSession.IsMcoVersion == "1")
                        {
                            // AutoLinkedEmployeeByUEN returns false only when the company lookup
                            // fails, so the single-company AutoLinkedEmployee runs only in that
                            // case.
                            if (AutoLinkedEmployeeByUEN())
                            {
                                temp += "<br>- Kindly go to linked employee page to view list of employee records that was auto linked for IRAS reporting.";
                                IsLinkedEmpNo.Value = "T";
                            }
                            else if (AutoLinkedEmployee())
                            {
                                temp += "<br>- Kindly go to linked employee page to view list of employee records that was auto linked for IRAS reporting.";
                                IsLinkedEmpNo.Value = "T";
                            }
                        }
                    }


                    if (chkInlucdeCPFNextYear.Checked)
                        temp += "<br>- IRAS recommended to exclude the BONUS'CPF for Bonus paid in year " + NextYear.ToString() + "!";

                    // "Save Successfully." is 18 characters, so any appended line pushes the text
                    // past 30 and selects the call with the extra size arguments.
                    if (temp.Length > 30)
                        MsgBoxPayroll(Page, MessageIcon.Success, temp, 500, false);
                    else
                        MsgBoxPayroll(Page, MessageIcon.Success, temp);

                    // The hidden fields are set before rebinding; IRASParam_DataBind then sets
                    // them again from what it reads.
                    hfYear.Value = Year.ToString();
                    hf9998.Value = "9998";
                    IRASParam_DataBind();
                    CloseDB();

                }
            }
        }
        #endregion
        #endregion

        #region ControlSideEvents
        /// <summary>
        /// Validates the form before saving. A ticked bonus box requires a bonus-up-to period, and
        /// a director approval date must fall in the current or the previous year.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (chkBonusYN.Checked)
            {
                if (ddlBonusUpTo.SelectedValue == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "IR8A Supplementary, bonus paid up to required.");
                    return;
                }
            }

            if (txtDirectorApprovalDate.Text != string.Empty)
            {
                // With Year 2023, a date in 2024 fails the first check and one in 2021 fails the
                // second (2023 - 2021 = 2); dates in 2022 or 2023 pass.
                int iDirectorYear = Convert.ToDateTime(txtDirectorApprovalDate.Text).Year;

                if (iDirectorYear > Year)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "DIRECTOR APPROVAL Date accepted up to previous income year.!");
                    return;
                }
                if ((Year - iDirectorYear) > 1)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "DIRECTOR APPROVAL Date accepted up to previous income year.!");
                    return;
                }
            }
            SaveFunction();
        }

        /// <summary>
        /// Calls SaveFunction directly, without the checks that btnSave_Click makes.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            SaveFunction();
        }

        /// <summary>
        /// Reloads the stored values from the database, overwriting any unsaved edits on the form.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            IRASParam_DataBind();
            CloseDB();
        }
        #endregion

        #region UDFMethod
        /// <summary>
        /// Sets the default selections: the second bonus-from item, the last bonus-to and period
        /// items, a director approval date of "31/12/" plus the year, and the login period.
        /// IRASParam_DataBind calls it before loading the stored row, so the defaults remain only
        /// where no stored value replaces them.
        /// </summary>
        private void InitializeControl(int year)
        {
            ddlBonusForPeriodFrom.SelectedIndex = 1;
            ddlBonusForPeriodTo.SelectedIndex = ddlBonusForPeriodTo.Items.Count - 1;
            ddlPeriod.SelectedIndex = ddlPeriod.Items.Count - 1;
            txtDirectorApprovalDate.Text = "31/12/" + year.ToString();
            ddlDirectoryAppPeriod.SelectedValue = LoginSession.Period;
        }

        /// <summary>
        /// Writes the year numbers into the page labels, each padded with a space on both sides;
        /// with Year 2023 the OldYear labels show " 2022 " and the NextYear labels show " 2024 ".
        /// </summary>
        private void YearIndicator(int year)
        {
            lbl3OldYear.Text = " " + OldYear.ToString() + " ";
            lbl3CurrentYear.Text = " " + year.ToString() + " ";
            lbl3ContOldYear.Text = " " + OldYear.ToString() + " ";
            lbl3ContCurrentYear.Text = " " + year.ToString() + " ";
            lbl4CurrentYear.Text = " " + year.ToString() + " ";
            lbl4NextYear.Text = " " + NextYear.ToString() + " ";
            lblIsDataBaseCurrentYear.Text = " " + year.ToString() + " ";

            lblBonusCpfContribute.Text = " " + OldYear.ToString() + " ";

            lblIncludeCpfNextYear.Text = " " + NextYear.ToString() + " ";

            lblIncludeCpfCurrentYear.Text = " " + year.ToString() + " ";
        }

        /// <summary>
        /// Fills the five period lists for the year and loads the two NSP lists through
        /// GetAllowanceLookup. It uses the adt field, so it must run while Page_Load holds a
        /// CommonAdapter in that field.
        /// </summary>
        private void Dropdown_DataBind(int year)
        {
            CommonAdapter.BindOneYearPeriod(year, ddlBonusForPeriodFrom);
            CommonAdapter.BindOneYearPeriod(year, ddlBonusForPeriodTo);
            CommonAdapter.BindOneYearPeriod(year, ddlBonusUpTo);
            CommonAdapter.BindOneYearPeriod(year, ddlPeriod);
            CommonAdapter.BindOneYearPeriod(year, ddlDirectoryAppPeriod);

            bResult = adt.GetAllowanceLookup(ref DbConn, false, Year.ToString(), ddlNSPCode1, ddlNSPCode2);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                // A blank first item lets both NSP lists show no selection. NSP1 defaults to the
                // "NSP" item when the lookup returned it, and NSP2 defaults to blank.
                ddlNSPCode1.Items.Insert(0, new ListItem("", ""));
                ddlNSPCode1.SelectedValue = ddlNSPCode1.Items.FindByValue("NSP") != null ? "NSP" : "";
                ddlNSPCode2.Items.Insert(0, new ListItem("", ""));
                ddlNSPCode2.SelectedValue = "";
            }
        }

        /// <summary>
        /// Loads the year's parameter row into the form and falls back to previous-year values when
        /// no row exists. It then loads the row with YEAR 9998. The caller must have opened DbConn.
        /// On a read error it closes the connection and returns, leaving the rest of the form
        /// unbound.
        /// </summary>
        private void IRASParam_DataBind()
        {
            // This local IRASAdapter hides the CommonAdapter field for the rest of the method.
            Adapters.IRASAdapter adt = new Adapters.IRASAdapter();


            if (PayrollSession.IsMcoVersion == "1")
            {
                lblMessageCodeSetup.Text = "COMPANY REGISTRATION NO - " + PayrollSession.CompanyRegistrationNumber.Trim();
                if (!adt.IRAS_PARAM_GetByYear(ref DbConn, "TempIR21Param", Year.ToString(), PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBox.ErrPrompt(this, adt.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            else
            {
                if (!adt.IRAS_PARAM_GetByYear(ref DbConn, "TempIR21Param", Year.ToString()))
                {
                    MsgBox.ErrPrompt(this, adt.ErrMsg);
                    CloseDB();
                    return;
                }
            }


            // Defaults and labels are applied first, and hfYear is cleared, so a year without a
            // row shows the defaults and an empty hfYear.
            InitializeControl(Year);
            YearIndicator(Year);
            hfYear.Value = "";

            DataRow dr = null;
            if (DbConn.dbDataSet.Tables["TempIR21Param"].Rows.Count > 0)
            {
                dr = DbConn.dbDataSet.Tables["TempIR21Param"].Rows[0];
                // Kept in session so that a later SaveFunction can pass the pre-save values to the
                // audit trail.
                Session["old_object"] = dr;

                // A blank BOOLEAN1 counts as not linked ("F"); otherwise the stored boolean
                // becomes "T" or "F".
                if (dr["BOOLEAN1"].ToString().Trim() == string.Empty)
                    IsLinkedEmpNo.Value = "F";
                else
                    IsLinkedEmpNo.Value = Convert.ToBoolean(dr["BOOLEAN1"]) ? "T" : "F";

                ddlTypeOfOrganisation.SelectedValue = dr["COMPANY_TYPE"].ToString().Trim();
                ddlPayerIDType.SelectedValue = dr["PAYER_ID"].ToString().Trim();
                ddlGrossCommissionPaymentBy.SelectedValue = dr["COMM_PAYMENT"].ToString();
                ddlDirectoryAppPeriod.SelectedValue = dr["COMM_PERIOD2"].ToString().Trim();
                ddlBonusForPeriodFrom.SelectedValue = dr["BONUS_FROM"].ToString().Trim();
                ddlBonusForPeriodTo.SelectedValue = dr["BONUS_TO"].ToString().Trim();
                ddlBonusUpTo.SelectedValue = dr["BONUS_PERIOD"].ToString().Trim();
                txtBonusDeclarationDate.Text = dr["1998_BONUS_DECLARED"].ToString().Trim();
                chkBonusYN.Checked = dr["PAID_1997_1998"].ToString().Trim() == "T" ? true : false;
                chkBonusIn2010.Checked = dr["BONUS_PAID_1999"].ToString().Trim() == "T" ? true : false;
                ddlNSPCode1.SelectedValue = ddlNSPCode1.Items.FindByValue(dr["NSP1"].ToString().Trim()) != null ? dr["NSP1"].ToString().Trim() : "";
                ddlNSPCode2.SelectedValue = ddlNSPCode2.Items.FindByValue(dr["NSP2"].ToString().Trim()) != null ? dr["NSP2"].ToString().Trim() : "";
                ddlPeriod.SelectedValue = dr["CONVERTPERIOD"].ToString().Trim();
                txtERISDate.Text = dr["ERIS_DATE"].ToString() != string.Empty ? Convert.ToDateTime(dr["ERIS_DATE"]).ToShortDateString() : "";
                chkConvertedIn2010.Checked = dr["IS_CONVERTED"].ToString().Trim() == "T" ? true : false;
                txtDesignation.Text = dr["DESIGNATION"].ToString().Trim();
                txtEmail.Text = dr["EMAIL_ADDR"].ToString().Trim();
                txtTelephoneNumber.Text = dr["TELNO"].ToString().Trim();
                txtAutorisedPerson.Text = dr["AUTHORISED_PERSON"].ToString().Trim();
                txtDirectorApprovalDate.Text = dr["DIRECTOR_APPROVAL"].ToString().Trim();
                hfYear.Value = dr["YEAR"].ToString().Trim();
                chkIncomeTaxBorneByEmployer.Checked = dr["INCOME_TAX"].ToString().Trim() == "T" ? true : false;
                chkAutoComputeRv.Checked = dr["AUTO_COMPUTE_RESIDENCE"].ToString().Trim() == "T" ? true : false;
                chkIncludeBonusCPFContribute.Checked = dr["INCLUDE1"].ToString().Trim() == "T" ? true : false;
                chkInlucdeCPFNextYear.Checked = dr["INCLUDE2"].ToString().Trim() == "T" ? true : false;
                chkOverwriteHomeLeavePassage.Checked = dr["IS_OVERWRITE_HLP"].ToString().Trim() == "T" ? true : false;
                chkCopyAddress.Checked = dr["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T" ? true : false;

                // METHOD is read only when the loaded table has that column; otherwise
                // chkLengthOfService keeps its current state.
                if (DbConn.dbDataSet.Tables["TempIR21Param"].Columns.Contains("METHOD"))
                {
                    chkLengthOfService.Checked = dr["METHOD"].ToString().Trim() == "T" ? true : false;
                }

                // Hides the element bound to HiddenClassName when no bonus declaration date is
                // stored.
                if (txtBonusDeclarationDate.Text == string.Empty)
                {
                    HiddenClassName = "display:none";
                }

            }
            else
            {
                // No row for this year, so values are taken from the previous year's row instead.
                SetPayerIDAndOrg(Year);
            }


            // The 9998 row is read without the MCO registration number, so every company shares
            // it. When it exists, hf9998 is set so that SaveFunction updates it instead of
            // inserting it.
            if (!adt.IRAS_PARAM_GetByYear(ref DbConn, "TempIR21Param9998", "9998"))
            {
                MsgBox.ErrPrompt(this, adt.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["TempIR21Param9998"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["TempIR21Param9998"].Rows[0];
                    Session["old_hf9998"] = dr;
                    chkInlucdeCPFCurrentYear.Checked = dr["INCLUDE2"].ToString().Trim() == "T" ? true : false;

                    hf9998.Value = "9998";
                }
            }

            //Default save setting in case a new year setup data
            if (DbConn.dbDataSet.Tables["TempIR21Param"].Rows.Count <= 0)
                chkInlucdeCPFCurrentYear.Checked = true;
        }

        /// <summary>
        /// Rebuilds the EMPMERGE rows for item's company and year. It reads employee pairs through
        /// GetEmployeeDuplicateNIRC, deletes the existing rows for that company and year, then
        /// inserts one row per pair. It returns false, after showing the error and closing the
        /// connection, at the first failing call.
        /// </summary>
        private bool AutoLinkedEmployee()
        {
            LinkedEmpNoAdapter ad = new LinkedEmpNoAdapter();
            CommonAdapter adt = new CommonAdapter();
            DataTable dt = new DataTable();

            //get all employees linked previous record to insert onto iras employee linked record
            bResult = ad.GetEmployeeDuplicateNIRC(ref DbConn, false, item, ref dt);

            if (!bResult)
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            else
            {
                // The company code and year in item select which EMPMERGE rows are cleared; the
                // same values are written into every new row.
                Dictionary<string, object> drPara = new Dictionary<string, object>();
                drPara.Add("COMPANYCODE", item.sCompanyCode);
                drPara.Add("YEAR", item.sYear);

                //clear the existing employee linked records

                bResult = adt.DeleteTable(ref DbConn, true, "EMPMERGE", drPara);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                else
                {
                    // Each result row becomes one EMPMERGE row. A blank HIRED_DATE is stored as
                    // DBNull, and other values are parsed as dates.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dtRow = dt.Rows[i];

                        drPara = new Dictionary<string, object>();
                        drPara.Add("EMP_NO", dtRow["EMP_NO"].ToString().Trim());
                        // The EMP_NO1 column from the query is stored in the EMP_NO2 column.
                        drPara.Add("EMP_NO2", dtRow["EMP_NO1"].ToString().Trim());

                        if (dtRow["HIRED_DATE"].ToString().Trim() != "")
                        {
                            drPara.Add("HIRED_DATE", Convert.ToDateTime(dtRow["HIRED_DATE"]));
                        }
                        else
                        {
                            drPara.Add("HIRED_DATE", DBNull.Value);
                        }
                        drPara.Add("COMPANYCODE", item.sCompanyCode);

                        drPara.Add("YEAR", item.sYear);

                        bResult = adt.InsertTable(ref DbConn, true, "EMPMERGE", drPara, "", "", "", "");

                        if (!bResult)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Runs AutoLinkedEmployee once for each company code that shares the session's
        /// registration number, by pointing item.sCompanyCode at each in turn. It returns false
        /// only when the company lookup fails; otherwise it returns true.
        /// </summary>
        protected bool AutoLinkedEmployeeByUEN()
        {
            // The session company code is kept so that item can be restored after the loop.
            String trarePayrollCompany = PayrollSession.sCompanyCode;
            CommonAdapter adt = new CommonAdapter();
            DataTable dtComp = new DataTable();

            if (!adt.LoadCompanyByUEN(ref DbConn, false, ref dtComp, PayrollSession.CompanyRegistrationNumber))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            if (dtComp != null && dtComp.Rows.Count > 0)
            {
                for (int i = 0; i < dtComp.Rows.Count; i++)
                {
                    // With two matching companies, A and B, the EMPMERGE rows for A are rebuilt
                    // first, then those for B.
                    item.sCompanyCode = dtComp.Rows[i]["CODE"].ToString();
                    AutoLinkedEmployee();
                }
            }

            // Restores item's company code, because Page_Load does not rebuild item again within
            // this postback.
            item.sCompanyCode = trarePayrollCompany;
            return true;
        }
        #endregion
    }
}
