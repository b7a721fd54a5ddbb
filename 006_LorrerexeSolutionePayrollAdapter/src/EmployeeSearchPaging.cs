/*
 * Builds SQL text that counts, pages or lists EMPLOYEE rows for search screens, then runs it
 * through a DbConnect. Each method picks a template from @SEARCHFOR and @COMPANYCODE ('ALL' drops
 * the company filter) and splices caller fragments from the param dictionary into placeholders
 * such as {QUERY}, {SEARCH} and {EMP_NO_IN}. The spliced text is screened by DoCheckInvalidSQL and
 * then passed with the same dictionary to ExecuteScalar or OpenTable. Count or list methods pair
 * with paged methods over similar filters. The paged methods number rows with ROW_NUMBER and keep
 * RANK between @START and @END.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapters
{    
    /// <summary>
    /// The only field any method writes is sErrMsg. Every call takes the DbConnect by ref and its
    /// own param dictionary, so one instance can serve several searches in turn.
    /// </summary>
    public class EmployeeSearchPaging
    {
        /// <summary>
        /// Holds the last database error copied from DbConn.ErrMsg after a failed ExecuteScalar or
        /// OpenTable. No method resets it, so it can still hold an older message after a later call
        /// succeeds.
        /// </summary>
        protected string sErrMsg = "";

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        
        private string _sortColumns = string.Empty;
        //Employee Search for Payroll Control
        public bool GetRowCount(ref DbConnect DbConn, Dictionary<string, object> param, ref int RowCount)
        {
            // Counts employees using filters parallel to those of GetAllEmployeeSearch, so a pager
            // can be sized. param must hold non-null @SEARCHFOR, @COMPANYCODE, @QUERY, @SEARCH and
            // @RS_QUERY, because each is read through the indexer and ToString even when its
            // template lacks the placeholder. The dictionary also goes to ExecuteScalar for the @
            // names the SQL uses.
            string strsql = string.Empty; int table_count = 0;

            // Only this test trims @SEARCHFOR; the later tests compare the raw string. Any value
            // that none of them matches, including empty, falls to the final else.
            if (param["@SEARCHFOR"].ToString().Trim() == "PR")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // The P_HTRX subquery keeps only employees with at least one row for @PERIOD,
                    // @CYCLE and @ISTRIAL. GROUP BY EMPCODE collapses their repeats before the IN
                    // test.
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    // An employee stays in scope when LAST_PAYMENT_DATE is on or after @STARTDATE,
                    // is null, or equals the literal 01/01/1900.
                    strsql += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE)";
                }
                else
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (LAST_PAYMENT_DATE >=  @STARTDATE";
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')  AND COMPANYCODE=@COMPANYCODE AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE)";
                }
            }
            else if (param["@SEARCHFOR"].ToString() == "RS")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") is inlined as the
                    // literal '1900-01-01'. Day and month are both 01, so the parse gives that
                    // date whichever order the culture reads. This branch filters with {RS_QUERY}
                    // instead of {QUERY} and {SEARCH}.
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE < @LASTDAYOFTHEMONTH";
                }
                else
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND COMPANYCODE=@COMPANYCODE  AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE < @LASTDAYOFTHEMONTH";
                }
            }
            else if (param["@SEARCHFOR"].ToString() == "LAR")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (TERMINATION_DATE >= @STARTDATE OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900')";
                }
                else
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (TERMINATION_DATE >= @STARTDATE OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900')";
                }
            }
            else if (param["@SEARCHFOR"].ToString() == "IR21")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // BETWEEN is inclusive at both ends, so a TERMINATION_DATE equal to
                    // @FIRSTDAYOFTHEMONTH or @LASTDAYOFTHEMONTH is counted. Rows whose
                    // NATIONAL_CODE is 'SING' are excluded.
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND NATIONAL_CODE<>'SING' AND (TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH AND @LASTDAYOFTHEMONTH)";
                }
                else
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND COMPANYCODE=@COMPANYCODE  AND NATIONAL_CODE<>'SING' AND (TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH AND @LASTDAYOFTHEMONTH)";
                }
            }
            else
            {
                // This default uses the payment-date window only, with no P_HTRX condition.
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')";
                }
                else
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND COMPANYCODE=@COMPANYCODE";
                }
            }
            // Fragments are spliced in as raw text, not bound as parameters. {QUERY} follows
            // EMP_NO<>'' directly, so a non-empty @QUERY must begin with a connective such as AND.
            // {SEARCH} sits between two ANDs and must be a complete condition; an empty @SEARCH
            // would leave 'AND  AND'.
            strsql = strsql.Replace("{QUERY}", param["@QUERY"].ToString());
            strsql = strsql.Replace("{SEARCH}", param["@SEARCH"].ToString());
            // All three Replace calls run on every branch; a template without a given placeholder
            // is left unchanged by that call.
            strsql = strsql.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            

            // The check runs on the fully spliced text, so it also sees the caller's fragments. On
            // rejection nothing is executed, and the message goes to DbConn.ErrMsg rather than to
            // this object's ErrMsg.
            if (!DoCheckInvalidSQL(strsql))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            bool bRetVal = DbConn.ExecuteScalar(strsql, false, ref table_count, param);

            if (!bRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRetVal;
            }

            // RowCount is written only after a successful call, so on any failure the caller's
            // variable keeps whatever it held before.
            RowCount = table_count;

            return bRetVal;
        }

        //For the "Assign For", to assign employee to the specified paygroup
        public bool GetRowCountUC(ref DbConnect DbConn, Dictionary<string, object> param, ref int rowcount)
        {
            // Counts employees whose EMP_NO is in the caller-built @EMP_NO_IN list, optionally
            // narrowed by company and @SEARCH. param needs @COMPANYCODE, @SEARCH and @EMP_NO_IN.
            // rowcount is zeroed first, so a rejected query leaves 0 rather than the caller's old
            // value.
            string strsql = string.Empty; rowcount = 0;

            if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
            {
                // An empty or whitespace @SEARCH selects a template without {SEARCH}, so no
                // dangling AND is produced. GetAllEmployeeUC has no such branch and needs a
                // non-empty @SEARCH.
                if (param["@SEARCH"].ToString().Trim() != string.Empty)
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN}) AND {SEARCH}";
                }
                else
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN})";
                }
            }
            else
            {
                if (param["@SEARCH"].ToString().Trim() != string.Empty)
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN}) AND COMPANYCODE=@COMPANYCODE AND {SEARCH}";
                }
                else
                {
                    strsql = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN}) AND COMPANYCODE=@COMPANYCODE";
                }
            }
           
            strsql = strsql.Replace("{SEARCH}", param["@SEARCH"].ToString());
            // @EMP_NO_IN is placed inside IN (...) verbatim, so it must already be a non-empty
            // comma-separated list of quoted values. For example, 'E01','E02' becomes IN
            // ('E01','E02').
            strsql = strsql.Replace("{EMP_NO_IN}", param["@EMP_NO_IN"].ToString());

            if (!DoCheckInvalidSQL(strsql))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            bool bRetVal = DbConn.ExecuteScalar(strsql, false, ref rowcount, param);

            if (!bRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRetVal;
            }

            return bRetVal;
        }

        //For the "Assign For", to assign employee to the specified paygroup
        public bool GetAllEmployeeUC(ref DbConnect DbConn, ref DataTable dt, Dictionary<string, object> param)
        {
            // Fills dt with one page of the employees counted by GetRowCountUC, numbered in EMP_NO
            // order. With @START=11 and @END=20, it returns the 11th to 20th employees: at most
            // ten rows.
            string strsql = string.Empty;

            if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
            {
                // ROW_NUMBER is computed inside the derived table so that the outer WHERE can
                // filter on RANK. A window result cannot be referenced in the WHERE of the SELECT
                // that computes it.
                strsql = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, ";
                strsql += "\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE \r\n WHERE {SEARCH} \r\n AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN})) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
            }
            else
            {
                strsql = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC,";
                strsql += "\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE \r\n WHERE COMPANYCODE=@COMPANYCODE\r\n AND {SEARCH} \r\n AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN})) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";            }

            strsql = strsql.Replace("{SEARCH}", param["@SEARCH"].ToString());
            strsql = strsql.Replace("{EMP_NO_IN}", param["@EMP_NO_IN"].ToString());

            if (!DoCheckInvalidSQL(strsql))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            // This overload fills the caller's DataTable passed by ref. The other listing methods
            // use the overload that takes a table name instead.
            bool bRetVal = DbConn.OpenTable(strsql, ref dt, param);

            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;
        }

        //Employee Search for Payroll Control
        public bool GetAllEmployeeSearch(ref DbConnect DbConn, string sTblname, Dictionary<string, object> param)
        {
            // Loads one page of employees into the table named sTblname, using the same @SEARCHFOR
            // values as GetRowCount. param also needs @WAGEQUERY. The tests are separate ifs, but
            // their conditions exclude each other, so at most one branch sets strsql. For a value
            // none of them matches, strsql stays empty.
            string strsql = string.Empty;
            if (param["@SEARCHFOR"].ToString().Trim() == "PR")
            {               
                // Unlike the other branches, PR selects every EMPLOYEE column plus RANK.
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    strsql = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    strsql += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    // The wage exclusion is appended only when @WAGEQUERY has text. It removes
                    // every employee matching that fragment through NOT IN over a second scan of
                    // EMPLOYEE.
                    if (param["@WAGEQUERY"].ToString() != string.Empty)
                        strsql += " EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO  FROM EMPLOYEE WHERE EMP_NO<>'' {WAGEQUERY}) AND";
                    strsql += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    // ')AS EMPLOYEE' closes the derived table, and the outer query reuses the name
                    // EMPLOYEE for it.
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE))AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";                    
                }
                else
                {
                    strsql = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    strsql += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    if (param["@WAGEQUERY"].ToString() != string.Empty)
                        strsql += " EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO  FROM EMPLOYEE WHERE EMP_NO<>'' {WAGEQUERY}) AND";
                    strsql += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND COMPANYCODE=@COMPANYCODE AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE))AS EMPLOYEE WHERE RANK BETWEEN  @START AND @END";                   
                }
            }

            if (param["@SEARCHFOR"].ToString() == "RS")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // The explicit column list gives RS pages a fixed set of columns, ending with
                    // the computed RANK.
                    strsql = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE, ";
                    strsql = strsql + "DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE, ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK " +
                        " FROM EMPLOYEE WHERE  EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND {SEARCH}  AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE < @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    strsql = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE, ";
                    strsql = strsql + "DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE, ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK " +
                        " FROM EMPLOYEE WHERE COMPANYCODE=@COMPANYCODE  AND   EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND {SEARCH}  AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE <  @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
            }

            if (param["@SEARCHFOR"].ToString() == "LAR")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    strsql = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    strsql += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    strsql += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    // LAR filters on TERMINATION_DATE instead of LAST_PAYMENT_DATE. It keeps
                    // employees terminated on or after @STARTDATE, those with a null termination
                    // date, and those holding the 01/01/1900 value.
                    strsql += " (TERMINATION_DATE >= @STARTDATE OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900'))AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    strsql = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    strsql += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    strsql += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (TERMINATION_DATE >= @STARTDATE  OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900') AND COMPANYCODE=@COMPANYCODE) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
            }
            if (param["@SEARCHFOR"].ToString() == "IR21")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // The embedded \r\n sequences act only as whitespace inside the SQL.
                    strsql = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, " +
                        "\r\n COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,\r\n DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE, " +
                        "\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE " +
                        "\r\n WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} " + 
                        "\r\n AND EMPLOYEE.NATIONAL_CODE<>'SING'  AND TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH " + 
                        "\r\n AND @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    strsql = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC," + 
                        "\r\n COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE, " + 
                        "\r\n DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE," + 
                        "\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE " + 
                        "\r\n WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND COMPANYCODE=@COMPANYCODE" +
                        "\r\n AND EMPLOYEE.NATIONAL_CODE<>'SING'  AND TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH " + 
                        "\r\n AND @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
            }

            // Only an empty or whitespace @SEARCHFOR reaches this default. In GetRowCount, the
            // final else also takes unmatched values.
            if (param["@SEARCHFOR"].ToString().Trim() == "")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    strsql = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    strsql += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    strsql += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    strsql = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    strsql += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    strsql += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    strsql += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    strsql += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')  AND COMPANYCODE=@COMPANYCODE) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
            }

            strsql = strsql.Replace("{QUERY}", param["@QUERY"].ToString());
            strsql = strsql.Replace("{SEARCH}", param["@SEARCH"].ToString());
            strsql = strsql.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            // The pattern includes the space before {WAGEQUERY}, so that space is removed along
            // with it. For example, ' AND SALARY>5000' turns "EMP_NO<>'' {WAGEQUERY})" into
            // "EMP_NO<>'' AND SALARY>5000)". The fragment must therefore supply its own leading
            // space.
            strsql = strsql.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());

            if (!DoCheckInvalidSQL(strsql))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            // @START and @END bound RANK inclusively, so 1 and 25 yield the first 25 employees by
            // EMP_NO.
            bool bRetVal = DbConn.OpenTable(strsql, sTblname, param);

            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;
        }

        /// <summary>
        /// Upper-cases the text and returns false if it contains DELETE, INSERT, UPDATE, DROP TABLE
        /// or ALTER TABLE anywhere; otherwise it returns true, including for an empty string.
        /// Because this is a substring test, any occurrence counts, even inside a longer word or a
        /// quoted value. For example, a column named LAST_UPDATE_DATE anywhere in the query makes
        /// it return false.
        /// </summary>
        protected bool DoCheckInvalidSQL(string query)
        {
            string upperQuery = query.ToUpper();
            if (upperQuery.Contains("DELETE") || upperQuery.Contains("INSERT") || upperQuery.Contains("UPDATE") || upperQuery.Contains("DROP TABLE") || upperQuery.Contains("ALTER TABLE"))
            {
                return false;
            }

            return true;
        }



        public bool LoadEmployeeByCodeTypeAndTenureService(ref DbConnect DbConn, string sTableName, Dictionary<string, object> param)
        {
            string query = "  SELECT DISTINCT EMPLOYMT.TENURE_SERV AS EMP_NO,CODE.[DESC] AS EMP_NAME FROM EMPLOYEE,EMPLOYMT,CODE\r\n WHERE EMPLOYEE.EMP_NO<>'' ";
            // 'ALL' in any letter case drops the company filter. The appended fragment relies on
            // the trailing space already in the base string, and the next piece starts with \r\n.
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            {
                query += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE";
            }
            query += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n AND (CODE.CODE=TENURE_SERV AND CODE.CATEGORY='TEN')\r\n AND EMP_NO <>'' {QUERY} AND {SEARCH} \r\n AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO\r\n GROUP BY EMPLOYEE.TENURE_SERV,CODE.[DESC] ORDER BY [DESC]";
            query = query.Replace("{QUERY}", param["@QUERY"].ToString());
            query = query.Replace("{SEARCH}", param["@SEARCH"].ToString());
            query = query.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            query = query.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(query))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            bool bRetVal = DbConn.OpenTable(query, sTableName, param);

            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;

        }

        /// <summary>
        /// Loads rather than counts. It returns the distinct PAY_GROUP values of in-scope
        /// employees, each value placed in both EMP_NO and EMP_NAME, unpaged and sorted. The result
        /// is the full list whose pages GetAllPayGroup returns.
        /// </summary>
        public bool RowCountPayGroup(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param, bool bIsCheckedShowOnly = false)
        {
            string query = "SELECT DISTINCT EMPLOYEE.PAY_GROUP AS EMP_NO, EMPLOYEE.PAY_GROUP AS EMP_NAME FROM EMPLOYEE,PayGroupMaster \r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            {
                query += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE";
            }
            // PayGroupMaster is joined in the WHERE clause on PayGroup and @YEAR, so an employee
            // whose group has no master row for that year drops out.
            query += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') " +
                "\r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} " +
                "\r\n AND (PayGroupMaster.PayGroup = EMPLOYEE.PAY_GROUP AND PayGroupMaster.Year = @YEAR) " +
                "\r\n GROUP BY EMPLOYEE.PAY_GROUP ORDER BY EMPLOYEE.PAY_GROUP";
            query = query.Replace("{QUERY}", param["@QUERY"].ToString());
            query = query.Replace("{SEARCH}", param["@SEARCH"].ToString());
            query = query.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            query = query.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(query))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            bool bRetVal = DbConn.OpenTable(query, sTableName, param);

            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;

        }

        public bool GetAllPayGroup(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param, bool bIsCheckedShowOnly = false)
        {
            string query = "SELECT * FROM (SELECT EMPLOYEE.PAY_GROUP AS EMP_NO, EMPLOYEE.PAY_GROUP AS EMP_NAME,ROW_NUMBER() OVER (ORDER BY EMPLOYEE.PAY_GROUP) AS RANK FROM EMPLOYEE,PayGroupMaster " +
                "\r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            {
                query += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE";
            }
            query += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE" + 
                "\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') " +
                "\r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} " +
                "\r\n AND (PayGroupMaster.PayGroup = EMPLOYEE.PAY_GROUP AND PayGroupMaster.Year = @YEAR) " +
                "\r\n GROUP BY EMPLOYEE.PAY_GROUP) AS PayGroup WHERE RANK BETWEEN @START AND @END ";
            query = query.Replace("{QUERY}", param["@QUERY"].ToString());
            query = query.Replace("{SEARCH}", param["@SEARCH"].ToString());
            query = query.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            query = query.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(query))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            bool bRetVal = DbConn.OpenTable(query, sTableName, param);

            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;

        }

        public bool RowCountCodeType(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param)
        {
            // CodeType must be one of the codes GetFieldNamebyCode recognises; otherwise the
            // column slot is left as a bare 'EMPLOYEE.' in all three places.
            string query = "\r\n SELECT DISTINCT EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AS EMP_NO,CODE.[DESC] AS EMP_NAME FROM EMPLOYEE,CODE\r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            {
                query += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE";
            }
            query += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE" + 
                "\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" + 
                "\r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} " + 
                "\r\n AND (CODE.CODE=EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AND CODE.CATEGORY=@CATEGORY)" +
                "\r\n GROUP BY EMPLOYEE." + GetFieldNamebyCode(CodeType) + ",CODE.[DESC] ORDER BY [DESC]";
            query = query.Replace("{QUERY}", param["@QUERY"].ToString());
            query = query.Replace("{SEARCH}", param["@SEARCH"].ToString());
            query = query.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            query = query.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(query))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            bool bRetVal = DbConn.OpenTable(query, sTableName, param);

            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;
            
        }

        public bool GetAllCodeType(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param)
        {
            string query = "\r\n SELECT * FROM (SELECT EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AS EMP_NO,CODE.[DESC] AS EMP_NAME,ROW_NUMBER() OVER (ORDER BY EMPLOYEE." + GetFieldNamebyCode(CodeType) + ") AS RANK FROM EMPLOYEE,CODE\r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            {
                query += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE";
            }
            query += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE" + 
                "\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" + 
                "\r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} " + 
                "\r\n AND (CODE.CODE=EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AND CODE.CATEGORY=@CATEGORY)" +
                "\r\n GROUP BY EMPLOYEE." + GetFieldNamebyCode(CodeType) + ",CODE.[DESC]) AS Code WHERE RANK BETWEEN @START AND @END ";
            query = query.Replace("{QUERY}", param["@QUERY"].ToString());
            query = query.Replace("{SEARCH}", param["@SEARCH"].ToString());
            query = query.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            query = query.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(query))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }

            bool bRetVal = DbConn.OpenTable(query, sTableName, param);

            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;
            
        }

        /// <summary>
        /// Maps a short code, compared after ToUpper so case does not matter, to an EMPLOYEE column
        /// name: 'job' and 'JOB' both give JOB_GRADE_CODE. Any code not listed returns an empty
        /// string. The result is concatenated straight into SQL, so only these literal names, or
        /// nothing, reach the query.
        /// </summary>
        private string GetFieldNamebyCode(string code)
        {
            string FieldName = "";
            if (code.ToUpper()=="DEP")
            {
                FieldName = "DEPARTMENT_Code";
            }
            else if (code.ToUpper() == "CAT")
            {
                FieldName = "CATEGORY_CODE";
            }
            else if (code.ToUpper() == "CST")
            {
                FieldName = "COST_CENTRE_CODE";
            }
            else if (code.ToUpper() == "OCU")
            {
                FieldName = "OCCUPATION_CODE";
            }
            else if (code.ToUpper()=="JOB")
            {
                FieldName = "JOB_GRADE_CODE";
            }
            else if (code.ToUpper() == "SEC")
            {
                FieldName = "SECTION_CODE";
            }
            else if (code.ToUpper()=="REL")
            {
                FieldName = "RELIGION_CODE";
            }
            else if (code.ToUpper()=="RAC")
            {
                FieldName = "RACE_CODE";
            }
            else if (code.ToUpper() == "GEN")
            {
                FieldName = "SEX";
            }
            else if (code.ToUpper() == "NAT")
            {
                FieldName = "NATIONAL_CODE";
            }
            else if (code.ToUpper()=="MAS")
            {
                FieldName = "MARITAL_Status";
            }
            else if (code.ToUpper()=="PAT")
            {
                FieldName = "PAY_TYPE";
            }
            else if (code.ToUpper()=="DIV")
            {
                FieldName = "DIVISION_CODE";
            }
            else if (code.ToUpper()=="SALARY")
            {
                FieldName = "SALARY";
            }
            else if (code.ToUpper()=="CLS")
            {
                FieldName = "CLASSIFICATION_CODE";
            }
            else if(code.ToUpper()=="LSC")
            {
                FieldName = "LEAVE_SCHEME";
            }
            else if (code.ToUpper()=="BEN")
            {
                FieldName = "BENEFIT_SCHEME";
            }
            else if (code.ToUpper()=="SVS")
            {
                FieldName = "GRADE";
            }
            else if (code.ToUpper()=="ENO")
            {
                FieldName = "EMP_NO";
            }
            else if (code.ToUpper()=="PAYGROUP")
            {
                FieldName = "PAY_GROUP";
            }
            else if (code.ToUpper() == "NRIC")
            {
                FieldName = "NEW_IC";
            }
            else if (code.ToUpper() == "ETT")
            {
                FieldName = "EMP_TYPE";
            }
            return FieldName;
        }
    }
}
