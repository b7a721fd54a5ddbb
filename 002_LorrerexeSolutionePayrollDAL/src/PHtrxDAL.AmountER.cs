/*
 * Reads and maintains payroll history rows in the P_HTRX table. It sums employer and employee
 * amounts by period, paycode and cycle, builds a per-employee report table, hands general-ledger
 * extracts to stored procedures, deletes a period's rows for one cycle and rewrites one row's
 * employee amount. Every method takes the DbConnect it runs on. SQL text is built with @
 * placeholders or dbconn.ParamSyntax prefixes, and the values go in a dictionary keyed by the same
 * prefixed names. Query filter fragments and cycle strings are spliced into the text as written.
 * Several methods share the class's param member and overwrite it on each call, while the rest
 * keep a local dictionary.
 */
using ObjectLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {
        /// <summary>
        /// Returns one row per P_HTRX entry for the selected employees, periods and cycle, joined
        /// to EMPLOYEE and to the EMPSERV row for the same period, ordered by EMP_NO and then
        /// PAYCODE. periodlst needs at least two entries: [0] is the lowest period and [1] the
        /// highest, and BETWEEN includes both.
        /// </summary>
        public DataTable GetPivotTableValue(Cycle cycle, Query query, ReportUtility reportUtil, List<Period> periodlst, DbConnect dbconn)
        {
            // The first UNION branch takes rows whose TRIAL_RUN is not 'T' or is NULL and whose
            // employee or employer amount is non-zero. OCCUPATION is the CODE description in
            // category OCU for the EMPSERV occupation code. cycle.sCycle sits inside ('...'), so a
            // single code gives ('X'), and a list must already carry its own quote-comma-quote
            // separators.
            String sql =
                "SELECT * FROM (select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, CYCLE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER, \r\n" +
                "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=B.OCCUPATION) OCCUPATION, \r\n" +
                "RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE, P_HTRX.FREQUENCY, P_HTRX.AMT_EE, P_HTRX.AMT_ER, P_HTRX.CATEGORY, P_HTRX.HOURLYRATE, RATE \r\n" +
                "from P_HTRX,EMPSERV B,EMPLOYEE \r\n" +
                "where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO \r\n" +
                "and P_HTRX.PERIOD=B.PERIOD \r\n" +
                "and B.PERIOD between @FromPeriod and @ToPeriod \r\n" +
                "and Cycle in ('" + cycle.sCycle + "') \r\n" +
                "and (P_HTRX.AMT_EE <> 0 OR P_HTRX.AMT_ER <> 0) \r\n" +
                "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n";

            // Printby "1" removes the listed paycodes from the first branch only.
            if (reportUtil.Printby == "1") sql += "and P_HTRX.PAYCODE NOT IN ('NVC', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL') \r\n";
            // WageQuery "Y" keeps only rows whose employee number is empty. "Q" drops every
            // employee matched by WQuery, which is appended right after EMP_NO<>'' and so must
            // begin with its own connective such as AND.
            if (query.WageQuery == "Y") sql += "and EMPLOYEE.EMP_NO=''" + " \r\n";
            if (query.WageQuery == "Q") sql += "and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";
            // XQuery and UQuery are appended unchanged after the WHERE conditions, so each
            // non-empty fragment must begin with a connective. They are repeated in the second
            // branch so both halves of the UNION apply the same employee filter.
            sql += query.XQuery + "\r\n";
            sql += query.UQuery + "\r\n";

            // The second branch repeats the joins and filters but emits FREQUENCY, AMT_EE and
            // AMT_ER as '0', so its rows add nothing when amounts are summed. It has no
            // non-zero-amount test, so an OT1.0C row whose amounts are both zero still appears
            // with its HOURLYRATE and RATE. An OT1.0C row that passes the first branch therefore
            // appears twice: once with its amounts and once with zeros.
            sql += "UNION ALL select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, CYCLE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, \r\n" +
            "RTRIM(P_HTRX.COSTCENTER) COSTCENTER, (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=B.OCCUPATION) OCCUPATION, \r\n" +
            "RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, \r\n" +
            "RTRIM(P_HTRX.PAYCODE) PAYCODE, '0' FREQUENCY, '0' AMT_EE, '0' AMT_ER, P_HTRX.CATEGORY, RTRIM(P_HTRX.HOURLYRATE) HOURLYRATE, RTRIM(RATE) RATE \r\n" +
            "from P_HTRX,EMPSERV B,EMPLOYEE \r\n" +
            "where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO \r\n" +
            "and P_HTRX.PERIOD=B.PERIOD \r\n" +
            "and B.PERIOD between @FromPeriod and @ToPeriod \r\n" +
            "and Cycle in ('" + cycle.sCycle + "') \r\n" +
            "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
            "";
            // Same WageQuery handling as the first branch. The Printby exclusion is not repeated
            // here.
            if (query.WageQuery == "Y") sql += "and EMPLOYEE.EMP_NO=''" + " \r\n";
            if (query.WageQuery == "Q") sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";
            sql += query.XQuery + "\r\n";
            sql += query.UQuery + "\r\n";

            // This condition closes the second branch's WHERE, so that branch yields only OT1.0C
            // rows. It then closes derived table A and sorts it.
            sql += "AND PAYCODE='OT1.0C')A ORDER BY A.EMP_NO, A.PAYCODE";
            // Turns every @ into the provider's parameter prefix. This also rewrites any @ inside
            // the Query fragments spliced in above.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Stored in the shared param member. Its keys must match the rewritten placeholder
            // names.
            param = new Dictionary<string, object>() {

                        { dbconn.ParamSyntax+"FromPeriod", periodlst[0].Value},
                        { dbconn.ParamSyntax+"ToPeriod", periodlst[1].Value},
                  };

            DataTable dt = new DataTable();
            try
            {
                // FillTable reports failure through dbconn.ErrMsg, so a non-blank message is
                // turned into an exception here. The query runs with dbconn.dbTrans.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the caller. The finally block still runs before the exception
                // leaves.
                throw ex;
            }
            finally
            {
                // Drops the dictionary so it does not stay attached to the object between calls.
                param = null;
            }
            return dt;
        }



        /// <summary>
        /// Total employer amount for one period and paycode across all employees and cycles,
        /// rounded to two decimal places by convert. In SQL, TRIAL_RUN &lt;&gt; 'T' is not true for
        /// NULL, so unlike GetPivotTableValue this leaves out rows with no trial flag.
        /// </summary>
        public double GetAMT_ER(string cYPeriod, string ALLOW_CODE, DbConnect dbconn)
        {
            String sql = "SELECT convert(decimal(18,2),SUM(ISNULL(AMT_ER,0))) AMT_ER  FROM P_HTRX WHERE TRIAL_RUN <> 'T' AND PERIOD=" + dbconn.ParamSyntax + "cYPeriod " +
                "AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE";
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE } };

            double dAmt_er = 0;
            // ExecuteScalar writes the single result into dAmt_er through ref, starting from 0.
            dbconn.ExecuteScalar(sql, true, ref dAmt_er, parameters);
            return dAmt_er;
        }

        /// <summary>
        /// Same total, narrowed to the given cycle or cycles and to employees passing XQuery and
        /// UQuery. The EMPSERV join on the row's own period lets those fragments test EMPSERV
        /// columns for that period. The fragments are joined with no separator, so each non-empty
        /// one must bring its own whitespace and connective.
        /// </summary>
        public double GetAMT_ER(string cYPeriod, string ALLOW_CODE, string cycle, Query query, DbConnect dbconn)
        {
            String sql = "SELECT convert(decimal(18,2),SUM(ISNULL(AMT_ER,0))) AMT_ER " +
                "FROM EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE " +
                "INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = P_HTRX.PERIOD " +
                "WHERE TRIAL_RUN <> 'T' AND P_HTRX.PERIOD=" + dbconn.ParamSyntax + "cYPeriod " +
                "AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE " +
                "AND Cycle IN ('" + cycle + "')" +
                query.XQuery +
                query.UQuery;
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE } };

            double dAmt_er = 0;
            DataTable dt = new DataTable();
            dbconn.ExecuteScalar(sql, true, ref dAmt_er, parameters);
            return dAmt_er;
        }

        /// <summary>
        /// One row per COMPANY holding that company's employer total for the period, paycode and
        /// cycle. Only EMPLOYEE and P_HTRX are in the FROM list, so EMPSERV columns are not
        /// available to the filters. UQuery runs straight into GROUP BY, so a non-empty UQuery
        /// should end in whitespace.
        /// </summary>
        public DataTable GetAMT_ERbyCompany(string cYPeriod, string ALLOW_CODE, string cycle, Query query, DbConnect dbconn)
        {
            String sql = "SELECT convert(decimal(18,2),SUM(ISNULL(AMT_ER,0))) AMT_ER,COMPANY " +
                " FROM EMPLOYEE,P_HTRX WHERE TRIAL_RUN <> 'T' AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND PERIOD=" + dbconn.ParamSyntax + "cYPeriod " +
                "AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE " +
                "AND Cycle IN ('" + cycle + "')" +
                query.XQuery +
                query.UQuery +
                "GROUP BY COMPANY";
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE } };

            DataTable dt = new DataTable();
            // Unlike GetPivotTableValue, dbconn.ErrMsg is not inspected after this call.
            dbconn.FillTable(sql, true, ref dt, parameters);
            return dt;
        }

        /// <summary>
        /// Per-employee employer total for the period and paycode, with the division and cost
        /// centre from that period's EMPSERV row. When EMPMISC.BOOLEAN1 is 'T', DefaultCst is
        /// reported instead: COST_CENTRE C1 with BOOLEAN1 'T' and DefaultCst D0 yields D0.
        /// </summary>
        public DataTable GetAMT_ERbyEMPNOAndDivisionAndCostCentre(string cYPeriod, string ALLOW_CODE, string DefaultCst, string cycle, Query query, DbConnect dbconn)
        {
            // COST_CENTRE and BOOLEAN1 appear in GROUP BY because the CASE reads them. The amount
            // is summed for each distinct combination of employee, division, cost centre and flag.
            String sql = $"SELECT convert(decimal(18,2),SUM(ISNULL(P_HTRX.AMT_ER,0))) AMT_ER  ,P_HTRX.EMPCODE,EMPSERV.DIVISION " +
                $" ,(CASE WHEN EMPMISC.BOOLEAN1='T' THEN @DefaultCst ELSE EMPSERV.COST_CENTRE END) AS COST_CENTRE " +
                    $"FROM EMPLOYEE,EMPSERV,EMPMISC,P_HTRX WHERE TRIAL_RUN <> 'T' AND EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD=@cYPeriod " +
                    "AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO=EMPMISC.EMP_NO " +
                    $"AND P_HTRX.PERIOD=@cYPeriod AND PAYCODE=@ALLOW_CODE " +
                    $"AND Cycle IN ('{cycle}'){query.XQuery}{query.UQuery}" +
                    $"GROUP BY P_HTRX.EMPCODE,EMPSERV.DIVISION,EMPSERV.COST_CENTRE,EMPMISC.BOOLEAN1 ";
            DataTable dt = new DataTable();
            // The @ placeholders are rewritten only now, after the Query fragments were spliced
            // in, so any @ in those fragments changes as well.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Goes into the shared param member and, unlike in GetPivotTableValue, is not cleared
            // afterwards.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                                                         { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE },
                                                         { dbconn.ParamSyntax + "DefaultCst", DefaultCst } };

            dbconn.FillTable(sql, true, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Employer total for the period, paycode and cycle, split by company, by trimmed
        /// EMPMISC.CHAR2 (returned as CurrencyType) and by P_HTRX.SCURR_CODE. Each distinct
        /// combination gives its own row, so a company with two SCURR_CODE values gives two rows.
        /// </summary>
        public DataTable GetAMT_ER_Accor(string cYPeriod, string ALLOW_CODE, string cycle, Query query, DbConnect dbconn)
        {
            String sql = "SELECT convert(decimal(18,2),SUM(ISNULL(AMT_ER,0))) AMT_ER,COMPANY, RTRIM(CHAR2) CurrencyType, P_HTRX.SCURR_CODE FROM EMPLOYEE, EMPMISC, P_HTRX WHERE TRIAL_RUN <> 'T' AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO=EMPMISC.EMP_NO AND PERIOD=" + dbconn.ParamSyntax + "cYPeriod " +
                "AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE " +
                "AND Cycle IN ('" + cycle + "')" +
                query.XQuery +
                query.UQuery +
                "GROUP BY COMPANY, CHAR2, P_HTRX.SCURR_CODE";
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE } };

            DataTable dt = new DataTable();
            dbconn.FillTable(sql, true, ref dt, parameters);
            return dt;
        }

        /// <summary>
        /// Employer total grouped by the caller's group text, which is placed verbatim in both the
        /// SELECT list and GROUP BY. For example, group EMPLOYEE.COMPANY gives a COMPANY column and
        /// one row per company. The text must name a column or expression from EMPLOYEE or P_HTRX.
        /// cQuery is applied after XQuery and UQuery.
        /// </summary>
        public DataTable GetAMT_ERbyGroup(string cYPeriod, string group, string ALLOW_CODE, string cycle, Query query, DbConnect dbconn)
        {
            String sql = "SELECT convert(decimal(18,2),SUM(ISNULL(AMT_ER,0))) AMT_ER, " + group + " " +
                " FROM EMPLOYEE,P_HTRX WHERE TRIAL_RUN <> 'T' AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND PERIOD=" + dbconn.ParamSyntax + "cYPeriod " +
                "AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE " +
                "AND Cycle IN ('" + cycle + "')" +
                query.XQuery +
                query.UQuery +
                query.cQuery +
                "GROUP BY  " + group;
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE } };

            DataTable dt = new DataTable();
            dbconn.FillTable(sql, true, ref dt, parameters);
            return dt;
        }

        /// <summary>
        /// Employer total for the period, paycode and cycle, limited to employees whose EMPSERV row
        /// for that period has conditionColumn equal to condition. conditionColumn is inserted as a
        /// column name, while condition is trimmed and bound: column DIVISION with condition 'D1 '
        /// tests EMPSERV.DIVISION = 'D1'. condition must not be null, since Trim is called on it.
        /// </summary>
        public double GetAMT_ERByEmpservWithCondition(string cYPeriod, string condition, string conditionColumn, string ALLOW_CODE, string cycle, Query query, DbConnect dbconn)
        {
            String sql = "SELECT convert(decimal(18,2),SUM(ISNULL(AMT_ER,0))) AMT_ER " +
                "FROM EMPLOYEE,P_HTRX,EMPSERV WHERE TRIAL_RUN <> 'T' AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND P_HTRX.PERIOD=EMPSERV.PERIOD " +
                "AND P_HTRX.PERIOD=" + dbconn.ParamSyntax + "cYPeriod " +
                "AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE " +
                "AND Cycle IN ('" + cycle + "')" +
                "AND EMPSERV." + conditionColumn + " = " + dbconn.ParamSyntax + "condition " +
                query.XQuery + query.UQuery + query.cQuery;
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE },
                        { dbconn.ParamSyntax + "condition", condition.Trim() } };

            double dAmt_er = 0;
            DataTable dt = new DataTable();
            dbconn.ExecuteScalar(sql, true, ref dAmt_er, parameters);
            return dAmt_er;
        }

        /// <summary>
        /// Company totals like GetAMT_ERbyCompany, but EMPSERV is joined on the row's period so
        /// XQuery, UQuery and cQuery may test EMPSERV columns. Grouping uses P_HTRX.COMPANY, the
        /// company on the transaction row.
        /// </summary>
        public DataTable GetAMT_ERbyCompanyAndQuery(string cYPeriod, string ALLOW_CODE, string cycle, Query query, DbConnect dbconn)
        {
            String sql = "SELECT convert(decimal(18,2),SUM(ISNULL(AMT_ER,0))) AMT_ER, P_HTRX.COMPANY " +
                "FROM EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE " +
                "INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = P_HTRX.PERIOD " +
                "WHERE TRIAL_RUN <> 'T' AND P_HTRX.PERIOD=" + dbconn.ParamSyntax + "cYPeriod " +
                "AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE " +
                "AND Cycle IN ('" + cycle + "')" +
                query.XQuery +
                query.UQuery +
                query.cQuery +
                "GROUP BY P_HTRX.COMPANY";
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE } };

            DataTable dt = new DataTable();
            dbconn.FillTable(sql, true, ref dt, parameters);
            return dt;
        }

        /// <summary>
        /// Sum of one employee's employee amounts for a period and paycode. It counts only
        /// non-trial rows with TRANSTYPE ALLOW. There is no ISNULL or rounding, so the plain SUM
        /// comes back.
        /// </summary>
        public double GetAMT_EE(string cYPeriod, string EMP_NO, string ALLOW_CODE, DbConnect dbconn)
        {
            String sql = "SELECT SUM(AMT_EE) FROM P_HTRX WHERE TRANSTYPE='ALLOW' AND TRIAL_RUN <> 'T' AND EMPCODE=" + dbconn.ParamSyntax + "EMP_NO " +
                "AND PERIOD=" + dbconn.ParamSyntax + "cYPeriod AND PAYCODE=" + dbconn.ParamSyntax + "ALLOW_CODE";
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "EMP_NO", EMP_NO },
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod },
                        { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE } };

            double dAmt_er = 0;
            dbconn.ExecuteScalar(sql, true, ref dAmt_er, parameters);
            return dAmt_er;
        }

        /// <summary>
        /// Same employee-amount sum as GetAMT_EE, but selected by transaction type across all
        /// paycodes. employee.No is trimmed before binding, so employee must not be null.
        /// </summary>
        public double GetAMT_EE_ByTRANTYPE(string TRANSTYPE, Employee employee, string cYPeriod, DbConnect dbconn)
        {

            double Totaldccmount = 0;
            string sql = "SELECT SUM(AMT_EE) FROM P_HTRX WHERE TRANSTYPE=" + dbconn.ParamSyntax + "TRANSTYPE AND TRIAL_RUN <> 'T' AND EMPCODE=" + dbconn.ParamSyntax + "EMP_NO AND PERIOD=" + dbconn.ParamSyntax + "cYPeriod";
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "TRANSTYPE", TRANSTYPE },
                        { dbconn.ParamSyntax + "EMP_NO", employee.No.Trim() },
                        { dbconn.ParamSyntax + "cYPeriod", cYPeriod } };

            dbconn.ExecuteScalar(sql, true, ref Totaldccmount, parameters);
            return Totaldccmount;
        }


        /// <summary>
        /// Total of every AMT_EE for one employee and period, across all paycodes, transaction
        /// types and trial flags. COALESCE turns a period with no rows into 0.
        /// </summary>
        public double GetTotalSalaryNew(string EMP_NO, Period period, DbConnect dbconn)
        {
            double value = 0;

            string sql = "SELECT COALESCE(SUM(AMT_EE), 0) FROM P_HTRX WHERE EMPCODE=" + dbconn.ParamSyntax + "EMP_NO\r\n" +
                    "AND PERIOD=" + dbconn.ParamSyntax + "PERIOD";
            Dictionary<string, object> parameters = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax + "EMP_NO", EMP_NO },
                        { dbconn.ParamSyntax + "PERIOD", period.Value } };

            dbconn.ExecuteScalar(sql, true, ref value, parameters);

            return value;
        }

        /// <summary>
        /// Removes every P_HTRX row for obj's period value and cycle code, whatever its TRIAL_RUN
        /// value, passing dbconn.dbTrans. obj.Period and obj.Cycle must be set.
        /// </summary>
        public void DeleteDataByPeriodAndCycle(PHtrx obj, DbConnect dbconn)
        {
            string sql = "DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax+"PERIOD", obj.Period.Value},
                        { dbconn.ParamSyntax+"CYCLE", obj.Cycle.Code}

                  };

            try
            {
                // A non-blank ErrMsg after the call is raised as an exception, as in
                // GetPivotTableValue.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
                param = null;
            }
        }


        /// <summary>
        /// Runs one stored procedure chosen from the report settings and returns the table it
        /// fills. ReportName is checked first, then IsUsingContractCurrency, then GLID and
        /// ReportType. GLID and the first ReportName tests are upper-cased; ReportType and the
        /// later ReportName tests compare exactly.
        /// </summary>
        public DataTable getGL_Transaction(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // cycleCut is sent as CYCLE_CHECK alongside the full cycle. When sCycle contains B,
            // each of the E, M and S tests that finds its letter in the current value cuts four
            // leading characters. For example, a ten-character value with B and E, and no M or S
            // left after the first cut, comes out six characters long.
            String cycleCut = cycle.sCycle;
            if (cycleCut.Contains("B"))
            {
                if (cycleCut.Contains("E"))
                    cycleCut = cycleCut.Substring(4, cycleCut.Length - 4);

                if (cycleCut.Contains("M"))
                    cycleCut = cycleCut.Substring(4, cycleCut.Length - 4);

                if (cycleCut.Contains("S"))
                    cycleCut = cycleCut.Substring(4, cycleCut.Length - 4);
            }

            // Base parameters for every procedure: EmpNo as FROMTOSQL, period, cycle, the cut
            // cycle, the XQuery and UQuery text as values, company, DepFrom and the encryption
            // flag. Branches below add or remove entries before their call.
            param = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax+"FROMTOSQL", reportUtil.EmpNo},
                        { dbconn.ParamSyntax+"Period", period.Value},
                        { dbconn.ParamSyntax+"Cycle", cycle.sCycle},
                        { dbconn.ParamSyntax+"CYCLE_CHECK", cycleCut},
                        { dbconn.ParamSyntax+"XQUERY", query.XQuery},
                        { dbconn.ParamSyntax+"UQUERY", query.UQuery},
                        { dbconn.ParamSyntax+"COMPANY", reportUtil.Company},
                        { dbconn.ParamSyntax+"DEPARTMENT", reportUtil.DepFrom},
                        { dbconn.ParamSyntax+"IsEncrypt", dbconn.IsEncrypt}

                    };

            try
            {
                // Both accrual report names add IsMultiCurrency as T or F and take precedence over
                // every GLID branch.
                if (reportUtil.ReportName.ToUpper() == "BONUACCRU")
                {
                    param.Add(dbconn.ParamSyntax+"IsMultiCurrency", reportUtil.IsUsingContractCurrency ? "T" : "F");
                    dbconn.ExecuteStoredProcedure("SP_GETBASIC_FOR_BONUSACCRUAL", ref dt, param);
                }
                else if (reportUtil.ReportName.ToUpper() == "ANNUACCRU")
                {
                    param.Add(dbconn.ParamSyntax+"IsMultiCurrency", reportUtil.IsUsingContractCurrency ? "T" : "F");
                    dbconn.ExecuteStoredProcedure("SP_GETANNU_FOR_ANNUACCRUAL", ref dt, param);
                }
                else if (reportUtil.IsUsingContractCurrency)
                {
                    // With contract currency on, one GLID value gets its own multi-currency
                    // procedure and every other GLID uses the general multi-currency one.
                    if (reportUtil.GLID.ToUpper() == "ACCOR")
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_MULTICURRENCY_AAPC", ref dt, param);
                    else
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_MULTICURRENCY", ref dt, param);
                }
                else 
                {
                    // For this GLID with one of four report types, the single Period becomes a
                    // PERIODFROM/PERIODTO range and DEPARTMENT is dropped. The cost-centre filter
                    // text is rewritten from EMPSERV.COST_CENTRE to P.COSTCENTER, and the division
                    // filter goes in as DIM2. The same GLID with any other report type matches no
                    // later branch and gets the default procedure.
                    if (reportUtil.GLID.ToUpper() == "SMIT" && (reportUtil.ReportType == "Total" || reportUtil.ReportType == "CostCentre" || reportUtil.ReportType == "DIM2" || reportUtil.ReportType == "DetailRpt"))
                    {
                        param.Add(dbconn.ParamSyntax+"PERIODFROM", reportUtil.PeriodFrom);
                        param.Add(dbconn.ParamSyntax+"PERIODTO", reportUtil.PeriodTo);
                        param.Add(dbconn.ParamSyntax+"COSTCENTRE", reportUtil.CSTFROMTO.Replace("EMPSERV.COST_CENTRE", "P.COSTCENTER"));
                        param.Add(dbconn.ParamSyntax+"DIM2", reportUtil.DIVFROMTO);
                        param.Remove(dbconn.ParamSyntax+"Period");
                        param.Remove(dbconn.ParamSyntax+"DEPARTMENT");
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_SMIT", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "EXCLITAS" && reportUtil.ReportType == "AWS")
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_AWS", ref dt, param);
                    else if (reportUtil.GLID.ToUpper() == "SNCF")
                    {
                        // Anything other than CLAIM or FUND gets the payroll procedure.
                        if (reportUtil.ReportType == "CLAIM")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_CLAIM", ref dt, param);
                        }
                        else if (reportUtil.ReportType == "FUND")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_FUND", ref dt, param);
                        }
                        else
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_PAYROLL", ref dt, param);
                        }

                    }
                    else if (reportUtil.GLID.ToUpper() == "PELVEZO")
                    {
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_PELVEZO", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "RES")
                    {
                        // Only this branch passes EmpIn, as EMPIN.
                        param.Add(dbconn.ParamSyntax+"EMPIN", reportUtil.EmpIn);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_RES", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "PLPP")
                    {
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_PLPP", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "MONGODBSG")
                    {
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_MONGODBSG", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "SASS")
                    {
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_SASS", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "BRH")
                    {
                        // ReportName is compared here without upper-casing. A name outside these
                        // five runs no procedure and leaves dt empty.
                        if (reportUtil.ReportName == "CASUAL_LABOUR_RUN")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_BRH_CASUAL", ref dt, param);
                        }
                        else if (reportUtil.ReportName == "PAY_RUN")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_BRH_PAY", ref dt, param);
                        }
                        else if (reportUtil.ReportName == "LEAVE_TAKEN")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_BRH_LEAVE_TAKEN", ref dt, param);
                        }
                        else if (reportUtil.ReportName == "ANNUAL_LEAVE_BALANCE")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_BRH_LEAVE_BALANCE", ref dt, param);
                        }
                        else if (reportUtil.ReportName == "ACCRUAL_OT_SHIFT_ALLOWANCE")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_BRH_ALLOWANCE", ref dt, param);
                        }
                    }
                    else if (reportUtil.GLID.ToUpper() == "SDIC")
                    {
                        // FORMAT1 and FORMAT2 pick their own procedures, and any other ReportType
                        // gets the third one.
                        if (reportUtil.ReportType == "FORMAT1")
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_SDIC", ref dt, param);
                        else if (reportUtil.ReportType == "FORMAT2")
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_FUND_SDIC", ref dt, param);
                        else
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_MEDISAVE_SDIC", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "QUESS")
                    {
                        // This GLID receives the PERIODFROM/PERIODTO range in addition to the base
                        // Period.
                        param.Add(dbconn.ParamSyntax+"PERIODFROM", reportUtil.PeriodFrom);
                        param.Add(dbconn.ParamSyntax+"PERIODTO", reportUtil.PeriodTo);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_QUESS", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "PANDORA")
                    {
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_PANDORA", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "KDF")
                    {
                        // WQUERY is added in both ReportType cases; only the procedure differs.
                        if (reportUtil.ReportType == "PROVISION")
                        {
                            param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_KDF_PROVISION", ref dt, param);
                        }
                        else
                        {
                            param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_KDF", ref dt, param);
                        }
                    }
                    else if (reportUtil.GLID.ToUpper() == "KOUFU")
                    {
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_KOUFU", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "UCT")
                    {
                        // WQUERY is added before the ReportType test, so all three procedures
                        // receive it.
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                        if (reportUtil.ReportType == "LEAVE_ACCRUAL")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_UCT_LEAVE_ACCRUAL", ref dt, param);
                        }
                        else if (reportUtil.ReportType == "CPF_ACCRUAL")
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_UCT_CPF_ACCRUAL", ref dt, param);
                        }
                        else
                        {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_UCT", ref dt, param);
                        }
                    }

                    else if (reportUtil.GLID.ToUpper() == "GEPL")
                    {
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_GEPL", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "WLE")
                    {
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_WLE", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "TUAS")
                    {
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_TUAS", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "PANDUIT")
                    {
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_PANDUIT", ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "AESEN" || reportUtil.GLID.ToUpper() == "AWAC" || reportUtil.GLID.ToUpper() == "TSA_SAP" || reportUtil.GLID.ToUpper() == "TSA_DIS"
                     || reportUtil.GLID.ToUpper() == "TLL" || reportUtil.GLID.ToUpper() == "WICA")
                    {
                        // These six GLID values share one branch. The procedure name is the base
                        // name plus the upper-cased GLID, so each value needs a procedure with
                        // exactly that name.
                        param.Add(dbconn.ParamSyntax+"WQUERY", query.WQuery);

                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_" + reportUtil.GLID.ToUpper(), ref dt, param);
                    }
                    else if (reportUtil.GLID.ToUpper() == "DKSH")
                    {
                        param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                        // LEAVE_ACCRUAL and BONUS_ACCRUAL get their own procedures, and other
                        // report types use the base name plus GLID.
                        if (reportUtil.ReportType == "LEAVE_ACCRUAL")
                        { 
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_DKSH_LEAVE_ACCRUAL", ref dt, param);
                        }
                        else if (reportUtil.ReportType == "BONUS_ACCRUAL") {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_DKSH_BONUS_ACCRUAL", ref dt, param);
                        }
                        else
                            {
                            dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_" + reportUtil.GLID.ToUpper(), ref dt, param);
                        }
                    }
                    else if (reportUtil.GLID.ToUpper() == "STRACO")
                    {
                        // JOB_GRADE is FTR unless ReportType is exactly PT, which sends PTR.
                        string job_grade = "FTR";
                        if (reportUtil.ReportType == "PT") job_grade = "PTR";
                        param.Add(dbconn.ParamSyntax + "JOB_GRADE", job_grade);
                        param.Add(dbconn.ParamSyntax + "WQUERY", query.WQuery);
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME_" + reportUtil.GLID.ToUpper(), ref dt, param);
                    }
                    else
                        dbconn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME", ref dt, param);

                }
            }
            catch (Exception ex)
            {
                // Rethrows to the caller. param is not cleared here, so it keeps the chosen
                // branch's entries until the next call replaces it.
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Overwrites AMT_EE on the row whose ID is obj.AutoID. It writes to the temporary table
        /// when obj.Is_process is true and to the main table otherwise.
        /// </summary>
        public void Update_AmtEE_ID(PHtrx obj, DbConnect dbconn)
        {
            string tablename = obj.Is_process ? tablename_temp : PHtrxDAL.tablename;
            // The amount is not bound: obj.AMTEE's text goes through Query.Encrypt with
            // dbconn.IsEncrypt, and the result is written into the statement. Only ID is a bound
            // parameter.
            string sql = "UPDATE " + tablename + " SET AMT_EE = " + Query.Encrypt(obj.AMTEE.ToString(), dbconn.IsEncrypt) + " WHERE ID=@ID" ;
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                        
                        { dbconn.ParamSyntax+"ID", obj.AutoID}
                        
                  };

            try
            {
                // Runs with dbconn.dbTrans. A non-blank ErrMsg is raised as an exception, and
                // param is cleared in finally either way.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
                param = null;
            }
        }
    }
}
