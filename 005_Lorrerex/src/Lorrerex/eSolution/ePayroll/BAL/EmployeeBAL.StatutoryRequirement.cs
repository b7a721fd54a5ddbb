/*
 * Reads, saves and audits an employee's statutory details for Singapore or Indonesia logins, and
 * loads the employee's allowance or hidden-wage data. Each public method shares the class's zo
 * database object. When zo is null, the method opens a connection, begins a transaction and closes
 * the connection in finally; otherwise it joins the caller's connection. A save runs in a fixed
 * order: an optional approval snapshot, a field-by-field audit of new against old values, the
 * country-specific updates, an optional e-pass recompute, then approval processing. Country is
 * chosen by an exact match on obj.Esetup0.LoginCountry, and any other value skips the
 * country-specific reads, audits and updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region Statutory Requirement
        /// <summary>
        /// Fills the passed Employee in place and returns the same instance, so any field that the
        /// matching country branch does not set keeps the value the caller supplied.
        /// </summary>
        public Employee GetStatutoryRequirement(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL EmployeeObj = new EmployeeDAL();
            DataTable employeeDetailTable = new DataTable();
            double dblServicePeriod = 0;
            bool IsOpened = false;
            try
            {
                // A null zo means this call owns the connection, and IsOpened records that so the
                // finally block closes only a connection opened here.
                if (zo == null)
                {
                    IsOpened = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                // The encryption flag is applied again when joining a caller's connection, so it
                // always follows this access token.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                if (obj.Esetup0.LoginCountry == "SINGAPORE")
                {
                    // Only the first returned row is used. With no row, every Singapore field on
                    // obj is left as it came in.
                    employeeDetailTable = EmployeeObj.LoadPayRollStatutoryByEmpNo(obj, zo);
                    if (employeeDetailTable.Rows.Count > 0)
                    {
                        DataRow drEmpDetail = employeeDetailTable.Rows[0];
                        obj.Nric = drEmpDetail["NEW_IC"].ToString().Trim();
                        obj.EPass = drEmpDetail["E_PASS"].ToString().Trim();
                        obj.Emp_pass_ac_no = drEmpDetail["EMP_PASS_AC_NO"].ToString().Trim();
                        obj.Wptype = drEmpDetail["WP_TYPE"].ToString().Trim();
                        obj.Eptype = drEmpDetail["EP_TYPE"].ToString().Trim();
                        // An empty value gives the default DateTime, as does the exact 1900 text
                        // tested here; any other value is converted. This check depends on the
                        // column's string form, while the dates below test the converted year
                        // instead.
                        obj.Emp_pass_issue_date = !string.IsNullOrEmpty(drEmpDetail["EMP_PASS_ISSUE_DATE"].ToString().Trim()) ? drEmpDetail["EMP_PASS_ISSUE_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(drEmpDetail["EMP_PASS_ISSUE_DATE"]) : new DateTime();
                        // The year test maps any date in 1900 or earlier to the default DateTime;
                        // for example, a stored year of 1900 is not greater than 1900, so the
                        // result is new DateTime().
                        obj.Emp_pass_expiry = !string.IsNullOrEmpty(drEmpDetail["EMP_PASS_EXPIRY"].ToString().Trim()) ? (Convert.ToDateTime(drEmpDetail["EMP_PASS_EXPIRY"])).Year > 1900 ? Convert.ToDateTime(drEmpDetail["EMP_PASS_EXPIRY"]) : new DateTime() : new DateTime();
                        obj.Ntl_date = !string.IsNullOrEmpty(drEmpDetail["NTL_DATE"].ToString().Trim()) ? (Convert.ToDateTime(drEmpDetail["NTL_DATE"])).Year > 1900 ? Convert.ToDateTime(drEmpDetail["NTL_DATE"]) : new DateTime() : new DateTime();
                        // An empty value gives 0. A value outside the Int16 range throws
                        // OverflowException, which propagates to the caller.
                        obj.Workpermit_duration = drEmpDetail["WORKPERMIT_DURATION"].ToString().Trim() != string.Empty ? Convert.ToInt16(drEmpDetail["WORKPERMIT_DURATION"]) : 0;
                        obj.Emp_pass_cancel = !string.IsNullOrEmpty(drEmpDetail["EMP_PASS_CANCEL"].ToString().Trim()) ? (Convert.ToDateTime(drEmpDetail["EMP_PASS_CANCEL"])).Year > 1900 ? Convert.ToDateTime(drEmpDetail["EMP_PASS_CANCEL"]) : new DateTime() : new DateTime();
                        obj.Fwl_to_pr_date = !string.IsNullOrEmpty(drEmpDetail["FWL_TO_PR_DATE"].ToString().Trim()) ? (Convert.ToDateTime(drEmpDetail["FWL_TO_PR_DATE"])).Year > 1900 ? Convert.ToDateTime(drEmpDetail["FWL_TO_PR_DATE"]) : new DateTime() : new DateTime();
                        obj.Fwl_to_ep_date = !string.IsNullOrEmpty(drEmpDetail["FWL_TO_EP_DATE"].ToString().Trim()) ? (Convert.ToDateTime(drEmpDetail["FWL_TO_EP_DATE"])).Year > 1900 ? Convert.ToDateTime(drEmpDetail["FWL_TO_EP_DATE"]) : new DateTime() : new DateTime();
                        obj.Refund_code1 = drEmpDetail["RFUND_CODE1"].ToString().Trim();
                        obj.Refund_code2 = drEmpDetail["RFUND_CODE2"].ToString().Trim();
                        obj.Renewal = drEmpDetail["RENEWAL"].ToString().Trim();
                        obj.Pr_approve_date = !string.IsNullOrEmpty(drEmpDetail["PR_APPROVE_DATE"].ToString().Trim()) ? drEmpDetail["PR_APPROVE_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(drEmpDetail["PR_APPROVE_DATE"]) : new DateTime();
                        // RaceCode, Nationality, Religion, Company and EmpMisc must already be
                        // non-null on obj, or these assignments throw. Nationality takes its DESC
                        // and its Value from two different columns.
                        obj.RaceCode.DESC = drEmpDetail["RACE_CODE"].ToString().Trim();
                        obj.Nationality.DESC = drEmpDetail["NATIONALCODE"].ToString().Trim();
                        obj.Religion.DESC = drEmpDetail["RELIGION_CODE"].ToString().Trim();
                        obj.Nationality.Value = drEmpDetail["NATIONAL_CODE"].ToString().Trim();
                        obj.Income_tax_ac_no = drEmpDetail["INCOME_TAX_AC_NO"].ToString().Trim();
                        obj.Fund_ac_no = drEmpDetail["FUND_AC_NO"].ToString().Trim();
                        obj.Company.Code = drEmpDetail["COMPANY_CODE"].ToString().Trim();
                        obj.EmpMisc.IsIr21 = drEmpDetail["IR21"].ToString().Trim();
                        obj.EmpMisc.IsApp8A = drEmpDetail["INCLUDE8A"].ToString().Trim();
                        obj.EmpMisc.IsApp8B = drEmpDetail["INCLUDE8B"].ToString().Trim();
                        obj.Employer_cpf_ref = drEmpDetail["EMPLOYER_CPF_REF"].ToString().Trim();
                        obj.Passport_no = drEmpDetail["PASSPORT_NO"].ToString().Trim();
                        obj.Old_fund = drEmpDetail["FWL1TOFWL2"].ToString().Trim();
                        obj.Old_fund_Desc = drEmpDetail["FWL1TOFWL2_DESC"].ToString().Trim();
                        obj.Fund_Cancellation = !string.IsNullOrEmpty(drEmpDetail["FWLCHGDATE"].ToString().Trim()) ? (Convert.ToDateTime(drEmpDetail["FWLCHGDATE"])).Year > 1900 ? Convert.ToDateTime(drEmpDetail["FWLCHGDATE"]) : new DateTime() : new DateTime();
                        obj.Dependent_child = drEmpDetail["DEPENDENT_CHILD"].ToString().Trim() != string.Empty ? Convert.ToInt16(drEmpDetail["DEPENDENT_CHILD"]) : 0;
                        obj.Fund_levy = drEmpDetail["FUND_LEVY"].ToString().Trim();
                        obj.Fund_class = drEmpDetail["LEVYDESC"].ToString().Trim();

                        #region Calculate PR status
                        // Only the "PR" levy sets Pr_status; every other levy keeps the loaded
                        // text, and Pr_status keeps its incoming value.
                        if (obj.Fund_levy == "CLASS1")
                        {
                            obj.Fund_levy = "CLASS1";
                        }
                        else if (obj.Fund_levy == "PR")
                        {
                            // A default approve date, whether it came from an empty value or a
                            // 1900 value, skips banding and leaves Pr_status unchanged.
                            if (obj.Pr_approve_date != new DateTime())
                            {
                                // The result of CalYear is banded as follows: up to 1 gives PR1,
                                // above 1 up to 2 gives PR2, and above 2 gives PR3. For example,
                                // 1.5 gives PR2, exactly 2.0 gives PR2, and 2.01 gives PR3.
                                dblServicePeriod = this.CalYear(obj.Pr_approve_date, obj.Period.Value);
                                if (dblServicePeriod <= 1)
                                {
                                    obj.Pr_status = "PR1";
                                }
                                else if (dblServicePeriod > 1 && dblServicePeriod <= 2)
                                {
                                    obj.Pr_status = "PR2";
                                }
                                else
                                {
                                    obj.Pr_status = "PR3";
                                }
                            }
                        }
                        else if (obj.Fund_levy == "NONE")
                        {
                            obj.Fund_levy = "NONE";
                        }
                        else
                        {
                            obj.Fund_levy = obj.Fund_levy;
                        }
                        #endregion
                    }
                }
                // This is a separate test rather than an else branch, but both compare the same
                // string, so at most one country branch runs.
                if (obj.Esetup0.LoginCountry == "INDONESIA")
                {
                    employeeDetailTable = EmployeeObj.LoadStatutoryIndonesia(obj, zo);
                    if (employeeDetailTable.Rows.Count > 0)
                    {
                        // Only the first row is read. With no row, these fields keep their
                        // incoming values, but the tax refund setting below is still loaded.
                        DataRow drEmpDetail = employeeDetailTable.Rows[0];
                        obj.Fund_ac_no = drEmpDetail["FUND_AC_NO"].ToString().Trim();
                        obj.Dependent_child = drEmpDetail["DEPENDENT_CHILD"].ToString().Trim() != string.Empty ? Convert.ToInt16(drEmpDetail["DEPENDENT_CHILD"]) : 0;
                        obj.Income_tax_ac_no = drEmpDetail["INCOME_TAX_AC_NO"].ToString().Trim();
                        // An empty numeric column gives 0; non-numeric text throws
                        // FormatException. The JKN amounts are converted to decimal, and the other
                        // amounts to double.
                        obj.Jamsos_ee = drEmpDetail["JAMSOS_EE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(drEmpDetail["JAMSOS_EE"]);
                        obj.Jamsos_er = drEmpDetail["JAMSOS_ER"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(drEmpDetail["JAMSOS_ER"]);
                        obj.Jamsos_it = drEmpDetail["JAMSOS_IT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(drEmpDetail["JAMSOS_IT"]);
                        obj.LocalForeigner = drEmpDetail["NK_NO"].ToString().Trim();
                        obj.Tax_status = drEmpDetail["TAX_STATUS"].ToString().Trim();
                        obj.Job_title_tax = drEmpDetail["JOB_TITLE_TAX"].ToString().Trim();
                        obj.Expatriate = drEmpDetail["IS_EXPATRIATE"].ToString().Trim();
                        obj.Jkn_ee = drEmpDetail["JKN_EE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(drEmpDetail["JKN_EE"]);
                        obj.Jkn_er = drEmpDetail["JKN_ER"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(drEmpDetail["JKN_ER"]);
                        obj.JpEmployee = drEmpDetail["JP_EE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(drEmpDetail["JP_EE"]);
                        obj.JpEmployer = drEmpDetail["JP_ER"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(drEmpDetail["JP_ER"]);
                        obj.JkkEmployer = drEmpDetail["JKK_ER"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(drEmpDetail["JKK_ER"]);
                        obj.JkmEmployer = drEmpDetail["JKM_ER"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(drEmpDetail["JKM_ER"]);
                        obj.TaxRefund = drEmpDetail["TAX_REFUND"].ToString().Trim();
                    }
                    PayPara1DAL PayPara1Obj = new PayPara1DAL();
                    employeeDetailTable = new DataTable();
                    // The setting is looked up by obj.ProfileCode, not by employee number. A null
                    // or empty table leaves TaxRefundSetting unchanged.
                    employeeDetailTable = PayPara1Obj.GetTaxRefundSetting(obj.ProfileCode, zo);
                    if (employeeDetailTable != null && employeeDetailTable.Rows.Count > 0)
                    {
                        obj.TaxRefundSetting = employeeDetailTable.Rows[0]["TAX_REFUND"].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is rethrown, and the finally block below still runs.
                throw ex;
            }
            finally
            {
                EmployeeObj = null;
                if (IsOpened == true)
                {
                    // The connection is closed only when this call opened it; a caller's
                    // connection stays open for the caller.
                    this.CloseDB();
                }
            }

            return obj;
        }

        /// <summary>
        /// Persists statutory edits for one employee inside a single transaction. The order below
        /// matters because the approval snapshot must be taken before any update, and approval
        /// processing must run after the updates.
        /// </summary>
        public void SaveEStatutoryRequirement(Employee obj, Employee oldobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL EmpObj = new EmployeeDAL();
            EmploymentDAL EmployementObj = new EmploymentDAL();
            EmpMiscDAL EmpMiscObj = new EmpMiscDAL();
            bool IsOpened = false;
            try
            {
                if (zo == null)
                {
                    IsOpened = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // The approval workflow runs only when EmsApproval is exactly "Y". Any other value
                // skips both the snapshot and the final processing.
                string approval = accesstoken.EmsApproval;
                DataSet dsExistingData = new DataSet();
                SearchBy objSearchBy = new SearchBy();
                List<SearchBy> lstSearch = new List<SearchBy>();
                DataTable dtStateWiseEmployee = new DataTable();
                bool isAdminEditByState = false;
                if (approval == "Y")
                {
                    // Two search entries are built, both keyed on EMP_NO: one for EMPLOYEE and one
                    // for EMPMISC, the tables the Singapore branch writes.
                    objSearchBy.ColumnName = "EMP_NO";
                    objSearchBy.ColumnValue = obj.No.ToString();
                    objSearchBy.TableName = "EMPLOYEE";
                    lstSearch.Add(objSearchBy);

                    objSearchBy = new SearchBy();
                    objSearchBy.ColumnName = "EMP_NO";
                    objSearchBy.ColumnValue = obj.No.ToString();
                    objSearchBy.TableName = "EMPMISC";
                    lstSearch.Add(objSearchBy);

                    // The existing rows are captured before anything is written in this
                    // transaction. The call also fills dtStateWiseEmployee and isAdminEditByState
                    // by reference for the processing step at the end.
                    dsExistingData = this.GetExistingDataByAuditSetting(obj.No, "Statutory Requirement", accesstoken.User.Role, lstSearch, ref dtStateWiseEmployee, ref isAdminEditByState, zo);
                }

                // Because zo is already open here, the audit joins this transaction, so its rows
                // commit together with the save. It compares obj with oldobj, not with the
                // database, and it sees the caller's EPass before EPass is recomputed below.
                AuditUpdateStatutoryRequirement(obj, oldobj, accesstoken, dbToken);
                if (obj.Esetup0.LoginCountry == "INDONESIA")
                {
                    EmpObj.UpdateStatutoryIndonesia(obj, zo);
                }
                if (obj.Esetup0.LoginCountry == "SINGAPORE")
                {
                    // Singapore updates both the employee record and the EmpMisc IR21 fields,
                    // matching the two tables in the approval search list.
                    EmpObj.UpdateEmployeeFromStatutoryRequirement(obj, zo);
                    EmpMiscObj.UpdateIsIR21(obj.EmpMisc, zo);
                }

                // isNewPasswordSetting is instance state that is not set in this method, so the
                // e-pass step depends on how the object was prepared.
                if (!isNewPasswordSetting)
                {
                    if (obj.IsChangeNric)
                    {
                        // The caller's EPass is replaced with the value loaded by employee number
                        // and accesstoken.Country.
                        obj.EPass = GetEpassByEmpNo(obj.No, accesstoken.Country, zo);
                        string ePasstmp = obj.EPass;
                        // A PwdEncrypt of "1" uses Rijndael. Otherwise, EncryptEpayslip or a
                        // PwdEncrypt of "2" uses AES. Any other combination stores the loaded
                        // value unencrypted.
                        if (obj.PwdEncrypt == "1")
                        {
                            RijndaelEncrypt myRijndal = new RijndaelEncrypt();
                            obj.EPass = myRijndal.Encrypting(obj.EPass);

                        }
                        else if (obj.EncryptEpayslip || obj.PwdEncrypt == "2")
                        {
                            obj.EPass = Misc.Utils.EncryptUtil.AesEncrypt(obj.EPass);
                        }

                        // A non-empty result shorter than 15 characters is replaced by the
                        // unencrypted value saved in ePasstmp; for example, a 10-character result
                        // reverts. An empty result is stored as it is.
                        if (obj.EPass != string.Empty)
                        {
                            if (obj.EPass.Length < 15)
                            {
                                obj.EPass = ePasstmp;
                            }
                        }
                        EmpObj.UpdateEpassbyCode(obj, zo);
                    }
                }

                if (approval == "Y")
                {
                    // This step runs after all updates so it can compare the new rows against the
                    // snapshot taken earlier.
                    ProcessAuditForApprovalStandard(dsExistingData, dtStateWiseEmployee, lstSearch, obj.No, "Statutory Requirement", false, accesstoken.User.UserID, isAdminEditByState, accesstoken.IsEmsApprovalAdmin, zo);
                }
                if (IsOpened == true)
                {
                    // The transaction is committed only by the call that began it; when joined,
                    // the caller decides.
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown. The finally block closes the connection only when
                // this call opened it.
                throw ex;
            }
            finally
            {

                if (IsOpened == true)
                {
                    this.CloseDB();
                }
                EmpObj = null;

            }
        }

        /// <summary>
        /// Writes one audit row for each listed property whose string value differs between obj and
        /// oldobj. A name containing a dot refers to a property of a nested object. EPass is
        /// audited only when IsChangeNric is set. For any other country the list stays empty, so no
        /// rows are written, although a connection is still opened when zo is null.
        /// </summary>
        public void AuditUpdateStatutoryRequirement(Employee obj, Employee oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            List<string> lstVarName = new List<string>();
            if (obj.Esetup0.LoginCountry == "SINGAPORE")
            {
                lstVarName.Add("No");
                lstVarName.Add("Nric");
                if (obj.IsChangeNric)
                {
                    lstVarName.Add("EPass");
                }
                lstVarName.Add("Fund_levy");
                lstVarName.Add("Emp_pass_ac_no");
                lstVarName.Add("Wptype");
                lstVarName.Add("Eptype");
                lstVarName.Add("Renewal");
                lstVarName.Add("Refund_code1");
                lstVarName.Add("Refund_code2");
                lstVarName.Add("Income_tax_ac_no");
                lstVarName.Add("Fund_ac_no");
                lstVarName.Add("Employer_cpf_ref");
                lstVarName.Add("Workpermit_duration");
                lstVarName.Add("Ntl_date");
                lstVarName.Add("Emp_pass_issue_date");
                lstVarName.Add("Emp_pass_expiry");
                lstVarName.Add("Emp_pass_cancel");
                lstVarName.Add("Pr_approve_date");
                lstVarName.Add("Fwl_to_pr_date");
                lstVarName.Add("Fwl_to_ep_date");
                lstVarName.Add("Dependent_child");
                lstVarName.Add("EmpMisc.IsIr21");
                lstVarName.Add("EmpMisc.IsApp8A");
                lstVarName.Add("EmpMisc.IsApp8B");
            }
            if (obj.Esetup0.LoginCountry == "INDONESIA")
            {
                lstVarName.Add("Fund_ac_no");
                lstVarName.Add("Dependent_child");
                lstVarName.Add("Income_tax_ac_no");
                lstVarName.Add("Jamsos_ee");
                lstVarName.Add("Jamsos_er");
                lstVarName.Add("Jamsos_it");
                lstVarName.Add("LocalForeigner");
                lstVarName.Add("Tax_status");
                lstVarName.Add("Job_title_tax");
                lstVarName.Add("Expatriate");
                lstVarName.Add("No");
                lstVarName.Add("TaxRefund");
            }
            bool IsOpened = false;
            try
            {
                if (zo == null)
                {
                    IsOpened = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                //*******************Audit Setting****************************
                AuditDAL AuditObj = new AuditDAL();
                Audit objAudit = new Audit();
                // transid stays 0, and is written to every row, unless the customised header is
                // created below.
                int transid = 0;

                if (obj != null)
                {
                    // Each listed name is tested against every public property of obj. For a
                    // non-matching property, both values end up as "" and compare equal, so only
                    // the matching property can produce a row.
                    Type t = obj.GetType();
                    PropertyInfo[] PropInfo = t.GetProperties();
                    object objEmployee;
                    object objoldEmployee = null;
                    for (int i = 0; i < lstVarName.Count; i++)
                    {
                        for (int j = 0; j < PropInfo.Length; j++)
                        {
                            objEmployee = null; objoldEmployee = null;
                            // A dotted name is upper-cased and split on '.'. Part 0 is matched to
                            // an outer property, and part 1 to a property of that outer property's
                            // type.
                            if (lstVarName[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstVarName[i].ToString().Trim().ToUpper().Split('.')[0] == PropInfo[j].Name.Trim().ToUpper())
                                {
                                    if (PropInfo[j].GetType().IsClass == true)
                                    {
                                        Type innerType = PropInfo[j].PropertyType;
                                        PropertyInfo[] InnerPropInfo = innerType.GetProperties();
                                        for (int k = 0; k < InnerPropInfo.Length; k++)
                                        {
                                            if (lstVarName[i].ToString().Trim().ToUpper().Split('.')[1] == InnerPropInfo[k].Name.Trim().ToUpper())
                                            {
                                                // The new value is read from obj's nested object.
                                                // The old value is read from the same positions j
                                                // and k on oldobj's type, so oldobj must expose the
                                                // same property layout, as another Employee does.
                                                objEmployee = InnerPropInfo[k].GetValue(PropInfo[j].GetValue(obj, null), null);
                                                System.Type ot = (oldobj).GetType();
                                                PropertyInfo[] OPropInfo = ot.GetProperties();
                                                Type type = OPropInfo[j].PropertyType;
                                                PropertyInfo[] PropInfoType = type.GetProperties();
                                                objoldEmployee = PropInfoType[k].GetValue(OPropInfo[j].GetValue(oldobj, null), null);
                                                // The search stops at the first inner property whose
                                                // name matches.
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objEmployee = PropInfo[j].GetValue(obj, null);
                                        System.Type oType = (oldobj).GetType();
                                        PropertyInfo[] OpropInfo = oType.GetProperties();
                                        objoldEmployee = OpropInfo[j].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lstVarName[i].ToString().Trim().ToUpper() == PropInfo[j].Name.Trim().ToUpper())
                                {
                                    objEmployee = PropInfo[j].GetValue(obj, null);
                                    // As with nested values, the old value is read by position j,
                                    // not by name.
                                    PropertyInfo[] OPropInfo = oldobj.GetType().GetProperties();
                                    objoldEmployee = OPropInfo[j].GetValue(oldobj, null);
                                }
                            }

                            // Null values are treated as empty text, so a null value and an empty
                            // value count as unchanged.
                            if (objEmployee == null)
                                objEmployee = "";
                            if (objoldEmployee == null)
                                objoldEmployee = "";

                            // Values are compared as strings. For example, a Workpermit_duration
                            // of 24 against an old value of 12 compares "24" with "12", which
                            // differ, so a row is written. Dates are compared using their full
                            // ToString output.
                            if (objEmployee.ToString().CompareTo(objoldEmployee.ToString()) != 0)
                            {
                                // For the LORREVEX customisation, one header row is created on the
                                // first changed field and its id is reused as TransID for every
                                // later audit row of this save.
                                if (accesstoken.Customize_Company == "LORREVEX" && transid == 0)
                                {
                                    AuditMainHeader objAuditMainHeader = new AuditMainHeader();
                                    objAuditMainHeader.EMP_NO = obj.No;
                                    objAuditMainHeader.STATUS = 'P';
                                    AuditObj.UpdateAndReturnID(objAuditMainHeader, ref transid, zo);
                                }

                                objAudit = new Audit();

                                // Date values are reformatted only after the comparison. A
                                // non-default date becomes dd/MM/yyyy text, and a default date
                                // becomes "". The type test uses PropInfo[j], so for a dotted name
                                // it checks the outer property's type.
                                if(PropInfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if(objEmployee != null)
                                    {
                                        if(Convert.ToDateTime(objEmployee) != new DateTime())
                                        {
                                            objEmployee = Convert.ToDateTime(objEmployee).ToString("dd/MM/yyyy");
                                        } else {
                                            objEmployee = "";
                                        }
                                    }

                                    if(objoldEmployee != null )
                                    {
                                        if(Convert.ToDateTime(objoldEmployee) != new DateTime())
                                        {
                                            objoldEmployee = Convert.ToDateTime(objoldEmployee).ToString("dd/MM/yyyy");
                                        } else {
                                            objoldEmployee = "";
                                        }
                                    }
                                }

                                // Every row records TableName EMPLOYEE. A dotted name records only
                                // its upper-cased prefix, so all three EmpMisc fields share the
                                // FieldName EMPMISC.
                                objAudit.Empno = obj.No;
                                objAudit.NewValue = objEmployee.ToString().Trim();
                                objAudit.OldValue = objoldEmployee.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                objAudit.Description = "Statutory";
                                // The timestamp is the server's local time at the moment the row
                                // is built, so rows from one save can differ slightly.
                                objAudit.TranStamp = DateTime.Now;
                                objAudit.User.UserID = accesstoken.User.UserID;
                                objAudit.Period.Value = obj.Period.Value;
                                objAudit.Cycle.Code = obj.Cycle.Code;
                                objAudit.TransID = transid;
                                objAudit.TableName = "EMPLOYEE";
                                if (lstVarName[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    objAudit.FieldName = lstVarName[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    objAudit.FieldName = lstVarName[i].ToString().Trim().ToUpper();
                                }
                                AuditObj.InsertWithEmpNo(objAudit, zo, false);
                            }
                        }
                    }
                }

                // The transaction is committed only when this call began it. When called from the
                // save, zo is already open, so the save's transaction covers these rows.
                if (IsOpened == true)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The transaction is rolled back only when this call began it; a joined
                // transaction is left for the caller to roll back.
                if (IsOpened == true)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsOpened == true)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns a DataSet holding at most one table: either the hidden-wage result or the
        /// employee's allowance rows.
        /// </summary>
        public DataSet LoadEmpAllownce(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeAllowanceDAL objEmpAllow = new EmployeeAllowanceDAL();
            EmployeeDAL EmployeeObj = new EmployeeDAL();
            DataTable dtEmpAllow = new DataTable();
            DataSet dsAllowance = new DataSet();
            bool IsOpened = false;
            try
            {
                if (zo == null)
                {
                    IsOpened = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                string strMulticurrencyFlag = obj.Esetup0.Multicurrency;
                // A SHideWageType of "Q" runs the stored HideWageQuery to find the employees whose
                // wages are hidden.
                if (obj.SHideWageType == "Q")
                {
                    Query objQuery = new Query();
                    objQuery.WageQuery = obj.HideWageQuery;
                    DataTable dtWage = EmployeeObj.LoadHideWageEmployee(objQuery, zo);
                    if (dtWage != null && dtWage.Rows.Count > 0)
                    {
                        // The filter matches on employee number; for example, a No of 1001 gives
                        // EMP_NO='1001'. On a match, the whole query table is returned, with every
                        // row it holds, and obj.IsBoolean is set to true.
                        DataRow[] drResultWage = dtWage.Select("EMP_NO='" + obj.No + "'");
                        if (drResultWage.Length > 0)
                        {
                            obj.IsBoolean = true;
                            dsAllowance.Tables.Add(dtWage);
                        }
                    }
                }

                // Allowances are skipped when IsBoolean is true, whether it was set above or was
                // already true on entry. An empty allowance result adds no table, so the DataSet
                // comes back with zero tables.
                if (!obj.IsBoolean)
                {
                    dtEmpAllow = objEmpAllow.LoadEmployeeAllowanceByEmpNo(obj, accesstoken.Customize_Company, zo);
                    if (dtEmpAllow.Rows.Count > 0)
                    {
                        dsAllowance.Tables.Add(dtEmpAllow);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objEmpAllow = null;
                if (IsOpened == true)
                {
                    // The connection is closed only when this call opened it; a caller's shared
                    // connection stays open.
                    this.CloseDB();
                }
            }

            // Callers can tell which branch produced the data from obj.IsBoolean, and whether any
            // data exists from Tables.Count.
            return dsAllowance;
        }
    }
}
