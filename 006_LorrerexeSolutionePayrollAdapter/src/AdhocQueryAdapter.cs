/*
 * Builds SQL text for ad hoc employee queries and runs it through the caller's DbConnect, which
 * fills the caller's DataTable. GetAllEmployee lists employees as zero-based ROWNO, trimmed CODE
 * and name DESC. GetAllByCode lists the distinct codes and their CODE-table descriptions for one
 * employee attribute chosen by item.sFilterBy. Both limit rows to one company, or to any non-empty
 * company when the code is ALL. Both also keep only employees whose last payment date is on or
 * after item.dFromDate, is null, or equals the fixed date the query names. Each call overwrites
 * sSQL, and on failure copies the connection's message into ErrMsg for the caller to read.
 */
using System;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// This class is the adapter connecting the 
    /// database to adhoc query
    /// </summary>
    /// 
    public class AdhocQueryAdapter
    {
        /// <summary>
        /// Holds the last error text copied from DbConn.ErrMsg. It is only written when a query
        /// fails, so a later success leaves the old message in place.
        /// </summary>
        private string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Result of the last GetAllEmployee call. GetAllByCode uses its own local variable instead
        /// and leaves this unchanged.
        /// </summary>
        protected bool _bResult;
        // Operation Success/Fail
        protected bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }

        /// <summary>
        /// Text of the most recently built query, kept on the instance after the call returns.
        /// </summary>
        protected string _sSQL;
        // SQL String
        protected string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }

        /// <summary>
        /// Doubles each apostrophe so a value can sit inside a single-quoted SQL literal, e.g. it's
        /// becomes it''s. Null passes through and concatenates as empty text.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Get All Employee
        /// </summary>
        /// <returns></returns>
        /// 
        public bool GetAllEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item
                                  , ref DataTable dt)
        {
            // ALL is compared without regard to case; it drops the single-company condition and
            // keeps any non-empty company code. A null sCompanyCode throws here before any query
            // runs.
            if (item.sCompanyCode.ToUpper() != "ALL")
            {
                // ROW_NUMBER minus one numbers rows from zero in EMP_NO order, so the first
                // employee gets ROWNO 0. The date is written month first as MM-dd-yyyy.
                // item.sUquery is appended verbatim after the last WHERE condition, so it has to
                // be empty or a complete condition that continues the clause, such as one
                // beginning with AND.
                sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE, EMP_NAME [DESC]\r\n" +
                       " FROM EMPLOYEE \r\n" +
                       " WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE='" + SqlQuote(item.sCompanyCode) + "' \r\n" +
                       " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                       " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n" +
                       " AND EMP_NO <>'' " + item.sUquery + "\r\n" +
                       " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME\r\n" +
                       " ORDER BY EMP_NO";
            }
            else
            {
                sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE, EMP_NAME [DESC]\r\n" +
                       " FROM EMPLOYEE \r\n" +
                       " WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE<> '' \r\n" +
                       " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                       " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n" +
                       " AND EMP_NO <>'' " + item.sUquery + "\r\n" +
                       " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME\r\n" +
                       " ORDER BY EMP_NO";
            }

            // OpenTable fills dt through the ref parameter and returns whether the query ran.
            bResult = DbConn.OpenTable(sSQL, ref dt);

            // Both branches return the same value; the failure branch only adds the copy of the
            // connection's message.
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        /// <summary>
        /// Get All By Code
        /// </summary>
        /// <returns></returns>
        /// 
        public bool GetAllByCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item
                                , ref DataTable dt)
        {
            // sFilterBy is a three-letter code from a fixed set, each mapped to the EMPLOYEE
            // column holding that attribute. FLV and any unlisted code leave sType empty.
            string sType = "";

            if (item.sFilterBy == "CLS")
                sType = "CLASSIFICATION_CODE";

            else if (item.sFilterBy == "DEP")
                sType = "DEPARTMENT_CODE";

            else if (item.sFilterBy == "CST")
                sType = "COST_CENTRE_CODE";

            else if (item.sFilterBy == "CAT")
                sType = "CATEGORY_CODE";

            else if (item.sFilterBy == "DIV")
                sType = "DIVISION_CODE";

            else if (item.sFilterBy == "OCU")
                sType = "OCCUPATION_CODE";

            else if (item.sFilterBy == "JOB")
                sType = "JOB_GRADE_CODE";

            else if (item.sFilterBy == "SEC")
                sType = "SECTION_CODE";

            else if (item.sFilterBy == "LSC")
                sType = "LEAVE_SCHEME";

            else if (item.sFilterBy == "BEN")
                sType = "BENEFIT_SCHEME";

            else if (item.sFilterBy == "FLV")
                sType = "";

            else if (item.sFilterBy == "TEN")
                sType = "TENURE_SERV";

            else if (item.sFilterBy == "SVS")
                sType = "GRADE";

            else if (item.sFilterBy == "PAT")
                sType = "PAY_TYPE";


            if (item.sCompanyCode.ToUpper() != "ALL")
            {
                // TEN is read from EMPLOYMT, joined to EMPLOYEE on EMP_NO, and matched to CODE
                // rows with category TEN, because tenure is not taken from an EMPLOYEE column.
                if (item.sFilterBy == "TEN")
                {
                    sSQL = "SELECT DISTINCT EMPLOYMT.TENURE_SERV AS CODE,CODE.[DESC] FROM EMPLOYEE,EMPLOYMT,CODE\r\n" +
                           " WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.COMPANYCODE='" + SqlQuote(item.sCompanyCode) + "'\r\n" +
                           " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                           " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n" +
                           " AND (CODE.CODE=TENURE_SERV AND CODE.CATEGORY='TEN')\r\n" +
                           " AND EMP_NO <>'' " + item.sUquery + "\r\n" +
                           " AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO\r\n" +
                           " GROUP BY EMPLOYMT.TENURE_SERV,CODE.[DESC] ORDER BY [DESC]";

                }
                else
                {
                    // For every other code, the CODE table category is the filter code itself. For
                    // DEP, EMPLOYEE.DEPARTMENT_CODE is joined to CODE rows whose CATEGORY is
                    // 'DEP', giving one row per distinct code with its description, sorted by
                    // description.
                    sSQL = "\r\n" +
                           " SELECT DISTINCT EMPLOYEE." + sType + " AS CODE,CODE.[DESC] FROM EMPLOYEE,CODE\r\n" +
                           " WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE='" + SqlQuote(item.sCompanyCode) + "' \r\n" +
                           " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                           " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n" +
                           " AND EMP_NO <>'' " + item.sUquery + "\r\n" +
                           " AND (CODE.CODE=EMPLOYEE." + sType + " AND CODE.CATEGORY='" + SqlQuote(item.sFilterBy) + "')\r\n" +
                           " GROUP BY EMPLOYEE." + sType + ",CODE.[DESC] ORDER BY [DESC]";
                }

            }
            else
            {
                // Same two query shapes as above, with the company condition relaxed to any
                // non-empty company code.
                if (item.sFilterBy == "TEN")
                {
                    sSQL = "SELECT DISTINCT EMPLOYMT.TENURE_SERV AS CODE,CODE.[DESC] FROM EMPLOYEE,EMPLOYMT,CODE\r\n" +
                           " WHERE EMPLOYEE.EMP_NO<>'' AND EMPLOYEE.COMPANYCODE<>''\r\n" +
                           " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                           " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n" +
                           " AND EMP_NO <>'' " + item.sUquery + "\r\n" +
                           " AND (CODE.CODE=TENURE_SERV AND CODE.CATEGORY='TEN')\r\n" +
                           " AND EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO\r\n" +
                           " GROUP BY EMPLOYMT.TENURE_SERV,CODE.[DESC] ORDER BY [DESC]";
                }
                else
                {
                    sSQL = "\r\n" +
                           " SELECT DISTINCT EMPLOYEE." + sType + " AS CODE,CODE.[DESC] FROM EMPLOYEE,CODE\r\n" +
                           " WHERE EMP_NO<>'' AND EMPLOYEE.COMPANYCODE<>'' \r\n" +
                           " AND (LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                           " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n" +
                           " AND EMP_NO <>'' " + item.sUquery + "\r\n" +
                           " AND (CODE.CODE=EMPLOYEE." + sType + " AND CODE.CATEGORY='" + SqlQuote(item.sFilterBy) + "')\r\n" +
                           " GROUP BY EMPLOYEE." + sType + ",CODE.[DESC] ORDER BY [DESC]";
                }
            }


            // On success dt holds CODE and DESC columns; on failure the connection's message is
            // copied to ErrMsg.
            bool bOk = DbConn.OpenTable(sSQL, ref dt);

            if (!bOk)
            {
                sErrMsg = DbConn.ErrMsg;
                return bOk;
            }
            else
                return bOk;
        }

        // End of class;
    }
}
