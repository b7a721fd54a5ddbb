/*
 * Edits the IR8APARA parameter row for the logged-in payroll year and a shared row kept under year
 * 9998. Page_Load builds the year and a CommonClass query context from session tokens on every
 * request. The first load binds the dropdowns, then loads the saved row or copies payer ID and
 * organisation type from the previous year. Saving replaces the year's row with GetParam's values
 * and inserts or updates the 9998 row. A save in an unlinked MCO session also rebuilds EMPMERGE
 * links for every company sharing the registration number.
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
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_ParameterSetup : EPayrollBasePage
    {
        /// <summary>
        /// Set from the login token on every request, so YearIndicator and the save handlers can
        /// read them on postbacks too.
        /// </summary>
        int Year, OldYear, NextYear;
        bool bResult;
        /// <summary>
        /// Only non-null during the first load and a cancel. SetPayerIDAndOrg and Dropdown_DataBind
        /// use this field, so it must be assigned before either runs.
        /// </summary>
        CommonAdapter adt;
        /// <summary>
        /// Query context rebuilt on every request. AutoLinkedEmployeeByUEN changes its company code
        /// for each linked company.
        /// </summary>
        CommonClass item = new CommonClass();

        /// <summary>
        /// Set to "display:none" only when the loaded row has no bonus declaration date; otherwise
        /// it stays null.
        /// </summary>
        public string HiddenClassName { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
            Year = Convert.ToInt16(((LoginToken)HttpContext.Current.Session["LoginToken"]).Year);
            OldYear = Year - 1;
            NextYear = Year + 1;

            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            // The date strings are day-first, so parsing them depends on a culture that reads
            // dd/MM. The periods become, for example, "202401" to "202412".
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;

            // Dropdown items and loaded values are filled only on the first request. Postbacks
            // keep what the controls already hold, and the connection is opened and closed around
            // this block only.
            if (IsPostBack == false)
            {
                adt = new CommonAdapter();
                OpenDB();
                Dropdown_DataBind(Year);
                IRASParam_DataBind();
                CloseDB();
                adt = null;
            }
        }

        /// <summary>
        /// Looks up the settings for year minus one (for example 2023 when the year is 2024). It
        /// copies organisation type and payer ID only when the value exists in the dropdown, and
        /// blanks both when no earlier row is found.
        /// </summary>
        protected void SetPayerIDAndOrg(int year)
        {
            DataTable dt = new DataTable();
            bResult = adt.GetPreviousParameterSetting(ref DbConn, false, (year - 1), ref dt);
            if (bResult == false)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                string payerID = dt.Rows[0]["PAYER_ID"].ToString().Trim();
                string company_type = dt.Rows[0]["COMPANY_TYPE"].ToString().Trim();
                //by default 
                if (ddlTypeOfOrganisation.Items.FindByValue(company_type) != null)
                {
                    ddlTypeOfOrganisation.SelectedValue = company_type;
                }


                if (ddlPayerIDType.Items.FindByValue(payerID) != null)
                {
                    ddlPayerIDType.SelectedValue = payerID;
                }
            }
            else
            {
                ddlTypeOfOrganisation.SelectedValue = "";
                ddlPayerIDType.SelectedValue = "";
            }

        }

        /// <summary>
        /// Writes a default row for the current year. InitializeControl first sets the period
        /// defaults, and the row fixes INCLUDE2_CURRENT to "T" and AUTO_COMPUTE_RESIDENCE to "F".
        /// It needs the adt field and an open DbConn.
        /// </summary>
        protected void DefaultDataSave()
        {
            InitializeControl(Year);

            Dictionary<string, object> fldV = new Dictionary<string, object>();
            fldV.Add("YEAR", Year);
            fldV.Add("COMPANY_TYPE", ddlTypeOfOrganisation.SelectedValue);
            fldV.Add("PAYER_ID", ddlPayerIDType.SelectedValue);
            fldV.Add("COMM_PAYMENT", ddlGrossCommissionPaymentBy.SelectedValue);
            fldV.Add("BONUS_FROM", ddlBonusForPeriodFrom.SelectedValue);
            fldV.Add("BONUS_TO", ddlBonusForPeriodTo.SelectedValue);
            fldV.Add("INCLUDE2_CURRENT", "T");
            fldV.Add("NSP1", ddlNSPCode1.SelectedValue);
            fldV.Add("NSP2", ddlNSPCode2.SelectedValue);
            fldV.Add("CONVERTPERIOD", ddlPeriod.SelectedValue);
            fldV.Add("AUTO_COMPUTE_RESIDENCE", "F");
            bResult = adt.InsertTable(ref DbConn,false, "IR8APARA", fldV);
            if (bResult == false)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
        }

        /// <summary>
        /// Builds the column values for the year's row from the form. YEAR is left out, and
        /// SaveFunction adds it. Checkboxes are stored as "T"/"F", and empty date boxes as DBNull.
        /// </summary>
        protected Dictionary<string, object> GetParam()
        {
            Dictionary<string, object> fldV = new Dictionary<string, object>();

            // Always true. IRASParam_DataBind reads this column back into IsLinkedEmpNo, so a
            // reloaded saved row shows as linked.
            fldV.Add("BOOLEAN1", true);
           
            fldV.Add("COMPANY_TYPE", ddlTypeOfOrganisation.SelectedValue);
            fldV.Add("PAYER_ID", ddlPayerIDType.SelectedValue);
            fldV.Add("COMM_PAYMENT", ddlGrossCommissionPaymentBy.SelectedValue);
            fldV.Add("BONUS_PERIOD", ddlBonusUpTo.SelectedValue);
        
            fldV.Add("PAID_1997_1998", (chkBonusYN.Checked)? "T" : "F");
            if (txtBonusDeclarationDate.Text != string.Empty)
            {
                fldV.Add("1998_BONUS_DECLARED", Convert.ToDateTime(txtBonusDeclarationDate.Text));
            }
            else
            {
                fldV.Add("1998_BONUS_DECLARED", DBNull.Value);
            }

            
            fldV.Add("BONUS_PAID_1999", (chkBonusIn2010.Checked) ? "T" : "F"); 
            fldV.Add("NSP1", ddlNSPCode1.SelectedValue);
            fldV.Add("NSP2", ddlNSPCode2.SelectedValue);
            if (txtDirectorApprovalDate.Text != string.Empty)
            {
                fldV.Add("DIRECTOR_APPROVAL", Convert.ToDateTime(txtDirectorApprovalDate.Text));
            }else
            {
                fldV.Add("DIRECTOR_APPROVAL", DBNull.Value);
            }   
            
            if (txtERISDate.Text != string.Empty)
            {
                fldV.Add("ERIS_DATE", Convert.ToDateTime(txtERISDate.Text));
            }else
            {
                fldV.Add("ERIS_DATE", DBNull.Value);
            }

            fldV.Add("IS_CONVERTED", (chkConvertedIn2010.Checked) ? "T" : "F");         
            fldV.Add("AUTHORISED_PERSON", txtAutorisedPerson.Text);
            fldV.Add("DESIGNATION", txtDesignation.Text);
            fldV.Add("EMAIL_ADDR", txtEmail.Text);

            fldV.Add("AUTO_COMPUTE_RESIDENCE", (chkAutoComputeRv.Checked) ? "T" : "F");          
            fldV.Add("INCOME_TAX", (chkIncomeTaxBorneByEmployer.Checked) ? "T" : "F");
            fldV.Add("INCLUDE1", (chkIncludeBonusCPFContribute.Checked) ? "T" : "F");
            fldV.Add("COMM_PERIOD2", ddlDirectoryAppPeriod.SelectedValue);

            fldV.Add("BONUS_FROM", ddlBonusForPeriodFrom.SelectedValue);
            fldV.Add("BONUS_TO", ddlBonusForPeriodTo.SelectedValue);
            fldV.Add("CONVERTPERIOD", ddlPeriod.SelectedValue);
            fldV.Add("IS_OVERWRITE_HLP", (chkOverwriteHomeLeavePassage.Checked) ? "T" : "F");

            // In MCO mode the row carries COMPANY_CODE before 2017 and CO_REG from 2017 on.
            // Outside MCO mode CO_REG is stored empty.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Year < 2017)
                {
                    fldV.Add("COMPANY_CODE", EPayrollSession.sCompanyCode);
                }
                else 
                {
                    fldV.Add("CO_REG", EPayrollSession.CompanyRegistrationNumber);
                }
            }
            else
            {
                fldV.Add("CO_REG", "");
            }
            fldV.Add("TELNO", txtTelephoneNumber.Text);
          
            fldV.Add("COPY_COMPANY_ADDRESS", (chkCopyAddress.Checked) ? "T" : "F");
          
            return fldV;
        }

        /// <summary>
        /// Delete-then-insert replaces the year's row rather than updating it. Any failed step
        /// prompts, closes the connection and returns without running the later steps.
        /// </summary>
        protected void SaveFunction()
        {
            CommonAdapter oAdp = new CommonAdapter();
            OpenDB();

            // Clearing the bonus period before GetParam runs means an unchecked bonus box always
            // saves an empty BONUS_PERIOD.
            if (chkBonusYN.Checked == false)
            {
                ddlBonusUpTo.SelectedValue = "";
                ddlBonusUpTo.Enabled = false;
            }
           
            Dictionary<string, object> fldV = new Dictionary<string, object>();
            // Outside MCO mode the delete matches on YEAR alone, so it removes every row for that
            // year.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                fldV.Add("YEAR", Year);

                // The pre-2017 delete filter matches COMPANY_CODE on sCompanyCode, the same value
                // GetParam writes into that column.
                if (Year < 2017)
                {
                    fldV.Add("COMPANY_CODE", EPayrollSession.sCompanyCode);
                }
                else
                {
                    fldV.Add("CO_REG", EPayrollSession.CompanyRegistrationNumber);
                }
            }
            else
            {
                fldV.Add("YEAR", Year);
            }
                bResult = oAdp.DeleteTable(ref DbConn,false, "IR8APARA", fldV);
            if (bResult == false)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            fldV = GetParam();
            fldV.Add("YEAR", Year);
            bResult = oAdp.InsertTable(ref DbConn,false, "IR8APARA", fldV);
            if (bResult == false)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // The 9998 row holds INCLUDE2 apart from any single year. It is found without a
            // registration number, so it is shared across companies.
            fldV = new Dictionary<string, object>();
            fldV.Add("YEAR", "9998");
            fldV.Add("INCLUDE2", (chkInlucdeCPFCurrentYear.Checked) ? "T" : "F");

            Dictionary<string, object> whereV = new Dictionary<string, object>();
            whereV.Add("YEAR", "9998");
            // hf9998 is empty only when IRASParam_DataBind found no 9998 row and no save has run
            // since. That case inserts the row, and later saves update it.
            if (hf9998.Value == "")
            {
                bResult = oAdp.InsertTable(ref DbConn,false, "IR8APARA", fldV);
                if (bResult == false)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            else
            {
                bResult = oAdp.UpdateTable(ref DbConn,false, "IR8APARA", fldV, whereV);
                if (bResult == false)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            
            string successMsg = "Save Successfully.";
            // Auto-linking runs only in MCO mode while the loaded row is not yet marked linked.
            // The registration-number pass returns false only when its company lookup fails, and
            // only then is the single current company linked instead.
            if (IsLinkedEmpNo.Value == string.Empty || IsLinkedEmpNo.Value == "F")
            {
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    if (AutoLinkedEmployeeByUEN())
                    {
                        successMsg += "<br>- Kindly go to linked employee page to view list of employee records that was auto linked for IRAS reporting.";
                        IsLinkedEmpNo.Value = "T";
                    }
                    else if (AutoLinkedEmployee())
                    {
                        successMsg += "<br>- Kindly go to linked employee page to view list of employee records that was auto linked for IRAS reporting.";
                        IsLinkedEmpNo.Value = "T";
                    }
                }
           }

            // "Save Successfully." has 18 characters, so the longer dialog is used only when a
            // linking note has been appended.
            if (successMsg.Length > 30)
            {
                MsgBoxPayroll(Page, MessageIcon.Success, successMsg, 500, false);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Success, successMsg, false, null);
            }
          
            // Marks both rows as existing, so a repeated save without reload updates the 9998 row.
            hfYear.Value = Year.ToString().Trim();
            hf9998.Value = "9998";
            CloseDB();
        }

        /// <summary>
        /// Validates before saving. Bonus-paid-up-to is required when the bonus box is ticked, and
        /// the director approval date must fall in the payroll year or the year before. For 2024,
        /// 2023 and 2024 pass, while 2022 (difference 2) and 2025 fail.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (chkBonusYN.Checked == true && ddlBonusUpTo.SelectedValue == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "IR8A Supplimentary, bonus paid up to required.", false, null);
                return;
            }

            if (txtDirectorApprovalDate.Text != string.Empty)
            {
                int year = Convert.ToDateTime(txtDirectorApprovalDate.Text).Year;
                if (year > Year)
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "DIRECTOR APPROVAL Date accepted up to previous income year.!", false, null);
                    return;
                }
                if ((Year - year) > 1)
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "DIRECTOR APPROVAL Date accepted up to previous income year.!", false, null);
                    return;
                }
            }
            
            SaveFunction();
        }

        /// <summary>
        /// Runs the same save without the checks in btnSave_Click.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            SaveFunction();
        }
        
        /// <summary>
        /// Reloads the stored values over the form and drops unsaved edits. It does not rebind the
        /// dropdown items.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            adt = new CommonAdapter();
            OpenDB();
            IRASParam_DataBind();
            CloseDB();
            adt = null;
        }

        /// <summary>
        /// Sets defaults that a loaded row overwrites. Bonus-from takes the second item, bonus-to
        /// and the convert period take the last item, and director approval becomes 31 December of
        /// the year.
        /// </summary>
        private void InitializeControl(int year)
        {
            ddlBonusForPeriodFrom.SelectedIndex = 1;
            ddlBonusForPeriodTo.SelectedIndex = ddlBonusForPeriodTo.Items.Count - 1;
            ddlPeriod.SelectedIndex = ddlPeriod.Items.Count - 1;
            txtDirectorApprovalDate.Text = "31/12/" + year;

            ddlDirectoryAppPeriod.SelectedValue = LoginSession.Period;
        }

        /// <summary>
        /// Writes the prior, current and next year into the labels, padded with spaces. OldYear and
        /// NextYear come from Page_Load.
        /// </summary>
        private void YearIndicator(int year)
        {
            lbl3OldYear.Text = " " + OldYear + " ";
            lbl3CurrentYear.Text = " " + year + " ";
            lbl3ContOldYear.Text = " " + OldYear + " ";
            lbl3ContCurrentYear.Text = " " + year + " ";
            lbl4CurrentYear.Text = " " + year + " ";
            lbl4NextYear.Text = " " + NextYear + " ";
            lblIsDataBaseCurrentYear.Text = " " + year + " ";
            lblBonusCpfContribute.Text = " " + OldYear + " ";
            lblIncludeCpfNextYear.Text = " " + NextYear + " ";
            lblIncludeCpfCurrentYear.Text = " " + year + " ";
        }

        /// <summary>
        /// Fills five dropdowns with one year's periods and loads the allowance lookup into both
        /// NSP lists. A blank first item lets each NSP list be left unset. NSP1 preselects "NSP"
        /// when present.
        /// </summary>
        private void Dropdown_DataBind(int year)
        {
            CommonAdapter.BindOneYearPeriod(year, ddlBonusForPeriodFrom);
            CommonAdapter.BindOneYearPeriod(year, ddlBonusForPeriodTo);
            CommonAdapter.BindOneYearPeriod(year, ddlBonusUpTo);
            CommonAdapter.BindOneYearPeriod(year, ddlPeriod);
            CommonAdapter.BindOneYearPeriod(year, ddlDirectoryAppPeriod);

            bResult = adt.GetAllowanceLookup(ref DbConn,false, Year.ToString(), ddlNSPCode1, ddlNSPCode2);
            if (bResult == false)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            ddlNSPCode1.Items.Insert(0, new ListItem("", ""));
            ddlNSPCode1.SelectedValue = (ddlNSPCode1.Items.FindByValue("NSP") != null) ? ("NSP") : "";

            ddlNSPCode2.Items.Insert(0, new ListItem("", ""));
            ddlNSPCode2.SelectedValue = ("");
        }

        private void IRASParam_DataBind()
        {

            // This local IRASAdapter hides the CommonAdapter field of the same name.
            // SetPayerIDAndOrg still uses the field.
            IRASAdapter adt = new IRASAdapter();

            // MCO sessions load the row for their registration number. Other sessions load by year
            // alone. Either way the result lands in DbConn.dbDataSet as "TempIR21Param".
            if (EPayrollSession.IsMcoVersion == "1")
            {
                lblMessageCodeSetup.Text = "COMPANY REGISTRATION NO - " + EPayrollSession.CompanyRegistrationNumber.Trim();
                if (!adt.IRAS_PARAM_GetByYear(ref DbConn, "TempIR21Param", Year.ToString(), EPayrollSession.CompanyRegistrationNumber))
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
            // Defaults are applied before the row is read, so columns not read below keep them.
            InitializeControl(Year);
            YearIndicator(Year);
            // Stays empty when no row exists for the year, and otherwise holds the stored YEAR.
            hfYear.Value = "";
            DataRow dr = null;
            if (DbConn.dbDataSet.Tables["TempIR21Param"].Rows.Count > 0)
            {
                dr = DbConn.dbDataSet.Tables["TempIR21Param"].Rows[0];

                // A blank BOOLEAN1 is read as not linked instead of being passed to
                // Convert.ToBoolean.
                if (dr["BOOLEAN1"].ToString().Trim() == string.Empty)
                {
                    IsLinkedEmpNo.Value = "F";
                }
                else
                {
                    IsLinkedEmpNo.Value = Convert.ToBoolean(dr["BOOLEAN1"]) ? "T" : "F";
                }
                                                                                     
                ddlTypeOfOrganisation.SelectedValue = dr["COMPANY_TYPE"].ToString().Trim();
                ddlPayerIDType.SelectedValue = dr["PAYER_ID"].ToString().Trim();
                ddlGrossCommissionPaymentBy.SelectedValue = dr["COMM_PAYMENT"].ToString();
                ddlDirectoryAppPeriod.SelectedValue = dr["COMM_PERIOD2"].ToString().Trim();

                ddlBonusForPeriodFrom.SelectedValue = dr["BONUS_FROM"].ToString().Trim();
                ddlBonusForPeriodTo.SelectedValue = dr["BONUS_TO"].ToString().Trim();
                ddlBonusUpTo.SelectedValue = dr["BONUS_PERIOD"].ToString().Trim();
                txtBonusDeclarationDate.Text = dr["1998_BONUS_DECLARED"].ToString().Trim();
                chkBonusYN.Checked = (dr["PAID_1997_1998"].ToString().Trim() == "T") ? true : false;
                chkBonusIn2010.Checked = (dr["BONUS_PAID_1999"].ToString().Trim() == "T") ? true : false;
                // NSP values missing from the current allowance list fall back to the blank item.
                ddlNSPCode1.SelectedValue = (ddlNSPCode1.Items.FindByValue(dr["NSP1"].ToString().Trim()) != null) ? (dr["NSP1"].ToString().Trim()) : "";
                ddlNSPCode2.SelectedValue = (ddlNSPCode2.Items.FindByValue(dr["NSP2"].ToString().Trim()) != null) ? (dr["NSP2"].ToString().Trim()) : "";
                ddlPeriod.SelectedValue = dr["CONVERTPERIOD"].ToString().Trim();
                txtERISDate.Text = (dr["ERIS_DATE"].ToString() != string.Empty) ?  Convert.ToDateTime(dr["ERIS_DATE"]).ToShortDateString() : "";
                chkConvertedIn2010.Checked = (dr["IS_CONVERTED"].ToString().Trim() == "T") ? true : false;
                txtDesignation.Text = dr["DESIGNATION"].ToString().Trim();
                txtEmail.Text = dr["EMAIL_ADDR"].ToString().Trim();
                txtTelephoneNumber.Text = dr["TELNO"].ToString().Trim();
                txtAutorisedPerson.Text = dr["AUTHORISED_PERSON"].ToString().Trim();
                txtDirectorApprovalDate.Text = dr["DIRECTOR_APPROVAL"].ToString().Trim();
                hfYear.Value = dr["YEAR"].ToString().Trim();
                chkIncomeTaxBorneByEmployer.Checked = (dr["INCOME_TAX"].ToString().Trim() == "T") ? true : false;
            
                chkAutoComputeRv.Checked = (dr["AUTO_COMPUTE_RESIDENCE"].ToString().Trim() == "T") ? true : false;
                chkIncludeBonusCPFContribute.Checked = (dr["INCLUDE1"].ToString().Trim() == "T") ? true : false;
                chkOverwriteHomeLeavePassage.Checked = (dr["IS_OVERWRITE_HLP"].ToString().Trim() == "T") ? true : false;
                
                chkCopyAddress.Checked = (dr["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T") ? true : false;

                //Control hide or Show-

                #region Control hide Or Show
                #region WIP-113 Check if Bonus Declaration Date is Empty.
                if (txtBonusDeclarationDate.Text == string.Empty)
                {
                    HiddenClassName = "display:none";
                }
                #endregion
                #endregion

            }
            else
            {
                // With no row for this year, only organisation type and payer ID are taken from
                // the previous year. Everything else keeps InitializeControl's defaults.
                SetPayerIDAndOrg(Year);
            }


            // The 9998 row is fetched by year only, in every mode. Finding it sets hf9998, so
            // SaveFunction updates it instead of inserting it.
            if (!adt.IRAS_PARAM_GetByYear(ref DbConn, "TempIR21Param9998", "9998"))
            {
                MsgBox.ErrPrompt(this, adt.ErrMsg);
                CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["TempIR21Param9998"].Rows.Count > 0)
            {
                dr = DbConn.dbDataSet.Tables["TempIR21Param9998"].Rows[0];
                chkInlucdeCPFCurrentYear.Checked = (dr["INCLUDE2"].ToString().Trim() == "T") ? true : false;
                hf9998.Value = "9998";
            }
        }

        /// <summary>
        /// Replaces the EMPMERGE rows for item.sCompanyCode with one row per record from
        /// GetEmployeeDuplicateNIRC. Each row maps EMP_NO1 to EMP_NO2, and an empty hired date
        /// becomes DBNull. It returns false after prompting and closing the connection on any
        /// failure.
        /// </summary>
        private bool AutoLinkedEmployee()
        {
            LinkedEmpNoAdapter adt = new LinkedEmpNoAdapter();
            CommonAdapter cAdt = new CommonAdapter();
            DataTable dt = new DataTable();

            bResult = adt.GetEmployeeDuplicateNIRC(ref DbConn,false, item, ref dt);
            if (bResult == false)
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            Dictionary<string, object> fldV = new Dictionary<string, object>();
            fldV.Add("COMPANYCODE", item.sCompanyCode);
            bResult = cAdt.DeleteTable(ref DbConn,true, "EMPMERGE", fldV);
            if (bResult == false)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow dr = dt.Rows[j];
                fldV = new Dictionary<string, object>();
                fldV.Add("EMP_NO", dr["EMP_NO"].ToString().Trim());
                fldV.Add("EMP_NO2", dr["EMP_NO1"].ToString().Trim());

                if (dr["HIRED_DATE"].ToString().Trim() != "")
                {
                    fldV.Add("HIRED_DATE", Convert.ToDateTime(dr["HIRED_DATE"]));
                }
                else
                {
                    fldV.Add("HIRED_DATE", DBNull.Value);
                }
                fldV.Add("COMPANYCODE", item.sCompanyCode);
                bResult = cAdt.InsertTable(ref DbConn,true, "EMPMERGE", fldV);
                if (bResult == false)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs AutoLinkedEmployee once for each company whose registration number matches the
        /// session's, swapping item.sCompanyCode for each run. Per-company results are not checked.
        /// It returns true whenever the company lookup succeeds, even with no matching companies.
        /// </summary>
        protected bool AutoLinkedEmployeeByUEN()
        {

            string savedCompCode = EPayrollSession.sCompanyCode;

            CommonAdapter adt = new CommonAdapter();
            DataTable dtCompany = new DataTable();

            bResult = adt.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber);
            if (bResult == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                return false;
            }

            if (dtCompany != null && dtCompany.Rows.Count > 0)
            {
                for (int i = 0; i < dtCompany.Rows.Count; i++)
                {
                    item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString();
                    AutoLinkedEmployee();
                }
            }
            // Restores the company code taken from EPayrollSession before the loop, so later use
            // of item sees a single company again.
            item.sCompanyCode = savedCompCode;

            return true;
        }


    }
}
