/*
 * Partial EmployeeAdapter methods that read and write employee, employee-calendar, cost-centre,
 * allowance/deduction code, employee allowance, statutory, levy and address data through a
 * DbConnect passed in by ref. Each method builds SQL text plus a parameter dictionary, then calls
 * OpenTable, FillTable or ExecuteNonQuery on that connection, forwarding bWithTrans where the
 * method takes it. OpenTable-based reads leave their rows in DbConn.dbDataSet under a table name,
 * so callers read that table afterwards. Most methods report failure by copying DbConn.ErrMsg into
 * this adapter's ErrMsg and returning false, while the cost-centre and pay-period methods throw
 * when DbConn.ErrMsg is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{ 
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// Returns EMP_NO rows for one pay group whose LAST_PAYMENT_DATE is on or after startDate,
        /// is NULL, or equals the literal kept in the query. EmpNo is placed inside IN ('...') as
        /// typed, so a list must arrive already joined: "E1','E2" becomes IN ('E1','E2'). A null
        /// EmpNo throws on Trim. EndDate is not read.
        /// </summary>
        public bool GetEmployeeByPayGroup(ref DbConnect DbConn, bool bWithTrans, string EmpNo, DateTime startDate, DateTime EndDate, ref DataTable dtEmployee, string sPayGroup)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PAY_GROUP", sPayGroup);
            string stemp = string.Empty;

            // A blank or whitespace-only EmpNo drops the employee filter and returns the whole pay
            // group.
            if (EmpNo.Trim() != string.Empty)
            {
                // startDate is written as a month-day-year string with hyphens and compared as
                // text by the server, whereas PAY_GROUP goes through a parameter marker.
                stemp = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IN ('" + EmpNo + "') AND PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP " +
                            "AND (LAST_PAYMENT_DATE >= '" + startDate.ToString("MM-dd-yyyy") + "' OR (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
            }
            else
            {
                stemp = "SELECT EMP_NO FROM EMPLOYEE WHERE PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP " +
                            "AND (LAST_PAYMENT_DATE >= '" + startDate.ToString("MM-dd-yyyy") + "' OR (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
            }

            // Results land in DbConn.dbDataSet as "sTemEmpID", the table that the step below reads
            // back.
            bool bRet = DbConn.OpenTable(stemp, bWithTrans, "sTemEmpID", param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            // dtEmployee is replaced only when rows exist; with zero rows it keeps whatever the
            // caller passed in, yet true is still returned.
            if (DbConn.dbDataSet.Tables["sTemEmpID"] != null && DbConn.dbDataSet.Tables["sTemEmpID"].Rows.Count > 0)
            {
                dtEmployee = DbConn.dbDataSet.Tables["sTemEmpID"];
            }
            return bRet;
        }

        /// <summary>
        /// Deletes EMP_CLD rows whose DATE lies between FROMDATE and TODATE, both ends inclusive,
        /// optionally for one employee. A blank EMPNO clears the range for every employee.
        /// </summary>
        public bool DeleteEmpCldByQuery(ref DbConnect DbConn, bool bWithTrans, DateTime FROMDATE, DateTime TODATE, string EMPNO)
        {
     
            string stemp = string.Empty;

            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("FROMDATE", FROMDATE);
            param.Add("TODATE", TODATE);
            
            if (EMPNO.Trim() != string.Empty)
            {
                // Single quotes in EMPNO are doubled, so the whole string stays one literal. For
                // example, "E1','E2" becomes 'E1'',''E2' and matches a single code, unlike the
                // list form accepted by GetEmployeeByPayGroup.
                stemp = "DELETE FROM EMP_CLD WHERE DATE BETWEEN @FROMDATE AND @TODATE AND EMP_NO IN ('" + EMPNO.Replace("'", "''") + "')";
            }
            else
            {
                stemp = "DELETE FROM EMP_CLD WHERE DATE BETWEEN @FROMDATE AND @TODATE";
            }

            // The SQL uses a literal @ marker while the dictionary keys carry no prefix; both are
            // handed to ExecuteNonQuery unchanged.
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Query is appended right after WHERE EMP_NO &lt;&gt; '', so it must begin with a
        /// connector such as " AND ..." or " ORDER BY ...". An empty Query returns every employee
        /// with a non-empty EMP_NO, and rows with a NULL EMP_NO fail the &lt;&gt; test and are also
        /// left out.
        /// </summary>
        public bool GetEmployeeByQuery(ref DbConnect DbConn,ref DataTable dt,bool bWithTrans,string Query)
        {
            string sSelect = "SELECT EMP_NO,PAY_GROUP FROM EMPLOYEE WHERE EMP_NO <> '' " + Query;
            // FillTable writes into the caller's dt instead of a named table in dbDataSet.
            bool bRet = DbConn.FillTable(sSelect, bWithTrans, ref dt);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Same query shape and Query rules as GetEmployeeByQuery, but returns NEW_IC instead of
        /// PAY_GROUP.
        /// </summary>
        public bool GetEmployeeDetailByQuery(ref DbConnect DbConn, ref DataTable dt, bool bWithTrans, string Query)
        {
            string sSelect = "SELECT EMP_NO,NEW_IC FROM EMPLOYEE WHERE EMP_NO <> '' " + Query;
            bool bRet = DbConn.FillTable(sSelect, bWithTrans, ref dt);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Removes COSTCTR rows for the employee(s) whose PERIOD falls in the inclusive
        /// FromPeriod–ToPeriod range. EmpNo is embedded inside IN ('...') like
        /// GetEmployeeByPayGroup, so a list must be pre-joined.
        /// </summary>
        public void DeleteCostCenterByPeriod(string FromPeriod,string ToPeriod, string EmpNo, ref DbConnect dbconn, bool bWithTrans)
        {

            string sSql = "DELETE COSTCTR WHERE EMPCODE IN ('" + EmpNo + "') AND PERIOD BETWEEN @FROMPERIOD2 AND @TOPERIOD2";
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add("FROMPERIOD2", FromPeriod);
            dctParam.Add("TOPERIOD2", ToPeriod);

            try
            {
                // The return value is ignored; failure is detected only through dbconn.ErrMsg,
                // which must therefore be non-null for Trim to succeed.
                dbconn.ExecuteNonQuery(sSql, bWithTrans, dctParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dctParam = null;
            }
        }
        /// <summary>
        /// Returns the COSTCTR rows for one PERIOD and the given employee(s) whose
        /// LAST_PAYMENT_DATE is NULL, equals the literal kept in the query, or falls in a year
        /// later than Year. The WHERE tests on EMPLOYEE columns mean only cost-centre rows with a
        /// matching employee come back. With Year = Y, a last payment in year Y excludes the row
        /// and one in Y+1 keeps it. The result is a new DataTable, empty when nothing matches.
        /// </summary>
        public DataTable GetCostCenterByEndPeriod(string sPeriod,string Year, string EmpNo, ref DbConnect dbconn, bool bWithTrans)
        {
            string sSQL = @" SELECT COSTCTR.EMPCODE, COSTCTR.PERIOD, COSTCTR.COST_CENTRE, COSTCTR.DEPARTMENT, COSTCTR.D_PERCENT, COSTCTR.MAN_DAYS
 ,COSTCTR.CLASSIFICATION, COSTCTR.DIVISION, COSTCTR.CATEGORY, COSTCTR.SECTION, COSTCTR.OCCUPATION, COSTCTR.COMPANY
 FROM COSTCTR LEFT OUTER JOIN EMPLOYEE ON  COSTCTR.EMPCODE = EMPLOYEE.EMP_NO WHERE PERIOD = @TOPERIOD
 AND COSTCTR.EMPCODE = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO IN ('" + EmpNo + @"')
 AND (@ENDYEAR < YEAR(LAST_PAYMENT_DATE) 
 OR (EMPLOYEE.LAST_PAYMENT_DATE IS NULL 
 OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900'))";

            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add("TOPERIOD", sPeriod);
            dctParam.Add("ENDYEAR", Year);
            DataTable tblTemp = new DataTable();
            try
            {
                // The rows are read into the local table rather than dbDataSet, and any error text
                // left on dbconn is turned into an exception below.
                dbconn.FillTable(sSQL, bWithTrans, ref tblTemp, dctParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dctParam = null;
            }
            return tblTemp;
        }

        /// <summary>
        /// Inserts one COSTCTR row from an EmployeeCostCentre. MAN_DAYS, which the read methods
        /// select, is not written here. Every nested member (Employee, Period, CostCentre and the
        /// rest) is dereferenced while the dictionary is built, so a null one throws before any SQL
        /// runs.
        /// </summary>
        public void InsertCostCentre(EmployeeCostCentre empcost, ref DbConnect dbconn, bool bWithTrans)
        {
            string sSql = "INSERT INTO COSTCTR " +
"(" +
"[EMPCODE]," +
"[PERIOD]," +
"[COST_CENTRE]," +
"[DEPARTMENT]," +
"[D_PERCENT]," +
"[CLASSIFICATION]," +
"[DIVISION]," +
"[CATEGORY]," +
"[SECTION]," +
"[OCCUPATION]," +
"[COMPANY]" +
")" +
"Values" +
"( " +
"@EMPCODE," +
"@PERIOD," +
"@COST_CENTRE," +
"@DEPARTMENT," +
"@D_PERCENT," +
"@CLASSIFICATION," +
"@DIVISION," +
"@CATEGORY," +
"@SECTION," +
"@OCCUPATION," +
"@COMPANY" +
")";
            // The text is written with @ markers and rewritten to the connection's ParamSyntax.
            // This works because no @ appears anywhere else in the statement, and it matches the
            // dictionary keys built with the same prefix below.
            sSql = sSql.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> dctParam = new Dictionary<string, object> {
            {dbconn.ParamSyntax + "EMPCODE",empcost.Employee.No},
            {dbconn.ParamSyntax + "PERIOD",empcost.Period.Value},
            {dbconn.ParamSyntax + "COST_CENTRE",empcost.CostCentre.Value},
            {dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value},
            {dbconn.ParamSyntax + "D_PERCENT",empcost.percent},
            {dbconn.ParamSyntax + "CLASSIFICATION",empcost.Classification.Value},
            {dbconn.ParamSyntax + "DIVISION",empcost.Division.Value},
            {dbconn.ParamSyntax + "CATEGORY",empcost.Category.Value},
            {dbconn.ParamSyntax + "SECTION",empcost.Section.Value},
            {dbconn.ParamSyntax + "OCCUPATION",empcost.Occupation.Value},
            {dbconn.ParamSyntax + "COMPANY",empcost.Company.Value}};
            try
            {
                // As in the other cost-centre methods, success is judged by dbconn.ErrMsg, not by
                // the return value of ExecuteNonQuery.
                dbconn.ExecuteNonQuery(sSql, bWithTrans, dctParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dctParam = null;
            }
        }

        /// <summary>
        /// Same inclusive period-range delete as DeleteCostCenterByPeriod, applied to
        /// COSTCTR_BONUS_SPECIAL, with EmpNo embedded the same way.
        /// </summary>
        public void DeleteCostCenterBonusSpecialByPeriod(string FromPeriod, string ToPeriod, string EmpNo, ref DbConnect dbconn, bool bWithTrans)
        {

            string sSql = "DELETE COSTCTR_BONUS_SPECIAL WHERE EMPCODE IN ('" + EmpNo + "') AND PERIOD BETWEEN @FROMPERIOD2 AND @TOPERIOD2";
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add("FROMPERIOD2", FromPeriod);
            dctParam.Add("TOPERIOD2", ToPeriod);

            try
            {
                dbconn.ExecuteNonQuery(sSql, bWithTrans, dctParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dctParam = null;
            }
        }
        /// <summary>
        /// Mirrors GetCostCenterByEndPeriod against COSTCTR_BONUS_SPECIAL: same PERIOD match,
        /// employee list, and last-payment-year rule, and the same throw-on-ErrMsg behaviour.
        /// </summary>
        public DataTable GetCostCenterBonusSpecialByEndPeriod(string sPeriod, string Year, string EmpNo, ref DbConnect dbconn, bool bWithTrans)
        {
            string sSQL = @" SELECT COSTCTR_BONUS_SPECIAL.EMPCODE, COSTCTR_BONUS_SPECIAL.PERIOD, COSTCTR_BONUS_SPECIAL.COST_CENTRE, COSTCTR_BONUS_SPECIAL.DEPARTMENT, COSTCTR_BONUS_SPECIAL.D_PERCENT, COSTCTR_BONUS_SPECIAL.MAN_DAYS
 ,COSTCTR_BONUS_SPECIAL.CLASSIFICATION, COSTCTR_BONUS_SPECIAL.DIVISION, COSTCTR_BONUS_SPECIAL.CATEGORY, COSTCTR_BONUS_SPECIAL.SECTION, COSTCTR_BONUS_SPECIAL.OCCUPATION, COSTCTR_BONUS_SPECIAL.COMPANY
 FROM COSTCTR_BONUS_SPECIAL LEFT OUTER JOIN EMPLOYEE ON  COSTCTR_BONUS_SPECIAL.EMPCODE = EMPLOYEE.EMP_NO WHERE PERIOD = @TOPERIOD
 AND COSTCTR_BONUS_SPECIAL.EMPCODE = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO IN ('" + EmpNo + @"')
 AND (@ENDYEAR < YEAR(LAST_PAYMENT_DATE) 
 OR (EMPLOYEE.LAST_PAYMENT_DATE IS NULL 
 OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900'))";

            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add("TOPERIOD", sPeriod);
            dctParam.Add("ENDYEAR", Year);
            DataTable tblTemp = new DataTable();
            try
            {
                dbconn.FillTable(sSQL, bWithTrans, ref tblTemp, dctParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dctParam = null;
            }
            return tblTemp;
        }

        /// <summary>
        /// Mirrors InsertCostCentre for COSTCTR_BONUS_SPECIAL, with the same @-to-ParamSyntax
        /// rewrite, the same column set without MAN_DAYS, and the same requirement that every
        /// nested member is non-null.
        /// </summary>
        public void InsertCostCentreBonusSpecial(EmployeeCostCentreBonusSpecial empcost, ref DbConnect dbconn, bool bWithTrans)
        {
            string sSql = "INSERT INTO COSTCTR_BONUS_SPECIAL " +
"(" +
"[EMPCODE]," +
"[PERIOD]," +
"[COST_CENTRE]," +
"[DEPARTMENT]," +
"[D_PERCENT]," +
"[CLASSIFICATION]," +
"[DIVISION]," +
"[CATEGORY]," +
"[SECTION]," +
"[OCCUPATION]," +
"[COMPANY]" +
")" +
"Values" +
"( " +
"@EMPCODE," +
"@PERIOD," +
"@COST_CENTRE," +
"@DEPARTMENT," +
"@D_PERCENT," +
"@CLASSIFICATION," +
"@DIVISION," +
"@CATEGORY," +
"@SECTION," +
"@OCCUPATION," +
"@COMPANY" +
")";
            sSql = sSql.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> dctParam = new Dictionary<string, object> {
            {dbconn.ParamSyntax + "EMPCODE",empcost.Employee.No},
            {dbconn.ParamSyntax + "PERIOD",empcost.Period.Value},
            {dbconn.ParamSyntax + "COST_CENTRE",empcost.CostCentre.Value},
            {dbconn.ParamSyntax + "DEPARTMENT", empcost.department.Value},
            {dbconn.ParamSyntax + "D_PERCENT",empcost.percent},
            {dbconn.ParamSyntax + "CLASSIFICATION",empcost.Classification.Value},
            {dbconn.ParamSyntax + "DIVISION",empcost.Division.Value},
            {dbconn.ParamSyntax + "CATEGORY",empcost.Category.Value},
            {dbconn.ParamSyntax + "SECTION",empcost.Section.Value},
            {dbconn.ParamSyntax + "OCCUPATION",empcost.Occupation.Value},
            {dbconn.ParamSyntax + "COMPANY",empcost.Company.Value}};
            try
            {
                dbconn.ExecuteNonQuery(sSql, bWithTrans, dctParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dctParam = null;
            }
        }

        /// <summary>
        /// Updates EMP_CLD_TEMP. The SET values come from param and the WHERE values from
        /// condition. The statement text and the parameter dictionary are produced by two DbConn
        /// helpers fed the same pair of dictionaries, so both calls must receive identical
        /// arguments for the markers and values to line up.
        /// </summary>
        public bool UpdateEmpCalendarTemp(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string stemp = DbConn.PrepareUpdateStatement("EMP_CLD_TEMP", param, condition);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads the PGRP_TRX rows for one pay group and period into temptb. It returns true on
        /// every path that gets that far; any failure surfaces as an exception raised from
        /// DbConn.ErrMsg, never as false.
        /// </summary>
        public bool GetDateByPeriod(ref DbConnect DbConn, ref DataTable temptb, bool bWithTrans, string PayGroup, string Period)
        {
            string stemp = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP AND [PERIOD] = @PERIOD";

            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("PAY_GROUP", PayGroup);
            param.Add("PERIOD", Period);

            try
            {
                // FillTable's own result is ignored; the ErrMsg check that follows is what decides
                // success.
                DbConn.FillTable(stemp, bWithTrans, ref temptb, param);

                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return true;
        }

        /// <summary>
        /// Inserts one ALLOWNCE row whose column names and values are the keys and values of param,
        /// via DbConn's insert-statement and parameter helpers.
        /// </summary>
        public bool InsertAllowDeducCodeTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string stemp = string.Empty;
            stemp = DbConn.PrepareInsertStatement("ALLOWNCE", param);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Updates ALLOWNCE using param for the new values and condition for the row filter, built
        /// the same way as UpdateEmpCalendarTemp.
        /// </summary>
        public bool UpdateAllowDeducCodeTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string stemp = string.Empty;
            stemp = DbConn.PrepareUpdateStatement("ALLOWNCE", param, condition);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes from ALLOWNCE using param as the WHERE conditions; the ConditionText argument is
        /// passed so the parameter dictionary matches the condition markers produced by
        /// PrepareDeleteStatement.
        /// </summary>
        public bool DeleteAllowDeducCodeTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string stemp = string.Empty;
            stemp = DbConn.PrepareDeleteStatement("ALLOWNCE", param);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads every ALLOWNCE row for one year, ordered by ALLOW_CODE, into DbConn.dbDataSet
        /// under the caller-chosen table name. This overload takes no transaction flag.
        /// </summary>
        public bool GetAllAllowDeducCode(ref DbConnect DbConn, string sTblname, int year)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "YEAR", year);

            string stemp = "SELECT * FROM ALLOWNCE WHERE YEAR=" + DbConn.ParamSyntax + "YEAR" + " ORDER BY ALLOW_CODE";
            bool bRet = DbConn.OpenTable(stemp, sTblname, dctParam);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Returns one page of a year's ALLOWNCE rows. The inner query numbers the rows by
        /// ALLOW_CODE after the YEAR filter and search_param are applied, and the outer query keeps
        /// ranks pstart through pend inclusive. For example, pstart 11 and pend 20 gives the 11th
        /// to 20th matching codes.
        /// </summary>
        public bool GetAllAllowDeducCode(ref DbConnect DbConn, ref DataTable dtAllowDeduct, int year, string search_param, int pstart, int pend)
        {
            // Cleared first so that a page with no rows reaches the caller as null rather than a
            // stale table.
            dtAllowDeduct = null;

            string sSelect = string.Empty;

            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "YEAR", year);

            sSelect = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER (" + "ORDER BY ALLOW_CODE" + ") AS RANK" + " FROM ALLOWNCE";
            if (search_param != string.Empty)
            {
                // search_param is appended directly after the YEAR marker, so it must begin with a
                // connector such as " AND ...".
                sSelect = sSelect + " WHERE ALLOWNCE.[YEAR]=" + DbConn.ParamSyntax + "YEAR" + search_param + " ) AS ALLOWNACE";

            }
            else
            {
                sSelect = sSelect + " WHERE ALLOWNCE.[YEAR]=" + DbConn.ParamSyntax + "YEAR" + ") AS ALLOWNACE";
            }
            // The bounds are written as quoted text and compared with the integer RANK column.
            sSelect = sSelect + " WHERE RANK BETWEEN  '" + pstart.ToString() + "' AND '" + pend.ToString() + "'";
            bool bRet = DbConn.OpenTable(sSelect, "tblTempAlloDeduct", dctParam);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            if (DbConn.dbDataSet.Tables["tblTempAlloDeduct"] != null && DbConn.dbDataSet.Tables["tblTempAlloDeduct"].Rows.Count > 0)
            {
                dtAllowDeduct = DbConn.dbDataSet.Tables["tblTempAlloDeduct"];
            }
            return bRet;

        }

        /// <summary>
        /// Counts the ALLOWNCE rows for a year under the same YEAR filter and appended fragment
        /// used by the paged read, so passing the same fragment gives the total that pstart–pend
        /// ranges run over. The count is aliased ALLOW_CODE and read back under that name. rowcount
        /// stays 0 when no table or row comes back.
        /// </summary>
        public bool GetRowCountAllowDeduc(ref DbConnect DbConn, int year, string searchparam, ref int rowcount)
        {
            rowcount = 0;
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "YEAR", year);

            string stemp = "SELECT COUNT(*)AS ALLOW_CODE FROM ALLOWNCE WHERE YEAR=" + DbConn.ParamSyntax + "YEAR" + " " + searchparam;
            bool bRet = DbConn.OpenTable(stemp, "tblTemp", dctParam);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            if (DbConn.dbDataSet.Tables["tblTemp"] != null && DbConn.dbDataSet.Tables["tblTemp"].Rows.Count > 0)
            {
                rowcount = DbConn.dbDataSet.Tables["tblTemp"].Rows[0]["ALLOW_CODE"].ToInt();
            }
            return bRet;
        }

        /// <summary>
        /// Filters only on ALLOW_CODE with no YEAR condition, so every row carrying that code,
        /// across all years, is loaded into the named table.
        /// </summary>
        public bool GetOneAllowDeducCode(ref DbConnect DbConn, string sTblname, string code)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "CODE", code);

            string stemp = "SELECT * FROM ALLOWNCE WHERE ALLOW_CODE=" + DbConn.ParamSyntax + "CODE";
            bool bRet = DbConn.OpenTable(stemp, sTblname, dctParam);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// The code argument is matched against the ID column, not ALLOW_CODE, together with YEAR.
        /// </summary>
        public bool GetAllowDeducByCodeAndYear(ref DbConnect DbConn, string sTblName, string code, int year)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "ID", code);
            dctParam.Add(DbConn.ParamSyntax + "YEAR", year);

            string stemp = "SELECT * FROM ALLOWNCE WHERE ID=" + DbConn.ParamSyntax + "ID" + " AND YEAR=" + DbConn.ParamSyntax + "YEAR";
            bool bRet = DbConn.OpenTable(stemp, sTblName, dctParam);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;
            return bRet;
        }


        //Employee allowance and deduction entries
        public bool InsertEmpAllowDeduc(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string stemp = string.Empty;
            
            // Inserts one EMP_ALW row from param, following the same pattern as
            // InsertAllowDeducCodeTable.
            stemp = DbConn.PrepareInsertStatement("EMP_ALW", param);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        public bool UpdateEmpAllowDeduc(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condtion)
        {
            string stemp = string.Empty;
            // Updates EMP_ALW with condtion as the WHERE filter; statement and parameters are
            // produced from the same pair of dictionaries, as in the other update methods.
            stemp = DbConn.PrepareUpdateStatement("EMP_ALW", param, condtion);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param, condtion, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        public bool DeleteEmpAllowDeduc(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string stemp = string.Empty;
            // Deletes EMP_ALW rows matching param, which serves purely as the WHERE conditions.
            stemp = DbConn.PrepareDeleteStatement("EMP_ALW", param);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads an employee's EMP_ALW entries joined to their ALLOWNCE definitions for one year,
        /// adding the definition's description as ALLOWDESC, newest ALLOWANCEID first. The join is
        /// on ALLOW_CODE alone, with YEAR filtering the ALLOWNCE side. The dictionary keys here
        /// carry no ParamSyntax prefix, whereas the SQL markers do.
        /// </summary>
        public bool GetAllEmpAllowDeduc(ref DbConnect DbConn, string sTblname, string emp_no, string syear)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add("EMP_NO", emp_no);
            dctParam.Add("YEAR", syear);
            string stemp = " SELECT EMP_ALW.*, ALLOWNCE.[DESC] AS ALLOWDESC,ALLOWNCE.YEAR " +
                            " FROM  ALLOWNCE INNER JOIN";
            stemp = stemp + " EMP_ALW ON ALLOWNCE.ALLOW_CODE = EMP_ALW.ALLOW_CODE " +
                    " WHERE ALLOWNCE.YEAR=" + DbConn.ParamSyntax + "YEAR AND EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ORDER BY ALLOWANCEID DESC";
            bool bRet = DbConn.OpenTable(stemp, sTblname, dctParam);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Loads a single EMP_ALW entry by ALLOWANCEID with its allowance description. No YEAR
        /// filter is applied to ALLOWNCE, so one entry comes back once per ALLOWNCE row that shares
        /// its ALLOW_CODE.
        /// </summary>
        public bool GetEmpAllowDeducByIdAndEmpNo(ref DbConnect DbConn, string sTblName, int allowid)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "ALLOWANCEID", allowid);

            string stemp = " SELECT EMP_ALW.*, ALLOWNCE.[DESC] AS ALLOWDESC " +
                           " FROM  ALLOWNCE INNER JOIN";
            stemp = stemp + " EMP_ALW ON ALLOWNCE.ALLOW_CODE = EMP_ALW.ALLOW_CODE" +
                    " WHERE ALLOWANCEID=" + DbConn.ParamSyntax + "ALLOWANCEID";
            bool bRet = DbConn.OpenTable(stemp, sTblName, dctParam);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        
        /// <summary>
        /// Looks up an employee's category code and whether that category's CODE row (CATEGORY
        /// 'CAT') has IS_XMONTH set. '1' maps to "YES" and any other value, including NULL, to
        /// "NO". Both outputs are cleared first, so they stay empty when the employee or category
        /// row is missing. Only the first returned row is read.
        /// </summary>
        public bool GetXMonthAndCategoryCode(ref DbConnect DbConn,string empno,ref string xmonth, ref string catcode)
        {
            DataTable tblTempPayGrp = new DataTable();
            xmonth = string.Empty;
            catcode = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empno);
            string sSelect = "SELECT EMP_NO,E.CATEGORY_CODE,CASE WHEN C.IS_XMONTH ='1' THEN 'YES' ELSE 'NO' END IS_XMONTH ";
            sSelect = sSelect + " FROM EMPLOYEE E, CODE C WHERE C.Code = E.CATEGORY_CODE AND C.CATEGORY = 'CAT' AND EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bRet = DbConn.OpenTable(sSelect, "TempXmonthCat", param);
            if (!bRet)
            {
                this.ErrMsg = DbConn.ErrMsg;

                return bRet;
            }
            if (DbConn.dbDataSet.Tables["TempXmonthCat"] != null && DbConn.dbDataSet.Tables["TempXmonthCat"].Rows.Count > 0)
            {
                tblTempPayGrp = DbConn.dbDataSet.Tables["TempXmonthCat"];
                if (tblTempPayGrp != null)
                {
                    xmonth = tblTempPayGrp.Rows[0]["IS_XMONTH"].ToString();
                    catcode = tblTempPayGrp.Rows[0]["CATEGORY_CODE"].ToString();
                }

            }
            return bRet;
        }

        /// <summary>
        /// Loads the employee's statutory and pass fields into the named table. The inner join to
        /// EMPMISC means an employee with no EMPMISC row returns nothing.
        /// </summary>
        public bool GetAllSaturaryReq(ref DbConnect DbConn, string sTblName, string sEmpNo)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string stemp = " SELECT e.NEW_IC,e.E_PASS, e.FUND_LEVY,e.EMP_PASS_AC_NO, e.WP_TYPE, e.EP_TYPE, e.EMP_PASS_ISSUE_DATE,";
            stemp += " e.NTL_DATE, e.WORKPERMIT_DURATION, e.EMP_PASS_EXPIRY, e.EMP_PASS_CANCEL,";
            stemp += " e.RENEWAL, e.RFUND_CODE1, e.RFUND_CODE2, e.PR_APPROVE_DATE,";
            // These three subqueries replace the raw codes with CODE descriptions looked up by
            // category. The RACE_CODE and RELIGION_CODE aliases reuse the column names, so callers
            // reading those columns get descriptions, not codes. The raw NATIONAL_CODE is still
            // selected alongside the NATIONALCODE description.
            stemp += " (SELECT [DESC] FROM CODE C WHERE C.CODE = E.RACE_CODE AND C.CATEGORY='RAC') AS RACE_CODE,";
            stemp += " (SELECT [DESC] FROM CODE C WHERE C.CODE = E.NATIONAL_CODE AND C.CATEGORY='NAT') AS NATIONALCODE,";
            stemp += " (SELECT [DESC] FROM CODE C WHERE C.CODE = E.RELIGION_CODE AND C.CATEGORY='REL') AS RELIGION_CODE,";
            stemp += " e.FWL_TO_PR_DATE, e.NATIONAL_CODE, e.FWL_TO_EP_DATE, e.INCOME_TAX_AC_NO,e.FUND_AC_NO,";
            // TOP 1 is used without an ORDER BY, so when EMPLOYMT has several rows for the
            // employee, whichever the server returns first supplies FESTIVAL_ADVANCE.
            stemp += " (SELECT TOP 1 FESTIVAL_ADVANCE FROM EMPLOYMT WHERE e.EMP_NO = EMPLOYMT.EMP_NO)FESTIVAL_ADVANCE,";
            stemp += " e.IS_CP22A_OLD, e.FUND_INITIAL,EMPMISC.IR21,e.EMPLOYER_CPF_REF";
            stemp = stemp + " FROM dbo.EMPLOYEE AS e INNER JOIN dbo.EMPMISC " +
                    "ON e.EMP_NO = dbo.EMPMISC.EMP_NO WHERE e.EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            
            bool bRet = DbConn.OpenTable(stemp, sTblName, dctParam);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            
            return bRet;
        }

        /// <summary>
        /// Loads all FW_LEVY rows for the given year into the named table in dbDataSet.
        /// </summary>
        public bool GetFWLevy(ref DbConnect DbConn, string sTblName, string year)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();
            dctParam.Add(DbConn.ParamSyntax + "YEAR", year);

            string stemp = "SELECT * FROM FW_LEVY WHERE YEAR=" + DbConn.ParamSyntax + "YEAR";
            bool bRet = DbConn.OpenTable(stemp, sTblName, dctParam);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        /// <summary>
        /// Inserts one ADDRESSES row built from param's column names and values, returning false
        /// with ErrMsg set when the insert fails.
        /// </summary>
        public bool InsertAddress(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string stemp = string.Empty;
            stemp = DbConn.PrepareInsertStatement("ADDRESSES", param);
            Dictionary<string, object> paramDictionary = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(stemp, bWithTrans, paramDictionary);
            
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }
    }
}
