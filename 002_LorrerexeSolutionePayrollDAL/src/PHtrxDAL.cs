/*
 * Reads the P_HTRX payroll transaction table through a DbConnect and returns either a single count
 * or sum, or a DataTable. Each query is built as SQL text. Values are either bound as parameters
 * under placeholders written with '@', which are then rewritten to dbconn.ParamSyntax, or quoted
 * inline after EscapeSqlLiteral. The scalar methods feed ExecuteScalar. The table methods feed
 * FillTable or a multi-currency helper. After most calls a non-empty dbconn.ErrMsg is turned into
 * an exception. The methods that bind parameters through the shared param field rebuild it at the
 * start and null it in finally, so every call on one instance reuses that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {

        /// <summary>
        /// Parameter dictionary for the query currently being run. Each method that uses it
        /// replaces it before executing and sets it to null in finally, whether or not the query
        /// succeeded. RetrieveOTData uses its own local dictionary instead.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// Table name for payroll transactions; the SQL below also spells P_HTRX out literally, so
        /// changing this constant alone changes no query.
        /// </summary>
        public const string tablename = "P_HTRX";
        public const string tablename_temp = "P_HTRX_TRAX";
        public const string tablename_remark = "P_HTRX_REMARK";

        public PHtrxDAL()
        {
            
        }

        /// <summary>
        /// Doubles every single quote so the value can sit between quotes in SQL text, e.g. A'B
        /// becomes A''B; null is returned as null. Callers that then call Replace on the result
        /// (the cycle lists) throw NullReferenceException for a null input.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Counts P_HTRX rows for the allowance's pay code whose PERIOD shares its first four
        /// characters with the allowance period, e.g. Period "202403" matches any PERIOD starting
        /// "2024". Period.Value must have at least four characters or Substring throws
        /// ArgumentOutOfRangeException before the query runs.
        /// </summary>
        public int CountPayCodeAndPeriod(Allowance allowance, DbConnect dbconn)
        {
            int retval = 0;
            DataTable dt = new DataTable();
            string sql = "SELECT COUNT(*) FROM P_HTRX WHERE PAYCODE=@PAYCODE AND LEFT(PERIOD,4)=@PERIOD";
            // Every '@' in the text is rewritten to the provider's prefix, and the dictionary keys
            // are built with the same prefix, so placeholder and key names line up; an '@' inside
            // literal SQL text would be rewritten too.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PAYCODE",allowance.Code},
                {dbconn.ParamSyntax + "PERIOD",allowance.Period.Value.Substring(0,4)}
            };
            try
            {
                // ExecuteScalar delivers the count through the ref argument and reports failure
                // through ErrMsg rather than by throwing, which is why ErrMsg is checked right
                // after.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref retval, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                param = null;
            }

            return retval;
        }

        /// <summary>
        /// Counts distinct employees with non-trial rows in the period for any of the given pay
        /// codes, keeping only rows whose EE and ER amounts do not add up to zero. The rows are
        /// narrowed by an account column or by company, chosen from the statutory company code.
        /// TRIAL_RUN is wrapped in isnull so rows with no flag are kept.
        /// </summary>
        public int CountPayCodeAndPeriodandCpfReference(List<PayType> paytypes, Statutory statutory, Query query, Period period, DbConnect dbconn, string AMT_EE, string AMT_ER, bool IsMultiCurrency=false)
        {
            int retval = 0;
            DataTable dt = new DataTable();
            string condition = "";
            string sql = "Select count(Distinct EMPCODE)  from P_HTRX left join EMPLOYEE on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE  WHERE  isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'";
            // Company.Code picks the column compared with statutory.TransValue: "_REF" uses
            // CPFREFERENCE, "VOL" uses CPFVOLACC, "MSO" uses MSOACCNO. Any other code compares
            // COMPANY with the code itself. Both CpfReference and CompanyCode are always bound, so
            // whichever placeholder is chosen has a value.
            sql += (statutory.Company.Code == "_REF" ? " and CPFREFERENCE=@CpfReference" : statutory.Company.Code == "VOL" ? " and CPFVOLACC=@CpfReference" : statutory.Company.Code == "MSO" ? "and MSOACCNO=@CpfReference" : "and COMPANY=@CompanyCode");
            // AMT_EE and AMT_ER are column expressions passed through Query.Decrypt with the
            // connection's encryption flag. The caller's UQuery, XQuery and WQuery fragments are
            // appended as text. {Condition} is a marker replaced by the pay-code filter after the
            // loop below.
            sql = sql + " and Period=@PERIOD and {Condition} and ( isnull(" + Query.Decrypt(AMT_EE, dbconn.IsEncrypt) + " ,0) + isnull(" + Query.Decrypt(AMT_ER, dbconn.IsEncrypt) + " ,0) <> 0 ) " + query.UQuery + " " + query.XQuery + " " + query.WQuery;

            // This first rewrite covers the placeholders already in the text; the @PayCodeN
            // placeholders added with {Condition} are rewritten by the second Replace further
            // down.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CpfReference",statutory.TransValue},
                {dbconn.ParamSyntax + "CompanyCode",statutory.Company.Code},
                {dbconn.ParamSyntax + "PERIOD",period.Value },
            };
            try
            {
                // Builds one OR group with one bound parameter per pay type, e.g. two pay types
                // give "(P_HTRX.PayCode=@PayCode0 OR P_HTRX.PayCode=@PayCode1 ) " with keys
                // PayCode0 and PayCode1. The list must hold at least one pay type for {Condition}
                // to become a filter.
                for (int i = 0; i < paytypes.Count; i++)
                {
                    if (i == 0)
                    {
                        condition = "(";
                    }
                    condition = condition + "P_HTRX.PayCode=@PayCode" + i.ToString();

                    if (paytypes.Count == (i + 1))
                    {
                        condition += " ) ";
                    }
                    else
                    {
                        condition += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + "PayCode" + i.ToString(), paytypes[i].Code);
                }

                sql = sql.Replace("{Condition}", condition);
                sql = sql.Replace("@", dbconn.ParamSyntax);

                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref retval, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                param = null;
            }

            return retval;
        }

        public int GetRecordCount(Period period, DbConnect dbconn)
        {
            int retval = 0;
            string sql = "SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PERIOD",period.Value }
            };
            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref retval, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                param = null;
            }

            return retval;
        }
        /// <summary>
        /// Returns the absolute value of the summed ER amounts plus the summed EE amounts, each
        /// cast to decimal(18,2) with nulls counted as 0. It applies the same account-or-company,
        /// period, pay-code and non-zero filters as the count above. Example: ER total 120.50 and
        /// EE total -300.00 give Abs(-179.50) = 179.50.
        /// </summary>
        public double SumofAmountEEandERbyPayTypeandStatutoryandQueryandPeriod(List<PayType> paytypes, Statutory statutory, Query query, Period period, DbConnect dbconn, string AMT_EE, string AMT_ER, bool IsMultiCurrency=false)
        {
            double retval = 0;
            DataTable dt = new DataTable();
            string condition = "";
            string sql = "Select Abs(sum(isnull(cast(" + Query.Decrypt(AMT_ER, dbconn.IsEncrypt) + " as decimal (18,2)) ,0)) + sum(isnull(cast(" + Query.Decrypt(AMT_EE, dbconn.IsEncrypt) + " as decimal (18,2)) ,0))) from P_HTRX left join EMPLOYEE on EMPLOYEE.EMP_NO=P_HTRX.EMPCODE  WHERE  isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ";
            // Same column choice as in the count method: "_REF", "VOL" and "MSO" match TransValue
            // against an account column, and anything else matches COMPANY.
            sql += (statutory.Company.Code == "_REF" ? " and CPFREFERENCE=@CpfReference" : statutory.Company.Code == "VOL" ? " and CPFVOLACC=@CpfReference" : statutory.Company.Code == "MSO" ? " and MSOACCNO=@CpfReference" : "and COMPANY=@CompanyCode");
            sql = sql + " and Period=@PERIOD and {Condition} and ( isnull(" + Query.Decrypt(AMT_EE, dbconn.IsEncrypt) + " ,0) + isnull(" + Query.Decrypt(AMT_ER, dbconn.IsEncrypt) + " ,0) <> 0 ) " + query.UQuery + " " + query.XQuery + " " + query.WQuery;
                
            // Unlike the count method, no '@' rewrite happens before this point; the single
            // Replace after {Condition} is filled converts all placeholders, including the
            // pay-code ones.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CpfReference",statutory.TransValue},
                {dbconn.ParamSyntax + "CompanyCode",statutory.Company.Code},
                {dbconn.ParamSyntax + "PERIOD",period.Value },
            };
            try
            {
                for (int i = 0; i < paytypes.Count; i++)
                {
                    if (i == 0)
                    {
                        condition = "(";
                    }
                    condition = condition + "P_HTRX.PayCode=@PayCode" + i.ToString();

                    if (paytypes.Count == (i + 1))
                    {
                        condition += " ) ";
                    }
                    else
                    {
                        condition += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + "PayCode" + i.ToString(), paytypes[i].Code);
                }

                sql = sql.Replace("{Condition}", condition);
                sql = sql.Replace("@", dbconn.ParamSyntax);

                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref retval, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                param = null;
            }

            return retval;
        }

        /// <summary>
        /// Returns distinct pay codes seen in either of two periods for the listed cycles. ALLOW
        /// rows are combined by UNION with OVERTIME, RESTDAY and SHIFT rows, and the UNION removes
        /// duplicate code and description pairs. Values are quoted inline, so they are escaped
        /// first; CYCLE is a comma-separated list.
        /// </summary>
        public DataTable RetrieveAllowanceCount(String PERIOD1, String PERIOD2, String CYCLE, bool SHOW_ZERO_COLUMNS, DbConnect Conn_Obj, Query query, bool isMultiCurrency)
        {
            DataTable _dt = new DataTable();

            PERIOD1 = EscapeSqlLiteral(PERIOD1);
            PERIOD2 = EscapeSqlLiteral(PERIOD2);
            CYCLE = EscapeSqlLiteral(CYCLE);

            // CYCLE "1,2" becomes IN ('1','2') through the Replace. When SHOW_ZERO_COLUMNS is
            // false, only rows with AMT_EE above zero count. If the PayrollEncrypt app setting is
            // "T", AMT_EE is first decrypted with DecryptByKey and converted to float. "TRIAL_RUN
            // <> 'T'" also drops rows whose TRIAL_RUN is NULL, because that comparison is not true
            // for NULL. The query fragments are appended to both halves of the UNION.
            String strSQL = "SELECT DISTINCT P1.PAYCODE, '' [DESC]  " +
                "FROM P_HTRX P1 " +
                "LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P1.EMPCODE " +
                "LEFT JOIN EMPSERV ON P1.EMPCODE = EMPSERV.EMP_NO " +
                    "AND P1.PERIOD = EMPSERV.PERIOD " +
                "WHERE P1.PERIOD IN ('" + PERIOD1 + "','" + PERIOD2 + "') " +
                "AND P1.CYCLE IN ('" + CYCLE.Replace(",", "','") + "') " + 
                "AND P1.TRANSTYPE='ALLOW' " +
                 (!SHOW_ZERO_COLUMNS ? (((ConfigurationManager.AppSettings["PayrollEncrypt"] != null && ConfigurationManager.AppSettings["PayrollEncrypt"].ToString().Trim() == "T")) ? " AND CONVERT(FLOAT,CONVERT(VARCHAR, DecryptByKey(P1.AMT_EE))) > 0 " : " AND P1.AMT_EE > 0 ") : " ") +
                "AND P1.TRIAL_RUN <> 'T' " +
                query.XQuery + query.UQuery + query.WQuery +

                "UNION " +

                "SELECT DISTINCT P2.PAYCODE, " + (query.Country.Trim().ToUpper().ToString() == "SINGAPORE" ?
                "CASE WHEN P2.TRANSTYPE = 'RESTDAY' THEN (SELECT RD_DESC FROM PPARA_RD WHERE RESTDAY_TYPE = P2.PAYCODE) END [DESC] " : "'' [DESC] ") +

                "FROM P_HTRX P2 " +
                "LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P2.EMPCODE " +
                "LEFT JOIN EMPSERV ON P2.EMPCODE = EMPSERV.EMP_NO " +
                    "AND P2.PERIOD = EMPSERV.PERIOD " +
                "WHERE P2.PERIOD IN ('" + PERIOD1 + "','" + PERIOD2 + "') " +
                "AND P2.CYCLE IN ('" + CYCLE.Replace(",", "','") + "') " +
                "AND P2.TRANSTYPE IN ('OVERTIME','RESTDAY','SHIFT') " +
                (!SHOW_ZERO_COLUMNS ? (((ConfigurationManager.AppSettings["PayrollEncrypt"] != null && ConfigurationManager.AppSettings["PayrollEncrypt"].ToString().Trim() == "T")) ? " AND CONVERT(FLOAT,CONVERT(VARCHAR, DecryptByKey(P2.AMT_EE))) > 0 " : " AND P2.AMT_EE > 0 ") : " ") +
                "AND P2.TRIAL_RUN <> 'T' " +
                query.XQuery + query.UQuery + query.WQuery;
            // The fill goes through MultiCurrencyFAMOUNTHelper, which is given the multi-currency
            // flag, instead of calling FillTable on the connection directly.
            MultiCurrencyFAMOUNTHelper mcHelper = new MultiCurrencyFAMOUNTHelper(isMultiCurrency);
            mcHelper.FillTable(Conn_Obj, strSQL, _dt);

            return _dt;
        }

        /// <summary>
        /// Returns one row of nine totals for one employee, period and cycle list. Each column is a
        /// scalar subquery summing AMT_EE or AMT_ER for a fixed pay code, with COALESCE giving 0
        /// when nothing matches. CPFEMP is read twice, as CPFEMPEE from AMT_EE and CPFEMPER from
        /// AMT_ER. These subqueries apply no trial-run filter.
        /// </summary>
        public DataTable RetrieveTRXData(String EMP_NO, String PERIOD, String CYCLE, DbConnect Conn_Obj)
        {
            DataTable _dt = new DataTable();

            EMP_NO = EscapeSqlLiteral(EMP_NO);
            PERIOD = EscapeSqlLiteral(PERIOD);
            CYCLE = EscapeSqlLiteral(CYCLE);

            String strSQL = "SELECT (SELECT COALESCE(SUM(AMT_EE),0) FROM P_HTRX WHERE PAYCODE='BASIC' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'BASIC', " +
                    "(SELECT COALESCE(SUM(AMT_EE),0) FROM P_HTRX WHERE PAYCODE='TOTAL_ALLOWANCE' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'TOTAL_ALLOWANCE', " +
                    "(SELECT COALESCE(SUM(AMT_EE),0) FROM P_HTRX WHERE PAYCODE='TOTAL_DEDUCTION' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'TOTAL_DEDUCTION', " +
                    "(SELECT COALESCE(SUM(AMT_EE),0) FROM P_HTRX WHERE PAYCODE='GROSS_WAGE' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'GROSS_WAGE', " +
                    "(SELECT COALESCE(SUM(AMT_EE),0) FROM P_HTRX WHERE PAYCODE='CPFEMP' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'CPFEMPEE', " +
                    "(SELECT COALESCE(SUM(AMT_ER),0) FROM P_HTRX WHERE PAYCODE='CPFEMP' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'CPFEMPER', " +
                    "(SELECT COALESCE(SUM(AMT_EE),0) FROM P_HTRX WHERE PAYCODE='FWL' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'FWL', " +
                    "(SELECT COALESCE(SUM(AMT_ER),0) FROM P_HTRX WHERE PAYCODE='SDF' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'SDF', " +
                    "(SELECT COALESCE(SUM(AMT_EE),0) FROM P_HTRX WHERE PAYCODE='NETT_WAGE' AND PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND EMPCODE='" + EMP_NO + "') AS 'NETT_WAGE' ";

            Conn_Obj.FillTable(strSQL, Conn_Obj.dbTrans, ref _dt);

            return _dt;
        }

        /// <summary>
        /// Returns AMT_EE for each matching OVERTIME row under the column OT1_5C, one row per
        /// record and not summed. Period, pay code and employee are bound through a local
        /// dictionary. The cycle list is quoted inline because its number of values varies, so only
        /// CYCLE is escaped.
        /// </summary>
        public DataTable RetrieveOTData(String EMP_NO, String PERIOD, String CYCLE, String PAYCODE, DbConnect Conn_Obj)
        {
            DataTable _dt = new DataTable();

            CYCLE = EscapeSqlLiteral(CYCLE);

            String strSQL = "SELECT COALESCE(AMT_EE,0) OT1_5C FROM P_HTRX WHERE PERIOD=@PERIOD  AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND PAYCODE=@PAYCODE AND EMPCODE=@EMP_NO AND TRANSTYPE='OVERTIME'";
            strSQL = strSQL.Replace("@", Conn_Obj.ParamSyntax);

            Dictionary<string, object> otParam = new Dictionary<string, object>()
            {
                {Conn_Obj.ParamSyntax + "PERIOD",PERIOD},
                {Conn_Obj.ParamSyntax + "PAYCODE",PAYCODE},
                {Conn_Obj.ParamSyntax + "EMP_NO",EMP_NO}
            };

            Conn_Obj.FillTable(strSQL, Conn_Obj.dbTrans, _dt, otParam);

            return _dt;
        }

        /// <summary>
        /// Looks up an amount for one pay code in two steps. It first reads OVERTIME rows; COALESCE
        /// keeps AMOUNT non-null, so any matching row makes the first check pass and those rows are
        /// returned. Otherwise it sums ALLOW rows for the same pay code.
        /// </summary>
        public DataTable RetrieveAWData(String EMP_NO, String PERIOD, String CYCLE, String PAYCODE, DbConnect Conn_Obj)
        {
            DataTable _dt = new DataTable();

            EMP_NO = EscapeSqlLiteral(EMP_NO);
            PERIOD = EscapeSqlLiteral(PERIOD);
            CYCLE = EscapeSqlLiteral(CYCLE);
            PAYCODE = EscapeSqlLiteral(PAYCODE);

            String strSQL = String.Empty;

            strSQL = "SELECT COALESCE(AMT_EE,0) AMOUNT FROM P_HTRX WHERE PERIOD='" + PERIOD + "' AND CYCLE IN ('" + CYCLE.Replace(",", "','") + "') AND PAYCODE='" + PAYCODE + "' AND EMPCODE='" + EMP_NO + "' AND TRANSTYPE='OVERTIME'";

            Conn_Obj.FillTable(strSQL, Conn_Obj.dbTrans, ref _dt);

            if (_dt != null && _dt.Rows.Count > 0 && _dt.Rows[0]["AMOUNT"] != null && !String.IsNullOrEmpty(_dt.Rows[0]["AMOUNT"].ToString()))
                return _dt;


            // Without GROUP BY the aggregate yields one row, and HAVING keeps it only when the sum
            // is zero or positive. With no matching rows SUM is NULL and the HAVING test fails, so
            // the result then has no rows. A negative net total also returns nothing here and is
            // left to RetrieveDEData.
            strSQL = "SELECT COALESCE(SUM(AMT_EE), 0) AMOUNT FROM P_HTRX P WHERE P.EMPCODE IS NOT NULL AND P.EMPCODE='" + EMP_NO + "' AND TRANSTYPE='ALLOW' AND PAYCODE ='" + PAYCODE + "' AND P.PERIOD='" + PERIOD + "' AND P.CYCLE IN ('" + CYCLE.Replace(",", "','") + "') HAVING SUM(AMT_EE) >= 0 ";

            Conn_Obj.FillTable(strSQL, Conn_Obj.dbTrans, ref _dt);


            return _dt;
        }

        /// <summary>
        /// Counterpart of the ALLOW step in RetrieveAWData: it sums ALLOW rows for the pay code and
        /// returns a row only when the net total is below zero, e.g. entries of 50 and -80 give
        /// -30. A non-negative or empty total yields no rows.
        /// </summary>
        public DataTable RetrieveDEData(String EMP_NO, String PERIOD, String CYCLE, String PAYCODE, DbConnect Conn_Obj)
        {
            DataTable _dt = new DataTable();

            EMP_NO = EscapeSqlLiteral(EMP_NO);
            PERIOD = EscapeSqlLiteral(PERIOD);
            CYCLE = EscapeSqlLiteral(CYCLE);
            PAYCODE = EscapeSqlLiteral(PAYCODE);

            String strSQL = String.Empty;

            if (_dt != null && _dt.Rows.Count > 0 && _dt.Rows[0]["AMOUNT"] != null && !String.IsNullOrEmpty(_dt.Rows[0]["AMOUNT"].ToString()))
                return _dt;


            strSQL = "SELECT COALESCE(SUM(AMT_EE), 0) AMOUNT FROM P_HTRX P WHERE P.EMPCODE IS NOT NULL AND P.EMPCODE='" + EMP_NO + "' AND TRANSTYPE='ALLOW' AND PAYCODE ='" + PAYCODE + "' AND P.PERIOD='" + PERIOD + "' AND P.CYCLE IN ('" + CYCLE.Replace(",", "','") + "') HAVING SUM(AMT_EE) < 0 ";

            Conn_Obj.FillTable(strSQL, Conn_Obj.dbTrans, ref _dt);


            return _dt;
        }

        /// <summary>
        /// Returns distinct pay codes of ALLOW, ABSENT, NPL_DAY and NPL_HOUR rows in either period
        /// for the listed cycles. When SHOW_ZERO_COLUMNS is false, a code qualifies if any single
        /// row has a negative AMT_EE, decrypted first when PayrollEncrypt is "T". Unlike
        /// RetrieveAllowanceCount, it fills through the connection directly.
        /// </summary>
        public DataTable RetrieveDeductionCount(String PERIOD1, String PERIOD2, bool SHOW_ZERO_COLUMNS, String CYCLE, DbConnect Conn_Obj, Query query)
        {
            DataTable _dt = new DataTable();

            PERIOD1 = EscapeSqlLiteral(PERIOD1);
            PERIOD2 = EscapeSqlLiteral(PERIOD2);
            CYCLE = EscapeSqlLiteral(CYCLE);

            String strSQL = "SELECT DISTINCT PAYCODE " +
                "FROM P_HTRX P " +
                "LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE " +
                "LEFT JOIN EMPSERV ON P.EMPCODE = EMPSERV.EMP_NO " +
                    "AND P.PERIOD = EMPSERV.PERIOD " +
                "WHERE P.PERIOD IN ('" + PERIOD1 + "','" + PERIOD2 + "') " +
                "AND P.CYCLE IN ('" + CYCLE.Replace(",", "','") + "') " +
                "AND TRANSTYPE IN ('ALLOW', 'ABSENT', 'NPL_DAY', 'NPL_HOUR') " +
                (!SHOW_ZERO_COLUMNS ? (((ConfigurationManager.AppSettings["PayrollEncrypt"] != null && ConfigurationManager.AppSettings["PayrollEncrypt"].ToString().Trim() == "T")) ? " AND CONVERT(FLOAT,CONVERT(VARCHAR, DecryptByKey(P.AMT_EE))) < 0 " : " AND P.AMT_EE < 0 ") : " ") +
                "AND P.TRIAL_RUN <> 'T' " +
                query.XQuery + query.UQuery + query.WQuery;


            Conn_Obj.FillTable(strSQL, Conn_Obj.dbTrans, ref _dt);

            return _dt;

        }

        /// <summary>
        /// Sums amounts per CODE description for one report type over a period range. It is limited
        /// to the chosen group values and cycles, and the group column comes from
        /// GroupBy.SearchType. The method writes back to graphicgroup.ReportType, so the caller's
        /// object holds the adjusted value afterwards.
        /// </summary>
        public DataTable LoadCodeDescriptionandSumEmployeeAmountbyGraphicGroupandQuery(Query query, GraphicGroup graphicgroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                // The column name is concatenated into the join, the condition and the parameter
                // names. It therefore comes only from GetFieldNamebyCode's fixed list.
                string codefieldname = GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(graphicgroup.GroupBy.SearchType));
                string[] cycles = graphicgroup.Cycles.Split(',');
                string[] searchparams = graphicgroup.GroupBy.SearchParam.Split(',');
                string condition = "";
                string transtypestring = "";
                string amtstring = "";

                // BASIC, GROSS_WAGE and CPF_WAGE are pay codes and are matched on PayCode. Every
                // other report type is matched on TransType.
                if (graphicgroup.ReportType == "BASIC" || graphicgroup.ReportType == "GROSS_WAGE" || graphicgroup.ReportType == "CPF_WAGE")
                {
                    transtypestring = "PayCode";

                }
                else
                {
                    transtypestring = "TransType";
                }

                // These report types sum the employee amount, decrypted when the connection is
                // encrypted. Any other type sums FREQUENCY, and "AMOUNT" is removed from its
                // upper-cased name, e.g. "SHIFTAMOUNT" becomes "SHIFT".
                if (graphicgroup.ReportType == "BASIC" || graphicgroup.ReportType == "GROSS_WAGE" || graphicgroup.ReportType == "CPF_WAGE" || graphicgroup.ReportType == "OVERTIME" || graphicgroup.ReportType == "NPL_DAY" || graphicgroup.ReportType == "NPL_HOUR" || graphicgroup.ReportType == "ABSENT")
                {
                    amtstring = Query.Decrypt("AMT_EE", dbconn.IsEncrypt);
                }
                else
                {
                    amtstring = "FREQUENCY";
                    graphicgroup.ReportType = graphicgroup.ReportType.ToUpper().Replace("AMOUNT", "");
                }
                graphicgroup.ReportType = MiscDAL.RemoveAllKeyValue(graphicgroup.ReportType);
                // The filter parameter is named after the chosen column, e.g. @PayCode or
                // @TransType. Category is bound to the raw SearchType, not to the value passed
                // through RemoveAllKeyValue.
                string strSQL = "select RTRIM([DESC]) as ITEM,Sum(" + amtstring + ")AMT from P_HTRX left join CODE on CODE.Code=P_HTRX." + codefieldname + " and CODE.Category=@Category inner join EMPLOYEE on EMPLOYEE.Emp_no=P_HTRX.empcode where " + transtypestring + "=@" + transtypestring + " " + query.XQuery + query.UQuery + query.WQuery + " and PERIOD between @periodfrom and @periodto and {Condition} group by [DESC]";

                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "periodfrom",graphicgroup.PeriodFrom.Value},
                    {dbconn.ParamSyntax + "periodto",graphicgroup.PeriodTo.Value},
                    {dbconn.ParamSyntax + "Category",graphicgroup.GroupBy.SearchType},
                    {dbconn.ParamSyntax + transtypestring,graphicgroup.ReportType}
                };
                // Split always returns at least one element, so this loop always runs. For
                // example, "D1,D2" grouped by Department gives "(P_HTRX.Department=@Department0 OR
                // P_HTRX.Department=@Department1 ) ". An empty SearchParam gives a single
                // parameter holding "".
                for (int i = 0; i < searchparams.Length; i++)
                {
                    if (i == 0)
                    {
                        condition = "(";
                    }
                    condition = condition + "P_HTRX." + codefieldname + "=@" + codefieldname + i.ToString();
                    if (searchparams.Length == (i + 1))
                    {
                        condition += " ) ";
                    }
                    else
                    {
                        condition += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + codefieldname + i.ToString(), searchparams[i]);
                }


                // The group-value loop has already filled condition, so the cycle group is joined
                // with "and (", e.g. "... ) and (P_HTRX.Cycle=@Cycle0 OR P_HTRX.Cycle=@Cycle1 ) ".
                for (int i = 0; i < cycles.Length; i++)
                {
                    if (i == 0)
                    {
                        if (condition.Trim().Length == 0)
                        {
                            condition += "(";
                        }
                        else
                        {
                            condition += "and (";
                        }
                    }
                    condition = condition + "P_HTRX.Cycle=@Cycle" + i.ToString();
                    if (cycles.Length == (i + 1))
                    {
                        condition += " ) ";
                    }
                    else
                    {
                        condition += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + "Cycle" + i.ToString(), cycles[i]);
                }


                strSQL = strSQL.Replace("{Condition}", condition);
                // This rewrite runs after {Condition} is filled, so the group and cycle
                // placeholders are converted together with the rest.
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                param = null;
            }


            return dt;

        }

        /// <summary>
        /// Same aggregation as the CODE-description version, but each total is labelled and grouped
        /// by CompanyName from Companies, joined on P_HTRX.Company. The group-value and cycle
        /// filters and the rewriting of ReportType work the same way.
        /// </summary>
        public DataTable LoadCompanyNameandSumEmployeeAmountbyGraphicGroupandQuery(Query query, GraphicGroup graphicgroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string codefieldname = GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(graphicgroup.GroupBy.SearchType));
                string[] cycles = graphicgroup.Cycles.Split(',');
                string[] searchparams = graphicgroup.GroupBy.SearchParam.Split(',');
                string condition = "";
                string transtypestring = "";
                string amtstring = "";

                if (graphicgroup.ReportType == "BASIC" || graphicgroup.ReportType == "GROSS_WAGE" || graphicgroup.ReportType == "CPF_WAGE")
                {
                    transtypestring = "PayCode";

                }
                else
                {
                    transtypestring = "TransType";
                }

                if (graphicgroup.ReportType == "BASIC" || graphicgroup.ReportType == "GROSS_WAGE" || graphicgroup.ReportType == "CPF_WAGE" || graphicgroup.ReportType == "OVERTIME" || graphicgroup.ReportType == "NPL_DAY" || graphicgroup.ReportType == "NPL_HOUR" || graphicgroup.ReportType == "ABSENT")
                {
                    amtstring = Query.Decrypt("AMT_EE", dbconn.IsEncrypt);
                }
                else
                {
                    amtstring = "FREQUENCY";
                    graphicgroup.ReportType = graphicgroup.ReportType.ToUpper().Replace("AMOUNT", "");
                }
                graphicgroup.ReportType = MiscDAL.RemoveAllKeyValue(graphicgroup.ReportType);
                string strSQL = "select RTRIM(CompanyName) as ITEM,Sum(" + amtstring + ")AMT from P_HTRX left join Companies on Companies.CompanyCode=P_HTRX.Company inner join EMPLOYEE on EMPLOYEE.Emp_no=P_HTRX.empcode where " + transtypestring + "=@" + transtypestring + " " + query.XQuery + query.UQuery + query.WQuery + " and PERIOD between @periodfrom and @periodto and {Condition} group by CompanyName";

                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "periodfrom",graphicgroup.PeriodFrom.Value},
                    {dbconn.ParamSyntax + "periodto",graphicgroup.PeriodTo.Value},
                    {dbconn.ParamSyntax + "Category",graphicgroup.GroupBy.SearchType},
                    {dbconn.ParamSyntax + transtypestring,graphicgroup.ReportType}
                };

                for (int i = 0; i < searchparams.Length; i++)
                {
                    if (i == 0)
                    {
                        condition = "(";
                    }
                    condition = condition + "P_HTRX." + codefieldname + "=@" + codefieldname + i.ToString();
                    if (searchparams.Length == (i + 1))
                    {
                        condition += " ) ";
                    }
                    else
                    {
                        condition += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + codefieldname + i.ToString(), searchparams[i]);
                }


                for (int i = 0; i < cycles.Length; i++)
                {
                    if (i == 0)
                    {
                        if (condition.Trim().Length == 0)
                        {
                            condition += "(";
                        }
                        else
                        {
                            condition += "and (";
                        }
                    }
                    condition = condition + "P_HTRX.Cycle=@Cycle" + i.ToString();
                    if (cycles.Length == (i + 1))
                    {
                        condition += " ) ";
                    }
                    else
                    {
                        condition += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + "Cycle" + i.ToString(), cycles[i]);
                }


                strSQL = strSQL.Replace("{Condition}", condition);
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                param = null;
            }


            return dt;

        }

        /// <summary>
        /// Maps a group code to a P_HTRX column, ignoring case: DEP gives Department, CST gives
        /// COSTCENTER, CAT gives Category, SEC gives Section and COMPANY gives Company. Any other
        /// code gives "", and a null code throws at ToUpper.
        /// </summary>
        public static string GetFieldNamebyCode(string code)
        {
            string fieldname = "";
            if (code.ToUpper() == "DEP")
            {
                fieldname = "Department";
            }
            else if (code.ToUpper() == "CST")
            {
                fieldname = "COSTCENTER";
            }
            else if (code.ToUpper() == "CAT")
            {
                fieldname = "Category";
            }
            else if (code.ToUpper() == "SEC")
            {
                fieldname = "Section";
            }
            else if (code.ToUpper() == "COMPANY")
            {
                fieldname = "Company";
            }
            return fieldname;
        }

        /// <summary>
        /// Returns at most one PERIOD in which the employee has P_HTRX rows at or after the
        /// progression's effective period. An empty table means no such rows exist. With TOP 1 and
        /// no ORDER BY, which qualifying period comes back is not fixed by the query.
        /// </summary>
        public DataTable CheckProcessRecord(Lorrerex.eSolution.ePayroll.BO.EmployeeProgression emppros, DbConnect dbconn)
        {
            string sql = "SELECT DISTINCT TOP 1 PERIOD FROM P_HTRX WHERE EMPCODE=@EMPCODE AND PERIOD >=@PERIOD ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "EMPCODE",emppros.Employee.No},
                {dbconn.ParamSyntax + "PERIOD",emppros.EffectivePeriod}
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                param = null;
            }

            return dt;
        }
    }
}
