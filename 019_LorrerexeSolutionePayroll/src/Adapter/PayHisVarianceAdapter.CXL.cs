using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// The pay variance of the chosen employees between two periods (CustomizeReport PayVarianceIndex_Customize, the
        /// Singapore copy of the SOLRIVAN load): per employee and pay code of the final runs of the chosen cycles, AMOUNT1
        /// (itemPayhis.PeriodFrom), AMOUNT2 (itemPayhis.PeriodTo) and AMOUNT1 - AMOUNT2 (VARIANCES); the CPF comes as its
        /// employee (CPFEMPE) and employer share (CPFEMPER), the SDF as its employer amount; CODEDESCR and INTSORT as SOLRIVAN's.
        /// </summary>
        public DataSet OpenTrxTableByEmpNO_Andrew_CXL(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, PayhisProfileItem itemPayhis2, string sTableName, bool IsNewMethodeTempTable)
        {
            string sIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string sWhere = " WHERE TRIAL_RUN = 'F' AND PERIOD IN (@PERIOD1, @PERIOD2) AND CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle) + "')";
            string sTrx = @"SELECT EMPCODE, PERIOD, CASE WHEN PAYCODE = 'CPFEMP' THEN 'CPFEMPE' ELSE UPPER(RTRIM(PAYCODE)) END AS PAYCODE,
 CASE WHEN PAYCODE = 'SDF' THEN AMT_ER ELSE AMT_EE END AS AMT_EE FROM P_HTRX" + sWhere + @"
 UNION ALL SELECT EMPCODE, PERIOD, 'CPFEMPER', AMT_ER FROM P_HTRX" + sWhere + " AND PAYCODE = 'CPFEMP'";
            string sSql = @"SELECT RTRIM(EMPLOYEE.EMP_NO) AS EMPNO, RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME, T.PAYCODE,
 SUM(CASE WHEN T.PERIOD = @PERIOD1 THEN T.AMT_EE ELSE 0 END) AS AMOUNT1, SUM(CASE WHEN T.PERIOD = @PERIOD2 THEN T.AMT_EE ELSE 0 END) AS AMOUNT2,
 SUM(CASE WHEN T.PERIOD = @PERIOD1 THEN T.AMT_EE ELSE 0 END) - SUM(CASE WHEN T.PERIOD = @PERIOD2 THEN T.AMT_EE ELSE 0 END) AS VARIANCES,
 ISNULL((SELECT TOP 1 RTRIM(ALLOWNCE.[DESC]) FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = T.PAYCODE), T.PAYCODE) AS CODEDESCR, 0 AS INTSORT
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
