using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Fills the pages' drop-down lists: from a table (text column shown, value column kept,
    /// filtered by up to two columns whose values are bound as parameters), from a DataTable, or
    /// with the employees of a period. On a failed read the list keeps what it had and the reason
    /// is in DbConn.ErrMsg.
    /// </summary>
    public class WebControl
    {
        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText,
            string sColFilter = null, string sColFilterVal = null, string sColFilter2 = null, string sColFilterVal2 = null, string sOrderBy = null)
        {
            Fill(DbConn, ddlParam, sTblName, sColVal, sColText, sColFilter, sColFilterVal, sColFilter2, sColFilterVal2, sOrderBy, false);
        }

        /// <summary>
        /// With bBlank the list starts with an empty choice.
        /// </summary>
        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText,
            string sColFilter, string sColFilterVal, bool bBlank)
        {
            Fill(DbConn, ddlParam, sTblName, sColVal, sColText, sColFilter, sColFilterVal, null, null, null, bBlank);
        }

        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText,
            string sColFilter, string sColFilterVal, string sColFilter2, string sColFilterVal2, bool bBlank)
        {
            Fill(DbConn, ddlParam, sTblName, sColVal, sColText, sColFilter, sColFilterVal, sColFilter2, sColFilterVal2, null, bBlank);
        }

        public static void FillDropDownList(DataTable dtSource, DropDownList ddlParam, string sColVal, string sColText)
        {
            ddlParam.Items.Clear();
            if (dtSource == null) return;
            foreach (DataRow row in dtSource.Rows)
                ddlParam.Items.Add(new ListItem(row[sColText].ToString().Trim(), row[sColVal].ToString().Trim()));
        }

        /// <summary>
        /// The employees within the user's filters (XQuery, UQuery: " AND ..." conditions on
        /// EMPLOYEE) who were employed at some time between startDate and endDate (hired by the end,
        /// not terminated before the start; 01/01/1900 stands for no termination), ordered by the
        /// text column. With isColSame the text column is also given as EMPNO. SRNO is each employee's place
        /// (from 0) in EMP_NO order, the order the employee master pages sort the list in and move through.
        /// </summary>
        public static void FillDropDownList(string sColVal, string sColText, string XQuery, string UQuery, DbConnect DbConn, DropDownList ddlParam,
            DateTime startDate, DateTime endDate, bool isColSame, string loginYear)
        {
            Dictionary<string, object> param;
            string sSql = ActiveEmployeeSql(sColVal, sColText, XQuery, UQuery, DbConn, startDate, endDate, isColSame, out param);
            DataTable table = new DataTable("dtDropDownInfo");
            if (!DbConn.OpenTable(sSql, ref table, param)) return;
            FillDropDownList(table, ddlParam, sColVal, sColText);
        }

        /// <summary>
        /// The same employees into DbConn.dbDataSet.Tables["dtTemp"].
        /// </summary>
        public bool GetActiveEmployee(string sColVal, string sColText, string XQuery, string UQuery, DbConnect DbConn,
            DateTime startDate, DateTime endDate, bool isColSame, string loginYear)
        {
            Dictionary<string, object> param;
            string sSql = ActiveEmployeeSql(sColVal, sColText, XQuery, UQuery, DbConn, startDate, endDate, isColSame, out param);
            if (DbConn.dbDataSet.Tables.Contains("dtTemp")) DbConn.dbDataSet.Tables.Remove("dtTemp");
            return DbConn.OpenTable(sSql, "dtTemp", param);
        }

        private static string ActiveEmployeeSql(string sColVal, string sColText, string XQuery, string UQuery, DbConnect DbConn,
            DateTime startDate, DateTime endDate, bool isColSame, out Dictionary<string, object> param)
        {
            param = new Dictionary<string, object>
            {
                { DbConn.GetParamSyntax() + "STARTDATE", startDate.Date },
                { DbConn.GetParamSyntax() + "ENDDATE", endDate.Date }
            };
            return "SELECT [" + sColVal + "], [" + sColText + "]" + (isColSame ? ", [" + sColText + "] AS EMPNO" : "") + ", ROW_NUMBER() OVER (ORDER BY EMP_NO) - 1 AS SRNO FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery
                + " AND (HIRED_DATE IS NULL OR HIRED_DATE <= " + DbConn.GetParamSyntax() + "ENDDATE)"
                + " AND (TERMINATION_DATE >= " + DbConn.GetParamSyntax() + "STARTDATE OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '01/01/1900')"
                + " ORDER BY [" + sColText + "]";
        }

        private static void Fill(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText,
            string sColFilter, string sColFilterVal, string sColFilter2, string sColFilterVal2, string sOrderBy, bool bBlank)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sSql = "SELECT [" + sColVal + "]" + (string.Equals(sColVal, sColText, StringComparison.OrdinalIgnoreCase) ? "" : ", [" + sColText + "]") + " FROM " + sTblName;
            string join = " WHERE ";
            if (!string.IsNullOrEmpty(sColFilter))
            {
                sSql += join + sColFilter + "=" + DbConn.GetParamSyntax() + sColFilter;
                param.Add(DbConn.GetParamSyntax() + sColFilter, sColFilterVal);
                join = " AND ";
            }
            if (!string.IsNullOrEmpty(sColFilter2))
            {
                sSql += join + sColFilter2 + "=" + DbConn.GetParamSyntax() + sColFilter2;
                param.Add(DbConn.GetParamSyntax() + sColFilter2, sColFilterVal2);
            }
            if (!string.IsNullOrEmpty(sOrderBy))
                sSql += " ORDER BY " + sOrderBy;

            DataTable table = new DataTable("dtDropDownInfo");
            if (!DbConn.OpenTable(sSql, ref table, param)) return;
            FillDropDownList(table, ddlParam, sColVal, sColText);
            if (bBlank) ddlParam.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }
    }
}
