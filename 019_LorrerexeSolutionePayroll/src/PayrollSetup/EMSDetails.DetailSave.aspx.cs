/*
 * Handles the Save button on the employee detail page. It checks the required fields and the date
 * of birth against the company's minimum hiring age, then takes one of three paths: it copies an
 * employee record, inserts a new employee, or updates the current one. Company defaults,
 * retirement age, notice period and minimum age are first loaded into page fields, and the insert
 * path reads them later. A new employee's profile, career, misc, bank, cost-centre and employment
 * rows are written in one transaction. Calendars and service rows are generated after the commit.
 * After an insert or update, the employee drop-downs, session values and button states are
 * refreshed and the connection is closed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSDetails : EPayrollBasePage
    {
        /// <summary>
        /// Save handler for the detail panel. It works on page-level fields such as empID, empName,
        /// DbConn, sCompanyCode and sPaygroup, which the helper methods it calls also read.
        /// Validation runs before OpenDB, so those early returns have no connection to close. The
        /// failure returns after OpenDB in the insert and update paths call CloseDB before leaving.
        /// The copy path returns without reaching the shared tail code at the end.
        /// </summary>
        protected void btnDetailSave_Click(object sender, EventArgs e)
        {
           
            #region Restricting BackDated Employee
            // When RestrictedUser returns false, the handler stops before it reads any field or
            // opens the database.
            if (!RestrictedUser())
            {
                return;
            }
            #endregion Restricting BackDated Employee 

            
                // empID and empName are page fields, not locals. They hold the trimmed values that
                // key every insert below and the drop-down refresh at the end of the method.
                empID = txtEmployeeID.Text.Trim();
                empName = txtFullName.Text.Trim();

                // The checks run in a fixed order, and only the first failing one is reported.
                // Because no connection is open yet, a plain return is enough.
                if (empID == String.Empty)
                {
                    MsgBox.ErrPrompt(this.Page, "Employee ID cannot be blank.");
                    return;
                }
                else if (empName == String.Empty)
                {
                    MsgBox.ErrPrompt(this.Page, "Employee Full Name cannot be blank.");
                    return;
                }

                else if (dtpHiredDateDetail.Text == String.Empty)
                {
                    // Once this chain passes, dtpHiredDateDetail.Text and dtpDateofBirth.Text are
                    // both non-empty for the rest of the method. The Convert.ToDateTime calls
                    // below still need the text to parse in the current culture.
                    MsgBox.MsgPrompt(this.Page, "Hired Date required.");
                    return;
                }
                else if (ddlGender.SelectedValue == "")
                {
                    MsgBox.MsgPrompt(this.Page, "Gender required.");
                    return;
                }
                else if (dtpDateofBirth.Text == "")
                {
                    MsgBox.MsgPrompt(this.Page, "Date of Birth required.");
                    return;
                }

                else
                {
                    // OpenDB prepares DbConn, which every adapter call below receives by ref. The
                    // same connection later carries the insert transaction.
                    OpenDB();

                    // This is assigned only when a retirement age other than "0" is found. Outside
                    // that block it is not read.
                    int iRetiredAge;
                    // When there is no company profile code, the defaults and retirement lookups
                    // are skipped. The page fields they would fill (sDefaultTenure, sCompanyCode,
                    // sPayType, dBonusFactor, sRetiredAge, iPbPrd, dHiredAge and others) keep
                    // whatever values they already held.
                    if (!String.IsNullOrEmpty(sCompanyProfileCode))
                    {
                        // This fills six page fields by ref from the company profile: tenure,
                        // company code, semi-month flag, pay type, bonus factor and shift-worker
                        // flag. The insert path later copies them into the profile and employment
                        // rows. On failure, the connection's error text is shown.
                        if (!adtTORMENEX.GetDefaultSetting(ref DbConn, sCompanyProfileCode, ref sDefaultTenure, ref sCompanyCode, ref sIsSemiMonth, ref sPayType, ref dBonusFactor, ref sShiftWorker))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // sCompanyCode has just been set by GetDefaultSetting. The retirement and
                        // age lookup runs only when that call produced a code.
                        if (sCompanyCode != null)
                        { 
                        
                            // This fills sRetiredAge, iPbPrd and dHiredAge by ref. iPbPrd later
                            // becomes NOTICE_PRD. dHiredAge drives the minimum-age check below.
                            // sRetiredAge is stored as RETIRE_AGE on insert and update.
                            if(!adtEmp.GetRetiredAgeByCompany(ref DbConn,true,sCompanyCode,ref sRetiredAge,ref iPbPrd,ref dHiredAge))
                            {
                                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                CloseDB();
                                return;

                            }
                    
                        }

                        // The value "0" means no retirement age is configured. In that case
                        // dRetirementDate is not set here, and RETIRE_AGE_DATE is written from
                        // whatever the field holds.
                        if (sRetiredAge != "0")
                        {
                                iRetiredAge = Convert.ToInt32(sRetiredAge);

                                if (dtpDateofBirth.Text != String.Empty)
                                {
                                    // The retirement date is the date of birth plus the configured
                                    // number of years. With a retirement age of 60, someone born
                                    // on a given day retires on the same calendar day 60 years
                                    // later.
                                    dRetirementDate = Convert.ToDateTime(dtpDateofBirth.Text).AddYears(iRetiredAge);
                                }
                             
                        }

                       
                    }

                    // This date-of-birth rule applies to all three paths (copy, insert and
                    // update). It uses the dHiredAge value loaded above.
                    if (!string.IsNullOrEmpty(dtpDateofBirth.Text))
                    {
                        // A dHiredAge of 0 means no minimum age applies, so the only rule is that
                        // the birth date must be before today. Today is taken as midnight by
                        // round-tripping DateTime.Now through ToShortDateString, so a birth date
                        // equal to today is rejected.
                        if (dHiredAge == 0)
                        {
                            // The two early returns in this block close the connection opened
                            // above.
                            if (Convert.ToDateTime(dtpDateofBirth.Text) >= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                            {
                                JqueryMsgBox(this.Page, false, "Invalid Date of Birth", "EMS-DETAILS", false);
                                CloseDB();
                                return;
                            }
                        }
                        else
                        {
                            // The minimum age is truncated to whole years and subtracted from now.
                            // One month is then added as a margin. For example, with dHiredAge 18
                            // the cutoff is today minus 18 years plus one month, and any birth
                            // date after that cutoff is rejected. A value such as 18.7 is treated
                            // as 18.
                            DateTime dtMaxAllowDOB = DateTime.Now.AddYears(-(Extensions.ToInt(Math.Truncate((double)dHiredAge))));
                            DateTime dt = dtMaxAllowDOB.AddMonths(1);
                            if (Convert.ToDateTime(dtpDateofBirth.Text) > dt)
                            {
                                JqueryMsgBox(this.Page, false, "Employee age should not be less than " + dHiredAge + " years old.", "EMS-DETAILS", false);
                                CloseDB();
                                return;
                            }

                        }
                       
                    }
                 

                    // Copy mode is flagged through ViewState["iscopy"]. CopyFunction does the work
                    // and reports success as a bool. The flag and hfIsCopy are cleared whether the
                    // copy succeeds or fails, so the next save is not treated as a copy. The
                    // return skips the shared drop-down and button refresh at the end of the
                    // method.
                    if (this.ViewState["iscopy"] != null && (bool)(this.ViewState["iscopy"]) == true)
                    {
                        if (!CopyFunction())
                        {
                            lblErrorMsg.Text = "Cannot copy the employee record.";
                            MsgBox.ErrPrompt(this.Page, lblErrorMsg.Text);
                        } //end - if (!CopyFunction())
                        else
                        {
                            lblDetailMessage.Text = "COPY SUCCESSFUL.";
                            JqueryMsgBox(this.Page, true, lblDetailMessage.Text, "EMS-DETAILS", false);
                        }
                        this.ViewState["iscopy"] = false;
                        hfIsCopy.Value = String.Empty;
                        return;
                    }
                    else
                    {
                        // This sets HiredDate to the first day of the hire year. Day and month are
                        // both 1 here, so the day/month order of the current culture does not
                        // change the result.
                        HiredDate = Convert.ToDateTime("01/01/" + Convert.ToDateTime(dtpHiredDateDetail.Text).Year.ToString());

                        // A CommandArgument of "AddNew" selects the insert path. Any other value
                        // updates the employee already shown. The argument is cleared near the end
                        // of the method, so a following save becomes an update.
                        if (btnDetailNew.CommandArgument == "AddNew")
                        {
                            bool bReturn;
                            // ChkPrim is read as true when empID is not yet present in
                            // EMPLOYEE.EMP_NO. The false branch below reports a duplicate employee
                            // ID.
                            bReturn = DbConn.ChkPrim(empID, String.Empty, true, "EMPLOYEE", "EMP_NO");
                            if (bReturn)
                            {
                                try
                                {
                                    // i_dict maps profile column names to values for
                                    // InsertEmpProfile. Each key may be added only once; a second
                                    // Add of the same key throws ArgumentException, which the
                                    // catch below turns into an error prompt.
                                    Dictionary<string, object> i_dict = new Dictionary<string, object>();
                                    // The hire date was validated as non-empty above, so the
                                    // parsed date is written to both HIRED_DATE and
                                    // ORI_HIRED_DATE.
                                    if (dtpHiredDateDetail.Text == String.Empty)
                                    {
                                        i_dict.Add("HIRED_DATE", DBNull.Value);
                                        i_dict.Add("ORI_HIRED_DATE", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dict.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                                        i_dict.Add("ORI_HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                                    }
                                    i_dict.Add("EMP_NO", txtEmployeeID.Text.Trim());
                                    i_dict.Add("EMP_NAME", txtFullName.Text.Trim());
                                    i_dict.Add("SURNAME", txtLastName.Text.Trim());
                                    i_dict.Add("MIDDLENAME", txtMiddleName.Text.Trim());
                                    i_dict.Add("FIRSTNAME", txtFirstName.Text.Trim());
                                    i_dict.Add("EMP_ALIAS", txtAlias.Text.Trim());
                                    i_dict.Add("EMP_NATIVE_NAME", txtNativeName.Text.Trim());
                                    i_dict.Add("SEX", ddlGender.SelectedValue);
                                    i_dict.Add("SEX_TITLE", ddlTitle.SelectedValue);
                                    // dRetirementDate is null unless a retirement date was
                                    // assigned. A null value is stored as DBNull, so the column is
                                    // left empty rather than set to a default date.
                                    if (dRetirementDate == null)
                                    {
                                        i_dict.Add("RETIRE_AGE_DATE", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dict.Add("RETIRE_AGE_DATE", Convert.ToDateTime(dRetirementDate));
                                    }
                                    i_dict.Add("RETIRE_AGE", sRetiredAge);
                                    // When isCodeSetupAdded is "IsAdded", the seven code lists are
                                    // read from the raw posted form instead of SelectedValue. The
                                    // form key is the ClientID with '_' turned into '$', which
                                    // matches the control's posted name only if the control IDs
                                    // contain no underscore of their own. The posted value is
                                    // taken as sent, even if it is not among the items bound on
                                    // the server.
                                    if (isCodeSetupAdded.Value == "IsAdded")
                                    {

                                        i_dict.Add("MARITAL_STATUS", Request.Form[ddlMartialStatus.ClientID.Replace('_', '$')]);
                                        i_dict.Add("EDUCATION_CODE", Request.Form[ddlEducation.ClientID.Replace('_', '$')]);
                                        i_dict.Add("RACE_CODE", Request.Form[ddlRace.ClientID.Replace('_', '$')]);
                                        i_dict.Add("RELIGION_CODE", Request.Form[ddlReligion.ClientID.Replace('_', '$')]);
                                        i_dict.Add("CITIZEN_CODE", Request.Form[ddlCitizenship.ClientID.Replace('_', '$')]);
                                        i_dict.Add("NATIONAL_CODE", Request.Form[ddlNationality.ClientID.Replace('_', '$')]);
                                        i_dict.Add("DOBCTRY", Request.Form[ddlCountryofBirth.ClientID.Replace('_', '$')]);
                                    }
                                    else
                                    {
                                        i_dict.Add("MARITAL_STATUS", ddlMartialStatus.SelectedValue);
                                        i_dict.Add("EDUCATION_CODE", ddlEducation.SelectedValue);
                                        i_dict.Add("RACE_CODE", ddlRace.SelectedValue);
                                        i_dict.Add("RELIGION_CODE", ddlReligion.SelectedValue);
                                        i_dict.Add("CITIZEN_CODE", ddlCitizenship.SelectedValue);
                                        i_dict.Add("NATIONAL_CODE", ddlNationality.SelectedValue);
                                        i_dict.Add("DOBCTRY", ddlCountryofBirth.SelectedValue);
                                    }
                                    i_dict.Add("WIN_ID ", txtADID.Text);

                                    // With no pay type from the company defaults, PAY_TYPE is left
                                    // out of the profile entirely and sPayType is set to "SN".
                                    if(string.IsNullOrEmpty (sPayType ))
                                    {
                                        sPayType = "SN";
                                    }
                                    else
                                    {
                                        i_dict.Add("PAY_TYPE", sPayType);
                                    }


                                    if (dtpDateofBirth.Text == String.Empty)
                                    {
                                        i_dict.Add("DOB", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dict.Add("DOB", ConvertUtil.ConvertObjToDateTime(dtpDateofBirth.Text));
                                    }
                                    i_dict.Add("BLOOD_TYPE", ddlBloodType.SelectedValue);

                                    // A photo is processed only when a file name was posted. The
                                    // upload is copied into a byte array sized by ContentLength
                                    // and stored as PHOTOGRAPH.
                                    if (!String.IsNullOrEmpty(emsPhotoUpload.FileName))
                                    {
                                        // If the photo's file type fails validation, the save is
                                        // abandoned before any database write. The open connection
                                        // is closed on this return.
                                        if (bValidateFileType() == true)
                                        {
                                            HttpPostedFile objFile = emsPhotoUpload.PostedFile;
                                            byte[] objBytes = new byte[objFile.ContentLength];
                                            objFile.InputStream.Read(objBytes, 0, objFile.ContentLength);
                                            i_dict.Add("PHOTOGRAPH", objBytes);
                                        } //end - if (bValidateFileType() == true)
                                        else
                                        {
                                            CloseDB();
                                            return;
                                        } //end - if (bValidateFileType() == true)
                                    }
                                    i_dict.Add("BATCH_NO", txtBatchNo.Text);
                                    // The supervisor check box is stored as "T" or "F" in
                                    // IS_EPF_OLD. The same box is passed to UpdateSetupTable after
                                    // the commit.
                                    if (chkIsSupervisor.Checked)
                                    {

                                        i_dict.Add("IS_EPF_OLD", "T");
                                    }
                                    else
                                    {
                                        i_dict.Add("IS_EPF_OLD", "F");
                                    }

                                    // A non-empty NRIC fills NEW_IC, E_PASS and FUND_AC_NO.
                                    // GetFundAccNumber derives the fund account number from the
                                    // trimmed NRIC.
                                    if (txtNRIC.Text.Trim() != String.Empty)
                                    {
                                        i_dict.Add("NEW_IC", txtNRIC.Text.Trim());
                                        i_dict.Add("E_PASS", txtNRIC.Text.Trim());
                                        if (!string.IsNullOrEmpty(txtNRIC.Text.Trim()))
                                        {
                                            string sFundAccNum = GetFundAccNumber(txtNRIC.Text.Trim());
                                            i_dict.Add("FUND_AC_NO", sFundAccNum);
                                        }

                                    }

                                  

                                    // If an NRIC was already entered, these keys were added just
                                    // above; the indexer sets them again with the same value.
                                    if (EPayrollSession.Country == "INDONESIA")
                                    {
                                        i_dict["NEW_IC"] = txtNRIC.Text.Trim();
                                        i_dict["E_PASS"] = txtNRIC.Text.Trim();
                                    }


                                    // New employees start in the "DEFAULT" batch group with
                                    // work-pass and employment-pass types set to "NA".
                                    i_dict.Add("BATCH_GROUP", "DEFAULT");
                                    i_dict.Add("WP_TYPE", "NA");
                                    i_dict.Add("EP_TYPE", "NA");

                                    // This block applies to Singapore only. With an NRIC,
                                    // INCOME_TAX_AC_NO takes the NRIC, and FUND_LEVY is "CLASS1"
                                    // for nationality "SING" or "PR" for "SPR". Any other
                                    // nationality leaves FUND_LEVY out. Without an NRIC, the tax
                                    // number is empty and FUND_LEVY is "NONE". The two RFUND codes
                                    // are always looked up from nationality, race and religion.
                                    if (EPayrollSession.Country == "SINGAPORE")
                                    {

                                        if (txtNRIC.Text != String.Empty)
                                        {
                                            i_dict.Add("INCOME_TAX_AC_NO", txtNRIC.Text.Trim());
                                            if (ddlNationality.SelectedValue == "SING")
                                            {
                                                i_dict.Add("FUND_LEVY", "CLASS1");
                                            }
                                            else if (ddlNationality.SelectedValue == "SPR")
                                            {
                                                i_dict.Add("FUND_LEVY", "PR");
                                            }
                                        }
                                        else
                                        {
                                            i_dict.Add("INCOME_TAX_AC_NO", string.Empty);
                                            i_dict.Add("FUND_LEVY", "NONE");
                                        }

                                        string sRfundCode1 = String.Empty;
                                        string sRfundCode2 = String.Empty;
                                        adtEmsGlobal.GetFundCode(ddlNationality.SelectedValue, ddlRace.SelectedValue, ddlReligion.SelectedValue, ref sRfundCode1, ref sRfundCode2);
                                        i_dict.Add("RFUND_CODE1", sRfundCode1);
                                        i_dict.Add("RFUND_CODE2", sRfundCode2);


                                    }

                                    // Passport

                                    i_dict.Add("PASSPORT_NO", txtPassport.Text.Trim());
                                    // The place of issue is stored upper-cased. The passport
                                    // number is only trimmed.
                                    i_dict.Add("PASSPORT_PLACE_ISSUE", txtPlaceOfIssue.Text.ToUpper().Trim());
                                    // Every new employee is created with termination status "AC".
                                    i_dict.Add("TERMINATION_STATUS", "AC");

                                    if (dtpPassportIssueDate.Text == String.Empty)
                                    {
                                        i_dict.Add("PASSPORT_ISSUE_DATE", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dict.Add("PASSPORT_ISSUE_DATE", ConvertUtil.ConvertObjToDateTime(dtpPassportIssueDate.Text));
                                    }

                                    if (dtpPassportExpDate.Text == String.Empty)
                                    {
                                        i_dict.Add("PASSPORT_EXPIRE_DATE", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dict.Add("PASSPORT_EXPIRE_DATE", ConvertUtil.ConvertObjToDateTime(dtpPassportExpDate.Text));
                                    }

                                    i_dict.Add("SPOKEN_1", ddlSpoken1.SelectedValue);
                                    i_dict.Add("SPOKEN_2", ddlSpoken2.SelectedValue);
                                    i_dict.Add("SPOKEN_3", ddlSpoken3.SelectedValue);
                                    i_dict.Add("WRITTEN_1", ddlWritten1.SelectedValue);
                                    i_dict.Add("WRITTEN_2", ddlWritten2.SelectedValue);
                                    i_dict.Add("WRITTEN_3", ddlWritten3.SelectedValue);
                                    i_dict.Add("HOBBY_1", ddlHobby1.SelectedValue);
                                    i_dict.Add("HOBBY_2", ddlHobby2.SelectedValue);
                                    i_dict.Add("HOBBY_3", ddlHobby3.SelectedValue);
                                    // The same company code is written under both COMPANYCODE and
                                    // COMPANY_CODE. If sCompanyCode is null, both entries hold
                                    // null.
                                    i_dict.Add("COMPANYCODE", sCompanyCode);
                                    i_dict.Add("COMPANY_CODE", sCompanyCode);
                                    // The language-and-hobby check box is stored as "T" or "F" in
                                    // ISLANG_SHOW, the same flag the update path writes.
                                    if (chkLanHob.Checked)
                                    {
                                        i_dict.Add("ISLANG_SHOW", "T");
                                    }
                                    else
                                    {
                                        i_dict.Add("ISLANG_SHOW", "F");
                                    }




                                    // set employee payroll details
                                    sPaygroup = "STD";
                                    // sPaygroup must be set to "STD" before this call. The fields
                                    // dailyRateFormula, nplDailyFormula, hrWorkPerYear and
                                    // dayWorkperWeek are read into the dictionary right after it.
                                    getPayGroupMasterByPayGroup();



                                    i_dict.Add("PAY_GROUP", sPaygroup);
                                    i_dict.Add("DAYRATE_FMLR_CODE", dailyRateFormula);
                                    i_dict.Add("NPLRATE_FMLR_CODE", nplDailyFormula);
                                    // Hours per year and days per week go through
                                    // ConvertObjToDouble, so the profile gets numeric values
                                    // whatever type the fields hold.
                                    i_dict.Add("HRS_WORK_PERYEAR", ConvertUtil.ConvertObjToDouble(hrWorkPerYear));
                                    i_dict.Add("DAY_WORK_PERWEEK", ConvertUtil.ConvertObjToDouble(dayWorkperWeek));
                                    // BONUS_FACTOR and IS_SEMI_MTH come from GetDefaultSetting.
                                    // NOTICE_PRD comes from GetRetiredAgeByCompany. The fixed
                                    // values that follow give a new employee "NONE" organisation
                                    // codes and the "CHEQ" bank with branch "000".
                                    i_dict.Add("BONUS_FACTOR", dBonusFactor);

                                    i_dict.Add("IS_SEMI_MTH", sIsSemiMonth);

                                    i_dict.Add("NOTICE_PRD", iPbPrd);
                                    i_dict.Add("NOTICE_BY", "M");
                                    i_dict.Add("NK_NO", "F");
                                    i_dict.Add("FUND_CLASS", "F");
                                    i_dict.Add("IS_CHG_FUND", "F");
                                    i_dict.Add("COST_CENTRE_CODE", "NONE");
                                    i_dict.Add("DEPARTMENT_CODE", "NONE");
                                    i_dict.Add("CATEGORY_CODE", "NONE");
                                    i_dict.Add("OCCUPATION_CODE", "NONE");
                                    i_dict.Add("DIVISION_CODE", "NONE");
                                    i_dict.Add("SECTION_CODE", "NONE");
                                    i_dict.Add("GRADE", "NONE");
                                    i_dict.Add("CLASSIFICATION_CODE", "NONE");
                                    i_dict.Add("BANK_ID", "CHEQ");
                                    i_dict.Add("BANK_BRANCH_CODE", "000");

                                    // The employer statutory list is read before the transaction
                                    // starts, so a failure here only needs CloseDB and no
                                    // rollback.
                                    if (!adtEmsGlobal.GetEmployerCPF(ref DbConn, true, sCompanyCode, country, ref sArrCompanyStatutory))
                                    {
                                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }
                                    // Only the first entry of the statutory list is used, trimmed.
                                    // EMPLOYER_CPF_REF is added only when that entry is non-empty.
                                    if (sArrCompanyStatutory.Count != 0)
                                    {
                                        sCompanyCPFAcc = sArrCompanyStatutory[0].ToString().Trim();

                                        if (!String.IsNullOrEmpty(sCompanyCPFAcc))
                                        {
                                            i_dict.Add("EMPLOYER_CPF_REF", sCompanyCPFAcc);
                                        }///end=if(sCompanyCPFAcc!="")
                                    }//end=sarrCompanyStatutory.count!=0
                                    // From here through InsertEmployment, every write shares one
                                    // transaction. Each failing insert shows the connection error,
                                    // rolls back and closes the connection. AuditTrailInsert also
                                    // runs inside this transaction.
                                    DbConn.TransBegin();

                                    AuditTrailInsert();

                                    // probation period and confirmation dates
                                    string sProbationPeriod = string.Empty;
                                    string confirmDate = string.Empty;
                                    string confirmDueDate = string.Empty;
                                    // The probation period is looked up only for a real company
                                    // code, meaning not empty and not "NONE". When it is looked
                                    // up, it is written to PROBATION_PRD and later to the
                                    // employment row.
                                    if (!string.IsNullOrEmpty(sCompanyCode) && sCompanyCode != "NONE")
                                    {
                                        sProbationPeriod = adtEmp.GetSystemSettingByCmpanyCode(ref DbConn, true, sCompanyCode, country);
                                        i_dict.Add("PROBATION_PRD", sProbationPeriod);
                                    }

                                    // A probation of "0" or empty sets IC_CHECK_NO and both
                                    // confirmation dates to DBNull. If the lookup returns null,
                                    // neither branch runs, and the three keys are left out of the
                                    // profile.
                                    if (sProbationPeriod == "0" || sProbationPeriod == string.Empty)
                                    {
                                        i_dict.Add("IC_CHECK_NO", DBNull.Value);
                                        i_dict.Add("CONFIRM_ON_DATE", DBNull.Value);
                                        i_dict.Add("CONFIRM_DUE_DATE", DBNull.Value);
                                    }
                                    else if (!string.IsNullOrEmpty(sProbationPeriod))
                                    {
                                        i_dict.Add("IC_CHECK_NO", "M");
                                        // The confirmation date is the hire date plus the
                                        // probation months, and the due date is the day before it.
                                        // For example, probation "3" on a hire date D gives
                                        // CONFIRM_ON_DATE = D + 3 months and CONFIRM_DUE_DATE =
                                        // that date minus one day. Both dates are kept as
                                        // short-date strings so they can be reused for the
                                        // employment row.
                                        confirmDate = ConvertUtil.ConvertObjToDateTime(Convert.ToDateTime(dtpHiredDateDetail.Text).AddMonths(Extensions.ToInt(sProbationPeriod))).ToShortDateString();
                                        confirmDueDate = ConvertUtil.ConvertObjToDateTime(ConvertUtil.ConvertObjToDateTime(confirmDate).AddDays(-1)).ToShortDateString();

                                        if (confirmDate == string.Empty)
                                        {
                                            i_dict.Add("CONFIRM_ON_DATE", DBNull.Value);
                                        }
                                        else
                                        {
                                            i_dict.Add("CONFIRM_ON_DATE", ConvertUtil.ConvertObjToDateTime(confirmDate));
                                        }

                                        if (confirmDueDate == string.Empty)
                                        {
                                            i_dict.Add("CONFIRM_DUE_DATE", DBNull.Value);
                                        }
                                        else
                                        {
                                            i_dict.Add("CONFIRM_DUE_DATE", ConvertUtil.ConvertObjToDateTime(confirmDueDate));
                                        }
                                    }

                                    i_dict.Add("LASTUPDATEDATE", DateTime.Now);
                                    // The profile row is written first, before the rows that refer
                                    // to the same EMP_NO.
                                    if (!adtEmp.InsertEmpProfile(ref DbConn, true, i_dict))
                                    {
                                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                        DbConn.TransRollback();
                                        CloseDB();
                                        return;
                                    }


                                    // SetDefaultValue builds the career-progression row, which is
                                    // inserted in the same transaction.
                                    Dictionary<string, object> i_dictCareer = SetDefaultValue();
                                    if (!adtEmp.InsertCareerProgression(ref DbConn, true, i_dictCareer))
                                    {
                                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                        DbConn.TransRollback();
                                        CloseDB();
                                        return;

                                    }

                                    // insert employee misc
                                    Dictionary<string, object> i_dictMisc = new Dictionary<string, object>();
                                    // The misc row holds fixed starting values for the new
                                    // employee: IR21 "0", demerit "N" and NO_SDF "F".
                                    i_dictMisc.Add("EMP_NO", empID);
                                    i_dictMisc.Add("IR21", "0");
                                    i_dictMisc.Add("DEMERIT_INDICATOR", "N");
                                    i_dictMisc.Add("NO_SDF", "F");

                                    i_dictMisc.Add("LASTUPDATEDATE", DateTime.Now);
                                    if (!adtEmp.InsertEmpMisc(ref DbConn, true, i_dictMisc))
                                    {
                                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                        DbConn.TransRollback();
                                        CloseDB();
                                        return;
                                    }

                                    // default Bank
                                    string strcheque = "CHEQ";
                                    string strcash = "CASH";

                                    // This loop writes exactly two bank rows. Pass 0 inserts the
                                    // default "CHEQ" account with PERCENT_ 100 and IS_DEFAULT "T".
                                    // Pass 1 inserts a "CASH" account with PERCENT_ 0 and no
                                    // IS_DEFAULT key. Both rows use the page's currencycode and an
                                    // empty account number.
                                    for (int i = 0; i < 2; i++)
                                    {
                                        Dictionary<string, object> i_dictBank = new Dictionary<string, object>();
                                        i_dictBank.Add("MULTI_CURR_FLAG", "F");
                                        i_dictBank.Add("CURR_CODE", currencycode);
                                        if (i == 0)
                                        {
                                            i_dictBank.Add("BANK_AC_NO", String.Empty);
                                            i_dictBank.Add("EMP_NO", empID);
                                            i_dictBank.Add("AMOUNT", 0);
                                            i_dictBank.Add("PERCENT_", 100);
                                            i_dictBank.Add("IS_DELETE", "0");
                                            i_dictBank.Add("BANK_ID", strcheque);
                                            i_dictBank.Add("BANK_BRANCH", "000");
                                            i_dictBank.Add("IS_DEFAULT", "T");

                                            if (!adtEmp.InsertDefaultBank(ref DbConn, true, i_dictBank))
                                            {
                                                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                                DbConn.TransRollback();
                                                CloseDB();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            i_dictBank.Add("BANK_AC_NO", String.Empty);
                                            i_dictBank.Add("EMP_NO", empID);
                                            i_dictBank.Add("AMOUNT", 0);
                                            i_dictBank.Add("PERCENT_", 0);
                                            i_dictBank.Add("IS_DELETE", "0");
                                            i_dictBank.Add("BANK_ID", strcash);
                                            i_dictBank.Add("BANK_BRANCH", "000");

                                            if (!adtEmp.InsertDefaultBank(ref DbConn, true, i_dictBank))
                                            {
                                                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                                DbConn.TransRollback();
                                                CloseDB();
                                                return;
                                            }
                                        }


                                    }//#end for  

                                    //Insert Cost Centre Default for new employee


                                    if (!String.IsNullOrEmpty(dtpHiredDateDetail.Text))
                                    {
                                        // The first cost-centre year is chosen as follows. If
                                        // sProjectYear is set and not earlier than the hire year,
                                        // it is used. If sProjectYear is set but earlier, the hire
                                        // year is used. With no sProjectYear, a hire year before
                                        // 2010 is raised to 2010. The same rule is repeated below
                                        // for the calendars and the service rows.
                                        int iHiredYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
                                        int iCurrentYear = Convert.ToDateTime(DateTime.Now).Year;
                                        if (!String.IsNullOrEmpty(sProjectYear))
                                        {
                                            if (Convert.ToInt16(sProjectYear) >= Convert.ToDateTime(dtpHiredDateDetail.Text).Year)
                                            {
                                                iHiredYear = Convert.ToInt32(sProjectYear);
                                            }
                                            else
                                            {
                                                iHiredYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
                                            }
                                        }
                                        else
                                        {
                                            if (Convert.ToDateTime(dtpHiredDateDetail.Text).Year >= 2010)
                                                iHiredYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
                                            else
                                                iHiredYear = 2010;
                                        }

                                        // PeriodInYearRange lists the period strings from the
                                        // chosen start year to the current year. Each period gets
                                        // one cost-centre row with cost centre and department
                                        // "NONE" at 100 percent.
                                        List<string> a_strPeriod = lib.PeriodInYearRange(iHiredYear, iCurrentYear);

                                        for (int i = 0; i < a_strPeriod.Count; i++)
                                        {
                                            Dictionary<string, object> i_dictCoscentre = new Dictionary<string, object>();

                                            i_dictCoscentre.Add("EMPCODE", txtEmployeeID.Text);
                                            i_dictCoscentre.Add("PERIOD", a_strPeriod[i].ToString());
                                            i_dictCoscentre.Add("COST_CENTRE", "NONE");
                                            i_dictCoscentre.Add("D_PERCENT", "100");
                                            i_dictCoscentre.Add("DEPARTMENT", "NONE");

                                            if (!adtEmp.InsertCostCtr(ref DbConn, true, i_dictCoscentre))
                                            {
                                                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                                DbConn.TransRollback();
                                                CloseDB();
                                                return;
                                            }

                                        }


                                    }



                                    // employee employment
                                    Dictionary<string, object> i_dictEmployment = new Dictionary<string, object>();
                                    // The employment row takes tenure and shift-worker values from
                                    // GetDefaultSetting. It reuses the probation period and
                                    // confirmation dates computed for the profile. An empty
                                    // confirmation string becomes DBNull.
                                    i_dictEmployment.Add("EMP_NO", empID);
                                    i_dictEmployment.Add("FESTIVAL_ADVANCE", "N");
                                    i_dictEmployment.Add("IS_DELETE", 0);
                                    i_dictEmployment.Add("RESTRAINT", "N");
                                    i_dictEmployment.Add("EMPLOYMENT_STATUS", "AC");
                                    i_dictEmployment.Add("TENURE_SERV", sDefaultTenure);
                                    i_dictEmployment.Add("SHIFT_WORKER", sShiftWorker);
                                    if (dtpHiredDateDetail.Text == String.Empty)
                                    {
                                        i_dictEmployment.Add("EFFECTIVE_DATE ", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dictEmployment.Add("EFFECTIVE_DATE ", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                                    }
                                    i_dictEmployment.Add("PROBATION_PRD", sProbationPeriod);
                                    i_dictEmployment.Add("NS_SERVICE", "N");

                                    if (confirmDueDate == String.Empty)
                                    {
                                        i_dictEmployment.Add("CONFIRM_DUE_DATE", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dictEmployment.Add("CONFIRM_DUE_DATE", Convert.ToDateTime(confirmDueDate));
                                    }

                                    if (confirmDate == String.Empty)
                                    {
                                        i_dictEmployment.Add("CONFIRM_ON_DATE", DBNull.Value);
                                    }
                                    else
                                    {
                                        i_dictEmployment.Add("CONFIRM_ON_DATE", Convert.ToDateTime(confirmDate));
                                    }

                                    // Here IC_CHECK_NO is set to "M" unconditionally, while the
                                    // profile row sets it to DBNull when there is no probation.
                                    i_dictEmployment.Add("IC_CHECK_NO", "M");

                                    i_dictEmployment.Add("FCURR_CODE", currencycode);

                                    i_dictEmployment.Add("DEMERIT_INDICATOR", "N");
                                    i_dictEmployment.Add("LASTUPDATEDATE", DateTime.Now);
                                    // This is the last insert in the transaction. Its failure
                                    // rolls back the profile, career, misc, bank and cost-centre
                                    // rows written above.
                                    if (!adtEmp.InsertEmployment(ref DbConn, true, i_dictEmployment))
                                    {
                                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                        DbConn.TransRollback();
                                        CloseDB();
                                        return;
                                    }

                                    // isInsert is set just before the commit. If anything
                                    // afterwards throws, including the commit itself, the catch
                                    // block deletes the profile and service rows for empID.
                                    isInsert = true;

                                    // The steps after this line (pay-group check, calendars, setup
                                    // table, service rows, head count) run outside the
                                    // transaction.
                                    DbConn.TransCommit();

                                    // The new ID is stored in the session before AccessControl and
                                    // the data binding that follow.
                                    Session["empIDSelected"] = empID;

                                    AccessControl();

                                    if (isCodeSetupAdded.Value == "IsAdded")
                                    {
                                        empDetailDataBinding();
                                    }

                                    // If CheckEmployeePayGroupDetails returns false, the save
                                    // stops here with the connection's error message, before any
                                    // calendar or service row is created.
                                    if (!CheckEmployeePayGroupDetails())
                                    {
                                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                        DbConn.TransRollback();
                                        CloseDB();
                                        return;

                                    }

                                    int iYearToAdd;

                                    iYearToAdd = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
                                    // year is the page field taken from the login token. It is
                                    // compared with the start year chosen by the same rule as the
                                    // cost centres.
                                    year = ConvertUtil.ConvertObjToInt(loginToken.Year);
                                    if (!string.IsNullOrEmpty(sProjectYear))
                                    {
                                        if (Convert.ToInt16(sProjectYear) >= Convert.ToDateTime(dtpHiredDateDetail.Text).Year)
                                        {
                                            iYearToAdd = Convert.ToInt32(sProjectYear);
                                        }
                                        else
                                        {
                                            iYearToAdd = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
                                        }
                                    }
                                    else
                                    {
                                        if (Convert.ToDateTime(dtpHiredDateDetail.Text).Year >= 2010)
                                            iYearToAdd = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;
                                        else
                                            iYearToAdd = 2010;
                                    }

                                    // iToount is the absolute gap in years between the login year
                                    // and the start year.
                                    int iToount = 0;

                                    if (year > iYearToAdd)
                                    {
                                        iToount = year - iYearToAdd;
                                    }
                                    else
                                    {
                                        iToount = iYearToAdd - year;
                                    }
                                    
                                    // Whichever branch runs inside the loop, the generated years
                                    // go from the smaller of the two years to the larger,
                                    // inclusive. For example, start year Y and login year Y+2 give
                                    // iToount 2 and calendars for Y, Y+1 and Y+2. When the two
                                    // years are equal, one call is made with the page fields
                                    // FromDate and ToDate as they stand.
                                    if (iToount > 0 )
                                    {
                                        int iStartYear = Math.Min(year, iYearToAdd);
                                        for (int i = 0; i <= iToount; i++)
                                        {
                                            if (year > iYearToAdd)
                                            {
                                                year = iYearToAdd + i;
                                            }
                                            else
                                            {
                                                year = iStartYear + i;
                                            }
                                            // Parsing "31/12/" plus the year needs a day-first
                                            // date format in the current culture. Each pass also
                                            // overwrites the HiredDate and ToDate page fields.
                                            HiredDate = Convert.ToDateTime("01/01/" + year.ToString());
                                            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
                                            GenerateEmployeeCalendar(sPaygroup, empID, HiredDate, ToDate);
                                        }
                                    }
                                    else
                                    {
                                        GenerateEmployeeCalendar(sPaygroup, empID, FromDate, ToDate);
                                    }

                                   
                                    // The setup table gets the ID, name and supervisor flag. The
                                    // third argument is passed as an empty string.
                                    UpdateSetupTable(empID, empName, "", chkIsSupervisor.Checked);

                                    // Service rows start from the year chosen by the same rule as
                                    // the cost centres and calendars.
                                    if (!string.IsNullOrEmpty(dtpHiredDateDetail.Text))
                                    {
                                        string sHiredYear = string.Empty;
                                        string sHiredSinceYear = System.DateTime.Now.Year.ToString();

                                        if (!string.IsNullOrEmpty (sProjectYear ))
                                        {
                                            if (Convert.ToInt16(sProjectYear) >= Convert.ToDateTime(dtpHiredDateDetail.Text).Year)
                                            {
                                                sHiredYear = sProjectYear;
                                            }
                                            else
                                            {
                                                sHiredYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (Convert.ToDateTime(dtpHiredDateDetail.Text).Year >= 2010)
                                                sHiredYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year.ToString();
                                            else
                                                sHiredYear = "2010";
                                        }
                                       
                                        // This counts months from the start of the chosen year to
                                        // the end of the current year. For example, if the current
                                        // year is three years after sHiredYear, the result is (3 +
                                        // 1) × 12 = 48.
                                        int iYearts = (Int32.Parse(sHiredSinceYear) - Int32.Parse(sHiredYear) + 1) * 12;


                                        DateTime dtDate = System.DateTime.Now;
                                        if (!adtEmp.CreateEmpServ(ref DbConn, txtEmployeeID.Text, sHiredYear, sPaygroup, iYearts, dtDate))
                                        {
                                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                            DbConn.TransRollback();
                                            CloseDB();
                                            return;
                                        }
                                    }

                                    // The in-use head count is increased by one and written back
                                    // into the EpayrollToken held in the session.
                                    iTotalCountInUsed++;
                                    ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iTotalCountInUsed;

                                    // When the page is valid, a client script is registered that
                                    // sends the browser to EMSCareer.aspx with param=new for the
                                    // new employee. Otherwise the save message is shown on this
                                    // page and hfNewAdd is cleared.
                                    if (Page.IsValid)
                                    {

                                        Session["empIDSelected"] = txtEmployeeID.Text;
                                        string strScriptExp = string.Empty;
                                        strScriptExp += "window.location='EMSCareer.aspx?param=new';";
                                        ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "callEmsCareer", strScriptExp, true);

                                    }
                                    else
                                    {
                                        JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-DETAILS", false);
                                        lblDetailMessage.Text = "SAVE SUCCESSFUL";
                                        hfNewAdd.Value = String.Empty;
                                    }

                                }
                                catch (Exception err)
                                {
                                    // If the commit point was reached, this reopens the connection
                                    // and deletes the profile and service rows for empID in a new
                                    // transaction. The results of those deletes are not checked.
                                    // The page is then rebound: to empID when sShowDropdownList is
                                    // "F", otherwise to the first employee in the drop-down, if
                                    // there is one. The full exception text is shown afterwards.
                                    if (isInsert)
                                    {
                                        OpenDB();
                                        DbConn.TransBegin();
                                        Dictionary<string, object> i_dict = new Dictionary<string, object>();
                                        i_dict.Add("EMP_NO", empID);
                                        adtEmp.DeleteEmpProfile(ref DbConn, true, i_dict);
                                        //delete employee serv
                                        Dictionary<string, object> i_dictServ = new Dictionary<string, object>();
                                        i_dictServ.Add("EMP_NO", empID);
                                        adtEmp.DeleteEmpServe(ref DbConn, true, i_dictServ);
                                        DbConn.TransCommit();
                                        CloseDB();
                                        if (sShowDropdownList == "F")
                                        {
                                            empddlDatabinding();
                                            DetailDataBind(empID);
                                        }
                                        else
                                        {
                                            if (ddlEmployeeID.Items.Count > 0)
                                            {
                                                empID = ddlEmployeeID.Items[0].Value;
                                                DetailDataBind(empID);
                                            }
                                        }
                                    }
                                    MsgBox.ErrPrompt(this.Page, err.ToString());
                                    CloseDB();
                                    return;
                                }

                                finally
                                {
                                    // SetDirtyOff runs after every exit from the try block,
                                    // whether it succeeded, returned early or threw.
                                    SetDirtyOff();
                                }
                            }
                            else
                            {
                                // This branch runs when ChkPrim returned false. The connection is
                                // closed and "Duplicate Employee ID" is shown both as a message
                                // box and in lblErrorMsg.
                                DbConn.TransRollback();
                                CloseDB();

                                if (!bReturn)
                                {
                                    JqueryMsgBox(this.Page, false, "Duplicate Employee ID", "EMS-DETAILS", false);
                                    lblErrorMsg.Text = "Duplicate Employee ID";

                                    return;
                                }
                            }


                        } //end - if (btnDetailNew.CommandArgument == "AddNew")

                        else
                        {

                            // For an update, empName is taken from the search text box or from the
                            // selected name in the drop-down, not from txtFullName. That name is
                            // what UpdateSetupTable and the final drop-down code receive.
                            if (sShowDropdownList == "F")
                            {
                                empName = txtEmployeeSearchName.Text;
                            }
                            else
                            {
                                empName = ddlEmployeeName.SelectedItem.Text;
                            }


                            try
                            {
                                // i_dict holds only the key, EMP_NO, that selects the row.
                                // i_dictUpd holds the columns to overwrite, and UpdateEmpProfile
                                // receives both.
                                Dictionary<string, object> i_dict = new Dictionary<string, object>();
                                i_dict.Add("EMP_NO", empID);

                                Dictionary<string, object> i_dictUpd = new Dictionary<string, object>();
                                if (dtpHiredDateDetail.Text == String.Empty)
                                {
                                    i_dictUpd.Add("HIRED_DATE", DBNull.Value);
                                }
                                else
                                {
                                    i_dictUpd.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                                }

                                i_dictUpd.Add("EMP_NAME", txtFullName.Text.Trim());
                                i_dictUpd.Add("SURNAME", txtLastName.Text.Trim());
                                i_dictUpd.Add("MIDDLENAME", txtMiddleName.Text.Trim());
                                i_dictUpd.Add("FIRSTNAME", txtFirstName.Text.Trim());
                                i_dictUpd.Add("EMP_ALIAS", txtAlias.Text.Trim());
                                i_dictUpd.Add("EMP_NATIVE_NAME", txtNativeName.Text.Trim());
                                i_dictUpd.Add("SEX_TITLE", ddlTitle.SelectedValue);
                                i_dictUpd.Add("SEX", ddlGender.SelectedValue);
                                if (isCodeSetupAdded.Value == "IsAdded")
                                {

                                    i_dictUpd.Add("MARITAL_STATUS", Request.Form[ddlMartialStatus.ClientID.Replace('_', '$')]);
                                    i_dictUpd.Add("EDUCATION_CODE", Request.Form[ddlEducation.ClientID.Replace('_', '$')]);
                                    i_dictUpd.Add("RACE_CODE", Request.Form[ddlRace.ClientID.Replace('_', '$')]);
                                    i_dictUpd.Add("RELIGION_CODE", Request.Form[ddlReligion.ClientID.Replace('_', '$')]);
                                    i_dictUpd.Add("CITIZEN_CODE", Request.Form[ddlCitizenship.ClientID.Replace('_', '$')]);
                                    i_dictUpd.Add("NATIONAL_CODE", Request.Form[ddlNationality.ClientID.Replace('_', '$')]);
                                    i_dictUpd.Add("DOBCTRY", Request.Form[ddlCountryofBirth.ClientID.Replace('_', '$')]);
                                }
                                else
                                {
                                    i_dictUpd.Add("MARITAL_STATUS", ddlMartialStatus.SelectedValue);
                                    i_dictUpd.Add("EDUCATION_CODE", ddlEducation.SelectedValue);
                                    i_dictUpd.Add("RACE_CODE", ddlRace.SelectedValue);
                                    i_dictUpd.Add("RELIGION_CODE", ddlReligion.SelectedValue);
                                    i_dictUpd.Add("CITIZEN_CODE", ddlCitizenship.SelectedValue);
                                    i_dictUpd.Add("NATIONAL_CODE", ddlNationality.SelectedValue);
                                    i_dictUpd.Add("DOBCTRY", ddlCountryofBirth.SelectedValue);
                                }
                                // The remaining personal fields follow the same rules as the
                                // insert path: empty dates become DBNull, a validated photo is
                                // stored as bytes, and the supervisor box becomes IS_EPF_OLD.
                                i_dictUpd.Add("WIN_ID ", txtADID.Text);
                                if (dtpDateofBirth.Text == String.Empty)
                                {
                                    i_dictUpd.Add("DOB", DBNull.Value);
                                }
                                else
                                {
                                    i_dictUpd.Add("DOB", ConvertUtil.ConvertObjToDateTime(dtpDateofBirth.Text));
                                }

                                if (dRetirementDate == null)
                                {
                                    i_dictUpd.Add("RETIRE_AGE_DATE", DBNull.Value);
                                }
                                else
                                {
                                    i_dictUpd.Add("RETIRE_AGE_DATE", Convert.ToDateTime(dRetirementDate));
                                }
                                i_dictUpd.Add("RETIRE_AGE", sRetiredAge);

                                i_dictUpd.Add("BLOOD_TYPE", ddlBloodType.SelectedValue);


                                if (!String.IsNullOrEmpty(emsPhotoUpload.FileName))
                                {
                                    if (bValidateFileType() == true)
                                    {
                                        HttpPostedFile objFile = emsPhotoUpload.PostedFile;
                                        byte[] objBytes = new byte[objFile.ContentLength];
                                        objFile.InputStream.Read(objBytes, 0, objFile.ContentLength);
                                        i_dictUpd.Add("PHOTOGRAPH", objBytes);
                                    } //end - if (bValidateFileType() == true)
                                    else
                                    {
                                        CloseDB();
                                        return;
                                    } //end - if (bValidateFileType() == true)
                                }
                                i_dictUpd.Add("BATCH_NO", txtBatchNo.Text);

                                
                                if (chkIsSupervisor.Checked)
                                {

                                    i_dictUpd.Add("IS_EPF_OLD", "T");
                                }
                                else
                                {
                                    i_dictUpd.Add("IS_EPF_OLD", "F");
                                }

                              
                                // On update, NRIC-derived columns are written only for Singapore.
                                // NEW_IC, INCOME_TAX_AC_NO and FUND_AC_NO are set when an NRIC is
                                // entered. The fund account number is also copied into
                                // hfFundAccNum.
                                if (EPayrollSession.Country == "SINGAPORE")
                                {

                                    if (txtNRIC.Text.Trim() != String.Empty)
                                    {
                                        i_dictUpd.Add("NEW_IC", txtNRIC.Text.Trim());
                                        i_dictUpd.Add("INCOME_TAX_AC_NO", txtNRIC.Text);
                                        if (!string.IsNullOrEmpty(txtNRIC.Text.Trim()))
                                        {
                                            string sFundAccNum = GetFundAccNumber(txtNRIC.Text.Trim());
                                            hfFundAccNum.Value = sFundAccNum;
                                            i_dictUpd.Add("FUND_AC_NO", sFundAccNum);
                                        }
                                    }

                                    // ViewState["FundCode"] must hold a value here. Only the
                                    // string "1" causes the two RFUND codes to be recomputed from
                                    // nationality, race and religion.
                                    sFundCodeGen = ViewState["FundCode"].ToString();
                                    if (sFundCodeGen == "1")
                                    {
                                        string sRfundCode1 = string.Empty;
                                        string sRfundCode2 = string.Empty;
                                        adtEmsGlobal.GetFundCode(ddlNationality.SelectedValue, ddlRace.SelectedValue, ddlReligion.SelectedValue, ref sRfundCode1, ref sRfundCode2);
                                        i_dictUpd.Add("RFUND_CODE1", sRfundCode1);
                                        i_dictUpd.Add("RFUND_CODE2", sRfundCode2);
                                    }

                                }
                                i_dictUpd.Add("PASSPORT_NO", txtPassport.Text.Trim());
                                // As on insert, the place of issue is upper-cased, and empty
                                // passport dates become DBNull.
                                i_dictUpd.Add("PASSPORT_PLACE_ISSUE", txtPlaceOfIssue.Text.ToUpper().Trim());
                                if (dtpPassportIssueDate.Text == String.Empty)
                                {
                                    i_dictUpd.Add("PASSPORT_ISSUE_DATE", DBNull.Value);
                                }
                                else
                                {
                                    i_dictUpd.Add("PASSPORT_ISSUE_DATE", ConvertUtil.ConvertObjToDateTime(dtpPassportIssueDate.Text));
                                }

                                if (dtpPassportExpDate.Text == String.Empty)
                                {
                                    i_dictUpd.Add("PASSPORT_EXPIRE_DATE", DBNull.Value);
                                }
                                else
                                {
                                    i_dictUpd.Add("PASSPORT_EXPIRE_DATE", ConvertUtil.ConvertObjToDateTime(dtpPassportExpDate.Text));
                                }

                                i_dictUpd.Add("SPOKEN_1", ddlSpoken1.SelectedValue);
                                i_dictUpd.Add("SPOKEN_2", ddlSpoken2.SelectedValue);
                                i_dictUpd.Add("SPOKEN_3", ddlSpoken3.SelectedValue);
                                i_dictUpd.Add("WRITTEN_1", ddlWritten1.SelectedValue);
                                i_dictUpd.Add("WRITTEN_2", ddlWritten2.SelectedValue);
                                i_dictUpd.Add("WRITTEN_3", ddlWritten3.SelectedValue);

                                i_dictUpd.Add("HOBBY_1", ddlHobby1.SelectedValue);
                                i_dictUpd.Add("HOBBY_2", ddlHobby2.SelectedValue);
                                i_dictUpd.Add("HOBBY_3", ddlHobby3.SelectedValue);

                                i_dictUpd.Add("LASTUPDATEDATE", DateTime.Now);

                                if (chkLanHob.Checked)
                                {
                                    i_dictUpd.Add("ISLANG_SHOW", "T");
                                }
                                else
                                {
                                    i_dictUpd.Add("ISLANG_SHOW", "F");
                                }
                                // The update path has no transaction. The audit entry is written
                                // first, and then a single profile update is made.
                                AuditTrailUpdate();

                                if (!adtEmp.UpdateEmpProfile(ref DbConn, true, i_dictUpd, i_dict))
                                {
                                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                                // hidDob holds the date of birth as it was before editing.
                                // UpdateEmpAge runs only when the entered date differs from it.
                                if (hidDob.Value != dtpDateofBirth.Text)
                                {
                                    UpdateEmpAge(empID);
                                }
                                if (isCodeSetupAdded.Value == "IsAdded")
                                {
                                    empDetailDataBinding();
                                }

                                // After a successful update, the setup table, button states and
                                // detail panel are refreshed. The connection is closed before the
                                // success message is shown.
                                UpdateSetupTable(empID, empName, "", chkIsSupervisor.Checked);
                                ddlEnableDisable(true);
                                btnEnableDisable(true);

                                DetailDataBind(empID);

                                btnNoData(true);
                                CloseDB();

                                lblDetailMessage.Text = "UPDATE SUCCESSFUL";
                                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Update, "EMS-DETAILS", false);
                            }

                            catch (Exception err)
                            {
                                // Only the exception message is shown, and there is no return.
                                // Execution continues into the shared refresh code below, which
                                // ends with CloseDB.
                                MsgBox.ErrPrompt(this.Page, err.Message);
                            }
                        }//end - else btnDetailNew.CommandArgument == "AddNew"
                    }
                    // The shared tail runs after a successful insert, any update attempt, or an
                    // update exception. The copy path and failure returns skip it.
                    UserAccess();

                    // When sShowDropdownList is not "F", a new employee's ID and name are inserted
                    // at the top of the rebound lists and selected. An existing employee is
                    // selected by value. In "F" mode, empID is added only when the ID list is
                    // empty.
                    if (sShowDropdownList != "F")
                    {
                        if (btnDetailNew.CommandArgument == "AddNew")
                        {
                            empddlDatabinding();

                            ddlEmployeeID.Items.Insert(0, new ListItem(empID, empID));
                            ddlEmployeeID.SelectedValue = empID;
                            ddlEmployeeName.Items.Insert(0, new ListItem(empName, empID));
                            ddlEmployeeName.SelectedValue = empID;
                        }

                        else
                        {
                            ddlEmployeeID.SelectedValue = empID;
                            ddlEmployeeName.SelectedValue = empID;
                        }
                    }
                    else
                    {

                        if (ddlEmployeeID.Items.Count == 0)
                        {
                            ddlEmployeeID.Items.Add(empID);
                        }
                    }
                    Session["empID"] = empID;
                    // Clearing the argument makes the next save an update of the employee now
                    // shown.
                    btnDetailNew.CommandArgument = "";

                    ddlEnableDisable(true);
                    btnEnableDisable(true);
                    HasEmployee();

                    // SetDirtyOff is repeated here only when page validation passed.
                    if (Page.IsValid)
                    {
                        SetDirtyOff();
                    }


                    MoveButtonDisable();
                    // isCodeSetupAdded is cleared so the next postback reads the code lists
                    // through SelectedValue again, until the flag is set once more.
                    isCodeSetupAdded.Value = string.Empty;
                    CloseDB();
                }
           
        }
}

}
