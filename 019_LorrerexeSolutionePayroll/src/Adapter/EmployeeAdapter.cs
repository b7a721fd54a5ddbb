/*
 * Provides data access for employee records, the CODE lookup table and EMPSERV rows in the payroll
 * web application. Most methods follow one pattern. They build a SQL string, collect named values
 * in a dictionary whose keys carry DbConn.ParamSyntax, and call DbConnect.OpenTable, ExecuteScalar
 * or ExecuteNonQuery. On failure they copy DbConn.ErrMsg into ErrMsg. Reads land as named tables
 * in DbConn.dbDataSet, where either the method or its caller picks up the rows. Employee listings
 * and the first/last number lookups are limited to the company code in the session's
 * EPayrollToken, unless that code is empty or "ALL". The caller owns the DbConnect passed by ref
 * and passes bWithTrans straight through.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Data.Common;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        protected DropDownList ddlEmployeeID;

        /// <summary>
        /// Holds the message of the last failed database call. No method in this class resets it on
        /// success, so it is meaningful only right after a method returns false or an empty result.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }



        /// <summary>
        /// Open Employee Profile Details.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="sTableName">returned table name.</param>
        /// <returns>true if no error, false with error.</returns>
        public bool OpenTableEmployeeProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            // DISTINCT applies to the whole select list, not just EMP_NO. Both dates are converted
            // with SQL Server style 103 (dd/mm/yyyy) and keep their own column names, so the
            // result table holds display strings rather than date values.
            string sSql = "select distinct(EMP_NO)EMP_NO,EMP_NAME,convert(varchar(12),HIRED_DATE,103)HIRED_DATE,convert(varchar(12),TERMINATION_DATE,103)TERMINATION_DATE from EMPLOYEE ";
            Dictionary<string, object> param = new Dictionary<string, object>();

            // The token is read from the session again for every check, so an EPayrollToken must
            // be in session. An empty code or "ALL" adds no filter and lists every company's
            // employees.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                // WHERE is added only inside this branch, and the trailing space keeps it apart
                // from the ORDER BY appended next.
                sSql = sSql + "where COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE ";
                param.Add(DbConn.ParamSyntax + "COMPANYCODE", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);
            }

            sSql += "order by EMP_NO";

            // On success the rows are in DbConn.dbDataSet under sTableName; on failure the
            // DbConnect message is copied into ErrMsg and false is returned.
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, param);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Open Employee Profile Details By sorting.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="sTableName">returned table name.</param>
        /// <returns>true if no error, false with error.</returns>
        public bool OpenTableEmployeebySorting(ref DbConnect DbConn, bool bWithTrans, string sSortField, string sSortDirect, string sTableName)
        {
            // Same select and company filter as OpenTableEmployeeProfile; only the ORDER BY clause
            // differs.
            string sSql = "select distinct(EMP_NO)EMP_NO,EMP_NAME,convert(varchar(12),HIRED_DATE,103)HIRED_DATE,convert(varchar(12),TERMINATION_DATE,103)TERMINATION_DATE from EMPLOYEE ";
            Dictionary<string, object> param = new Dictionary<string, object>();

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sSql = sSql + "where COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE ";
                param.Add(DbConn.ParamSyntax + "COMPANYCODE", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);
            }

            // Both parts of the ORDER BY come from the two mappers below, so only one of four
            // fixed column names and ASC, DESC or nothing reach the statement text. For example,
            // "emp_name" with "Descending" gives "order by EMP_NAME DESC".
            sSql = sSql + "order by " + GetEmployeeSortColumn(sSortField) + " " + GetSortDirection(sSortDirect);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, param);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Maps a sort field to one of the columns returned by the employee listing.
        /// </summary>
        private static string GetEmployeeSortColumn(string sSortField)
        {
            // The accepted sort fields are exactly the four columns the listing query returns.
            string[] arrColumns = { "EMP_NO", "EMP_NAME", "HIRED_DATE", "TERMINATION_DATE" };
            // A null field becomes empty, then whitespace and square brackets are trimmed. For
            // example, " [hired_date] " becomes "hired_date", which matches HIRED_DATE below
            // because the comparison ignores case.
            string sField = (sSortField ?? "").Trim().Trim('[', ']');
            foreach (string sColumn in arrColumns)
            {
                if (string.Equals(sColumn, sField, StringComparison.OrdinalIgnoreCase))
                    return sColumn;
            }
            // Any field not in the list, including an empty one, falls back to ordering by
            // employee number.
            return "EMP_NO";
        }

        /// <summary>
        /// Maps a sort direction to ASC or DESC.
        /// </summary>
        private static string GetSortDirection(string sSortDirect)
        {
            // The direction is upper-cased and matched by prefix, so "desc", "Descending" and
            // "DESC " all give DESC, and "asc" or "ascending" give ASC.
            string sDirect = (sSortDirect ?? "").Trim().ToUpperInvariant();
            if (sDirect.StartsWith("DESC"))
                return "DESC";
            if (sDirect.StartsWith("ASC"))
                return "ASC";
            // Anything else returns empty, which leaves no direction after the column name, and
            // SQL then sorts ascending.
            return "";
        }

        /// <summary>
        /// Open Employee Profile Details By Filter search.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="sTableName">returned table name.</param>
        /// <returns>true if no error, false with error.</returns>
        public bool OpenTableEmployeeProfileByFilter(ref DbConnect DbConn, bool bWithTrans, string sEmployee, string sTableName)
        {
            // The search text is wrapped in % on both sides, so a row matches when either column
            // contains it anywhere. The OR is in parentheses so the company condition appended
            // below applies to both columns. Unlike the other listings, this query has no DISTINCT
            // and no ORDER BY.
            string sSql = "select EMP_NO,EMP_NAME,convert(varchar(12),HIRED_DATE,103)HIRED_DATE,convert(varchar(12),TERMINATION_DATE,103)TERMINATION_DATE from EMPLOYEE where (EMP_NO like '%' + " + DbConn.ParamSyntax + "EMPLOYEE + '%' or EMP_NAME like '%' + " + DbConn.ParamSyntax + "EMPLOYEE + '%') ";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMPLOYEE", sEmployee);

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                // The statement already has a WHERE clause, so the company filter joins with
                // "and".
                sSql = sSql + "and COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE ";
                param.Add(DbConn.ParamSyntax + "COMPANYCODE", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);
            }

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, param);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// To get CompanyCode that can Access.
        /// </summary>
        /// <returns> string</returns>
        public string GetCompanyCodeByAccessRight()
        {
            string sCompanyCode = "";

            // The EmployeeFilter table in the session token supplies the COMPANYCODE rows the
            // current user may access, and it may list the same code more than once.
            DataTable tbl = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).EmployeeFilter;

            // An empty filter returns "" right away, which also keeps the Substring at the end
            // from running on a string shorter than three characters.
            if (tbl.Rows.Count == 0)
                return "";

            // An empty filter expression with sort "COMPANYCODE" returns every row ordered by
            // company code.
            DataRow[] arrrowseorting = tbl.Select("", "COMPANYCODE");

            // Scratch table of the distinct trimmed codes seen so far, used only to drop repeats
            // while keeping the sorted order.
            System.Data.DataTable ExistTable = new System.Data.DataTable();

            ExistTable.Columns.Add("COMPANYCODE", typeof(string));


            for (int i = 0; i < arrrowseorting.Length; i++)
            {
                DataRow trows = arrrowseorting[i];

                // The lookup uses the trimmed value, so "A" and "A " count as one code and only
                // the first is kept.
                DataRow[] res = ExistTable.Select("COMPANYCODE='" + trows["COMPANYCODE"].ToString().Trim() + "'");

                if (res.Length > 0)
                    continue;

                DataRow exitrows = ExistTable.NewRow();
                exitrows["COMPANYCODE"] = trows["COMPANYCODE"].ToString().Trim();
                ExistTable.Rows.Add(exitrows);
            }

            for (int i = 0; i < ExistTable.Rows.Count; i++)
            {
                DataRow row = ExistTable.Rows[i];

                // Each code is followed by the three-character separator quote-comma-quote.
                sCompanyCode += row["COMPANYCODE"] + "','";
            }

            // Removes the last separator. For example, rows "B", "A " and "B" sort to A, B, B and
            // dedupe to A, B, giving "A','B','" and then "A','B", which has quotes only between
            // codes.
            sCompanyCode = sCompanyCode.Substring(0, sCompanyCode.Length - 3);

            return sCompanyCode;
        }

        /// <summary>
        /// To get the first employee no.
        /// </summary>
        /// <param name="DbCoon">returned DBconnect object.</param>
        /// <param name="bWithTrans">Boolean.</param>
        /// <returns>string</returns>
        public string GetFirstEmpNo(ref DbConnect DbCoon, bool bWithTrans)
        {
            // TOP 1 with ascending EMP_NO returns the lowest employee number in the database's
            // string ordering, within the session company when one is set.
            string sSql = "select top 1 EMP_NO from EMPLOYEE ";
            Dictionary<string, object> param = new Dictionary<string, object>();

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sSql = sSql + "where COMPANYCODE=" + DbCoon.ParamSyntax + "COMPANYCODE ";
                param.Add(DbCoon.ParamSyntax + "COMPANYCODE", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);
            }

            sSql += "order by EMP_NO";

            // The result goes into table TEMPEMP, while GetLastEmpNo uses TEMPEMP2, so the two
            // results are kept in separate tables of the same DataSet.
            bool bResult = DbCoon.OpenTable(sSql, bWithTrans, "TEMPEMP", param);
            if (!bResult)
                ErrMsg = DbCoon.ErrMsg;

            // Returns the trimmed first column of the single row, or "" when no employee matches.
            if (DbCoon.dbDataSet.Tables["TEMPEMP"].Rows.Count > 0)
            {
                DataRow dr = DbCoon.dbDataSet.Tables["TEMPEMP"].Rows[0];
                return dr[0].ToString().Trim();
            }

            return "";
        }

        /// <summary>
        /// To get the last employee no.
        /// </summary>
        /// <param name="DbCoon">returned DBconnect object.</param>
        /// <param name="bWithTrans">Boolean</param>
        /// <returns>string</returns>
        public string GetLastEmpNo(ref DbConnect DbCoon, bool bWithTrans)
        {
            string sSql = "select top 1 EMP_NO from EMPLOYEE ";
            Dictionary<string, object> param = new Dictionary<string, object>();

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sSql = sSql + "where COMPANYCODE=" + DbCoon.ParamSyntax + "COMPANYCODE ";
                param.Add(DbCoon.ParamSyntax + "COMPANYCODE", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);
            }

            // Descending order makes TOP 1 return the highest employee number instead of the
            // lowest.
            sSql += "order by EMP_NO desc";

            bool bResult = DbCoon.OpenTable(sSql, bWithTrans, "TEMPEMP2", param);
            if (!bResult)
                ErrMsg = DbCoon.ErrMsg;

            if (DbCoon.dbDataSet.Tables["TEMPEMP2"].Rows.Count > 0)
            {
                DataRow dr = DbCoon.dbDataSet.Tables["TEMPEMP2"].Rows[0];
                return dr[0].ToString().Trim();
            }

            return "";
        }
        /// <summary>
        /// To Get Payslip Open File Password
        /// </summary>
        /// <param name="DbConn">DBconection Object(Reference)</param>
        /// <param name="bWithTrans">Database transaction Status</param>
        /// <param name="sEmpNo">Employee NO.</param>
        /// <returns>Decrypted password</returns>
        public string GetOpenFilePassword(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // Reads the stored file-open password for one employee into its own table, PassTable.
            string sTbName = "PassTable",
                sSql = "select E_PASS from EMPLOYEE where EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTbName, param);
            {
                // Returns "" both when the query fails and when no employee has that number.
                if (!bResult || DbConn.dbDataSet.Tables[sTbName].Rows.Count == 0)
                    return "";

                DataRow dr = DbConn.dbDataSet.Tables[sTbName].Rows[0];
                string sPass = dr["E_PASS"].ToString().Trim();
                // Only values longer than 15 characters are treated as encrypted. Shorter ones are
                // returned trimmed, exactly as stored.
                if (sPass != null && sPass.Length > 15)
                {
                    // LoginSession.RijndaelPwdEncrypt picks the scheme: "1" uses RijndaelEncrypt,
                    // and "2" or EPayrollSession.EncryptEPayslip uses EncryptUtil.AesDecrypt. "1"
                    // is tested first, so EncryptEPayslip has no effect then. Any other setting
                    // returns the stored text unchanged.
                    if (LoginSession.RijndaelPwdEncrypt == "1")
                    {
                        RijndaelEncrypt rijndaelEncrypt = new RijndaelEncrypt();
                        sPass = rijndaelEncrypt.Decrypting(sPass);

                    }
                    else if (LoginSession.RijndaelPwdEncrypt == "2" || EPayrollSession.EncryptEPayslip)
                    {
                        sPass = EncryptUtil.AesDecrypt(sPass);

                    }
                }
                return sPass;
            }
        }

        /// <summary>
        /// To get the code table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="bWithTrans">Boolean</param>
        /// <param name="sTableName">Name of Table</param>
        /// <returns>true if no error, false with error.</returns>
        public bool OpenTableCode(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCategory)
        {
            // Lists only active codes (ISACTIVE '1') of one category, ordered by code. DESC is
            // bracketed because it is a SQL keyword.
            string sSql = "SELECT CODE, [DESC] FROM CODE WHERE CATEGORY = " + DbConn.ParamSyntax + "CATEGORY AND ISACTIVE='1' ORDER BY CODE";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "CATEGORY", sCategory);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, param);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }


        /// <summary>
        /// To Open the dataset table according to different code category. 
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="transaction">Boolean</param>
        /// <param name="sTableName">Name of Table</param>
        /// <param name="groupId">Group Id of Module such as "EMPLOYEE", "HUMANRESOURCE", "LOOKUP", "SOCSOPAID", "TAX"</param>
        /// <param name="category">Name of each extensive code category.</param>
        /// <returns>true if executes successfully.</returns>
        public bool OpenTableCodeProfile(ref DbConnect DbConn, bool transaction, string sTableName, string groupId, string category, string code, string description)
        {
            bool ret = false;

            Dictionary<string, object> paramCategory = new Dictionary<string, object>();
            string sqlCondition = string.Empty;

            // If there is code value, build sql where clause condition for code
            if (!string.IsNullOrEmpty(code))
            {
                // Code and description are optional exact-match filters. A null or empty value
                // adds no condition, so with both empty the whole category is returned.
                sqlCondition = sqlCondition + " AND CODE =" + DbConn.ParamSyntax + "CODE";
                paramCategory.Add(DbConn.ParamSyntax + "CODE", code);
            }

            // If there is description value, build sql where clause condition for description
            if (!string.IsNullOrEmpty(description))
            {
                sqlCondition = sqlCondition + " AND [DESC] = " + DbConn.ParamSyntax + "DESC";
                paramCategory.Add(DbConn.ParamSyntax + "DESC", description);
            }

            //sqlSelect include sqlCondition that build above
            string sqlSelect = "SELECT CATEGORY, CODE, [DESC] FROM CODE WHERE CATEGORY = " + DbConn.ParamSyntax + "CATEGORY" + 
                sqlCondition + " ORDER BY [DESC]";
            // The category is always required. There is no ISACTIVE condition, so codes
            // deactivated by DeleteTableCodeProfile still appear here, ordered by description.
            paramCategory.Add(DbConn.ParamSyntax + "CATEGORY", category);

            ret = DbConn.OpenTable(sqlSelect, transaction, sTableName, paramCategory);
            
            if (!ret)
                ErrMsg = DbConn.ErrMsg;

            return ret;
        }

        /// <summary>
        /// To update the Code Table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="itmCode">Code item.</param>
        /// <returns>true if executed successfully</returns>
        public bool UpadateTableCodeProfile(ref DbConnect DbConn, bool bWithTrans, CodeItem itmCode)
        {
            // Only the description changes. CODE and CATEGORY together pick the row, so a pair
            // with no matching record changes no row.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("@CODE", itmCode.Code);
            param.Add("@DESC", itmCode.Description);
            param.Add("@CATEGORY", itmCode.Category);

            string sSQL = "UPDATE CODE SET [DESC] = @DESC WHERE CODE = @CODE and CATEGORY=@CATEGORY";
            bool bret = DbConn.ExecuteNonQuery(sSQL, bWithTrans, param);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;

            return bret;
        }

        /// <summary>
        /// To Append the Code Table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="itmCode">Code item.</param>
        /// <returns>true if executed successfully</returns>
        public bool InsertTableCodeProfile(ref DbConnect DbConn, bool bWithTrans, CodeItem itmCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
            param.Add(DbConn.ParamSyntax + "DESC", itmCode.Description);
            param.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
            // Every inserted code starts active, so OpenTableCode lists it right away.
            param.Add(DbConn.ParamSyntax + "ISACTIVE", 1);

            string sSQL = "INSERT INTO CODE ( CODE,[DESC],CATEGORY,ISACTIVE)"
                 + " VALUES ( @CODE,@DESC,@CATEGORY,@ISACTIVE);";
            bool bret = DbConn.ExecuteNonQuery(sSQL, bWithTrans, param);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;

            return bret;
        }

        /// <summary>
        /// To Delete from the Code Table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="itmCode">Code item.</param>
        /// <returns>true if executed successfully</returns>
        public bool DeleteTableCodeProfile(ref DbConnect DbConn, bool bWithTrans, CodeItem itmCode)
        {
            //To avoid the payroll audit error, the code will not deleted from, instead of it will be
            //mark as not active
            Dictionary<string, object> param = new Dictionary<string, object>();

            // The row stays in CODE with ISACTIVE set to '0'. OpenTableCode stops listing it, but
            // OpenTableCodeProfile still returns it.
            param.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
            param.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
            string sSQL = "UPDATE CODE SET ISACTIVE = '0' WHERE CODE = @CODE and CATEGORY=@CATEGORY";
            bool bret = DbConn.ExecuteNonQuery(sSQL, bWithTrans, param);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;

            return bret;
        }

        /// <summary>
        /// Get the Payroll Group of an employee.
        /// </summary>
        /// <param name="DbConn">DBconnect object(reference)</param> 
        /// <param name="sEmpNo">Employee No.</param>
        /// <param name="sPayGroup">Returned pay group.</param>
        /// <returns>true if executed successfully</returns>
        public bool getEmployeePayGroup(ref DbConnect DbConn, string sEmpNo, ref string sPayGroup)
        {
            Dictionary<string, object> dicTemp = new Dictionary<string, object>();
            dicTemp.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string strSQL = "SELECT PAY_GROUP FROM EMPLOYEE WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";

            // Uses the OpenTable overload that takes no transaction flag; on failure ErrMsg is set
            // and sPayGroup is not touched.
            if (!DbConn.OpenTable(strSQL, "sTblTempPayGroup", dicTemp))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                // When no employee matches, sPayGroup keeps whatever value the caller passed in
                // and the method still returns true, so callers should initialise it before the
                // call.
                if (DbConn.dbDataSet.Tables["sTblTempPayGroup"] != null && DbConn.dbDataSet.Tables["sTblTempPayGroup"].Rows.Count > 0)
                {
                    DataRow row = DbConn.dbDataSet.Tables["sTblTempPayGroup"].Rows[0];
                    sPayGroup = row["PAY_GROUP"].ToString().Trim();
                }
                return true;
            }
        }




        /// <summary>
        /// Insert for Employee Profile Table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="bWithTrans">boolean.</param>
        /// <param name="param">Dictionary object</param>
        /// <returns>true if executed successfully</returns>
        public bool InsertEmpProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // PrepareInsertStatement and GetParamDictionary both work from the same param
            // dictionary, so the statement text and its values are derived from one source for the
            // EMPLOYEE insert.
            string sSQL = DbConn.PrepareInsertStatement("EMPLOYEE", param);
            Dictionary<string, object> paramValues = DbConn.GetParamDictionary(param);

            bool bret = DbConn.ExecuteNonQuery(sSQL, bWithTrans, paramValues);
            if (!bret)
            {
                ErrMsg = DbConn.ErrMsg;
                return bret;
            }
            else
                return bret;
        }

        /// <summary>
        /// Select for Employee Profile Table.
        /// </summary>
        /// <param name="Dbconn">returned DBconnect object.</param>
        /// <param name="sEmpNo">Employee No.</param>
        /// <returns>the FUND_LEVY value of the employee</returns>
        public string CheckLevyChange(ref DbConnect Dbconn, string sEmpNo)
        {
            Dictionary<string, object> paramValues = new Dictionary<string, object>();
            paramValues.Add(Dbconn.ParamSyntax + "EMP_NO", sEmpNo);
            string sSQL = "Select FUND_LEVY From EMPLOYEE Where EMP_NO=" + Dbconn.ParamSyntax + "EMP_NO";

            string sCheckLevyChange = "";
            // Runs without a transaction and writes the scalar into sCheckLevyChange, which starts
            // as "". The method returns that string whether or not the call succeeded, and sets
            // ErrMsg only on failure.
            bool bret = Dbconn.ExecuteScalar(sSQL, false, ref sCheckLevyChange, paramValues);
            if (!bret)
            {
                ErrMsg = Dbconn.ErrMsg;
                return sCheckLevyChange;
            }
            else
                return sCheckLevyChange;
        }

        /// <summary>
        /// Update Employee Profile Table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="bWithTrans">boolean.</param>
        /// <param name="param">Dictionary object</param>
        /// <param name="condition">Dictionary object</param>
        /// <returns>true if executed successfully</returns>
        public bool UpdateEmpProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // param supplies the columns to set and condition the rows to match. Both, with
            // DbConn.ConditionText, go to GetParamDictionary so the values line up with the
            // statement PrepareUpdateStatement built.
            string sSQL = DbConn.PrepareUpdateStatement("EMPLOYEE", param, condition);
            Dictionary<string, object> paramValues = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bret = DbConn.ExecuteNonQuery(sSQL, bWithTrans, paramValues);
            if (!bret)
            {
                ErrMsg = DbConn.ErrMsg;
                return bret;
            }
            else
                return bret;
        }

        /// <summary>
        /// Delete Employee Profile Table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="bWithTrans">boolean.</param>
        /// <param name="param">Dictionary object</param>
        /// <returns>true if executed successfully</returns>
        public bool DeleteEmpProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Here param describes which EMPLOYEE rows to delete, and DbConn.ConditionText is
            // passed to GetParamDictionary to build the values for that condition.
            string sSQL = DbConn.PrepareDeleteStatement("EMPLOYEE", param);
            Dictionary<string, object> paramValues = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bret = DbConn.ExecuteNonQuery(sSQL, bWithTrans, paramValues);
            if (!bret)
            {
                ErrMsg = DbConn.ErrMsg;
                return bret;
            }
            else
                return bret;
        }

        /// <summary>
        /// Employee Profile Table.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="bWithTrans">boolean.</param>
        /// <param name="sTableName">Table name.</param>
        /// <param name="sEmpNo">Employee No.</param>
        /// <returns>true if executed successfully</returns>
        public bool OpenTableEmpProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo)
        {
            bool bret = false;
            string sSQL = string.Format("SELECT * FROM EMPLOYEE");
            Dictionary<string, object> param = new Dictionary<string, object>();

            //sEmpNo parameter given
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                // With a null or empty sEmpNo no WHERE is added, so every employee is loaded with
                // all columns.
                sSQL = sSQL + " WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
                param.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            }


            bret = DbConn.OpenTable(sSQL, bWithTrans, sTableName, param);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;

            return bret;
        }

        /// <summary>
        /// Open Retired Age By Company. 
        /// </summary>
        /// <param name="DbConn">Dbconnect object.</param>
        /// <param name="bWithTrans">WithTrans.</param>
        /// <param name="sCompanyCode">company code</param>
        /// <param name="sRetiredAge">returned Retired Age based on Company code.</param>
        /// <returns>True if executed successfully</returns>
        public bool GetRetiredAgeByCompany(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode, ref string sRetiredAge)
        {
            // Reset first so a failed query leaves it empty, which differs from the "0" set below
            // when the query succeeds but finds no row.
            sRetiredAge = string.Empty;


            Dictionary<string, object> dictCodeCompany = new Dictionary<string, object>();
            dictCodeCompany.Add(DbConn.ParamSyntax + "CompanyCode", sCompanyCode);

            // PAYPARA1 is reached through Companies_Countries by PROFILECODE and then joined to
            // Companies, so a company's retirement age comes from the profile linked to it.
            string sSQL = "SELECT PAYPARA1.PROFILECODE, Companies.CompanyCode, PAYPARA1.RETIRE_AGE,PAYPARA1.PROBATION_PRD ";
            sSQL += " FROM PAYPARA1 INNER JOIN Companies_Countries ON PAYPARA1.PROFILECODE = Companies_Countries.PROFILECODE ";
            sSQL += " INNER JOIN Companies ON Companies_Countries.CompanyCode = Companies.CompanyCode ";

            // Without a company code no WHERE is added, and the first row of the unfiltered join
            // supplies the age.
            if (!string.IsNullOrEmpty(sCompanyCode)){
                sSQL = sSQL + "WHERE Companies.CompanyCode=" + DbConn.GetParamSyntax() + "CompanyCode";
            }

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "tblPaypar1", dictCodeCompany);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (bResult && DbConn.dbDataSet.Tables["tblPaypar1"] != null
                        && DbConn.dbDataSet.Tables["tblPaypar1"].Rows.Count > 0)
                {
                    //retrieved from tblPaypar1 based on per company code
                    sRetiredAge = DbConn.dbDataSet.Tables["tblPaypar1"].Rows[0]["RETIRE_AGE"].ToString();                  
                }
                else
                {
                    // results not found                    
                    sRetiredAge = "0";
                }
                return bResult;
            }
        }


        /// <summary>
        /// Open Retired Age And Hired Age By Company. 
        /// </summary>
        /// <param name="DbConn">Dbconnect object.</param>
        /// <param name="bWithTrans">WithTrans.</param>
        /// <param name="sCompanyCode">company code</param>
        /// <param name="sRetiredAge">returned Retired Age based on Company code.</param>
        /// <returns>True if executed successfully</returns>
        public bool GetRetiredAgeByCompany(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode, ref string sRetiredAge, ref int iPbPrd, ref double dHiredAge)
        {
            sRetiredAge = string.Empty;
            // The probation period is reset to 0, so it stays 0 when the query fails or finds no
            // row.
            iPbPrd = 0;


            Dictionary<string, object> dictCodeCompany = new Dictionary<string, object>();
            dictCodeCompany.Add(DbConn.ParamSyntax + "CompanyCode", sCompanyCode);

            string sSQL = "SELECT PAYPARA1.PROFILECODE, Companies.CompanyCode, PAYPARA1.RETIRE_AGE,PAYPARA1.PROBATION_PRD,PAYPARA1.HIRED_AGE";
            sSQL += " FROM PAYPARA1 INNER JOIN Companies_Countries ON PAYPARA1.PROFILECODE = Companies_Countries.PROFILECODE ";
            sSQL += " INNER JOIN Companies ON Companies_Countries.CompanyCode = Companies.CompanyCode ";



            if (!string.IsNullOrEmpty(sCompanyCode))
            {
                sSQL = sSQL + "WHERE Companies.CompanyCode=" + DbConn.GetParamSyntax() + "CompanyCode";
            }

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "tblPaypar1", dictCodeCompany);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (bResult && DbConn.dbDataSet.Tables["tblPaypar1"] != null
                        && DbConn.dbDataSet.Tables["tblPaypar1"].Rows.Count > 0)
                {
                    //retrieved from tblPaypar1 based on per company code
                    sRetiredAge = DbConn.dbDataSet.Tables["tblPaypar1"].Rows[0]["RETIRE_AGE"].ToString();
                    iPbPrd = DbConn.dbDataSet.Tables["tblPaypar1"].Rows[0]["PROBATION_PRD"].ToInt();
                    dHiredAge = DbConn.dbDataSet.Tables["tblPaypar1"].Rows[0]["HIRED_AGE"].ToDouble();
                }
                else
                {
                    // results not found                    
                    sRetiredAge = "0";
                }
                return bResult;
            }
        }

        /// <summary>
        /// To Get DOB .
        /// </summary>
        /// <param name="DbConn">Dbconnect object.</param>
        /// <param name="bWithTrans">WithTrans.</param>
        /// <param name="empno"> Employee No.</param>
        /// <returns>return the DOB as a string.</returns>
        public string GetDOB(ref DbConnect DbConn, bool bWithTrans, string empno)
        {
            string sdob;

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "EMP_NO", empno);

            // The DOB query is kept in table tblDOB; an empty employee number leaves out the WHERE
            // clause.
            string sSQL = "SELECT DOB FROM EMPLOYEE";
            if (!string.IsNullOrEmpty(empno))
            {
                sSQL = sSQL + " WHERE EMP_NO=" + DbConn.GetParamSyntax() + "EMP_NO";
            }

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "tblDOB", dict);

            if (!bResult)  // query execution error or dataset column does not match
            {
                return sdob = string.Empty;

            }
            else
            {
                // Exactly one row is required. With an empty employee number the whole table is
                // read, so any row count other than one returns "".
                if (bResult && DbConn.dbDataSet.Tables["tblDOB"] != null
                    && DbConn.dbDataSet.Tables["tblDOB"].Rows.Count == 1) //Exactly one record must exist
                {
                    return sdob = DbConn.dbDataSet.Tables["tblDOB"].Rows[0]["DOB"].ToString();

                }
                else
                {
                    return sdob = string.Empty;
                }
            }

        }

        /// <summary>
        /// To Get DOB and Company .
        /// </summary>
        /// <param name="DbConn">Dbconnect object.</param>
        /// <param name="bWithTrans">WithTrans.</param>
        /// <param name="empno"> Employee No.</param>
        /// <returns>true if executed successfully</returns>
        public bool GetDOBAndCompany(ref DbConnect DbConn, bool bWithTrans, string empno, ref string sDob, ref string sComp)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "EMP_NO", empno);

            // Same query shape as GetDOB with COMPANYCODE added, and it also uses table tblDOB.
            string sSQL = "SELECT DOB,COMPANYCODE FROM EMPLOYEE";
            if (!string.IsNullOrEmpty(empno))
            {
                sSQL = sSQL + " WHERE EMP_NO=" + DbConn.GetParamSyntax() + "EMP_NO";
            }

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "tblDOB", dict);

            if (!bResult)  // query execution error or dataset column does not match
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;

            }
            else
            {
                if (bResult && DbConn.dbDataSet.Tables["tblDOB"] != null
                    && DbConn.dbDataSet.Tables["tblDOB"].Rows.Count == 1) //Exactly one record must exist
                {
                    // The outputs are written only when exactly one row is found. Otherwise they
                    // keep the caller's values and the method still returns true.
                    sDob = DbConn.dbDataSet.Tables["tblDOB"].Rows[0]["DOB"].ToString();
                    sComp = DbConn.dbDataSet.Tables["tblDOB"].Rows[0]["COMPANYCODE"].ToString();
                }
                return bResult;
            }
        }

        /// <summary>
        /// Returns the PHOTOGRAPH value of the named employee, or of the first row when sEmpNo is
        /// empty. If the query fails or finds no row, it returns an empty array.
        /// </summary>
        public byte[] getEmployeePhoto(ref DbConnect DbConn, string sEmpNo)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            byte[] BytePhoto = new byte[] { };

            string sSQL = "SELECT PHOTOGRAPH FROM EMPLOYEE";
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                sSQL = sSQL + " WHERE EMP_NO=" + DbConn.GetParamSyntax() + "EMP_NO";
                dict.Add(DbConn.GetParamSyntax() + "EMP_NO",sEmpNo);
            }

            bool bResult = DbConn.OpenTable(sSQL, "tblTemp", dict);

            if (bResult && DbConn.dbDataSet.Tables["tblTemp"] != null
                && DbConn.dbDataSet.Tables["tblTemp"].Rows.Count > 0)
            {
               // The as cast gives null when the column holds DBNull, so callers can receive null
               // as well as the empty array.
               return DbConn.dbDataSet.Tables["tblTemp"].Rows[0]["PHOTOGRAPH"] as byte[];
            }
            else
                return BytePhoto;

        }


        /// <summary>
        /// To Get All Employee
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="sTblname">to be returned table name.</param> 
        /// <returns>true if executed successfully</returns>
        public bool GetAllEmployee(ref DbConnect DbConn, string sTblname)
        {
            // The correlated subquery adds the department description from CODE category 'DEP'. It
            // gives NULL when no code matches, and SQL Server raises an error if more than one row
            // matches a department.
            string sSql = "SELECT *,(SELECT [DESC] FROM CODE C WHERE C.CODE = E.DEPARTMENT_CODE AND C.CATEGORY='DEP') AS DEPARTMENT FROM EMPLOYEE E";

            // Uses the OpenTable overload with neither parameters nor a transaction flag.
            bool bret = DbConn.OpenTable(sSql, sTblname);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;

            return bret;
        }

        /// <summary>
        /// To Get All Terminated employee after converting pay period
        /// </summary>
        /// <returns>true if executed successfully</returns>
        public bool GetAllTerminatedEmployee(ref DbConnect DbConn, string sTblname, string sPERIOD, string sCYCLE, string CompanyCode)
        {
            Library Lib = new Library();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "COMPANYCODE", CompanyCode);
            string sSQL = "SELECT EMP_NO,EMP_NAME,HIRED_DATE,LAST_PAYMENT_DATE,TERMINATION_DATE,NEW_IC, ";
            sSQL += "COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE, ";
            sSQL += "DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, ";
            sSQL += "COST_CENTRE_CODE FROM EMPLOYEE WHERE ";
            sSQL += "COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE ";
            // Rows with a null TERMINATION_DATE fail the less-than comparison on the next line, so
            // only employees whose termination date falls inside both bounds are returned.
            sSQL += "AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Parse("01/01/1900").ToString("yyyy-MM-dd") + "') ";
            // sPERIOD must have at least six characters or Substring throws. Characters 4-5, "01"
            // and characters 0-3 go to Library.ResetDateTime, and the result, formatted
            // yyyy-MM-dd, is an exclusive upper bound.
            sSQL += "AND TERMINATION_DATE < '" + Lib.ResetDateTime(sPERIOD.Substring(4, 2), "01", sPERIOD.Substring(0, 4)).ToString("yyyy-MM-dd") + "'";

            bool bret = DbConn.OpenTable(sSQL, sTblname, param);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;
            Lib = null;
            return bret;
        }

        /// <summary>
        /// To Get All Employee With Search Criteria
        /// </summary>
        /// <returns>true if executed successfully</returns>
        public bool GetAllEmployeeSearch(ref DbConnect DbConn, string sTblname, string XQuery, string UQuery,
            DateTime startDate, DateTime endDate, string sCompanyCode)
        {
            string sSQL = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            // "ALL" is matched case-insensitively and drops the company filter; sCompanyCode must
            // not be null because ToUpper is called on it.
            if (sCompanyCode.ToUpper() == "ALL")
            {
                sSQL = "SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                sSQL += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE";
                // XQuery and UQuery are inserted verbatim after the EMP_NO condition. Each must be
                // empty or start with a connective such as " AND", and the text before "AND ("
                // must end in a space. The dates are written month-day-year and BETWEEN includes
                // both ends.
                sSQL = sSQL + " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' " + XQuery + UQuery + "AND (LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' AND '" + endDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')";

            }
            else
            {
                sSQL = "SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,COMPANYCODE,CATEGORY_CODE,DEPARTMENT_CODE,";
                sSQL += " DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE";
                // Same statement as the "ALL" branch, with a named COMPANYCODE condition appended
                // after the date clause.
                sSQL = sSQL + " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' " + XQuery + UQuery + "AND (LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' AND '" + endDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";
                param.Add(DbConn.ParamSyntax + "COMPANYCODE", sCompanyCode);

            }

            bool bret = DbConn.OpenTable(sSQL, sTblname, param);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;

            return bret;
        }

        /// <summary>
        /// To update the Employee Service Table 
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="bWithTrans">boolean.</param>
        /// <param name="param">Dictionary object</param>
        /// <returns>true if executed successfully</returns>
        public bool UpdateEmpServ(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Same build-then-execute pattern as UpdateEmpProfile, applied to the EMPSERV table.
            string sSQL = DbConn.PrepareUpdateStatement("EMPSERV", param, condition);
            Dictionary<string, object> paramValues = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bret = DbConn.ExecuteNonQuery(sSQL, true, paramValues);
            if (!bret)
            {
                ErrMsg = DbConn.ErrMsg;
                return bret;
            }
            else
                return bret;
        }

        /// <summary>
        /// To update the Employee Service Table From Section.
        /// </summary>
        /// <param name="DbConn">returned DBconnect object.</param>
        /// <param name="bWithTrans">boolean.</param>
        /// <returns>true if executed successfully</returns>
        public bool UpdateEmpServ(ref DbConnect DbConn, bool bWithTrans, string SectionCode, string DivisionCode, string Period, string EmpNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DIVISION", DivisionCode);
            param.Add("SECTION", SectionCode);

            param.Add("PERIOD", Period);
            param.Add("EMP_NO", EmpNo);

            // Changes SECTION and DIVISION on every EMPSERV row of the employee whose PERIOD is at
            // or after the given period, so the new values also apply to later periods already
            // stored.
            string sSQL = " UPDATE EMPSERV SET [SECTION]=" + DbConn.GetParamSyntax() + "SECTION,  [DIVISION] =" + DbConn.GetParamSyntax() + "DIVISION" +
                "  WHERE PERIOD >= " + DbConn.GetParamSyntax() + "PERIOD " +
                " AND EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO " +
                "";

            bool bret = DbConn.ExecuteNonQuery(sSQL, bWithTrans, param);
            if (!bret)
            {
                ErrMsg = DbConn.ErrMsg;
                return bret;
            }
            else
                return bret;
        }

        /// <summary>
        /// To Get All Active Employee
        /// </summary>
        /// <returns>the table of active employees, or null</returns>
        public DataTable GetAllActiveEmployee(ref DbConnect DbConn, string sTblname)
        {
            DataTable dtTemp = null ;
            string sSql = "SELECT EMP_NO,EMP_NAME,(SELECT [DESC] FROM CODE C WHERE C.CODE = E.DEPARTMENT_CODE AND C.CATEGORY='DEP')AS DEPARTMENT,HIRED_DATE FROM EMPLOYEE E";
            // An employee counts as active when the termination date is null, on or after today's
            // date on the web server, or equal to the fixed literal date.
            sSql = sSql + " WHERE (E.TERMINATION_DATE IS NULL OR E.TERMINATION_DATE >= '" + 
                DateTime.Now.ToString("yyyy-MM-dd") + "' OR TERMINATION_DATE = '01/01/1900')";

            bool bret = DbConn.OpenTable(sSql, sTblname);
            if (!bret)
                ErrMsg = DbConn.ErrMsg;
            else if (bret && DbConn.dbDataSet.Tables[sTblname] != null && DbConn.dbDataSet.Tables[sTblname].Rows.Count > 0)
            {
                // The returned object is the same DataTable held in DbConn.dbDataSet under
                // sTblname.
                dtTemp = DbConn.dbDataSet.Tables[sTblname];
            }

            // Null stands for both a failed query and a query with no rows; only the first case
            // sets ErrMsg.
            return dtTemp;          
            
        }

        /// <summary>
        /// To Change Employee ID
        /// </summary>
        /// <param name="DbConn">DbConn</param>
        /// <param name="oldempid">Old Employee Id</param>
        /// <param name="newempid">New Employee Id</param>
        /// <returns>True or False</returns>
        public bool ChangeEmployeeID(ref DbConnect DbConn, string oldempid, string newempid)
        {
            try
            {
                // Calls the stored procedure SearchAReplaceLoopTable directly through SqlClient on
                // DbConn's SqlConnection, instead of going through DbConn's execution methods.
                System.Data.SqlClient.SqlCommand dc = new System.Data.SqlClient.SqlCommand("SearchAReplaceLoopTable", DbConn.GetDbConnObj<System.Data.SqlClient.SqlConnection>());
                dc.CommandType = System.Data.CommandType.StoredProcedure;
                dc.Parameters.AddWithValue("@Old", oldempid);
                dc.Parameters.AddWithValue("@New", newempid);
                // A CommandTimeout of 0 lets the procedure run without a time limit.
                dc.CommandTimeout = 0;

                dc.ExecuteNonQuery();               
                return true;
            }
            catch (Exception ex)
            {
                // The full exception text goes into DbConn.ErrMsg, not this adapter's ErrMsg, so
                // callers must read the message from the connection object.
                DbConn.ErrMsg = ex.ToString();
                return false;
            }
           
        }        
    }
}
