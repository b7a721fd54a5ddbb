using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// The allowance variance of PaymentVarianceIndex (print by allowance): per employee and allowance code of the
        /// final runs of the chosen cycles, the amount of the first period (itemPayhis.PeriodFrom, AMOUNT1), of the
        /// second (itemPayhis.PeriodTo, AMOUNT2) and AMOUNT2 - AMOUNT1 (VARIANCES); DESCRIPTION is the allowance's
        /// description (else its code), which the page turns into the report's columns. The rows go into
        /// DbConn.dbDataSet as TRXTABLE.
        /// </summary>
        public DataSet OpenTrxTableByAllowance_Chris(ref DbConnect DbConn, PayhisProfileItem itemPayhis, bool IsNewMethodeTempTable)
        {
            return OpenTrxTableByAllowance_Thet(ref DbConn, itemPayhis);
        }

        public DataSet OpenTrxTableByAllowance_Thet(ref DbConnect DbConn, PayhisProfileItem itemPayhis)
        {
            string sSql = @"SELECT RTRIM(EMPLOYEE.EMP_NO) AS EMPCODE, RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME, RTRIM(EMPLOYEE.DEPARTMENT_CODE) AS DEPARTMENT,
 RTRIM(P.PAYCODE) AS PAYCODE, ISNULL((SELECT TOP 1 RTRIM(ALLOWNCE.[DESC]) FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = P.PAYCODE), RTRIM(P.PAYCODE)) AS DESCRIPTION,
 SUM(CASE WHEN P.PERIOD = @PERIOD1 THEN P.AMT_EE ELSE 0 END) AS AMOUNT1, SUM(CASE WHEN P.PERIOD = @PERIOD2 THEN P.AMT_EE ELSE 0 END) AS AMOUNT2,
 SUM(CASE WHEN P.PERIOD = @PERIOD2 THEN P.AMT_EE ELSE 0 END) - SUM(CASE WHEN P.PERIOD = @PERIOD1 THEN P.AMT_EE ELSE 0 END) AS VARIANCES
 FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE
 WHERE P.TRIAL_RUN = 'F' AND P.PERIOD IN (@PERIOD1, @PERIOD2) AND P.CYCLE IN ('" + EscapeListValues(itemPayhis.Cycle) + @"')
 AND P.PAYCODE IN (SELECT ALLOW_CODE FROM ALLOWNCE)";
            if (!string.IsNullOrEmpty(itemPayhis.Department)) sSql += " AND EMPLOYEE.DEPARTMENT_CODE IN ('" + EscapeListValues(itemPayhis.Department) + "')";
            sSql += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, P.PAYCODE";
            if (itemPayhis.ExcludeZero) sSql += " HAVING SUM(CASE WHEN P.PERIOD = @PERIOD1 THEN P.AMT_EE ELSE 0 END) <> SUM(CASE WHEN P.PERIOD = @PERIOD2 THEN P.AMT_EE ELSE 0 END)";

            var param = new Dictionary<string, object> { { "@PERIOD1", itemPayhis.PeriodFrom }, { "@PERIOD2", itemPayhis.PeriodTo } };
            if (!DbConn.OpenTable(sSql, false, "TRXTABLE", param) || DbConn.ErrMsg != "")
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            return DbConn.dbDataSet;
        }
    }
}
