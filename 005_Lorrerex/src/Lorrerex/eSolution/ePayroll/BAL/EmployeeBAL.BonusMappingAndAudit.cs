/*
 * Provides the employee-side business operations for audit trail rows, employee lookups for
 * dropdown and auto-complete lists, bonus code mappings, EIRAS year data, month-by-month period
 * tables and bank account checks. Every public method works through the shared `this.DBC`
 * connection and calls `OpenDB` only when it is null. Some methods track this with `bClose` so
 * that they close or commit only a connection they opened themselves. The `DbToken` comes from
 * `MiscBAL.initsqlserverDbToken`, and the SQL runs in `*DAL` objects that receive `this.DBC` or a
 * caller's `DbConnect`. Results go back as `DataSet` objects holding one or more `DataTable`
 * objects, or as a filled `Employee`.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Xml.Serialization;
using System.Xml.Xsl;
using Lorrerex.Misc2;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region public method
        /// <summary>
        /// Writes one `UPDATE` audit row that records a department change (`OLD_DEP` to `DEP`) for
        /// an employee in a period and cycle. It runs inside the caller's open connection when
        /// there is one. Otherwise it opens its own connection and transaction and finishes them
        /// itself.
        /// </summary>
        public void InsertAuditAutoUpdateAccessRight(ReDesignationAndPromo obj, AccessTokenDB accesstoken, DbToken dbToken)
        {
            // True only when this call opened the connection, so only then does it commit, roll
            // back and close. A caller that supplied `this.DBC` keeps control of its own
            // transaction.
            bool bClose = false;

            try
            {
                //If the connection is not open, open the connection.
                if (this.DBC == null)
                {
                    bClose = true;
                    OpenDB(dbToken);

                    // The encryption flag must be set before the transaction starts and before the
                    // DAL writes, because the DAL reads it from the connection.
                    this.DBC.IsEncrypt = accesstoken.IsEncrypt;
                    DBC.TransBegin();
                }
                // Runs on both paths, so a connection that was already open also gets this token's
                // encryption flag.
                if (this.DBC != null) this.DBC.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL adal = new AuditDAL();
                Audit audit = new Audit();

                audit.NewValue = obj.DEP;
                audit.OldValue = obj.OLD_DEP;
                audit.Description = "Auto Update of Department";
                audit.Otherdesciption = "Update from Transfer page.";
                audit.Operation = "UPDATE";
                audit.TranStamp = DateTime.Now;
                // `AccessTokenDB.User` is used directly as the user id, while the `AccessToken`
                // overload in `InsertAuditView` reads `User.UserID`.
                audit.User.UserID = accesstoken.User;
                audit.Period.Value = obj.PERIOD.Value;
                audit.Cycle.Code = obj.PERIOD.sCycle;
                audit.Empno = obj.EMP_NO;
                audit.TableName = "REPORTDETAIL";
                audit.FieldName = "FIELDVALUE";

                // The `false` argument is passed straight to `InsertWithEmpNo`, and
                // `InsertAuditView` and `UpdateAuditCaptureByLine` pass the same value.
                adal.InsertWithEmpNo(audit, this.DBC, false);

                if (bClose)
                {
                    DBC.TransCommit();
                }
            }
            catch (Exception)
            {

                // On a caller's connection nothing is rolled back here; the exception is rethrown
                // unchanged so that the caller can decide.
                if (bClose)
                {
                    DBC.TransRollback();
                }
                throw;
            }
            finally
            {
                // Closing and setting `DBC` to null go together, so the next call sees no
                // connection and opens a fresh one.
                if (bClose)
                {
                    DBC.CloseConnection();
                    this.DBC = null;
                }
            }
        }
        #endregion public method

        #region Employee For QUERY  tbdlgEmployeeQuery
        /// <summary>
        /// Get Employee Number and name for drop down list, with query condition related (Employee Status).
        /// </summary>
        /// <param name="query">The Query Object class contain all the parameters.</param>
        /// <param name="period">The Period Object class contain all the parameters.</param>
        /// <param name="accesstoken">The Accesstoken Object class contain all the parameters.</param>
        /// <returns>Datatable</returns>
        public DataSet LoadEmployeeForDropdownDataSet(Query query, Period period, AccessToken accesstoken)
        {
            // Builds a `DataSet` with a single table of employee numbers and names filtered by the
            // query and the period's year. It closes the connection only when this call opened it.
            DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL edal = new EmployeeDAL();
            DataSet ds = new DataSet();
            List<EmpNoAndEmpName> oEmpList = new List<EmpNoAndEmpName>();

            bool bClose = false;
            try
            {
                //If the connection is not open, open the connection.
                if (this.DBC == null)
                {
                    bClose = true;
                    OpenDB(DBToken);
                }
                ds.Tables.Add(edal.LoadEmployeeCodeAndNamebyQueryandYear(query, period, this.DBC));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                query = null;
                period = null;
                if (bClose)
                {
                    CloseDB();
                }
            }
            //return datatable
            return ds;
        }
        #endregion Employee For QUERY  tbdlgEmployeeQuery

        #region Bonus Code
        /// <summary>
        /// To save data to database
        /// </summary>
        /// <param name="obj"></param>
        public void SaveBonusMapping(List<BonusMapping> Listobj, AccessTokenDB accessTokenDB)
        {

            // Saves a whole batch of bonus mappings in one transaction. It starts a transaction on
            // `this.DBC` even when the connection was already open, and on success it commits and
            // calls `CloseDB` in either case.
            try
            {
                DbToken DBToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                //If the connection is not open, open the connection.
                if (this.DBC == null)
                {
                    OpenDB(DBToken);
                }
                this.DBC.TransBegin();
                BonusDueDAL bdal = new BonusDueDAL();
                // An empty list skips the loop, and the transaction is committed with no changes.
                if (Listobj.Count > 0)
                {
                    BonusMapping obj = new BonusMapping();
                    for (int j = 0; j < Listobj.Count; j++)
                    {
                        obj = Listobj[j];
                        // A mapping is saved only when its bonus code has at least one record for
                        // that period year.
                        if (bdal.IsHasRecord(obj.BONU_CODE, obj.Period.Year, this.DBC) > 0)
                        {
                            // Existing mappings for the employee type are deleted before each
                            // insert. If several list items share an `EMP_TYPE`, a later item
                            // deletes what an earlier one inserted in the same transaction.
                            bdal.DeleteMappCode(obj.EMP_TYPE, this.DBC);
                            bdal.InsertBonuMapping(obj, this.DBC);
                        }
                        else
                        {
                            // One unknown bonus code rolls back the whole batch, including rows
                            // already inserted for earlier items. The message carries the
                            // zero-based index, so a failure on the third item gives "nocode2".
                            this.DBC.TransRollback();
                            CloseDB();
                            throw new Exception("nocode" + j.ToString());
                        }
                    }

                }
                this.DBC.TransCommit();
                CloseDB();
            }
            catch
            {
                CloseDB();
                throw;
            }

        }

        /// <summary>
        /// To load all record from Bonus Mapping Table
        /// </summary>
        /// <param name="accesstoken">The accesstoken contains the Parameters.</param>
        /// <returns>Dataset</returns>
        public DataSet LoadBonusMapping(AccessTokenDB accesstoken)
        {

            // Returns every bonus mapping row as one table in a new `DataSet`, opening `this.DBC`
            // first if needed.
            DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            //If the connection is not open, open the connection.
            if (this.DBC == null)
            {
                OpenDB(DBToken);
            }
            BonusDueDAL bdal = new BonusDueDAL();
            DataSet resultset = new DataSet();

            // `bClose` is never set to true here, so the finally block does not call `CloseDB`.
            bool bClose = false;

            try
            {
                resultset.Tables.Add(bdal.LoadBonMapingAll(this.DBC));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (bClose)
                {
                    CloseDB();
                }
            }

            return resultset;
        }
        /// <summary>
        /// To load all record from Bonus Mapping Table
        /// </summary>
        /// <param name="accesstoken">The accesstoken contains the Parameters.</param>
        /// <returns>Dataset</returns>
        public DataSet LoadBonusMappingByEmpType(string EmpType, AccessTokenDB accesstoken)
        {

            // Same flow as `LoadBonusMapping`, but the DAL filters the mappings by the given
            // employee type.
            DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            //If the connection is not open, open the connection.
            if (this.DBC == null)
            {
                OpenDB(DBToken);
            }
            BonusDueDAL bdal = new BonusDueDAL();
            DataSet resultset = new DataSet();

            bool bClose = false;

            try
            {
                // The result is a one-table `DataSet`. When no mapping matches, the table comes
                // back as the DAL returns it and is not checked here.
                resultset.Tables.Add(bdal.LoadBonMapingbyID(EmpType, this.DBC));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (bClose)
                {
                    CloseDB();
                }
            }

            return resultset;
        }

        #endregion Bonus Code

        # region Malaysia EIRAS

        /// <summary>
        /// Loads EIRAS data for the year and settings in `obj`. The query depends on the token's
        /// country, and `CloseDB` is called in finally whether or not this method opened the
        /// connection.
        /// </summary>
        public DataSet GetEIrasData(EIrasItems obj, AccessToken accesstoken)
        {
            DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL edal = new EmployeeDAL();
            DataSet resultset = new DataSet();

            try
            {
                if (this.DBC == null)
                {
                    OpenDB(DBToken);
                }

                // The country match is case-sensitive and exact, so only the value "MALAYSIA"
                // takes the `GetEIrasByYearMY` path.
                if (accesstoken.Country == "MALAYSIA")
                {
                    DataTable dtResult = edal.GetEIrasByYearMY(obj, this.DBC);
                    // Only on the Malaysia path, and only when the token's approval email setting
                    // is "send_to_personal", is the table passed through `ReplacePersonalEmail`
                    // before it is added.
                    if (accesstoken.EmsApprovalEmail == "send_to_personal")
                        dtResult = edal.ReplacePersonalEmail(dtResult, "", this.DBC);

                    resultset.Tables.Add(dtResult);
                }
                else
                    resultset.Tables.Add(edal.GetEIrasByYear(obj, this.DBC));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                edal = null;
                CloseDB();
            }

            return resultset;
        }
        #endregion Malaysia EIRAS
        /// <summary>
        /// Get Employee Number and name for auto complete, with query condition.
        /// </summary>
        /// <param name="query">The Query Object class contain all the parameters.</param>
        /// <param name="accesstoken">The Accesstoken Object class contain all the parameters.</param>
        /// <returns>Datatable</returns>
        public DataSet LoadEmployeeForAutoCompleteDataSet(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            // Returns auto-complete data for employees matching `obj`. The result's shape depends
            // on the token's large-employee-count flag, so callers must check how many tables come
            // back.
            DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL edal = new EmployeeDAL();
            DataTable dtbl = new DataTable();
            DataSet ds = new DataSet();
            bool bClose = false;

            try
            {
                //If the connection is not open, open the connection.
                if (this.DBC == null)
                {
                    bClose = true;
                    OpenDB(DBToken);
                }
                // When the flag is "1", the `DataSet` holds two tables: table 0 comes from
                // `LoadTopOneEmployeeForAutoComplete`, and table 1 has a single `COUNT` column and
                // one row holding the matching employee count. Any other value gives one table
                // with the full auto-complete list.
                if (accesstoken.IsLargeEmpCount == "1")
                {
                    ds.Tables.Add(edal.LoadTopOneEmployeeForAutoComplete(obj, this.DBC));

                    // The count table is built in memory, and `Rows.Add` stores the value returned
                    // by `GetEmpCoutForLORREVEX` as that row's only cell.
                    DataTable dt = new DataTable();
                    dt.Columns.AddRange(new[] { new DataColumn("COUNT") });
                    dt.Rows.Add(edal.GetEmpCoutForLORREVEX(obj, this.DBC));

                    ds.Tables.Add(dt);
                }
                else
                    ds.Tables.Add(edal.LoadEmployeeForAutoComplete(obj, this.DBC));
                
            }

            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                obj = null;
                dtbl.Dispose();
                if (bClose)
                {
                    CloseDB();
                }
            }
            //return datatable
            return ds;
        }

        /// <summary>
        /// Get Period in between two period
        /// </summary>
        /// <param name="FromPeriod">Period From</param>
        /// <param name="Toperiod">Period from</param>
        /// <returns>DataTable</returns>
        protected DataTable PeriodInFromToPeriod(int FromPeriod, int Toperiod)
        {
            // Periods are integers shaped `yyyyMM`, and the first four digits are taken as the
            // year. A value with fewer than four digits makes `Substring` throw
            // `ArgumentOutOfRangeException`.
            int FromYear = Convert.ToInt32(FromPeriod.ToString().Substring(0, 4));
            int ToYear = Convert.ToInt32(Toperiod.ToString().Substring(0, 4));
            DataTable dtblperiod = new DataTable();

            DataColumn dtper = new DataColumn("PERIOD", typeof(string));
            DataColumn dtcycle = new DataColumn("CYCLE", typeof(string));
            DataColumn dtEmpAmt = new DataColumn("AMT_EE", typeof(double));
            dtblperiod.Columns.Add(dtper);
            dtblperiod.Columns.Add(dtcycle);
            dtblperiod.Columns.Add(dtEmpAmt);

            // Walks every month of every year from `FromYear` to `ToYear` and keeps only those
            // inside the inclusive range. For example, 202311 to 202402 keeps 202311, 202312,
            // 202401 and 202402. Each kept month adds two rows, so that range gives 8 rows.
            for (int i = FromYear; i <= ToYear; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    // Builds the period number by padding the month to two digits. Year 2024 and
                    // month 3 give "202403", which becomes 202403.
                    int NewPeriod = Convert.ToInt32(i.ToString() + j.ToString().PadLeft(2, '0'));
                    // Both bounds are inclusive. If `FromPeriod` is greater than `Toperiod`, no
                    // month passes and the table is returned with columns only.
                    if (NewPeriod >= FromPeriod & NewPeriod <= Toperiod)
                    {
                        DataRow dr;
                        //Monthly
                        dr = dtblperiod.NewRow();
                        // Each kept month gets a monthly ("M") row and an extra pay ("E") row, in
                        // that order, both starting at an amount of 0. `PERIOD` is a string
                        // column, so the int is stored as its text.
                        dr["AMT_EE"] = 0;
                        dr["PERIOD"] = NewPeriod;
                        dr["CYCLE"] = "M";
                        dtblperiod.Rows.Add(dr);
                        //Extra pay
                        dr = dtblperiod.NewRow();
                        dr["AMT_EE"] = 0;
                        dr["PERIOD"] = NewPeriod;
                        dr["CYCLE"] = "E";
                        dtblperiod.Rows.Add(dr);
                    }
                }
            }
            return dtblperiod;
        }

        /// <summary>
        /// To pub primary key to parent table field
        /// </summary>
        /// <param name="AutoIncrement"></param>
        /// <param name="DbConn"></param>
        public void UpdateRecordIDFromParentAutoIncrementID(int AutoIncrement, DbConnect DbConn)
        {
            ImportModule importm = new ImportModule();
            ImportModuleDAL idal = new ImportModuleDAL();

            // Uses the `ET_OBJ` of a newly created `ImportModule` and runs the update on the
            // caller's `DbConn`. No connection is opened, committed or closed here, and
            // `AutoIncrement` is not read.
            idal.UPDATE_EMPLOYEE_BY_EMPLOYMENT(importm.ET_OBJ, DbConn);
        }

        #region  Audit
        /// <summary>
        /// Insert audit trails
        /// </summary>
        /// <param name="EmpNo">The Employee No</param>
        /// <param name="TableName">The Table to be updated</param>
        /// <param name="Page">Page Name</param>
        /// <param name="Period">Current Process Period</param>
        /// <param name="Cycle">Current process cycle</param>
        /// <param name="accesstoken">The accesstoken contains the Parameters.</param>
        public void InsertAuditView(string EmpNo, string TableName, string Page, string Period, string Cycle, AccessToken accesstoken)
        {
            // Records that a page or table was viewed as a `VIEW` audit row with empty new-value
            // and field-name entries. `CloseDB` runs in finally whether or not this method opened
            // the connection.
            try
            {
                DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);

                //If the connection is not open, open the connection.
                if (this.DBC == null)
                {
                    OpenDB(DBToken);
                    this.DBC.IsEncrypt = accesstoken.IsEncrypt;
                }
                // Runs on both paths, so a connection that was already open also takes the token's
                // encryption flag.
                if (this.DBC != null) this.DBC.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL adal = new AuditDAL();
                Audit audit = new Audit();

                audit.NewValue = "";
                audit.Operation = "VIEW";
                audit.Description = Page;
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = EmpNo;
                audit.Period.Value = Period;
                audit.Cycle.Code = Cycle;
                audit.TableName = TableName;
                audit.FieldName = "";
                // A non-empty employee number goes through `InsertWithEmpNo`, and an empty one
                // through the plain `Insert`. A null `EmpNo` is not equal to `string.Empty`, so it
                // also takes the `InsertWithEmpNo` path.
                if (EmpNo != string.Empty)
                    adal.InsertWithEmpNo(audit, this.DBC, false);
                else
                    adal.Insert(audit, this.DBC);


            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Insert audit trails 
        /// </summary>
        /// <param name="EmpNo">The Employee No</param>
        /// <param name="KeyValue">Primary Key Value of the record</param>
        /// <param name="KeyColumn">Primary Key Column name</param>
        /// <param name="TableName">The Table to be updated</param>
        /// <param name="ColumnName">The Column Name to be updated</param>
        /// <param name="DataType">Data Type of the record</param>
        /// <param name="Period">Current Process Period</param>
        /// <param name="Cycle">Current process cycle</param>
        /// <param name="NewValue">The value of record to be updated</param>
        /// <param name="dbcon">The Database connection object</param>
        /// <param name="UserID">The User Id</param>
        public void UpdateAuditCaptureByLine(string PageName, string EmpNo, string KeyValue, string KeyColumn, string TableName,
            string ColumnName, string DataType, string Period, string Cycle, string NewValue, DbConnect dbcon, string UserID)
        {

            // Compares each current row's value in `ColumnName` with `NewValue` and writes an
            // `Update` audit row only for rows that differ. It opens, commits and closes nothing,
            // so the connection it uses must already be open.
            try
            {
                AuditDAL adal = new AuditDAL();
                Audit audit = new Audit();
                SQLDAL sqldal = new SQLDAL();
                Search objSearch = new Search();

                // Builds a single search condition, `KeyColumn` equal to `KeyValue`, which
                // `GetData` uses to read the matching rows of `TableName`.
                objSearch.SearchType = KeyColumn;
                objSearch.SearchParam = KeyValue;
                List<Search> oSearchList = new List<Search>();
                oSearchList.Add(objSearch);

                // Reads current rows matching the key column and value; the audit uses the dbcon
                // argument when given, otherwise this.DBC.
                DbConnect conn = dbcon != null ? dbcon : this.DBC;
                DataTable dt = sqldal.GetData(conn, oSearchList, TableName);
                // With no matching rows, or a null table, no audit row is written.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Object oldval = null;
                        // `DataType` is matched case-sensitively against fixed names, and each
                        // branch compares values in that type. With "decimal", an old "10.50" and
                        // a new "10.5" count as equal and are skipped, while with "string" they
                        // differ and are audited. A value that cannot be converted makes `Convert`
                        // throw `FormatException`, which ends the loop.
                        if (DataType == "string")
                        {
                            oldval = dt.Rows[i][ColumnName].ToString().Trim();
                            // An empty old value is never treated as equal, so a row whose column
                            // is blank is always audited when it is reached.
                            if (Convert.ToString(oldval) != string.Empty)
                            {
                                if (Convert.ToString(oldval) == NewValue)
                                    continue;
                            }
                        }
                        if (DataType == "int")
                        {
                            oldval = dt.Rows[i][ColumnName].ToString().Trim();
                            if (Convert.ToString(oldval) != string.Empty)
                            {
                                if (Convert.ToInt32(oldval) == Convert.ToInt32(NewValue))
                                    continue;
                            }
                        }
                        if (DataType == "datetime")
                        {
                            oldval = dt.Rows[i][ColumnName].ToString().Trim();
                            if (Convert.ToString(oldval) != string.Empty)
                            {
                                if (Convert.ToDateTime(oldval) == Convert.ToDateTime(NewValue))
                                    continue;
                            }
                        }
                        if (DataType == "decimal")
                        {
                            oldval = dt.Rows[i][ColumnName].ToString().Trim();
                            if (Convert.ToString(oldval) != string.Empty)
                            {
                                if (Convert.ToDecimal(oldval) == Convert.ToDecimal(NewValue))
                                    continue;
                            }
                        }
                        if (DataType == "boolean")
                        {
                            oldval = dt.Rows[i][ColumnName].ToString().Trim();
                            if (Convert.ToString(oldval) != string.Empty)
                            {
                                if (Convert.ToDecimal(oldval) == Convert.ToDecimal(NewValue))
                                    continue;
                            }
                        }

                        // One `Audit` instance is filled again for each differing row and written
                        // straight away. Every field is set again each time, so no value carries
                        // over between rows.
                        audit.NewValue = NewValue;
                        audit.OldValue = oldval.ToString();

                        audit.Operation = "Update";
                        audit.Description = PageName;
                        audit.TranStamp = DateTime.Now;
                        audit.User.UserID = UserID;
                        audit.Empno = EmpNo;
                        audit.Period.Value = Period;
                        audit.Cycle.Code = Cycle;
                        audit.TableName = TableName;
                        audit.FieldName = ColumnName;

                        // Uses the same `EmpNo` rule as `InsertAuditView`, but writes through
                        // `conn`, which is the `dbcon` argument or `this.DBC`.
                        if (EmpNo != string.Empty)
                            adal.InsertWithEmpNo(audit, conn, false);
                        else
                            adal.Insert(audit, conn);
                    }
                }
            }
            catch (Exception ae)
            {
                throw ae;
            }
        }
        #endregion

        /// <summary>
        /// Validates the first bank account's length for the LORREVEX customization and, when it passes,
        /// returns details of another employee holding the same account number. The returned
        /// Employee is new and stays empty when nothing matches; IsLenghtIsEqual is always set
        /// before return.
        /// </summary>
        public Employee CheckBankAccountLenghtAndBankName(Employee employee, ref bool IsLenghtIsEqual, AccessToken accesstoken)
        {
            // The method reads `employee.Bank[0]` without checking for it, so the employee must
            // have at least one bank entry.
            DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL blDal = new BankDAL();
            EmployeeBankDAL ebankDal = new EmployeeBankDAL();
            EmployeeDAL employeeDal = new EmployeeDAL();
            DataTable dt = new DataTable();
            int accountLenght = 0;
            bool bClose = false;
            string restrictDuplicate = string.Empty;
            string bankid=string.Empty;
            string account_no=string.Empty;
            // The result object is separate from the input `employee`. Its fields are filled only
            // from the bank lookup and the duplicate-account lookup below.
            Employee oemployee = new Employee();
            try
            {
                //If the connection is not open, open the connection.
                if (this.DBC == null)
                {
                    bClose = true;
                    OpenDB(DBToken);
                }
                BankMasterSetup objBank = new BankMasterSetup();
                objBank.BANK_ID = employee.Bank[0].Bank_ID;
                objBank.BANK_BRANCH = employee.Bank[0].Bank_Branch;
                objBank.COUNTRY = accesstoken.Country;

                // Starts as passing, and only the LORREVEX branch can set it to false.
                IsLenghtIsEqual = true;

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    dt = blDal.GetAccountLenghtByBankIDAndBranch(objBank, this.DBC);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // A blank or missing `CHK_AC_NO_LEN` gives a required length of 0. In that
                        // case any non-empty account number fails the check, because no length
                        // equals 0.
                        accountLenght = dt.Rows[0]["CHK_AC_NO_LEN"].ToString().Trim() != string.Empty ? Convert.ToInt32(dt.Rows[0]["CHK_AC_NO_LEN"]) : 0;

                    }
                    // Only the LORREVEX customization checks length; for every other company
                    // IsLenghtIsEqual stays true and the duplicate-account lookup always runs.
                    if (employee.Bank[0].Bank_Ac_No != string.Empty)
                    {
                        // For this bank id, the fixed rule of 10 or 12 digits replaces the table
                        // length. A 10- or 12-character number passes, and any other length fails.
                        if (objBank.BANK_ID == "7339")
                        {
                            if (employee.Bank[0].Bank_Ac_No.Length == 10 || employee.Bank[0].Bank_Ac_No.Length == 12)
                            {
                                IsLenghtIsEqual = true;
                            }
                            else
                            {
                                IsLenghtIsEqual = false;
                            }
                        }
                        else
                        {
                            // For other banks the length must match exactly. With `CHK_AC_NO_LEN`
                            // set to 8, the number "123456789" (length 9) fails.
                            if (accountLenght != employee.Bank[0].Bank_Ac_No.Length)
                            {
                                IsLenghtIsEqual = false;
                            }
                        }
                    }
                }

                if (IsLenghtIsEqual)
                {
                    // dt still holds the bank lookup here, which only ran for LORREVEX; for other
                    // companies it is the empty table created above, so BankName is left unset.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        oemployee.Bank[0].BankName = dt.Rows[0]["BANKNAME"].ToString().Trim();
                    }

                    // Runs only after the length check passes. It replaces `dt`, so from here on
                    // the table holds the matching employee bank rows, not the bank setup row.
                    dt = ebankDal.GetEmpBankByAccountNoByNotSameNewIc(employee, this.DBC);

                    if (dt != null && dt.Rows.Count > 0)
                    {                        
                        oemployee.EmpName = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                        oemployee.Bank[0].Bank_Ac_No = dt.Rows[0]["BANK_AC_NO"].ToString().Trim();
                        // Only the first matching row is used. A blank date, or one whose text is
                        // exactly "01/01/1900", becomes `default(DateTime)`; any other text goes
                        // through `Convert.ToDateTime`.
                        oemployee.Hireddate = !string.IsNullOrEmpty(dt.Rows[0]["HIRED_DATE"].ToString().Trim()) ? dt.Rows[0]["HIRED_DATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]) : default(DateTime);
                        oemployee.TerminationDate = !string.IsNullOrEmpty(dt.Rows[0]["TERMINATION_DATE"].ToString().Trim()) ? dt.Rows[0]["TERMINATION_DATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]) : default(DateTime);
                        oemployee.COMPANY_CODE = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                        // The matched employee's number goes into `OldNo`, and its company code,
                        // name and account number are copied alongside it.
                        oemployee.OldNo = dt.Rows[0]["EMP_NO"].ToString().Trim();
                    }

                }




            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                blDal = null;
                // The connection is closed only if this call opened it, so a caller's `this.DBC`
                // stays open.
                if (bClose)
                {
                    CloseDB();
                }
            }
            return oemployee;
        }
    }
}
