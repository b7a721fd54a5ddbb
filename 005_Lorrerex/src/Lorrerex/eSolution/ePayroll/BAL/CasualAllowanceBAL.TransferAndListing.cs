/*
 * Turns casual-worker payroll data into report rows and payroll exception records for the casual
 * allowance business layer. Every method uses the shared connection field zo the same way: if it
 * is null the method opens its own connection, remembers that in FlagTrans, and closes it and sets
 * zo back to null in finally; if a caller already set zo, the method runs on that connection and
 * leaves it open. The two report loaders copy reader or table rows into business objects, and null
 * columns keep the object's default values. TranferCasual deletes old exception rows and then
 * inserts one row for each non-zero basic, allowance or overtime value per employee, inside a
 * transaction that it commits or rolls back only when it owns it. LoadDistinctBatchNo and
 * GetCountByEmpStatus open a plain connection with no transaction.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;
using System.Text;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class CasualAllowanceBAL : BaseBAL, EpayrollServiceLibrary.ICasualAllowanceBAL
    {

        /// <summary>
        /// Builds the cost-center summary list. REPORTOPTION picks the DAL query and decides which
        /// grouping columns are read from each row. Each row becomes a new Casual holding worker
        /// counts, amounts and hours for the A, N and C groups.
        /// </summary>
        public List<Casual> LoadDataForOverallCostCenterSummaryReport(Casual obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL objDL = new CasualDAL();
            DataTable rowsAffected = new DataTable();
            List<Casual> lResult = new List<Casual>();
            System.Data.IDataReader dr;
            // The option is copied here because obj is replaced by a new Casual for every row
            // inside the loop. Reading obj.REPORTOPTION there would see the fresh object's value,
            // not the caller's.
            string Option = obj.REPORTOPTION;
            bool FlagTrans = false;
            try
            {
                // A null zo means no caller connection exists, so this call opens one and begins a
                // transaction. FlagTrans records that this call owns the connection, so that only
                // the owner closes it in finally.
                if (zo == null)
                {
                    FlagTrans = true;
                    OpenDB(dbToken);
                    // This relies on OpenDB having assigned zo, because zo is dereferenced right
                    // after the call.
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                // This runs on both paths, so a caller-supplied connection also gets the IsEncrypt
                // setting from this token.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                // "0" uses the cost-center, department and date query, and any other value uses
                // the date-range query. For example, "2" takes the date-range query but maps
                // neither the section/department columns nor PDATE below.
                if (obj.REPORTOPTION == "0")
                {
                    dr = objDL.LoadByCostCenterAndDeparmentAndDate(obj, zo);
                }
                else {
                    dr = objDL.LoadByDateRange(obj, zo);
                }
                while (dr.Read())
                {
                    obj = new Casual();

                    // Each column is tested against DBNull before conversion, so a null aggregate
                    // leaves that property at its default instead of making Convert throw.
                    if (dr["A_WORKER"] != DBNull.Value)
                    {
                        obj.A_WORKER = Convert.ToInt32(dr["A_WORKER"]);
                    }
                    if (dr["N_WORKER"] != DBNull.Value)
                    {
                        obj.N_WORKER = Convert.ToInt32(dr["N_WORKER"]);
                    }
                    if (dr["C_WORKER"] != DBNull.Value)
                    {
                        obj.C_WORKER = Convert.ToInt32(dr["C_WORKER"]);
                    }
                    if (dr["A_TOTAL_AMOUNT"] != DBNull.Value)
                    {
                        obj.A_AMOUNT = Convert.ToDouble(dr["A_TOTAL_AMOUNT"]);
                    }
                    if (dr["N_TOTAL_AMOUNT"] != DBNull.Value)
                    {
                        obj.N_AMOUNT = Convert.ToDouble(dr["N_TOTAL_AMOUNT"]);
                    }
                    if (dr["C_TOTAL_AMOUNT"] != DBNull.Value)
                    {
                        obj.C_AMOUNT = Convert.ToDouble(dr["C_TOTAL_AMOUNT"]);
                    }
                    if (dr["A_HOUR"] != DBNull.Value)
                    {
                        obj.A_HOUR = Convert.ToDouble(dr["A_HOUR"]);
                    }
                    if (dr["N_HOUR"] != DBNull.Value)
                    {
                        obj.N_HOUR = Convert.ToDouble(dr["N_HOUR"]);
                    }
                    if (dr["C_HOUR"] != DBNull.Value)
                    {
                        obj.C_HOUR = Convert.ToDouble(dr["C_HOUR"]);
                    }
                    // Only option "0" reads SECTION_CODE and DEPARTMENT_CODE, which matches the
                    // query chosen above. Reading them under another option would need those
                    // columns to exist in the date-range result.
                    if (Option == "0")
                    {
                        if (dr["SECTION_CODE"] != DBNull.Value)
                        {
                            obj.SECTION_CODE = (string)dr["SECTION_CODE"];
                        }
                        if (dr["DEPARTMENT_CODE"] != DBNull.Value)
                        {
                            obj.DEPARTMENT_CODE = (string)dr["DEPARTMENT_CODE"];
                        }
                    }
                    // Only option "1" reads PDATE, so a row from the date-range query under any
                    // other option has no date set.
                    if (Option == "1")
                    {
                        if (dr["PDATE"] != DBNull.Value)
                        {
                            obj.PDATE = Convert.ToDateTime(dr["PDATE"]);
                        }
                    }
                    lResult.Add(obj);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                objDL = null;
                // The connection is closed only when this call opened it. Setting zo back to null
                // lets the next call on this instance open a fresh connection.
                if (FlagTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return lResult;
        }
        /// <summary>
        /// Moves casual data for a period and cycle into exception rows. Each row is tagged with
        /// table name P_HTRX, a fixed currency code and a temp type that depends on setup
        /// parameters. Employees with nothing to transfer, and overtime skipped because no code is
        /// set up, are added to obj.STRINGBUILDER. That builder is handed back through sbMsg after
        /// a commit.
        /// </summary>
        public void TranferCasual(Casual obj, ref StringBuilder sbMsg, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupBAL objPaygroupBAL = new PayGroupBAL();
            CasualDAL objDAL = new CasualDAL();
            TableRefDAL objExceptionDAL = new TableRefDAL();
            System.Data.DataTable rowsAffected = new System.Data.DataTable();
            TableRef objException = new TableRef();
            PHtrxDAL objPHtrxDAL = new PHtrxDAL();
            PHtrx objPHtrx = new PHtrx();
            SQLDAL objSql = new SQLDAL();
            PayGroupMasterDAL objPayGroupMasterDAL = new PayGroupMasterDAL();
            EmployeeProgressionDAL objProgDAL = new EmployeeProgressionDAL();
            ESETUP0DAL objESETUP0DAL = new ESETUP0DAL();
            bool FlagTrans = false;
            try
            {
                if (zo == null)
                {
                    FlagTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // Three ePayroll setup values steer the loop. The first two select the temp type
                // and the pay-type check, and the sub-value read from casual_hours_per_day is used
                // as the overtime field code.
                string fullCasualNPL = objESETUP0DAL.GetValueByParameterAndCategory("ePayroll", "full_casual_payroll", zo);
                string importCasual = objESETUP0DAL.GetValueByParameterAndCategory("ePayroll", "casual_import_allowance", zo);
                string OT_Code = objESETUP0DAL.GetSubValueByParameterAndCategory("ePayroll", "casual_hours_per_day", zo);
                // Existing exception rows are deleted before any inserts. When obj.Query.cQuery is
                // not empty the delete is filtered by that query; otherwise it runs by period and
                // cycle.
                if (obj.Query.cQuery != string.Empty)
                    objExceptionDAL.DeleteDataByPeriodAndCycleAndQuery(obj.Query.cQuery, zo);
                else
                    objExceptionDAL.DeleteDataByPeriodAndCycle(zo);
                rowsAffected = objDAL.LoadDataByPeriodAndCycle(obj, zo);
                if (rowsAffected != null && rowsAffected.Rows.Count > 0)
                {
                    for (int i = 0; i < rowsAffected.Rows.Count; i++)
                    {
                        // A row is transferred if AMOUNT is non-zero or any of ALLOW_CODE1 to
                        // ALLOW_CODE5 is non-blank after trimming. Otherwise it goes to the else
                        // branch and is only listed in the message.
                        if ((Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT"]) != 0 || rowsAffected.Rows[i]["ALLOW_CODE1"].ToString().Trim() != string.Empty || rowsAffected.Rows[i]["ALLOW_CODE2"].ToString().Trim() != string.Empty || rowsAffected.Rows[i]["ALLOW_CODE3"].ToString().Trim() != string.Empty || rowsAffected.Rows[i]["ALLOW_CODE4"].ToString().Trim() != string.Empty || rowsAffected.Rows[i]["ALLOW_CODE5"].ToString().Trim() != string.Empty))
                        {
                            // One TableRef is created per employee row and then reused for every
                            // insert of that row. Each insert therefore takes whatever field
                            // values are set at that moment.
                            objException = new TableRef();
                            objException.Employee.No = rowsAffected.Rows[i]["EMPCODE"].ToString();
                            objException.UserID = obj.User.UserID;
                            objException.Period.Value = obj.PERIOD;
                            objException.Cycle = obj.CYCLE;
                            objException.TableName = "P_HTRX";
                            objException.Rate = 0;
                            objException.CurrCode = "SGD";
                            objException.RateType = "";
                            // CASUAL_ALLOW is used when either the full-casual or the
                            // import-allowance setting equals "1"; otherwise the temp type is
                            // ALLOWANCE.
                            if (fullCasualNPL == "1" || importCasual == "1")
                                objException.TempType = "CASUAL_ALLOW";
                            else
                                objException.TempType = "ALLOWANCE";
                            objException.Frequency = 0;
                            // fgPl suppresses the BASIC entry in slot 0. Nrate and Lrate remain 0
                            // unless the customized-company branch below computes them, so a $NPL
                            // or $LATE allowance would then get a zero rate.
                            bool fgPl = false;
                            double Nrate = 0;
                            double Lrate = 0;
                            if (fullCasualNPL == "1")
                            {
                                string empnoNpl1;
                                string[] FieldNameNpl1;
                                DataTable dtNpl;
                                System.Data.DataTable dtNpl1;
                                PayGroup objpaygroup;
                                string paytypeNpl;
                                empnoNpl1 = rowsAffected.Rows[i]["EMPCODE"].ToString();
                                FieldNameNpl1 = new string[] { "PAY_GROUP", "PAY_TYPE" };
                                Search objSearchNpl1 = new Search();
                                List<Search> lSearchNpl1 = new List<Search>();
                                objSearchNpl1.SearchType = "EMP_NO";
                                objSearchNpl1.SearchParam = empnoNpl1;
                                lSearchNpl1.Add(objSearchNpl1);
                                // The employee's PAY_GROUP and PAY_TYPE are looked up by EMP_NO.
                                // If no employee row is found, fgPl stays false and both rates
                                // stay 0.
                                dtNpl = objSql.GetData(zo, FieldNameNpl1, lSearchNpl1, "EMPLOYEE");
                                if (dtNpl.Rows.Count > 0)
                                {
                                    paytypeNpl = dtNpl.Rows[0]["PAY_TYPE"].ToString().Trim().ToUpper();
                                    // PAY_TYPE is trimmed and upper-cased before the test, so
                                    // values such as " sn" also match.
                                    if (paytypeNpl == "SN" || paytypeNpl == "SE")
                                    {
                                        fgPl = true;
                                        if (accesstoken.Customize_Company == "PRIRAREL")
                                        {
                                            Employee obememp = new Employee();
                                            obememp.No = empnoNpl1;
                                            // The salary lookup date is the row's PDATE. When
                                            // PDATE is blank the current date is used instead.
                                            obememp.Progression.PayeffectiveDate = !string.IsNullOrEmpty(rowsAffected.Rows[i]["PDATE"].ToString().Trim()) ? Convert.ToDateTime(rowsAffected.Rows[i]["PDATE"].ToString().Trim()) : DateTime.Now;
                                            var TotalSalary = objProgDAL.GetLatesSalaryByEmpNo(obememp, zo);
                                            objpaygroup = new PayGroup(obememp);
                                            objpaygroup.Code = dtNpl.Rows[0]["PAY_GROUP"].ToString().Trim();
                                            // Year and month come from the period only when it is
                                            // longer than six characters. For example, "20240315"
                                            // gives "2024" and "03", while a six-character
                                            // "202403" falls back to the current year and month.
                                            objpaygroup.Period.Year = obj.PERIOD.Length > 6 ? obj.PERIOD.Substring(0, 4) : DateTime.Now.Year.ToString();
                                            objpaygroup.Period.Month = obj.PERIOD.Length > 6 ? obj.PERIOD.Substring(4, 2) : DateTime.Now.Month.ToString();
                                            objpaygroup.Period.sPeriod = obj.PERIOD;
                                            dtNpl1 = objPayGroupMasterDAL.LoadPayGroupMasterByPayGroupAndYear(objpaygroup, zo);
                                            // totalwd is the working-day count that the pay-group
                                            // layer returns for this employee and period. It is
                                            // used as the day multiplier in Nrate.
                                            double totalwd = objPaygroupBAL.TotalWorkingDaysByEmpNoAndDate(objpaygroup, accesstoken);
                                            if (dtNpl1.Rows.Count > 0)
                                            {
                                                // A blank HOURWORKPERYEAR or WORKINGHOURS is treated
                                                // as 0. Each zero guard below then sets the matching
                                                // rate to 0 instead of dividing by zero.
                                                var workdayYear = dtNpl1.Rows[0]["HOURWORKPERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtNpl1.Rows[0]["HOURWORKPERYEAR"].ToString());
                                                var workday = dtNpl1.Rows[0]["WORKINGHOURS"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtNpl1.Rows[0]["WORKINGHOURS"].ToString());
                                                // Both rates are rounded to six decimals. For
                                                // example, salary 3000 with 2088 yearly hours gives
                                                // Lrate = 36000 / 2088 = 17.241379. With 8 daily
                                                // hours and 22 working days, Nrate = 3000 / 176 =
                                                // 17.045455.
                                                Lrate = workdayYear != 0 ? Math.Round(TotalSalary * 12 / workdayYear, 6, MidpointRounding.ToEven) : 0;
                                                Nrate = (workday != 0 && totalwd !=0) ? Math.Round(TotalSalary / (workday * totalwd), 6, MidpointRounding.ToEven) : 0;
                                            }
                                        }
                                    }
                                }
                            }

                            // Slot 0 is BASIC from AMOUNT and slots 1 to 5 are ALLOW_CODE1 to
                            // ALLOW_CODE5. ValueEE, Frequency and Field are cleared at the start
                            // of each pass so that a skipped slot cannot resend the previous
                            // slot's values.
                            for (int k = 0; k <= 5; k++)
                            {
                                objException.ValueEE = 0;
                                objException.Frequency = 0;
                                objException.Field = string.Empty;
                                switch (k)
                                {
                                    case 0:
                                        // When the pay-type check set fgPl, the BASIC amount is
                                        // not transferred for this employee, but the allowance
                                        // slots still run.
                                        if (fgPl)
                                            break;
                                        if (Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT"]) != 0)
                                        {
                                            objException.ValueEE = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT"]);
                                            objException.Field = "BASIC";
                                            // HOUR becomes the frequency only when it is
                                            // non-empty, because a DBNull value converts to an
                                            // empty string here.
                                            if (!string.IsNullOrEmpty(rowsAffected.Rows[i]["HOUR"].ToString()))
                                                objException.Frequency = Convert.ToDouble(rowsAffected.Rows[i]["HOUR"]);
                                        }
                                        break;
                                    case 1:
                                        if (rowsAffected.Rows[i]["ALLOW_CODE1"].ToString().Trim() != string.Empty)
                                        {
                                            objException.ValueEE = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT1"]);
                                            objException.Field = rowsAffected.Rows[i]["ALLOW_CODE1"].ToString();
                                            // For the customized company, AMOUNTn is used as a
                                            // quantity. ValueEE becomes quantity times rate, where
                                            // the rate is the row's RATE unless the code is
                                            // special. For example, AMOUNT1 2 under code $NPL with
                                            // Nrate 17.045455 gives 34.09091.
                                            if (accesstoken.Customize_Company == "PRIRAREL")
                                            {
                                                objException.Frequency = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT1"]);
                                                objException.Rate = objException.Field.ToUpper() == "$NPL" ? Nrate : Convert.ToDouble(rowsAffected.Rows[i]["RATE"]);
                                                objException.ValueEE = objException.Frequency * objException.Rate;
                                            }
                                        }
                                        break;
                                    case 2:
                                        if (rowsAffected.Rows[i]["ALLOW_CODE2"].ToString().Trim() != string.Empty)
                                        {
                                            objException.ValueEE = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT2"]);
                                            objException.Field = rowsAffected.Rows[i]["ALLOW_CODE2"].ToString();
                                            if (accesstoken.Customize_Company == "PRIRAREL")
                                            {
                                                objException.Frequency = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT2"]);
                                                // In slot 2 the code $LATE uses Lrate, which is
                                                // computed from yearly hours, instead of the row's
                                                // RATE.
                                                objException.Rate = objException.Field.ToUpper() == "$LATE" ? Lrate : Convert.ToDouble(rowsAffected.Rows[i]["RATE"]);
                                                objException.ValueEE = objException.Frequency * objException.Rate;
                                            }
                                        }
                                        break;
                                    case 3:
                                        if (rowsAffected.Rows[i]["ALLOW_CODE3"].ToString().Trim() != string.Empty)
                                        {
                                            objException.ValueEE = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT3"]);
                                            objException.Field = rowsAffected.Rows[i]["ALLOW_CODE3"].ToString();
                                            if (accesstoken.Customize_Company == "PRIRAREL")
                                            {
                                                objException.Frequency = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT3"]);
                                                // In slot 3 the code PHPAY doubles the row's RATE.
                                                // For example, RATE 10 with AMOUNT3 8 gives Rate 20
                                                // and ValueEE 160.
                                                objException.Rate = objException.Field.ToUpper() == "PHPAY" ? (Convert.ToDouble(rowsAffected.Rows[i]["RATE"]) * 2) : Convert.ToDouble(rowsAffected.Rows[i]["RATE"]);
                                                objException.ValueEE = objException.Frequency * objException.Rate;
                                            }
                                        }
                                        break;
                                    case 4:
                                        if (rowsAffected.Rows[i]["ALLOW_CODE4"].ToString().Trim() != string.Empty)
                                        {
                                            objException.ValueEE = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT4"]);
                                            objException.Field = rowsAffected.Rows[i]["ALLOW_CODE4"].ToString();
                                            if (accesstoken.Customize_Company == "PRIRAREL")
                                            {
                                                objException.Frequency = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT4"]);
                                                objException.Rate = Convert.ToDouble(rowsAffected.Rows[i]["RATE"]);
                                                objException.ValueEE = objException.Frequency * objException.Rate;
                                            }
                                        }
                                        break;
                                    case 5:
                                        if (rowsAffected.Rows[i]["ALLOW_CODE5"].ToString().Trim() != string.Empty)
                                        {
                                            objException.ValueEE = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT5"]);
                                            objException.Field = rowsAffected.Rows[i]["ALLOW_CODE5"].ToString();
                                            if (accesstoken.Customize_Company == "PRIRAREL")
                                            {
                                                objException.Frequency = Convert.ToDouble(rowsAffected.Rows[i]["AMOUNT5"]);
                                                objException.Rate = Convert.ToDouble(rowsAffected.Rows[i]["RATE"]);
                                                objException.ValueEE = objException.Frequency * objException.Rate;
                                            }
                                        }
                                        break;
                                }
                                // Only non-zero values are inserted, so empty slots and
                                // zero-priced quantities produce no exception row.
                                if (objException.ValueEE != 0)
                                {
                                    objExceptionDAL.InsertDataFromCasualTable(objException, zo);
                                }
                            }
                            // DBNull.ToString() returns an empty string, so the trim test also
                            // skips a null OTAMOUNT.
                            if (rowsAffected.Rows[i]["OTAMOUNT"] != null && rowsAffected.Rows[i]["OTAMOUNT"].ToString().Trim() != string.Empty)
                            {
                                objException.ValueEE = Convert.ToDouble(rowsAffected.Rows[i]["OTAMOUNT"]);
                                // The overtime entry keeps OTAMOUNT as its value. Frequency is
                                // OTHOURS and Rate is RATE times 1.5, so RATE 10 gives 15. Both
                                // fall back to 0 when the column is null.
                                objException.Field = OT_Code;
                                objException.Frequency = rowsAffected.Rows[i]["OTHOURS"] != DBNull.Value ? Convert.ToDouble(rowsAffected.Rows[i]["OTHOURS"]) : 0;
                                objException.Rate = rowsAffected.Rows[i]["RATE"] != DBNull.Value ? Convert.ToDouble(rowsAffected.Rows[i]["RATE"]) * 1.5 : 0;
                                if (objException.ValueEE != 0)
                                {
                                    // If no overtime code is set up, nothing is inserted and a
                                    // line naming the employee is added to the message instead.
                                    if (string.IsNullOrEmpty(OT_Code.Trim()))
                                    {
                                        obj.STRINGBUILDER.Append("Employee# " + rowsAffected.Rows[i]["EMPCODE"].ToString().Trim() + " | " + "Skip Over Time amount. Code is not defined in parameter setup");
                                        obj.STRINGBUILDER.Append("\r\n\r\n");
                                    }
                                    else
                                        objExceptionDAL.InsertDataFromCasualTable(objException, zo);
                                }
                            }
                        }
                        else {
                            // Rows with a zero amount and no allowance codes are listed by code
                            // and name, and nothing is inserted for them.
                            obj.STRINGBUILDER.Append("Employee# " + rowsAffected.Rows[i]["EMPCODE"].ToString().Trim() + " | " + rowsAffected.Rows[i]["EMP_NAME"].ToString().Trim());
                            obj.STRINGBUILDER.Append("\r\n\r\n");
                        }
                    }
                }

                // The commit happens only when this call began the transaction. sbMsg is replaced
                // with the builder only in that case; under a caller's connection it is left as
                // passed.
                if (FlagTrans)
                {
                    zo.TransCommit();
                    sbMsg = obj.STRINGBUILDER;
                }
            }
            catch (Exception exc)
            {
                // A rollback happens only when this call owns the transaction, so a caller-owned
                // transaction is left for the caller to handle. The exception is then rethrown.
                if (FlagTrans)
                    zo.TransRollback();
                throw exc;
            }
            finally
            {
                objDAL = null;
                if (FlagTrans)
                {
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Returns a DataSet holding the one table of distinct batch numbers from the DAL. When no
        /// caller connection is set, it opens its own, without a transaction or an IsEncrypt
        /// setting.
        /// </summary>
        public DataSet LoadDistinctBatchNo(AccessToken accesstoken) {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL objDAL = new CasualDAL();
            DataSet ds = new DataSet();
            bool FlagTrans = false;
            try
            {
                if (zo == null)
                {
                    FlagTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                ds.Tables.Add(objDAL.LoadDistictBatchNo(zo));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                objDAL = null;
                if (FlagTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Produces transaction listing rows from a DataTable loaded by the DAL. Before the load it
        /// sets four temp table names on obj, and each result row is mapped into a TransListReport.
        /// </summary>
        public List<TransListReport> GetTransactionListingReport(Casual obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL objDAL = new CasualDAL();
            DataTable dt = new DataTable();
            List<TransListReport> lTransList = new List<TransListReport>();
            TransListReport TransList = new TransListReport();
            System.Data.IDataReader dr;
            string Option = obj.REPORTOPTION;
            bool FlagTrans = false;
            try
            {
                if (zo == null)
                {
                    FlagTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                // Each name is "@" followed by the user ID with spaces replaced by underscores,
                // the company key and a suffix. For example, user "ab c" with key K1 gives
                // "@ab_cK1_EMP_CASUAL_TRANS", so the names differ per user and company.
                obj.TempTableName = "@" + accesstoken.User.UserID.Replace(" ", "_") + accesstoken.CompanyKey + "_EMP_CASUAL_TRANS";
                obj.BatchTempTable = "@" + accesstoken.User.UserID.Replace(" ", "_") + accesstoken.CompanyKey + "_BATCH_CASUAL_TRANS";
                obj.SectionTempTable = "@" + accesstoken.User.UserID.Replace(" ", "_") + accesstoken.CompanyKey + "_SEC_CASUAL_TRANS";
                obj.DepartmentTempTable = "@" + accesstoken.User.UserID.Replace(" ", "_") + accesstoken.CompanyKey + "_DEP_CASUAL_TRANS";
                dt = objDAL.LoadTransactionListingReport(obj, zo);
                // A reader over the loaded DataTable lets the same per-column DBNull checks used
                // elsewhere map each row.
                dr = dt.CreateDataReader();
                while (dr.Read())
                {
                    TransList = new TransListReport();
                    if (dr["EMPCODE"] != DBNull.Value)
                    {
                        TransList.EMPCODE = (string)dr["EMPCODE"];
                    }
                    if (dr["BATCHNO"] != DBNull.Value)
                    {
                        TransList.BATCHNO = (string)dr["BATCHNO"];
                    }
                    if (dr["EMPNAME"] != DBNull.Value)
                    {
                        TransList.EMPNAME = (string)dr["EMPNAME"];
                    }

                    if (dr["PDATE"] != DBNull.Value)
                    {
                        TransList.PDATE = Convert.ToDateTime(dr["PDATE"]);
                    }
                    if (dr["VOUCHER"] != DBNull.Value)
                    {
                        TransList.VOUCHER = (string)dr["VOUCHER"];
                    }
                    if (dr["DEPARTMENT_CODE"] != DBNull.Value)
                    {
                        TransList.DEPARTMENT_CODE = (string)dr["DEPARTMENT_CODE"];
                    }
                    if (dr["RATE"] != DBNull.Value)
                    {
                        TransList.RATE = Convert.ToDouble(dr["RATE"]);
                    }
                    if (dr["HOUR"] != DBNull.Value)
                    {
                        TransList.HOUR = Convert.ToDouble(dr["HOUR"]);
                    }

                    if (dr["AMOUNT"] != DBNull.Value)
                    {
                        TransList.AMOUNT = Convert.ToDouble(dr["AMOUNT"]);
                    }
                    if (dr["TOTAL_ALLOW"] != DBNull.Value)
                    {
                        TransList.TOTAL_ALLOW = Convert.ToDouble(dr["TOTAL_ALLOW"]);
                    }
                    if (dr["CDAC"] != DBNull.Value)
                    {
                        TransList.CDAC = Convert.ToDouble(dr["CDAC"]);
                    }
                    if (dr["CPFEE"] != DBNull.Value)
                    {
                        // The CPFEE value is negated for the report, so a stored 120 is listed as
                        // -120. The other amount columns keep their sign.
                        TransList.CPFEE = Convert.ToDouble(dr["CPFEE"])*-1;
                    }
                    if (dr["CPFER"] != DBNull.Value)
                    {
                        TransList.CPFER = Convert.ToDouble(dr["CPFER"]);
                    }
                    if (dr["SINDA"] != DBNull.Value)
                    {
                        TransList.SINDA = Convert.ToDouble(dr["SINDA"]);
                    }
                    if (dr["MOSQ"] != DBNull.Value)
                    {
                        TransList.MOSQ = Convert.ToDouble(dr["MOSQ"]);
                    }
                    if (dr["SDF"] != DBNull.Value)
                    {
                        TransList.SDF = Convert.ToDouble(dr["SDF"]);
                    }
                    if (dr["EUCF"] != DBNull.Value)
                    {
                        TransList.EUCF = Convert.ToDouble(dr["EUCF"]);
                    }
                    if (dr["CASH"] != DBNull.Value)
                    {
                        TransList.CASH = Convert.ToDouble(dr["CASH"]);
                    }
                    if (dr["BANK"] != DBNull.Value)
                    {
                        TransList.BANK = Convert.ToDouble(dr["BANK"]);
                    }
                    if (dr["CHEQ"] != DBNull.Value)
                    {
                        TransList.CHEQ = Convert.ToDouble(dr["CHEQ"]);
                    }
                    if (dr["OTHER"] != DBNull.Value)
                    {
                        TransList.OTHER = Convert.ToDouble(dr["OTHER"]);
                    }
                    if (dr["PERIOD"] != DBNull.Value)
                    {
                        TransList.PERIOD = (string)dr["PERIOD"];
                    }
                  
                    lTransList.Add(TransList);
                }
                
            }
            catch (Exception exc)
            {
                // Before rethrowing, the employee temp table name is passed to
                // EmployeeDAL.GetTempTableFromInValue on the current connection.
                EmployeeDAL objEmpDAL = new EmployeeDAL();
                objEmpDAL.GetTempTableFromInValue(obj.TempTableName,zo);
                throw exc;
            }
            finally
            {
                objDAL = null;
                // The connection is closed and zo is cleared only when this call opened it.
                if (FlagTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }

            }
            return lTransList;
        }
        /// <summary>
        /// Reads employee status counts for the period from the first row that the DAL returns. A
        /// null table or an empty table leaves all four counts at their defaults.
        /// </summary>
        public EmployeeStatusCount GetCountByEmpStatus(Casual obj, AccessToken accesstoken) {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objDAL = new EmployeeDAL();
            DataTable ds = new DataTable();
            EmployeeStatusCount objEmpCount = new EmployeeStatusCount();
            bool FlagTrans = false;
            try
            {
                if (zo == null)
                {
                    FlagTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                ds = objDAL.GetEmployeeStatusByPeriod(obj, zo);
                if (ds != null)
                {
                    if (ds.Rows.Count > 0)
                    {
                        // Only the first row is read, and any further rows are ignored.
                        objEmpCount.ACTIVE = Convert.ToInt32(ds.Rows[0]["ACTIVE"]);
                        objEmpCount.NEWHIRED = Convert.ToInt32(ds.Rows[0]["NEWHIRED"]);
                        objEmpCount.LASTPAY = Convert.ToInt32(ds.Rows[0]["LASTPAY"]);
                        objEmpCount.RESIGN = Convert.ToInt32(ds.Rows[0]["RESIGN"]);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                objDAL = null;
                if (FlagTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objEmpCount;
        }
    }
}
