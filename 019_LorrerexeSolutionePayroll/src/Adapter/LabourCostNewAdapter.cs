/*
 * Returns job-costing rows for a date range, limited to lists of employees and departments. The
 * rows come from time transactions joined with job lines, employee misc rates and employee names,
 * and every column is renamed COLUMN1 to COLUMN15. BuildInList turns each list into one named
 * parameter per value, written into the same dictionary the query runs with. Errors are not thrown
 * but reported through ErrMsg, and the named table is returned even when the fill fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class LabourCostNewAdapter
    {
        /// <summary>
        /// Written only when FillTable fails and never cleared here, so it holds the message from
        /// the last failed call.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        public DataTable getResult(ref DbConnect DbConn, LabourCostNew labourCostNew, string sTableName)
        {
            DataTable dtTable = new DataTable();
            bool bIsOK;
            string sSql = string.Empty;

            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                    {DbConn.ParamSyntax + "DateFrom", labourCostNew.DateFrom.ToString("yyyy-MM-dd")},
                    {DbConn.ParamSyntax + "DateTo", labourCostNew.DateTo.ToString("yyyy-MM-dd")},
            };
            // Both lists must be built before FillTable, because they add their parameters to
            // dictParams; e.g. two employees give "@EmpCode0,@EmpCode1".
            string sEmpList = BuildInList(DbConn, "EmpCode", labourCostNew.Empcode, dictParams);
            string sDeptList = BuildInList(DbConn, "DeptCode", labourCostNew.Department, dictParams);

            // COLUMN11 is the cost. When _DR3 is 1 it is NUMERIC2*_OT2. Otherwise, when _OT1 and
            // NUMERIC8 are both positive, it is NUMERIC1*NM_HRS plus NUMERIC8*_OT1, e.g. 10*8 +
            // 15*2 = 110. In any other case it is NUMERIC1*NM_HRS plus NUMERIC2*_OT2. COLUMN3 and
            // COLUMN4 hold the same day-month-year text.
            sSql = "SELECT 'PAYROLL SGP' AS COLUMN1, CONVERT(CHAR(3),FORMAT(T.DATE,'MMM')) + CONVERT(VARCHAR(4),YEAR(T.DATE)) AS COLUMN2, " +
                   "TRIM(CONVERT(CHAR(2),DAY(T.DATE))) + '-' + TRIM(CONVERT(CHAR(3),FORMAT(T.DATE,'MMM'))) + '-' + TRIM(CONVERT(VARCHAR(4),YEAR(T.DATE))) AS COLUMN3, " +
                   "TRIM(CONVERT(CHAR(2),DAY(T.DATE))) + '-' + TRIM(CONVERT(CHAR(3),FORMAT(T.DATE,'MMM'))) + '-' + TRIM(CONVERT(VARCHAR(4),YEAR(T.DATE))) AS COLUMN4, " +
                   "T.EMP_NO AS COLUMN5, 'SINGAPORE ADMIN' AS COLUMN6, J.JOB_NO AS COLUMN7, J.ACTIVITY_NO AS COLUMN8, J.TASK_NO AS COLUMN9, J.WK_HRS AS COLUMN10, " +
                   "CASE J._DR3 WHEN 1 THEN (M.NUMERIC2 * J._OT2) ELSE IIF (ISNULL(J._OT1,0) > 0 AND ISNULL(M.NUMERIC8,0) > 0, ((M.NUMERIC1 * J.NM_HRS) + (M.NUMERIC8 * J._OT1)), ((M.NUMERIC1 * J.NM_HRS) + (M.NUMERIC2 * J._OT2))) END As COLUMN11, " +
                   "E.EMP_NAME AS COLUMN12, M.NUMERIC5*J._DR1 AS COLUMN13, M.NUMERIC6*J._DR2 AS COLUMN14, M.NUMERIC7*J._DR3 AS COLUMN15 " +
                   "FROM TMS_TRANS T, TMS_TRANS_JOB J, EMPMISC M, EMPLOYEE E WHERE T.EMP_NO = J.EMP_NO AND E.EMP_NO = T.EMP_NO AND E.EMP_NO = J.EMP_NO AND T.DATE = J.DATE " +
                   "AND M.EMP_NO = E.EMP_NO AND M.EMP_NO = T.EMP_NO AND M.EMP_NO = J.EMP_NO " +
                   "AND T.DATE >= @DateFrom AND T.DATE <= @DateTo AND E.EMP_NO IN (" + sEmpList + ") AND E.DEPARTMENT_CODE IN (" + sDeptList + ") " +
                   "ORDER BY COLUMN5,COLUMN3,COLUMN4";

            // Every "@" is swapped for the provider's prefix, including the names BuildInList
            // produced, so the SQL text must contain no other "@".
            sSql = sSql.Replace("@", DbConn.ParamSyntax);

            bIsOK = DbConn.FillTable(sSql, false, ref dtTable, dictParams);
            if (!bIsOK) ErrMsg = DbConn.ErrMsg;
            dtTable.TableName = sTableName;
            return dtTable;
        }

        private static string BuildInList(DbConnect DbConn, string sName, string sValues, Dictionary<string, object> dictParams)
        {
            // Input is expected as values joined by "','", e.g. "E1','E2" gives E1 and E2. Null or
            // empty yields a single empty-string parameter.
            string[] aValues = (sValues ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> lstNames = new List<string>();
            for (int i = 0; i < aValues.Length; i++)
            {
                // Names are suffixed with the index so they stay unique; reusing the same sName on
                // one dictionary would make Add throw ArgumentException.
                dictParams.Add(DbConn.ParamSyntax + sName + i, aValues[i]);
                lstNames.Add("@" + sName + i);
            }
            return string.Join(",", lstNames);
        }
    }
}
