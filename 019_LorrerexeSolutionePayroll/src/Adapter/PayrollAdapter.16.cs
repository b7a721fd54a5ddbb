using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        public DataTable GetSummaryDataZalnomexHolte(DbConnect db, string period, string cycle, string deptIn, string QueryString)
        {
            string SQL =
                 "SELECT \r\n" +
                "     EMPLOYEE.DEPARTMENT_CODE, \r\n" +
                "     -- Sum FIX frequencies \r\n" +
                "     SUM(COALESCE(OT.FIX1, 0)) AS FIX1_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX2, 0)) AS FIX2_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX3, 0)) AS FIX3_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX4, 0)) AS FIX4_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX5, 0)) AS FIX5_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX6, 0)) AS FIX6_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX7, 0)) AS FIX7_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX8, 0)) AS FIX8_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX9, 0)) AS FIX9_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX10, 0)) AS FIX10_FREQ,\r\n" +
                "    SUM(COALESCE(OT.OT10_O_C, 0)) AS OT10_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_O_L, 0)) AS OT10_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_C, 0)) AS OT10_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_L, 0)) AS OT10_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_C, 0)) AS OT15_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_L, 0)) AS OT15_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_C, 0)) AS OT15_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_L, 0)) AS OT15_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_C, 0)) AS OT20_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_L, 0)) AS OT20_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_C, 0)) AS OT20_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_L, 0)) AS OT20_A_L,\r\n" +
                "     SUM(\r\n" +
                "         COALESCE(OT.FIX1, 0) + COALESCE(OT.FIX2, 0) + COALESCE(OT.FIX3, 0) + \r\n" +
                "         COALESCE(OT.FIX4, 0) + COALESCE(OT.FIX5, 0) + COALESCE(OT.FIX6, 0) + \r\n" +
                "         COALESCE(OT.FIX7, 0) + COALESCE(OT.FIX8, 0) + COALESCE(OT.FIX9, 0) + \r\n" +
                "         COALESCE(OT.FIX10, 0) +\r\n" +
                "         COALESCE(OT.OT10_O_C, 0) + COALESCE(OT.OT10_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT10_A_C, 0) + COALESCE(OT.OT10_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT15_O_C, 0) + COALESCE(OT.OT15_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT15_A_C, 0) + COALESCE(OT.OT15_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT20_O_C, 0) + COALESCE(OT.OT20_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT20_A_C, 0) + COALESCE(OT.OT20_A_L, 0)\r\n" +
                "     ) AS TOTAL_HOURS\r\n" +
                " FROM EMPLOYEE\r\n" +
                " INNER JOIN OT_OTDATA OT \r\n" +
                "     ON EMPLOYEE.EMP_NO = OT.EMP_NO\r\n" +
                "     AND OT.CYCLE = @CYCLE\r\n" +
                "     AND OT.[PERIOD] = @PERIOD\r\n" +
                "     AND OT.[IsActive] = 1\r\n" +
                " WHERE EMPLOYEE.EMP_NO <> ''" + QueryString + @" AND EMPLOYEE.DEPARTMENT_CODE IN (" + deptIn + ")\r\n" +
                " GROUP BY EMPLOYEE.DEPARTMENT_CODE\r\n" +
                " ORDER BY EMPLOYEE.DEPARTMENT_CODE";

            SQL = SQL.Replace("@", db.ParamSyntax);

            Dictionary<string, object> oPara = new Dictionary<string, object>
            {
                { db.ParamSyntax + "PERIOD", period },
                { db.ParamSyntax + "CYCLE", cycle },
            };

            DataTable dt = new DataTable();

            if (!db.FillTable(SQL, false, ref dt, oPara))
                ErrMsg = db.ErrMsg;
            return dt;
        }

        public DataTable GetDetailDataZalnomexHolte(DbConnect db, string period, string cycle, string deptIn, string empnoIn, string QueryString)
        {
            string SQL =
                 "SELECT \r\n" +
                "     EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.EMP_NO, OT.DATE as OTDATE,\r\n" +
                "     -- Sum FIX frequencies \r\n" +
                "     SUM(COALESCE(OT.FIX1, 0)) AS FIX1_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX2, 0)) AS FIX2_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX3, 0)) AS FIX3_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX4, 0)) AS FIX4_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX5, 0)) AS FIX5_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX6, 0)) AS FIX6_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX7, 0)) AS FIX7_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX8, 0)) AS FIX8_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX9, 0)) AS FIX9_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX10, 0)) AS FIX10_FREQ,\r\n" +
                "    SUM(COALESCE(OT.OT10_O_C, 0)) AS OT10_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_O_L, 0)) AS OT10_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_C, 0)) AS OT10_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_L, 0)) AS OT10_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_C, 0)) AS OT15_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_L, 0)) AS OT15_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_C, 0)) AS OT15_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_L, 0)) AS OT15_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_C, 0)) AS OT20_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_L, 0)) AS OT20_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_C, 0)) AS OT20_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_L, 0)) AS OT20_A_L,\r\n" +
                "     SUM(\r\n" +
                "         COALESCE(OT.FIX1, 0) + COALESCE(OT.FIX2, 0) + COALESCE(OT.FIX3, 0) + \r\n" +
                "         COALESCE(OT.FIX4, 0) + COALESCE(OT.FIX5, 0) + COALESCE(OT.FIX6, 0) + \r\n" +
                "         COALESCE(OT.FIX7, 0) + COALESCE(OT.FIX8, 0) + COALESCE(OT.FIX9, 0) + \r\n" +
                "         COALESCE(OT.FIX10, 0) +\r\n" +
                "         COALESCE(OT.OT10_O_C, 0) + COALESCE(OT.OT10_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT10_A_C, 0) + COALESCE(OT.OT10_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT15_O_C, 0) + COALESCE(OT.OT15_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT15_A_C, 0) + COALESCE(OT.OT15_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT20_O_C, 0) + COALESCE(OT.OT20_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT20_A_C, 0) + COALESCE(OT.OT20_A_L, 0)\r\n" +
                "     ) AS TOTAL_HOURS\r\n" +
                " FROM EMPLOYEE\r\n" +
                " INNER JOIN OT_OTDATA OT \r\n" +
                "     ON EMPLOYEE.EMP_NO = OT.EMP_NO\r\n" +
                "     AND OT.CYCLE = @CYCLE\r\n" +
                "     AND OT.[PERIOD] = @PERIOD\r\n" +
                "     AND OT.[IsActive] = 1\r\n" +
                " WHERE EMPLOYEE.EMP_NO <> ''" + QueryString + @" AND EMPLOYEE.DEPARTMENT_CODE IN (" + deptIn + @") AND EMPLOYEE.EMP_NO IN (" + empnoIn + ")\r\n" +
                " GROUP BY EMPLOYEE.DEPARTMENT_CODE,OT.DATE,EMPLOYEE.EMP_NO\r\n" +
                " ORDER BY EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_NO";

            SQL = SQL.Replace("@", db.ParamSyntax);

            Dictionary<string, object> oPara = new Dictionary<string, object>
            {
                { db.ParamSyntax + "PERIOD", period },
                { db.ParamSyntax + "CYCLE", cycle },
            };

            DataTable dt = new DataTable();

            if (!db.FillTable(SQL, false, ref dt, oPara))
                ErrMsg = db.ErrMsg;
            return dt;
        }
    }
}
