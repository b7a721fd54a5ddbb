/*
 * Builds SQL text for paged employee pickers and their row counts, then runs it through the
 * DbConnect the caller passes in. Each public method picks a template by @SEARCHFOR and by whether
 * @COMPANYCODE is ALL. It then splices caller-built fragments from the same dictionary into
 * {QUERY}, {SEARCH}, {RS_QUERY}, {WAGEQUERY} or {EMP_NO_IN} by plain text replacement, and passes
 * the dictionary along with the finished SQL. Every built string goes through DoCheckInvalidSQL
 * before reaching the database. Page queries number rows with ROW_NUMBER and keep only RANK
 * between @START and @END.
 */
using Microsoft.SqlServer.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;

using Lorrerex.DbUtil;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Keeps the message of the last failed DbConnect call in ErrMsg. ErrMsg is never cleared by a
    /// successful call, so after a success it can still hold an older message.
    /// </summary>
    public class EmployeeSearchPaging
    {

        /// <summary>
        /// Starts empty and is written only when a DbConnect call fails; a query rejected by
        /// DoCheckInvalidSQL does not touch it.
        /// </summary>
        protected string sErrMsg = "";
        private string _sortColumns = string.Empty;
        /// <summary>
        /// Read-write access to sErrMsg; a caller can set it to empty before a call to tell a new
        /// failure from an old one.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }



        public bool GetRowCount(ref DbConnect DbConn, Dictionary<string, object> param, ref int RowCount)
        {
            string sSQLString = string.Empty;
            // Receives the scalar from ExecuteScalar; RowCount is copied from it only after
            // success, so a rejected or failed call leaves the caller's value unchanged.
            int iRowCount = 0;
            // @SEARCHFOR, @COMPANYCODE, @QUERY, @SEARCH and @RS_QUERY must all be keys in param
            // whichever branch runs, because the indexer throws KeyNotFoundException for a missing
            // key and the Replace calls below read all three fragments.
            if (param["@SEARCHFOR"].ToString().Trim() == "PR")
            {
                // ALL in any letter case drops the company filter; any other value adds
                // COMPANYCODE=@COMPANYCODE, whose value travels in param instead of being spliced
                // into the text.
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // {QUERY} follows EMP_NO<>'' directly, so @QUERY is either empty or begins
                    // with its own space and connector; {SEARCH} sits between two ANDs, so @SEARCH
                    // must be a complete condition on its own.
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    // A last payment counts when it is on or after @STARTDATE, NULL, or equal to
                    // 01/01/1900. The IN subquery keeps only employees with at least one P_HTRX
                    // row for that period, cycle and trial flag.
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE)";
                }
                else
                {
                    // Same filters as the ALL branch, plus the COMPANYCODE=@COMPANYCODE condition.
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (LAST_PAYMENT_DATE >=  @STARTDATE";
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')  AND COMPANYCODE=@COMPANYCODE AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE)";
                }
            }
            else if (param["@SEARCHFOR"].ToString() == "RS")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // The 1900 literal is made with DateTime.Parse and formatted yyyy-MM-dd,
                    // giving '1900-01-01'; with day and month both 01, the day/month order of the
                    // culture makes no difference. NULL passes the first test but fails <
                    // @LASTDAYOFTHEMONTH, so only rows with a termination date after 1900-01-01
                    // and before the month end are counted. Unlike the other modes, this count
                    // uses {RS_QUERY} and has no {SEARCH}.
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE < @LASTDAYOFTHEMONTH";
                }
                else
                {
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND COMPANYCODE=@COMPANYCODE  AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE < @LASTDAYOFTHEMONTH";
                }
            }
            else if (param["@SEARCHFOR"].ToString() == "LAR")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    // LAR keeps employees terminated on or after @STARTDATE, those with NULL
                    // TERMINATION_DATE, and those holding 01/01/1900.
                    sSQLString += " (TERMINATION_DATE >= @STARTDATE OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900')";
                }
                else
                {
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (TERMINATION_DATE >= @STARTDATE OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900') AND COMPANYCODE=@COMPANYCODE";
                }
            }
            // Pegangan untuk report IR21
            else if (param["@SEARCHFOR"].ToString() == "IR21")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // BETWEEN is inclusive, so terminations dated exactly @FIRSTDAYOFTHEMONTH or
                    // @LASTDAYOFTHEMONTH are counted, while NULL TERMINATION_DATE never passes.
                    // Both NATIONAL_CODE 'SING' and NULL NATIONAL_CODE fail the <> test and are
                    // left out.
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND NATIONAL_CODE<>'SING' AND (TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH AND @LASTDAYOFTHEMONTH)";
                }
                else
                {
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND COMPANYCODE=@COMPANYCODE  AND NATIONAL_CODE<>'SING' AND (TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH AND @LASTDAYOFTHEMONTH)";
                }
            }
            else
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // The fallback mode uses the same last-payment window as PR but has no P_HTRX
                    // requirement.
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')";
                }
                else
                {
                    sSQLString = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND COMPANYCODE=@COMPANYCODE";
                }
            }

            // Placeholders are filled only after a template is chosen. A template without a given
            // token stays as it is, but the key is still read. The fragments become part of the
            // SQL text itself, so they are included in what DoCheckInvalidSQL scans.
            sSQLString = sSQLString.Replace("{QUERY}", param["@QUERY"].ToString());
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());

            // A rejection is reported only through DbConn.ErrMsg; this object's ErrMsg keeps
            // whatever it held before.
            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                // The whole dictionary goes to ExecuteScalar with the SQL, so entries such as
                // @STARTDATE, @PERIOD or @COMPANYCODE reach the query by name.
                bool result = DbConn.ExecuteScalar(sSQLString, false, ref iRowCount, param);
                if (!result)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return result;
                }
                else
                {
                    RowCount = iRowCount;
                    return result;
                }
            }
        }
        public bool GetRowCountUC(ref DbConnect DbConn, Dictionary<string, object> param, ref int rowcount)
        {
            string sSQLString = string.Empty;
            rowcount = 0;
            if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
            {
                // A blank or whitespace-only @SEARCH picks a template without {SEARCH}, because an
                // empty fragment after the final AND would leave the condition unfinished.
                if (param["@SEARCH"].ToString().Trim() != string.Empty)
                {
                    // {EMP_NO_IN} is placed inside IN (...), so @EMP_NO_IN must hold a non-empty
                    // comma-separated list of SQL values or a subquery, as text.
                    sSQLString = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN}) AND {SEARCH}";
                }
                else
                {
                    sSQLString = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN})";
                }
            }
            else
            {
                if (param["@SEARCH"].ToString().Trim() != string.Empty)
                {
                    sSQLString = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN}) AND COMPANYCODE=@COMPANYCODE AND {SEARCH}";
                }
                else
                {
                    sSQLString = "SELECT COUNT(*) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN}) AND COMPANYCODE=@COMPANYCODE";
                }
            }

            // Only @SEARCH and @EMP_NO_IN are read here; @QUERY and @RS_QUERY do not have to be
            // present in param.
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{EMP_NO_IN}", param["@EMP_NO_IN"].ToString());

            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                bool result = DbConn.ExecuteScalar(sSQLString, false, ref rowcount, param);
                if (!result)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return result;
                }
                else
                    return result;
            }
        }

        public bool GetAllEmployeeUC(ref DbConnect DbConn, ref DataTable dt, Dictionary<string, object> param)
        {
            string sSQLString = string.Empty;
            if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
            {
                sSQLString = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, ";
                // The numbered query is wrapped and aliased EMPLOYEE because SQL Server cannot
                // filter on a ROW_NUMBER result in the WHERE of the same query that computes it.
                sSQLString += "\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE \r\n WHERE {SEARCH} \r\n AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN})) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
            }
            else
            {
                sSQLString = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC,";
                sSQLString += "\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE \r\n WHERE COMPANYCODE=@COMPANYCODE\r\n AND {SEARCH} \r\n AND EMPLOYEE.EMP_NO IN ({EMP_NO_IN})) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
            }
            // Same substitution as GetRowCountUC, so only @SEARCH and @EMP_NO_IN are needed
            // besides the bound values.
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{EMP_NO_IN}", param["@EMP_NO_IN"].ToString());
            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                // OpenTable fills the caller's DataTable through the ref parameter; on failure its
                // message is copied into ErrMsg.
                bool result = DbConn.OpenTable(sSQLString, ref dt, param);
                if (!result) ErrMsg = DbConn.ErrMsg;
                return result;

            }

        }
        public bool GetAllEmployeeSearch(ref DbConnect DbConn, string sTblname, Dictionary<string, object> param)
        {
            string sSQLString = string.Empty;
            if (param["@SEARCHFOR"].ToString().Trim() == "PR")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {

                    sSQLString= "SELECT * FROM (SELECT EMP_NO,EMP_NAME,NEW_IC,HIRED_DATE,EMP_ALIAS,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    // The wage exclusion is added only when @WAGEQUERY is non-empty. It drops
                    // employees returned by an inner EMPLOYEE query narrowed by that fragment, and
                    // it ends in AND so the date condition that follows still joins on.
                    if (param["@WAGEQUERY"].ToString() != string.Empty) sSQLString += " EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO  FROM EMPLOYEE WHERE EMP_NO<>'' {WAGEQUERY}) AND";
                    sSQLString += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    // PR pages also require a P_HTRX row for @PERIOD, @CYCLE and @ISTRIAL; the
                    // parenthesis before AS EMPLOYEE closes the ranked inner query.
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE))AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    sSQLString =  "SELECT * FROM (SELECT EMP_NO,EMP_NAME,NEW_IC,HIRED_DATE,EMP_ALIAS,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    if (param["@WAGEQUERY"].ToString() != string.Empty) sSQLString += " EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO  FROM EMPLOYEE WHERE EMP_NO<>'' {WAGEQUERY}) AND";
                    sSQLString += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND COMPANYCODE=@COMPANYCODE AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=@PERIOD AND X.CYCLE=@CYCLE AND X.TRIAL_RUN=@ISTRIAL GROUP BY EMPCODE))AS EMPLOYEE WHERE RANK BETWEEN  @START AND @END";
                }

            }
            if (param["@SEARCHFOR"].ToString() == "RS")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE, ";
                    // RS returns a wider column set that includes TERMINATION_DATE and the
                    // organisation codes. It filters with {RS_QUERY}, {SEARCH} and the same test
                    // for a termination after 1900-01-01 and before @LASTDAYOFTHEMONTH.
                    sSQLString = sSQLString + "DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS, ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE WHERE  EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND {SEARCH}  AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE < @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE, ";
                    sSQLString = sSQLString + "DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS, ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE WHERE COMPANYCODE=@COMPANYCODE  AND   EMPLOYEE.EMP_NO <>'' {RS_QUERY} AND {SEARCH}  AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') AND TERMINATION_DATE <  @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }

            }
            if (param["@SEARCHFOR"].ToString() == "LAR")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    sSQLString += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    // LAR returns LAST_PAYMENT_DATE but filters on TERMINATION_DATE: on or after
                    // @STARTDATE, NULL, or 01/01/1900.
                    sSQLString += " (TERMINATION_DATE >= @STARTDATE OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900'))AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    sSQLString += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (TERMINATION_DATE >= @STARTDATE  OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900') AND COMPANYCODE=@COMPANYCODE) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }

            }
            // Pegangan untuk report IR21
            if (param["@SEARCHFOR"].ToString() == "IR21")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    // The \r\n breaks only lay out the text. The filter keeps employees whose
                    // NATIONAL_CODE is not 'SING' and whose termination falls in the inclusive
                    // @FIRSTDAYOFTHEMONTH to @LASTDAYOFTHEMONTH window.
                    sSQLString = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, \r\n COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,\r\n DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS, \r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE \r\n WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} \r\n AND EMPLOYEE.NATIONAL_CODE<>'SING'  AND TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH \r\n AND @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC,\r\n COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE, \r\n DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS,\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK  FROM EMPLOYEE \r\n WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND COMPANYCODE=@COMPANYCODE\r\n AND EMPLOYEE.NATIONAL_CODE<>'SING'  AND TERMINATION_DATE BETWEEN @FIRSTDAYOFTHEMONTH \r\n AND @LASTDAYOFTHEMONTH)AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }

            }
            // An empty or whitespace-only @SEARCHFOR selects the general list: employees whose
            // last payment is on or after @STARTDATE, NULL, or 01/01/1900.
            if (param["@SEARCHFOR"].ToString().Trim() == "")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    sSQLString += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    sSQLString += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (LAST_PAYMENT_DATE >= @STARTDATE";
                    sSQLString += " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')  AND COMPANYCODE=@COMPANYCODE) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }

            }
            if (param["@SEARCHFOR"].ToString() == "P_LORREVEX")
            {
                if (param["@COMPANYCODE"].ToString().ToUpper() == "ALL")
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    sSQLString += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    // P_LORREVEX keeps TERMINATION_DATE strictly after @STARTDATE, NULL, or
                    // 01/01/1900. A termination dated exactly @STARTDATE is excluded here but kept
                    // by LAR's >= test.
                    sSQLString += " (TERMINATION_DATE > @STARTDATE";
                    sSQLString += " OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900'))AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }
                else
                {
                    sSQLString = "SELECT * FROM (SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                    sSQLString += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,EMP_ALIAS,LAST_PAYMENT_DATE,ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK";
                    sSQLString += " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' {QUERY} AND {SEARCH} AND";
                    sSQLString += " (TERMINATION_DATE > @STARTDATE";
                    sSQLString += " OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900')  AND COMPANYCODE=@COMPANYCODE) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                }

            }
            // {WAGEQUERY} is replaced together with its leading space, so the inner wage query
            // reads EMP_NO<>'' followed directly by the fragment, which must supply its own
            // spacing and connector. All four keys must exist in param even when the chosen
            // template lacks the token.
            sSQLString = sSQLString.Replace("{QUERY}", param["@QUERY"].ToString());
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            sSQLString = sSQLString.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            // The check runs on the fully substituted text, so words inside the spliced fragments
            // count as much as the template.
            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                // OpenTable is given a table name rather than a DataTable, so no rows come back
                // through this method's parameters; only the bool is returned.
                bool result = DbConn.OpenTable(sSQLString, sTblname, param);
                if (!result) ErrMsg = DbConn.ErrMsg;
                return result;

            }

        }
        /// <summary>
        /// Returns false when the upper-cased text contains DELETE, INSERT, UPDATE, DROP TABLE or
        /// ALTER TABLE anywhere, and true otherwise. It is a substring test over the whole
        /// statement, so these words count even inside a longer name or a quoted value; text
        /// containing LAST_UPDATE, for example, makes it return false.
        /// </summary>
        protected bool DoCheckInvalidSQL(string query)
        {
            // ToUpper makes the test ignore case, so 'delete' and 'Delete' are matched as well.
            string upperQuery = query.ToUpper();
            if (upperQuery.Contains("DELETE") || upperQuery.Contains("INSERT") || upperQuery.Contains("UPDATE")
                || upperQuery.Contains("DROP TABLE") || upperQuery.Contains("ALTER TABLE"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Lists distinct EMPLOYMT.TENURE_SERV values with their CODE descriptions, using the
        /// EMP_NO and EMP_NAME column names that the employee queries return. EMPLOYEE, EMPLOYMT
        /// and CODE appear in FROM and are joined by the WHERE conditions on EMP_NO and on
        /// CODE.CODE with CATEGORY 'TEN'.
        /// </summary>
        public bool LoadEmployeeByCodeTypeAndTenureService(ref DbConnect DbConn, string sTableName, Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();
            string sSQLString = "  SELECT DISTINCT EMPLOYMT.TENURE_SERV AS EMP_NO,CODE.[DESC] AS EMP_NAME FROM EMPLOYEE,EMPLOYMT,CODE\r\n WHERE EMPLOYEE.EMP_NO<>'' ";
            // The company condition follows the trailing space of the base text, and the next
            // piece starts with its own line break and AND, so the statement is well formed with
            // or without the company filter.
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            { sSQLString += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE"; }
            // Rows are sorted by the CODE description rather than the code. {QUERY} and {SEARCH}
            // follow the same placement rules as in the employee queries.
            sSQLString += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n AND (CODE.CODE=TENURE_SERV AND CODE.CATEGORY='TEN')\r\n AND EMP_NO <>'' {QUERY} AND {SEARCH} \r\n AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO\r\n GROUP BY EMPLOYEE.TENURE_SERV,CODE.[DESC] ORDER BY [DESC]";

            sSQLString = sSQLString.Replace("{QUERY}", param["@QUERY"].ToString());
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            // The @RS_QUERY and @WAGEQUERY replacements find no token in this template, yet both
            // keys are read and must exist in param.
            sSQLString = sSQLString.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            sSQLString = sSQLString.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                // The result goes to DbConn under sTableName; on failure the message is copied
                // into ErrMsg.
                bool result = DbConn.OpenTable(sSQLString, sTableName, param);
                if (!result) ErrMsg = DbConn.ErrMsg;
                return result;

            }
        }
        public bool RowCountPayGroup(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param, bool bIsCheckedShowOnly = false)
        {
            DataTable dt = new DataTable();

            string sSQLString = "SELECT DISTINCT EMPLOYEE.PAY_GROUP AS EMP_NO, EMPLOYEE.PAY_GROUP AS EMP_NAME FROM EMPLOYEE,PayGroupMaster \r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            { sSQLString += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE"; }
            // PayGroupMaster is matched on PAY_GROUP and filtered by @YEAR, so a group with no row
            // for that year is dropped; GROUP BY gives one row per group.
            sSQLString += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') \r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} \r\n AND (PayGroupMaster.PayGroup = EMPLOYEE.PAY_GROUP AND PayGroupMaster.Year = @YEAR) \r\n GROUP BY EMPLOYEE.PAY_GROUP ORDER BY EMPLOYEE.PAY_GROUP";

            sSQLString = sSQLString.Replace("{QUERY}", param["@QUERY"].ToString());
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            sSQLString = sSQLString.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            // A rejection here also goes only to DbConn.ErrMsg.
            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                bool result = DbConn.OpenTable(sSQLString, sTableName, param);
                if (!result) ErrMsg = DbConn.ErrMsg;
                return result;

            }

        }

        public bool GetAllPayGroup(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param, bool bIsCheckedShowOnly = false)
        {
            DataTable dt = new DataTable();

            string sSQLString = "SELECT * FROM (SELECT EMPLOYEE.PAY_GROUP AS EMP_NO, EMPLOYEE.PAY_GROUP AS EMP_NAME,ROW_NUMBER() OVER (ORDER BY EMPLOYEE.PAY_GROUP) AS RANK FROM EMPLOYEE,PayGroupMaster \r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            { sSQLString += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE"; }
            // The grouped query is wrapped as PayGroup because RANK can only be filtered from
            // outside the query that computes it.
            sSQLString += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') \r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} \r\n AND (PayGroupMaster.PayGroup = EMPLOYEE.PAY_GROUP AND PayGroupMaster.Year = @YEAR) \r\n GROUP BY EMPLOYEE.PAY_GROUP) AS PayGroup WHERE RANK BETWEEN @START AND @END ";

            sSQLString = sSQLString.Replace("{QUERY}", param["@QUERY"].ToString());
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            sSQLString = sSQLString.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                bool result = DbConn.OpenTable(sSQLString, sTableName, param);
                if (!result) ErrMsg = DbConn.ErrMsg;
                return result;

            }

        }
        public bool RowCountCodeType(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();
            // The column name is spliced in as text because SQL parameters can carry values but
            // not column names; only names produced by GetFieldNamebyCode reach this position.
            string sSQLString = "\r\n SELECT DISTINCT EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AS EMP_NO,CODE.[DESC] AS EMP_NAME FROM EMPLOYEE,CODE\r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            { sSQLString += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE"; }
            sSQLString += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} \r\n AND (CODE.CODE=EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AND CODE.CATEGORY=@CATEGORY)\r\n GROUP BY EMPLOYEE." + GetFieldNamebyCode(CodeType) + ",CODE.[DESC] ORDER BY [DESC]";

            sSQLString = sSQLString.Replace("{QUERY}", param["@QUERY"].ToString());
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            sSQLString = sSQLString.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());
            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                bool result = DbConn.OpenTable(sSQLString, sTableName, param);
                if (!result) ErrMsg = DbConn.ErrMsg;
                return result;

            }

        }
        public bool GetAllCodeType(ref DbConnect DbConn, string sTableName, string CodeType, Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();
            string sSQLString = "\r\n SELECT * FROM (SELECT EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AS EMP_NO,CODE.[DESC] AS EMP_NAME,ROW_NUMBER() OVER (ORDER BY EMPLOYEE." + GetFieldNamebyCode(CodeType) + ") AS RANK FROM EMPLOYEE,CODE\r\n WHERE EMP_NO<>'' ";
            if (param["@COMPANYCODE"].ToString().ToUpper() != "ALL")
            { sSQLString += "AND EMPLOYEE.COMPANYCODE=@COMPANYCODE"; }
            sSQLString += "\r\n AND (LAST_PAYMENT_DATE >= @STARTDATE\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n AND EMP_NO <>'' {QUERY}  AND {SEARCH} \r\n AND (CODE.CODE=EMPLOYEE." + GetFieldNamebyCode(CodeType) + " AND CODE.CATEGORY=@CATEGORY)\r\n GROUP BY EMPLOYEE." + GetFieldNamebyCode(CodeType) + ",CODE.[DESC]) AS Code WHERE RANK BETWEEN @START AND @END ";

            sSQLString = sSQLString.Replace("{QUERY}", param["@QUERY"].ToString());
            sSQLString = sSQLString.Replace("{SEARCH}", param["@SEARCH"].ToString());
            sSQLString = sSQLString.Replace("{RS_QUERY}", param["@RS_QUERY"].ToString());
            sSQLString = sSQLString.Replace(" {WAGEQUERY}", param["@WAGEQUERY"].ToString());

            if (!DoCheckInvalidSQL(sSQLString))
            {
                DbConn.ErrMsg = "Invalid SQL Query";
                return false;
            }
            else
            {
                bool result = DbConn.OpenTable(sSQLString, sTableName, param);
                if (!result) ErrMsg = DbConn.ErrMsg;
                return result;

            }

        }
        /// <summary>
        /// Maps a code-type key to an EMPLOYEE column name, comparing in upper case so 'dep', 'Dep'
        /// and 'DEP' all give DEPARTMENT_Code. Nineteen of the 22 keys have three letters; SALARY,
        /// PAYGROUP and NRIC are longer. ENO maps to EMP_NO itself. Any unlisted key, including an
        /// empty one, returns an empty string, and a null code throws at the first ToUpper.
        /// </summary>
        private string GetFieldNamebyCode(string code)
        {
            string fieldname = "";
            if (code.ToUpper() == "DEP") { fieldname = "DEPARTMENT_Code"; }
            else if (code.ToUpper() == "CAT") { fieldname = "CATEGORY_CODE"; }
            else if (code.ToUpper() == "CST") { fieldname = "COST_CENTRE_CODE"; }
            else if (code.ToUpper() == "OCU") { fieldname = "OCCUPATION_CODE"; }
            else if (code.ToUpper() == "JOB") { fieldname = "JOB_GRADE_CODE"; }
            else if (code.ToUpper() == "SEC") { fieldname = "SECTION_CODE"; }
            else if (code.ToUpper() == "REL") { fieldname = "RELIGION_CODE"; }
            else if (code.ToUpper() == "RAC") { fieldname = "RACE_CODE"; }
            else if (code.ToUpper() == "GEN") { fieldname = "SEX"; }
            else if (code.ToUpper() == "NAT") { fieldname = "NATIONAL_CODE"; }
            else if (code.ToUpper() == "MAS") { fieldname = "MARITAL_Status"; }
            else if (code.ToUpper() == "PAT") { fieldname = "PAY_TYPE"; }
            else if (code.ToUpper() == "DIV") { fieldname = "DIVISION_CODE"; }
            else if (code.ToUpper() == "SALARY") { fieldname = "SALARY"; }
            else if (code.ToUpper() == "CLS") { fieldname = "CLASSIFICATION_CODE"; }
            else if (code.ToUpper() == "LSC") { fieldname = "LEAVE_SCHEME"; }
            else if (code.ToUpper() == "BEN") { fieldname = "BENEFIT_SCHEME"; }
            else if (code.ToUpper() == "SVS") { fieldname = "GRADE"; }
            else if (code.ToUpper() == "ENO") { fieldname = "EMP_NO"; }
            else if (code.ToUpper() == "PAYGROUP") { fieldname = "PAY_GROUP"; }
            else if (code.ToUpper() == "NRIC") { fieldname = "NEW_IC"; }
            else if (code.ToUpper() == "ETT") { fieldname = "EMP_TYPE"; }
            // Callers place this value directly after 'EMPLOYEE.' in the select, join and group
            // clauses.
            return fieldname;
        }
    }
}
