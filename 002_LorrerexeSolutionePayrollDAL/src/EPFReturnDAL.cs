/*
 * Builds and runs one SQL query that returns, per employee in a pay period, EPF wages, employer
 * and employee EPF amounts and their total. GetReport picks one of two query shapes. If param
 * holds "EmployerEPFAccountNo", the first shape filters by the CompanyIn list and lets two flags
 * choose the pay codes. Otherwise the second shape filters by @COMPANYCODE and uses EPF_EMP only.
 * Both shapes splice in param's SortBy and Query text, and the same param is handed to FillTable
 * with the SQL, which names @Period.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class EPFReturnDAL
    {
        /// <summary>
        /// Reading param["SortBy"] and param["Query"] throws KeyNotFoundException when the key is
        /// absent, so callers must supply both in either branch. The first branch also needs
        /// "CompanyIn".
        /// </summary>
        public DataTable GetReport(DbConnect dbconn, Dictionary<string, object> param, string tableName)
        {
            string sql = string.Empty;
            string payCode = string.Empty;
            bool chkVoluntaryOnly = false;
            bool chkIncludeVoluntary = false;

            // Only the key's presence selects the branch; its value is never read here.
            if (param.ContainsKey("EmployerEPFAccountNo"))
            {
                #region VOLUNTARY
                if (param.ContainsKey("chkVoluntaryOnly"))
                {
                    // bool.Parse accepts "True" or "False" in any case and throws FormatException
                    // on any other text. A present key whose value is false leaves the flag off.
                    if (bool.Parse(param["chkVoluntaryOnly"].ToString()))
                    {
                        chkVoluntaryOnly = true;
                    }
                }
                if (param.ContainsKey("chkIncludeVoluntary"))
                {
                    if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                    {
                        chkIncludeVoluntary = true;
                    }
                }
                #endregion

                #region NEW QUERY FOR EPFER.TXT
                // When both flags are true, voluntary-only wins: the filter becomes 'EPFVOL_EMP'
                // alone.
                if (chkVoluntaryOnly)
                {
                    payCode = "PAYCODE = 'EPFVOL_EMP'";
                }
                else if (chkIncludeVoluntary)
                {
                    // The query wraps payCode in parentheses, so this OR cannot leak past the
                    // PERIOD and TRIAL_RUN conditions that follow it.
                    payCode = "PAYCODE = 'EPF_EMP' OR PAYCODE = 'EPFVOL_EMP'";
                }
                else
                {
                    payCode = "PAYCODE = 'EPF_EMP'";
                }

                // Each subquery skips rows where TRIAL_RUN is 'T' and sums per EMPCODE.
                // EmployeeEPF is the ABS of the summed AMT_EE, and TotalEPF adds that to the
                // summed AMT_ER. For AMT_EE rows of -50 and -30 with AMT_ER 110, this gives
                // EmployeeEPF 80, EmployerEPF 110 and TotalEPF 190. CompanyIn is placed inside one
                // pair of quotes, so several companies must arrive already joined as A','B. NEW_IC
                // is NULL when IS_EPF_OLD is not 1, 2 or 3. Rows where both EPF amounts are NULL
                // or zero are dropped.
                sql = @"SELECT
   dbo.EMPLOYEE.EMP_NO, dbo.EMPLOYEE.EMP_NAME, dbo.EMPLOYEE.FUND_AC_NO, dbo.EMP_PAYITEM_MY.EPF_NK_NO AS NK_NO, TblTotalEPF.TotalEPF,
CASE
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 1 THEN dbo.EMPLOYEE.NEW_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 2 THEN dbo.EMPLOYEE.OLD_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 3 THEN dbo.EMPLOYEE.PASSPORT_NO
END AS NEW_IC,
   TblEE.EPFWages, TblER.EmployerEPF, TblCPFEMP.EmployeeEPF, EMP_PAYITEM_MY.EPF_AC_NO, ROW_NUMBER() OVER (ORDER BY " + param["SortBy"].ToString() + @") AS [RowNo]
FROM
	dbo.EMPLOYEE
   INNER JOIN dbo.EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
   LEFT JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
	LEFT JOIN
	(
		SELECT EMPCODE, ABS(SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ")) + SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + ") AS TotalEPF FROM dbo.P_HTRX WHERE (" + payCode + ") AND PERIOD = @Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)\n       GROUP BY EMPCODE\n	) AS TblTotalEPF ON dbo.EMPLOYEE.EMP_NO = TblTotalEPF.EMPCODE\n	LEFT JOIN\n	(\n		SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ") AS EPFWages FROM dbo.P_HTRX WHERE PAYCODE = 'EPF_WAGE' AND PERIOD=@Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY EMPCODE\n	) AS TblEE ON dbo.EMPLOYEE.EMP_NO = TblEE.EMPCODE\n	LEFT JOIN\n	(\n		SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + ") AS EmployerEPF FROM dbo.P_HTRX WHERE (" + payCode + ") AND PERIOD=@Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY EMPCODE\n	) AS TblER ON dbo.EMPLOYEE.EMP_NO = TblER.EMPCODE\n	LEFT JOIN\n	(\n		SELECT EMPCODE, ABS(SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ")) AS EmployeeEPF FROM dbo.P_HTRX WHERE (" + payCode + ") AND PERIOD=@Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY EMPCODE\n	) AS TblCPFEMP ON dbo.EMPLOYEE.EMP_NO = TblCPFEMP.EMPCODE\nWHERE\n   EMPSERV.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @"
AND (TblER.EmployerEPF <> 0 OR TblCPFEMP.EmployeeEPF <> 0)
GROUP BY
    dbo.EMPLOYEE.EMP_NO, dbo.EMPLOYEE.EMP_NAME, dbo.EMPLOYEE.FUND_AC_NO, dbo.EMP_PAYITEM_MY.EPF_NK_NO, dbo.EMPLOYEE.NEW_IC, dbo.EMPLOYEE.OLD_IC, dbo.EMPLOYEE.PASSPORT_NO, TblTotalEPF.TotalEPF,
    TblEE.EPFWages, TblER.EmployerEPF, TblCPFEMP.EmployeeEPF,EMP_PAYITEM_MY.EPF_AC_NO, EMP_PAYITEM_MY.IS_EPF_OLD ;";
                #endregion
            }
            else
            {
                // This shape applies ABS to each AMT_EE row before summing, unlike the first
                // shape. For rows of -50 and +20, EmployeeEPF is 70 here, while the first shape
                // would give 30. Every subquery and the outer filter are tied to @COMPANYCODE.
                sql = @"SELECT
   EMPLOYEE.EMP_NO, EMP_NAME, FUND_AC_NO, NK_NO, TblTotalEPF.TotalEPF,
CASE
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 1 THEN dbo.EMPLOYEE.NEW_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 2 THEN dbo.EMPLOYEE.OLD_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 3 THEN dbo.EMPLOYEE.PASSPORT_NO
END AS NEW_IC,
   TblEE.EPFWages, TblER.EmployerEPF, TblCPFEMP.EmployeeEPF, EMP_PAYITEM_MY.EPF_AC_NO, ROW_NUMBER() OVER (ORDER BY " + param["SortBy"].ToString() + @") AS [RowNo]
FROM
	dbo.EMPLOYEE
   INNER JOIN dbo.EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period 
   LEFT JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
	LEFT JOIN
	(
		SELECT EMPCODE, SUM(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ")) + SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @") AS TotalEPF FROM dbo.P_HTRX WHERE COMPANY = @COMPANYCODE AND PAYCODE = 'EPF_EMP' AND PERIOD = @Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)
       GROUP BY EMPCODE
	) AS TblTotalEPF ON EMPLOYEE.EMP_NO = TblTotalEPF.EMPCODE
	LEFT JOIN
	(
		SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @") AS EPFWages FROM dbo.P_HTRX WHERE COMPANY = @COMPANYCODE AND PAYCODE = 'EPF_WAGE' AND PERIOD=@Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY EMPCODE
	) AS TblEE ON EMPLOYEE.EMP_NO = TblEE.EMPCODE
	LEFT JOIN
	(
		SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @") AS EmployerEPF FROM dbo.P_HTRX WHERE COMPANY = @COMPANYCODE AND PAYCODE = 'EPF_EMP' AND PERIOD=@Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY EMPCODE
	) AS TblER ON EMPLOYEE.EMP_NO = TblER.EMPCODE
	LEFT JOIN
	(
		SELECT EMPCODE, SUM(ABS(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")) AS EmployeeEPF FROM dbo.P_HTRX WHERE COMPANY = @COMPANYCODE AND PAYCODE = 'EPF_EMP' AND PERIOD=@Period AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY EMPCODE
	) AS TblCPFEMP ON EMPLOYEE.EMP_NO = TblCPFEMP.EMPCODE
WHERE
    dbo.EMPSERV.COMPANY = @COMPANYCODE
    " + param["Query"].ToString() + @"
AND (TblER.EmployerEPF <> 0 OR TblCPFEMP.EmployeeEPF <> 0)
GROUP BY
    EMPLOYEE.EMP_NO, EMP_NAME, FUND_AC_NO, NK_NO, dbo.EMPLOYEE.NEW_IC, dbo.EMPLOYEE.OLD_IC, PASSPORT_NO, TblTotalEPF.TotalEPF,
    TblEE.EPFWages, TblER.EmployerEPF, TblCPFEMP.EmployeeEPF,EMP_PAYITEM_MY.EPF_AC_NO, EMP_PAYITEM_MY.IS_EPF_OLD;";
            }
            // FillTable fills this named table through the ref argument, and the method returns
            // it.
            DataTable resultTable = new DataTable(tableName);
            dbconn.FillTable(sql, false, ref resultTable, param);

            return resultTable;
        }
    }
}
