/*
 * Runs the read queries used for LHDN bank submission data. Each method takes a caller-built
 * parameter dictionary and passes it unchanged to FillTable with false. The SQL keeps its '@'
 * placeholders as written, with no ParamSyntax rewrite. Each batch is wrapped in SET NOCOUNT
 * ON/OFF so row-count messages are suppressed around the single result set.
 * GetAmountByAllowanceCode also reads control keys from the same dictionary to choose its SQL
 * text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace DataAccess
{
    public class LHDNBankSubmissionDAL
    {
        /// <summary>
        /// Expects a CODE entry in param; returns all columns of matching OUT_D_D rows.
        /// </summary>
        public DataTable OUT_D_D_Get_By_CODE(DbConnect dbconn, Dictionary<string, object> param)
        {
            string q = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUT_D_D WHERE CODE = @CODE

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// The query has no placeholders, so param is passed along but filters nothing; every
        /// OUT_D_H row is returned.
        /// </summary>
        public DataTable Get_OUT_D_H(DbConnect dbconn, Dictionary<string, object> param)
        {
            string q = @"SET NOCOUNT ON;

SELECT * FROM dbo.OUT_D_H;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
        public DataTable GetAmountByAllowanceCode(DbConnect dbconn, Dictionary<string, object> param)
        {
            string q = @"SET NOCOUNT ON;

SELECT
";
            // With FormulaCode "NPCB" the result has one row per EMPCODE; otherwise it is a single
            // total row.
            if (param["FormulaCode"].ToString() == "NPCB")
            {
                q += @"    dbo.P_DTRXAW.EMPCODE,
";
            }
            // Without GROUP BY the aggregate always yields one row, and ISNULL turns no matches
            // into 0 rather than NULL.
            q += @"    ISNULL(SUM(dbo.P_DTRXAW.AMOUNT), 0) SumAmount
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.P_DTRXAW ON dbo.EMPLOYEE.EMP_NO = dbo.P_DTRXAW.EMPCODE
    INNER JOIN dbo.ALLOWNCE ON dbo.P_DTRXAW.ALLW_DED_CODE = dbo.ALLOWNCE.ALLOW_CODE
WHERE
    dbo.ALLOWNCE.[YEAR] = @LoginYear AND
    dbo.P_DTRXAW.PERIOD = @LoginPeriod AND";

            // Type "PCB" selects codes CP39, PCB and any allowance with IS_TAX = 99; any other
            // Type value selects only CP38.
            if (param["Type"].ToString() == "PCB")
            {
                q += @"    (dbo.P_DTRXAW.ALLW_DED_CODE = 'CP39' OR dbo.P_DTRXAW.ALLW_DED_CODE = 'PCB' OR dbo.ALLOWNCE.IS_TAX = 99) AND
";
            }
            else
            {
                q += @"    P_DTRXAW.ALLW_DED_CODE = 'CP38' AND
";
            }

            q += @"    P_DTRXAW.AMOUNT <> 0 AND
    dbo.EMPSERV.USERID = @LoginUserId";

            // Pairs with the EMPCODE column added above; HAVING drops employees whose amounts net
            // to 0. Example: NPCB with rows 100 and -100 for one employee gives no row for that
            // employee.
            if (param["FormulaCode"].ToString() == "NPCB")
            {
                q += @"
GROUP BY
    dbo.P_DTRXAW.EMPCODE
HAVING
    SUM(dbo.P_DTRXAW.AMOUNT) <> 0";
            }

            q += @";

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
        public DataTable PayPara1_Get_By_ProfileCode(DbConnect dbconn, Dictionary<string, object> param)
        {
            string q = @"SET NOCOUNT ON;

SELECT * FROM PAYPARA1 WHERE PROFILECODE = @ProfileCode;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
        public DataTable LHDNQuery(DbConnect dbconn, Dictionary<string, object> param)
        {
            string q = @"SET NOCOUNT ON;

SELECT
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.INCOME_TAX_AC_NO,
    dbo.EMPLOYEE.OLD_IC,
    dbo.EMPLOYEE.NEW_IC,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.EMPLOYEE.PASSPORT_NO,
    dbo.EMPLOYEE.NATIONAL_CODE,
    ISNULL(PCB.SumPCB, 0) SumPCB,
    ISNULL(CP38.SumCP38, 0) SumCP38
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    LEFT JOIN
    (
        SELECT dbo.P_DTRXAW.EMPCODE, ISNULL(SUM(dbo.P_DTRXAW.AMOUNT), 0) SumPCB
        FROM dbo.P_DTRXAW
        WHERE (dbo.P_DTRXAW.ALLW_DED_CODE = 'PCB' OR dbo.P_DTRXAW.ALLW_DED_CODE = 'CP39') AND dbo.P_DTRXAW.PERIOD = @LoginPeriod
        GROUP BY dbo.P_DTRXAW.EMPCODE
    ) AS PCB ON dbo.EMPSERV.EMP_NO = PCB.EMPCODE
    LEFT JOIN
    (
        SELECT dbo.P_DTRXAW.EMPCODE, ISNULL(SUM(dbo.P_DTRXAW.AMOUNT), 0) SumCP38
        FROM dbo.P_DTRXAW
        WHERE dbo.P_DTRXAW.ALLW_DED_CODE = 'CP38' AND dbo.P_DTRXAW.PERIOD = @LoginPeriod
        GROUP BY dbo.P_DTRXAW.EMPCODE
    ) AS CP38 ON dbo.EMPSERV.EMP_NO = CP38.EMPCODE
WHERE
    dbo.EMPSERV.USERID = @LoginUserId AND
    (PCB.SumPCB <> 0 OR CP38.SumCP38 <> 0)
GROUP BY
    dbo.EMPLOYEE.EMP_NO,
    dbo.EMPLOYEE.EMP_NAME,
    dbo.EMPLOYEE.INCOME_TAX_AC_NO,
    dbo.EMPLOYEE.OLD_IC,
    dbo.EMPLOYEE.NEW_IC,
    dbo.EMPLOYEE.PASSPORT_NO,
    dbo.EMPLOYEE.NATIONAL_CODE,
    PCB.SumPCB,
    CP38.SumCP38
ORDER BY
    dbo.EMPLOYEE.EMP_NO;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Expects a CompanyCode entry in param.
        /// </summary>
        public DataTable Get_CompaniesBanks_By_CompanyCode(DbConnect dbconn, Dictionary<string, object> param)
        {
            string q = @"SET NOCOUNT ON;

SELECT * FROM dbo.Companies_Banks WHERE CompanyCode = @CompanyCode;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
    }
}
