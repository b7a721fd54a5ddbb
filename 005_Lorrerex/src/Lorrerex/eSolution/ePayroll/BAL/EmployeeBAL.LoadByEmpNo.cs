/*
 * Reads employee records for the payroll business layer and returns them either as DataSets or by
 * filling the Employee, Query or Profile object the caller passes in. One write operation,
 * ReleaseLock, clears payslip password locks and records an audit row for each employee. Each
 * method turns the AccessToken into a DbToken and works through the shared tempDB connection. If
 * tempDB is null, the method opens it, sets opendb and closes it in finally. Otherwise it reuses
 * the caller's open connection and leaves it open, so several of these calls can share one
 * connection, and for ReleaseLock one transaction.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data.SqlClient;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using EpayrollServiceLibrary;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL
    {
        /// <summary>
        /// Returns a DataSet holding one table of employee codes, names, E_PASS values and emails
        /// for the given employees. Before returning, it decrypts the stored E_PASS value of each
        /// row in place.
        /// </summary>
        public DataSet LoadCodeAndNameAndEPassEmailbyCode(List<EmpNoAndEmpName> employee, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet dsEmployee = new DataSet();
            Employee employeeBO = new Employee();
            List<Employee> custflds = new List<Employee>();
            bool opendb = false;

            try
            {
                // tempDB is null only when no caller has opened a connection. The later DAL calls
                // use the tempDB that OpenDB provides, and opendb records that this method owns
                // the connection and must close it.
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                }

                DataTable dtemp = employeeDAL.LoadCodeAndNameAndEPassAndEmailByCodeHaveEmail(employee, tempDB);

                if (dtemp != null && dtemp.Rows.Count > 0)
                {
                    for (int i = 0; i < dtemp.Rows.Count; i++)
                    {
                        string epass = dtemp.Rows[i]["E_PASS"].ToString().Trim();

                        // Only values longer than 15 characters go through decryption. For
                        // example, an 8-character E_PASS is returned exactly as stored.
                        if (epass != null && epass.Length > 15)
                        {
                            // The flags on the first list entry choose the scheme for every row.
                            // PwdEncrypt "1" selects RijndaelEncrypt and takes priority. Otherwise
                            // IsEncryptEpass or PwdEncrypt "2" selects EncryptUtil.AesDecrypt. Any
                            // other combination leaves the value unchanged.
                            if (employee[0].PwdEncrypt == "1")
                            {
                                RijndaelEncrypt rijndaelEncrypt = new RijndaelEncrypt();
                                dtemp.Rows[i]["E_PASS"] = rijndaelEncrypt.Decrypting(dtemp.Rows[i]["E_PASS"].ToString().Trim());
                            }
                            else if (employee[0].IsEncryptEpass || employee[0].PwdEncrypt == "2")
                            {
                                dtemp.Rows[i]["E_PASS"] = EncryptUtil.AesDecrypt(dtemp.Rows[i]["E_PASS"].ToString().Trim());
                            }

                            // Marks the table's rows as unchanged so the decrypted values become
                            // the rows' current and original values rather than pending edits.
                            dtemp.AcceptChanges();
                        }
                    }
                }
                dsEmployee.Tables.Add(dtemp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employeeDAL = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return dsEmployee;
        }
        /// <summary>
        /// BO: Employee, Period
        /// return:
        /// -- 0 : Successfully
        /// </summary>
        public int ReleaseLock(List<EmpNoAndEmpName> emplist, Period obj, AccessToken accesstoken)
        {
            int intReturn = 0;
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpMiscDAL empMiscDAL = new EmpMiscDAL();
            List<Employee> custflds = new List<Employee>();
            AuditDAL auditDAL = new AuditDAL();
            bool opendb = false;

            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                    // A transaction is started only when this method opened the connection. When a
                    // caller supplies tempDB, the unlocks and the audit insert run in whatever
                    // transaction the caller's tempDB already carries.
                    tempDB.TransBegin();
                }

                DataTable dtAudit = auditDAL.CreateAuditTable(tempDB);
                string strOldValue = string.Empty;
                string strEmpNo = string.Empty;

                // Each employee gets an unlock call and a matching audit row. An empty list
                // performs no unlocks and writes no audit rows.
                for (int i = 0; i < emplist.Count; i++)
                {
                    strEmpNo = emplist[i].No;
                    // ProjectVersion is lower-cased before the comparison, so "PRO3" and "pro3"
                    // both take the UnlockIntPassByEmpNo path. The other path is
                    // SetLockandAccessDateandAccessNotoNullbyCode.
                    if (accesstoken.IsTimesSolution || accesstoken.ProjectVersion.ToLower() == "pro3")
                        empMiscDAL.UnlockIntPassByEmpNo(strEmpNo, tempDB);
                    else
                        empMiscDAL.SetLockandAccessDateandAccessNotoNullbyCode(strEmpNo, tempDB);

                    #region Auditmain
                    DataRow dr = dtAudit.NewRow();

                    dr["TABLENAME"] = "EMPMISC";
                    dr["FIELDNAME"] = "Payslip Password";
                    // Only NEW_VALUE goes through Query.Encrypt_Audit, which is given the
                    // connection's IsEncrypt flag. The other columns are stored as plain values.
                    dr["NEW_VALUE"] = Query.Encrypt_Audit("Release Lock", tempDB.IsEncrypt);
                    dr["USERID"] = accesstoken.User.UserID;
                    // The timestamp is the server's local time at the moment each row is built.
                    dr["TRANSTAMP"] = DateTime.Now;
                    dr["EMP_NO"] = strEmpNo;
                    dr["OP"] = "Release Lock";
                    dr["PERIOD"] = obj.Value;
                    dr["CYCLE"] = obj.sCycle;
                    dtAudit.Rows.Add(dr);

                    #endregion
                }

                if (dtAudit != null && dtAudit.Rows.Count > 0)
                {
                    // The bulk copy runs on the same connection and transaction as the unlock
                    // calls, so the audit rows are committed or rolled back together with the
                    // unlocks. CheckConstraints and FireTriggers make the insert enforce
                    // AUDITMAIN's constraints and run its triggers.
                    SqlBulkCopy MyBulkCopy = new SqlBulkCopy((SqlConnection)this.tempDB.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)this.tempDB.dbTrans);
                    MyBulkCopy.DestinationTableName = "AUDITMAIN";
                    // Each audit column is mapped to a destination column of the same name. The
                    // column names from CreateAuditTable must therefore exist in AUDITMAIN.
                    foreach (object s in dtAudit.Columns)
                        MyBulkCopy.ColumnMappings.Add(s.ToString(), s.ToString());
                    MyBulkCopy.WriteToServer(dtAudit);
                    MyBulkCopy.Close();
                }
                if (opendb)
                {
                    // The commit happens only when this method began the transaction. A caller
                    // that passed its own tempDB is responsible for committing or rolling back.
                    this.tempDB.TransCommit();
                }
            }
            catch (Exception ex)
            {
                intReturn = 1;
                // The rollback happens only for a transaction this method started, and then the
                // exception is rethrown to the caller.
                if (opendb)
                {
                    this.tempDB.TransRollback();
                }
                throw ex;
            }
            finally
            {
                empMiscDAL = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return intReturn;
        }

        /// <summary>
        /// Wraps the single table returned by LoadEmployeeCodeAndNameAndSRNObyQueryandYear in a new
        /// DataSet.
        /// </summary>
        public DataSet LoadEmployeeCodeAndNameSNRObyQueryandYear(Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet dsEmployee = new DataSet();

            bool opendb = false;
            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                }

                dsEmployee.Tables.Add(employeeDAL.LoadEmployeeCodeAndNameAndSRNObyQueryandYear(query, period, tempDB));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Setting these parameters to null clears only this method's copies of the
                // references. The caller's objects are untouched.
                query = null;
                period = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return dsEmployee;
        }


        /// <summary>
        /// Loads the top-one employee for the query and employee.Period. When a row is found, it
        /// writes that row's EMP_NO and EMP_NAME back into the caller's Employee. If no row is
        /// found, the Employee keeps its previous No and Value, and the returned DataSet holds an
        /// empty table.
        /// </summary>
        public DataSet LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref Employee employee, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet dsEmployee = new DataSet();

            bool opendb = false;
            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                }

                dsEmployee.Tables.Add(employeeDAL.LoadTop1EmployeeCodeAndNameAndSRNObyQueryandYear(query, employee.Period, tempDB));

                if (dsEmployee.Tables[0].Rows.Count > 0)
                {
                    employee.No = dsEmployee.Tables[0].Rows[0]["EMP_NO"].ToString().Trim();
                    employee.Value = dsEmployee.Tables[0].Rows[0]["EMP_NAME"].ToString().Trim();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                query = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return dsEmployee;
        }

        /// <summary>
        /// Returns the employee's pay group code, trimmed, as read by LoadPayGroupbyEmpNo.
        /// </summary>
        public string LoadPayGroupByEmployee(Employee employee, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            string paygrp_code = string.Empty;

            bool opendb = false;

            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                }

                paygrp_code = employeeDAL.LoadPayGroupbyEmpNo(employee, tempDB).Trim();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employeeDAL = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return paygrp_code;
        }


        /// <summary>
        /// Fills the caller's Employee from the first row returned by LoadEmployeeByEmpNo. Returns
        /// 0 when a row exists and 2 when none does. The retired age and the language lines are
        /// still loaded when no row is found.
        /// </summary>
        public int LoadEmployeeByEmpNo(ref Employee employee, AccessToken accesstoken)
        {
            int intReturn = 0;
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            PparadrDAL pparadrDAL = new PparadrDAL();
            EmploymentDAL employmentDAL = new EmploymentDAL();
            DataTable dtEmploee = new DataTable();

            bool opendb = false;

            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                }

                dtEmploee = employeeDAL.LoadEmployeeByEmpNo(employee, tempDB);
                // The language row is read by employee.No before the main row is checked, so it
                // runs even for an employee number that does not exist.
                DataTable dtWrittenandSpoken = employmentDAL.GetWrittenAndSpokent(employee.No, tempDB);

                if (dtEmploee.Rows.Count > 0)
                {
                    DataRow dr = dtEmploee.Rows[0];
                    employee.Value = dr["EMP_NAME"].ToString().Trim();
                    employee.EmpName = dr["EMP_NAME"].ToString().Trim();
                    employee.SurName = dr["SURNAME"].ToString().Trim();
                    employee.MiddleName = dr["MIDDLENAME"].ToString().Trim();
                    employee.FirstName = dr["FIRSTNAME"].ToString().Trim();
                    employee.EmpAlias = dr["EMP_ALIAS"].ToString().Trim();
                    employee.EmpNativeName = dr["EMP_NATIVE_NAME"].ToString().Trim();
                    employee.BatchNo = dr["BATCH_NO"].ToString().Trim();
                    employee.Is_epf_old = dr["IS_EPF_OLD"].ToString().Trim();
                    // The Singapore field depends on accesstoken.Country. The Malaysian fields
                    // further down depend instead on employee.Esetup0.LoginCountry, so the two
                    // checks can disagree.
                    if (accesstoken.Country == "SINGAPORE")
                        employee.Performing_HR = dr["PERFORMING_HR"].ToString().Trim();
                    employee.Sex.Value = dr["SEX"].ToString().Trim();
                    employee.SexTitle.Value = dr["SEX_TITLE"].ToString().Trim();
                    employee.MaritalStatus.Value = dr["MARITAL_STATUS"].ToString().Trim();
                    employee.CountryOfBirth.Value = dr["DOBCTRY"].ToString().Trim();
                    employee.Education.Value = dr["EDUCATION_CODE"].ToString().Trim();
                    employee.BloodType.Value = dr["BLOOD_TYPE"].ToString().Trim();
                    employee.RaceCode.Value = dr["RACE_CODE"].ToString().Trim();
                    employee.Religion.Value = dr["RELIGION_CODE"].ToString().Trim();
                    employee.Citizen.Value = dr["CITIZEN_CODE"].ToString().Trim();
                    employee.Nationality.Value = dr["NATIONAL_CODE"].ToString().Trim();
                    employee.Nric = dr["NEW_IC"].ToString().Trim();
                    employee.PassportNumber = dr["PASSPORT_NO"].ToString().Trim();
                    employee.PassportPlaceIssue = dr["PASSPORT_PLACE_ISSUE"].ToString().Trim();

                    // A DBNull column becomes an empty string and is skipped, so the property
                    // keeps its previous value. Otherwise the date is turned into text and parsed
                    // back with Convert.ToDateTime, which uses the current culture in both
                    // directions.
                    if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                    {
                        employee.Hireddate = Convert.ToDateTime(dr["HIRED_DATE"].ToString());
                    }

                    if (!string.IsNullOrEmpty(dr["ORI_HIRED_DATE"].ToString()))
                    {
                        employee.OriginalHireddate = Convert.ToDateTime(dr["ORI_HIRED_DATE"].ToString());
                    }

                    if (!string.IsNullOrEmpty(dr["PASSPORT_ISSUE_DATE"].ToString()))
                    {
                        employee.PassportIssueDate = Convert.ToDateTime(dr["PASSPORT_ISSUE_DATE"].ToString());
                    }

                    if (!string.IsNullOrEmpty(dr["PASSPORT_EXPIRE_DATE"].ToString()))
                    {
                        employee.PassportExpiredDate = Convert.ToDateTime(dr["PASSPORT_EXPIRE_DATE"].ToString());
                    }

                    if (!string.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        employee.DateOfBirth = Convert.ToDateTime(dr["DOB"].ToString());
                    }

                    if (!string.IsNullOrEmpty(dr["NEW_IC_EXPIRED_DATE"].ToString().Trim()))
                    {
                        // Unlike the dates above, this one converts the column object directly
                        // instead of its string form.
                        employee.NEW_IC_EXPIRED_DATE = Convert.ToDateTime(dr["NEW_IC_EXPIRED_DATE"]);
                    }
                    employee.IsShow = dr["ISLANG_SHOW"].ToString().Trim();
                    employee.Spoken1.Value = dr["SPOKEN_1"].ToString().Trim();
                    employee.Spoken2.Value = dr["SPOKEN_2"].ToString().Trim();
                    employee.Spoken3.Value = dr["SPOKEN_3"].ToString().Trim();
                    employee.Written1.Value = dr["WRITTEN_1"].ToString().Trim();
                    employee.Written2.Value = dr["WRITTEN_2"].ToString().Trim();
                    employee.Written3.Value = dr["WRITTEN_3"].ToString().Trim();
                    employee.Hobby1.Value = dr["HOBBY_1"].ToString().Trim();
                    employee.Hobby2.Value = dr["HOBBY_2"].ToString().Trim();
                    employee.Hobby3.Value = dr["HOBBY_3"].ToString().Trim();
                    employee.Win_Id = dr["WIN_ID"].ToString().Trim();
                    employee.MAIDEN_NAME = dr["MAIDEN_NAME"].ToString().Trim();
                    employee.PayGroup.Code = dr["PAY_GROUP"].ToString().Trim();
                    employee.Income_tax_ac_no = dr["INCOME_TAX_AC_NO"].ToString().Trim();
                    // The photo is null for DBNull. It is also null if the column holds anything
                    // other than a byte array, because the as cast yields null.
                    employee.EmpPhoto = dr["PHOTOGRAPH"] == DBNull.Value ? null : dr["PHOTOGRAPH"] as byte[];
                    employee.Department.Value = dr["DEPARTMENT_CODE"].ToString().Trim();
                    employee.Company.Code = dr["COMPANY_CODE"].ToString().Trim();

                    // DBNull gives an empty string and fails the first test. The date is assigned
                    // only when it parses to something later than DateTime.MinValue.
                    if (dr["TERMINATION_DATE"].ToString() != string.Empty &&
                        dr["TERMINATION_DATE"] != null &&
                        Convert.ToDateTime(dr["TERMINATION_DATE"]) > DateTime.MinValue)
                    {
                        employee.TerminationDate = Convert.ToDateTime(dr["TERMINATION_DATE"]);
                    }
                    if (employee.Esetup0.LoginCountry == "MALAYSIA")
                    {
                        employee.LocalForeigner = dr["LOCAL_INDICATOR"].ToString();
                        employee.Issued_Country = dr["PASSPORT_COUNTRY_ISSUE"].ToString();
                        employee.GlEntityCode.Value = dr["GL_ENTITY_CODE"].ToString();
                    }
                    employee.Old_IC = dr["OLD_IC"].ToString().Trim();
                    // Medical status, medical checkup date and re-employment date are read only
                    // for one Customize_Company value.
                    if (employee.Esetup0.Customize_Company == "LORREVEX")
                    {
                        employee.MedicalCheckStatus = dr["MED_STATUS"].ToString().Trim();

                        if (dr["MED_CHECKUP_DATE"].ToString() != string.Empty &&
                            dr["MED_CHECKUP_DATE"] != null &&
                            Convert.ToDateTime(dr["MED_CHECKUP_DATE"]) > DateTime.MinValue)
                            employee.MedicalCheckupDate = Convert.ToDateTime(dr["MED_CHECKUP_DATE"]);

                        if (dr["DATE_RE_EMPLOYMENT"].ToString() != string.Empty &&
                            dr["DATE_RE_EMPLOYMENT"] != null &&
                            Convert.ToDateTime(dr["DATE_RE_EMPLOYMENT"]) > DateTime.MinValue)
                            employee.ReEmploymentDate = Convert.ToDateTime(dr["DATE_RE_EMPLOYMENT"]);
                    }

                    int issueyear = 0;
                    int expiredyear = 0;
                    employee.ValidYear = 0;

                    // ValidYear is the expiry year minus the issue year, and a year counts only
                    // when its date is after 1 January 1900. For example, issue 10 March 2015 and
                    // expiry 9 March 2025 give 10. A missing issue date with a 2030 expiry gives
                    // 2030. If the row had no date, whatever the Employee already held is used.
                    if (Convert.ToDateTime(employee.PassportIssueDate) > Convert.ToDateTime("01/01/1900"))
                    {
                        DateTime dtissueyear = Convert.ToDateTime(employee.PassportIssueDate);
                        issueyear = dtissueyear.Year;
                    }

                    if (Convert.ToDateTime(employee.PassportExpiredDate) > Convert.ToDateTime("01/01/1900"))
                    {
                        DateTime dtexpiredyear = Convert.ToDateTime(employee.PassportExpiredDate);
                        expiredyear = dtexpiredyear.Year;
                    }

                    employee.ValidYear = (expiredyear - issueyear);

                    employee.Fund_ac_no = dr["FUND_AC_NO"].ToString().Trim();
                }
                else
                {
                    intReturn = 2;
                }

                // The retired age is looked up by the ProfileCode already on the caller's
                // Employee, not by a value from the loaded row.
                employee.Retired_age = pparadrDAL.GetRetiredAge(employee.ProfileCode, tempDB);

                // Only the first row of the language table is used, and the Employment fields are
                // left unchanged when it is empty.
                if (dtWrittenandSpoken != null && dtWrittenandSpoken.Rows.Count > 0)
                {
                    employee.Employment.LangaugeSpoken = dtWrittenandSpoken.Rows[0]["SPOKEN"].ToString().Trim();
                    employee.Employment.LanguageWritten = dtWrittenandSpoken.Rows[0]["WRITTEN"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                // The return code is set to 1, but the exception is rethrown, so the caller
                // receives the exception rather than that code.
                intReturn = 1;
                throw ex;
            }
            finally
            {
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return intReturn;
        }


        /// <summary>
        /// Returns a DataSet with the single table from LoadEmployeeByEmpNoForCheckDuplicate. The
        /// caller inspects its rows to decide whether the number is already in use.
        /// </summary>
        public DataSet CheckDuplicateEmpNo(Employee employee, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet employeeds = new DataSet();

            bool opendb = false;
            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                }

                employeeds.Tables.Add(employeeDAL.LoadEmployeeByEmpNoForCheckDuplicate(employee, tempDB));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employee = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return employeeds;
        }

        /// <summary>
        /// Works the same way as CheckDuplicateEmpNo, but matches by NRIC through
        /// LoadEmployeeByNricForCheckDuplicate.
        /// </summary>
        public DataSet CheckDuplicateNric(Employee employee, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet employeeds = new DataSet();

            bool opendb = false;
            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                }

                employeeds.Tables.Add(employeeDAL.LoadEmployeeByNricForCheckDuplicate(employee, tempDB));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employee = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
            return employeeds;
        }

        /// <summary>
        /// Sets query.IsBoolean to true when IsHideWage is "Q" and the employee appears in the
        /// hide-wage list. It never sets the flag to false, so the caller's prior value stands
        /// otherwise. Exceptions pass straight to the caller, and finally only closes a connection
        /// opened here.
        /// </summary>
        public void CheckIsEmployeeHideWage(Employee empno, ref Query query, AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataTable dtHideWage = new DataTable();
            bool opendb = false;

            try
            {
                if (tempDB == null)
                {
                    opendb = true;
                    this.OpenDB(dbToken);
                    // IsEncrypt is copied from the token only onto a connection opened here. A
                    // caller's connection keeps its own setting.
                    tempDB.IsEncrypt = accessToken.IsEncrypt;
                }

                if (query.IsHideWage == "Q")
                {
                    dtHideWage = employeeDAL.LoadHideWageEmployee(query, tempDB);
                    if (dtHideWage != null && dtHideWage.Rows.Count > 0)
                    {
                        // Single quotes are doubled so the number stays inside the filter's string
                        // literal, and a null No becomes an empty string. For example, O'Neil
                        // becomes EMP_NO='O''Neil'.
                        DataRow[] dr = dtHideWage.Select("EMP_NO='" + (empno.No ?? string.Empty).Replace("'", "''") + "'");
                        if (dr.Length > 0)
                        {
                            query.IsBoolean = true;
                        }
                    }
                }
            }
            finally
            {
                if (opendb)
                {
                    this.CloseDB();
                }
            }
        }
        public void GetTORMENEXDefaultSetting(ref Profile profile, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL pp1 = new PayPara1DAL();
            DataTable dt = new DataTable();

            bool opendb = false;

            try
            {
                // This method opens and closes its own connection under the same tempDB rule as
                // the methods above.
                if (tempDB == null)
                {
                    opendb = true;
                    OpenDB(dbToken);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Setting pp1 to null clears only the local reference.
                pp1 = null;
                if (opendb)
                {
                    this.CloseDB();
                }
            }
        }
    }
}
