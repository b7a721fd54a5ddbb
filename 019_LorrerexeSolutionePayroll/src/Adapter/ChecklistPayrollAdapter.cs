/*
 * Loads one period's rows from P_HTRX_PRE into a named DataTable, filtered by department and
 * cost-centre lists, query fragments held in the session's EPayrollToken, a wage-hide mode and a
 * company code. getData reads its filters from itemList and the token, and uses BuildInParams to
 * turn each comma list into numbered parameters in the same dictionary it passes to FillTable. The
 * result is added to the connection's dbDataSet, so the session must hold an EPayrollToken before
 * getData runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;

using System.Web.UI.WebControls;
using System.Web.Security;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;



namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class ChecklistPayrollAdapter
    {
        #region Property

        private string _ErrMsg;
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }

        #endregion


        #region Public Method

        public bool getData(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> itemList, string sTableName)
        {
            DataTable dt = new DataTable();
            bool vRet;

            string sPeriod = itemList["sPeriod"].ToString().Trim();
            string dep = itemList["depList"].ToString().Trim();
            string cst = itemList["cstList"].ToString().Trim();

            // The first four characters of sPeriod give the year for the allowance-description
            // lookup, e.g. "202403" yields 2024; a period shorter than four characters throws.
            int sYear = int.Parse(itemList["sPeriod"].ToString().Trim().Substring(0, 4));

            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string sIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            // "Y" keeps only rows whose EMP_NO is empty, "Q" drops employees matched by WQUERY,
            // and "N" adds no filter.
            if (sIsWageHIde == "Y") sIsWageHIde = " AND EMPLOYEE.EMP_NO = '' ";
            else if (sIsWageHIde == "Q") sIsWageHIde = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQUERY + ") ";
            else if (sIsWageHIde == "N") sIsWageHIde = "";

            string sCompBranchCodeFilter = string.Empty;
            // The filter is added only when SCompanyCode is neither empty nor "ALL", and its
            // parameter is added further down under the same condition.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") sCompBranchCodeFilter = " AND EMPLOYEE.COMPANY_CODE=@sCompanyCode ";

            Dictionary<string, object> _itemList = new Dictionary<string, object>() {
                    { DbConn.ParamSyntax + "sPeriod", sPeriod},{ DbConn.ParamSyntax + "iYear", sYear}
            };
            string depParams = BuildInParams(dep, "dep", _itemList, DbConn.ParamSyntax);
            string cstParams = BuildInParams(cst, "cst", _itemList, DbConn.ParamSyntax);

            string sqlFill = @"SELECT EMPNO,(SELECT RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMP_NO = EmpNo) AS EMPNAME,P_HTRX_PRE.PERIOD,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'OCU' AND CODE = EMPSERV.OCCUPATION) AS OCUDESC,
PAYCODE, CASE WHEN P_HTRX_PRE.PAYCODE = 'BASIC' THEN 'BASIC' ELSE (SELECT RTRIM([DESC]) FROM ALLOWNCE WHERE ALLOW_CODE = P_HTRX_PRE.PAYCODE AND [YEAR] = @iYear) END AS PAYCODEDESC,
P_HTRX_PRE.DEPARTMENT,COSTCENTRE,QTY,RATE,AMT,CURRENCY,
FORMAT(STARTDATE, 'dd/MM/yyyy') AS STARTDATE,FORMAT(ENDDATE, 'dd/MM/yyyy') AS ENDDATE
FROM P_HTRX_PRE LEFT JOIN EMPLOYEE ON EMPNO = EMPLOYEE.EMP_NO LEFT JOIN EMPSERV ON EMPNO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = P_HTRX_PRE.PERIOD
WHERE P_HTRX_PRE.PERIOD = @sPeriod
AND P_HTRX_PRE.DEPARTMENT IN (" + depParams + @")
AND P_HTRX_PRE.COSTCENTRE IN (" + cstParams + @")
" + WQUERY + XQuery + sIsWageHIde + sCompBranchCodeFilter + @"ORDER BY EMPNO";

            // Every '@' in the text is replaced, including any in WQUERY and XQuery, so the names
            // from BuildInParams match their dictionary keys.
            sqlFill = sqlFill.Replace("@", DbConn.ParamSyntax);

            if (sCompBranchCodeFilter != string.Empty) _itemList.Add(DbConn.ParamSyntax + "sCompanyCode", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);

            vRet = DbConn.FillTable(sqlFill, false, ref dt, _itemList);
            if (!vRet) ErrMsg = DbConn.ErrMsg;

            // The table is named and added even when the fill fails; adding a name already in
            // dbDataSet throws.
            dt.TableName = sTableName;
            DbConn.dbDataSet.Tables.Add(dt);
            return vRet;
        }

        private static string BuildInParams(string sList, string sName, Dictionary<string, object> paramList, string sParamSyntax)
        {
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool inQuote = false;
            for (int i = 0; i < sList.Length; i++)
            {
                char c = sList[i];
                if (c == '\'')
                {
                    if (inQuote && i + 1 < sList.Length && sList[i + 1] == '\'') { sb.Append('\''); i++; }
                    else inQuote = !inQuote;
                }
                else if (c == ',' && !inQuote) { values.Add(sb.ToString()); sb.Clear(); }
                else if (inQuote || !char.IsWhiteSpace(c)) sb.Append(c);
            }
            // The last item has no trailing comma, so it is added here; a blank list adds nothing
            // and returns "".
            if (sList.Trim().Length > 0) values.Add(sb.ToString());

            for (int i = 0; i < values.Count; i++)
            {
                names.Add("@" + sName + i);
                // Dictionary.Add throws on a repeated key, so each call needs a distinct sName, as
                // with "dep" and "cst".
                paramList.Add(sParamSyntax + sName + i, values[i]);
            }
            return string.Join(",", names);
        }


        #endregion


    }
}
