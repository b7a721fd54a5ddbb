/*
 * Business-layer methods on the shared CasualAllowanceBAL class that load casual allowance and
 * transaction data, maintain per-department salary rates, copy casual totals into another company
 * database and import weekly TMS time records as casual transactions. Every method works through
 * the inherited dbconn field. If dbconn is null, the method opens a connection, and in most
 * methods it records that it owns the connection so it can commit, roll back and close only what
 * it opened. A connection set by a caller is reused as is. DAL objects run the SQL, while this
 * class builds filters, temp-table names, batch codes and the text logs returned to callers.
 */
using System;
using System.Linq;
using System.Text;

using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;

using System.Security;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class CasualAllowanceBAL : BaseBAL, EpayrollServiceLibrary.ICasualAllowanceBAL
    {
        /// <summary>
        /// Returns a DataSet holding one table of casual allowances for the year of the given
        /// period. Only period.Year reaches the DAL.
        /// </summary>
        public DataSet LoadCasualAllowance(Period period, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            AllowanceDAL CasualAllowanceDAL = new AllowanceDAL();

            DataSet ds = new DataSet();

            // Records whether this call created dbconn, so the finally block closes only a
            // connection opened here and leaves a caller's connection open.
            bool NewDBconnection = false;
            try
            {
                if (dbconn == null)
                {
                    NewDBconnection = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                ds.Tables.Add(CasualAllowanceDAL.LoadCasualAllowance(period.Year, dbconn));
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CasualAllowanceDAL = null;

                if (NewDBconnection)
                {
                    dbconn.CloseConnection();
                    // Resetting the shared field to null lets the next call on this instance open
                    // a fresh connection instead of reusing the closed one.
                    dbconn = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Loads casual transactions grouped by batch, passing a per-user, per-company session
        /// temp-table name to the DAL through obj.
        /// </summary>
        public DataSet LoadTransactionGroupByBatch(Casual obj, AccessToken accesstoken)
        {
            // The name joins "#", the user id with spaces turned into underscores, the company key
            // and a fixed suffix. For example, user "AB C" with company "X1" gives
            // "#AB_CX1_EMP_CASUAL_TRANS_BYBATCH". The leading "#" makes it a SQL Server local temp
            // table, visible only to the session that creates it.
            obj.TempTableName = "#" + accesstoken.User.UserID.Replace(" ", "_") + accesstoken.CompanyKey + "_EMP_CASUAL_TRANS_BYBATCH";
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            CasualDAL casualdao = new CasualDAL();

            DataSet ds = new DataSet();

            bool NewDBconnection = false;
            try
            {
                if (dbconn == null)
                {
                    NewDBconnection = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    OpenDB(dbToken);
                }

                // Reapplies the token's encryption setting when a caller's connection is reused,
                // so the DAL sees this token's setting on both paths.
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                ds.Tables.Add(casualdao.LoadTransactionGroupByBatch(obj, dbconn));
            }
            catch (Exception e)
            {
                // On failure, the temp-table name goes to EmployeeDAL.GetTempTableFromInValue on
                // the same connection before the exception is rethrown and the finally block runs.
                EmployeeDAL _employeedao = new EmployeeDAL();
                _employeedao.GetTempTableFromInValue(obj.TempTableName, dbconn);
                throw e;
            }
            finally
            {
                casualdao = null;

                if (NewDBconnection)
                {
                    // CloseDB pairs with the OpenDB call above and runs only when this call opened
                    // the connection.
                    CloseDB();
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns all department salary rows for one employee. A connection opened here stays
        /// assigned to dbconn after return, so later calls on the same instance reuse it.
        /// </summary>
        public DataSet GetDepartmentSalary(string EmpNo, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            if (dbconn == null)
            {
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
                dbconn.OpenConnection(dbToken);
            }
            DataSet ds = new DataSet();
            CasualDAL casualdao = new CasualDAL();
            ds.Tables.Add(casualdao.GetAllDepartmentSalary(EmpNo, dbconn));
            return ds;
        }

        /// <summary>
        /// Saves one department rate. An ID above zero updates that row's department and rate, and
        /// EmpNo and seq are not used. An ID of zero or less inserts a new row for EmpNo with the
        /// given seq.
        /// </summary>
        public void SaveDepartmentSalary(int ID, string EmpNo, string Department, decimal Rate, int seq, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            if (dbconn == null)
            {
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
                dbconn.OpenConnection(dbToken);
            }
            CasualDAL casualdao = new CasualDAL();
            if (ID > 0)
                casualdao.UpdateDepartmentSalary(ID,Department, Rate, dbconn);
            else
                casualdao.InsertDepartmentSalary(EmpNo, Department, Rate, seq, dbconn);
        }

        /// <summary>
        /// Extends a caller-built WHERE fragment with the department mapped to BatchNo, then loads
        /// the matching employees.
        /// </summary>
        public DataSet GetEmployeeByDepartment(string QueryAll, string BatchNo, AccessToken accesstoken)
        {
            EmployeeDAL _dao = new EmployeeDAL();
            CodeDAL _dao2 = new CodeDAL();
            DataSet ds = new DataSet();
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null)
                {
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                else
                {
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }

                // The department code is read from the first column of the first row returned for
                // the batch.
                DataTable dt = _dao2.GetDepartmentByBatchID(BatchNo, dbconn);
                if (dt == null || dt.Rows.Count == 0)
                    throw new Exception("Batch - Department code mapping not found.");
                // A row whose code is blank after trimming counts as no mapping, so both cases
                // raise the same error.
                if (dt.Rows[0][0].ToString().Trim() == string.Empty)
                    throw new Exception("Batch - Department code mapping not found.");

                // QueryAll must already end where " AND ..." can follow. Single quotes in the code
                // are doubled so the value stays one SQL string literal: O'X becomes 'O''X'. The
                // second condition joins CASUAL_DEP_RATE to EMPLOYEE by employee number.
                QueryAll = QueryAll + " AND CASUAL_DEP_RATE.DEPARTMENT_CODE ='" + dt.Rows[0][0].ToString().Trim().Replace("'", "''") + "'"
                            + " AND CASUAL_DEP_RATE.EMP_NO = EMPLOYEE.EMP_NO";

                ds.Tables.Add(_dao.GetEmployeeByDepartment(QueryAll,dbconn));
                return ds;
            }
            catch (Exception)
            {
                // A bare throw passes the original exception and its stack trace on to the caller.
                throw;
            }
        }

        /// <summary>
        /// Builds the same session temp-table name as LoadTransactionGroupByBatch, then passes the
        /// caller's Select and GroupBy text through to the DAL for the checklist summary.
        /// </summary>
        public DataSet LoadTransactionCheckListSummary(Casual obj, string Select, string GroupBy, AccessToken accesstoken)
        {
            obj.TempTableName = "#" + accesstoken.User.UserID.Replace(" ", "_") + accesstoken.CompanyKey + "_EMP_CASUAL_TRANS_BYBATCH";
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL casualdao = new CasualDAL();
            DataTable dataTemp = new DataTable();
            DataSet ds = new DataSet();

            bool NewDBconnection = false;
            try
            {
                if (dbconn == null)
                {
                    NewDBconnection = true;
                    dbconn = new DbConnect();
                    // On this path the encryption flag is set after the connection opens. On the
                    // reuse path it is overwritten with the token's value.
                    dbconn.OpenConnection(dbToken);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                else
                {
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }

                dataTemp = casualdao.LoadTransactionCheckListSummary(obj, Select, GroupBy, dbconn);
                ds.Tables.Add(dataTemp);
            }
            catch (Exception e)
            {
                EmployeeDAL _employeedao = new EmployeeDAL();
                _employeedao.GetTempTableFromInValue(obj.TempTableName, dbconn);
                throw e;
            }
            finally
            {
                casualdao = null;

                if (NewDBconnection)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Fills the dropdown sources into four tables in a fixed order: employee batches for the
        /// period range, departments from batches for the user, sections, then batch codes for the
        /// range. The order sets each table's index in the returned set.
        /// </summary>
        public DataSet BindDropdownListForTransactionListing(string FromPeriod, string ToPeriod,AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL casualdao = new CasualDAL();
            DataTable dataTemp = new DataTable();
            DataSet ds = new DataSet();

            bool NewDBconnection = false;
            try
            {
                if (dbconn == null)
                {
                    NewDBconnection = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                else
                {
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                ds.Tables.Add(casualdao.LoadEmployeeBatchTable(dbconn, FromPeriod, ToPeriod));
                ds.Tables.Add(casualdao.LoadDepartmentfromBatchTable(dbconn,accesstoken.User.UserID));
                ds.Tables.Add(casualdao.LoadSection(dbconn));
                ds.Tables.Add(casualdao.LoadBatchCodefromBatchTable(dbconn, FromPeriod, ToPeriod));
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                casualdao = null;

                if (NewDBconnection)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Reads per-employee casual totals from the current database and writes them as P_HTRX
        /// allowance rows into the database named by TargetDbName. Each employee gets a line in the
        /// message log.
        /// </summary>
        public void TranferCasualToAnotherDatabase(Casual obj, ref StringBuilder sbMsg, AccessToken accesstoken, string TargetDbName, string TargetAllowCode)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL _casualdao = new CasualDAL();

            TableRefDAL _tabledao = new TableRefDAL();
            TableRef _tableRef = new TableRef();
            DataTable dt = new DataTable();

            PHtrxDAL _tablePDIdao = new PHtrxDAL();
            PHtrx _tablePDI = new PHtrx();

            // The second token copies the server, user and flags of the current token but points
            // CompanyKey at the target database, so both connections use the same server and user.
            AccessToken currentaccesstoken = new AccessToken();
            currentaccesstoken.CompanyKey = TargetDbName;
            currentaccesstoken.Country = accesstoken.Country;
            currentaccesstoken.Customize_Company = accesstoken.Customize_Company;
            currentaccesstoken.IsEncrypt = accesstoken.IsEncrypt;
            currentaccesstoken.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
            currentaccesstoken.IsTimesSolution = accesstoken.IsTimesSolution;
            currentaccesstoken.SqlServer = accesstoken.SqlServer;
            currentaccesstoken.User = accesstoken.User;

            DbToken dbToken2 = MiscBAL.initsqlserverDbToken(currentaccesstoken);
            DbConnect currentdbconn = new DbConnect();
            // The target connection and its transaction are opened whether or not dbconn already
            // exists, and both are committed or rolled back and closed by this method alone.
            currentdbconn.OpenConnection(dbToken2);
            currentdbconn.TransBegin();

            bool NewDBconnection = false;
            try
            {
                if (dbconn == null)
                {
                    NewDBconnection = true;
                    // The next line uses dbconn, so this relies on OpenDB assigning the field. A
                    // source transaction is started only when this call owns the connection.
                    OpenDB(dbToken);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.TransBegin();
                }

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                // When the caller gave a query filter, the target rows are deleted for that query,
                // period and cycle. Otherwise the delete that takes only the connection is used.
                if (obj.Query.cQuery != string.Empty)
                    _tabledao.DeleteDataByPeriodAndCycleAndQuery2(obj.Query.cQuery, obj.PERIOD, obj.CYCLE, currentdbconn);
                else
                    _tabledao.DeleteDataByPeriodAndCycle(currentdbconn);


                DataTable dt3 = _tabledao.GetEmpNoFromTenureService(obj.Query.cQuery, obj.PERIOD, obj.CYCLE, dbconn);
                // Employee numbers are trimmed and joined with "','", so "A1 " and "B2" become
                // A1','B2, without the outer quotes. An empty result gives an empty string. The
                // result is stored in obj.EMPCODE and passed with obj to the load on the next
                // line.
                obj.EMPCODE = string.Join("','", dt3.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim()).ToArray());

                dt = _casualdao.LoadDataByPeriodAndCycle2(obj, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        // A new TableRef per row makes sure nothing carries over from the previous
                        // employee.
                        _tableRef = new TableRef();
                        _tableRef.Employee.No = dt.Rows[j]["EMPCODE"].ToString();
                        _tableRef.UserID = obj.User.UserID;
                        _tableRef.Period.Value = obj.PERIOD;
                        _tableRef.Cycle = obj.CYCLE;
                        _tableRef.TableName = "P_HTRX";
                        _tableRef.Rate = 0;
                        _tableRef.CurrCode = "SGD";
                        _tableRef.RateType = "";
                        _tableRef.TempType = "ALLOWANCE";
                        _tableRef.Frequency = 0;
                        _tableRef.DocName = "Transfer From Casual database(" + accesstoken.CompanyKey + ") to Full Time Database (" + TargetDbName + ")";
                        _tableRef.ValueEE = _tableRef.ValueEE + Convert.ToDouble(dt.Rows[j]["TOTAL_AMOUNT"]);

                        // Zero totals are not written to the target, but the employee is still
                        // logged as OK below.
                        if (_tableRef.ValueEE != 0)
                        {
                            _tableRef.Field = TargetAllowCode;
                            _tabledao.InsertDataFromCasualTable(_tableRef, currentdbconn);
                        }

                        _tableRef.ValueEE = 0;
                        _tableRef.Frequency = 0;
                        _tableRef.Field = string.Empty;

                        obj.STRINGBUILDER.Append("Employee# " + dt.Rows[j]["EMPCODE"].ToString().Trim() + " - OK");
                        obj.STRINGBUILDER.Append("\r\n");
                    }
                }

                // sbMsg is replaced with the log only when this call owned the source connection.
                // With a caller's connection, the lines stay only in obj.STRINGBUILDER.
                if (NewDBconnection)
                {
                    dbconn.TransCommit();
                    sbMsg = obj.STRINGBUILDER;
                }

                // On success the target transaction is committed after the source one.
                currentdbconn.TransCommit();
            }
            catch (Exception e)
            {
                // Both transactions are rolled back on any failure, the source only when this call
                // started it.
                if (NewDBconnection)
                {
                    dbconn.TransRollback();
                }

                currentdbconn.TransRollback();

                throw e;
            }
            finally
            {
                _casualdao = null;

                if (NewDBconnection)
                {
                    CloseDB();
                }

                // The target connection is closed on every path because this method always opens
                // it.
                currentdbconn.CloseConnection();
            }
        }

        /// <summary>
        /// Imports weekly TMS rows as casual transactions. Each row is checked against the
        /// employee's casual-pay profile and filtered by cycle, pay type and worker type. A batch
        /// code is ensured, up to two transactions are inserted (OT1 with allowances, then OT2),
        /// and the TMS row is marked paid. Skip and import messages are kept per category and
        /// appended to obj.STRINGBUILDER under headings at the end.
        /// </summary>
        public StringBuilder ImportDataFromTmsWeekly(OverTimeTrx obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL _daotme = new CasualDAL();
            TmsTransWeekDAL _daotms = new TmsTransWeekDAL();
            ESETUP0DAL _daoset = new ESETUP0DAL();
            EmployeeDAL _daoemp = new EmployeeDAL();
            CasualAllowanceDAL _daoapl = new CasualAllowanceDAL();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dt3 = new DataTable();
            string section_param = "";
            string workertype = "";
            string semimonth = "";
            string paytype = "";
            CasualAllowance _Allowance = new CasualAllowance();
            CodeDAL _daobatch = new CodeDAL();
            // Each skip reason has its own accumulator, so the final report can group employees
            // under one heading per reason.
            string strNorecordFound = string.Empty;
            string strSemiMonthSkip = string.Empty;
            string strPayTypeSkip = string.Empty;
            string strContractSkip = string.Empty;
            string strNormalSkip = string.Empty;
            string strCasualSkip = string.Empty;
            string strSkippedByEmployee = string.Empty;

            bool NewDBconnection = false;
            try
            {
                if (dbconn == null)
                {
                    NewDBconnection = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }

                // The EPAYROLL "customid2" setup value decides the section code below:
                // "SECTION_CODE" takes the employee's section, and any other value uses the worker
                // type.
                ESetup0 db = new ESetup0();
                db.Category = "EPAYROLL";
                db.Param = "customid2";
                section_param = _daoset.LoadSetupParam(db, dbconn);

                // CustomParameter "1" selects the query-based variants, and any other value
                // selects the period-and-cycle variants. In both, existing casual rows are deleted
                // and TMS status updated before loading, so the load sees the updated status.
                if (obj.ESETUP0.CustomParameter == "1")
                {
                    _daotme.DeleteByQuery(obj, dbconn);
                    _daotms.UpdateByStatusByQuery(obj, dbconn);
                    dt = _daotms.LoadDataByQuery(obj, dbconn);
                }
                else
                {
                    _daotme.DeleteByPeriodAndCycle(obj, dbconn);
                    _daotms.UpdateByStatus(obj, dbconn);
                    dt = _daotms.LoadData(obj, dbconn);
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Set when at least one transaction is inserted for this row, and controls the
                    // "imported" message.
                    bool flag = false;

                    Employee emp = new Employee();
                    emp.No = dt.Rows[i]["EMP_NO"].ToString().Trim();
                    dt2 = _daoemp.LoadDataForCasualPay(emp,dbconn);
                    // An employee with no casual-pay profile is logged and the row gets no further
                    // processing.
                    if (dt2 == null || dt2.Rows.Count == 0)
                    {
                        strNorecordFound = strNorecordFound + "Employee# " + emp.No + " skipped!\r\n";
                    }
                    else
                    {
                        semimonth = dt2.Rows[0]["IS_SEMI_MTH"].ToString().Trim().ToUpper();
                        paytype = dt2.Rows[0]["PAY_TYPE"].ToString().Trim().ToUpper();
                        workertype = dt2.Rows[0]["WORKER_TYPE"].ToString().Trim().ToUpper();

                        // For cycle "M" the employee must have IS_SEMI_MTH "T". Values are trimmed
                        // and upper-cased first, so "t " also passes.
                        if (obj.CYCLE == "M" && semimonth != "T")
                        {
                            strSemiMonthSkip = strSemiMonthSkip + "Employee# " + emp.No + " skipped ! IS_SEMI_MTH <> 'T'\r\n";
                        }
                        else 
                        {
                            // Pay types D1W and HRW are skipped only for cycles E and M. The
                            // continue jumps straight to the next row, so the TMS row is not
                            // marked paid. Other cycles fall through to the worker-type checks.
                            if (paytype == "D1W" || paytype == "HRW")
                            {
                                if (obj.CYCLE == "E" || obj.CYCLE == "M")
                                {
                                    strPayTypeSkip = strPayTypeSkip + "Employee# " + emp.No + " skipped! PAY_TYPE=D1W OR PAY_TYPE=HRW\r\n";
                                    continue;
                                }
                            }
                            // The exclusion flags are chars compared with 'T'. Only the first
                            // matching worker type is tested against its own flag, and worker
                            // types other than A, N and C always go on to import.
                            if (workertype == "A" && obj.EXCLUDE_CONTRACT_STAFF == 'T')
                            {
                                strContractSkip = strContractSkip + "Employee# " + emp.No + " agency staff skipped!.\r\n";
                            }
                            else if (workertype == "N" && obj.EXCLUDE_NORMAL_STAFF == 'T')
                            {
                                strNormalSkip = strNormalSkip + "Employee# " + emp.No + " normal staff skipped!.\r\n";
                            }
                            else if (workertype == "C" && obj.EXCLUDE_CASUAL_STAFF == 'T')
                            {
                                strCasualSkip = strCasualSkip + "Employee# " + emp.No + " casual staff skipped!.\r\n";
                            }
                            else
                            {
                                Casual _casual = new Casual();

                                // PDATE is set only when DATE is not null. Otherwise it keeps the
                                // Casual default.
                                if (dt.Rows[i]["DATE"] != System.DBNull.Value)
                                    _casual.PDATE = Convert.ToDateTime(dt.Rows[i]["DATE"]);

                                string desc = string.Empty;
                                // Weekly batches are named PERIOD-CYCLE-workertype: period "P1",
                                // cycle "E" and worker "C" give "P1-E-C" with description
                                // "P1-E-Casual Worker". Any worker type other than N or C is
                                // described as Contracted Worker. Other batch types use PDATE as
                                // yy-MM-dd followed by cycle and worker type, and the description
                                // is the code itself.
                                if (obj.BATCHTYPE == "W")
                                {
                                    _casual.BATCHNO = obj.PERIOD + "-" + obj.CYCLE + "-" + workertype;
                                    if (workertype == "N")
                                        desc = obj.PERIOD + "-" + obj.CYCLE + "-Staff Worker";
                                    else if(workertype == "C")
                                        desc = obj.PERIOD + "-" + obj.CYCLE + "-Casual Worker";
                                    else
                                        desc = obj.PERIOD + "-" + obj.CYCLE + "-Contracted Worker";
                                }
                                else
                                    _casual.BATCHNO = Convert.ToDateTime(_casual.PDATE).ToString("yy-MM-dd") + "-" + obj.CYCLE + "-" + workertype;

                                Code _code = new Code();
                                _code.CODE = _casual.BATCHNO;
                                _code.DESC = obj.BATCHTYPE == "W" ? desc : _casual.BATCHNO;

                                _code.Category.Code = "BAT";
                                // The BAT code is inserted only when the lookup returns 0, so rows
                                // sharing a batch create the code once.
                                if (_daobatch.LoadByCodeAndCategory(_code, dbconn) == 0)
                                {
                                    _code.IsActive = 1;
                                    _code.GroupCode = "MANAGEMENT";
                                    _code.CodeComplete1 = "";
                                    _code.CodeComplete2 = "";
                                    _daobatch.Insert(_code, dbconn);
                                }

                                // The first transaction takes overtime hours from _OT1, the amount
                                // from _AMT1 and up to three allowances. Null columns leave the
                                // defaults.
                                if (dt.Rows[i]["_OT1"] != System.DBNull.Value)
                                {
                                    _casual.HOUR = Convert.ToDouble(dt.Rows[i]["_OT1"]);
                                }
                                if (dt.Rows[i]["_AMT1"] != System.DBNull.Value)
                                {
                                    _casual.AMOUNT = Convert.ToDouble(dt.Rows[i]["_AMT1"]);
                                }
                                if (dt.Rows[i]["_ALW1"] != System.DBNull.Value)
                                {
                                    _casual.AMOUNT1 = Convert.ToDouble(dt.Rows[i]["_ALW1"]);
                                }
                                if (dt.Rows[i]["_ALW2"] != System.DBNull.Value)
                                {
                                    _casual.AMOUNT2 = Convert.ToDouble(dt.Rows[i]["_ALW2"]);
                                }
                                if (dt.Rows[i]["_ALW3"] != System.DBNull.Value)
                                {
                                    _casual.AMOUNT3 = Convert.ToDouble(dt.Rows[i]["_ALW3"]);
                                }

                                // The rate is amount per hour rounded to 6 decimals. 100 over 8
                                // hours gives 12.5, 100 over 3 gives 33.333333, and zero hours
                                // gives a rate of 0 instead of dividing.
                                _casual.RATE = _casual.HOUR != 0 ? Math.Round(_casual.AMOUNT / _casual.HOUR, 6) : 0;

                                // An allowance code is attached only when its amount is non-zero.
                                if (_casual.AMOUNT1 != 0)
                                    _casual.ALLOW_CODE1 = _Allowance.Allow1;
                                if (_casual.AMOUNT2 != 0)
                                    _casual.ALLOW_CODE2 = _Allowance.Allow2;
                                if (_casual.AMOUNT3 != 0)
                                    _casual.ALLOW_CODE3 = _Allowance.Allow3;

                                _casual.VOUCHER = "EVOUCHER";
                                // The total adds the overtime amount and the three allowances.
                                _casual.TOTAL_AMOUNT = _casual.AMOUNT + _casual.AMOUNT1 + _casual.AMOUNT2 + _casual.AMOUNT3;

                                if (obj.COMPANY_CODE != string.Empty)
                                    _casual.COMPANYCODE = obj.COMPANY_CODE;

                                if (section_param == "SECTION_CODE")
                                {
                                    _casual.SECTION_CODE = dt2.Rows[0]["SECTION_CODE"].ToString().Trim();
                                }
                                else
                                {
                                    _casual.SECTION_CODE = workertype;
                                }

                                _casual.DEPARTMENT_CODE = dt2.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();

                                _casual.PERIOD = obj.PERIOD;
                                _casual.CYCLE = obj.CYCLE;
                                _casual.EMPCODE = emp.No;
                                // The TMS row ID is carried so the insert can be tied back to its
                                // source row. Convert.ToInt32 throws on a null ID.
                                _casual.ID = Convert.ToInt32(dt.Rows[i]["ID"]);

                                // The first transaction is inserted only when the _AMT1 amount is
                                // non-zero. Allowances with a zero _AMT1 are not inserted.
                                if (_casual.AMOUNT != 0)
                                {
                                    _daotme.InsertTmsWeek(_casual, dbconn);
                                    flag = true;
                                }

                                // The same object is reused for the second transaction, which
                                // keeps batch, date, section, department and employee. Hours,
                                // amount, rate, allowance amounts and allowance codes are cleared
                                // so it carries only _OT2 and _AMT2.
                                _casual.HOUR = 0;
                                _casual.AMOUNT = 0;
                                _casual.RATE = 0;
                                if (dt.Rows[i]["_OT2"] != System.DBNull.Value)
                                {
                                    _casual.HOUR = Convert.ToDouble(dt.Rows[i]["_OT2"]);
                                }
                                if (dt.Rows[i]["_AMT2"] != System.DBNull.Value)
                                {
                                    _casual.AMOUNT = Convert.ToDouble(dt.Rows[i]["_AMT2"]);
                                }

                                _casual.RATE = _casual.HOUR != 0 ? Math.Round(_casual.AMOUNT / _casual.HOUR, 6) : 0;

                                _casual.AMOUNT1 = 0;
                                _casual.AMOUNT2 = 0;
                                _casual.AMOUNT3 = 0;

                                _casual.ALLOW_CODE1 = string.Empty;
                                _casual.ALLOW_CODE2 = string.Empty;
                                _casual.ALLOW_CODE3 = string.Empty;

                                if (_casual.AMOUNT != 0)
                                {
                                    _daotme.InsertTmsWeek(_casual, dbconn);
                                    flag = true;
                                }

                                // Logs the employee with the row date as dd/MM/yyyy when either
                                // transaction was inserted.
                                if (flag)
                                    strSkippedByEmployee = strSkippedByEmployee + "Process Casual Employee# " + emp.No + " Date: " + _casual.PDATE.ToString("dd/MM/yyyy") + " imported!\r\n";

                                // A fresh Casual carries only period, cycle, employee and ID for
                                // UpdatePayByID. This runs for every row that passed the filters,
                                // even when neither amount was inserted.
                                _casual = new Casual();
                                _casual.PERIOD = obj.PERIOD;
                                _casual.CYCLE = obj.CYCLE;
                                _casual.EMPCODE = emp.No;
                                _casual.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                                _daotms.UpdatePayByID(_casual, dbconn);
                            }
                        }
                    }
                }
                // Sections are appended in a fixed order (semimonth, pay type, no profile,
                // contract, normal, casual, imported), and empty ones are omitted. The text is
                // added after whatever obj.STRINGBUILDER already held.
                if (strSemiMonthSkip != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped semimonth\r\n============\r\n");
                    obj.STRINGBUILDER.Append(strSemiMonthSkip);
                }
                if (strPayTypeSkip != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped PAY_TYPE=D1W OR PAY_TYPE=HRW\r\n===============================\r\n");
                    obj.STRINGBUILDER.Append(strPayTypeSkip);
                }
                if (strNorecordFound != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strNorecordFound);
                }
                if (strContractSkip != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped contract employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strContractSkip);
                }
                if (strNormalSkip != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped normal employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strNormalSkip);
                }
                if (strCasualSkip != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped casual employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strCasualSkip);
                }
                if (strSkippedByEmployee != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nImported employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strSkippedByEmployee);
                }

                // The commit runs only for a transaction this call began. A caller-supplied
                // connection is left for the caller to commit.
                if (NewDBconnection)
                {
                    dbconn.TransCommit();
                }
                return obj.STRINGBUILDER;
            }
            catch (Exception ex)
            {
                if (NewDBconnection)
                {
                    dbconn.TransRollback();
                }
                // Callers get a plain Exception carrying only the original message. The original
                // type and stack trace are not passed on.
                throw new Exception(ex.Message);
            }
            finally
            {
                _daotme = null;

                if (NewDBconnection)
                {
                    dbconn.CloseConnection();
                    // Clearing the field lets later calls on this instance open their own
                    // connection.
                    dbconn = null;
                }
            }
        }
    }
}
