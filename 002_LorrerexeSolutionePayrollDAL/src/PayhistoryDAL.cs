using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    // The posted pay history (P_HTRX with the employee's service record of the period) for the
    // pay history reports of the service layer.
    public class PayhistoryDAL
    {
        private Dictionary<string, object> param;

        /// <summary>
        /// The final (not trial-run) rows with an amount, of the cycle, from period FromPeriod to ToPeriod, for the
        /// company when one is given, narrowed by the session's query (XQuery, UQuery); ordered by employee and pay code.
        /// </summary>
        public DataTable LoadPayHistory(string FromPeriod, string ToPeriod, Cycle cycle, Company company, Query query, DbConnect dbconn)
        {
            string sql = @"select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, P_HTRX.CYCLE, RTRIM(EMPSERV.DIVISION) DIVISION, RTRIM(EMPSERV.PERIOD) PERIOD,
 RTRIM(EMPSERV.SECTION) SECTION, RTRIM(EMPSERV.COMPANY) COMPANY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER,
 RTRIM(EMPSERV.OCCUPATION) OCCUPATION, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE,
 P_HTRX.TRANSTYPE, P_HTRX.FREQUENCY, P_HTRX.CATEGORY,
 " + Query.Decrypt("P_HTRX.AMT_EE", dbconn.IsEncrypt) + @" AMT_EE,
 " + Query.Decrypt("P_HTRX.AMT_ER", dbconn.IsEncrypt) + @" AMT_ER,
 " + Query.Decrypt("P_HTRX.HOURLYRATE", dbconn.IsEncrypt) + @" HOURLYRATE,
 " + Query.Decrypt("P_HTRX.RATE", dbconn.IsEncrypt) + @" RATE
 from P_HTRX, EMPSERV, EMPLOYEE
 where P_HTRX.EMPCODE = EMPSERV.EMP_NO and P_HTRX.EMPCODE = EMPLOYEE.EMP_NO and P_HTRX.PERIOD = EMPSERV.PERIOD
 and EMPSERV.PERIOD between @FromPeriod and @ToPeriod
 and P_HTRX.CYCLE = @Cycle
 and (P_HTRX.AMT_EE <> 0 OR P_HTRX.AMT_ER <> 0)
 and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)
";
            if (company != null && !string.IsNullOrEmpty(company.Code))
                sql += " and EMPSERV.COMPANY = @Company\r\n";
            sql += query.XQuery + "\r\n";
            sql += query.UQuery + "\r\n";
            sql += " order by EMPLOYEE.EMP_NO, EMPSERV.PERIOD, P_HTRX.PAYCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                        { dbconn.ParamSyntax+"FromPeriod", FromPeriod},
                        { dbconn.ParamSyntax+"ToPeriod", ToPeriod},
                        { dbconn.ParamSyntax+"Cycle", cycle.sCycle},
                        { dbconn.ParamSyntax+"Company", company == null ? "" : company.Code},
                  };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            finally
            {
                param = null;
            }
            return dt;
        }
    }
}
