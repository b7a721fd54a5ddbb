/*
 * Loads company and code-table lookup data into named tables of a DbConnect dataset that the
 * caller supplies. Most methods build a SQL string, run DbConn.OpenTable under the given table
 * name, copy DbConn.ErrMsg into ErrMsg on failure and return OpenTable's flag. String values go
 * inside quoted literals after SqlText doubles their single quotes, column names pass through
 * SqlName, and sort order passes through SqlSortDirection. GetCompanyName and GetDescription
 * instead pass quoted input through PayrollAdapter.DeleteUnWantedText and return a single trimmed
 * string. The two OpenTableCompanyProfile overloads build their result table by hand, holding at
 * most one company name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.DbUtil;
using System.Security.Cryptography;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Mail;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class CompanynameAdapter
    {
        /// <summary>
        /// Written only when a query fails and never cleared, so after a successful call it still
        /// holds any earlier message.
        /// </summary>
        protected string sErrMsg;

        public CompanynameAdapter()
        {
        }

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' literal; for example, O'Neil
        /// becomes O''Neil. Null stays null, and string concatenation then adds nothing, giving ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets so a name wrapped in [ ] is read as one identifier; for
        /// example, a]b becomes a]]b.
        /// </summary>
        private static string SqlName(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }

        /// <summary>
        /// Returns only the two keywords. " desc " gives DESC, while "down", empty or null all give
        /// ASC.
        /// </summary>
        private static string SqlSortDirection(string value)
        {
            return value != null && value.Trim().Equals("DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        }

        /// <summary>
        /// Builds a one-column COMPANY table registered under sTableName and fills it with the name
        /// of the company in the session's access token.
        /// </summary>
        public bool OpenTableCompanyProfile(ref DbConnect DbConn, Boolean bWithTrans, string sTableName)
        {            
            DataTable dt = new DataTable(sTableName);
            dt.Columns.Add("COMPANY", typeof(string));
            dt.Clear();
            // Any table already named sTableName is dropped before the new table is added, so a
            // repeat call does not throw a duplicate-name error.
            if (DbConn != null && DbConn.dbDataSet.Tables[sTableName] != null)
                DbConn.dbDataSet.Tables.Remove(sTableName);
            DbConn.dbDataSet.Tables.Add(dt);

            DataRow dr = dt.NewRow();

            // Expects an EPayrollToken in the session under that key. The code is upper-cased, so
            // "all" is treated as ALL.
            string userAccessCompany = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            if (userAccessCompany.Trim() != "ALL")
            {
                string Sql = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='" + SqlText(userAccessCompany) + "'";
                // The lookup result stays in the dataset as TempCMP, and the hand-built table
                // takes only the trimmed name from it.
                DbConn.OpenTable(Sql, bWithTrans, "TempCMP");

                if (DbConn.dbDataSet.Tables["TempCMP"].Rows.Count > 0)
                {
                    DataRow drr = DbConn.dbDataSet.Tables["TempCMP"].Rows[0];
                    dr[0] = drr["CompanyName"].ToString().Trim();
                    dt.Rows.Add(dr);
                }
            }

            // A user with ALL access gets the name stored on the Companies row whose code is
            // literally 'ALL'.
            if (userAccessCompany.Trim() == "ALL")
            {
                string Sql = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='ALL'";
                DbConn.OpenTable(Sql, bWithTrans, "TempCMP1");

                if (DbConn.dbDataSet.Tables["TempCMP1"].Rows.Count > 0)
                {
                    DataRow drr = DbConn.dbDataSet.Tables["TempCMP1"].Rows[0];
                    dr[0] = drr["CompanyName"].ToString().Trim();
                    dt.Rows.Add(dr);
                }
            }
            // Returns true whatever the lookups found. An unknown company leaves the table empty
            // rather than giving false.
            return (true);
        }

        /// <summary>
        /// Same as the session-based overload, but the company code comes from the caller and must
        /// not be null, since ToUpper is called on it.
        /// </summary>
        public bool OpenTableCompanyProfile(ref DbConnect DbConn, Boolean bWithTrans, string CompanyCode, string sTableName)
        {
            DataTable dt = new DataTable(sTableName);
            dt.Columns.Add("COMPANY", typeof(string));
            dt.Clear();
            if (DbConn != null && DbConn.dbDataSet.Tables[sTableName] != null)
                DbConn.dbDataSet.Tables.Remove(sTableName);
            DbConn.dbDataSet.Tables.Add(dt);

            DataRow dr = dt.NewRow();

            string userAccessCompany = CompanyCode.ToUpper();

            if (userAccessCompany.Trim() != "ALL")
            {
                string Sql = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='" + SqlText(userAccessCompany) + "'";
                DbConn.OpenTable(Sql, bWithTrans, "TempCMP");

                if (DbConn.dbDataSet.Tables["TempCMP"].Rows.Count > 0)
                {
                    DataRow drr = DbConn.dbDataSet.Tables["TempCMP"].Rows[0];
                    dr[0] = drr["CompanyName"].ToString().Trim();
                    dt.Rows.Add(dr);
                }
            }

            if (userAccessCompany.Trim() == "ALL")
            {
                string Sql = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies where companycode='ALL'";
                DbConn.OpenTable(Sql, bWithTrans, "TempCMP1");

                if (DbConn.dbDataSet.Tables["TempCMP1"].Rows.Count > 0)
                {
                    DataRow drr = DbConn.dbDataSet.Tables["TempCMP1"].Rows[0];
                    dr[0] = drr["CompanyName"].ToString().Trim();
                    dt.Rows.Add(dr);
                }
            }
            return (true);
        }

        /// <summary>
        /// Every company with code and name right-trimmed, with no ORDER BY.
        /// </summary>
        public bool OpenCompanyDetailTable(ref DbConnect DbConn, Boolean bWithTrans, string sTableName)
        {
            string Sql = "select rtrim(CompanyCode)CompanyCode,rtrim(CompanyName)CompanyName from Companies";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }

        public bool OpenCompanyProfilebySorting(ref DbConnect DbConn, Boolean bWithTrans,
            string sSortField, string sSortDirect, string sTableName)
        {
            // For example, sSortField "CompanyName" with "desc" gives order by [CompanyName] DESC.
            string Sql = "select CompanyCode,CompanyName from Companies " + "order by [" + SqlName(sSortField) + "] " + SqlSortDirection(sSortDirect);
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }

        public bool OpenTableDepartmentProfile(ref DbConnect DbConn, Boolean bWithTrans, string sTableName)
        {
            // Active department codes (category DEP), ordered by CODE.
            string Sql = "select rtrim(CODE)CODE,rtrim([DESC]) [DESC] from CODE where CATEGORY='DEP' and IsActive=1 order by CODE";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }

        /// <summary>
        /// sType selects the CODE category, such as DEP, CST or CAT used by the fixed loaders here.
        /// Only active rows are returned, sorted by the given column and direction.
        /// </summary>
        public bool OpenDepCstCatTablebySorting(ref DbConnect DbConn, Boolean bWithTrans, string sType, string sSortField, string sSortDirect, string sTableName)
        {
            string Sql = "select rtrim(CODE) CODE, rtrim([DESC]) [DESC] from CODE where CATEGORY = '" + SqlText(sType) + "' and IsActive=1 " +
               "order by [" + SqlName(sSortField) + "] " + SqlSortDirection(sSortDirect);

            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }
        public bool OpenDepCstCatTablebyFilter(ref DbConnect DbConn, Boolean bWithTrans, string sFilter, string sType, string sTableName)
        {
            // Substring match on code or description. Only quotes are escaped, so % and _ in
            // sFilter still act as LIKE wildcards, and an empty filter matches every active code
            // in the category.
            string Sql = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] from CODE where CATEGORY = '" + SqlText(sType) + "' and IsActive=1 and (CODE like '%" + SqlText(sFilter) + "%' or [DESC] like '%" + SqlText(sFilter) + "%')";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }
        public bool OpenCompanyTablebyFilter(ref DbConnect DbConn, Boolean bWithTrans, string sFilter, string sType, string sTableName)
        {
            // Returns every Companies column where the filter appears in either code or name,
            // ordered by code.
            string Sql = "select * from COMPANIES where CompanyCode like '%" + SqlText(sFilter) + "%' or CompanyName like '%" + SqlText(sFilter) + "%' "
                         + "order by CompanyCode";

            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }


        public bool OpenTableCostCentreProfile(ref DbConnect DbConn, Boolean bWithTrans, string sTableName)
        {
            string Sql = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] from CODE where CATEGORY = 'CST' and IsActive=1 order by CODE";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }

        public bool OpenTableCategoryProfile(ref DbConnect DbConn, Boolean bWithTrans, string sTableName)
        {
            // Active category codes (CAT), with no ORDER BY, unlike the department and cost-centre
            // loaders.
            string Sql = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = 'CAT' AND ISACTIVE=1";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }

        /// <summary>
        /// Input containing a quote is passed through PayrollAdapter.DeleteUnWantedText before
        /// being placed in the literal; SqlText is not used here.
        /// </summary>
        public string GetCompanyName(ref DbConnect DbConn, Boolean bWithTrans, string sCompanyCode)
        {
            PayrollAdapter PayAdapter = new PayrollAdapter();
            if (sCompanyCode.Contains("'")) sCompanyCode = PayAdapter.DeleteUnWantedText(sCompanyCode);

            string Sql = "select COMPANYNAME from COMPANIES where COMPANYCODE='" + sCompanyCode + "'";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, "COMPANY");
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;

            // An unmatched code returns an empty string rather than null.
            if (DbConn.dbDataSet.Tables["COMPANY"].Rows.Count > 0)
            {
                DataRow drr = DbConn.dbDataSet.Tables["COMPANY"].Rows[0];
                return drr["COMPANYNAME"].ToString().Trim();
            }
            else
            {
                return "";
            }
            
        }

        /// <summary>
        /// Looks up the trimmed description for one code within one category, using the same quote
        /// handling as GetCompanyName, and returns "" when no row matches.
        /// </summary>
        public string GetDescription(ref DbConnect DbConn, Boolean bWithTrans, string sCode,string sCodeType)
        {
            PayrollAdapter PayAdapter = new PayrollAdapter();
            if (sCode.Contains("'")) sCode = PayAdapter.DeleteUnWantedText(sCode);
            if (sCodeType.Contains("'")) sCodeType = PayAdapter.DeleteUnWantedText(sCodeType);

            string Sql = "SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CODE='" + sCode + "' AND CATEGORY = '" + sCodeType + "'";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, "DESCTEMP");
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["DESCTEMP"].Rows.Count > 0)
            {
                DataRow drr = DbConn.dbDataSet.Tables["DESCTEMP"].Rows[0];
                return drr["DESC"].ToString().Trim();
            }
            else
            {
                return "";
            }
        }

        public bool OpenCompanyDetailbyFilter(ref DbConnect DbConn, Boolean bWithTrans,string sEmpNo, string sTableName)
        {
            // Joins each employee to its company, so the result holds the name and website of the
            // company that employee sEmpNo belongs to.
            string Sql = "select CompanyName,WebsiteAddress from companies,EMPLOYEE where Companies.CompanyCode = EMPLOYEE.COMPANYCODE and EMPLOYEE.EMP_NO='" + SqlText(sEmpNo) + "'";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName); 
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }

        public bool OpenDescriptionByCodeTable(ref DbConnect DbConn, Boolean bWithTrans, string codeType, string sTableName)
        {
            // Has no IsActive filter, so inactive codes are included, unlike the other code-table
            // loaders here.
            string Sql = "select rtrim(CODE)CODE,rtrim([DESC]) [DESC] from CODE where CATEGORY='" + SqlText(codeType) + "' order by CODE";
            Boolean bQry = DbConn.OpenTable(Sql, bWithTrans, sTableName);
            if (!bQry)
                ErrMsg = DbConn.ErrMsg;
            return (bQry);
        }
    }
}
