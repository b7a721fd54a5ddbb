/*
 * Copies an existing employee into a new employee record and renames employee numbers. All of this
 * lives in a partial page class whose fields (empID, DbConn, adtEmp, sPaygroup and others) carry
 * state from one step to the next. btnYesCopyFunction_Click must run first: it stores the source
 * employee number in ViewState under "copyempid" and preselects the personal dropdowns from that
 * employee's row. CopyFunction then reads that key and merges the typed identity fields with codes
 * copied from the source row. It inserts profile, career progression, employment, misc and six
 * address rows in one transaction, then adds service, bank and calendar data. btnChangeOk_Click
 * checks and applies an employee number change, and the static GetEmpID method returns a
 * "$"-joined summary of one employee.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Data;
using System.IO;
using System.Data.OleDb;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.ePayroll.Constants;
using Lorrerex.eSolution.ePayroll.PayrollSetup;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Drawing;
using Lorrerex.eSolution.InterfaceReport;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.UI.WebControls.Expressions;


namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSDetails : EPayrollBasePage
    {

        /// <summary>
        /// Builds a new employee from the source employee held in ViewState "copyempid" and the
        /// identity fields typed on the page. It returns true only when the chained inserts,
        /// service creation and pay group check all succeed. A failure before the commit rolls the
        /// transaction back. An exception after the commit triggers deletion of the new profile and
        /// service rows. empID changes meaning here: it first holds the source number, then the new
        /// number.
        /// </summary>
        protected bool CopyFunction()
        {
            bool retval = false;
            // Without the key set by btnYesCopyFunction_Click there is no source employee, so the
            // method stops with false and a message.
            if (this.ViewState["copyempid"] != null)
            {
                empID = this.ViewState["copyempid"].ToString().Trim();
            }
            else
            {
                lblErrorMsg.Text = "Copy EmpId not found.";
                return retval;
            }

            // The four dictionaries below are filled column by column and handed to the adapter
            // inserts. A null source row skips all of it and leads to the final else branch, which
            // appends DbConn.ErrMsg.
            DataRow drt = GetCopyEmplopyee(empID);
            Dictionary<string, object> empprofile = new Dictionary<string, object>();
            Dictionary<string, object> employment = new Dictionary<string, object>();
            Dictionary<string, object> empmisc = new Dictionary<string, object>();
            Dictionary<string, object> empcarrprogr = new Dictionary<string, object>();

            if (drt != null)
            {
                // From here on empID holds the new number, and every row written below is keyed by
                // it.
                empID = txtEmployeeID.Text.Trim();
                empName = txtFullName.Text.Trim();
                // Both checks must return true to go on; otherwise the method reports DUPLICATE
                // EMPLOYEE. So true from ChkPrim means the number, or the full name, was not found
                // in EMPLOYEE.
                bool chkEmpCode = DbConn.ChkPrim(empID, string.Empty, true, "EMPLOYEE", "EMP_NO");

                bool chkEmpName = DbConn.ChkPrim(empName, string.Empty, true, "EMPLOYEE", "EMP_NAME");
                if (chkEmpCode && chkEmpName != false)
                {
                    // Name and identity fields come from the page, not from the source row. The
                    // copy shares only the personal, organisational and statutory codes taken from
                    // drt further down.
                    empprofile.Add("EMP_NO", txtEmployeeID.Text.Trim());
                    empprofile.Add("EMP_NAME", txtFullName.Text.Trim());
                    empprofile.Add("SURNAME", txtLastName.Text.Trim());
                    empprofile.Add("MIDDLENAME", txtMiddleName.Text.Trim());
                    empprofile.Add("FIRSTNAME", txtFirstName.Text.Trim());
                    empprofile.Add("EMP_ALIAS", txtAlias.Text.Trim());
                    empprofile.Add("EMP_NATIVE_NAME", txtNativeName.Text.Trim());
                    // When sPayType is empty it is set to "SN" and no PAY_TYPE entry is added to
                    // the profile. Only a non-empty value is written.
                    if (string.IsNullOrEmpty(sPayType))
                    {
                        sPayType = "SN";
                    }
                    else
                    {
                        empprofile.Add("PAY_TYPE", sPayType);
                    }

                    // An empty date box becomes DBNull, so the column is stored empty instead of
                    // failing conversion. The passport dates below follow the same pattern.
                    if (dtpDateofBirth.Text == string.Empty)
                    {
                        empprofile.Add("DOB", DBNull.Value);
                    }
                    else
                    {
                        empprofile.Add("DOB", ConvertUtil.ConvertObjToDateTime(dtpDateofBirth.Text));
                    }

                    // The PHOTOGRAPH key exists only when a file was posted. A file rejected by
                    // bValidateFileType adds the key with a null value, and no upload leaves the
                    // key out entirely.
                    if (emsPhotoUpload.PostedFile != null && emsPhotoUpload.FileName != string.Empty)
                    {
                        if (bValidateFileType())
                        {
                            HttpPostedFile PostedFile = emsPhotoUpload.PostedFile;
                            // Get size of uploaded file
                            int nFileLen = PostedFile.ContentLength;

                            // allocate a buffer for reading of the file
                            byte[] myData = new byte[nFileLen];

                            // read uploaded file from the Stream
                            PostedFile.InputStream.Read(myData, 0, nFileLen);

                            // The whole upload is stored as one byte array whose length is the
                            // posted ContentLength.
                            empprofile.Add("PHOTOGRAPH", myData);
                        }
                        else
                        {
                            empprofile.Add("PHOTOGRAPH", null);
                        }
                    }

                    empprofile.Add("BATCH_NO", txtBatchNo.Text);
                    if (chkIsSupervisor.Checked)
                    {
                        empprofile.Add("IS_EPF_OLD", "T");
                    }
                    else
                    {
                        empprofile.Add("IS_EPF_OLD", "F");
                    }

                    // NEW_IC and, when the NRIC box is not blank, INCOME_TAX_AC_NO both take the
                    // trimmed NRIC text. A blank NRIC gives an empty string, not DBNull, for the
                    // tax account.
                    empprofile.Add("NEW_IC", txtNRIC.Text.Trim());
                    // Whatever the source row holds, the copy always starts in batch group
                    // DEFAULT, and TERMINATION_STATUS is set to "AC" a few lines below.
                    empprofile.Add("BATCH_GROUP", "DEFAULT");
                    if (txtNRIC.Text != string.Empty)
                    {
                        empprofile.Add("INCOME_TAX_AC_NO", txtNRIC.Text.Trim());
                    }
                    else
                    {
                        empprofile.Add("INCOME_TAX_AC_NO", string.Empty);
                    }
                    empprofile.Add("PASSPORT_NO", txtPassport.Text.Trim());
                    empprofile.Add("PASSPORT_PLACE_ISSUE", txtPlaceOfIssue.Text.ToUpper().Trim());
                    empprofile.Add("TERMINATION_STATUS", "AC");
                    if (dtpPassportIssueDate.Text == string.Empty)
                    {
                        empprofile.Add("PASSPORT_ISSUE_DATE", DBNull.Value);
                    }
                    else
                    {
                        empprofile.Add("PASSPORT_ISSUE_DATE", ConvertUtil.ConvertObjToDateTime(dtpPassportIssueDate.Text));
                    }
                    if (dtpPassportExpDate.Text == string.Empty)
                    {
                        empprofile.Add("PASSPORT_EXPIRE_DATE", DBNull.Value);
                    }
                    else
                    {
                        empprofile.Add("PASSPORT_EXPIRE_DATE", ConvertUtil.ConvertObjToDateTime(dtpPassportExpDate.Text));
                    }
                    // Personal codes such as sex, race, religion and citizenship come from the
                    // source row. Each value passes through ToString, so a DBNull column becomes
                    // an empty string.
                    empprofile.Add("SEX", drt["SEX"].ToString().Trim());
                    empprofile.Add("SEX_TITLE", drt["SEX_TITLE"].ToString().Trim());
                    empprofile.Add("MARITAL_STATUS", drt["MARITAL_STATUS"].ToString().Trim());
                    empprofile.Add("DOBCTRY", drt["DOBCTRY"].ToString().Trim());
                    empprofile.Add("EDUCATION_CODE", drt["EDUCATION_CODE"].ToString().Trim());
                    empprofile.Add("BLOOD_TYPE", drt["BLOOD_TYPE"].ToString().Trim());
                    empprofile.Add("RACE_CODE", drt["RACE_CODE"].ToString().Trim());
                    empprofile.Add("RELIGION_CODE", drt["RELIGION_CODE"].ToString().Trim());
                    empprofile.Add("CITIZEN_CODE", drt["CITIZEN_CODE"].ToString().Trim());
                    empprofile.Add("NATIONAL_CODE", drt["NATIONAL_CODE"].ToString().Trim());
                    empprofile.Add("ISLANG_SHOW", drt["ISLANG_SHOW"].ToString().Trim());

                    // Organisation, grade and pay group are copied exactly from the source, so the
                    // new employee starts in the same department, grade and pay group.
                    empprofile.Add("DEPARTMENT_CODE", drt["DEPARTMENT_CODE"].ToString().Trim());
                    empprofile.Add("COST_CENTRE_CODE", drt["COST_CENTRE_CODE"].ToString().Trim());
                    empprofile.Add("SECTION_CODE", drt["SECTION_CODE"].ToString().Trim());
                    empprofile.Add("JOB_GRADE_CODE", drt["JOB_GRADE_CODE"].ToString().Trim());
                    empprofile.Add("CATEGORY_CODE", drt["CATEGORY_CODE"].ToString().Trim());
                    empprofile.Add("OCCUPATION_CODE", drt["OCCUPATION_CODE"].ToString().Trim());
                    empprofile.Add("COMPANYCODE", drt["COMPANYCODE"].ToString().Trim());
                    empprofile.Add("DIVISION_CODE", drt["DIVISION_CODE"].ToString().Trim());
                    empprofile.Add("GRADE", drt["GRADE"].ToString().Trim());
                    empprofile.Add("PAY_GROUP", drt["PAY_GROUP"].ToString().Trim());
                    // sPaygroup is kept for use after the commit, where CreateEmpServ and
                    // GenerateEmployeeCalendar both receive it.
                    sPaygroup = drt["PAY_GROUP"].ToString().Trim();
                    empprofile.Add("DAY_WORK_PERWEEK", drt["DAY_WORK_PERWEEK"].ToString().Trim());
                    empprofile.Add("HRS_WORK_PERYEAR", drt["HRS_WORK_PERYEAR"].ToString().Trim());


                    empprofile.Add("DAYRATE_FMLR_CODE", drt["DAYRATE_FMLR_CODE"].ToString().Trim());
                    empprofile.Add("NPLRATE_FMLR_CODE", drt["NPLRATE_FMLR_CODE"].ToString().Trim());
                    empprofile.Add("FUND_LEVY", drt["FUND_LEVY"].ToString().Trim());
                    empprofile.Add("MID_MTH_PERCENT", drt["MID_MTH_PERCENT"].ToString().Trim());
                    empprofile.Add("MID_MTH_AMT", drt["MID_MTH_AMT"].ToString().Trim());
                    empprofile.Add("BONUS_FACTOR", drt["BONUS_FACTOR"].ToString().Trim());
                    empprofile.Add("RETIRE_AGE", drt["RETIRE_AGE"].ToString().Trim());
                    empprofile.Add("IS_SEMI_MTH", drt["IS_SEMI_MTH"].ToString().Trim());
                    empprofile.Add("WP_TYPE", drt["WP_TYPE"].ToString().Trim());
                    empprofile.Add("EP_TYPE", drt["EP_TYPE"].ToString().Trim());
                    empprofile.Add("RFUND_CODE2", drt["RFUND_CODE2"].ToString().Trim());
                    empprofile.Add("RFUND_CODE1", drt["RFUND_CODE1"].ToString().Trim());
                    // These two columns are blanked instead of copied from the source.
                    empprofile.Add("FUND_INITIAL", string.Empty);
                    empprofile.Add("IS_CP22A_OLD", string.Empty);
                    empprofile.Add("MESSAGE1", drt["MESSAGE1"].ToString().Trim());
                    empprofile.Add("MESSAGE2", drt["MESSAGE2"].ToString().Trim());


                    // Confirmation dates are copied as dates from the source row. When the source
                    // column is DBNull the key is not added at all, unlike the page dates, which
                    // get an explicit DBNull.
                    if (drt["CONFIRM_ON_DATE"] != DBNull.Value)
                    {
                        string _ConfirmedOnDate = Convert.ToDateTime(drt["CONFIRM_ON_DATE"]).ToShortDateString();

                        if (_ConfirmedOnDate == string.Empty)
                        {
                            empprofile.Add("CONFIRM_ON_DATE", DBNull.Value);
                        }
                        else
                        {
                            empprofile.Add("CONFIRM_ON_DATE", ConvertUtil.ConvertObjToDateTime(_ConfirmedOnDate));
                        }
                    }

                    if (drt["CONFIRM_DUE_DATE"] != DBNull.Value)
                    {
                        string _ConfirmedDueDate = Convert.ToDateTime(drt["CONFIRM_DUE_DATE"]).ToShortDateString();

                        if (_ConfirmedDueDate == string.Empty)
                        {
                            empprofile.Add("CONFIRM_DUE_DATE", DBNull.Value);
                        }
                        else
                        {
                            empprofile.Add("CONFIRM_DUE_DATE", ConvertUtil.ConvertObjToDateTime(_ConfirmedDueDate));
                        }
                    }
                    // Both hire date columns are written only when the source employee has them,
                    // but their values come from the page's hire date box. ORI_HIRED_DATE
                    // therefore gets the same date as HIRED_DATE.
                    if (drt["HIRED_DATE"] != DBNull.Value)
                    {
                        if (dtpHiredDateDetail.Text == string.Empty)
                        {
                            empprofile.Add("HIRED_DATE", DBNull.Value);
                        }
                        else
                        {
                            empprofile.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                        }
                    }
                    if (drt["ORI_HIRED_DATE"] != DBNull.Value)
                    {
                        if (dtpHiredDateDetail.Text == string.Empty)
                        {
                            empprofile.Add("ORI_HIRED_DATE", DBNull.Value);
                        }
                        else
                        {
                            empprofile.Add("ORI_HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                        }
                    }

                    // Language and hobby values come from the page dropdowns, which
                    // btnYesCopyFunction_Click does not preselect.
                    empprofile.Add("NOTICE_PRD", drt["NOTICE_PRD"].ToString().Trim());
                    empprofile.Add("NOTICE_BY", drt["NOTICE_BY"].ToString().Trim());
                    empprofile.Add("SPOKEN_1", ddlSpoken1.SelectedValue);
                    empprofile.Add("SPOKEN_2", ddlSpoken2.SelectedValue);
                    empprofile.Add("SPOKEN_3", ddlSpoken3.SelectedValue);
                    empprofile.Add("WRITTEN_1", ddlWritten1.SelectedValue);
                    empprofile.Add("WRITTEN_2", ddlWritten2.SelectedValue);
                    empprofile.Add("WRITTEN_3", ddlWritten3.SelectedValue);
                    empprofile.Add("HOBBY_1", ddlHobby1.SelectedValue);
                    empprofile.Add("HOBBY_2", ddlHobby2.SelectedValue);
                    empprofile.Add("HOBBY_3", ddlHobby3.SelectedValue);
                    // LASTUPDATEDATE uses the web server's local clock.
                    empprofile.Add("LASTUPDATEDATE", DateTime.Now);

                    string _ChangeCode = "";
                    string _currentOpenPeriod = string.Empty;
                    // sPeriod is the open period of the login and is parsed with Int32.Parse
                    // below, so it must hold a numeric string.
                    sPeriod = loginToken.Period;
                    if (!string.IsNullOrEmpty(dtpHiredDateDetail.Text))
                    {
                        int _currentMonth = Convert.ToDateTime(dtpHiredDateDetail.Text).Month;
                        // The hire date becomes the four-digit year followed by the zero-padded
                        // month; month 3 gives "03", for a value like 202403. Compared as
                        // integers, 202403 against an sPeriod of 202405 is smaller, giving FSTART.
                        // A hire month equal to or later than the open period gives FJOIN. A blank
                        // hire date gives FSTART.
                        _currentOpenPeriod = Convert.ToDateTime(dtpHiredDateDetail.Text).Year.ToString() + _currentMonth.ToString().PadLeft(2, '0');
                        if (Int32.Parse(_currentOpenPeriod) < Int32.Parse(sPeriod))
                        {
                            _ChangeCode = "FSTART";
                        }
                        else
                        {
                            _ChangeCode = "FJOIN";
                        }
                    }
                    else
                    {
                        _ChangeCode = "FSTART";
                    }
                    if (string.IsNullOrEmpty(_ChangeCode))
                    {
                        _ChangeCode = "FJOIN";
                    }
                    // The career progression row records the starting event. Its progression date
                    // and pay effective date both follow the page hire date.
                    empcarrprogr.Add("CODE", _ChangeCode);

                    if (dtpHiredDateDetail.Text == string.Empty)
                    {
                        empcarrprogr.Add("PROGRESSION_DATE", DBNull.Value);
                    }
                    else
                    {
                        empcarrprogr.Add("PROGRESSION_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                    }

                    empcarrprogr.Add("INCRE_REVIEW_DATE", DBNull.Value);
                    empcarrprogr.Add("NEXT_INCR_DATE", DBNull.Value);


                    // These organisation codes repeat the ones written to the profile, so the
                    // first progression row matches the employee's starting placement.
                    empcarrprogr.Add("EMP_NO", empID);
                    empcarrprogr.Add("DEPARTMENT", drt["DEPARTMENT_CODE"].ToString().Trim());
                    empcarrprogr.Add("COST_CENTRE", drt["COST_CENTRE_CODE"].ToString().Trim());
                    empcarrprogr.Add("SECTION", drt["SECTION_CODE"].ToString().Trim());
                    empcarrprogr.Add("JOBGRADE", drt["JOB_GRADE_CODE"].ToString().Trim());
                    empcarrprogr.Add("CATEGORY", drt["CATEGORY_CODE"].ToString().Trim());
                    empcarrprogr.Add("OCCUPATION", drt["OCCUPATION_CODE"].ToString().Trim());
                    empcarrprogr.Add("COMPANYCODE", drt["COMPANYCODE"].ToString().Trim());
                    empcarrprogr.Add("DIVISION", drt["DIVISION_CODE"].ToString().Trim());
                    // The first progression row carries no salary: old, increment and new amounts
                    // are zero, SALTYPE is "M" and PERCENTAMT is 100.
                    empcarrprogr.Add("OLD_SALARY", 0d);
                    empcarrprogr.Add("INCREMENT_AMT", 0d);
                    empcarrprogr.Add("NEW_SALARY", 0d);
                    empcarrprogr.Add("GRADE", drt["GRADE"].ToString().Trim());
                    empcarrprogr.Add("SALTYPE", "M");
                    empcarrprogr.Add("SALARY_SCALE", "NONE");
                    empcarrprogr.Add("PERCENTAMT", 100);
                    if (dtpHiredDateDetail.Text == string.Empty)
                    {
                        empcarrprogr.Add("PAY_EFFECTIVE_DATE", null);
                    }
                    else
                    {
                        empcarrprogr.Add("PAY_EFFECTIVE_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                    }
                    empcarrprogr.Add("IS_DELETE", "0");
                    empcarrprogr.Add("AIPERCENT", Convert.ToDouble(0));
                    empcarrprogr.Add("NVCPERCENT", Convert.ToDouble(0));
                    empcarrprogr.Add("ANNUALINC", Convert.ToDouble(0));
                    empcarrprogr.Add("NVC", Convert.ToDouble(0));
                    empcarrprogr.Add("NVCMAX", Convert.ToDouble(0));
                    empcarrprogr.Add("NVCACCUM", Convert.ToDouble(0));


                    // Currency and tenure come from the page fields currencycode and
                    // sDefaultTenure. The level codes are "NONE" and the employment status is
                    // "AC".
                    employment.Add("EMP_NO", empID);
                    employment.Add("SUBTOCCP", "NONE");
                    employment.Add("JOBLEVEL", "NONE");
                    employment.Add("SERVICE_GRADE", "NONE");
                    employment.Add("UNIT", "NONE");
                    employment.Add("CURR_CODE", currencycode);
                    employment.Add("TENURE_SERV", sDefaultTenure);


                    employment.Add("EXPIRY_DATE", string.Empty);
                    employment.Add("REEMPLOY_DATE", string.Empty);
                    employment.Add("REAPPOINT_DATE", string.Empty);
                    employment.Add("RESTRAINT", "T");
                    employment.Add("FESTIVAL_ADVANCE", string.Empty);
                    employment.Add("NSS_STATUS", string.Empty);
                    employment.Add("EMPLOYMENT_STATUS", "AC");

                    // The misc row holds only fixed defaults for the new employee.
                    empmisc.Add("EMP_NO", empID);
                    empmisc.Add("IR21", "0");
                    empmisc.Add("DEMERIT_INDICATOR", "N");
                    empmisc.Add("NO_SDF", "F");

                    base.OpenDB();
                    AuditTrailInsert();
                    // Every insert from here to TransCommit shares one transaction on DbConn.
                    // retval is chained with &&, so once one insert fails the later ones in the
                    // chain are not called.
                    DbConn.TransBegin();
                    retval = adtEmp.InsertEmpProfile(ref DbConn, true, empprofile);
                    retval = retval && adtEmp.InsertCareerProgression(ref DbConn, true, empcarrprogr);
                    retval = retval && adtEmp.InsertEmployment(ref DbConn, true, employment);
                    retval = retval && adtEmp.InsertEmpMisc(ref DbConn, true, empmisc);
                    // Writes one address row for each ADDRESSTYPE from 1 to 6, carrying only the
                    // number and the page-level country. Any failure rolls back and returns at
                    // once. The loop runs whether or not the four chained inserts succeeded,
                    // because retval is only tested after it.
                    for (int i = 1; i <= 6; i++)
                    {
                        Dictionary<string, object> EmpRsidentAdd = new Dictionary<string, object>();
                        EmpRsidentAdd.Add("EMP_NO", empID);
                        EmpRsidentAdd.Add("COUNTRY", country);
                        EmpRsidentAdd.Add("ADDRESSTYPE", i);
                        if (!adtEmp.InsertAddress(ref DbConn, true, EmpRsidentAdd, IsEaddress))
                        {
                            DbConn.TransRollback();
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            base.CloseDB();
                            return retval = false;
                        }
                    }


                    // A failure in any of the four chained inserts is handled here, and the
                    // rollback also discards the address rows.
                    if (!retval)
                    {
                        DbConn.TransRollback();
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        base.CloseDB();
                        return retval;
                    }
                    // Once TransCommit succeeds the core rows are permanent. isInsert records this
                    // so the catch block knows it must delete rows rather than roll back.
                    try
                    {
                        DbConn.TransCommit();
                        isInsert = true;
                        AccessControl();
                        empID = txtEmployeeID.Text;
                        Session["empIDSelected"] = empID;
                        DateTime CurrentDate = DateTime.Now;
                        // Creates service data from the current year, the copied pay group and the
                        // current time. A false result returns false straight away.
                        if (!adtEmp.CreateEmpServ(ref DbConn, txtEmployeeID.Text, syear, sPaygroup, 36, CurrentDate))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            return retval = false;
                        }

                        // The copied pay group must pass CheckEmployeePayGroupDetails. If it does
                        // not, the error is shown and the method returns false.
                        retval = CheckEmployeePayGroupDetails();
                        if (!retval)
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return retval = false;
                        }

                        // DefaultBank, GenerateEmployeeCalendar and UserAccess run after the
                        // commit. DefaultBank is void and reports its own errors, so retval is not
                        // changed by it.
                        DefaultBank();
                        GenerateEmployeeCalendar(sPaygroup, empID, FromDate, ToDate);
                        UserAccess();
                        
                        // In add-new mode the new employee is inserted at the top of both
                        // selectors and selected, so the page shows the record just created.
                        if (btnDetailNew.CommandArgument == "AddNew")
                        {
                            empddlDatabinding();
                            ddlEmployeeID.Items.Insert(0, new ListItem(empID, empID));
                            ddlEmployeeID.SelectedValue = empID;
                            ddlEmployeeName.Items.Insert(0, new ListItem(empName, empID));
                            ddlEmployeeName.SelectedValue = empID;
                        }
                        if (Page.IsValid)
                        {
                            SetDirtyOff();
                        }
                        MoveButtonDisable();
                        lblDetailMessage.Text = "SAVE SCUCCESSFUL";

                        DetailDataBind(empID);
                        Session["empID"] = empID;

                        // Clearing CommandArgument means a later save will not take the AddNew
                        // branch above.
                        btnDetailNew.CommandArgument = "";

                        ddlEnableDisable(true);
                        btnEnableDisable(true);

                        HasEmployee();
                        base.CloseDB();
                        return retval;
                    }
                    catch (System.Exception errmsg)
                    {

                        // Exceptions thrown by the commit or any step after it end here. If the
                        // commit went through, the profile and service rows for the new number are
                        // deleted in a fresh transaction. This block does not delete the other
                        // rows inserted above.
                        MsgBox.ErrCatch(this.Page, errmsg);
                        if (isInsert)
                        {
                            base.OpenDB();
                            DbConn.TransBegin();
                            Dictionary<string, object> profile = new Dictionary<string, object>();
                            profile.Add("EMP_NO", empID);
                            if (!adtEmp.DeleteEmpProfile(ref DbConn, true, profile))
                            {
                                DbConn.TransRollback();
                                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                base.CloseDB();
                                return retval = false;
                            }
                            Dictionary<string, object> serv = new Dictionary<string, object>();
                            serv.Add("EMP_NO", empID);
                            if (!adtEmp.DeleteEmpServe(ref DbConn, true, serv))
                            {
                                DbConn.TransRollback();
                                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                base.CloseDB();
                                return retval = false;
                            }

                            DbConn.TransCommit();
                            base.CloseDB();
                        }
                        // Returns false whether or not the cleanup ran.
                        return retval = false;
                    }
                }
                else
                {
                    lblErrorMsg.Text = "DUPLICATE EMPLOYEE";
                    return retval = false;
                }
            }
            else
            {
                // Reached when the source employee row could not be read; DbConn.ErrMsg is
                // appended to the message.
                lblErrorMsg.Text = "Cannot copy the existing employee record." + DbConn.ErrMsg;
                return retval = false;
            }
        }

        /// <summary>
        /// Gives the employee in empID two payment rows: a CHEQ row at 100 percent and a CASH row
        /// at 0 percent, both with an empty account number and branch "000". It expects an open
        /// connection and runs inside CopyFunction after the commit. An insert failure shows the
        /// error, rolls back, closes the connection and skips the remaining row, but the caller is
        /// not told.
        /// </summary>
        protected void DefaultBank()
        {
            string _strCheque = "CHEQ",
                strCash = "CASH";

            // Iteration 0 writes the cheque row and iteration 1 the cash row. The two bodies
            // differ only in BANK_ID and PERCENT_.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    Dictionary<string, object> defbank = new Dictionary<string, object>();
                    defbank.Add("BANK_AC_NO", string.Empty);
                    defbank.Add("EMP_NO", empID);
                    defbank.Add("AMOUNT", 0);
                    defbank.Add("PERCENT_", 100);
                    defbank.Add("IS_DELETE", "0");
                    defbank.Add("BANK_ID", _strCheque);
                    defbank.Add("BANK_BRANCH", "000");
                    defbank.Add("MULTI_CURR_FLAG", "F");
                    if (!adtEmp.InsertDefaultBank(ref DbConn, true, defbank))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                }
                else
                {
                    Dictionary<string, object> defbank = new Dictionary<string, object>();
                    defbank.Add("BANK_AC_NO", string.Empty);
                    defbank.Add("EMP_NO", empID);
                    defbank.Add("AMOUNT", 0);
                    defbank.Add("PERCENT_", 0);
                    defbank.Add("IS_DELETE", "0");
                    defbank.Add("BANK_ID", strCash);
                    defbank.Add("BANK_BRANCH", "000");
                    defbank.Add("MULTI_CURR_FLAG", "F");
                    if (!adtEmp.InsertDefaultBank(ref DbConn, true, defbank))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Starts a copy. It stores the source number from hfCopyParam in ViewState "copyempid" for
        /// CopyFunction and sets add-new and copy flags. It then preselects the personal dropdowns
        /// with the source employee's values.
        /// </summary>
        protected void btnYesCopyFunction_Click(object sender, EventArgs e)
        {
            btnCopyFunction.Disabled = false;
            btnCopyFunction.Attributes.CssStyle.Add("class", "copyFunction");
            this.hfNewAdd.Value = "AddNew";
            // The missing id and name prompts only warn and highlight the box; the handler goes on
            // to load the source employee anyway.
            if (txtEmployeeID.Text == string.Empty)
            {
                JqueryMsgBox(this.Page, false, "Required employee id.", "EMS-DETAILS", false);
                txtEmployeeID.BackColor = Color.AliceBlue;
            }

            if (txtFullName.Text == string.Empty)
            {
                JqueryMsgBox(this.Page, false, "Required employee full name.", "EMS-DETAILS", false);                
                txtFullName.BackColor = Color.AliceBlue;
            }
            // empID is set to the source number here. CopyFunction later reads the number back
            // from ViewState, not from this field.
            empID = hfCopyParam.Value;
            this.ViewState["copyempid"] = empID;
            base.OpenDB();
            //Prepopulate value
            DataRow copy = GetCopyEmplopyee(empID);
            // The connection is open only for the read and is closed before the dropdowns are set.
            base.CloseDB();
            //Gender
            string _Gender = copy["SEX"].ToString().Trim();
            // Each source code is selected only if the dropdown contains it. An unknown code
            // leaves the current selection, because assigning a missing value to SelectedValue
            // throws.
            if (ddlGender.Items.FindByValue(_Gender) != null)
            {
                ddlGender.SelectedValue = _Gender;
            }
            //Title
            string _Title = copy["SEX_TITLE"].ToString().Trim();
            if (ddlTitle.Items.FindByValue(_Title) != null)
            {
                ddlTitle.SelectedValue = _Title;
            }
            //Marital Status
            string _MartialStatus = copy["MARITAL_STATUS"].ToString().Trim();
            if (ddlMartialStatus.Items.FindByValue(_MartialStatus) != null)
            {
                ddlMartialStatus.SelectedValue = _MartialStatus;
            }
            //Country Of Birth 
            string _CountryOfBirth = copy["DOBCTRY"].ToString().Trim();
            if (ddlCountryofBirth.Items.FindByValue(_CountryOfBirth) != null)
            {
                ddlCountryofBirth.SelectedValue = _CountryOfBirth;
            }
            //Education
            string _Education = copy["EDUCATION_CODE"].ToString().Trim();
            if (ddlEducation.Items.FindByValue(_Education) != null)
            {
                ddlEducation.SelectedValue = _Education;
            }
            //Blood Type
            string _BloodType = copy["BLOOD_TYPE"].ToString().Trim();
            if (ddlBloodType.Items.FindByValue(_BloodType) != null)
            {
                ddlBloodType.SelectedValue = _BloodType;
            }
            //Race
            string _Race = copy["RACE_CODE"].ToString().Trim();
            if (ddlRace.Items.FindByValue(_Race) != null)
            {
                ddlRace.SelectedValue = _Race;
            }
            //Religion
            string _Religion = copy["RELIGION_CODE"].ToString().Trim();
            if (ddlReligion.Items.FindByValue(_Religion) != null)
            {
                ddlReligion.SelectedValue = _Religion;
            }
            //Citizenship
            string _Citizenship = copy["CITIZEN_CODE"].ToString().Trim();
            if (ddlCitizenship.Items.FindByValue(_Citizenship) != null)
            {
                ddlCitizenship.SelectedValue = _Citizenship;
            }
            //Nationality
            string _Nationality = copy["NATIONAL_CODE"].ToString().Trim();
            if (ddlNationality.Items.FindByValue(_Nationality) != null)
            {
                ddlNationality.SelectedValue = _Nationality;
            }
            // Copy mode is flagged twice: in ViewState on the server and in the hidden field that
            // travels with the form.
            this.ViewState["iscopy"] = true;
            hfIsCopy.Value = "1";
            UserAccess();
            // SetDirtyOff runs only when page validation passed.
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            btnCopyFunction.Disabled = false;
            btnCopyFunction.Attributes.CssStyle.Add("class", "copyFunction");
        }

        /// <summary>
        /// Renames an employee from txtOldEmployeeNo to txtNewEmployeeNo. It first checks user
        /// permission, a non-empty new number, and that the new number is taken neither by an
        /// employee nor by a user login. adtEmp.ChangeEmployeeID performs the rename. The page is
        /// then rebound to the new number, the selectors are refreshed and an audit CHANGE entry is
        /// generated.
        /// </summary>
        protected void btnChangeOk_Click(object sender, EventArgs e)
        {
            // A false result from RestrictedUser ends the handler with no message from this
            // method.
            if (!RestrictedUser())
            {
                return;
            }
            // The change dialog is shown again so the user can correct the input without reopening
            // it.
            if (txtNewEmployeeNo.Text == string.Empty)
            {
                MsgBox.MsgPrompt(Page, "Required New Employee No!");
                mpeChangeId.Show();
                return;
            }
            try
            {
                // Both checks below use ChkPrim as CopyFunction does: false means the new number
                // already exists, in EMPLOYEE or in USER_PROFILE.USERID.
                base.OpenDB();
                //Check Duplicate EmpNo
                if (!DbConn.ChkPrim(txtNewEmployeeNo.Text.Trim(), string.Empty, true, "EMPLOYEE", "EMP_NO"))
                {
                    lblChangeErr.Text = "Duplicate Employee ID.";
                    mpeChangeId.Show();
                    base.CloseDB();
                    return;
                }

                //check if value is in user table
                if (!DbConn.ChkPrim(txtNewEmployeeNo.Text.Trim(), string.Empty, true, "USER_PROFILE", "USERID"))
                {
                    lblChangeErr.Text = "Already used by UserID";
                    JqueryMsgBox(this.Page, false, lblChangeErr.Text, "EMS-DETAILS", false);
                    mpeChangeId.Show();
                    base.CloseDB();
                    return;
                }
                
                // The old number is saved before the rename so the audit entry below can record
                // it.
                this.ViewState["oldempno"] = txtOldEmployeeNo.Text;
                //Change EmployeeID
                if (!adtEmp.ChangeEmployeeID(ref DbConn, txtOldEmployeeNo.Text.Trim(), txtNewEmployeeNo.Text.Trim()))
                {
                    // A failed rename shows DbConn.ErrMsg, rolls back and closes the connection.
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
                else
                {
                    //Update page bind to new empno
                    DetailDataBind(txtNewEmployeeNo.Text.Trim());
                    // The new number is bound into the detail fields, then access rights and the
                    // employee dropdown lists are rebuilt.
                    UserAccess();
                    #region drop down datbind

                    empddlDatabinding();

                    // When sShowDropdownList is "F" the new number goes into the search text
                    // boxes; otherwise both dropdowns are pointed at it.
                    if (sShowDropdownList == "F")
                    {
                        txtEmployeeIDSearch.Text = txtNewEmployeeNo.Text.Trim();
                        txtEmployeeSearchName.Text = txtFullName.Text;
                    }
                    else
                    {
                        ddlEmployeeID.SelectedValue = txtNewEmployeeNo.Text.Trim();
                        ddlEmployeeName.SelectedValue = txtNewEmployeeNo.Text.Trim();
                    }

                    lblChangeErr.Text = string.Empty;
                    lblDetailMessage.Text = "Employee ID Successfully Changed.";
                    JqueryMsgBox(this.Page, true, lblDetailMessage.Text, "EMS-DETAILS", false);
                    txtNewEmployeeNo.Text = "";

                    string _oldempno = string.Empty;
                    if (this.ViewState["oldempno"] != null)
                    {
                        _oldempno = this.ViewState["oldempno"].ToString();
                    }

                    // The audit object uses DbConn's current connection and transaction. It
                    // records the old number, the number now in txtEmployeeID, the user, the
                    // period and the cycle, and is released right after Generate.
                    auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    auditmain.Generate("EMPLOYEE", "EMS-DETAILS", _oldempno, txtEmployeeID.Text, epayrollUserID, DateTime.Now, empID, "CHANGE", "Employee ID Change", "", sPeriod, sCycle);

                    auditmain = null;

                    // Refreshes the background colours in the employee selectors; a failure here
                    // only shows a message.
                    if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, smonth, syear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        base.CloseDB();
                    }
                    base.CloseDB();


                    #endregion
                }


            }
            catch (System.Exception errmsg)
            {
                // Any exception shows the error, rolls back and closes the connection. Execution
                // then continues to the lines after the catch.
                MsgBox.ErrCatch(this.Page, errmsg);
                DbConn.TransRollback();
                base.CloseDB();
            }
            // Reached after success and after an exception, but not after the early returns above,
            // which leave the dialog shown.
            UserAccess();
            mpeChangeId.Hide();
        }

        /// <summary>
        /// A page method callable from client script. For a given employee number it returns
        /// number, name, NEW_IC, department description, company code and short hire date joined by
        /// "$", as in A1$NAME$IC$DEPT$CO$DATE. It returns "0" for an empty key, a failed query, no
        /// row, a case-insensitive mismatch or any exception. Because it is static it opens its own
        /// connection from the session's DbToken.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetEmpID(string contextKey)
        {
            string result = "0";
            if (string.IsNullOrEmpty(contextKey))
            {
                return result;
            }
            DbConnect DbConn = new DbConnect();
            DbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            IDataReader DataReader = null;
            try
            {

                //Gets employee id,employee name,employee ,HIM ID(ic no), current department from Employee table
                string strSql = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,(SELECT [DESC] FROM CODE C WHERE C.CODE = E.DEPARTMENT_CODE AND C.CATEGORY='DEP'),COMPANYCODE,HIRED_DATE FROM EMPLOYEE E WHERE EMP_NO='" + contextKey.Trim().Replace("'", "''") + "'";
                // The key is placed in the SQL text with single quotes doubled. The department
                // column comes from a correlated subquery on CODE with category DEP, so a missing
                // code gives an empty description.
                string[] strEmpData = new string[6];
                if (DbConn.FillReader(strSql, false, ref DataReader) == false)
                {
                    MsgBox.MsgPrompt(null, DbConn.ErrMsg);
                    DbConn.CloseConnection();
                    return result;
                }
                else
                {
                    if (DataReader.Read())
                    {

                        strEmpData[0] = DataReader.GetValue(0).ToString().Trim();
                        strEmpData[1] = DataReader.GetValue(1).ToString().Trim();
                        strEmpData[2] = DataReader.GetValue(2).ToString().Trim();
                        strEmpData[3] = DataReader.GetValue(3).ToString().Trim();
                        strEmpData[4] = DataReader.GetValue(4).ToString().Trim();
                        // A null HIRED_DATE makes Convert.ToDateTime throw, which reaches the
                        // catch and returns "0".
                        strEmpData[5] = Convert.ToDateTime(DataReader.GetValue(5)).ToShortDateString();
                        DbConn.CloseConnection();
                        // The row is accepted only when its trimmed EMP_NO equals the trimmed key
                        // ignoring case.
                        if (strEmpData[0].ToUpper().Trim() == contextKey.Trim().ToUpper())
                        {
                            result = strEmpData[0] + "$" + strEmpData[1] + "$" + strEmpData[2] + "$" + strEmpData[3] + "$" + strEmpData[4] + "$" + strEmpData[5];

                            return result;
                        }
                        return result;
                    }
                    return result;
                }
            }
            catch (System.Exception errmsg)
            {

                // MsgBox is passed null for the page because a static method has no page instance.
                MsgBox.ErrCatch(null, errmsg);
                return result;
            }

            finally
            {
                // The finally block closes and disposes the connection on every path, even after
                // the explicit closes above, and closes the reader if it is still open.
                DbConn.CloseConnection();
                DbConn.Dispose();
                DbConn = null;
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                    DataReader.Dispose();
                    DataReader = null;
                }
            }
        }
    }
}
