using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The project costing report (ReportFlex/ProjectCostingReport), written from its page: the pay paid out
    /// (gross wage with the employer's CPF, FWL and SDF, as the page's headings name them) of the periods and cycle,
    /// spread over the cost centres of each employee's COSTCTR allocation of the period, by cost centre
    /// (summary) or by cost centre and employee (detail).
    /// </summary>
    public class ProjectCostingAdapter
    {
        private const string Amounts = @"SUM(CASE WHEN P_HTRX.PAYCODE = 'GROSS_WAGE' THEN P_HTRX.AMT_EE ELSE 0 END * COSTCTR.D_PERCENT / 100) AS GRSWAGE,
 SUM(CASE WHEN P_HTRX.PAYCODE = 'CPFEMP' THEN P_HTRX.AMT_ER ELSE 0 END * COSTCTR.D_PERCENT / 100) AS ERCPF,
 SUM(CASE WHEN P_HTRX.PAYCODE = 'FWL' THEN P_HTRX.AMT_EE ELSE 0 END * COSTCTR.D_PERCENT / 100) AS FWL,
 SUM(CASE WHEN P_HTRX.PAYCODE = 'SDF' THEN P_HTRX.AMT_ER ELSE 0 END * COSTCTR.D_PERCENT / 100) AS SDF,
 SUM(CASE WHEN P_HTRX.PAYCODE IN ('GROSS_WAGE', 'FWL') THEN P_HTRX.AMT_EE ELSE P_HTRX.AMT_ER END * COSTCTR.D_PERCENT / 100) AS TPAIDOUT
 FROM P_HTRX INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
 INNER JOIN COSTCTR ON COSTCTR.EMPCODE = P_HTRX.EMPCODE AND COSTCTR.PERIOD = P_HTRX.PERIOD
 LEFT JOIN CODE ON CODE.CODE = COSTCTR.COST_CENTRE AND CODE.CATEGORY = 'CST'
 WHERE P_HTRX.PAYCODE IN ('GROSS_WAGE', 'CPFEMP', 'FWL', 'SDF') AND ISNULL(P_HTRX.TRIAL_RUN, '') <> 'T'
 AND P_HTRX.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND P_HTRX.CYCLE = @CYCLE";

        public bool OpenPaidOutByCostcentreDetail(ref DbConnect DbConn, bool bWithTrans, ProjectCostingProfileItem item, string sTableName)
        {
            return Open(ref DbConn, bWithTrans, item, sTableName, "SELECT COSTCTR.COST_CENTRE, MAX(CODE.[DESC]) AS COST_CENTRE_DESC, RTRIM(P_HTRX.EMPCODE) AS EMPCODE, MAX(EMPLOYEE.EMP_NAME) AS EMPNAME, ",
                " GROUP BY COSTCTR.COST_CENTRE, P_HTRX.EMPCODE ORDER BY COSTCTR.COST_CENTRE, P_HTRX.EMPCODE");
        }

        public bool OpenPaidOutByCostcentreSummary(ref DbConnect DbConn, bool bWithTrans, ProjectCostingProfileItem item, string sTableName)
        {
            return Open(ref DbConn, bWithTrans, item, sTableName, "SELECT COSTCTR.COST_CENTRE, MAX(CODE.[DESC]) AS COST_CENTRE_DESC, ",
                " GROUP BY COSTCTR.COST_CENTRE ORDER BY COSTCTR.COST_CENTRE");
        }

        private bool Open(ref DbConnect DbConn, bool bWithTrans, ProjectCostingProfileItem item, string sTableName, string select, string groupBy)
        {
            var param = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIODFROM", item.PeriodFrom },
                { DbConn.ParamSyntax + "PERIODTO", item.PeriodTo },
                { DbConn.ParamSyntax + "CYCLE", item.Cycle },
            };
            string sql = select + Amounts;
            if (item.EmpNoFrom != "" && item.EmpNoTo != "")
            {
                sql += " AND P_HTRX.EMPCODE BETWEEN @EMPNOFROM AND @EMPNOTO";
                param.Add(DbConn.ParamSyntax + "EMPNOFROM", item.EmpNoFrom);
                param.Add(DbConn.ParamSyntax + "EMPNOTO", item.EmpNoTo);
            }
            return DbConn.OpenTable((sql + groupBy).Replace("@", DbConn.ParamSyntax), bWithTrans, sTableName, param);
        }
    }
}
