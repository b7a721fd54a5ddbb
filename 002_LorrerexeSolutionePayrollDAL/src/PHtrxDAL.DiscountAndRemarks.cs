/*
 * Reads and writes payroll data through a DbConnect: P_HTRX pay rows, STAFF_DIS discount rows,
 * P_HTRX_REMARK remarks, and BANKTRX and TMS_TRANS rows for bank and report queries. Each method
 * builds SQL text, runs it with FillTable, ExecuteNonQuery or ExecuteStoredProcedure, and most
 * then turn a non-empty dbconn.ErrMsg into an exception. Most methods replace the class-level
 * param dictionary just before their call, and several set it to null afterwards, so each query
 * must run before another method reassigns it. The four methods named with All copy the given
 * employee numbers into a named temp table, query against it and drop it, all in one batch.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {
        /// <summary>
        /// groupBy is a column name
        /// colName is multiple column name with comma sign
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetColumnValue(string period,string cycle,string colName,List<string> conditions,string groupBy, DbConnect dbConn)
        {
            // Returns one row per distinct value or combination of the columns in colName. colName
            // and groupBy are pasted into the SQL as they are, so they must be valid column lists
            // for P_HTRX.
            DataTable dtColumn = new DataTable();
            // param is built first because BuildInListParameters receives the same dictionary, and
            // its result becomes the text inside CYCLE IN (...).
            param = new Dictionary<string, object>{
                    {dbConn.ParamSyntax + "PERIOD", period }
                    };
            string sql = "SELECT DISTINCT " + colName + " FROM P_HTRX WHERE PERIOD = @PERIOD AND CYCLE IN (" + BuildInListParameters(param, "CYCLE", cycle, dbConn) + ") \r\n ";
            // Each condition goes on its own line right after the WHERE clause, so each one must
            // begin with its own connector, for example "AND EMPCODE = 'X'". A null list adds
            // nothing.
            if (conditions != null) { foreach (string condition in conditions) { sql = sql + condition + " \r\n "; } }
            if (!string.IsNullOrEmpty(groupBy)) sql = sql + "GROUP BY " + groupBy + " ";
            try
            {
                // This call passes false where the other methods pass dbconn.dbTrans, and it
                // passes the table by ref. Unlike the other methods, it does not check ErrMsg
                // afterwards.
                dbConn.FillTable(sql, false, ref dtColumn, param);
            }
            catch (Exception ex) { throw ex; }
            return dtColumn;

        }
        public DataTable GetStaffDisCount(FilterBy obj, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            // PeriodIn is wrapped in one pair of quotes, so a list of periods must carry its own
            // inner quotes. For example, 202401','202402 becomes IN ('202401','202402').
            // obj.Query.XQuery is appended after the join conditions and must start with its own
            // AND. The @PERIOD entry added below is not referenced by this text.
            string sql = " SELECT EMPLOYEE.EMP_NO,DIS_AMT,DIS_PERIOD FROM STAFF_DIS,EMPLOYEE WHERE  DIS_PERIOD in ('" + obj.PeriodIn + "') " +
                         "\r\n AND EMPLOYEE.EMP_NO = STAFF_DIS.EMP_NO " +
                         "\r\n AND EMPLOYEE.EMP_NO <> '' " + obj.Query.XQuery + " ORDER BY STAFF_DIS.DIS_PERIOD";

            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", obj.FromPeriod }
                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                // A failure reported only through ErrMsg, with no exception from FillTable, still
                // reaches the caller as an Exception carrying the trimmed message.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            return tbl;
        }

        public DataTable GetAmountOfStaffDiscount(FilterBy obj, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            // Each group gives one row per employee with the total purchase amount. FIRST_HALF is
            // MAX(0.00), and SECOND_HALF is 0.00 on both branches of the CASE. Both columns
            // therefore come out as 0.00 for every employee, whatever COUNT(*) is, and only supply
            // zero-valued columns with these names.
            string sql = " SELECT STAFF_DIS.EMP_NO,EMP_NAME,NEW_IC, SUM(PURCHASE_AMT) AS PURCHASEAMT, " +
                         "\r\n        MAX(0.00) AS FIRST_HALF, " +
                         "\r\n        CASE WHEN COUNT(*) = 2 THEN MIN(0.00) ELSE 0.00 END AS SECOND_HALF " +
                         "\r\n FROM STAFF_DIS,EMPLOYEE WHERE  DIS_PERIOD in ('" + obj.PeriodIn + "') " +
                         "\r\n AND EMPLOYEE.EMP_NO = STAFF_DIS.EMP_NO " +
                         "\r\n AND EMPLOYEE.EMP_NO <> '' " + obj.Query.XQuery +
                         "\r\n GROUP BY STAFF_DIS.EMP_NO,EMP_NAME,NEW_IC ";
            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", obj.FromPeriod }
                    };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            return tbl;
        }

        /// <summary>
        /// Replaces the employee's STAFF_DIS row for one discount period: it deletes any existing
        /// row, then inserts the new values. The two statements run separately but share
        /// dbConn.dbTrans.
        /// </summary>
        public bool InsertStartDiscount(string EmpNo, decimal PurchaseAmount, decimal DiscountAmount, string DiscountPeriod, DbConnect dbConn)
        {
            bool result = true;
            string deleteSql = "DELETE FROM STAFF_DIS WHERE EMP_NO=@EMP_NO AND DIS_PERIOD=@DIS_PERIOD";
            string insertSql = "INSERT INTO STAFF_DIS (EMP_NO,PURCHASE_AMT,DIS_AMT,DIS_PERIOD) VALUES(@EMP_NO,@PURCHASE_AMT,@DIS_AMT,@DIS_PERIOD)";

            // This is a local dictionary that hides the class field. Its keys carry no ParamSyntax
            // prefix, unlike the other methods. The DELETE uses only EMP_NO and DIS_PERIOD from
            // it.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMP_NO", EmpNo);
            param.Add("PURCHASE_AMT", PurchaseAmount);
            param.Add("DIS_AMT", DiscountAmount);
            param.Add("DIS_PERIOD", DiscountPeriod);

            // The insert is still attempted when the delete reports false. The method returns
            // false if either statement reports false, and throws nothing itself.
            if (!dbConn.ExecuteNonQuery(deleteSql, dbConn.dbTrans, param))
            {
                result = false;
            }
            if (!dbConn.ExecuteNonQuery(insertSql, dbConn.dbTrans, param))
            {
                result = false;
            }
            return result;
        }

        public DataTable GetEmployeeFromPhtrx(string ProcessPeriod, string query, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            // The WHERE test EMPLOYEE.EMP_NO <> '' is never true when the LEFT JOIN finds no
            // employee, because EMP_NO is then NULL, so only codes with a matching EMPLOYEE row
            // come back. GROUP BY gives each EMPCODE once. query is appended as raw text and must
            // start with its own connector.
            string sql = " SELECT \r\n P_HTRX.EMPCODE \r\n FROM P_HTRX \r\n " +
                         "LEFT JOIN EMPLOYEE ON ( EMPLOYEE.EMP_NO = P_HTRX.EMPCODE) \r\n " +
                         "WHERE ( P_HTRX.PERIOD =  @PERIOD) \r\n " +
                         "AND EMPLOYEE.EMP_NO<>'' " + query +
                         "\r\n GROUP BY P_HTRX.EMPCODE ";
            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", ProcessPeriod }
                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            return tbl;

        }

        /// <returns>DataTable</returns>
        public DataTable LoadNegativeWorkHourReport(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();

            // PeriodFrom is read as yyyyMM. For example, with 202403 the month filter is 03 and
            // the year is 2024. Cycle M starts the date range at 20240301; any other cycle starts
            // it at 20240316. Only rows with negative WK_HRS are kept. The text carries no
            // parameters, so FillTable is called without a dictionary.
            string Sql = " SELECT \r\n TMS_TRANS.EMP_NO, TMS_TRANS.[DATE], TMS_TRANS.WDAY, " +
                         "LTRIM(RTRIM(TMS_TRANS.WORKGROUP)) WORKGROUP, LTRIM(RTRIM(TMS_TRANS.[SHIFT])) [SHIFT], TMS_TRANS.TIMEIN, TMS_TRANS.[TIMEOUT], TMS_TRANS.WK_HRS, TMS_TRANS.NM_HRS, TMS_TRANS.BK_HRS " +
                         "\r\n FROM TMS_TRANS \r\n LEFT JOIN EMPLOYEE \r\n ON EMPLOYEE.EMP_NO = TMS_TRANS.EMP_NO" +
                         "\r\n WHERE TMS_TRANS.[DATE] >= CAST('" + reportUtil.PeriodFrom + (reportUtil.Cycle == "M" ? "01" : "16") + "' AS DATE)" +
                         "\r\n AND MONTH(TMS_TRANS.[DATE]) = '" + reportUtil.PeriodFrom.Substring(4, 2) + "' AND YEAR(TMS_TRANS.[DATE]) = '" + reportUtil.PeriodFrom.Substring(0, 4) + "'" +
                         "\r\n AND TMS_TRANS.WK_HRS < 0 " + (!string.IsNullOrEmpty(query.XQuery) ? query.XQuery.ToString().Trim() : "") + (!string.IsNullOrEmpty(query.UQuery) ? query.UQuery.ToString().Trim() : "") + "" +
                         "\r\n ORDER BY TMS_TRANS.[DATE], TMS_TRANS.[SHIFT] ";
            // Query End

            try
            {
                dbconn.FillTable(Sql, dbconn.dbTrans, tbl);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            return tbl;
        }

        /// <returns>DataTable</returns>
        public DataTable LoadETSTemplateHeader(string type, DbConnect dbconn)
        {
            // The stored procedure receives only TYPE, and its first result fills the returned
            // table. An ErrMsg set by the call is rethrown as an exception.
            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "TYPE", type }
                    };

            try
            {
                DataTable dtResult = new DataTable();
                dbconn.ExecuteStoredProcedure("GET_ETS_PEAK_INCENTIVES_HEADER", dtResult, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                return dtResult;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <returns>DataTable</returns>
        public DataTable LoadTimeSheetTransferReport(ReportUtility reportUtil, Query query, DbConnect dbconn)  {
            // Dates go to the procedure as yyyyMMdd text. XQuery and UQuery are passed as values,
            // not spliced into SQL here. Both are dereferenced with ToString().Trim(), so neither
            // may be null.
            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "DATEFROM", reportUtil.startDate.ToString("yyyyMMdd") },
                    {dbconn.ParamSyntax + "DATETO", reportUtil.endDate.ToString("yyyyMMdd") },
                    {dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO },
                    {dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO },
                    {dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO },
                    {dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO },
                    {dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO },
                    {dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO },
                    {dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                    {dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },
                    {dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim() },
                    {dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim() }
            };
            try { 
                DataTable dtResult = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_TimeSheetTransfer", dtResult, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                return dtResult;
            }
            catch (Exception ex) { throw ex; }
        }
        public void UpdatePhtrxByGlobalChange(string EmpNo, string OldPayCode, string NewPayCode, string FromPeriod, string ToPeriod, DbConnect dbconn)
        {
            // Moves an employee's ALLOW rows from OldPayCode to NewPayCode for every period from
            // FromPeriod to ToPeriod, both ends included. Rows of other transaction types keep
            // their pay code.
            string sql = "UPDATE P_HTRX SET \r\n PAYCODE=@NEWPAYCODE\r\n WHERE EMPCODE = @EMPCODE AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD AND PAYCODE=@OLDPAYCODE AND TRANSTYPE = 'ALLOW'";
            // Rewrites each @ into the provider's parameter prefix so the placeholders match the
            // dictionary keys built below. Any @ in literal text would be rewritten too; this text
            // has none.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax + "OLDPAYCODE", OldPayCode }
                   ,{dbconn.ParamSyntax + "NEWPAYCODE", NewPayCode }
                   ,{dbconn.ParamSyntax + "EMPCODE", EmpNo }
                   ,{dbconn.ParamSyntax + "FROMPERIOD", FromPeriod }
                   ,{dbconn.ParamSyntax + "TOPERIOD", ToPeriod }
            };

            try {
                // The boolean result of ExecuteNonQuery is not read here; only ErrMsg decides
                // whether an exception is thrown.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }

        public DataTable GetTop1ByAllownaceCode(DbConnect dbconn, string EmpNo, string FromPeriod, string ToPeriod, string PayCode) {
            DataTable tbl = new DataTable();

            // Returns at most one ALLOW row for the pay code, employee and period range, or an
            // empty table if none exists. There is no ORDER BY, so the database decides which row
            // comes back when several match.
            string sql = "SELECT TOP 1 * FROM P_HTRX WHERE PAYCODE = @PAYCODE AND TRANSTYPE = 'ALLOW' " +
                "\r\n AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD" +
                "\r\n AND EMPCODE = @EMPCODE";
            param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax + "PAYCODE", PayCode }
                   ,{dbconn.ParamSyntax + "FROMPERIOD", FromPeriod }
                   ,{dbconn.ParamSyntax + "TOPERIOD", ToPeriod }
                   ,{dbconn.ParamSyntax + "EMPCODE", EmpNo }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }

            return tbl;


        }

        /// <summary>
        /// Only drops the named table if it exists. It is used to remove a temp table left behind
        /// when a batch fails before its own closing DROP. OBJECT_ID is looked up in tempdb, so the
        /// name must be a temp table name.
        /// </summary>
        public void GetTempTableFromInValue(string TempTableName, DbConnect dbconn) {
            string sql = " IF OBJECT_ID('tempdb.." + TempTableName + "') IS NOT NULL \r\n DROP TABLE " + TempTableName;

            try {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }

        }

        /// <returns>DataTable</returns>
        public DataTable GetBankAmountAll(string Period, string TempTableName, string EmpCode, DbConnect dbconn)
        {
            // One batch runs four steps in order: it drops any leftover table, copies the employee
            // numbers into it with SELECT INTO, sums non-zero TRAN_AMT per bank and employee for
            // the period, and drops the table again. EmpCode uses the same quoting as PeriodIn,
            // for example E001','E002.
            string sql = " IF OBJECT_ID('tempdb.." + TempTableName + "') IS NOT NULL \r\n DROP TABLE " + TempTableName;
            sql = sql + "\r\n SELECT EMP_NO INTO " + TempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCode + "') ";

            DataTable tbl = new DataTable();
            sql = sql + "SELECT SUM(TRAN_AMT)AMOUNT,BANK_ID,RTRIM(T.EMP_NO)EMP_NO FROM BANKTRX B,"+ TempTableName + " T WHERE T.EMP_NO = B.EMP_NO" +
                "\r\n AND PERIOD = @PERIOD AND TRAN_AMT<> 0 GROUP BY BANK_ID,T.EMP_NO";
            sql = sql + "\r\n DROP TABLE " + TempTableName;

            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", Period }
                    };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { GetTempTableFromInValue(TempTableName, dbconn); throw ex; }

            return tbl;
        }

        /// <returns>DataTable</returns>
        public DataTable GetWageAll(string Period, string TempTableName, string EmpCode, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            string sql = " IF OBJECT_ID('tempdb.." + TempTableName + "') IS NOT NULL \r\n DROP TABLE " + TempTableName;
            sql = sql + "\r\n SELECT EMP_NO INTO " + TempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCode + "') ";

            // Sums employee and employer amounts per employee and pay code for the fixed WAGES pay
            // codes listed, skipping rows where both amounts are zero. PAYCODE is right-trimmed in
            // the output.
            sql = sql + "SELECT SUM(AMT_EE)AMT_EE, SUM(AMT_ER) AMT_ER,EMPCODE,RTRIM(PAYCODE)PAYCODE FROM P_HTRX,"+ TempTableName + " T "+
                " WHERE T.EMP_NO = P_HTRX.EMPCODE AND PERIOD = @PERIOD " +
                "\r\n AND(AMT_EE <> 0 OR AMT_ER <> 0) " +
                "\r\n AND PAYCODE IN('BASIC','GROSS_WAGE', 'RESTAMT', 'SHIFTAMT', 'TOTAL_CPF', 'TOTAL_NPL', 'CPFEMP', 'SDF', 'FWL') " +
                "\r\n AND TRANSTYPE = 'WAGES' " +
                "\r\n GROUP BY EMPCODE,PAYCODE ";
            sql = sql + "\r\n DROP TABLE " + TempTableName;

            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", Period }
                    };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                // Here the temp table is dropped only when the failure comes back through ErrMsg.
                // An exception thrown by FillTable goes straight to the catch below without that
                // cleanup.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { GetTempTableFromInValue(TempTableName, dbconn); throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) {  throw ex; }

            return tbl;
        }

        /// <returns>DataTable</returns>
        public DataTable GeAllowanceAll(string Period, string TempTableName, string EmpCode, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            string sql = " IF OBJECT_ID('tempdb.." + TempTableName + "') IS NOT NULL \r\n DROP TABLE " + TempTableName;
            sql = sql + "\r\n SELECT EMP_NO INTO " + TempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCode + "') ";

            // Sums AMT_EE per employee and pay code for ALLOW rows with a non-zero amount, leaving
            // out BASIC. The temp table is cleaned up the same way as in GetWageAll.
            sql = sql + "SELECT SUM(AMT_EE)AMT_EE, EMPCODE,RTRIM(PAYCODE)PAYCODE FROM  P_HTRX," + TempTableName + " T  WHERE T.EMP_NO = P_HTRX.EMPCODE " +
                "AND PERIOD = @PERIOD " +
                "\r\n AND AMT_EE<> 0 " +
                "\r\n AND TRANSTYPE = 'ALLOW' AND PAYCODE <> 'BASIC' " +
                "\r\n GROUP BY EMPCODE,PAYCODE ";
            sql = sql + "\r\n DROP TABLE " + TempTableName;

            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", Period }
                    };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { GetTempTableFromInValue(TempTableName, dbconn); throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }

            return tbl;
        }

        /// <returns>DataTable</returns>
        public DataTable GetOverTimeAndRestDayAll(string Period, string PayCode, string TempTableName, string EmpCode, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            string sql = " IF OBJECT_ID('tempdb.." + TempTableName + "') IS NOT NULL \r\n DROP TABLE " + TempTableName;
            sql = sql + "\r\n SELECT EMP_NO INTO " + TempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCode + "') ";

            // PayCode is spliced inside IN('...') the same way as EmpCode, so several codes are
            // passed as A','B. FREQUENCY and AMT_EE are summed per pay code and employee. On
            // failure this method does not drop the temp table.
            sql = sql + "SELECT SUM(FREQUENCY)FREQUENCY,SUM(AMT_EE)AMT_EE,PAYCODE,EMPCODE FROM P_HTRX," + TempTableName + " T " +
                " WHERE T.EMP_NO = P_HTRX.EMPCODE AND  PERIOD = @PERIOD " +
                " AND PAYCODE IN('" + PayCode + "') GROUP BY PAYCODE,EMPCODE ";

            sql = sql + "\r\n DROP TABLE " + TempTableName;

            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", Period }
                    };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }

            return tbl;
        }

        /// <returns>DataTable</returns>
        public DataTable GetGROSS_CPFER_SDL(string EmpCode, string Period, string Cycle, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            // param is filled before the SQL is built because BuildInListParameters adds the cycle
            // entries to this same dictionary. Period, EmpCode and Cycle are all trimmed, so none
            // may be null.
            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "PERIOD", Period.Trim() },
                    {dbconn.ParamSyntax + "EMPCODE", EmpCode.Trim() }
                    };
            // The inner query takes GROSS_WAGE from AMT_EE and CPFEMP and SDF from AMT_ER, with
            // NULL read as 0. The outer query adds them per cycle. For example, 3000 gross, 510
            // CPFEMP and 7.50 SDF give AMOUNT 3517.50 for that cycle.
            string sql = "select EMPCODE,CYCLE,SUM(AMOUNT) AMOUNT FROM \r\n" +
                        "( select EMPCODE, "+
                        "\r\n CASE WHEN PAYCODE= 'GROSS_WAGE' THEN ISNULL(AMT_EE, 0) "+
                        "\r\n WHEN PAYCODE = 'CPFEMP' THEN ISNULL(AMT_ER, 0) " +
                        "\r\n WHEN PAYCODE = 'SDF' THEN ISNULL(AMT_ER, 0) " +
                        "\r\n ELSE 0 "+
                        "\r\n END As AMOUNT, CYCLE " +
                        "\r\n from P_HTRX where Period= @PERIOD and EMPCODE= @EMPCODE and Cycle in (" + BuildInListParameters(param, "CYCLE", Cycle.Trim(), dbconn) + ") AND PAYCODE in('GROSS_WAGE','CPFEMP','SDF') " +
                        "\r\n )TEMP GROUP BY EMPCODE,CYCLE ";

            try {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch(Exception ex) { throw ex; }

            return tbl;
        }

        public DataTable GetPhtrxRemark(PhtrxRemark obj, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();

            // A remark is identified by employee, period, cycle and pay code, and EMP_NO from the
            // object is matched against EMPCODE. Unlike the insert, update and delete, this text
            // keeps its @ placeholders without a Replace.
            string sql = " SELECT * FROM P_HTRX_REMARK WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND PAYCODE=@PAYCODE";
            param = new Dictionary<string, object>{
                    {dbconn.ParamSyntax + "EMPCODE", obj.pHtrxRemark.EMP_NO },
                    {dbconn.ParamSyntax + "CYCLE", obj.pHtrxRemark.CYCLE },
                    {dbconn.ParamSyntax + "PERIOD", obj.pHtrxRemark.PERIOD },
                    {dbconn.ParamSyntax + "PAYCODE", obj.pHtrxRemark.PAYCODE }
                   
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }

            return tbl;
        }

        public void InsertPhtrxRemark(PhtrxRemark obj, DbConnect dbconn)
        {
            // Adds a remark row without first checking for one with the same employee, period,
            // cycle and pay code.
            string sql = " INSERT INTO P_HTRX_REMARK" +
                        "\r\n (PERIOD,CYCLE, EMPCODE,PAYCODE,REMARKS)" +
                        "\r\n VALUES (@PERIOD,@CYCLE,@EMPCODE,@PAYCODE,@REMARKS)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax + "PERIOD", obj.pHtrxRemark.PERIOD }
                   ,{dbconn.ParamSyntax + "CYCLE", obj.pHtrxRemark.CYCLE }
                   ,{dbconn.ParamSyntax + "EMPCODE", obj.pHtrxRemark.EMP_NO }
                   ,{dbconn.ParamSyntax + "PAYCODE", obj.pHtrxRemark.PAYCODE }
                   ,{dbconn.ParamSyntax + "REMARKS", obj.Remarks }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }

        public void UpdatePhtrxRemarks(PhtrxRemark obj, DbConnect dbconn)
        {
            // Only REMARKS is changed. If no row matches the four key columns, nothing is updated
            // and no error is raised from here.
            string sql = "UPDATE P_HTRX_REMARK SET REMARKS = @REMARKS WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND PAYCODE=@PAYCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax + "REMARKS", obj.Remarks }
                   ,{dbconn.ParamSyntax + "EMPCODE", obj.pHtrxRemark.EMP_NO }
                   ,{dbconn.ParamSyntax + "PERIOD", obj.pHtrxRemark.PERIOD }
                   ,{dbconn.ParamSyntax + "CYCLE", obj.pHtrxRemark.CYCLE }
                   ,{dbconn.ParamSyntax + "PAYCODE", obj.pHtrxRemark.PAYCODE }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }

        public void DeletePhtrxRemark(PhtrxRemark obj, DbConnect dbconn)
        {
            // Deletes with the same four-column key used by GetPhtrxRemark and UpdatePhtrxRemarks.
            // Removing no rows is not treated as an error.
            string sql = "DELETE FROM P_HTRX_REMARK WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND PAYCODE=@PAYCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax + "PERIOD", obj.pHtrxRemark.PERIOD }
                   ,{dbconn.ParamSyntax + "CYCLE", obj.pHtrxRemark.CYCLE }
                   ,{dbconn.ParamSyntax + "EMPCODE", obj.pHtrxRemark.EMP_NO }
                   ,{dbconn.ParamSyntax + "PAYCODE", obj.pHtrxRemark.PAYCODE }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
    }
}
