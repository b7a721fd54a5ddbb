/*
 * Loads company and lookup-code data from the payroll database into named tables of a shared
 * DbConnect DataSet, for pages to bind to or read from. Each method builds one SELECT by string
 * concatenation, runs it with DbConn.OpenTable under the given table name, and on failure copies
 * DbConn.ErrMsg into this adapter's ErrMsg. Values placed inside quoted literals go through
 * SqlText, sort column names through SqlName, and sort directions through SqlDirection. The CODE
 * table holds lookup entries grouped by CATEGORY, such as DEP, CST and CAT, and the methods here
 * read them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CompanynameAdapter
    {
        /// <summary>
        /// Backing field for ErrMsg. The methods below only write it after a failed OpenTable and
        /// never clear it, so read it only after a false return or an empty result.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Brien
        /// becomes O''Brien. Null is returned as is, and C# concatenation then adds nothing for it.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets so the value can sit inside a [...] identifier, e.g. a]b
        /// becomes a]]b and the result [a]]b] names the column a]b.
        /// </summary>
        private static string SqlName(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("]", "]]");
        }

        private static string SqlDirection(string sValue)
        {
            // Any value other than DESC, compared after trimming and upper-casing, falls back to
            // ASC: " desc " gives DESC, while null or "descending" gives ASC.
            return (sValue != null && sValue.Trim().ToUpper() == "DESC") ? "DESC" : "ASC";
        }

        /// <summary>
        /// Builds a one-column COMPANY table holding the name of the company whose code is stored
        /// in the session's PayrollToken. It ends with zero or one row and returns true in every
        /// case.
        /// </summary>
        public bool OpenTableCompanyProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            DataTable DT = new DataTable(sTableName);
            DT.Columns.Add("COMPANY", typeof(String));
            DT.Clear();

            // Only a table named CompanyTable is dropped first, so a caller that passes that name
            // gets a fresh table on each call, since a DataSet will not hold two tables with the
            // same name.
            if (DbConn != null)
                if (DbConn.dbDataSet.Tables["CompanyTable"] != null)
                    DbConn.dbDataSet.Tables.Remove("CompanyTable");

            DbConn.dbDataSet.Tables.Add(DT);

            DataRow dr = DT.NewRow();
            string sCompanyCode;
            // The session must hold a PayrollToken; the code is upper-cased so that "all" and
            // "ALL" both take the ALL branch below.
            sCompanyCode = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode.ToString().ToUpper();

            // The two branches are complementary, and the trimmed comparison sends " ALL " to the
            // ALL branch as well.
            if (sCompanyCode.Trim() != "ALL")
            {
                string sSQLCompany = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='" + SqlText(sCompanyCode) + "'";
                DbConn.OpenTable(sSQLCompany, bWithTrans, "TempCMP");

                // The row is added only when a company matches, so an unknown code leaves the
                // result table empty.
                if (DbConn.dbDataSet.Tables["TempCMP"].Rows.Count > 0)
                {
                    DataRow CompanyDetails = DbConn.dbDataSet.Tables["TempCMP"].Rows[0];
                    dr[0] = CompanyDetails["CompanyName"].ToString().Trim();
                    DT.Rows.Add(dr);
                }

            }

            if (sCompanyCode.Trim() == "ALL")
            {
                // The ALL code is looked up as a real row in Companies, so its display name comes
                // from the data rather than from this code.
                string sSQLCompany = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='ALL'";
                DbConn.OpenTable(sSQLCompany, bWithTrans, "TempCMP1");

                if (DbConn.dbDataSet.Tables["TempCMP1"].Rows.Count > 0)
                {
                    DataRow CompanyDetails = DbConn.dbDataSet.Tables["TempCMP1"].Rows[0];
                    dr[0] = CompanyDetails["CompanyName"].ToString().Trim();
                    DT.Rows.Add(dr);
                }
            }

            return true;
        }

        /// <summary>
        /// Same as the session-based overload, except that the company code comes from the
        /// CompanyCode argument, which must not be null because ToUpper is called on it.
        /// </summary>
        public bool OpenTableCompanyProfile(ref DbConnect DbConn, bool bWithTrans, string CompanyCode, string sTableName)
        {
            DataTable DT = new DataTable(sTableName);
            DT.Columns.Add("COMPANY", typeof(String));
            DT.Clear();

            if (DbConn != null)
                if (DbConn.dbDataSet.Tables["CompanyTable"] != null)
                    DbConn.dbDataSet.Tables.Remove("CompanyTable");

            DbConn.dbDataSet.Tables.Add(DT);

            DataRow dr = DT.NewRow();
            string sCompanyCode;
            sCompanyCode = CompanyCode.ToUpper();

            if (sCompanyCode.Trim() != "ALL")
            {
                string sSQLCompany = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='" + SqlText(sCompanyCode) + "'";
                DbConn.OpenTable(sSQLCompany, bWithTrans, "TempCMP");

                if (DbConn.dbDataSet.Tables["TempCMP"].Rows.Count > 0)
                {
                    DataRow CompanyDetails = DbConn.dbDataSet.Tables["TempCMP"].Rows[0];
                    dr[0] = CompanyDetails["CompanyName"].ToString().Trim();
                    DT.Rows.Add(dr);
                }

            }

            if (sCompanyCode.Trim() == "ALL")
            {
                string sSQLCompany = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='ALL'";
                DbConn.OpenTable(sSQLCompany, bWithTrans, "TempCMP1");

                if (DbConn.dbDataSet.Tables["TempCMP1"].Rows.Count > 0)
                {
                    DataRow CompanyDetails = DbConn.dbDataSet.Tables["TempCMP1"].Rows[0];
                    dr[0] = CompanyDetails["CompanyName"].ToString().Trim();
                    DT.Rows.Add(dr);
                }
            }

            return true;
        }

        /// <summary>
        /// Loads every company's code and name, both right-trimmed, into sTableName.
        /// </summary>
        public bool OpenCompanyDetailTable(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            string sSQL;
            sSQL = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }

        /// <summary>
        /// Builds "order by [field] direction"; for example, sort field CompanyName with direction
        /// desc gives "order by [CompanyName] DESC". Unlike OpenCompanyDetailTable, the columns are
        /// not trimmed.
        /// </summary>
        public bool OpenCompanyProfilebySorting(ref DbConnect DbConn, bool bWithTrans, string sSortField, string sSortDirect, string sTableName)
        {
            string sSQL;
            sSQL = "select CompanyCode,CompanyName from Companies";
            sSQL += " order by [" + SqlName(sSortField) + "] " + SqlDirection(sSortDirect);

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }

        /// <summary>
        /// Loads the active DEP codes, ordered by code.
        /// </summary>
        public bool OpenTableDepartmentProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {

            string sSQL;
            sSQL = "select rtrim(CODE)CODE,rtrim([DESC]) [DESC] from CODE where CATEGORY='DEP' and IsActive=1 order by CODE";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }

        public bool OpenDepCstCatTablebySorting(ref DbConnect DbConn, bool bWithTrans, string sType, string sSortField, string sSortDirect, string sTableName)
        {

            string sSQL;
            // sType chooses the CATEGORY, so one method serves the DEP, CST and CAT lists; only
            // active codes are returned.
            sSQL = "select rtrim(CODE) CODE, rtrim([DESC]) [DESC] from CODE where CATEGORY = '" + SqlText(sType) + "' and IsActive=1 order by [" + SqlName(sSortField) + "] " + SqlDirection(sSortDirect);

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;
            return bRes;
        }

        public bool OpenDepCstCatTablebyFilter(ref DbConnect DbConn, bool bWithTrans, string sFilter, string sType, string sTableName)
        {

            string sSQL;
            // Matches sFilter anywhere in the code or description, e.g. FIN becomes like '%FIN%'.
            // An empty filter gives '%%', which matches every active row. Only quotes are escaped,
            // so % and _ in the filter still act as LIKE wildcards.
            sSQL = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] from CODE where CATEGORY = '" + SqlText(sType) + "' and IsActive=1 and (CODE like '%" + SqlText(sFilter) + "%' or [DESC] like '%" + SqlText(sFilter) + "%')";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }

        public bool OpenCompanyTablebyFilter(ref DbConnect DbConn, bool bWithTrans, string sFilter, string sType, string sTableName)
        {

            string sSQL;
            // Returns every column of the matching companies, with no active flag applied, ordered
            // by company code; sType does not enter the query.
            sSQL = "select * from COMPANIES where CompanyCode like '%" + SqlText(sFilter) + "%' or CompanyName like '%" + SqlText(sFilter) + "%' order by CompanyCode";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }


        public bool OpenTableCostCentreProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            string sSQL;
            // Loads the active CST codes, ordered by code.
            sSQL = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] from CODE where CATEGORY = 'CST' and IsActive=1 order by CODE";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }

        public bool OpenTableCategoryProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {

            string sSQL;
            // There is no ORDER BY, so the query does not fix the row order.
            sSQL = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = 'CAT' AND ISACTIVE=1";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }

        /// <summary>
        /// Returns the trimmed name of the first matching company, or an empty string when none
        /// matches. The lookup always goes through the table named COMPANY in the shared DataSet.
        /// </summary>
        public string GetCompanyName(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode)
        {
            string sSQL;
            bool bRes;

            PayrollAdapter adapter = new PayrollAdapter();
            // A code containing a quote is first passed through PayrollAdapter.DeleteUnWantedText,
            // and the result is escaped again by SqlText below.
            if (sCompanyCode.Contains("'")) sCompanyCode = adapter.DeleteUnWantedText(sCompanyCode);

            sSQL = "select COMPANYNAME from COMPANIES where COMPANYCODE='" + SqlText(sCompanyCode) + "'";
            bRes = DbConn.OpenTable(sSQL, bWithTrans, "COMPANY");
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["COMPANY"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["COMPANY"].Rows[0];
                return dr["COMPANYNAME"].ToString().Trim();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the trimmed description for a code within a category, or an empty string when
        /// there is no match. The IsActive flag is not checked, so inactive codes still resolve.
        /// </summary>
        public string GetDescription(ref DbConnect DbConn, bool bWithTrans, string sCode, string sCodeType)
        {
            string sSQL;
            bool bRes;

            PayrollAdapter adapter = new PayrollAdapter();
            if (sCode.Contains("'")) sCode = adapter.DeleteUnWantedText(sCode);
            if (sCodeType.Contains("'")) sCodeType = adapter.DeleteUnWantedText(sCodeType);

            sSQL = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CODE='" + SqlText(sCode) + "' AND CATEGORY = '" + SqlText(sCodeType) + "'";
            bRes = DbConn.OpenTable(sSQL, bWithTrans, "DESCTEMP");
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["DESCTEMP"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["DESCTEMP"].Rows[0];
                return dr["DESC"].ToString().Trim();
            }
            else
            {
                return "";
            }
        }

        public bool OpenCompanyDetailbyFilter(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sTableName)
        {
            string sSQL;
            // Joins COMPANIES to EMPLOYEE on company code to return the name and website of the
            // employer of one employee number; an unknown number yields an empty table.
            sSQL = "select CompanyName,WebsiteAddress from companies,EMPLOYEE where Companies.CompanyCode = EMPLOYEE.COMPANYCODE and EMPLOYEE.EMP_NO='" + SqlText(sEmpNo) + "'";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }

        public bool OpenDescriptionByCodeTable(ref DbConnect DbConn, bool bWithTrans, string codeType, string sTableName)
        {
            string sSQL;
            // Unlike the profile loaders, this one also includes inactive codes for the category,
            // ordered by code.
            sSQL = "select rtrim(CODE)CODE,rtrim([DESC]) [DESC] from CODE where CATEGORY='" + SqlText(codeType) + "' order by CODE";

            bool bRes;
            bRes = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (bRes == false)
                ErrMsg = DbConn.ErrMsg;
            else
                bRes = true;

            return bRes;
        }
    }
}
