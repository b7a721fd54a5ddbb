/*
 * Imports rows from an external table in another company database into payroll data, and also
 * holds helpers for template-driven reads, raw SQL reads, hiding listed functions and classifying
 * employees by period. ProcessImportSql reads the source rows over a second, short-lived
 * connection, then branches on the table name: supervisor rows update or insert progression
 * records and rebuild per-period service rows, while roster rows set shift and work code on
 * matching calendar days through SqlBulkUpdateData. Each public method opens the shared DbConn
 * only when it is null, and closes it only in that case. A caller that already holds DbConn
 * therefore keeps control of that connection and its transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data.SqlClient;
using System.Globalization;
using Lorrerex.PayrollCore;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, ISQLBAL
    {
        /// <summary>
        /// Returns 1 after commit. Returns 0 when a recognised table has no rows, or when roster
        /// calendar data reaches into a later year; both paths return before any write. Message
        /// gathers Insert/Update lines, and InvalidMessage gathers rejected supervisor rows. A
        /// table name matching neither branch still commits and returns 1.
        /// </summary>
        public int ProcessImportSql(AccessToken accesstoken, string targetDatabase, string ExternalTable, ref string Message, ref string InvalidMessage)
        {
            DataTable dtDbConn = new DataTable();

            // Token for the main payroll database, used only when DbConn has to be opened here.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            ExternalTablesDAL exTablesDal = new ExternalTablesDAL();
            EmployeeProgressionDAL empProgDAL = new EmployeeProgressionDAL();
            EmpMiscDAL empMiscDal = new EmpMiscDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            EmpServDAL empServDal = new EmpServDAL();
            EmployeeCalendarDAL EmpCalDal = new EmployeeCalendarDAL();
            SQLDAL sqlDAL = new SQLDAL();
            int Result = 0;
            bool blnCheck = false;

            SQLBAL sb;
            EmployeeBAL empB;
            AccessToken atoken;
            DbToken customertoken;
            DbConnect dbconn;
            PeriodBAL periodB;
            try
            {
                // blnCheck records that this call owns the connection, so the finally block closes
                // only a connection opened here.
                if (DbConn == null)
                {
                    blnCheck = true; DbConn = new DbConnect(); DbConn.OpenConnection(token); DbConn.TransBegin();
                }
                sb = new SQLBAL(DbConn);
                empB = new EmployeeBAL(DbConn);
                // atoken copies the caller's settings but sets CompanyKey to targetDatabase, so
                // customertoken reaches the database that holds the external table.
                atoken = new AccessToken();
                atoken.CompanyKey = targetDatabase;
                atoken.User = accesstoken.User;
                atoken.SqlServer = accesstoken.SqlServer;
                atoken.IsEncrypt = accesstoken.IsEncrypt;
                atoken.Customize_Company = accesstoken.Customize_Company;
                atoken.Country = accesstoken.Country;
                atoken.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
                atoken.IsTimesSolution = accesstoken.IsTimesSolution;
                customertoken = MiscBAL.initsqlserverDbToken(atoken);
                dbconn = new DbConnect();
                // dbconn is separate from DbConn, so the source read is not part of the payroll
                // transaction.
                dbconn.OpenConnection(customertoken);
                sb = new SQLBAL(dbconn);
                try
                {
                    dtDbConn = exTablesDal.LoadDataByExternalTable(ExternalTable, dbconn);

                }
                catch (Exception ex)
                {
                    dbconn.TransRollback();
                    throw ex;
                }
                finally
                {
                    // The source connection is closed whether or not the load succeeded;
                    // everything after this works on the in-memory dtDbConn.
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                //Supervisor Progress data import 
                if (ExternalTable.Trim().ToUpper() == "PS_FP_TBLSUPERV")
                {
                    // Supervisor branch: each source row needs EMPLOYEECODE, SUPERVISORCODE and
                    // DATEEFFECTIVE.
                    periodB = new PeriodBAL(DbConn);
                    string EmpCode = string.Empty;
                    DateTime EffectiveDate = new DateTime();
                    // This progression code is written on every record that this branch inserts
                    // and on every service row it builds.
                    string ProgCode = "DTA-CRO";
                    string SuperVisorCode = string.Empty;
                    int CareerID = 0;
                    if (dtDbConn != null && dtDbConn.Rows.Count > 0)
                    {
                        // Current progression data for the imported employees, keyed on EMP_NO
                        // below so each source row can be looked up with Rows.Find.
                        DataTable dt = empProgDAL.GetDepartmentAndSalaryByEmpNo(dtDbConn, DbConn);
                        // Setting this key throws if the returned table holds the same EMP_NO
                        // twice.
                        dt.PrimaryKey = new DataColumn[] { dt.Columns["EMP_NO"] };

                        for (int i = 0; i < dtDbConn.Rows.Count; i++)
                        {
                            EmpCode = dtDbConn.Rows[i]["EMPLOYEECODE"].ToString().Trim();
                            SuperVisorCode = dtDbConn.Rows[i]["SUPERVISORCODE"].ToString().Trim();
                            // A null DATEEFFECTIVE makes Convert.ToDateTime throw, which rolls
                            // back the whole import.
                            EffectiveDate = Convert.ToDateTime(dtDbConn.Rows[i]["DATEEFFECTIVE"]);

                            object[] objectrow = { EmpCode };
                            // With an existing row there are three cases. An equal date updates
                            // that row in place. An earlier date is rejected into InvalidMessage.
                            // A later date, or no existing row, falls through to the insert path.
                            // For example, if the existing date is the 1st of a month, an import
                            // dated the 15th inserts, and one dated the 1st updates.
                            DataRow drprog = dt.Rows.Find(objectrow);
                            if (drprog != null)
                            {
                                CareerID = Convert.ToInt32(drprog["CAREERID"]);
                                if (Convert.ToDateTime(drprog["PAY_EFFECTIVE_DATE"]) == EffectiveDate)
                                {
                                    //same effectivedate just update emp_prog
                                    empProgDAL.UpdateSupervisorCodeOnly(SuperVisorCode, CareerID, DbConn);
                                    // The same three updates run on both paths, keeping the
                                    // supervisor code aligned across progression, employee master
                                    // and misc records.
                                    empDAL.UpdateSupervisorCodeByEmpNo(SuperVisorCode, EmpCode, DbConn);
                                    empMiscDal.UpdateChar1AndChar2(SuperVisorCode, EffectiveDate, EmpCode, DbConn);
                                    Message += "\r\nUpdate => Employee No: " + EmpCode + ",Supvervisor Code: " + SuperVisorCode + ",Effective Date:" + EffectiveDate.ToShortDateString();
                                    continue;
                                }
                                else if (EffectiveDate < Convert.ToDateTime(drprog["PAY_EFFECTIVE_DATE"]))
                                {
                                    InvalidMessage += "\r\nEffective Date should not be earlier than existing data. Employee No: " + EmpCode + ",Effective Date:" + EffectiveDate.ToShortDateString();
                                    continue;
                                }
                            }

                            string Columns = "SELECT TOP 1 ";
                            // Quotes are doubled, and a quote inside EmpCode becomes four, so this
                            // text can sit inside a further quoted SQL literal. Code A'1 gives
                            // EMP_NO=''A''''1''.
                            string Where = "EMP_NO=''" + EmpCode.Replace("'", "''''") + "''";
                            // Latest record first, by pay effective date and then CAREERID, so TOP
                            // 1 takes the newest progression row as the template.
                            string Order = "ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                            string TableName = "EMP_PROS";
                            // The Insert line is appended before dtP is checked, so a row skipped
                            // below still appears here.
                            Message += "\r\nInsert => Employee No: " + EmpCode + ",Supvervisor Code: " + SuperVisorCode + ",Effective Date:" + EffectiveDate.ToShortDateString();
                            // The CAREERID of the returned row identifies the record that the
                            // following calls stamp with the new supervisor, code and dates.
                            DataTable dtP = sqlDAL.SelectAndInsertDynamically(Columns, TableName, Where, Order, DbConn);
                            if (dtP != null && dtP.Rows.Count > 0)
                                CareerID = Convert.ToInt32(dtP.Rows[0]["CAREERID"]);
                            else
                                continue;

                            // EffectiveDate is passed twice, matching the progression date and pay
                            // effective date that are set on each service row below.
                            empProgDAL.UpdateSupervisorCode(ProgCode, EffectiveDate, EffectiveDate, SuperVisorCode, CareerID, DbConn);
                            empDAL.UpdateSupervisorCodeByEmpNo(SuperVisorCode, EmpCode, DbConn);
                            empMiscDal.UpdateChar1AndChar2(SuperVisorCode, EffectiveDate, EmpCode, DbConn);

                            Period fromPeriod = new Period();

                            Period toPeriod = new Period();
                            // The returned progression row supplies the salary and organisation
                            // values that are copied into every period's service row.
                            DataRow empProg = dtP.Rows[0];
                            Employee emp = new Employee();
                            emp.No = empProg["EMP_NO"].ToString().Trim();
                            DataTable dtServ = new DataTable();
                            dtServ = empServDal.LoadDataByEmpNo(emp, DbConn);


                            // Periods are yyyyMM strings; a March effective date gives the
                            // four-digit year followed by 03.
                            fromPeriod.Value = EffectiveDate.Year.ToString() + EffectiveDate.Month.ToString().PadLeft(2, '0');
                            fromPeriod.Year = EffectiveDate.Year.ToString();
                            // The range ends at the current month unless the employee's service
                            // data already reaches further.
                            toPeriod.Value = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                            toPeriod.Year = DateTime.Now.Year.ToString();

                            if (dtServ != null && dtServ.Rows.Count > 0)
                            {
                                // Takes the last row of dtServ as the latest period. Its first
                                // four characters give the year.
                                DataRow drServ = dtServ.Rows[dtServ.Rows.Count - 1];
                                if (Convert.ToInt32(drServ["PERIOD"]) > Convert.ToInt32(toPeriod.Value))
                                {
                                    toPeriod.Value = drServ["PERIOD"].ToString();
                                    toPeriod.Year = drServ["PERIOD"].ToString().Substring(0, 4);
                                }
                                drServ = null;
                            }

                            // Every period from the effective month to the end period gets a
                            // service row, inserted or updated.
                            List<Period> periodlist = periodB.PeriodInYearRange(fromPeriod, toPeriod);
                            for (int h = 0; h < periodlist.Count(); h++)
                            {
                                DataRow[] rows = null;
                                EmployeeProgression empPro = new EmployeeProgression();
                                empPro.Employee.No = empProg["EMP_NO"].ToString().Trim();
                                empPro.Code = ProgCode;
                                empPro.ProgressionDate = EffectiveDate;
                                empPro.PayeffectiveDate = EffectiveDate;
                                empPro.Employee.Period.Value = periodlist[h].Value;
                                // DBNull converts to an empty string, so null salary fields become
                                // 0 rather than throwing.
                                empPro.Newslary = string.IsNullOrEmpty(empProg["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(empProg["NEW_SALARY"]);
                                empPro.Oldsalary = string.IsNullOrEmpty(empProg["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(empProg["OLD_SALARY"]);
                                empPro.Incrementsalary = string.IsNullOrEmpty(empProg["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(empProg["INCREMENT_AMT"]);
                                // Only the first cost-centre slot of the employee is filled.
                                empPro.Employee.EmployeeCostCentre[0].CostCentre.Value = empProg["COST_CENTRE"].ToString();
                                empPro.Employee.Category.Value = empProg["CATEGORY"].ToString();
                                empPro.Employee.Company.Code = empProg["COMPANYCODE"].ToString();
                                empPro.Employee.Department.Value = empProg["DEPARTMENT"].ToString();
                                empPro.Employee.Occupation.Value = empProg["OCCUPATION"].ToString();
                                empPro.Employee.Section.Value = empProg["SECTION"].ToString();
                                empPro.Employee.Division.Value = empProg["DIVISION"].ToString();
                                empPro.Employee.Grade.Value = empProg["GRADE"].ToString();
                                empPro.Employee.JobGrade.Value = empProg["JOBGRADE"].ToString();
                                empPro.GrossWage = string.IsNullOrEmpty(empProg["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(empProg["GROSS_WAGE"]);
                                // An empty CREATION_DATE leaves the default DateTime.
                                empPro.Status_update = !string.IsNullOrEmpty(empProg["CREATION_DATE"].ToString()) ? Convert.ToDateTime(empProg["CREATION_DATE"]) : new DateTime();

                                //update age
                                Employee empWithPeriod = new Employee();
                                // Age is recomputed for each period through GetAgeByDOB, with only
                                // the period and employee number set.
                                empWithPeriod.Progression.EffectivePeriod = periodlist[h].Value;
                                empWithPeriod.DateOfBirth = new DateTime();
                                empWithPeriod.No = empPro.Employee.No;
                                empPro.Employee.Myage = empB.GetAgeByDOB(empWithPeriod, accesstoken);

                                if (dtServ != null && dtServ.Rows.Count > 0)
                                {
                                    // A service row already present for this period is updated;
                                    // otherwise one is inserted, so each employee has one row per
                                    // period.
                                    rows = dtServ.Select("PERIOD = '" + periodlist[h].Value + "'");

                                    if (rows.Count() > 0)
                                        empServDal.UpdateEmpServ(empPro, DbConn);
                                    else
                                    {
                                        empServDal.InsertEmpServ(empPro, DbConn);
                                    }
                                }
                                else
                                {
                                    empServDal.InsertEmpServ(empPro, DbConn);
                                }

                                // Service years and months are recalculated after each period's
                                // row is written.
                                empServDal.UpdateServiceYearAndMonth(empPro.Employee.No, periodlist[h].Value, DbConn);
                            }
                        }
                    }
                    else
                        return 0;
                }

                //Roster Data import
                if (ExternalTable.Trim().ToUpper() == "PS_FP_TBLROSTER")
                {
                    // Roster branch: each source row needs EMPLOYEECODE, ROSTERDATE, SHIFTCODE and
                    // WORKSTATUS.
                    if (dtDbConn == null || dtDbConn.Rows.Count == 0)
                        return 0;

                    // Sorting puts the earliest roster date first; its year gives i_FromDate as 1
                    // January of that year.
                    DataView v = dtDbConn.DefaultView;
                    v.Sort = "ROSTERDATE ASC";
                    DataTable dtEmpcode = v.ToTable();
                    DateTime i_DateFrom = Convert.ToDateTime(dtEmpcode.Rows[0]["ROSTERDATE"]);
                    DateTime i_FromDate = Convert.ToDateTime(i_DateFrom.Year.ToString() + "-01-01");

                    // Distinct employee codes joined with ',' form the inner text of an IN list;
                    // codes A and B give A','B.
                    DataTable emp = v.ToTable(true, new string[] { "EMPLOYEECODE" });
                    string empstr = string.Join("','", emp.AsEnumerable().Select(x => x.Field<string>("EMPLOYEECODE").ToString().Trim()).ToArray());
                    // Calendar rows for these employees from 1 January of the earliest roster
                    // year.
                    DataTable CalendarBAL_dt = EmpCalDal.GetCalendarByDate(empstr, i_FromDate, DbConn);
                    dtEmpcode = null;
                    v = null;
                    // The last calendar row is taken as the latest day. If it falls in a later
                    // year than i_FromDate, nothing is written and the caller is told to
                    // initialise the new year.
                    i_DateFrom = Convert.ToDateTime(CalendarBAL_dt.Rows[CalendarBAL_dt.Rows.Count - 1]["DATE"]);
                    if (i_DateFrom.Year > i_FromDate.Year)
                    {
                        Message += "Please Initialize new year because roster date is entering to new year. ";
                        return 0;
                    }

                    // Clone copies only the schema; EMP_CLD collects just the changed calendar
                    // rows for the bulk update.
                    DataTable EMP_CLD = CalendarBAL_dt.Clone();
                    for (int j = 0; j < dtDbConn.Rows.Count; j++)
                    {
                        string empCode = dtDbConn.Rows[j]["EMPLOYEECODE"].ToString().Trim();
                        DateTime dt_Date = Convert.ToDateTime(dtDbConn.Rows[j]["ROSTERDATE"]);
                        string i_Shift = dtDbConn.Rows[j]["SHIFTCODE"].ToString().Trim();
                        string i_Code = dtDbConn.Rows[j]["WORKSTATUS"].ToString();
                        // WORKSTATUS W is stored as F and R as O; any other value is stored
                        // unchanged.
                        if (i_Code == "W")
                            i_Code = "F";

                        if (i_Code == "R")
                            i_Code = "O";

                        if (CalendarBAL_dt == null || CalendarBAL_dt.Rows.Count == 0)
                            continue;

                        // Calendar rows are matched on employee and date together; a roster row
                        // with no matching calendar day is skipped without a message.
                        CalendarBAL_dt.PrimaryKey = new DataColumn[] { CalendarBAL_dt.Columns["EMP_NO"], CalendarBAL_dt.Columns["DATE"] };
                        object[] objectrow = { empCode, dt_Date };
                        DataRow dr = CalendarBAL_dt.Rows.Find(objectrow);
                        if (dr != null)
                        {
                            dr["SHIFT"] = i_Shift;
                            dr["WORKCODE"] = i_Code;
                            // ImportRow copies the row with its new SHIFT and WORKCODE values into
                            // the batch.
                            EMP_CLD.ImportRow(dr);
                        }
                    }
                    // All changed days are written in one bulk operation, matched back to EMP_CLD
                    // by ID.
                    SqlBulkUpdateData(EMP_CLD, "EMP_CLD", DbConn);
                    CalendarBAL_dt = null;
                }

                // The only commit: both branches' writes become durable together here.
                DbConn.TransCommit();
                Result = 1;
            }
            catch (Exception ex)
            {
                // The exception text and any rejected-row messages are added to Message before the
                // rollback and rethrow.
                Message += ex.Message + InvalidMessage;
                DbConn.TransRollback();
                throw ex;
            }
            finally
            {
                if (blnCheck) { DbConn.CloseConnection(); DbConn = null; }
            }

            return Result;
        }
        /// <summary>
        /// Bulk-updates WORKCODE and SHIFT of TableName from dt, joined on ID, inside DbConn's
        /// transaction. dt is copied into a session temp table and then applied with one UPDATE. No
        /// column mappings are set, so SqlBulkCopy maps by position, and dt must hold EMP_NO, DATE,
        /// WORKCODE, SHIFT and ID in that order.
        /// </summary>
        private void SqlBulkUpdateData(DataTable dt, string TableName, DbConnect DbConn)
        {
            // The # prefix makes a session-local temp table. The GUID keeps the name unique, and
            // its hyphens become underscores so the name is a valid identifier.
            string tmpTableName = "#TmpTable" + Guid.NewGuid().ToString().Replace('-', '_');
            using (SqlCommand command = new SqlCommand("", (SqlConnection)DbConn.dbConn, (SqlTransaction)DbConn.dbTrans))
            {
                //Create Tmp Table
                command.CommandText =
                 "CREATE TABLE " + tmpTableName + "([EMP_NO] [nchar](12) NOT NULL,[DATE] [datetime] NOT NULL,[WORKCODE] [nchar](1) NULL,[SHIFT] [char](15) NULL,[ID] [int] NOT NULL)";
                command.ExecuteNonQuery();

                //Insert to Tmp Table
                using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans))
                {
                    // Timeouts are in seconds: this one covers the bulk copy, and the one below
                    // covers the UPDATE.
                    sqlBulkCopy.BulkCopyTimeout = 660;
                    sqlBulkCopy.DestinationTableName = tmpTableName;
                    sqlBulkCopy.WriteToServer(dt);
                    sqlBulkCopy.Close();
                }
                command.CommandTimeout = 300;

                //Update Record
                command.CommandText =
                "UPDATE T SET T.WORKCODE = Temp.WORKCODE,T.[SHIFT]=Temp.[SHIFT] FROM " + TableName + " T INNER JOIN " + tmpTableName +
                " Temp ON T.ID = Temp.ID; DROP TABLE " + tmpTableName;
                // The DROP runs in the same batch as the UPDATE; if the UPDATE fails, the temp
                // table remains until the session ends.
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds a SELECT from template column definitions and search filters, then runs it on
        /// DbConn. An empty column list throws before any connection is opened.
        /// </summary>
        public DataTable GetDataByTemplate(AccessToken accesstoken, List<BO.TDetail> ColumnsIn, List<BO.Search> listObj, string TableNameQuery)
        {
            if (ColumnsIn.Count == 0)
                throw new Exception("There is no columns to get the data.");

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL sqlDAL = new SQLDAL();

            bool blnCheck = false;
            DataTable dt = new DataTable();
            List<string> ExportColumns = new List<string>();
            string SQLquery = string.Empty;
            string Wherecondition = string.Empty;
            string strColToExport = string.Empty;
            string ColSelect;
            foreach (TDetail obj in ColumnsIn)
            {
                ColSelect = string.Empty;
                // Formula markers are checked in order: HARDCODE, then FORMULA, then CUSTOMIZED. A
                // formula holding more than one marker takes the first match, and one holding none
                // selects the literal '1'.
                if (string.IsNullOrEmpty(obj.TDFormula))
                    ColSelect = obj.TDTableName + ".[" + obj.TDColumnName + "]";
                else if (obj.TDFormula.Contains(HARDCODE))
                    ColSelect = "(" + RemovePresetValue(obj.TDFormula, HARDCODE) + ") as '" + obj.TDColumnName + "'";
                else if (obj.TDFormula.Contains(FORMULA))
                    ColSelect = (RemovePresetValue(obj.TDFormula, FORMULA) + "as '" + obj.TDExternalColumnName + "'");
                else if (obj.TDFormula.Contains(CUSTOMIZED))
                    ColSelect = RemovePresetValue(obj.TDFormula, CUSTOMIZED) + "'1' as '" + obj.TDExternalColumnName + "'";
                else
                    ColSelect = "'1'";

                ExportColumns.Add(ColSelect);
            }
            // Empty entries are dropped before the comma join.
            strColToExport = String.Join(",", ExportColumns.Where(element => !String.IsNullOrEmpty(element)).ToArray());

            if (listObj.Count > 0)
            {
                // Every search condition must hold; each Search becomes one condition, joined with
                // AND.
                Wherecondition = this.GetWhereConditions(listObj[0]);
                for (int j = 1; j < listObj.Count; j++)
                    Wherecondition = Wherecondition + " AND " + this.GetWhereConditions(listObj[j]);
            }
            try
            {
                // With no conditions the WHERE clause is left out, so every row of TableNameQuery
                // is returned.
                SQLquery = "SELECT " + strColToExport + " FROM " + TableNameQuery + (string.IsNullOrEmpty(Wherecondition) ? "" : " WHERE " + Wherecondition);
                if (DbConn == null) { blnCheck = true; DbConn = new DbConnect(); DbConn.OpenConnection(token); }
                dt = sqlDAL.GetDataWithSelectedSQLQuery(DbConn, SQLquery);
            }
            catch (Exception e) { throw e; }
            finally
            {
                if (blnCheck) { DbConn.CloseConnection(); DbConn = null; }
                sqlDAL = null;
            }
            return dt;
        }
        /// <summary>
        /// Runs sqlQuery exactly as given on DbConn, opening and closing the connection only when
        /// none was supplied.
        /// </summary>
        public DataTable GetDataWithSelectedSQLQuery(AccessToken accesstoken, string sqlQuery)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL sqlDAL = new SQLDAL();

            bool blnCheck = false;
            DataTable dt = new DataTable();
            try
            {
                if (DbConn == null) { blnCheck = true; DbConn = new DbConnect(); DbConn.OpenConnection(token); }
                dt = sqlDAL.GetDataWithSelectedSQLQuery(DbConn, sqlQuery);
            }
            catch (Exception e) { throw e; }
            finally
            {
                if (blnCheck) { DbConn.CloseConnection(); DbConn = null; }
                sqlDAL = null;
            }
            return dt;
        }

        /// <summary>
        /// When isEnabled is false, removes from dt every row whose idColName value appears in the
        /// rows loaded for pLogicName. When isEnabled is true, or dt is empty, dt is left
        /// untouched.
        /// </summary>
        public void HideCustomizeImportExportFunctionByPLogicName(string pLogicName, bool isEnabled, string idColName, ref DataTable dt, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            SQLDAL sqlDAL = new SQLDAL();
            bool blnCheck = false;
            try
            {
                if (DbConn == null) { blnCheck = true; DbConn = new DbConnect(); DbConn.OpenConnection(token); }
                if (dt != null && dt.Rows.Count > 0 && isEnabled == false)
                {
                    DataTable dtHideForPower = sqlDAL.LoadByPLogicName(pLogicName, DbConn);
                    if (dtHideForPower != null && dtHideForPower.Rows.Count > 0)
                    {
                        List<int> ids = new List<int> { };
                        foreach (DataRow dr in dtHideForPower.Rows)
                        {
                            // Id values must parse as integers in both tables, or int.Parse
                            // throws.
                            ids.Add(int.Parse(dr[idColName].ToString().Trim()));
                        }
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (ids.Contains(int.Parse(dr[idColName].ToString().Trim())))
                            {
                                // For rows already accepted, Delete only marks them, so the loop
                                // can keep going; AcceptChanges then removes them.
                                dr.Delete();
                            }
                        }
                        dt.AcceptChanges();
                    }
                }
            }
            catch (Exception e) { throw e; }
            finally
            {
                if (blnCheck) { DbConn.CloseConnection(); DbConn = null; }
                sqlDAL = null;
            }
        }

        private DataTable LogicApply(DataTable dt, string Period, DbConnect dbconn)
        {
            DataTable dtPros;
            if (dt == null || dt.Rows.Count == 0)
                return dt;
            else
            {
                dtPros = new DataTable();
                // For a March period, parsing gives 1 March, adding a month gives 1 April, and one
                // day back gives 31 March, the period's last day.
                DateTime i_FromDate = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

                i_FromDate = i_FromDate.AddMonths(1);
                DateTime i_ToDate = i_FromDate.AddDays(-1);
                string empstr = string.Join("','", dt.AsEnumerable().Select(x => x.Field<string>("EmpID").ToString().Trim().Replace("'", "''")).ToArray());
                string sqlCmd;
                Dictionary<string, object> param;

                // Employees whose joining-type record is dated after the period's last day are
                // removed below.
                sqlCmd = "SELECT EMP_NO FROM EMP_PROS WHERE EMP_NO IN ('" + empstr + "') AND PAY_EFFECTIVE_DATE > @PayEffetiveDate " +
                    " AND CODE IN ('FJOIN','FSTART','REJOIN','REHIRED')";
                param = new Dictionary<string, object>();
                param.Add("PayEffetiveDate", i_ToDate);
                if (dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dtPros, param))
                {
                    foreach (var row in dtPros.Rows.Cast<DataRow>())
                    {
                        DataRow[] rows = dt.Select("EmpID='" + row["EMP_NO"].ToString().Trim() + "'");
                        if (rows.Count() > 0)
                            rows[0].Delete();
                    }
                    // AcceptChanges removes the deleted rows, so the second query sees only the
                    // remaining employees.
                    dt.AcceptChanges();
                }

                dtPros = null;
                // If every employee was removed, the empty table is returned without the YTD
                // query.
                if (dt == null || dt.Rows.Count == 0)
                    return dt;

                DataTable dtYTDEmp = new DataTable();
                empstr = string.Join("','", dt.AsEnumerable().Select(x => x.Field<string>("EmpID").ToString().Trim().Replace("'", "''")).ToArray());
                param = new Dictionary<string, object>();
                param.Add("Period", Period);
                sqlCmd = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = @Period AND EMP_CODE  IN ('" + empstr + "') " +
                    "GROUP BY EMP_CODE ";
                // Status is set only when the query succeeds. One YTDEMPL row for the period is
                // enough for A.
                if (dbconn.FillTable(sqlCmd, dbconn.dbTrans, ref dtYTDEmp, param))
                {
                    foreach (var row in dt.Rows.Cast<DataRow>())
                    {
                        DataRow[] rows = dtYTDEmp.Select("EMP_CODE='" + row["EmpID"].ToString().Trim() + "'");
                        if (rows.Count() > 0)
                            row["Status"] = "A";
                        else
                            row["Status"] = "I";
                    }
                    dt.AcceptChanges();
                }

                dtYTDEmp = null;
                return dt;
            }
        }
    }
}
