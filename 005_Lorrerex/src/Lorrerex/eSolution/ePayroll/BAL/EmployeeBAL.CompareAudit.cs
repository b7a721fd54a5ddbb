/*
 * Compares employee data before and after an update and writes audit records, builds the
 * re-employment report and the EIras data set, derives an employee's rate for a period, and
 * resolves employee numbers within a range. Methods that take a DbConnect parameter run on the
 * caller's connection. The public report and lookup methods use the shared dbconn field instead,
 * opening it only when it is null and closing it in finally only when they opened it. Audit
 * writing goes through AuditDAL: one record per changed field in ProcessAuditForStandard, at most
 * one record per call in CompareAndAudit, and at most one export record per call in
 * ProcessAuditForLap. GetRateByEmpNo gathers salary, pay group and work-day data into a
 * Computation and then passes it to the daily or hourly rate method chosen by pay type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Walks every table of dsNew row by row and column by column, comparing each value with
        /// the value at the same row position in the matching table of dsOld. It writes one
        /// "UPDATE" audit record described as "Statutory" for each field whose normalised value
        /// changed. Rows are paired by position, not by key, so dsOld needs at least as many tables
        /// as dsNew and at least as many rows in each paired table.
        /// </summary>
        private void ProcessAuditForStandard(DataSet dsOld, DataSet dsNew, string EmpNo, string UserId, string Period, string Cycle, Lorrerex.DbUtil.DbConnect dbconn)
        {
            if (dsNew != null && dsNew.Tables.Count > 0)
            {
                for (int i = 0; i < dsNew.Tables.Count; i++)
                {
                    string tableName = dsNew.Tables[i].TableName;

                    DataTable dtNew = dsNew.Tables[i];

                    // dtOld starts as the table at the same index and is replaced by the
                    // same-named table when dsOld has one, so pairing by name takes precedence
                    // over pairing by position.
                    DataTable dtOld = dsOld.Tables[i];
                    if (dsOld.Tables.Contains(tableName))
                    {
                        dtOld = dsOld.Tables[tableName];
                    }
                    // j counts rows from 1, so j - 1 is the zero-based index of the current new
                    // row and selects the old row in the same position.
                    int j = 0;
                    foreach (DataRow dr in dtNew.Rows)
                    {
                        j++;
                        foreach (DataColumn dc in dtNew.Columns)
                        {
                            string colname = dc.ColumnName;
                            string NewValue = dr[colname].ToString().Trim();

                            string OldValue = dtOld.Rows[j - 1][colname].ToString().Trim();

                            // Lowercased CLR type names are compared with literals such as
                            // "boolean", "decimal", "double" and "datetime" to choose how each
                            // value is normalised.
                            string datatype = dc.DataType.Name.ToLower();

                            // Empty numeric values count as zero and empty boolean values as
                            // "False", so a change between empty and 0 is not audited and
                            // Convert.ToBoolean does not fail on an empty string below.
                            if ((NewValue == null || NewValue == "") && (datatype == "boolean" || datatype == "integer" || datatype == "decimal" || datatype == "double" || datatype == "float")) NewValue = datatype == "boolean" ? "False" : "0";
                            if ((OldValue == null || OldValue == "") && (datatype == "boolean" || datatype == "integer" || datatype == "decimal" || datatype == "double" || datatype == "float")) OldValue = datatype == "boolean" ? "False" : "0";
                            // Empty dates become 1 Jan 1900. Comparing the short date strings
                            // ignores the time of day, so "2024-03-05 08:00" against "2024-03-05
                            // 17:30" is skipped without an audit record.
                            if (datatype == "datetime")
                            {
                                DateTime oldDate = new DateTime();
                                DateTime newDate = new DateTime();

                                //check if date time is empty or is 01/01/1900                                    
                                if (OldValue == null || OldValue == "") oldDate = Convert.ToDateTime("1900-01-01"); else oldDate = Convert.ToDateTime(OldValue);

                                if (NewValue == null || NewValue == "") newDate = Convert.ToDateTime("1900-01-01"); else newDate = Convert.ToDateTime(NewValue);

                                if (Convert.ToDateTime(oldDate).ToShortDateString() == Convert.ToDateTime(newDate).ToShortDateString())
                                {
                                    continue;
                                }
                                else
                                {
                                    // Changed dates are stored as dd-MM-yyyy, and a 1900
                                    // placeholder is stored as empty. For example, an empty old
                                    // date and a new date of 5 Mar 2024 record "" and
                                    // "05-03-2024".
                                    NewValue = Convert.ToDateTime(newDate).Year > 1900 ? Convert.ToDateTime(newDate).ToString("dd-MM-yyyy") : "";
                                    OldValue = Convert.ToDateTime(oldDate).Year > 1900 ? Convert.ToDateTime(oldDate).ToString("dd-MM-yyyy") : "";
                                }
                            }
                            else if (datatype == "boolean")
                            {
                                //if boolean value does not change - do not audit

                                if (Convert.ToBoolean(OldValue) == Convert.ToBoolean(NewValue))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // All other types compare trimmed strings exactly. Values that
                                // differ only in their text form, such as "5" and "5.0", therefore
                                // go on to the final check below.
                                if (Convert.ToString(OldValue) == Convert.ToString(NewValue))
                                {
                                    continue;
                                }
                            }

                            //do not audit if data of empty with 0 or empty with empty
                            if (NewValue.ToUpper() != OldValue.ToUpper())
                            {
                                // A fresh Audit and AuditDAL are created for each changed field,
                                // so one call can write many records, all on the caller's dbconn.
                                Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                                Lorrerex.eSolution.ePayroll.DAL.AuditDAL AuditDal = new Lorrerex.eSolution.ePayroll.DAL.AuditDAL();
                                audit.NewValue = NewValue.ToString();
                                audit.OldValue = OldValue.ToString();
                                audit.Operation = "UPDATE";
                                audit.Description = "Statutory";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = UserId;
                                audit.Empno = EmpNo;
                                audit.Period.Value = Period;
                                audit.Cycle.Code = Cycle;
                                audit.TableName = tableName;
                                audit.FieldName = colname;
                                // Records with an employee number go through InsertWithEmpNo; an
                                // empty EmpNo uses the plain Insert.
                                if (EmpNo != string.Empty)
                                    AuditDal.InsertWithEmpNo(audit, dbconn, false);
                                else
                                    AuditDal.Insert(audit, dbconn);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the re-employment report for one period. list[0] is the period and list[1] the
        /// category: "C" selects the completion list and any other value selects the due list. A
        /// non-empty list therefore needs at least two entries. Each report row gets an AGE text
        /// from the age table and a PAY_CYCLE code from its relevant date, and the edited table is
        /// returned as the only table of the data set.
        /// </summary>
        public DataSet GetLorrevexReEmploymentDueListReport(List<string> list, string QueryAll, AccessToken accesstoken)
        {

            Lorrerex.DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL DAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            DataSet ds = new DataSet();
            bool closeConn = false;
            try
            {
                string Period, Reportcateg, Concat_code;

                Period = string.Empty;
                Reportcateg = string.Empty;
                Concat_code = string.Empty;

                // With an empty list, both period and category stay empty, so the due list is
                // queried with an empty period.
                if (list.Count > 0)
                {
                    Period = list[0].ToString();
                    Reportcateg = list[1].ToString();
                }
                DataTable dt = new DataTable();
                // Opens a connection only when none is shared, and the finally block closes and
                // clears it only when this call opened it.
                if (dbconn == null)
                {
                    closeConn = true;
                    dbconn = new Lorrerex.DbUtil.DbConnect();
                    dbconn.OpenConnection(token);
                }

                // Ages are loaded once for the whole period and then matched to report rows by
                // trimmed EMP_NO.
                DataTable ageDt = DAL.calcuateAgeByLoginPeriod(Period, QueryAll, dbconn);

                // The completion list receives Concat_code, which stays empty throughout this
                // method.
                if (Reportcateg == "C")
                    dt = DAL.LorrevexReemploymentCompletionList(Period, Concat_code, QueryAll, dbconn);
                else
                    dt = DAL.LorrevexReemploymentDueList(Period, QueryAll, dbconn);

                foreach (DataRow row in dt.Rows)
                {
                    // Each report row scans the age table linearly and takes the first row whose
                    // trimmed EMP_NO matches. A row with no match keeps the AGE value returned by
                    // the query.
                    DataRow resultRow = ageDt.AsEnumerable().Where(r => r.Field<string>("EMP_NO").ToString().Trim() == row["EMP_NO"].ToString().Trim()).FirstOrDefault();
                    if (resultRow != null)
                    {
                        // A month count of 12 rolls into the next year. For example, AgeYears 34
                        // with AgeMonths 12 gives "35 year(s) ", while 34 with 5 gives "34 year(s)
                        // 5 month(s)".
                        row["AGE"] =   Convert.ToInt32(resultRow["AgeMonths"]) == 12 ? (Convert.ToInt32(resultRow["AgeYears"]) + 1).ToString() + " year(s) " : Convert.ToInt32(resultRow["AgeYears"]).ToString() + " year(s) " + Convert.ToInt32(resultRow["AgeMonths"]).ToString() + " month(s)";
                        
                    }
                    // The pay cycle comes from the medical checkup date for completions and from
                    // the due date otherwise. Days 1 to 15 give "M" and day 16 onward gives "E",
                    // so the 15th is "M" and the 16th is "E". Rows with an empty date keep their
                    // PAY_CYCLE.
                    if (Reportcateg == "C")
                    {
                        if (row["MED_CHECKUP_DATE"].ToString() != string.Empty)
                        {
                            if (Convert.ToDateTime(row["MED_CHECKUP_DATE"]).Day < 16)
                                row["PAY_CYCLE"] = "M";
                            else
                                row["PAY_CYCLE"] = "E";
                        }
                    }
                    else
                    {
                        if (row["DUE_MEDICAL_CHECK"].ToString() != string.Empty)
                        {
                            if (Convert.ToDateTime(row["DUE_MEDICAL_CHECK"]).Day < 16)
                                row["PAY_CYCLE"] = "M";
                            else
                                row["PAY_CYCLE"] = "E";
                        }
                    }
                }
                // AcceptChanges commits the AGE and PAY_CYCLE edits, so the returned table carries
                // no pending row states.
                dt.AcceptChanges();
                ageDt = null;
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                DAL = null;
                if (closeConn && dbconn != null)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Loads the EIras record for ID through TpayslipDAL and returns it as the only table of a
        /// new data set. The token's IsEncrypt flag is copied onto the connection before the query
        /// runs.
        /// </summary>
        public DataSet GetEIrasDataByID(int ID,AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            TpayslipDAL dal = new TpayslipDAL();
            bool closeConn = false;
            DataSet ds = new DataSet();
            try
            {
                if (dbconn == null)
                {
                    closeConn = true;
                    this.OpenDB(token);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                // IsEncrypt is also set on a connection that was already open, so a shared
                // connection takes this token's setting and keeps it after the call.
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                ds.Tables.Add(dal.GetEIrasByID(ID, dbconn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;

                // CloseDB runs only when this call opened the connection, so a shared connection
                // stays open for its owner.
                if (closeConn)
                {
                    this.CloseDB();
                }
            }
            return ds;
           
        }

        /// <summary>
        /// Returns the employee's rate for Period, which must be a yyyyMM string: its first four
        /// characters are read as the year and the whole value is compared as an integer. Salary,
        /// employee settings, pay group master data and work days are gathered into a Computation.
        /// The pay type then chooses between the monthly salary, the daily rate and the hourly
        /// rate.
        /// </summary>
        public double GetRateByEmpNo(string EmpNo, string Period, Lorrerex.DbUtil.DbConnect dbconn)
        {
            EmployeeProgressionDAL PrgDal = new EmployeeProgressionDAL();
            EmployeeDAL dal = new EmployeeDAL();
            PayGroupMasterDAL paygrpDal = new PayGroupMasterDAL();
            WorkCodeDAL codeDal = new WorkCodeDAL();
            PayGroupTrxDAL paygrpTrxDal = new PayGroupTrxDAL();
            Computation computation = new Computation();
            WorkCode wcode = new WorkCode();
            DataTable dtable = new DataTable();
            try
            {
                Employee emp = new Employee();
                emp.No = EmpNo;
                emp.Progression.Employee.No = EmpNo;

                emp.Period.Value = Period;
                // For Period "202403", the pay group year becomes "2024".
                emp.PayGroup.Period.Year = Period.Substring(0, 4);
                emp.PayGroup.Period.Value = Period;

                dtable = PrgDal.LoadSalaryByEmpNoOrderByPayEffDateAndID(emp.Progression, dbconn);

                // Rows are read in the order the DAL returns them, and the first row whose
                // effective month is not later than the period supplies the salary figures. If no
                // row qualifies, the salary fields keep their defaults.
                if (dtable.Rows.Count > 0)
                {
                    for (int i = 0; i < dtable.Rows.Count; i++)
                    {
                        int Month = Convert.ToDateTime(dtable.Rows[i]["PAY_EFFECTIVE_DATE"]).Month;
                        int Year = Convert.ToDateTime(dtable.Rows[i]["PAY_EFFECTIVE_DATE"]).Year;

                        // The effective date becomes a yyyyMM integer. For example, 15 Jul 2023
                        // gives "2023" + "07" = 202307, which qualifies for period 202403.
                        int EffDate = Convert.ToInt32(Year.ToString() + Month.ToString().PadLeft(2, '0'));

                        if (Convert.ToInt32(emp.Period.Value) >= EffDate)
                        {
                            // Empty salary columns count as 0; other values are trimmed and parsed
                            // as double.
                            emp.Progression.Oldsalary = dtable.Rows[i]["OLD_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtable.Rows[i]["OLD_SALARY"].ToString().Trim());
                            emp.Progression.Newslary = dtable.Rows[i]["NEW_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtable.Rows[i]["NEW_SALARY"].ToString().Trim());
                            emp.Progression.Incrementsalary = dtable.Rows[i]["INCREMENT_AMT"].ToString() == "" ? 0 : Convert.ToDouble(dtable.Rows[i]["INCREMENT_AMT"].ToString().Trim());
                            break;
                        }
                    }
                }

                // When a hide-wage query is set, the employee is flagged through IsBoolean if its
                // EMP_NO appears among the rows that query returns.
                if (emp.HideWageQuery != string.Empty)
                {
                    Query query = new Query();
                    query.WageQuery = emp.HideWageQuery;
                    DataTable hideDT = dal.LoadHideWageEmployee(query, dbconn);
                    if (hideDT != null && hideDT.Rows.Count > 0)
                    {
                        System.Data.DataRow[] result = hideDT.Select("EMP_NO='" + emp.No + "'");
                        if (result.Length > 0)
                        {
                            emp.IsBoolean = true;
                        }
                    }
                }

                // Reads the employee's payroll settings from the first returned row. Without a
                // row, the pay group code and formulas stay at their defaults, and the pay group
                // lookup below may then throw.
                dtable = dal.LoadEPayRollDataByEmpNo(emp, dbconn);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    emp.PayGroup.DailyRateFormula = dtable.Rows[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
                    emp.PayGroup.NplFormula = dtable.Rows[0]["NPLRATE_FMLR_CODE"].ToString().Trim();
                    emp.PayType.Code = dtable.Rows[0]["PAY_TYPE"].ToString().Trim();
                    emp.PayGroup.HourWorkPerYear = dtable.Rows[0]["HRS_WORK_PERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["HRS_WORK_PERYEAR"]);
                    emp.PayGroup.DayWorkPerWeek = dtable.Rows[0]["DAY_WORK_PERWEEK"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["DAY_WORK_PERWEEK"]);
                    emp.Is_semi_month = dtable.Rows[0]["IS_SEMI_MTH"].ToString().Trim();
                    emp.MidMonthPercent = dtable.Rows[0]["MID_MTH_PERCENT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["MID_MTH_PERCENT"]);
                    emp.MidMonthAmt = dtable.Rows[0]["MID_MTH_AMT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["MID_MTH_AMT"]);
                    emp.IsCP22A_old = dtable.Rows[0]["IS_CP22A_OLD"].ToString().Trim();
                    emp.WorkType = dtable.Rows[0]["WORKER_TYPE"].ToString().Trim();
                    emp.PayGroup.Code = dtable.Rows[0]["PAY_GROUP"].ToString().Trim();
                    emp.Employment.Tenure_serv = dtable.Rows[0]["TENURE_SERV"].ToString().Trim();
                }

                // The work code lookup is keyed on IsCP22A_old and the period year, and its VALUE
                // becomes WKDAYVALUE (0 when empty).
                wcode.CODE = emp.IsCP22A_old;
                wcode.YRCODE = emp.Period.Year;
                dtable = codeDal.LoadValueByCode(wcode, dbconn);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    computation.WKDAYVALUE = dtable.Rows[0]["VALUE"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["VALUE"]);
                }

                // A missing pay group master row for the code and year stops the calculation with
                // an exception that names both.
                dtable = paygrpDal.LoadPayGroupMasterByPayGroupAndYear(emp.PayGroup, dbconn);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    computation.HRSWORKPERDAY = dtable.Rows[0]["WORKINGHOURS"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORKINGHOURS"].ToString());
                    computation.DAYWORKPERWEEK = dtable.Rows[0]["DAYWORKPERWEEK"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["DAYWORKPERWEEK"].ToString());
                    computation.HRSWORKPERYEAR = dtable.Rows[0]["HOURWORKPERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["HOURWORKPERYEAR"].ToString());
                }
                else
                {
                    throw new Exception("Employee's paygroup [ " + emp.PayGroup.Code + " ] not found in paygroup setup for year " + emp.PayGroup.Period.Year + ".");
                }
                // Non-zero employee-level days per week and hours per year override the pay group
                // master values; zero leaves the master values in place.
                if (emp.PayGroup.DayWorkPerWeek != 0)
                    computation.DAYWORKPERWEEK = emp.PayGroup.DayWorkPerWeek;
                if (emp.PayGroup.HourWorkPerYear != 0)
                    computation.HRSWORKPERYEAR = emp.PayGroup.HourWorkPerYear;
                computation.BASESALARY = emp.Progression.Newslary;

                // FundInitial, when set, must parse as a number and becomes the working-month
                // count; otherwise 12 is used.
                if (emp.FundInitial != string.Empty)
                {
                    computation.NWKMONTH = Convert.ToDouble(emp.FundInitial);
                }
                else
                {
                    computation.NWKMONTH = 12;
                }

                // Work days for the first and second halves of the current period; both stay unset
                // when no row exists.
                dtable = paygrpTrxDal.LoadWorkDayByPayGroupAndPeriod(emp.PayGroup, dbconn);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    computation.WORKDAYFHALF = dtable.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY1"]);
                    computation.WORKDAYSHALF = dtable.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY2"]);
                }

                // Moves the pay group period to the previous month. For example, period 202401
                // builds 2024/1/01, goes back to December 2023 and gives "202312". emp keeps this
                // value, so GetUserDefinedDays below sees the previous month.
                DateTime ddate = Convert.ToDateTime(emp.Period.Year + "/" + emp.Period.Month + "/" + "01");
                emp.PayGroup.Period.Value = ((ddate.AddMonths(-1).Year).ToString() + (ddate.AddMonths(-1).Month).ToString("00")).ToString();
                dtable = paygrpTrxDal.LoadWorkDayByPayGroupAndPeriod(emp.PayGroup, dbconn);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    double WORK_DAY1 = dtable.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY1"]);
                    double WORK_DAY2 = dtable.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY2"]);

                    // NLMTHDAY is the sum of both halves' work days in the previous month, e.g. 11
                    // + 11 = 22.
                    computation.NLMTHDAY = (WORK_DAY1 + WORK_DAY2);

                }
                // A blank daily rate formula falls back to formula 2; any other value must parse
                // as a short.
                computation.IFORMULA = emp.PayGroup.DailyRateFormula == "" ? 2 : Convert.ToInt16(emp.PayGroup.DailyRateFormula);
                computation.PERIOD.Value = emp.Period.Value;
                computation.PAY_TYPE = emp.PayType.Code;

                // User-defined days are loaded only when the daily rate formula or the NPL formula
                // is "12".
                if (emp.PayGroup.DailyRateFormula == "12" || emp.PayGroup.NplFormula == "12")
                {
                    computation.DAYS_PER_USER = GetUserDefinedDays(emp, dbconn);
                }


                // An empty pay type, "SE" or "SN" returns the new salary unchanged. Otherwise the
                // first letter decides: "D" returns the daily rate, and "H" returns the hourly
                // rate after the basic-type settings are applied.
                if (computation.PAY_TYPE == "" || computation.PAY_TYPE.ToUpper().Trim() == "SE" || computation.PAY_TYPE.ToUpper().Trim() == "SN")
                    return emp.Progression.Newslary;
                else
                {
                    if (computation.PAY_TYPE.Substring(0, 1) == "D")
                        return GetEmployeeDailyRate(computation, dbconn);

                    computation.CTYPE = "BASIC";
                    computation.ALLOWANCESUBNPL = 0;
                    computation.MONTHPERYEAR = 12;
                    if (computation.PAY_TYPE.Substring(0, 1) == "H")
                        return GetEmployeeHourlyRate(computation, emp.PayGroup.Code);
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            // Pay types that start with any other letter reach this line and return 0.
            return 0;
        }

        /// <summary>
        /// Builds an empty table with Operation and ColumnName as strings and OldValue and NewValue
        /// as object, so the value columns accept any type.
        /// </summary>
        private DataTable CreateAuditTable()
        {
            // Create a DataTable for storing audit information
            DataTable auditTable = new DataTable("AuditTable");
            auditTable.Columns.Add("Operation", typeof(string));
            auditTable.Columns.Add("ColumnName", typeof(string));
            auditTable.Columns.Add("OldValue", typeof(object));
            auditTable.Columns.Add("NewValue", typeof(object));
            return auditTable;
        }

        /// <summary>
        /// Removes from oldTable every column whose name is absent from newTable, changing the
        /// caller's table in place. Columns found only in newTable are left alone. commonColumns
        /// holds oldTable's own DataColumn objects, so Contains matches by reference.
        /// </summary>
        private static void CompareAndRemoveMismatchedColumns(DataTable oldTable, DataTable newTable)
        {
            // Get a list of columns that exist in both tables
            var commonColumns = oldTable.Columns.Cast<DataColumn>()
                .Where(col => newTable.Columns.Contains(col.ColumnName))
                .ToList();

            // Iterate through columns in oldTable and remove those not found in newTable
            foreach (DataColumn col in oldTable.Columns.Cast<DataColumn>().ToList())
            {
                // The loop runs over a ToList snapshot, which lets columns be removed safely.
                // Removing from the live collection while enumerating it would throw.
                if (!commonColumns.Contains(col))
                {
                    oldTable.Columns.Remove(col);
                }
            }
        }

        /// <summary>
        /// Aligns oldTable's columns with newTable and then writes at most one audit record for
        /// TableName, described as "Audit from Import". The operation is "Insert" when oldTable has
        /// no rows and a new value is not blank, and "Update" when a shared column differs from the
        /// first old row. Every new row is compared only with that first old row. When no operation
        /// is set, nothing is written.
        /// </summary>
        public void CompareAndAudit(DataTable oldTable, DataTable newTable, string EmpNo, string TableName, string Period, string Cycle, string User, Lorrerex.DbUtil.DbConnect dbConn)
        {
            CompareAndRemoveMismatchedColumns(oldTable, newTable);

            Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            // With no old rows, only non-blank new values mark an insert, so an imported row of
            // all blanks records nothing.
            if (oldTable.Rows.Count == 0)
            {
                foreach (DataRow newRow in newTable.Rows)
                {
                    foreach (DataColumn column in newTable.Columns)
                    {
                        audit.FieldName = column.ColumnName;
                        audit.NewValue = newRow[column.ColumnName].ToString().Trim();

                        if (audit.NewValue.Trim() != string.Empty)
                            audit.Operation = "Insert";
                    }
                }
            }
            else
            {
                // After the column trimming above, this sequence holds every column left in
                // oldTable.
                var commonColumns = oldTable.Columns.Cast<DataColumn>().Where(col => newTable.Columns.Contains(col.ColumnName));
                foreach (DataRow newRow in newTable.Rows)
                {
                    DataRow originalRow = oldTable.Rows[0];

                    foreach (DataColumn column in commonColumns)
                    {
                        audit.FieldName = column.ColumnName;
                        audit.NewValue = newRow[column.ColumnName].ToString().Trim();
                        // Old and new values are trimmed strings compared exactly, so a difference
                        // only in letter case counts as an update here.
                        audit.OldValue = originalRow?.Table.Columns.Contains(column.ColumnName) == true
                            ? originalRow[column.ColumnName].ToString().Trim()
                            : "";

                        if (audit.NewValue != audit.OldValue)
                            audit.Operation = "Update";
                    }
                }

            }
            if (audit.Operation == string.Empty) return;

            Lorrerex.eSolution.ePayroll.DAL.AuditDAL AuditDal = new Lorrerex.eSolution.ePayroll.DAL.AuditDAL();
            audit.Description = "Audit from Import";
            audit.TranStamp = System.DateTime.Now;
            audit.User.UserID = User;
            audit.Empno = EmpNo;
            audit.Period.Value = Period;
            audit.Cycle.Code = Cycle;
            audit.TableName = TableName;
            // The empty check uses the trimmed EmpNo, so a number of spaces only goes through the
            // plain Insert.
            if (EmpNo.Trim() != string.Empty)
                AuditDal.InsertWithEmpNo(audit, dbConn, false);
            else
                AuditDal.Insert(audit, dbConn);
        }

        /// <summary>
        /// Treats two rows as equal when every value matches by position under object.Equals, where
        /// DBNull equals DBNull. The loop length comes from row1, so row2 needs at least as many
        /// columns.
        /// </summary>
        private bool CompareRows(DataRow row1, DataRow row2)
        {
            for (int i = 0; i < row1.ItemArray.Length; i++)
            {
                if (!object.Equals(row1[i], row2[i]))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the first row of table that equals newRow position by position, or null when
        /// none does.
        /// </summary>
        private DataRow FindMatchingRow(DataTable table, DataRow newRow)
        {
            return table.AsEnumerable().FirstOrDefault(row => CompareRows(row, newRow));
        }
        /// <summary>
        /// Writes one AuditKnow record for the employee and table with action "I", status "0" and
        /// the current time.
        /// </summary>
        private void InsertAuidtForLAP(string EmpNo, string UserID, string TableName, Lorrerex.DbUtil.DbConnect dbconn)
        {
            AuditDAL AuditDal = new AuditDAL();
            AuditKnow audit = new AuditKnow();
            audit.EmpNo = EmpNo;
            audit.TableName = TableName;
            audit.UserID = UserID;
            audit.TransDate = System.DateTime.Now;
            audit.Action = "I";
            audit.Status = "0";
            AuditDal.InsertAuditKnow(audit, dbconn);
        }
        /// <summary>
        /// Writes one export-data audit record when Action is "I" or "T", or when an update ("U")
        /// changed the employee's data. For "U", the data is reloaded and compared with oldDt. Any
        /// other action writes nothing.
        /// </summary>
        public void ProcessAuditForLap(string EmpNo, string UserID, string TableName, string Action, DataTable oldDt, Lorrerex.DbUtil.DbConnect dbconn)
        {
            AuditDAL AuditDal = new AuditDAL();
            EmployeeDAL dal = new EmployeeDAL();
            bool IsDataChange = false;
            if (Action == "U")
            {
                DataTable dtnew = dal.GetEmployeeDataforAuditCheckingForLap(EmpNo, dbconn);
                if (oldDt != null && oldDt.Rows.Count > 0 && dtnew != null && dtnew.Rows.Count > 0)
                {
                    // Compares the first row of each table by column position, ignoring case and
                    // surrounding spaces, and stops at the first difference. Both tables must list
                    // columns in the same order. If either table is empty, no change is detected.
                    for (int i = 0; i < oldDt.Columns.Count; i++)
                    {
                        string oldvalue = oldDt.Rows[0][i].ToString().Trim().ToLower();
                        string newvalue = dtnew.Rows[0][i].ToString().Trim().ToLower();
                        if (oldvalue != newvalue)
                        {
                            IsDataChange = true;
                            break;
                        }
                    }
                }
            }

            if (Action == "I" || Action == "T" || IsDataChange)
            {
                AuditForExportData audit = new AuditForExportData();
                audit.Audit.EmpNo = EmpNo;
                audit.Audit.TableName = TableName;
                audit.Audit.UserID = UserID;
                audit.Audit.TransDate = System.DateTime.Now;
                audit.Audit.Action = Action;
                AuditDal.InsertAuditForExportData(audit, dbconn);
            }

        }

        /// <summary>
        /// Returns employee numbers between emp_no_from and emp_no_to, with both bounds inclusive.
        /// An empty bound leaves that side open.
        /// </summary>
        public string[] GetEmployeeNumberByRange(string emp_no_from ,string emp_no_to, AccessToken accessToken)
        {
            NaturalStringComparer naturalStringComparer = new NaturalStringComparer();
            
            Lorrerex.DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accessToken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL DAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool closeConn = false;
            DataTable dt = new DataTable();
            DataTable dic_Emp = new DataTable();
            try
            {
                if (dbconn == null)
                {
                    closeConn = true;
                    this.OpenDB(token);

                }
                // All employee numbers are loaded first, and the range filter runs in memory after
                // the connection has been released.
                dt = DAL.GetAllEmployeeNumberWithNaturalSort(dbconn);

                if (accessToken.Customize_Company == "DXE")
                {
                    dic_Emp = DAL.GetAllOldEmployeeNumber(dbconn);
                }
                
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                DAL = null;

                if (closeConn)
                {
                    this.CloseDB();
                }
            }

            // Compares each number against the bounds with NaturalStringComparer. For example, a
            // blank from and a to of "E100" keeps every number not above "E100".
            Func<string, bool> checkEmp = element =>
            {
                bool inRange1 = true;
                bool inRange2 = true;
                if (!string.IsNullOrEmpty(emp_no_from)) inRange1 = naturalStringComparer.Compare(element, emp_no_from) >= 0;
                if (!string.IsNullOrEmpty(emp_no_to)) inRange2 = naturalStringComparer.Compare(element, emp_no_to) <= 0;
                return inRange1 && inRange2;
            };
            var resultList = dt.AsEnumerable().Select(row => row["EMP_NO"].ToString().Trim()).Where(checkEmp).ToArray();

            // For company "DXE", old employee numbers inside the range are also accepted. Each is
            // mapped through the first matching row to its current EMP_NO, which is appended after
            // the direct matches.
            if (accessToken.Customize_Company == "DXE")
            {
                var oldResultList = dic_Emp.AsEnumerable().Select(row => row["OLD_EMP_NO"].ToString().Trim()).Where(checkEmp).ToArray();

                var resultList2 = resultList.ToList();
                foreach(string oldEmp in oldResultList)
                {
                    var resultRow = dic_Emp.AsEnumerable().FirstOrDefault(oldRow => oldRow["OLD_EMP_NO"].ToString().Trim() == oldEmp);
                    if (resultRow != null) resultList2.Add(resultRow["EMP_NO"].ToString().Trim());
                }
                resultList = resultList2.ToArray();
            }

            return resultList;
            
        }

        /// <summary>
        /// Fills the hired date and occupation code of the passed employee from the first row found
        /// for employee.No. If no row is found, both keep their prior values.
        /// </summary>
        public void LoadHiredDateAndOccupation(ref Employee employee,AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL DAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool closeConn = false;
            try
            {
                if (dbconn == null)
                {
                    closeConn = true;
                    dbconn = new Lorrerex.DbUtil.DbConnect();
                    dbconn.OpenConnection(token);
                }
                dt = DAL.GetHiredDateAndOccupation(employee.No, dbconn);
                if (dt.Rows.Count > 0)
                {
                    // A null or DBNull hired date becomes new DateTime(), that is 1 Jan 0001. A
                    // DBNull occupation becomes an empty string through ToString.
                    employee.Hireddate = dt.Rows[0]["HIRED_DATE"] == null || dt.Rows[0]["HIRED_DATE"] == DBNull.Value ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]);
                    employee.Occupation.Value = dt.Rows[0]["OCCUPATION_CODE"] != null ? dt.Rows[0]["OCCUPATION_CODE"].ToString().Trim() : "";
                }

            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                if (closeConn)
                {
                    // Closes and clears the shared dbconn field only when this call opened it, so
                    // a later call opens a fresh connection.
                    dbconn.CloseConnection();
                    dbconn = null;
                }
                DAL = null;
            }

        }
    }
}
