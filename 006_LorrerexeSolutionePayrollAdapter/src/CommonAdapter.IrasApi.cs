/*
 * Runs the payroll database queries behind tax-year reporting and submission by building SQL text
 * and passing it to a DbConnect instance. Methods that return bool keep their query in the shared
 * sSQL field, copy DbConn.ErrMsg into sErrMsg when the fill fails, and return the fill result.
 * Methods that return a DataTable or StringBuilder instead check the connection's ErrMsg after the
 * call and throw it as an exception. Several readers derive the user-query filters from
 * PayrollSession and write them back into the CommonClass item they receive. The 2022 readers and
 * deleters first resolve employee numbers through GetEmpNoByQueryAll and then use that list in an
 * IN clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CommonAdapter
    {
        #region General

        #region API calls

        /// <summary>
        /// Fills dt with the trimmed code and name of each company whose registration number equals
        /// UEN. Rows whose company code is 'ALL' or 'NONE' are left out, so those entries never
        /// appear as a match.
        /// </summary>
        public bool LoadCompanyByUEN(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, string UEN)
        {
            // sSQL is an adapter field, so this text stays readable after the call until the next
            // method in this adapter overwrites it.
            sSQL = " SELECT RTRIM(C.COMPANYCODE) CODE,RTRIM(COMPANYNAME)COMPANYNAME \r\n" +
                   " FROM COMPANIES C \r\n" +
                   " WHERE C.RegistrationNumber = '"+ EscapeSqlValue(UEN) +"' \r\n" +
                   " AND C.CompanyCode NOT IN ('ALL','NONE')";


            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            // On a failed fill the connection's message is copied into sErrMsg, so the caller
            // reads the reason from the adapter after getting false. Every bool-returning method
            // in this file follows the same pattern.
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;

        }

        /// <summary>
        /// Reads the employee and employer voluntary fund columns for one employee number, which is
        /// escaped before it is quoted into the WHERE clause.
        /// </summary>
        public bool GetVolByEmpNo(ref DbConnect DbConn, bool bWithTrans,string EmpNo, ref DataTable dt)
        {
            sSQL = "SELECT EE_VOLNTRY_FUND,ER_VOLNTRY_FUND,EMP_NO FROM EMPLOYEE WHERE EMP_NO='"+EscapeSqlValue(EmpNo)+"'";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Runs two reads in order. The first gets the bonus parameters for item.sYear, also
        /// filtered by item.sRCBNo when item.IsMcoVersion is set. The second gets INCLUDE2 from the
        /// row keyed by the fixed year value '9998'. Tables are added to ds only after both reads
        /// succeed, so a failure in either returns false and leaves ds unchanged.
        /// </summary>
        public bool GetBonuspParameter(ref DbConnect DbConn, bool bWithTrans,CommonClass item,ref DataSet ds)
        {
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();

            if (item.IsMcoVersion)
                sSQL = "SELECT BONUS_PAID_1999,INCLUDE2 FROM IR8APARA WHERE [CO_REG]='" + EscapeSqlValue(item.sRCBNo) + "' AND [YEAR]='"+EscapeSqlValue(item.sYear)+"'";
            else
                sSQL = "SELECT BONUS_PAID_1999,INCLUDE2 FROM IR8APARA WHERE [YEAR]='" + EscapeSqlValue(item.sYear) + "'";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // This second read ignores item entirely, so it returns the same row for every company
            // and year.
            sSQL = "SELECT INCLUDE2 FROM IR8APARA WHERE [YEAR] = '9998'"; 

                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt1);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Callers find the year-specific table at ds.Tables[0] and the fixed-year table at
                // ds.Tables[1], so these two Add calls must stay in this order.
                ds.Tables.Add(dt);
                ds.Tables.Add(dt1);
                return bResult;
            }                    

        }

        /// <summary>
        /// Returns each registration number and company code pair for companies that have a
        /// non-empty registration number and at least one EMPSERV row within the inclusive period
        /// range for the employees selected by Query. Query is appended as-is after a condition
        /// already in the subquery, so it must be empty or start with AND. GROUP BY collapses
        /// companies that matched through several employees or periods.
        /// </summary>
        public bool GetUENNumber(string Query,string FromPeriod,string ToPeriod, ref DbConnect DbConn, bool bWithTrans, ref DataTable dt)
        {
            sSQL = " SELECT RTRIM(REGISTRATIONNUMBER)UEN,COMPANYCODE FROM COMPANIES \r\n" +
                   " WHERE COMPANYCODE NOT IN ('ALL','NONE') \r\n" +
                   " AND REGISTRATIONNUMBER <> '' \r\n" +
                   " AND CompanyCode IN (SELECT DISTINCT COMPANY FROM EMPSERV,EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' "+Query+"\r\n" +
                   " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND PERIOD BETWEEN '" + EscapeSqlValue(FromPeriod) + "' AND '" + EscapeSqlValue(ToPeriod) + "')\r\n" +
                   " GROUP BY REGISTRATIONNUMBER,COMPANYCODE ";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        //Based On EmpNo
        public bool GetCompanyAndNameByEmpNo(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string Name, ref string Code)
        {
            // Both outputs are reset first, so a failed query or an employee with no match leaves
            // them empty rather than holding the caller's earlier values.
            DataTable dt = new DataTable();
            Name = string.Empty;
            Code = string.Empty;

            // The join also requires the employee's company to carry registration number
            // item.sRCBNo. An employee whose company has a different registration therefore yields
            // no row and empty outputs.
            sSQL = "SELECT E.COMPANY_CODE,C.COMPANYNAME FROM EMPLOYEE E, Companies C WHERE EMP_NO = '" + EscapeSqlValue(item.sEmpNo) + "' \r\n" +
                   " AND E.COMPANY_CODE = C.CompanyCode  \r\n" +
                   " AND C.RegistrationNumber ='" + EscapeSqlValue(item.sRCBNo) + "'";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            
            if(!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is read. Both values are trimmed because the columns are
                    // not RTRIMmed in the query.
                    Name = dt.Rows[0]["COMPANYNAME"].ToString().Trim();
                    Code = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                }
                return bResult;
            }
        }

        //Based on selected Company
        public bool GetEmpNoByCompanyCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item,ref DataTable dt)
        {
            // item.EmpAllDropDown is placed inside IN( ) without escaping or quoting, so it must
            // already be a comma-separated list of quoted, escaped employee numbers. GROUP BY
            // EMP_NO returns each employee once even when they have service rows in several
            // periods of the range.
            sSQL = " SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" + EscapeSqlValue(item.sCompanyCode) + "' AND PERIOD BETWEEN '" + EscapeSqlValue(item.sFromPeriod) + "' AND '" + EscapeSqlValue(item.sToPeriod) + "' AND EMP_NO IN( " + item.EmpAllDropDown + ")  GROUP BY EMP_NO";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        //Base on Selected Company if have RCB get RCB listing else go with selected company to get NRIC
        public bool GetNricFromCompaniesForAPIsubmission(ref DbConnect DbConn,bool bWithTrans,CommonClass item,  ref string NRIC)
        {
            // Chooses the company in one of two ways. When item.sRCBNo is not empty, a subquery
            // picks the first company code with that registration number; otherwise it uses the
            // quoted item.sCompanyCode. It then reads the trimmed PAGERNUMBER of that company's
            // address row of type 'C'.
            sSQL =  " SELECT RTRIM(PAGERNUMBER) AS NRIC FROM ADDRESSES \r\n" +
                    " WHERE COMPANYCODE = " + (item.sRCBNo != string.Empty ?
                    "\r\n (SELECT TOP 1 COMPANYCODE FROM COMPANIES WHERE REGISTRATIONNUMBER = '" + EscapeSqlValue(item.sRCBNo) + "') " :
                    "'"+EscapeSqlValue(item.sCompanyCode)+"'") + "\r\n"+
                    " AND ADDRESSTYPE = 'C'";


            // ExecuteScalar writes the first column of the first result row into NRIC through the
            // ref parameter.
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans,ref NRIC);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        //Based on selected Emp or selected Company or RCB
        public bool GetUneByCompany(string scompanyCode, ref DbConnect DbConn, bool bWithTrans, ref DataTable dt)
        {
            // Returns the trimmed registration number of the single company code given.
            sSQL = " SELECT RTRIM(REGISTRATIONNUMBER)UEN FROM COMPANIES \r\n" +
                   " WHERE COMPANYCODE = '" + EscapeSqlValue(scompanyCode) + "'";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        #endregion

        #region Data Retrieval

        public bool GetIrasHiredDate(ref DbConnect DbConn, bool bWithTrans, CommonClass item,ref DataTable dt)
        {
            // Sets the filters as follows. With item.IsMcoVersion, sUquery ends up empty when
            // PayrollSession.sIsQuery is "N" and PayrollSession.UQuery otherwise; without it, the
            // caller's sUquery is kept. sWquery is cleared, then set to PayrollSession.WQuery only
            // when sIsWageHIde is "Q". Both values are written into item, so they carry over to
            // later calls that reuse it.
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }

            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }

            if(PayrollSession.sIsWageHIde == "Q")
            item.sWquery = PayrollSession.WQuery;

            // Keeps IRAS_HIRED rows for item.sYear whose employee matches the caller's sXquery and
            // sUquery fragments. When sWquery is set, employees it matches are removed from that
            // set. All three fragments are appended raw, so each must be empty or begin with AND.
            // EMP_NAME and ORI_HIRED_DATE are added from EMPLOYEE.
            sSQL = "SELECT IRAS_HIRED.*,EMPLOYEE.EMP_NAME,EMPLOYEE.ORI_HIRED_DATE FROM IRAS_HIRED LEFT JOIN EMPLOYEE ON IRAS_HIRED.EMP_NO = EMPLOYEE.EMP_NO\r\n" +
                   " WHERE IRAS_HIRED.EMP_NO IN ( \r\n" +
                   " SELECT EMP_NO FROM EMPLOYEE WHERE 1=1 \r\n" + (item.sWquery.ToString() != string.Empty ? " AND IRAS_HIRED.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") +
                   "\r\n AND EMPLOYEE.EMP_NO <>''" + item.sXquery + item.sUquery + " ) \r\n" +
                   " AND IRYEAR = '" + EscapeSqlValue(item.sYear) + "'";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Uses the same filter preparation and IRAS_HIRED selection as GetIrasHiredDate, narrowed
        /// to one employee passed as a parameter, and returns the table directly instead of a bool.
        /// </summary>
        public DataTable GetEmployeeIrasHiredDate(ref DbConnect DbConn, bool bWithTrans, CommonClass item, string empNo)
        {
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }

            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }

            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            DataTable dt = new DataTable();
            Dictionary<string, object> param;

            string sql = "SELECT * FROM IRAS_HIRED \r\n" +
                   " WHERE EMP_NO IN ( \r\n" +
                   " SELECT EMP_NO FROM EMPLOYEE WHERE 1=1 \r\n" + (item.sWquery.ToString() != string.Empty ? " AND IRAS_HIRED.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") +
                   "\r\n AND EMPLOYEE.EMP_NO <>''" + item.sXquery + item.sUquery + " ) \r\n" +
                   " AND IRYEAR = '" + EscapeSqlValue(item.sYear) + "'" +
                   "AND EMP_NO =@empNO ";

            // Every '@' in the assembled text is replaced with the provider's parameter prefix,
            // including any '@' inside the appended query fragments. The dictionary key is built
            // with the same prefix so that it matches the placeholder.
            sql = sql.Replace("@", DbConn.ParamSyntax);
            param = new Dictionary<string, object>() { { DbConn.ParamSyntax + "empNo", empNo } };

            try
            {
                // This overload takes the table and parameters and runs on DbConn.dbTrans rather
                // than using bWithTrans. A non-empty ErrMsg after the fill is raised as an
                // exception, so failure reaches the caller as a throw, not a return value.
                DbConn.FillTable(sql, DbConn.dbTrans, dt, param);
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

            return dt;
        }

        /// <summary>
        /// Returns one employee, joined to EMPMISC, under several conditions. They must have
        /// YTDEMPL rows in the inclusive period range. They must be hired after the end of
        /// item.sYear or terminated on or before the end of item.iIrasYear minus 2. Their last
        /// payment must be on or after item.dFromDate, null, or the fixed placeholder date. Their
        /// IR21 flag must be '0', null or empty.
        /// </summary>
        public DataTable GetEmployeeHiredDate(ref DbConnect DbConn, bool bWithTrans, CommonClass item, string empNo)
        {
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }

            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }

            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            DataTable dt = new DataTable();
            Dictionary<string, object> param;

            // The two year cutoffs come from different fields. For example, sYear "2022" gives
            // '2022-12-31' for the hire test, while iIrasYear 2023 gives 2023 - 2 = 2021, so
            // '2021-12-31' for the termination test. Callers must set both fields.
            string sql = " SELECT EMPLOYEE.EMP_NO,EMP_NAME,HIRED_DATE,TERMINATION_DATE,ORI_HIRED_DATE FROM EMPLOYEE,EMPMISC \r\n" +
                   " WHERE EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_CODE FROM YTDEMPL \r\n" +
                   " WHERE PERIOD BETWEEN '" + EscapeSqlValue(item.sFromPeriod) + "' AND '" + EscapeSqlValue(item.sToPeriod) + "' ) \r\n" +
                   " AND (HIRED_DATE > '" + EscapeSqlValue(item.sYear) + "-12-31' \r\n" +
                   " OR TERMINATION_DATE <= '" + (item.iIrasYear - 2).ToString() + "-12-31')\r\n" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')) \r\n" +
                   " AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') \r\n" +
                   " AND EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery + "\r\n" +
                   " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n" +
                   " AND EMPLOYEE.EMP_NO =@empNO ";

            sql = sql.Replace("@", DbConn.ParamSyntax);
            param = new Dictionary<string, object>() { { DbConn.ParamSyntax + "empNo", empNo } };

            try
            {
                DbConn.FillTable(sql, DbConn.dbTrans, dt, param);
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

            return dt;
        }

        /// <summary>
        /// Returns the employee if they were hired after item.dFromDate, or if they have a
        /// TERMINATION row marked IS_REEMPLOYMENT 'T' strictly between dFromDate and dToDate. With
        /// dFromDate 2022-01-01 and dToDate 2022-12-31, a termination dated 2022-12-31 does not
        /// count because both bounds are exclusive.
        /// </summary>
        public DataTable GetEmployeeCurrentYearResignRehire(ref DbConnect DbConn, bool bWithTrans, CommonClass item, string empNo)
        {

            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }

            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }

            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            DataTable dt = new DataTable();
            Dictionary<string, object> param;

            // The outer parenthesis opened before HIRED_DATE closes only after the appended
            // fragments. As a result, the sWquery exclusion, the employee parameter, sXquery and
            // sUquery are all ANDed with the hire-or-rehire test.
            string sql = " SELECT EMP_NO, ORI_HIRED_DATE, HIRED_DATE, TERMINATION_DATE FROM EMPLOYEE WHERE (((HIRED_DATE > '" + item.dFromDate.ToString("yyyy-MM-dd") + "') OR EMP_NO in (SELECT EMP_NO FROM TERMINATION WHERE TERMINATION_DATE > '" + item.dFromDate.ToString("yyyy-MM-dd") + "' and TERMINATION_DATE < '" + item.dToDate.ToString("yyyy-MM-dd") + "' AND IS_REEMPLOYMENT ='T'))\r\n " + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") +
                   "\r\n AND EMPLOYEE.EMP_NO =@empNO " +
                   "\r\n AND EMPLOYEE.EMP_NO <>''" + item.sXquery + item.sUquery + " ) ";

            sql = sql.Replace("@", DbConn.ParamSyntax);
            param = new Dictionary<string, object>() { { DbConn.ParamSyntax + "empNo", empNo } };

            try
            {
                DbConn.FillTable(sql, DbConn.dbTrans, dt, param);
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

            return dt;
        }

        /// <summary>
        /// Reads the bonus declared column for item.sYear and applies the same IsMcoVersion
        /// registration filter as GetBonuspParameter.
        /// </summary>
        public bool GetBonusDeclaredDate(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            if (item.IsMcoVersion)
                sSQL = "SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [CO_REG]='" + EscapeSqlValue(item.sRCBNo) + "' AND [YEAR]='"+EscapeSqlValue(item.sYear)+"'";
            else
                sSQL = "SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]='" + EscapeSqlValue(item.sYear) + "'";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        #endregion

        #endregion

        #region Bulk txt


        /// <summary>
        /// Returns CODE rows in category 'MED' whose MAPFIELD is null or empty, ordered by code.
        /// IRAS_MAPCODE is returned twice, as MAPCODE and as IRAS_MAPCODE, so readers can use
        /// either column name.
        /// </summary>
        public bool GetClaimCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            sSQL = "SELECT ID, RTRIM(CODE)CODE,RTRIM([DESC])[DESC],RTRIM(MAPFIELD)MAPFIELD,RTRIM(IRAS_MAPCODE)MAPCODE, RTRIM(IRAS_MAPCODE) IRAS_MAPCODE\r\n" +
                   " FROM CODE WHERE CATEGORY = 'MED' AND ISNULL(MAPFIELD,'')= ''\r\n" +
                   " ORDER BY CODE";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Select distinct rows based on the columns specified.
        /// </summary>
        /// <param name="dt">
        /// The table to operate. This must already have the relevant columns prepared.
        /// Can be done during the query or on site at any time.
        /// </param>
        /// <param name="columnNames">
        /// The names of the columns to consider.
        /// These names control which column the dataset will be grouped by
        /// </param>
        /// <param name="sumColumnNames">
        /// The names of the columns to be summed for each group.
        /// </param>
        /// <returns>
        /// A new table holding the distinct rows.
        /// </returns>
        public DataTable DistinctColumns(DataTable dt, List<string> columnNames = null, List<string> sumColumnNames = null)
        {
            // clean up, get list of columns to work by
            bool sum = (sumColumnNames != null && sumColumnNames.Count > 0);
            // Without explicit grouping columns, every column except the sum columns becomes part
            // of the grouping key. Sum columns must stay out of the key, or each distinct amount
            // would form its own group. Names are trimmed before use.
            if (columnNames == null)
            {
                columnNames = new List<string>();
                foreach (DataColumn dc in dt.Columns)
                    // Column to be sumed will be calculated later in this method
                    // Prevent here for performance and prevent error
                    if (sum)
                    {
                        // List.Contains compares the trimmed column name exactly, so a sum name
                        // must match the column name's spelling and case to be excluded here.
                        if (!sumColumnNames.Contains(dc.ColumnName.Trim()))
                            columnNames.Add(dc.ColumnName.Trim());
                    }
                    else
                    {
                        columnNames.Add(dc.ColumnName.Trim());
                    }

            }

            // Trailing whitespace is trimmed in place on every string cell of the caller's table,
            // not only on the copy below. As a result, values that differ only by trailing spaces
            // fall into the same group.
            if (dt != null)
                for (int i = 0; i < (dt.Rows.Count); i++)
                    for (var j = 0; j < (dt.Columns.Count); j++)
                        if (dt.Columns[j].DataType == Type.GetType("System.String"))
                            dt.Rows[i][j] = dt.Rows[i][j].ToString().TrimEnd();

            // Grouping and summing read from this copy, which is disposed before either return.
            var dta = dt.Copy();

            // Handling sum columns
            // This part of code will only execute when needed
            // To have better performace
            if (sum)
            {
                // Sum names missing from dt are dropped here, so they get no output column and
                // cause no error.
                var sumList = new List<string>();
                foreach (string sumColumnName in sumColumnNames)
                {
                    // Only process column that exist in dt
                    if (dt.Columns.Contains(sumColumnName))
                        sumList.Add(sumColumnName);
                }

                // Get new DataTable with Unique Result
                var newdt = new DataView(dta).ToTable(true, columnNames.ToArray());
                // Create all the new rows contain unique result for sum columns
                foreach (string sumColumnName in sumList)
                {
                    // Each sum column is added to the distinct table with its original name and
                    // type; its values are filled per group below.
                    var column = new DataColumn(dta.Columns[sumColumnName].ColumnName)
                    {
                        DataType = dta.Columns[sumColumnName].DataType,
                    };
                    newdt.Columns.Add(column);
                }
                // Sum the dup row and put into new "newdt" DataTable
                foreach (DataRow dr in newdt.Rows)
                {
                    // Builds a DataColumn expression that selects every copy row matching this
                    // group on all grouping columns, for example "ID = 'S000511' AND NO = 1".
                    // Column names are inserted bare, so they must be valid unbracketed
                    // identifiers in that expression syntax.
                    var filter = "";
                    foreach (string columnName in columnNames)
                    {
                        var cmp = "";

                        // String values are trimmed and have single quotes doubled. Dates are
                        // null-tested or written in an invariant format with seven fractional
                        // digits so the equality is exact. Any other type is compared unquoted, or
                        // with "is null" when its text is empty.
                        if (newdt.Columns[columnName].DataType == typeof(string))
                            cmp = columnName + " = '" + dr[columnName].ToString().Trim().Replace("'", "''") + "' ";
                        else if (newdt.Columns[columnName].DataType == typeof(DateTime))
                            cmp = dr[columnName] == DBNull.Value ? columnName + " is null " : columnName + " = '" + Convert.ToDateTime(dr[columnName]).ToString("yyyy-MM-dd HH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture) + "' ";
                        else // default type to INT
                        {
                            // Work around for SQL treat NULL as empty for varchar type
                            // But sql treat NULL as 0 for int type
                            if (dr[columnName].ToString().Trim() == "")
                                cmp = columnName + " is null ";
                            else
                                cmp = columnName + " = " + dr[columnName].ToString().Trim() + " ";
                        }
                        // make the filter string with this syntax "ID = 'S000511' AND NO = 1 AND DETAIL = 22"
                        if (string.IsNullOrEmpty(filter))
                            filter = cmp;
                        else
                            filter = filter + " AND " + cmp;
                    }


                    // Compute and sum each columns
                    foreach (string sumcolumn in sumList)
                    {
                        // Compute sums the column over the matching copy rows. For example, rows
                        // (A,10), (A,5) and (B,7) grouped on the first column give A = 15 and B =
                        // 7. A group whose values are all null gets DBNull.
                        var sum0 = dta.Compute("Sum(" + sumcolumn + ")", filter);
                        dr[sumcolumn] = sum0;
                    }

                }
                dta.Dispose();
                return newdt;
            }
            else
            {
                // With no sum columns, the result is simply the distinct rows over the grouping
                // columns.
                var output = new DataView(dta).ToTable(true, columnNames.ToArray());
                dta.Dispose();
                return output;
            }
        }

        public bool GetCheckIrasListing(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt,bool IsCheckAmendData=false)
        {
            // dt is replaced with a new table, so any table the caller passed in is not filled.
            dt = new DataTable();
            // Hires must fall before January 1 of the following year: sYear "2022" gives
            // '2023-01-01'. A non-numeric sYear throws from Convert.ToInt32 before any query runs.
            // The last-payment test matches GetEmployeeHiredDate. item.sEmployeeList sits between
            // quotes inside IN, so it must already be escaped and joined with "','". ROW_NUMBER
            // numbers the rows from 1 in EMP_NO order.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO) SEQ,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.HIRED_DATE,EMPLOYEE.TERMINATION_DATE,EMPMISC.INCLUDE8A,EMPMISC.INCLUDE8B, EMPMISC.IR21 FROM EMPLOYEE,EMPMISC \r\n" +
                   " WHERE \r\n" +
                   " HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01'\r\n" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "') OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') \r\n" +
                   " AND (EMPMISC.INCLUDE8A ='1' OR EMPMISC.INCLUDE8B = '1'"+ (item.IsExcludeIr21Emp ? ") AND ISNULL(EMPMISC.IR21,'') <> '1' ": " OR EMPMISC.IR21 = '1') ") +"\r\n" +
                   " AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')\r\n" +
                   " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO ";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The table name is set only on success; callers that look it up by name depend on
            // this.
            dt.TableName = "dtIrasCheckList";
            return bResult;
        }

        #region IRASAPI 2022

        /// <summary>
        /// Returns every row of IRASAPI_SETUP within the connection's current transaction and
        /// throws if the connection reports an error.
        /// </summary>
        public DataTable GetCorpPassParameter(ref DbConnect dbconn)
        {
            string sql = "SELECT * FROM IRASAPI_SETUP";

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return dt;
        }
        /// <summary>
        /// Finds employees in item.sEmployeeList with more than one IR8A_ADJ row of type 'C' for
        /// the year and batch indicator. It returns their numbers as message text. An empty
        /// StringBuilder means no duplicates were found.
        /// </summary>
        public System.Text.StringBuilder CheckDuplicateAdjustment(CommonClass item, ref DbConnect dbconn)
        {
            string sql = "SELECT EMPCODE,  COUNT(EMPCODE) AS NOOFREC \r\n" +
                          "FROM IR8A_ADJ \r\n" +
                          "WHERE[TYPE] = 'C' \r\n" +
                          "AND IRYEAR = '" + EscapeSqlValue(item.sYear) + "' \r\n" +
                          "AND BATCH_IND = '" + EscapeSqlValue(item.sBatchIndicator) + "' \r\n" +
                          "AND EMPCODE IN('" + item.sEmployeeList + "') ";
            // This check reads the session flag as the string "1", not item.IsMcoVersion. With it
            // set, the count is limited to item.sCompanyCode.
            if (PayrollSession.IsMcoVersion == "1")
            {
                sql += "\r\n AND COMPANYCODE = '" + EscapeSqlValue(item.sCompanyCode) + "'";
                sSQL += " AND COMPANYCODE = '" + EscapeSqlValue(item.sCompanyCode) + "'";
            }

            sql += "\r\n GROUP BY EMPCODE \r\n" +
                          "HAVING COUNT(*) > 1 ";





            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            var sb = new System.Text.StringBuilder();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sb.Append("Employee No: " + dr["EMPCODE"].ToString().Trim() + "\r\n");
                }
            }

            // The header is prepended only after at least one employee line has been written, so
            // the no-duplicate result stays empty.
            if (sb.Length > 0)
                sb.Insert(0, "Duplicate Records found in IR8A Adjustment\r\n------------------------------------\r\n");

            return sb;
        }

        /// <summary>
        /// Employee numbers from GetEmpNoByQueryAll are trimmed, escaped and joined with "','", and
        /// the query wraps the result in quotes. Rows "A01" and "B02" give IN ('A01','B02'). An
        /// empty result gives IN (''), which matches no real employee.
        /// </summary>
        public DataTable GetIras2022Data(CommonClass item, ref DbConnect dbconn)
        {
            DataTable dt = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            var firstNames = string.Join("','",
                            dt.AsEnumerable().Select(x => EscapeSqlValue(x.Field<string>("EMP_NO").ToString().Trim()))
                        .ToArray());

            string sql = "SELECT EMP_NO,EMP_NAME,ISDIRTY FROM IR8A2022 WHERE IRYEAR= '" + EscapeSqlValue(item.sYear) + "' AND EMP_NO IN ('" + firstNames + "') AND COMPANYCODE = '" + EscapeSqlValue(item.sCompanyCode)+"'";

            dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        /// <summary>
        /// When item.sSubQuery is null or empty, item.sEmployeeList is used as-is, so it must
        /// already be escaped and joined. Otherwise the list is resolved as in GetIras2022Data.
        /// Only rows flagged ISDIRTY '1' are returned.
        /// </summary>
        public DataTable GetIras2022DataByIsDirty(CommonClass item, ref DbConnect dbconn)
        {
            string firstNames = "";
            DataTable dt = new DataTable();

            if (item.sSubQuery == null || item.sSubQuery.ToString() == string.Empty)
                firstNames = item.sEmployeeList;
            else
            {
                dt = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
                firstNames = string.Join("','",
                             dt.AsEnumerable().Select(x => EscapeSqlValue(x.Field<string>("EMP_NO").ToString().Trim()))
                         .ToArray());
            }

            string sql = "SELECT EMP_NO FROM IR8A2022 WHERE IRYEAR= '" + EscapeSqlValue(item.sYear) + "' AND EMP_NO IN ('" + firstNames + "') AND ISDIRTY= '1' AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) + "'";

            dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        /// <summary>
        /// Resolves the employee list as GetIras2022Data does and returns the matching IRFUND2022
        /// employee numbers for the year and company.
        /// </summary>
        public DataTable GetFund2022Data(CommonClass item, ref DbConnect dbconn)
        {
            DataTable dt = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            var firstNames = string.Join("','",
                            dt.AsEnumerable().Select(x => EscapeSqlValue(x.Field<string>("EMP_NO").ToString().Trim()))
                        .ToArray());

            string sql = "SELECT EMP_NO FROM IRFUND2022 WHERE IRYEAR= '" + EscapeSqlValue(item.sYear) + "' AND EMP_NO IN ('" + firstNames + "') AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode)+"'";

            dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        /// <summary>
        /// Deletes the IR8A2022 rows for the year and company of every resolved employee. The
        /// statement runs on dbconn.dbTrans, and this method neither begins nor commits a
        /// transaction, so the caller decides whether the delete is kept.
        /// </summary>
        public void DeleteAllIras2022Data(CommonClass item, ref DbConnect dbconn)
        {
            DataTable dt = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            var firstNames = string.Join("','",
                            dt.AsEnumerable().Select(x => EscapeSqlValue(x.Field<string>("EMP_NO").ToString().Trim()))
                        .ToArray());

            string sql = "DELETE FROM IR8A2022 WHERE IRYEAR= '" + EscapeSqlValue(item.sYear) + "' AND EMP_NO IN ('" + firstNames + "') AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) + "'" ;

            dt = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Applies the same resolve-then-delete steps as DeleteAllIras2022Data to IRFUND2022.
        /// </summary>
        public void DeleteAllFund2022Data(CommonClass item, ref DbConnect dbconn)
        {
            DataTable dt = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
            var firstNames = string.Join("','",
                            dt.AsEnumerable().Select(x => EscapeSqlValue(x.Field<string>("EMP_NO").ToString().Trim()))
                        .ToArray());

            string sql = "DELETE FROM IRFUND2022 WHERE IRYEAR= '" + EscapeSqlValue(item.sYear) + "' AND EMP_NO IN ('" + firstNames + "') AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) +"'";

            dt = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Deletes one employee's IR8A2022 rows for the year and company; the single-value IN works
        /// the same as an equality test.
        /// </summary>
        public void DeleteByEmpNoIras2022Data(CommonClass item, ref DbConnect dbconn)
        {
            string sql = "DELETE FROM IR8A2022 WHERE IRYEAR= '" + EscapeSqlValue(item.sYear) + "' AND EMP_NO IN ('" + EscapeSqlValue(item.sEmpNo) + "') AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode)+"'";

            DataTable dt = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Deletes one employee's IRFUND2022 rows for the year and company within the connection's
        /// current transaction.
        /// </summary>
        public void DeleteByEmpNoFund2022Data(CommonClass item, ref DbConnect dbconn)
        {
            string sql = "DELETE FROM IRFUND2022 WHERE IRYEAR= '" + EscapeSqlValue(item.sYear) + "' AND EMP_NO IN ('" + EscapeSqlValue(item.sEmpNo) + "') AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) + "'";

            DataTable dt = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
#endregion
