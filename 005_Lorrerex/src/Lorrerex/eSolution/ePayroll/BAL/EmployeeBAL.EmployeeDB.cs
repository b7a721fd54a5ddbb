/*
 * Employee business-layer operations for payroll: autocomplete lookups, duplicate checks by
 * employee number or NRIC, employee updates and deletes, a statutory save with audit, a blacklist
 * check, and small date and truncation helpers. The instance methods share the inherited db
 * connection field and open it only when it is null, usually building a DbToken from the access
 * token first. Most of them record in a local flag that they opened it, so that they close only
 * what they opened. The write methods begin a transaction only when they opened the connection
 * themselves. Reads go through DAL classes that return DataTables, which are then mapped into
 * result objects here.
 */
using System;
using System.Data;
using System.ServiceModel;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns autocomplete rows for the search parameters. When IsLargeEmpCount is "1", a
        /// single row is fetched and the overall match count is attached to it separately.
        /// Otherwise WithDesc chooses between the plain query and the described query. Rows are
        /// mapped to EmployeeAutoComplete by CollectionHelper.ConvertTo.
        /// </summary>
        public List<EmployeeAutoComplete> LoadEmployeeForAutoComplete(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();
            DataTable dt = new DataTable();
            List<EmployeeAutoComplete> lstresult = new List<EmployeeAutoComplete>();
            // True only when this call opened db, so the finally block closes it; a connection
            // supplied by the caller is left open.
            bool IsCloseDB = false;
            try
            {
                if (db == null)
                {
                    IsCloseDB = true; OpenDB(dbToken);
                }
                if (accesstoken.IsLargeEmpCount == "1")
                {
                    dt = dalObj.LoadTopOneEmployeeForAutoComplete(obj, db);
                }
                else
                {
                    if (obj.WithDesc)
                    {
                        dt = dalObj.LoadEmployeeForAutoCompleteWithDesc(obj, db);
                    }
                    else
                    {
                        dt = dalObj.LoadEmployeeForAutoComplete(obj, db);
                    }
                }

                lstresult = CollectionHelper.ConvertTo<EmployeeAutoComplete>(dt);
                if (accesstoken.IsLargeEmpCount == "1")
                {
                    // TotalCount is set only on the first element and only when a row came back.
                    // With zero rows the count query is skipped and the caller gets an empty list.
                    if (lstresult.Count > 0)
                    {
                        lstresult[0].TotalCount = dalObj.GetEmpCoutForLORREVEX(obj, db);
                    }
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Nulling the parameter only clears this method's local reference; the caller's
                // object is unaffected.
                obj = null;
                dt.Dispose();
                if (IsCloseDB)
                {
                    CloseDB();
                }
            }
            return lstresult;
        }

        /// <summary>
        /// Builds the employee number and name list for the company and income tax query. Unlike
        /// the other readers, it creates a DbConnect directly instead of calling OpenDB. On close
        /// it also resets db to null, so the next call opens a fresh connection.
        /// </summary>
        public List<EmpNoAndEmpName> LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();
            DataSet ds = new DataSet();
            List<EmpNoAndEmpName> lstresult = new List<EmpNoAndEmpName>();
            bool IsCloseDB = false;
            DataTable dt = new DataTable();
            try
            {
                if (db == null)
                {
                    IsCloseDB = true;
                    db = new DbConnect();
                    db.OpenConnection(dbToken);
                }
                dt = dalObj.LoadEmployeeForAutoCompleteWithCompanyAndIncomeTaxNo(query, db);
                // The table is wrapped in a DataSet so it can be read forward through
                // CreateDataReader below.
                ds.Tables.Add(dt);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    IDataReader dr = ds.Tables[0].CreateDataReader();
                    while (dr.Read())
                    {
                        EmpNoAndEmpName t = new EmpNoAndEmpName();
                        // A DBNull EMP_NO or EMP_NAME is skipped rather than converted, so that
                        // property keeps its default while the row is still added. Present values
                        // are trimmed.
                        if (dr["EMP_NO"] != DBNull.Value)
                        {
                            t.No = dr["EMP_NO"].ToString().Trim();
                        }
                        if (dr["EMP_NAME"] != DBNull.Value)
                        {
                            t.EmpName = dr["EMP_NAME"].ToString().Trim();
                        }
                        lstresult.Add(t);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                query = null;
                if (IsCloseDB)
                {
                    db.CloseConnection(); db = null;
                }
            }
            return lstresult;
        }

        /// <summary>
        /// Saves the edited employee, then updates the dependent data: service-period ages when the
        /// date of birth changed, the EPass data, and the setup row tied to the employee. When this
        /// call opened the connection, all steps share one transaction, so a failure rolls back
        /// every step. With a caller's connection, commit and rollback are left to the caller.
        /// </summary>
        public void UpdateEmployeeDB(EmployeeInserItem eobj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();
            EmpServDAL dal = new EmpServDAL();
            DataTable dt = new DataTable();
            bool IsCloseDB = false;

            try
            {
                if (db == null)
                {
                    IsCloseDB = true;
                    OpenDB(dbToken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    db.TransBegin();
                }
                // Covers the case where db was already open, so the encryption flag follows the
                // current access token either way.
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;

                dalObj.UpdateEmployeeDB(eobj, db);
                if (eobj.IsChangeDOB)
                {
                    // Loads the service rows for this employee and login period; each row's PERIOD
                    // gets an age derived from the new birth date.
                    dt = dal.LoadDataByEmpNoAndPeriodDB(eobj.EItem.EmpNo, eobj.LoginPeriod, db);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string sPeriod = dt.Rows[i]["PERIOD"].ToString();
                            // PERIOD is read as yyyyMM. Both dates become month counts, and the
                            // difference is divided by 12 in integer arithmetic before becoming a
                            // double, giving whole years. Example: PERIOD "202403" and birth July
                            // 1990 give 3 + 24288 - (23880 + 7) = 404 months, so age 33.
                            double age = (Convert.ToInt32(sPeriod.Substring(4, 2)) + Convert.ToInt32(sPeriod.Substring(0, 4)) * 12 - (eobj.EItem.DateOfBirth.Year * 12 + eobj.EItem.DateOfBirth.Month)) / 12;
                            dal.UpdateAgeDB(eobj.EItem.EmpNo, age, sPeriod, db);
                        }
                    }
                }
                // EPass is reloaded from the employee number only when the NRIC changed. Otherwise
                // the EPass the caller sent is written back unchanged by the next line.
                if (eobj.IsChangeNric)
                    eobj.EPass = GetEpassByEmpNo(eobj.EItem.EmpNo, accesstoken.LoginCountry, db);
                dalObj.UpdateEpassDB(eobj.EPass, eobj.EItem.EmpNo, db);
                SetupDAL dalSetupDal = new SetupDAL();

                // When Is_epf_old is "T", the setup row is inserted if none exists for the
                // employee (count zero or less). If one exists, it is updated with the email when
                // one was given, or with the login database and name when the email is empty. Any
                // other value removes the setup row.
                if (eobj.EItem.Is_epf_old == "T")
                {
                    if (dalSetupDal.IsEMSInSetupDB(eobj.EItem.EmpNo, db) <= 0)
                    {
                        dalSetupDal.InsertSetupFromEMSDB(eobj.EItem.EmpNo, eobj.EItem.EmpName, eobj.LOGIN_DB, eobj.Email, db);
                    }
                    else if (eobj.Email != string.Empty)
                    {
                        dalSetupDal.UpdateSetupFromEMSDB(eobj.EItem.EmpNo, eobj.Email, db);
                    }
                    else
                    {
                        dalSetupDal.UpdateSetupFromDetailDB(eobj.LOGIN_DB, eobj.EItem.EmpName, eobj.EItem.EmpNo, db);
                    }
                }
                else
                {
                    dalSetupDal.DeleteSetupFromDetailDB(eobj.EItem.EmpNo, db);
                }
                // Commit only when this call started the transaction; a caller-owned transaction
                // stays open.
                if (IsCloseDB)
                {
                    db.TransCommit();
                }
            }
            catch (Exception exc)
            {
                // Rollback follows the same rule as commit, so an outer transaction is not rolled
                // back here; the exception still propagates to the caller.
                if (IsCloseDB)
                {
                    db.TransRollback();
                }
                throw exc;
            }
            finally
            {
                dalObj = null;
                dal = null;
                eobj = null;
                if (IsCloseDB)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Removes an employee from every table the SQL DAL lists together with the column holding
        /// the employee number, one delete per table and column pair. It then clears the ESO and
        /// MEM category rows, all inside one transaction when this call opened the connection.
        /// </summary>
        public void DeleteEmployeeDB(EmployeeQueryItem obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();
            SQLDAL dalSql = new SQLDAL();
            EmployeeAllowanceDAL dalEmployee = new EmployeeAllowanceDAL();
            bool IsCloseDB = false;
            try
            {
                if (db == null)
                {
                    IsCloseDB = true;
                    OpenDB(dbToken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    db.TransBegin();
                }
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;

                DataTable dt = dalSql.LoadTablesAndColumns(db);
                // When the table list is empty, no delete runs at all, including the two category
                // deletes.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string TABLE_NAME = dt.Rows[i]["TABLE_NAME"].ToString().Trim();
                        string COLUMN_NAME = dt.Rows[i]["COLUMN_NAME"].ToString().Trim();

                        dalObj.DeleteEmployeeDB(obj.EmpNo, TABLE_NAME, COLUMN_NAME, db);
                    }
                    dalObj.DeleteCategoryESODB(obj.EmpNo, db);
                    dalObj.DeleteCategoryMEMDB(obj.EmpNo, db);
                }
                dt.Dispose();
                if (IsCloseDB)
                {
                    db.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (IsCloseDB)
                {
                    db.TransRollback();
                }
                throw exc;
            }
            finally
            {
                dalObj = null;
                dalSql = null;
                if (IsCloseDB)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Updates the user's show-again prompt flag. CloseDB runs in finally whether or not this
        /// call opened db, so a connection supplied by the caller is closed here too.
        /// </summary>
        public void AutoPromptIsShowAgainDB(UserSetupBO obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserAccessDAL dal = new UserAccessDAL();
            try
            {
                if (db == null)
                {
                    OpenDB(dbToken);
                }
                dal.UpdateIsShowAgainByUserID(obj, db);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                dal = null;
                CloseDB();
            }
        }
        /// <summary>
        /// Clears the employee's photo through UpdatePhotoNullDB. As with the prompt flag update,
        /// the connection is closed on exit even if it was already open.
        /// </summary>
        public void DeletePhotoDB(EmployeeQueryItem obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();

            try
            {
                if (db == null)
                {
                    OpenDB(dbToken);
                }
                dalObj.UpdatePhotoNullDB(obj.EmpNo, db);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                dalObj = null;
                CloseDB();
            }
        }

        /// <summary>
        /// Looks up an existing employee with the same number. With no match, the returned
        /// EmployeeInfo is freshly constructed with nothing assigned, so callers check its fields
        /// to tell whether a duplicate exists.
        /// </summary>
        public EmployeeInfo CheckDuplicateEmpNoDB(EmployeeQueryItem obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();

            DataTable dt = new DataTable();
            EmployeeInfo info = new EmployeeInfo();
            bool IscloseDB = false;
            try
            {
                if (db == null)
                {
                    IscloseDB = true;
                    OpenDB(dbToken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;

                dt = dalObj.GetDuplicateByEmpNo(obj.EmpNo, db);
                if (dt != null && dt.Rows.Count > 0)
                {
                    info.EMP_NO = dt.Rows[0]["EMP_NO"].ToString().Trim();
                    info.EMP_NAME = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                    info.NEW_IC = dt.Rows[0]["NEW_IC"].ToString().Trim();
                    info.COMPANYCODE = dt.Rows[0]["COMPANYCODE"].ToString().Trim();
                    // Only the first row is read. HIRED_DATE goes through Convert.ToDateTime,
                    // which throws on DBNull, so a matched row needs a hire date.
                    info.HIRED_DATE = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]);
                    info.DEPARTMENT_CODE = dt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                obj = null;
                dalObj = null;
                dt.Dispose();
                if (IscloseDB)
                {
                    CloseDB();
                }
            }
            return info;
        }

        /// <summary>
        /// Looks up an employee by NRIC using the same empty-result convention as the number check.
        /// Values here are not trimmed, and the COMPANYCODE column is stored in FUND_AC_NO, so
        /// callers read the company code from that property.
        /// </summary>
        public EmployeeInfo CheckDuplicateNricDB(EmployeeQueryItem obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();

            DataTable dt = new DataTable();
            EmployeeInfo info = new EmployeeInfo();
            bool IsCloseDB = false;
            try
            {
                if (db == null)
                {
                    IsCloseDB = true;
                    OpenDB(dbToken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;

                dt = dalObj.GetDulicateByNric(obj.NewIc, db);
                if (dt != null && dt.Rows.Count > 0)
                {
                    info.EMP_NO = dt.Rows[0]["EMP_NO"].ToString();
                    info.EMP_NAME = dt.Rows[0]["EMP_NAME"].ToString();
                    info.NEW_IC = dt.Rows[0]["NEW_IC"].ToString();
                    info.FUND_AC_NO = dt.Rows[0]["COMPANYCODE"].ToString();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                dalObj = null;
                obj = null;
                if (IsCloseDB)
                {
                    CloseDB();
                }
            }
            return info;
        }

        /// <summary>
        /// Runs the search query and maps each row to EmpNoAndEmpName through
        /// CollectionHelper.ConvertTo; an empty table gives an empty list.
        /// </summary>
        public List<EmpNoAndEmpName> LoadEmployeeNoAndNameWithQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();

            DataTable dt = new DataTable();
            List<EmpNoAndEmpName> lstresult = new List<EmpNoAndEmpName>();
            bool IsCloseDB = false;
            try
            {
                if (db == null)
                {
                    IsCloseDB = true;
                    OpenDB(dbToken);
                    db.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (db != null) db.IsEncrypt = accesstoken.IsEncrypt;

                dt = dalObj.LoadEmployeeNoAndNameWithQuery(obj, db);
                lstresult = CollectionHelper.ConvertTo<EmpNoAndEmpName>(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                obj = null;
                dt.Dispose();
                dalObj = null;
                if (IsCloseDB)
                {
                    CloseDB();
                }
            }
            return lstresult;
        }

        /// <summary>
        /// Saves an employee's statutory settings and pay item rows, then audits the change. param
        /// carries the pay item fields, EIS_CLASS, IS_UPDATE, EMP_NO, PERIOD and CYCLE. paramEE
        /// carries the employee fields and the EMP_NO used for the lookups.
        /// </summary>
        public void StatutorySave(Dictionary<string, object> param, Dictionary<string, object> paramEE, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                // A transaction is begun only when db was null, yet the commit, rollback and close
                // below run in every case.
                if (db == null)
                {
                    OpenDB(dbToken);
                    db.IsEncrypt = accessTokenDB.IsEncrypt;
                    db.TransBegin();
                }

                if (db != null) db.IsEncrypt = accessTokenDB.IsEncrypt;
                EmployeeDAL dalObj = new EmployeeDAL();
                EmpPayItemMyDAL empPayItemMyDAL = new EmpPayItemMyDAL();
                string eisNationality = dalObj.getEmployeeNationalityByEmpNo(db, paramEE["EMP_NO"].ToString());
                // Any EIS class other than "3" requires the trimmed nationality code to be exactly
                // one of the three codes named in the message. Otherwise the save stops before any
                // write.
                if (param["EIS_CLASS"].ToString() != "3")
                {
                    if (eisNationality.Trim() != "MAL" && eisNationality.Trim() != "MY" && eisNationality.Trim() != "MYS")
                    {
                        throw new Exception("EIS Type : Employee's Nationality Code must be either MAL, MY or MYS");
                    }
                }


                // Snapshot of the pay items taken before any write; it is compared with the
                // snapshot after the save to build the audit trail.
                DataSet OldEmpPayItemMy = empPayItemMyDAL.LoadAllByEmpNo(db, paramEE["EMP_NO"].ToString());
                dalObj.StatutorySave(db, paramEE);

                // update employee_empPayItemMy
                if (param["IS_UPDATE"].ToString().Trim() == "F")
                {
                    // With IS_UPDATE "F" an insert runs first; with any other value only the two
                    // saves below run.
                    empPayItemMyDAL.InsertEmpPayItemEmpNoMAL(db, param);
                }
                empPayItemMyDAL.SaveEmpPayItemMy(db, param);
                empPayItemMyDAL.SaveEmployeeEmpPayItemMy(db, param);

                // The DAL calls report failures through db.ErrMsg instead of throwing. A non-empty
                // message is turned into an exception here so it reaches the rollback.
                if (!string.IsNullOrEmpty(db.ErrMsg))
                {
                    throw new Exception(db.ErrMsg);
                }

                DataSet NewEmpPayItemMy = empPayItemMyDAL.LoadAllByEmpNo(db, paramEE["EMP_NO"].ToString());
                // The audit compares the old and new pay item sets for the employee, user, period
                // and cycle. It runs inside the same transaction, so an audit failure also rolls
                // back the save.
                ProcessAuditForStandard(OldEmpPayItemMy, NewEmpPayItemMy, param["EMP_NO"].ToString(), accessTokenDB.User,
               param["PERIOD"].ToString(), param["CYCLE"].ToString(), db);

                db.TransCommit();

                CloseDB();
            }
            catch (Exception exc)
            {
                db.TransRollback();
                CloseDB();
                throw exc;
            }
        }

        /// <summary>
        /// Returns the employee row as a table named "Employee" inside a new DataSet. The
        /// connection is closed on success or failure, whoever opened it. Errors reported through
        /// db.ErrMsg become exceptions.
        /// </summary>
        public DataSet GetEmpByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                if (db == null)
                {
                    OpenDB(dbToken);
                    db.IsEncrypt = accessTokenDB.IsEncrypt;
                }

                if (db != null) db.IsEncrypt = accessTokenDB.IsEncrypt;
                EmployeeDAL dalObj = new EmployeeDAL();
                DataTable dt = dalObj.GetEmpByEmpNo(db, param);
                if (!string.IsNullOrEmpty(db.ErrMsg))
                {
                    throw new Exception(db.ErrMsg);
                }
                CloseDB();
                DataSet ds = new DataSet();
                dt.TableName = "Employee";
                ds.Tables.Add(dt);
                return ds;
            }
            catch
            {
                CloseDB();
                throw;
            }
        }

        /// <summary>
        /// Fills a Period with the period string that AllowanceDAL reads. It opens db when null and
        /// does not close it, so the connection stays on the instance for later calls.
        /// </summary>
        public Period GetYearFromEmpServ(AccessToken accesstoken)
        {
            Period pcPeriod = new Period();
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL dalObj = new AllowanceDAL();
            try
            {
                if (db == null)
                {
                    OpenDB(dbToken);
                }
                string sPeriod = dalObj.GetPeriodByEmpNo(db);
                pcPeriod.sPeriod = sPeriod;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return pcPeriod;
        }

        /// <summary>
        /// Same as the overload above, but db must already be open, since this overload neither
        /// builds a token nor opens a connection.
        /// </summary>
        public Period GetYearFromEmpServ()
        {
            Period pcPeriod = new Period();
            AllowanceDAL dalObj = new AllowanceDAL();
            try
            {
                string sPeriod = dalObj.GetPeriodByEmpNo(db);
                pcPeriod.sPeriod = sPeriod;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return pcPeriod;
        }

        /// <summary>
        /// Cuts value to the given number of decimal places toward zero, with the multiply and
        /// truncate done in decimal. Example: 3.14159 with 2 places gives 314.159, truncated to
        /// 314, then 3.14; -2.567 gives -2.56. NaN, infinities and values beyond the decimal range
        /// make Convert.ToDecimal throw.
        /// </summary>
        public static double Truncate(double value, int places)
        {
            decimal c = Convert.ToDecimal(Math.Pow(10, places));
            decimal d = Convert.ToDecimal(value);
            return Convert.ToDouble(Math.Truncate(d * c) / c);
        }

        /// <summary>
        /// Same truncation as Truncate, but returns the decimal result without converting back to
        /// double.
        /// </summary>
        public static decimal TruncateDecimal(double value, int places)
        {
            decimal c = Convert.ToDecimal(Math.Pow(10, places));
            decimal d = Convert.ToDecimal(value);
            return Math.Truncate(d * c) / c;
        }

        /// <summary>
        /// Returns 366 for a leap year and 365 otherwise, so "2024" gives 366. The year must parse
        /// as an Int16 between 1 and 9999, otherwise the conversion or IsLeapYear throws.
        /// </summary>
        public static int CalendarDays(string year)
        {
            int days = 0;
            if (DateTime.IsLeapYear(Convert.ToInt16(year)))
            {
                days = 366;
            }
            else
            {
                days = 365;
            }
            return days;
        }

        /// <summary>
        /// Inserts the employee and hands back its number, read and trimmed from employee.No after
        /// InsertEmployee returns.
        /// </summary>
        public void InsertEmployeeAndReturnNo(Employee employee, ref string EmpNo, AccessToken accesstoken)
        {
            InsertEmployee(employee, accesstoken);
            EmpNo = employee.No.Trim();
        }

        /// <summary>
        /// Checks an NRIC against terminated employee records. sBListEmpNo and sActivateEmpNo start
        /// as "F". On a match, EmpNo, EmpName, HiredDate, TerminationDate and Department are
        /// filled, and sActivateEmpNo may get the months since termination. Without a match, only
        /// EmpNo can change, through the plain NRIC lookup, and the other ref values keep what the
        /// caller passed in.
        /// </summary>
        public void IsBlackList(string NRIC, string LoginPeriod, ref string sBListEmpNo, ref string sActivateEmpNo, ref string EmpNo, AccessToken accesstoken, ref string EmpName, ref DateTime HiredDate, ref DateTime TerminationDate, ref string Department)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dalObj = new EmployeeDAL();
            sBListEmpNo = "F";
            sActivateEmpNo = "F";
            bool IsCloseDB = false;
            try
            {
                if (db == null)
                {
                    IsCloseDB = true;
                    OpenDB(dbToken);
                }
                DataTable dt = new DataTable();
                dt = dalObj.GetReasonTerminationCodeAndDateByIC(NRIC, accesstoken.Customize_Company, db);
                if (dt != null && dt.Rows.Count > 0)
                {
                    EmpNo = dt.Rows[0]["EMP_NO"].ToString().Trim();
                    // The blacklist value is read only for the LORREVEX customisation. A non-empty
                    // value replaces "F" and suppresses the month count.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        if (dt.Rows[0]["BLACKLIST"].ToString().Trim() != string.Empty) sBListEmpNo = dt.Rows[0]["BLACKLIST"].ToString().Trim();
                    }
                    // The month count is computed only when no blacklist value replaced "F".
                    if (sBListEmpNo == "F")
                    {
                        DateTime dtTermination = new DateTime();
                        // A DBNull termination date leaves the default DateTime, year 1. The year
                        // check below treats that as absent, as it does any date in 1900 or
                        // earlier.
                        if (dt.Rows[0]["TERMINATION_DATE"] != DBNull.Value)
                        {
                            dtTermination = Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]);
                        }
                        if (dtTermination.Year > 1900)
                        {
                            // LoginPeriod must be at least six characters in yyyyMM form; it is
                            // rebuilt as "yyyy/MM" for Convert.ToDateTime.
                            DateTime dtLogin = Convert.ToDateTime(LoginPeriod.Substring(0, 4) + "/" + LoginPeriod.Substring(4, 2));
                            // Months from termination to the login period. Example: a November
                            // 2023 termination with LoginPeriod "202403" gives (2024 - 2023) * 12
                            // + 3 - 11 = 4, returned as "4".
                            int months = (dtLogin.Year - dtTermination.Year) * 12 + dtLogin.Month - dtTermination.Month;
                            sActivateEmpNo = months.ToString();
                        }
                    }
                    EmpName = dt.Rows[0]["EMP_NAME"].ToString().Trim();

                    DateTime dtHired = new DateTime();
                    // Empty or pre-1901 hire dates come back as the default DateTime rather than
                    // the stored value; the termination date below follows the same rule.
                    if (dt.Rows[0]["HIRED_DATE"].ToString() != string.Empty && Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]).Year > 1900)
                    {
                        dtHired = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]);
                    }
                    HiredDate = dtHired;

                    DateTime dtTerminated = new DateTime();
                    if (dt.Rows[0]["TERMINATION_DATE"].ToString() != string.Empty && Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).Year > 1900)
                    {
                        dtTerminated = Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]);
                    }
                    TerminationDate = dtTerminated;

                    Department = dt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                }
                else
                {
                    // Fallback when no terminated record matched the NRIC: only the employee
                    // number is looked up.
                    dt = dalObj.GetEmpNoByIC(NRIC, db);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        EmpNo = dt.Rows[0]["EMP_NO"].ToString().Trim();
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                dalObj = null;
                if (IsCloseDB)
                {
                    CloseDB();
                }
            }
        }
    }
}
