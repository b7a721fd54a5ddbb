/*
 * Runs SQL against the payroll database through DbConnect and hands back DataTables, single
 * looked-up values, "PASSED"/error strings or filled drop-down lists for report and selection
 * pages. Most methods open their own DbConnect from a DbToken, which GetDataConnToken usually
 * builds from appSettings and the session. They then call OpenTable or ExecuteNonQuery, read the
 * named table out of dbDataSet, and clear and close the connection. Many queries are scoped by the
 * current period, country and company code taken from the LoginToken and EPayrollToken session
 * objects, and an empty country falls back to "SINGAPORE". FillDataSetForReport and UpdateQuery2
 * reuse a DbConnect kept in session under "CPF_DbConn" when one is there and leave it open.
 * Methods taking a ref DbConnect work on a connection the caller opened and leave closing to the
 * caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Every method is static and reads its inputs from arguments, the ASP.NET session or
    /// appSettings, so no call order is needed beyond the session tokens existing. Methods that
    /// cast Session["LoginToken"] or Session["EPayrollToken"] throw if those entries are missing.
    /// </summary>
    public class csReportFlex
    {
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return this.sErrMsg; }
            set { this.sErrMsg = value; }
        }

        /// <summary>
        /// Doubles every single quote so the value can be placed between '...' in SQL text without
        /// closing the literal early; for example it's becomes it''s. A null value becomes an empty
        /// string, which gives the literal ''.
        /// </summary>
        private static string SqlQuote(string value)
        {
            if (value == null)
                return "";
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a possibly dotted name into a bracket-quoted identifier, one part at a time.
        /// Example: "dbo.[My]]Col]" splits into "dbo" and "[My]]Col]". The second part loses its
        /// outer brackets and is unescaped to My]Col, then every ] is doubled again, giving
        /// "[dbo].[My]]Col]". Null or empty input yields "[]", and a dot inside a bracketed part is
        /// still treated as a separator.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            string[] parts = (name ?? "").Trim().Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // Strips one existing outer bracket pair and undoes its ]] escaping, so input that
                // is already quoted is not wrapped a second time.
                if (part.StartsWith("[") && part.EndsWith("]") && part.Length >= 2)
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Normalises a sort direction so that only the keyword ASC or DESC ever reaches an ORDER
        /// BY clause. Only "DESC" or "DESCENDING", trimmed and in any case, gives DESC; everything
        /// else, including null and empty, gives ASC.
        /// </summary>
        private static string SortOrder(string direction)
        {
            string dir = (direction ?? "").Trim().ToUpper();
            if (dir == "DESC" || dir == "DESCENDING")
                return "DESC";
            return "ASC";
        }

        /// <summary>
        /// Asks the database function dbo.udf_getDaysInMonth for the first day of the given period.
        /// The day is formed by appending "01" to the period string, so the period must already be
        /// in the year-and-month form that function accepts. The query goes through
        /// FillDataSetForReport, so it may run on the session-held connection. The method returns 0
        /// if no row comes back.
        /// </summary>
        public static int GetDaysInMonth(string period)
        {
            DbToken dbToken = new DbToken();
            dbToken = GetDataConnToken();
            string date1 = period + "01";
            int DayMth = 0;

            // The period is quoted with SqlQuote before it is embedded. The TOP 1 query returns
            // one row, so the loop assigns DayMth at most once.
            DataTable pb = FillDataSetForReport(dbToken, "Select top 1 dbo.udf_getDaysInMonth( '" + SqlQuote(date1) + "') as DayMth ", "TBLDAYS");
            foreach (DataRow dr in pb.Rows)
            {
                DayMth = Convert.ToInt32(dr["DayMth"].ToString().TrimEnd());
            }

            return DayMth;

        }
        /// <summary>
        /// Loads every CODE row of the given CATEGORY, highest ID first, into table sTableName on
        /// the caller's open connection, and returns OpenTable's success flag. The caller reads the
        /// rows from DbConn.dbDataSet and keeps ownership of the connection.
        /// </summary>
        public static bool GetCodeByCodeTypeDisplay(ref DbConnect DbConn, string sTblName, string CATEGORY)
        {

            System.Collections.Generic.Dictionary<string, Object> parameters = new System.Collections.Generic.Dictionary<string, Object>();

            parameters.Add(DbConn.ParamSyntax + "CATEGORY", CATEGORY);

            // The category reaches the SQL only as a quoted literal, escaped by SqlQuote.
            string selectSql = "SELECT CODE.* FROM CODE WHERE CATEGORY= '" + SqlQuote(CATEGORY) + "' ORDER BY ID DESC" ;

            bool boolret = DbConn.OpenTable(selectSql, sTblName);
            return boolret;
        }

        /// <summary>
        /// Opens a raw SqlConnection and returns a live reader built with
        /// CommandBehavior.CloseConnection, so closing or disposing the reader is what closes the
        /// connection. The caller must do that, or the connection stays open.
        /// </summary>
        public static SqlDataReader SqlReadData(string connstr, string strsql, string TblName)
        {
            SqlConnection sqlConnection1 = new SqlConnection();

            sqlConnection1.ConnectionString = connstr;
            sqlConnection1.Open();
            SqlCommand command = new SqlCommand(strsql, sqlConnection1);
            SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);

            return reader;
        }
        /// <summary>
        /// Opens a new DbConnect and runs the query into TblName. It returns false when the
        /// connection cannot be opened, and otherwise returns OpenTable's result.
        /// </summary>
        public static bool OpenTable(DbToken dbToken, string strsql, string TblName)
        {

            bool boolret = false;
            DbConnect DbConn = new DbConnect();
            DataTable QueryTable = new DataTable();
            QueryTable = null;
            if (!DbConn.OpenConnection(dbToken))
            {
                QueryTable = null;
                return boolret;
            }
            boolret = DbConn.OpenTable(strsql, TblName);
            return boolret;
        }

        /// <summary>
        /// Returns the filled table, or null when either the connection or the query fails. Unlike
        /// FillGrid, it closes the connection without clearing dbDataSet, so the returned table is
        /// still a member of that DataSet.
        /// </summary>
        public static DataTable FillData(DbToken dbToken, string strsql, string TblName)
        {
            DbConnect DbConn = new DbConnect();
            DataTable QueryTable = new DataTable();
            QueryTable = null;

            if (!DbConn.OpenConnection(dbToken))
            {
                QueryTable = null;
                return QueryTable;
            }

            bool boolret = DbConn.OpenTable(strsql, TblName);
            if (!boolret)
            {
                DbConn.CloseConnection();
                QueryTable = null;
                return QueryTable;
            }


            QueryTable = DbConn.dbDataSet.Tables[TblName];
            DbConn.CloseConnection();

            return QueryTable;
        }


        /// <summary>
        /// Returns the first value of fieldName from TblName under the raw WHERE text strCond,
        /// trimmed at the end. fieldName, TblName and strCond go into the SQL verbatim, so the
        /// caller must pass valid SQL fragments and quote any literals. "NOT PASSED" signals that
        /// the connection or the query failed. An empty string means the query ran but found no
        /// row.
        /// </summary>
        public static string DlookUpStr2(DbToken dbToken, string fieldName, string TblName, string strCond)
        {
            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            string DlookUpStr2 = "NOT PASSED";
            // The working table is named from the field and table names, so the same lookup
            // arguments always reuse the same DataSet table name.
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select top 1  " + fieldName + " as FldResult from " + TblName + " Where " + strCond;

            if (!DbConn.OpenConnection(dbToken))
            {
                return DlookUpStr2;
            }
     
            bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpStr2;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                DlookUpStr2 = dr["FldResult"].ToString().TrimEnd();
            }
            // Converting the sentinel to "" here is what separates a query that found no match
            // from a query that failed. As a side effect, a stored value that is literally "NOT
            // PASSED" also comes back as "".
            if (DlookUpStr2 == "NOT PASSED")
                DlookUpStr2 = "";

            // Tables.Clear runs before Reset, Clear and Dispose. The looked-up value was already
            // copied into a local, so this teardown cannot affect the result.
            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();
            return DlookUpStr2;
        }
        /// <summary>
        /// Integer form of the lookup. It returns -99999999 on a connection or query failure, when
        /// no row matches, or when the value is NULL, so callers must test for that number rather
        /// than for 0.
        /// </summary>
        public static int DlookUpInt2(DbToken dbToken, string fieldName, string TblName, string strCond)
        {

            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            int DlookUpInt2 = -99999999;
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select top 1 " + fieldName + " as FldResult from " + TblName + " Where " + strCond;

            if (!DbConn.OpenConnection(dbToken))
            {
                return DlookUpInt2;
            }

            bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpInt2;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                if (dr["FldResult"] != DBNull.Value) DlookUpInt2 = Convert.ToInt32(dr["FldResult"]);
            }

            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();
            return DlookUpInt2;


        }
        /// <summary>
        /// Decimal lookup without TOP 1. Every matching row is read and the last non-NULL value
        /// wins. 99999.99, a positive number, comes back on failure, when no row matches, or when
        /// every value is NULL.
        /// </summary>
        public static decimal DlookUpDec2(DbToken dbToken, string fieldName, string TblName, string strCond)
        {

            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            decimal DlookUpDec2 = Convert.ToDecimal(99999.99);
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select " + fieldName + " as FldResult from " + TblName + " Where " + strCond;

            if (!DbConn.OpenConnection(dbToken))
            {
                return DlookUpDec2;
            }

            bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpDec2;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                if (dr["FldResult"] != DBNull.Value) DlookUpDec2 = Convert.ToDecimal(dr["FldResult"]);
            }

            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();
            return DlookUpDec2;

        }
        /// <summary>
        /// Double lookup with the same shape as DlookUpDec2: there is no TOP 1, the last non-NULL
        /// row wins, and -99999.99 is returned on failure, when nothing matches, or when every
        /// value is NULL.
        /// </summary>
        public static double DlookUpDbl2(DbToken dbToken, string fieldName, string TblName, string strCond)
        {

            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            double DlookUpDbl2 = -99999.99;
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select " + fieldName + " as FldResult from " + TblName + " Where " + strCond;

            if (!DbConn.OpenConnection(dbToken))
            {
                return DlookUpDbl2;
            }

            bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpDbl2;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                if (dr["FldResult"] != DBNull.Value) DlookUpDbl2 = Convert.ToDouble(dr["FldResult"]);
            }

            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();

            return DlookUpDbl2;


        }
        /// <summary>
        /// Date lookup. The fallback date is produced by ConvertUtil.ConvertObjToDateTime from the
        /// literal below and is returned on failure or when nothing matches. Unlike the numeric
        /// lookups, a NULL field is not skipped: it is passed to ConvertObjToDateTime as is, and
        /// with several matching rows the last one decides.
        /// </summary>
        public static DateTime DlookUpDate2(DbToken dbToken, string fieldName, string TblName, string strCond)
        {

            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            DateTime DlookUpDate2 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime("1899-12-31");
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select " + fieldName + " as FldResult from " + TblName + " Where " + strCond;

            if (!DbConn.OpenConnection(dbToken))
            {
                return DlookUpDate2;
            }

            bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpDate2;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                DlookUpDate2 = Lorrerex.DataUtil.ConvertUtil.ConvertObjToDateTime(dr["FldResult"]); 
            }

            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();
            return DlookUpDate2;


        }

        /// <summary>
        /// Returns the first matching value, trimmed at the end, or "" in every other case. The
        /// empty string covers a connection failure, a query failure and a query that found no row,
        /// so callers cannot tell these apart. Use DlookUpStr2 when they must be told apart.
        /// </summary>
        public static string DlookUpStr(DbToken dbToken, string fieldName, string TblName, string strCond)
        {
            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            string DlookUpStr = "";
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select top 1  " + fieldName + " as FldResult from " + TblName + " Where " + strCond;

                if (!DbConn.OpenConnection(dbToken))
                {
                    return DlookUpStr;
                }

             bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpStr;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                DlookUpStr = dr["FldResult"].ToString().TrimEnd();
            }
            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();

            return DlookUpStr;
        }
        /// <summary>
        /// Counts the distinct values of fieldName among the rows matching strCond. COUNT ignores
        /// NULLs and an aggregate without GROUP BY always returns one row, so no match gives 0. A
        /// connection or query failure also returns 0.
        /// </summary>
        public static int DlookUpCountInt(DbToken dbToken, string fieldName, string TblName, string strCond)
        {

            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            int DlookUpCountInt = 0;
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select count(Distinct " + fieldName + " ) as FldResult from " + TblName + " Where " + strCond;
            if (!DbConn.OpenConnection(dbToken))
            {
                return DlookUpCountInt;
            }


            bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpCountInt;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                DlookUpCountInt = Convert.ToInt32(dr["FldResult"]);
            }

                DbConn.dbDataSet.Tables.Clear();
                DbConn.dbDataSet.Reset();
                DbConn.dbDataSet.Clear();
                DbConn.dbDataSet.Dispose();
                DbConn.CloseConnection();
                DbConn.Dispose();
            return DlookUpCountInt;

        }
        /// <summary>
        /// Sums fieldName over the rows matching strCond. Isnull replaces each NULL with 0 before
        /// summing, so NULL values add nothing to the total. A connection or query failure returns
        /// 0.
        /// </summary>
        public static decimal DlookUpSum(DbToken dbToken, string fieldName, string TblName, string strCond)
        {

            DbConnect DbConn = new DbConnect();
            DataTable RetTable = new DataTable();
            decimal DlookUpSum = default(decimal);
            string TblString = "TblLookup" + fieldName + TblName;
            string selectSql = "Select Sum(Isnull( " + fieldName + ",0) ) as FldResult from " + TblName + " Where " + strCond;

            if (!DbConn.OpenConnection(dbToken))
            {
                return DlookUpSum;
            }

            bool boolret = DbConn.OpenTable(selectSql, TblString);
            if (!boolret)
            {
                return DlookUpSum;
            }
            RetTable = DbConn.dbDataSet.Tables[TblString];

            foreach (DataRow dr in RetTable.Rows)
            {
                DlookUpSum = Convert.ToDecimal(dr["FldResult"]);
            }
            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();
            return DlookUpSum;
        }

        /// <summary>
        /// Runs a report query and returns its table, or null when opening or querying fails. If
        /// Session["CPF_DbConn"] holds a DbConnect, that object is used and only reopened when its
        /// dbConn is null. The OpenConnection result on that path is not checked. Otherwise a fresh
        /// connection is opened for this call and torn down at the end.
        /// </summary>
        public static DataTable FillDataSetForReport(DbToken dbToken, string strsql, string TblName)
        {
            DataTable RetTable = new DataTable();
            DataTable QueryTable = new DataTable();
            DbConnect DbConn=null;
            if (System.Web.HttpContext.Current.Session["CPF_DbConn"] != null &&
                    System.Web.HttpContext.Current.Session["CPF_DbConn"] != "")
            {
                DbConn = System.Web.HttpContext.Current.Session["CPF_DbConn"] as DbConnect;
                if (DbConn.dbConn == null)
                {
                    DbConn.OpenConnection(dbToken);
                }
            }
            else
            {
                // DbConn is always null at this point, so this branch always builds a new
                // connection.
                if (DbConn == null)
                {
                    DbConn = new DbConnect();
                    if (!DbConn.OpenConnection(dbToken))
                    {
                        QueryTable = null;
                        return QueryTable;
                    }
                }
            }


            bool boolret = DbConn.OpenTable(strsql, TblName);
            if (!boolret)
            {
                QueryTable = null;
                return QueryTable;
            }

            RetTable = DbConn.dbDataSet.Tables[TblName];

     
            // The table is taken before the teardown below. Tables.Clear detaches it from the
            // DataSet first, so the later Reset and Clear act on an empty DataSet and the returned
            // table keeps its rows; running Clear first would empty the table.
            QueryTable = RetTable;

            // Only a connection created by this call is closed. A session-held connection stays
            // open for later calls and keeps its DataSet.
            if (System.Web.HttpContext.Current.Session["CPF_DbConn"] == null ||
                    System.Web.HttpContext.Current.Session["CPF_DbConn"] == "")
            {
                DbConn.dbDataSet.Tables.Clear();
                DbConn.dbDataSet.Reset();
                DbConn.dbDataSet.Clear();
                DbConn.dbDataSet.Dispose();
                DbConn.CloseConnection();
                DbConn.Dispose();
            }
            return QueryTable;
        }

        /// <summary>
        /// Builds a one-row company header table for reports and returns it, or null on failure. It
        /// joins companies, STATUTORY, Companies_Countries and Addresses for the session company
        /// and country, address type 'C' and statutory type acctype. It adds a Period label made
        /// from the month name of the period's first day and the period's first four characters. It
        /// also adds REFNO as TransValue followed by the company name in parentheses, trimmed
        /// address lines, and ADDR3 with the postal code appended in parentheses when one exists.
        /// </summary>
        public static DataTable GetCompanyInfoCPFinTable(DbToken dbToken, string acctype, string TblName)
        {
            DbConnect DbConn = new DbConnect();
            DataTable retTable = new DataTable();
            DataTable QueryTable = new DataTable();

            if (!DbConn.OpenConnection(dbToken))
            {
                QueryTable = null;
                return QueryTable;
            }

            // The period must have at least four characters, because Substring(0, 4) below takes
            // the year from it and throws on shorter strings.
            string Period = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
          
            string Country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
 
            string stcompanycode;
            stcompanycode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();

            if (Country == "")
                Country = "SINGAPORE";
            string selectSql = " select top 1 companies.*, Upper(DateName(mm, cast('" + Period.ToString().TrimEnd() + "01' as DateTime) ) + space(1) + '" + Period.Substring(0, 4) + "'  )  as Period, TransValue + ' (' + isnull(CompanyName,'')  + ') ' as REFNO "+
            ", rtrim(companyname) as company, "+
            "rtrim(Address1) as CADDR1, " +
            "rtrim(Address2) as CADDR2, " +
            "rtrim(Address3) as CADDR3, "+
            "case when (isnull(POSTAL,'') <> '') then rtrim(Address3) + ' ('+ rtrim(POSTAL) + ')' else Address3 end as ADDR3"+
            " from companies, STATUTORY, Companies_Countries, Addresses  Where AddressType='C'  and Addresses.CompanyCode=Companies.CompanyCode and Addresses.Country=Companies_Countries.Country and companies.CompanyCode=Companies_Countries.CompanyCode and Companies_Countries.Country='" + Country + "' and companies.COMPANYCODE=STATUTORY.COMPANYCODE and TRANSTYPE='" + SqlQuote(acctype) + "'" +

            " AND addresses.COMPANYCODE = '" + stcompanycode + "'";
            //For Company Info For Report

            bool boolret = DbConn.OpenTable(selectSql, TblName);
            // On a failed query the method returns null without calling CloseConnection, unlike
            // the success path below.
            if (!boolret)
            {
                QueryTable = null;
                return QueryTable;
            }
            // As in FillDataSetForReport, Tables.Clear runs first in the teardown below, so the
            // returned table keeps its rows.
            retTable = DbConn.dbDataSet.Tables[TblName];

            QueryTable = retTable;

            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();

            return QueryTable;

        }

        /// <summary>
        /// Returns a one-column table UserID holding the session user id in upper case. The id is
        /// selected as a literal from companies with TOP 1, so the table has one row when companies
        /// has any rows and none otherwise.
        /// </summary>
        public static DataTable GetUserLogoninTable(DbToken dbToken, string TblName)
        {
            DbConnect DbConn = new DbConnect();
            DataTable retTable = new DataTable();
            DataTable QueryTable = new DataTable();

            if (!DbConn.OpenConnection(dbToken))
            {
                QueryTable = null;
                return QueryTable;
            }

            string stUserKeylogin = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // The user id is embedded between quotes without passing through SqlQuote.
            string selectSql = "select top 1 '" + stUserKeylogin + "' as UserID from companies ";


            bool boolret = DbConn.OpenTable(selectSql, TblName);
            if (!boolret)
            {
                QueryTable = null;
                return QueryTable;
            }

            retTable = DbConn.dbDataSet.Tables[TblName];
            QueryTable = retTable;

            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();

             return QueryTable;

        }


        /// <summary>
        /// Looks up one statutory field for account number accno of type acctype in the session
        /// country. It first tries company-specific STATUTORY rows (COMPANYCODE &lt;&gt; 'ALL').
        /// When none exist, it retries with the shared 'ALL' rows. The value is returned trimmed;
        /// "NOT PASSED" means a failure, or that neither query found a row.
        /// </summary>
        public static string GetCompanyInfoCPF2(DbToken dbToken, bool bWithTrans, string sTableName, string accno, string acctype, string fldname)
        {
            DbConnect DbConn = new DbConnect();

            string retstr = "NOT PASSED";
            if (!DbConn.OpenConnection(dbToken))
            {
                return retstr;
            }

            string Period = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string Country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (Country == "")
                Country = "SINGAPORE";

            // fldname is bracket-quoted by QuoteIdentifier in the SQL. The row is later read back
            // by the raw fldname, so the name should be a plain column name for the two to match.
            string selectSql = " SELECT TOP 1 " + QuoteIdentifier(fldname) + " FROM COMPANIES, STATUTORY, COMPANIES_COUNTRIES " +
            " WHERE COMPANIES.COMPANYCODE=COMPANIES_COUNTRIES.COMPANYCODE AND COMPANIES_COUNTRIES.COUNTRY='" + Country + "'" +
            " AND COMPANIES.COMPANYCODE=STATUTORY.COMPANYCODE AND TRANSTYPE='" + SqlQuote(acctype) + "' AND TRANSVALUE='" + SqlQuote(accno) + "'" +
            " AND STATUTORY.COMPANYCODE <> 'ALL'";

            bool boolret = DbConn.OpenTable(selectSql, bWithTrans, sTableName);
            if (!boolret)
            {
                DbConn.CloseConnection();
                DbConn.Dispose();
                return retstr;
            }

            if (DbConn.dbDataSet.Tables[sTableName].Rows.Count == 0)
            {
                // The empty first result is removed from the DataSet before the fallback query
                // refills sTableName, so the loop below reads only the fallback's rows.
                DbConn.dbDataSet.Tables.Remove(sTableName);
                DbConn.dbDataSet.AcceptChanges();

                selectSql = " SELECT TOP 1 " + QuoteIdentifier(fldname) + " FROM COMPANIES, STATUTORY, COMPANIES_COUNTRIES " +
                " WHERE COMPANIES.COMPANYCODE=COMPANIES_COUNTRIES.COMPANYCODE AND COMPANIES_COUNTRIES.COUNTRY='" + Country + "'" +
                " AND COMPANIES.COMPANYCODE=STATUTORY.COMPANYCODE AND TRANSTYPE='" + SqlQuote(acctype) + "' AND TRANSVALUE='" + SqlQuote(accno) + "'" +
                " AND STATUTORY.COMPANYCODE = 'ALL'";

                boolret = DbConn.OpenTable(selectSql, bWithTrans, sTableName);
            }

            foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
            {
                retstr = dr[fldname].ToString().TrimEnd();
            }

            // A failed fallback query overrides any value read above and reports "NOT PASSED".
            if (!boolret)
                retstr = "NOT PASSED";

            DbConn.CloseConnection();
            DbConn.Dispose();
            return retstr;

        }

        /// <summary>
        /// Same flow as FillData, but the DataSet is torn down before returning. Because
        /// Tables.Clear detaches the table first, the returned table keeps its rows. It returns
        /// null when the connection or query fails.
        /// </summary>
        public static DataTable FillGrid(DbToken dbToken, string strsql, string TblName)
        {

             DbConnect DbConn = new DbConnect();
             DataTable QueryTable = new DataTable(); QueryTable = null;
            DataTable retTable = new DataTable();


            if (!DbConn.OpenConnection(dbToken))
            {
                QueryTable = null;
                return QueryTable;
            }

            bool boolret = DbConn.OpenTable(strsql, TblName);
            if (!boolret)
            {
                QueryTable = null;
                return QueryTable;
            }

            retTable = DbConn.dbDataSet.Tables[TblName];
            QueryTable = retTable;

            DbConn.dbDataSet.Tables.Clear();
            DbConn.dbDataSet.Reset();
            DbConn.dbDataSet.Clear();
            DbConn.dbDataSet.Dispose();
            DbConn.CloseConnection();
            DbConn.Dispose();



            return QueryTable;
        }
        /// <summary>
        /// Fills ddltype with statutory code types ordered by description, on the caller's open
        /// connection. Each item shows CODEDESC and carries the trimmed CODE as its value. The
        /// method returns "PASSED" or the connection's ErrMsg, and leaves the list unchanged on
        /// failure.
        /// </summary>
        public static string FillddlAccountType(ref DbConnect DbConn, bool bWithTrans, string sTableName, System.Web.UI.WebControls.DropDownList ddltype)
        {
            string Period = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string selectSql = "select distinct CODE,CODEDESC from STATUTORY_CODES "+
            " order by CODEDESC ";

            bool boolret = DbConn.OpenTable(selectSql, bWithTrans, sTableName);
            string FillddlAccountType = "PASSED";
            if (!boolret)
                FillddlAccountType = DbConn.ErrMsg;
            if (FillddlAccountType == "PASSED")
            {
                int ctr = 0;
                ddltype.Items.Clear();
                // Rows are read from the table named "TYPECODE", not from sTableName, so callers
                // must pass "TYPECODE" as sTableName for the list to show this query's result.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TYPECODE"].Rows)
                {
                        ddltype.Items.Add(dr["CODEDESC"].ToString());
                        // ctr is the index of the item just added, which lets the value be set on
                        // that item right after its text is added.
                        ddltype.Items[ctr].Value = dr["CODE"].ToString().TrimEnd();
                    ctr += 1;
                }
            }
            return FillddlAccountType;
        }


        /// <summary>
        /// Runs a TOP 1 select of fldname for the session country and statutory type acctype into
        /// sTableName on the caller's connection. It returns only "PASSED" or "NOT PASSED"; the
        /// value itself is left in DbConn.dbDataSet for the caller to read. fldname goes into the
        /// SQL unquoted, so it may be any select-list expression.
        /// </summary>
        public static string GetCompanyInfoCPF(ref DbConnect DbConn, bool bWithTrans, string sTableName, string acctype, string fldname)
        {
            string Period = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string Country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (Country == "")
                Country = "SINGAPORE";

            string ComCode;
            ComCode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            string selectSql = " select top 1 " + fldname + " from companies, STATUTORY, Companies_Countries " +
            " Where companies.CompanyCode=Companies_Countries.CompanyCode and Companies_Countries.Country='" + Country + "'" +
            " and companies.COMPANYCODE=STATUTORY.COMPANYCODE and TRANSTYPE='" + SqlQuote(acctype) + "' ";

            bool boolret = DbConn.OpenTable(selectSql, bWithTrans, sTableName);
            string GetCompanyInfoCPF = "PASSED";
            if (!boolret)
                GetCompanyInfoCPF = "NOT PASSED";

            return GetCompanyInfoCPF;

        }


        /// <summary>
        /// Returns the ProfileCode row for the session company and country from Companies_Countries
        /// via DlookUpStr. The result is "" when no such row exists or the lookup fails.
        /// </summary>
        public static string ProfileCodePayPara1()
        {
            DbToken dbToken = new DbToken();
            dbToken = GetDataConnToken();

            string stcompanycode2;
            stcompanycode2 = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            string Country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (Country == "")
                Country = "SINGAPORE";

            string retdesc = DlookUpStr(dbToken, "ProfileCode", "Companies_Countries", "CompanyCode='" + stcompanycode2 + "' and Country='" + Country + "' ");

            return retdesc;

        }


        /// <summary>
        /// Returns the name of the session company via DlookUpStr, or "" when it is not found or
        /// the lookup fails.
        /// </summary>
        public static string GetCompanyNameLogon()
        {
            DbToken dbToken = new DbToken();
            dbToken = GetDataConnToken();

            string stcompanycode;
            stcompanycode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            string Country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (Country == "")
                Country = "SINGAPORE";

            string retdesc = DlookUpStr(dbToken, "CompanyName", "Companies", "CompanyCode='" + stcompanycode + "' ");

            return retdesc;

        }

        /// <summary>
        /// Same lookup as the parameterless overload, but for an explicit company code, which is
        /// escaped with SqlQuote before being embedded.
        /// </summary>
        public static string GetCompanyNameLogon(string CompanyCode)
        {
            DbToken dbToken = new DbToken();
            dbToken = GetDataConnToken();

            string stcompanycode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            string retdesc = DlookUpStr(dbToken, "CompanyName", "Companies", "CompanyCode='" + SqlQuote(CompanyCode) + "' ");

            return retdesc;

        }

        /// <summary>
        /// Fills ddlAccNo with the distinct TRANSVALUE account numbers of type acctype for the
        /// session company and country, in ascending order. Each item's text is the raw value and
        /// its value is the trimmed one. The method returns "PASSED" or the connection's ErrMsg.
        /// </summary>
        public static string FillddlAccountNo(ref DbConnect DbConn, bool bWithTrans, string sTableName, string acctype, System.Web.UI.WebControls.DropDownList ddlAccNo)
        {
            string Period = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string Country = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (Country == "")
                Country = "SINGAPORE";

            string stcompanycode3;
            stcompanycode3 = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            string selectSql = "select distinct TRANSVALUE from STATUTORY where TRANSTYPE='" + SqlQuote(acctype) + "'  and CompanyCode='" + stcompanycode3 + "' and Country='" + Country + "'  order by TRANSVALUE ";

            bool boolret = DbConn.OpenTable(selectSql, bWithTrans, sTableName);

             string FillddlAccountNo = "PASSED";
            if (!boolret)
                FillddlAccountNo = DbConn.ErrMsg;
            if (FillddlAccountNo == "PASSED")
            {
                int ctr = 0;
                ddlAccNo.Items.Clear();
                // Rows are read from the table named "TBLACCNO", so callers must pass that name as
                // sTableName for this query's rows to reach the list.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TBLACCNO"].Rows)
                {
                    ddlAccNo.Items.Add(dr["TRANSVALUE"].ToString());
                    ddlAccNo.Items[ctr].Value = dr["TRANSVALUE"].ToString().TrimEnd();
                    ctr += 1;
                }
            }
            return FillddlAccountNo;

        }


        /// <summary>
        /// Selects at most one company that has a STATUTORY row for the given account number and
        /// type and also has P_HTRX rows for the session period. Because of TOP 1, the sort column
        /// and direction decide which single company comes back. The row is left in the caller's
        /// DataSet under sTableName, and the method returns "PASSED" or ErrMsg.
        /// </summary>
        public static string OpenCompanyCPFSorting(ref DbConnect DbConn, bool bWithTrans, string sSortField, string sSortDirect, string sTableName, string AccountNo, string TransType)
        {

            string Period = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

            // The sort field passes through QuoteIdentifier and the direction through SortOrder,
            // so only a bracketed identifier and ASC or DESC reach the ORDER BY.
            string selectSql = "select top 1 CompanyCode,CompanyName from Companies Where CompanyCode in (Select COMPANYCODE from STATUTORY Where TRANSVALUE='" + SqlQuote(AccountNo) + "' and TransType='" + SqlQuote(TransType) + "' ) " +
                 " and CompanyCode in (Select company from P_HTRX Where Period='" + Period + "' ) "+
                 " order by " + QuoteIdentifier(sSortField) + " " + SortOrder(sSortDirect);

            bool boolret = DbConn.OpenTable(selectSql, bWithTrans, sTableName);
            string OpenCompanyCPFSorting = "PASSED";
            if (!boolret)
                OpenCompanyCPFSorting = DbConn.ErrMsg;

            return OpenCompanyCPFSorting;

        }
        /// <summary>
        /// Same selection as OpenCompanyCPFSorting, narrowed by CompanyCode LIKE '%' + likesearch.
        /// With the wildcard only in front, the search matches codes that end with the text: "01"
        /// matches "AB01" but not "01AB". An empty search matches every non-null code.
        /// </summary>
        public static string OpenCompanyCPFFilterSorting(ref DbConnect DbConn, bool bWithTrans, string sSortField, string sSortDirect, string sTableName, string AccountNo, string TransType, string likesearch)
        {
           
            string Period = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string selectSql = "select top 1 CompanyCode,CompanyName from Companies Where CompanyCode in (Select COMPANYCODE from STATUTORY Where TRANSVALUE='" + SqlQuote(AccountNo) + "' and TransType='" + SqlQuote(TransType) + "')" +
                 "   and CompanyCode in (Select company from P_HTRX Where Period='" + Period + "')" +
                 "   and CompanyCode like '%" + SqlQuote(likesearch) + "' "+
                 " order by " + QuoteIdentifier(sSortField) + " " + SortOrder(sSortDirect);

            bool boolret = DbConn.OpenTable(selectSql, bWithTrans, sTableName);
            string retstrprocessingyr = "PASSED";
            if (!boolret)
                retstrprocessingyr = DbConn.ErrMsg;

            return retstrprocessingyr;

        }

        /// <summary>
        /// Builds an extra WHERE fragment that limits results to employees the session user may
        /// see. The result has the form " and $EMPNO$ in (select EMP_NO from EMPLOYEE where ...)".
        /// The literal $EMPNO$ token is not replaced here. The XQuery and UQUERY session fragments
        /// are spliced in verbatim, and active employees are limited to those whose
        /// LAST_PAYMENT_DATE falls in the session year or is empty.
        /// </summary>
        public static string getUQueryXQuery()
        {

            string strUQueryandXQuery = "";

            string _currentempno = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).EmpNo;
            string _currentcycle = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle;
            string _currentperiod = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
            string _currentyear = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

            // The year bounds are built from the LoginToken Year string as its first and last
            // calendar days.
            string minDate = _currentyear + "-01-01";
            string maxDate = _currentyear + "-12-31";

            string SIsResUser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsResUser;
            string XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string UQueryResUser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            string SEmpNo = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno;
            string SIsQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsQuery;

            // When querying is switched off ("N"), the session's stored UQUERY condition is
            // discarded first.
            if (SIsQuery == "N")
            {
                UQueryResUser = string.Empty;
            }

            // For a restricted user ("Y"), the user's own employee number is excluded. The
            // fragment has no leading space and is joined directly after the previous text.
            if (SIsResUser == "Y")
            {
                UQueryResUser += string.Format("AND EMP_NO <> '{0}'", SEmpNo);
            }
            else
            {
                if (SIsQuery == "N")
                {
                    UQueryResUser = string.Format("OR EMP_NO = '{0}'", SEmpNo);

                    UQueryResUser = "";
                }
                else
                {
                    // An unrestricted querying user who has an XQuery relies on that XQuery alone,
                    // so the UQUERY text is dropped.
                    if (XQuery != string.Empty)
                    {
                        UQueryResUser = string.Empty;
                    }
                }

            }

            // With querying off and a restricted user, the result is just the exclusion of the
            // user's own number. This matches what the first two steps already produced.
            if (SIsQuery == "N" && SIsResUser == "Y")
            {
                UQueryResUser = string.Empty;

                UQueryResUser += string.Format("AND EMP_NO <> '{0}'", SEmpNo);
            }


            // Fallback when no condition is left. Example: SIsQuery "Y", SIsResUser "N", XQuery ""
            // and UQUERY "" leave UQueryResUser empty, so a user whose IsUserLogin is not "1" is
            // limited to AND EMP_NO = their own number.
            if (XQuery == string.Empty && UQueryResUser == string.Empty)
            {
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).IsUserLogin != "1")
                    UQueryResUser += string.Format("AND EMP_NO = '{0}'", SEmpNo);
            }

            strUQueryandXQuery = "";

            if (strUQueryandXQuery == null)
            {
                strUQueryandXQuery = "";
            }

            // Fragments are joined without added spaces. The text before XQuery ends with a space,
            // and the closing date condition starts with AND, so each fragment must be a complete
            // condition that begins with AND or OR.
            strUQueryandXQuery = " and $EMPNO$ in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + XQuery + UQueryResUser +

                                   "AND (LAST_PAYMENT_DATE BETWEEN '" + minDate + "' AND '" + maxDate + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') ) ";

            return strUQueryandXQuery;
        }



        /// <summary>
        /// Builds the DbToken used by most methods here. Credentials come from the file named by
        /// DBUserFilePath and DBUser when both settings exist, or else from SqlUser and
        /// SqlPassword. Only when ConnectionType is "SQL" does the returned token get a server,
        /// database, credentials, DbSource 1 and "@" parameter syntax; for any other type the
        /// caller receives a token without them.
        /// </summary>
        public static DbToken GetDataConnToken()
        {
            DbToken dbToken = new DbToken();

            string[] dbAccess = new string[2];

            dbAccess[0] = "DB_USER_PLACEHOLDER";
            dbAccess[1] = "DB_PASSWORD_PLACEHOLDER";

            if (System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"] != null && System.Configuration.ConfigurationManager.AppSettings["DBUser"] != null)
            {
                Lorrerex.WebUtil.AccessUtil AccUt = new Lorrerex.WebUtil.AccessUtil();
                dbAccess = AccUt.GetAccessPathInfo(System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"].ToString(), System.Configuration.ConfigurationManager.AppSettings["DBUser"].ToString()); 

            }
            else
            {
                // SqlUser and SqlPassword must be configured whenever the file-based settings are
                // absent, because ToString is called on them without a null check.
                dbAccess[0] = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                dbAccess[1] = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
            }

            // ConnectionType is required; a missing setting throws here.
            string connType = System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();

            DbToken adsToken = new DbToken();
            if (connType == "ADS")
            {
                adsToken.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                string adsDb = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();

                adsToken.User = "DB_USER_PLACEHOLDER";
                adsToken.Id = "DB_PASSWORD_PLACEHOLDER";
            }


            //OLEDB changes
            if (connType == "ADSOLEDB")
            {
                adsToken.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                string adsDb = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
                adsToken.User = "DB_USER_PLACEHOLDER";
                adsToken.Id = "DB_PASSWORD_PLACEHOLDER";
            }


            if (connType == "SQL")
            {
                dbToken.Server = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();

                if (System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null)
                {
                    dbToken.Database = System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString().Trim();
                }
                // A database chosen in the session's DbToken overrides the SqlDatabase setting, so
                // the same application can target a different database per session.
                if (((DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"] != null) && (((DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database != null))
                    dbToken.Database = ((DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database.Trim();

                dbToken.User = dbAccess[0];
                dbToken.Id = dbAccess[1];
                dbToken.DbSource = 1;
                dbToken.ParamSyntax = "@"; ;
            }

            //user logon details
            string comcode = string.Empty;
            if (System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"] == null)
            {
                comcode = WebUtil.LoginSession.Company;
            }
            else
            {
                comcode = System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"].ToString().Trim();


            }
            // PromptDebugInfo and DebugFilePath must both be configured, because ToString is
            // called on them here before the null checks that follow.
            adsToken.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            adsToken.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                adsToken.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

            if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                adsToken.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();


            adsToken.ParamSyntax = ":"; 

            return dbToken;
        }
        /// <summary>
        /// Runs one non-query statement on a fresh connection and returns ExecuteNonQuery's result,
        /// or false when the connection cannot be opened.
        /// </summary>
        public static bool UpdateQuery(DbToken dbToken, string strsql)
        {
            DbConnect DbConn = new DbConnect();
            bool retboolean = false;

            if (!DbConn.OpenConnection(dbToken))
            {
                return retboolean;
            }
            retboolean = DbConn.ExecuteNonQuery(strsql, false);
            DbConn.Dispose();
            DbConn.CloseConnection();

            if (!retboolean)
            {
                return retboolean;
            }


            return retboolean;
        }
        /// <summary>
        /// Returns the Length recorded in dbo.syscolumns for a column of a table. It returns
        /// DlookUpInt2's -99999999 when the column does not exist, when its name starts with PHOTO,
        /// or when it is one of the listed address columns, since those are filtered out of the
        /// lookup.
        /// </summary>
        public static int GetFieldLength(string tablename, string fldname)
        {
            DbToken dbToken = new DbToken();
            dbToken = GetDataConnToken();
            int iLenRtn = DlookUpInt2(dbToken, "Length", "dbo.syscolumns", " name='" + SqlQuote(fldname) + "' and id in (Select id from dbo.sysobjects where name='" + SqlQuote(tablename) + "') and left(name,5) not in ('PHOTO') and name not in('ADDR1','ADDR2','ADDR3','ADDRO1','ADDRO2','ADDRO3')");
            return iLenRtn;

        }
        /// <summary>
        /// Returns SQL text rather than data: a query listing a table's column names, minus columns
        /// starting with PHOTO and a fixed exclusion list. For EMPLOYEE, fixed address, spouse and
        /// emergency-contact pseudo-field names are added with UNION. Everything is wrapped as
        /// derived table AA ordered by Name. UNION also drops duplicate names, and only the first
        /// select's column name counts, which is why some added rows lack the alias.
        /// </summary>
        public static string GetFieldList(string tablename)
        {

            string strsql = " Select Name from (Select name from dbo.syscolumns where id in (Select id from dbo.sysobjects where name='" + SqlQuote(tablename) + "') and left(name,5) not in ('PHOTO') and name not in('ADDR1','ADDR2','ADDR3','ADDRO1','ADDRO2','ADDRO3','CAREERID'  ,'NVC', 'NVCINCPERCENT', 'ANNUALINC', 'AIPERCENT', 'NVCACCUM', 'NVCPERCENT', 'NEXT_INCR_DATE', 'GROSS_PAY', 'HOLDER_INDICATOR', 'CONFIDENTIAL', 'SCALE_INDICATOR', 'MVP_INDICATOR', 'NEXT_INCR_VALUE', 'MKT_ADJ_INDICATOR', 'MAA_AMOUNT', 'INCR_REVIEW_DATE', 'MVP', 'MVP2000', 'GROSS_WAGE', 'NEXT_INC_PAY', 'MVP2000_INDICATOR', 'STEP', 'REV_NEW_SALARY', 'SVC', 'SVCTOTAL', 'CURRENCYCODE', 'IMPORT_ID', 'IMPORT_DATE', 'QUANTUM', 'OLD_SALARY'  ,'EA_IRA', 'IS_FUND', 'IS_VOL', 'IS_SOCSO', 'IS_OT', 'IS_TAX', 'IS_RECURRING',  'IS_PCB_FREQUENCY', 'IS_NSP', 'IS_GRP', 'IS_NPL', 'IS_ANL', 'IS_ABSENT', 'START_MTH', 'END_MTH', 'START_YEAR', 'END_YEAR',  'ALLOWANCEID', 'IS_SICK'  )  ";

            if (tablename == "EMPLOYEE")
            {
                strsql = strsql + " union Select 'LocalAddrBLOCKNO' as Name " +
"union Select 'LocalAddrSTREETNAME' " +
"union Select 'LocalAddrLEVEL' as Name  " +
"union Select 'LocalAddrUNIT' as Name  " +
"union Select 'LocalAddrBUILDING' as Name  " +
"union Select 'LocalAddrOFFICEPHONE' as Name  " +
"union Select 'LocalAddrOFFICEEXT' as Name  " +
"union Select 'LocalAddrPHONENUMBER' as Name  " +
"union Select 'LocalAddrMOBILENUMBER' as Name  " +
"union Select 'LocalAddrEMAIL' as Name  " +
"union Select 'LocalAddrFAXNUMBER' as Name  " +
"union Select 'LocalAddrCOUNTRY' as Name  " +
"union Select 'OverSeasAddrHOMENO' as Name  " +
"union Select 'OverSeasAddrADDRESS1' as Name  " +
"union Select 'OverSeasAddrADDRESS2' as Name  " +
"union Select 'OverSeasAddrSTREETNAME' as Name  " +
"union Select 'OverSeasAddrPOSTAL' as Name  " +
"union Select 'OverSeasAddrCOUNTRY' as Name  " +
"union Select 'OverSeasAddrPHONENUMBER' as Name  " +
"union Select 'OverSeasAddrMOBILENUMBER' as Name  " +
"union Select 'OverSeasAddrOFFICEPHONE' as Name  " +
"union Select 'OverSeasAddrOFFICEEXT' as Name  " +
"union Select 'OverSeasAddrEMAIL' as Name  " +
"union Select 'OverSeasAddrFAXNUMBER' as Name  " +
"union Select 'SpouseAddrSpouseName' as Name  " +
"union Select 'SpouseAddrHOMENO' as Name  " +
"union Select 'SpouseAddrADDRESS1' as Name  " +
"union Select 'SpouseAddrADDRESS2' as Name  " +
"union Select 'SpouseAddrSTREETNAME' as Name  " +
"union Select 'SpouseAddrPOSTAL' as Name  " +
"union Select 'SpouseAddrCOUNTRY' as Name  " +
"union Select 'SpouseAddrPHONENUMBER' as Name  " +
"union Select 'SpouseAddrMOBILENUMBER' as Name  " +
"union Select 'SpouseAddrOFFICEPHONE' as Name  " +
"union Select 'SpouseAddrOFFICEEXT' as Name  " +
"union Select 'SpouseAddrEMAIL' as Name  " +
"union Select 'SpouseAddrFAXNUMBER' as Name  " +
"union Select 'Emg1EmergencyContact' as Name  " +
"union Select 'Emg1ContactRelationship' as Name  " +
"union Select 'Emg1HOMENO' as Name  " +
"union Select 'Emg1ADDRESS1' as Name  " +
"union Select 'Emg1ADDRESS2' as Name  " +
"union Select 'Emg1STREETNAME' as Name  " +
"union Select 'Emg1POSTAL' as Name  " +
"union Select 'Emg1COUNTRY' as Name  " +
"union Select 'Emg1PHONENUMBER' as Name  " +
"union Select 'Emg1MOBILENUMBER' as Name  " +
"union Select 'Emg1OFFICEPHONE' as Name  " +
"union Select 'Emg1OFFICEEXT' as Name  " +
"union Select 'Emg1EMAIL' as Name  " +
"union Select 'Emg1FAXNUMBER' as Name  " +
"union Select 'Emg2EmergencyContact' as Name  " +
"union Select 'Emg2ContactRelationship' as Name  " +
"union Select 'Emg2HOMENO' as Name  " +
"union Select 'Emg2ADDRESS1' as Name  " +
"union Select 'Emg2ADDRESS2' as Name  " +
"union Select 'Emg2STREETNAME' as Name  " +
"union Select 'Emg2POSTAL' as Name  " +
"union Select 'Emg2COUNTRY' as Name  " +
"union Select 'Emg2PHONENUMBER' as Name  " +
"union Select 'Emg2MOBILENUMBER' as Name  " +
"union Select 'Emg2OFFICEPHONE' as Name  " +
"union Select 'Emg2OFFICEEXT' as Name  " +
"union Select 'Emg2EMAIL' as Name  " +
"union Select 'Emg2FAXNUMBER' as Name ";
            }

            // The closing parenthesis and alias complete the derived table opened by " Select Name
            // from (" at the start, so this line must run after any UNION text is appended.
            strsql = strsql + " ) AA Order By Name  ";


            return strsql;
        }
        /// <summary>
        /// Returns true when the table has a column named fieldname whose name does not start with
        /// PHOTO. The C# comparison is case-sensitive and trims trailing spaces, so a row that the
        /// database matched with different casing yields false.
        /// </summary>
        public static bool CekFieldName(string tablename, string fieldname)
        {
            bool rs = false;
            string strsql = "Select name from dbo.syscolumns where id in (Select id from dbo.sysobjects where name='" + SqlQuote(tablename) + "') and left(name,5) not in ('PHOTO') and name='" + SqlQuote(fieldname) + "' order by name ";
            DbToken dbToken = new DbToken();
            dbToken = GetDataConnToken();

            DataTable rettable = new DataTable();
            rettable = FillDataSetForReport(dbToken, strsql, "TBLCEKFLD");
            foreach (DataRow dr in rettable.Rows)
            {
                // The query filters by name, so every returned row is a candidate, and rs ends up
                // reflecting the last row compared. No rows leaves it false.
                if (dr["NAME"].ToString().TrimEnd() == fieldname)
                {

                    rs = true;
                }
                else
                {
                    rs = false;
                }
            }

            return rs;

        }
        /// <summary>
        /// Maps a column's syscolumns xtype to a label. Three of the listed codes map to STRING,
        /// and any unlisted code gives 'UNKNOWN'. "NOT DEFINED" is returned when no row comes back,
        /// because the column is missing or its name starts with PHOTO.
        /// </summary>
        public static string GetDataType(string tablename, string fieldname)
        {
            string dtreturn = "NOT DEFINED";
            string strsql = " Select top 1 case when xtype = 239 then 'STRING' " + 
                   " when xtype = 231 then 'STRING' "  +
                   " when xtype = 175 then 'STRING' " +
                   " when xtype = 61 then 'DATETIME' " +
                   " when xtype = 56 then 'INTEGER' " +
                   " when xtype = 34 then 'PHOTO' " +
                   " when xtype = 62 then 'FLOAT' " +
                   " when xtype = 35 then 'TEXT' " + 
                   " when xtype = 40 then 'DATE' " +
                   "Else 'UNKNOWN' end as dttype " + 
                   " from dbo.syscolumns where id in (Select id from dbo.sysobjects where name='" + SqlQuote(tablename) + "') and left(name,5) not in ('PHOTO') and name='" + SqlQuote(fieldname) + "' order by name ";
            DbToken dbToken = new DbToken();
            dbToken = GetDataConnToken();
            DataTable rettable = new DataTable();
            rettable = FillDataSetForReport(dbToken, strsql, "TBLCEKFLD");

            foreach (DataRow dr in rettable.Rows)
            {
                dtreturn = dr["dttype"].ToString().TrimEnd();
               
            }

            return dtreturn;

        }
        /// <summary>
        /// Runs one statement and returns a message string. "Error connection." means the
        /// connection could not be opened. Otherwise the return is DbConn.ErrMsg after execution,
        /// whether ExecuteNonQuery returned or threw, so callers judge success from that text and
        /// not from the boolean result.
        /// </summary>
        public static string UpdateQuery3(DbToken dbToken, string strsql)
        {
            DbConnect DbConn = new DbConnect();

            bool boolret = false;
            string result = "PASSED";

            if (!DbConn.OpenConnection(dbToken))
            {
                result = "Error connection.";
                return result;
            }

            try
            {
                boolret = DbConn.ExecuteNonQuery(strsql, false);
                result = DbConn.ErrMsg;
            }
            catch
            {
                result = DbConn.ErrMsg;
            }
            DbConn.CloseConnection();
            DbConn.Dispose();
            return result;
        }
       /// <summary>
       /// Runs one non-query statement and returns its success flag, reusing the session's
       /// "CPF_DbConn" connection when present. That connection is used without an OpenConnection
       /// check. Any exception from ExecuteNonQuery is swallowed and leaves the result false.
       /// </summary>
       public static bool UpdateQuery2(DbToken dbToken, string strsql)
        {
            bool retboolean = false;
            DbConnect DbConn = null; 

            if (System.Web.HttpContext.Current.Session["CPF_DbConn"] != null &&
                System.Web.HttpContext.Current.Session["CPF_DbConn"] != "")
                DbConn = System.Web.HttpContext.Current.Session["CPF_DbConn"] as DbConnect;
            else
            {
                if (DbConn == null)
                {
                    DbConn = new DbConnect();
                    if (!DbConn.OpenConnection(dbToken))
                    {
                        return retboolean;
                    }
                }
            }

            try
            {
                retboolean = DbConn.ExecuteNonQuery(strsql, false);
            }
            catch
            {

            }

            // Only a connection opened by this call is closed; the session connection stays open
            // for other calls.
            if (System.Web.HttpContext.Current.Session["CPF_DbConn"] == null ||
                System.Web.HttpContext.Current.Session["CPF_DbConn"] == "")
                DbConn.CloseConnection();

            if (!retboolean)
            {
                return retboolean;
            }


            return retboolean;
        }
    }

}
