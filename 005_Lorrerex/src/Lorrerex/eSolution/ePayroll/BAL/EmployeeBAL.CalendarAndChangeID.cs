/*
 * Builds an employee's day-by-day work calendar from pay group details, and deletes or renumbers
 * an employee across each table and column that a schema query returns. Every method shares the
 * class's dbToken. When it is null, a method opens its own connection from the access token, and
 * the writing methods also begin a transaction that they commit, roll back on error and close.
 * When a caller has already set dbToken, all work runs in the caller's connection and transaction.
 * DeleteEmployee and ChangeEmployeeID first call the table-listing methods, which then reuse the
 * open connection. The last four methods open a connection only if none exists and pass a single
 * query through.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;
using System.Globalization;
using static Lorrerex.eSolution.ePayroll.BAL.PayGroupBAL;
using Lorrerex.Misc;
using System.Web.Script.Serialization;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        #region "Employee"
        /// <summary>
        /// Returns 0 when the calendar is written or when the pay group has no start date. Returns
        /// -1 when called from the leave benefit screen and calendar rows already exist in the
        /// start-to-end range.
        /// </summary>
        public int GenerateEmployeeCalendar(Employee employee, AccessToken accesstoken)
        {
            int ret = 0;
            DataTable resultEmpPayGroupDetail = new DataTable();
            EmployeeCalendarDAL objEmployeeCalendarDAL = new EmployeeCalendarDAL();
            EmployeePaygroupDetailDAL objEmployeePaygroupDetailDAL = new EmployeePaygroupDetailDAL();
            PayGroupMasterDAL objPayGroupMasterDAL = new PayGroupMasterDAL();
            PayGroupDetailDAL objPayGroupDetailDAL = new PayGroupDetailDAL();
            DataTable resultEmpCalendar = new DataTable();
            DataTable dtHoliday = new DataTable();

            bool IsAdvancedSetting = false;
            bool IsNewDB = false;
            try
            {
                // A connection and transaction are opened here only when no caller supplied one,
                // and IsNewDB records this. The later commit, rollback and close run only when
                // IsNewDB is set, so a caller's transaction is left for the caller to finish.
                if (dbToken == null)
                {
                    DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
                    IsNewDB = true;
                    OpenDB(token);
                    dbToken.TransBegin();
                }
                PayGroupBAL objPayGroupBAL = new PayGroupBAL(dbToken);
                // target employee only
                if (!employee.IsChangeEmpWeekly)
                {
                    // The pay group details are deleted and regenerated first, so the reload below
                    // reads this employee's fresh rows. When IsChangeEmpWeekly is set, the
                    // existing details are reused unchanged.
                    employee.PayGroup.Period.IniYear = Convert.ToInt32(employee.PayGroup.Period.Year);
                    employee.PayGroup.Employee.No = employee.No;
                    //delete existing employee pay group details
                    objEmployeePaygroupDetailDAL.DeleteEmployeePayGroupDetail(employee.PayGroup, dbToken);
                    // generate employee pay group details
                    objPayGroupBAL.GenerateEmployeePayGroupDetails(employee.PayGroup, accesstoken);
                }
                // load pay group details
                resultEmpPayGroupDetail = objEmployeePaygroupDetailDAL.LoadEmployeePayGroupDetails(employee.PayGroup, dbToken);


                // get total day per week, if not present
                if (string.IsNullOrEmpty(employee.PayGroup.TotalDay.ToString()) || employee.PayGroup.TotalDay == 0)
                {
                    PayGroup paygroup = employee.PayGroup;
                    objPayGroupBAL.LoadPayGroupMasterByPayGroupAndYear(ref paygroup, accesstoken);
                }

                DataTable dtIsAdvance = objPayGroupMasterDAL.GetPublicHolidayApplyToCalender(employee.PayGroup.Code, employee.PayGroup.Period.Year, dbToken);
                if (dtIsAdvance != null && dtIsAdvance.Rows.Count > 0)
                {
                    // Only the first returned row is read, and only the exact trimmed value "T"
                    // turns on advanced setting. Advanced setting is what makes public holidays
                    // override work codes.
                    IsAdvancedSetting = dtIsAdvance.Rows[0]["ADVANCEDSETTING"].ToString().Trim() == "T" ? true : false;
                }

                if (IsAdvancedSetting)
                {
                    // get advanced setting public holiday
                    dtHoliday = objPayGroupMasterDAL.GetPublicHoliday("", employee.PayGroup.Period.Year, dbToken);
                }

                // A default DateTime start date means no period to generate. The pay group detail
                // changes made above are still committed when this method owns the transaction,
                // and no calendar rows are touched.
                if (employee.PayGroup.StartDate == new DateTime())
                {
                    if (IsNewDB)
                    {
                        dbToken.TransCommit();
                    }
                    return ret;
                }

                //generate from start date
                employee.Calendar.Date = employee.PayGroup.StartDate;

                /* For Calendar Management
                 * if() will execute, only from Employee Movement LeaveBenefit tab "Generate Calendar button
                 */
                if (employee.Message1 == "FromLeaveBenefit")
                {
                    // From the leave benefit screen, existing rows in the range block regeneration
                    // and the method returns -1 without deleting anything. Otherwise the old
                    // calendar is deleted before inserting.
                    resultEmpCalendar = objEmployeeCalendarDAL.LoadIDByFromTo(employee.No, employee.PayGroup.StartDate, employee.PayGroup.EndDate, dbToken);
                    if (resultEmpCalendar != null && resultEmpCalendar.Rows.Count > 0)
                    {
                        if (IsNewDB)
                        {
                            dbToken.TransCommit();
                        }
                        return ret = -1;
                    }
                    else
                    {
                        objEmployeeCalendarDAL.DeleteEmployeeCalendar(employee, dbToken);
                    }
                }
                else
                {
                    // delete employee calendar unless changing pay group
                    if (!employee.IsChangePayGroup)
                    {
                        objEmployeeCalendarDAL.DeleteEmployeeCalendar(employee, dbToken);
                    }
                    else // record will keep
                    {
                        // When the pay group changes, existing rows are kept and loaded by date so
                        // that the loop updates them in place instead of inserting duplicates.
                        resultEmpCalendar = objEmployeeCalendarDAL.LoadIDByFromTo(employee.No, employee.PayGroup.StartDate, employee.PayGroup.EndDate, dbToken);
                    }
                }

                List<string> listWorkCode = new List<string>();
                // Flattens the detail rows into one repeating cycle of work codes, in DAY order.
                // For example, TotalDay 7 with two detail rows gives 14 codes, and TotalDay 10
                // with one row gives 10.
                for (int i = 0; i < resultEmpPayGroupDetail.Rows.Count; i++)
                {
                    listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY1"].ToString().Trim());
                    listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY2"].ToString().Trim());
                    listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY3"].ToString().Trim());
                    listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY4"].ToString().Trim());
                    listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY5"].ToString().Trim());
                    listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY6"].ToString().Trim());
                    listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY7"].ToString().Trim());
                    if (employee.PayGroup.TotalDay >= 8)
                    {
                        listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY8"].ToString().Trim());
                    }
                    if (employee.PayGroup.TotalDay >= 9)
                    {
                        listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY9"].ToString().Trim());
                    }
                    if (employee.PayGroup.TotalDay == 10)
                    {
                        listWorkCode.Add(resultEmpPayGroupDetail.Rows[i]["DAY10"].ToString().Trim());
                    }
                }

                // The cycle index starts at the calendar's day-of-week offset and must be less
                // than the code count. An empty code list throws on the first date.
                int counter = employee.Calendar.dayOfWeekStart;

                for (DateTime dt2 = employee.Calendar.Date; dt2 <= employee.PayGroup.EndDate; dt2 = dt2.AddDays(1))
                {
                    bool isPH = false;
                    employee.Calendar.WorkCode = listWorkCode[counter];
                    // Advances through the cycle and wraps to 0 after the last code. For example,
                    // with 14 codes and a start of 12, the first three dates use indexes 12, 13
                    // and 0.
                    if (counter < listWorkCode.Count - 1)
                        counter++;
                    else
                        counter = 0;

                    if (IsAdvancedSetting)
                    {
                        // A date listed in the advanced public holiday table is flagged. Its work
                        // code is then replaced with "O" just before the row is saved.
                        var selected = dtHoliday.AsEnumerable().Where(myRow => myRow.Field<DateTime>("DATE") == dt2);
                        if (selected != null && selected.Count() > 0)
                        {
                            isPH = true;
                        }
                    }

                    if (employee.IsChangePayGroup)
                    {
                        if (resultEmpCalendar != null && resultEmpCalendar.Rows.Count > 0)
                        {
                            // Matches an existing calendar row by its DATE. A match has only its
                            // work code updated by ID, and a date without a row is inserted as
                            // new.
                            DataRow dr = resultEmpCalendar.AsEnumerable().FirstOrDefault(x => Convert.ToDateTime(x["DATE"]) == dt2);
                            if (dr != null)
                            {
                                // The "O" override only changes the shared Calendar object for
                                // this date. The next iteration sets WorkCode again from the
                                // cycle, so the override never carries over.
                                if (isPH) employee.Calendar.WorkCode = "O";
                                objEmployeeCalendarDAL.UpdateCalendarByID(Convert.ToInt32(dr["ID"]), employee.Calendar.WorkCode, dbToken);
                            }
                            else
                            {
                                employee.Calendar.Date = dt2;
                                if (isPH) employee.Calendar.WorkCode = "O";
                                objEmployeeCalendarDAL.InsertEmployeeCalendar(employee.Calendar, dbToken);
                            }
                        }
                        else
                        {
                            employee.Calendar.Date = dt2;
                            if (isPH) employee.Calendar.WorkCode = "O";
                            objEmployeeCalendarDAL.InsertEmployeeCalendar(employee.Calendar, dbToken);
                        }
                    }
                    else
                    {
                        employee.Calendar.Date = dt2;
                        if (isPH) employee.Calendar.WorkCode = "O";
                        objEmployeeCalendarDAL.InsertEmployeeCalendar(employee.Calendar, dbToken);
                    }
                }

                if (IsNewDB)
                {
                    dbToken.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (IsNewDB)
                {
                    dbToken.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsNewDB)
                {
                    CloseDB();
                }
            }
            // The tables are disposed only after a successful run, because an exception leaves the
            // method from the catch block.
            resultEmpCalendar.Dispose();
            resultEmpPayGroupDetail.Dispose();

            return ret;
        }

        // FOR CHANGE EMPLOYEE NO
        public DataTable LoadTablesAndColumns(AccessToken accesstoken)
        {
            // Returns the table and column pairs that DeleteEmployee works through. When dbToken
            // is already open, the query runs on that connection and it is not closed here.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL SQLDAL = new SQLDAL();
            DataTable resultDB = new DataTable();
            bool IsNewDB = false;
            try
            {
                if (dbToken == null)
                {
                    IsNewDB = true;
                    OpenDB(token);
                }
                resultDB = SQLDAL.LoadTablesAndColumns(dbToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsNewDB)
                {
                    CloseDB();
                }
            }
            return resultDB;
        }
        /* END CHANGE EMPLOYEE NO */

        public int DeleteEmployee(Employee employee, AccessToken accesstoken)
        {
            // Removes the employee by calling a delete for every table and column pair, then
            // clears the category, pass and audit records. This all happens in one transaction
            // when the method opens the connection itself.
            int ret = 0;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            EmployeeAllowanceDAL objEmployeeAllowancedal = new EmployeeAllowanceDAL();
            bool IsNewDB = false;
            try
            {
                if (dbToken == null)
                {
                    IsNewDB = true;
                    OpenDB(token);
                    dbToken.IsEncrypt = accesstoken.IsEncrypt;
                    dbToken.TransBegin();
                }
                // The encryption flag is copied again so that it also applies when a caller
                // supplied dbToken.
                if (dbToken != null)
                    dbToken.IsEncrypt = accesstoken.IsEncrypt;

                // Because dbToken is open by now, this call reuses the same connection and
                // transaction rather than opening its own.
                DataTable resultEmpTable = LoadTablesAndColumns(accesstoken);

                if (resultEmpTable != null && resultEmpTable.Rows.Count > 0)
                {
                    for (int i = 0; i < resultEmpTable.Rows.Count; i++)
                    {
                        employee.TableDetail.TDTableName = resultEmpTable.Rows[i]["TABLE_NAME"].ToString().Trim();
                        employee.TableDetail.TDColumnName = resultEmpTable.Rows[i]["COLUMN_NAME"].ToString().Trim();
                        objEmployeeDAL.DeleteEmployee(employee, dbToken);
                    }
                    // These follow-up deletes and the audit removal run only when the schema query
                    // returned at least one table.
                    objEmployeeDAL.DeleteCategoryESO(employee, dbToken);
                    objEmployeeDAL.DeleteCategoryMEM(employee, dbToken);
                    objEmployeeDAL.DeleteIntPassByID(employee.No, accesstoken.CompanyKey, dbToken);

                    // The audit delete is given the token built from the access token at the
                    // start, not the open dbToken.
                    DeleteAuditEmployee(employee, accesstoken, token);
                }

                if (IsNewDB)
                {
                    dbToken.TransCommit();
                }

            }
            catch (Exception ex)
            {
                ret = 1;
                if (IsNewDB)
                {
                    dbToken.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objEmployeeDAL = null;
                if (IsNewDB)
                {
                    CloseDB();
                }
            }
            return ret;
        }

        /* CHANGE EMPLOYEE NO */
        public DataSet LoadTableAndColumnsForChangeEmployeeID(AccessToken accesstoken)
        {
            // Builds the table and column list for renumbering. It first collects the tables whose
            // foreign key status reads "ENABLED" and passes them to the column query.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL SQLDAL = new SQLDAL();
            DataSet resultEmPDB = new DataSet();
            bool IsNewDB = false;
            try
            {
                if (dbToken == null)
                {
                    IsNewDB = true;
                    OpenDB(token);
                }
                DataTable tblFKStatus = SQLDAL.GetForeignKeyConstraintStatus(dbToken);
                string disabled_tables = string.Empty;

                if (tblFKStatus != null && tblFKStatus.Rows.Count > 0)
                {
                    for (int i = 0; i < tblFKStatus.Rows.Count; i++)
                    {
                        if (tblFKStatus.Rows[i]["STATUS"].ToString().Trim() == "ENABLED")
                            disabled_tables += tblFKStatus.Rows[i]["TABLE_NAME"].ToString().Trim() + "','";
                    }
                    if (disabled_tables != string.Empty)
                        disabled_tables = disabled_tables.Substring(0, disabled_tables.Length - 3);
                }

                resultEmPDB.Tables.Add(SQLDAL.LoadTablesAndColumns2(disabled_tables, dbToken));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsNewDB)
                {
                    CloseDB();
                }
            }
            return resultEmPDB;
        }

        /// <summary>
        /// Returns 2 when the new number already exists, before anything is changed. Returns 0
        /// after every table holding the old number is updated.
        /// </summary>
        public int ChangeEmployeeID(Employee employee, AccessToken accesstoken)
        {
            int ret = 0;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            DataTable resultEmpDB = new DataTable();
            bool IsNewDB = false;
            Employee emp = new Employee();
            try
            {
                if (dbToken == null)
                {
                    IsNewDB = true;
                    OpenDB(token);
                    dbToken.TransBegin();
                }
                ReportMainBAL reportmaindal = new ReportMainBAL(dbToken);

                // The duplicate check runs before any update. On this early return, the finally
                // block still closes a connection opened here.
                if (objEmployeeDAL.LoadEmployeeByEmpNoForCheckDuplicate(employee, dbToken).Rows.Count > 0) // check duplicate employee no
                {
                    return ret = 2;
                }

                resultEmpDB = LoadTableAndColumnsForChangeEmployeeID(accesstoken).Tables[0];

                for (int i = 0; i < resultEmpDB.Rows.Count; i++)
                {
                    emp = new Employee();
                    emp.TableDetail.TDTableName = resultEmpDB.Rows[i]["TABLE_NAME"].ToString();
                    emp.TableDetail.TDColumnName = resultEmpDB.Rows[i]["COLUMN_NAME"].ToString();
                    emp.No = employee.No;
                    emp.OldNo = employee.OldNo;

                    // Each pair is updated only when its column actually holds the old employee
                    // number. Pairs without it are skipped.
                    if (objEmployeeDAL.ExistEmpNo(emp.TableDetail.TDTableName, emp.TableDetail.TDColumnName, emp.OldNo, dbToken) > 0)
                    {
                        objEmployeeDAL.UpdateEmployee2(emp, dbToken);
                    }
                    else
                    {
                        continue;
                    }
                }

                // These calls use the emp left by the last loop pass. Its No and OldNo match the
                // input employee, and if the table list is empty it is the blank Employee created
                // at the top.
                objEmployeeDAL.UpdateCategoryESO(emp, dbToken);
                objEmployeeDAL.UpdateCategoryMEM(emp, dbToken);
                objEmployeeDAL.UpdateIntPass(emp, dbToken);
                // After the column updates, the employee code is synced and queries are
                // regenerated for the new number. The change is then written to the audit trail
                // with the period and cycle.
                objEmployeeDAL.UpdateEmpCodeWithEmpNo(employee.No, dbToken);
                reportmaindal.GenerateQueryForAll(employee.No, accesstoken);
                InsertAuditChangeEmpNo(employee.No, employee.OldNo, employee.Period.Value, employee.Cycle.Code, accesstoken, token);

                // Only one customized company setting also records the old employee number.
                if (accesstoken.Customize_Company == "RALDEVAN")
                {
                    objEmployeeDAL.UpdateOldEmployeeNo(employee, dbToken);
                }

                if (IsNewDB)
                {
                    dbToken.TransCommit();
                }
            }
            catch (Exception ex)
            {
                ret = 1;
                if (IsNewDB)
                {
                    dbToken.TransRollback();
                }
                // The rethrown message names the table and column that emp held when the failure
                // occurred. This points to where the renumbering stopped.
                throw new Exception(ex.Message + " Table:" + emp.TableDetail.TDTableName + " | Column: " + emp.TableDetail.TDColumnName);
            }
            finally
            {
                objEmployeeDAL = null;
                if (IsNewDB)
                {
                    CloseDB();
                }
            }
            return ret;
        }
        /* END CHANGE EMPLOYEE NO */

        /* SUCCESS FACTOR API */
        // Retrieve Employee by EmpNo
        public DataTable GetEmployeeDataForSuccessFactorAPIByEmpNo(string emp_no, AccessToken access)
        {
            // Opens a connection only when none exists, and leaves it open after returning. There
            // is no transaction, and the query result is returned as is.
            DbToken token = MiscBAL.initsqlserverDbToken(access);
            if (dbToken == null) OpenDB(token);

            EmployeeDAL objEmployeeDAL = new EmployeeDAL();

            DataTable returnData = objEmployeeDAL.GetEmployeeDataForSuccessFactorAPIByEmpNo(emp_no, dbToken);

            return returnData;
        }
        // Get Employee Name by EmpNo Array
        public DataTable GetEmpNameForSuccessFactorAPIByEmpNo(string lstEmpNos, AccessToken access)
        {
            // The employee numbers arrive as a single string and are passed unchanged to the
            // query.
            DbToken token = MiscBAL.initsqlserverDbToken(access);
            if (dbToken == null) OpenDB(token);

            EmployeeDAL objEmployeeDAL = new EmployeeDAL();

            DataTable returnData = objEmployeeDAL.GetEmpNameForSuccessFactorAPIByEmpNo(lstEmpNos, dbToken);
            return returnData;
        }

        public DataTable GetEmpProsRejoin(string empNo, DateTime progDate, DateTime effDate, AccessToken access)
        {
            // Passes the employee number and both dates straight to the query, opening a
            // connection only if none is open.
            DbToken token = MiscBAL.initsqlserverDbToken(access);
            if (dbToken == null) OpenDB(token);

            EmployeeDAL objEmployeeDAL = new EmployeeDAL();

            return objEmployeeDAL.GetEmpProsRejoin(empNo, progDate, effDate, dbToken);
        }


        public DataTable BatchUpdateCategorySSP(AccessToken access)
        {
            // Runs the batch category update across employees on the shared connection and returns
            // the table it produces.
            DbToken token = MiscBAL.initsqlserverDbToken(access);
            if (dbToken == null) OpenDB(token);

            return new EmployeeDAL().UpdateCategorySSp(dbToken);
        }
        /* END SUCCESS FACTOR API */

        #endregion

    }
}
