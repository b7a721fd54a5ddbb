using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// The pay variance of the chosen employees between two periods (Malaysia/CustomizeReport PayVarianceIndex_Customize):
        /// per employee and pay code of the final runs of the chosen cycles, the amount of the first period
        /// (itemPayhis.PeriodFrom, AMOUNT1), of the second (itemPayhis.PeriodTo, AMOUNT2) and AMOUNT1 - AMOUNT2
        /// (VARIANCES); the statutory contributions come as their employee (EPF_E, SOCSO_E, EIS_E) and employer shares
        /// (EPF_R, SOCSO_R, EIS_R, EPFVOL_R), the PCB as PCB, and AMT_ER holds the employer share of each pay code, CODEDESCR its
        /// allowance description (else the code) and INTSORT 0, which the page keeps for pay codes it has no label for. The
        /// rows go into DbConn.dbDataSet as sTableName.
        /// </summary>
        public DataSet OpenTrxTableByEmpNO_Andrew_SOLRIVAN(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, PayhisProfileItem itemPayhis2, string sTableName, bool IsNewMethodeTempTable)
        {
            string sIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string sTrx = @"SELECT P.EMPCODE, P.PERIOD,
 CASE WHEN P.PAYCODE = 'EPF_EMP' THEN 'EPF_E' WHEN P.PAYCODE = 'SOCSO_EMP' THEN 'SOCSO_E' WHEN P.PAYCODE = 'EIS_EMP' THEN 'EIS_E'
      WHEN P.PAYCODE = 'CP39' OR A.IS_TAX = 99 THEN 'PCB' ELSE UPPER(RTRIM(P.PAYCODE)) END AS PAYCODE, P.AMT_EE, P.AMT_ER
 FROM P_HTRX P LEFT JOIN ALLOWNCE A ON A.ALLOW_CODE = P.PAYCODE AND A.[YEAR] = LEFT(P.PERIOD, 4)
 WHERE P.TRIAL_RUN = 'F' AND P.PERIOD IN (@PERIOD1, @PERIOD2) AND P.CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle) + @"')
 UNION ALL
 SELECT EMPCODE, PERIOD, CASE PAYCODE WHEN 'EPF_EMP' THEN 'EPF_R' WHEN 'SOCSO_EMP' THEN 'SOCSO_R' WHEN 'EIS_EMP' THEN 'EIS_R' ELSE 'EPFVOL_R' END, AMT_ER, 0
 FROM P_HTRX WHERE TRIAL_RUN = 'F' AND PERIOD IN (@PERIOD1, @PERIOD2) AND CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle) + @"')
 AND PAYCODE IN ('EPF_EMP', 'SOCSO_EMP', 'EIS_EMP', 'EPFVOL_EMP')";
            string sSql = @"SELECT RTRIM(EMPLOYEE.EMP_NO) AS EMPNO, RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME, T.PAYCODE,
 SUM(CASE WHEN T.PERIOD = @PERIOD1 THEN T.AMT_EE ELSE 0 END) AS AMOUNT1, SUM(CASE WHEN T.PERIOD = @PERIOD2 THEN T.AMT_EE ELSE 0 END) AS AMOUNT2,
 SUM(CASE WHEN T.PERIOD = @PERIOD1 THEN T.AMT_EE ELSE 0 END) - SUM(CASE WHEN T.PERIOD = @PERIOD2 THEN T.AMT_EE ELSE 0 END) AS VARIANCES,
 SUM(T.AMT_ER) AS AMT_ER, ISNULL((SELECT TOP 1 RTRIM(ALLOWNCE.[DESC]) FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = T.PAYCODE), T.PAYCODE) AS CODEDESCR, 0 AS INTSORT
 FROM (" + sTrx + @") T JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = T.EMPCODE
 WHERE 1 = 1";
            if (!string.IsNullOrEmpty(itemPayhis.EmpNoFrom)) sSql += " AND EMPLOYEE.EMP_NO IN ('" + EscapeListValues(itemPayhis.EmpNoFrom) + "')";
            if (sIsWageHIde == "Y") sSql += " AND EMPLOYEE.EMP_NO = ''";
            if (sIsWageHIde == "Q") sSql += " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + WQUERY + ")";
            sSql += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, T.PAYCODE ORDER BY EMPLOYEE.EMP_NO, T.PAYCODE";

            var param = new Dictionary<string, object> { { "@PERIOD1", itemPayhis.PeriodFrom }, { "@PERIOD2", itemPayhis.PeriodTo } };
            if (!DbConn.OpenTable(sSql, bWithTrans, sTableName, param) || DbConn.ErrMsg != "")
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            return DbConn.dbDataSet;
        }
    }
}
