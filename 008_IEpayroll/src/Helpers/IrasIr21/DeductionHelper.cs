/*
 * Builds and runs read-only queries that total an employee's deduction-related payroll amounts for
 * a current and a previous reporting window, and returns each result as a raw DataTable. Every
 * method follows the same path. It picks the SQL from idbms.DBMSType, fills named ':'-prefixed
 * parameters from the shared itemModel, writes the escaped employee list (and, where used,
 * iLastYear) straight into the SQL text, and hands both to idbms.OpenTable. In the ADVANTAGE
 * queries each row carries EMPCODE and a PERIOD_TYPE of '1' for the current window or '2' for the
 * previous one, so callers can line the tables up on those two columns. The methods share no state
 * and can be called in any order.
 */
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Models.IrasIr21.DB;
using System;
using System.Collections.Generic;

namespace IEpayroll.Helpers.IrasIr21
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls.
    /// </summary>
    public class DeductionHelper
    {
        /// <summary>
        /// Sums the employee-side amount AMT_EE of ALLOW transactions whose allowance is flagged
        /// IS_ANL 'T' and IS_FUND 'O' or 'A', per employee. It does this once for the current
        /// period range and :YEAR, and once for the last period range and iLastYear.
        /// </summary>
        public System.Data.DataTable LoadDataNExtraCPF(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql = " ";
                            break;
                        }
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            // Each key must match its placeholder in the SQL text exactly. Null
                            // model fields are bound as empty strings rather than as null.
                            parameters.Add(":FROMPERIOD", itemModel.sFromPeriod ?? string.Empty);
                            parameters.Add(":TOPERIOD", itemModel.sToPeriod ?? string.Empty);
                            parameters.Add(":YEAR", itemModel.sYear ?? string.Empty);
                            parameters.Add(":FROMLASTPERIOD", itemModel.sFromLastPeriod ?? string.Empty);
                            parameters.Add(":TOLASTPERIOD", itemModel.sToLastPeriod ?? string.Empty);
                            // Although the join is LEFT OUTER, the WHERE clause tests ALLOWNCE
                            // columns, so a transaction counts only when its pay code has an
                            // allowance record for the year asked for. MOSQ, CDAC, EUCF and SINDA
                            // are excluded here; LoadDataDonation totals those codes. UNION drops
                            // only fully identical rows, and the two halves differ in PERIOD_TYPE,
                            // so an employee keeps both totals.
                            sql =
                            @"SELECT P_HTRX.EMPCODE, '1' PERIOD_TYPE, SUM(ISNULL(P_HTRX.AMT_EE,0)) NCPFWAGE 
                             FROM P_HTRX 
                             LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE 
                             WHERE P_HTRX.TRANSTYPE = 'ALLOW' 
                             AND P_HTRX.PERIOD BETWEEN :FROMPERIOD AND :TOPERIOD 
                             AND ALLOWNCE.[YEAR] = :YEAR 
                             AND ALLOWNCE.IS_ANL='T'  
                             AND P_HTRX.EMPCODE IN ('" + CommonItemHelper.EscapeList(itemModel.sEmployeeList) + @"') 
                             AND ALLOWNCE.IS_FUND IN ('O', 'A') 
                             AND P_HTRX.PAYCODE NOT IN ('MOSQ', 'CDAC', 'EUCF', 'SINDA') 
                             GROUP BY P_HTRX.EMPCODE 
                             UNION 
                             SELECT P_HTRX.EMPCODE, '2' PERIOD_TYPE, SUM(ISNULL(P_HTRX.AMT_EE,0)) NCPFWAGE 
                             FROM P_HTRX 
                             LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE 
                             WHERE P_HTRX.TRANSTYPE='ALLOW' 
                             AND P_HTRX.PERIOD BETWEEN :FROMLASTPERIOD AND :TOLASTPERIOD 
                             AND ALLOWNCE.[YEAR] = '" + itemModel.iLastYear.ToString() + @"' 
                             AND ALLOWNCE.IS_ANL= 'T' 
                             AND P_HTRX.EMPCODE IN ('" + CommonItemHelper.EscapeList(itemModel.sEmployeeList) + @"') 
                             AND ALLOWNCE.IS_FUND IN ('O', 'A') 
                             AND P_HTRX.PAYCODE NOT IN ('MOSQ', 'CDAC', 'EUCF', 'SINDA') 
                             GROUP BY P_HTRX.EMPCODE ";
                            break;
                        }
                }
                dataTable = idbms.OpenTable(sql, null, parameters);
            }
            catch (Exception ex)
            {
                // Any failure in building or running the query reaches the caller; no partly
                // filled table is returned.
                throw ex;
            }
            return dataTable;
        }

        /// <summary>
        /// Totals the employee amounts of pay code CPFEMP over one continuous range from
        /// :FROMLASTPERIOD to :TOPERIOD, then splits that range. Periods before :FROMPERIOD become
        /// type '2' and the rest become type '1'. The inner query sums per employee and period; the
        /// outer query adds those period sums per type.
        /// </summary>
        public System.Data.DataTable LoadDataSumOfCPFEE(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql = " ";
                            break;
                        }
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            // Only these three bounds are bound. The previous window therefore
                            // runs from :FROMLASTPERIOD up to just before :FROMPERIOD, whatever
                            // sToLastPeriod holds.
                            parameters.Add(":FROMPERIOD", itemModel.sFromPeriod ?? string.Empty);
                            parameters.Add(":FROMLASTPERIOD", itemModel.sFromLastPeriod ?? string.Empty);
                            parameters.Add(":TOPERIOD", itemModel.sToPeriod ?? string.Empty);
                            // TRIAL_RUN <> 'T' also drops rows whose TRIAL_RUN is NULL, because a
                            // comparison with NULL is not true in SQL.
                            sql =
                            @"SELECT EMPCODE, PERIOD_TYPE, 
                            SUM(ISNULL(SUMOFCPFEMPEE,0)) SUMOFCPFEMPEE FROM ( 
                             SELECT EMPCODE, CASE WHEN P_HTRX.PERIOD < :FROMPERIOD THEN '2' ELSE '1' END PERIOD_TYPE, SUM(ISNULL(AMT_EE, 0)) SUMOFCPFEMPEE 
                             FROM P_HTRX 
                             WHERE PERIOD >= :FROMLASTPERIOD AND PERIOD <= :TOPERIOD 
                             AND PAYCODE = 'CPFEMP' 
                             AND EMPCODE IN('" + CommonItemHelper.EscapeList(itemModel.sEmployeeList) + @"') 
                             AND TRIAL_RUN <> 'T' 
                             GROUP BY EMPCODE, PERIOD 
                             ) A 
                             GROUP BY EMPCODE, PERIOD_TYPE ";
                            break;
                        }
                }
                dataTable = idbms.OpenTable(sql, null, parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dataTable;
        }

        /// <summary>
        /// Reads NSPDAILY from YTDEMPL over :FROMLASTPERIOD to :TOPERIOD. It splits the range at
        /// :FROMPERIOD into types '2' and '1', the same way LoadDataSumOfCPFEE does, and returns
        /// the total as VOLEMPEE.
        /// </summary>
        public System.Data.DataTable LoadDataNVolEmpEE(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql = " ";
                            break;
                        }
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            parameters.Add(":FROMPERIOD", itemModel.sFromPeriod ?? string.Empty);
                            parameters.Add(":FROMLASTPERIOD", itemModel.sFromLastPeriod ?? string.Empty);
                            parameters.Add(":TOPERIOD", itemModel.sToPeriod ?? string.Empty);
                            // ABS is applied to each employee-period sum before the outer total,
                            // so the sign is dropped period by period. A period summing to -30 and
                            // another summing to 10 give 30 + 10 = 40, not 20. COALESCE makes a
                            // period with only NULL values count as 0.
                            sql =
                            @"SELECT EMPCODE, PERIOD_TYPE,
                            SUM(ISNULL(VOLEMPEE,0)) VOLEMPEE FROM ( 
                             SELECT EMP_CODE EMPCODE, 
                             CASE WHEN PERIOD < :FROMPERIOD THEN '2' ELSE '1' END PERIOD_TYPE, 
                             ABS(COALESCE(SUM(YTDEMPL.NSPDAILY), 0)) AS VOLEMPEE 
                             FROM YTDEMPL 
                             WHERE PERIOD >= :FROMLASTPERIOD AND PERIOD <= :TOPERIOD 
                             AND EMP_CODE IN('" + CommonItemHelper.EscapeList(itemModel.sEmployeeList) + @"') 
                             GROUP BY EMP_CODE, PERIOD 
                             ) A 
                             GROUP BY EMPCODE, PERIOD_TYPE ";
                            break;
                        }
                }
                dataTable = idbms.OpenTable(sql, null, parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dataTable;
        }

        /// <summary>
        /// Sums EE_REFUND from IRREFUND by year rather than by period: rows with YEAR1 equal to
        /// :YEAR form type '1', and rows for iLastYear form type '2'. An employee with no refund
        /// rows in a year gets no row for that type, rather than a zero row.
        /// </summary>
        public System.Data.DataTable LoadDataAdjustmentEE(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql = " ";
                            break;
                        }
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            // Only the current year is a parameter; iLastYear goes into the SQL
                            // text as a quoted literal.
                            parameters.Add(":YEAR", itemModel.sYear ?? string.Empty);
                            sql =
                            @"SELECT EMPCODE, '1' PERIOD_TYPE, COALESCE(SUM(EE_REFUND),0) EE_REFUND 
                             FROM IRREFUND 
                             WHERE EMPCODE IN ('" + CommonItemHelper.EscapeList(itemModel.sEmployeeList) + @"') 
                             AND YEAR1 = :YEAR 
                             GROUP BY EMPCODE 
                             UNION 
                             SELECT EMPCODE, '2' PERIOD_TYPE, COALESCE(SUM(EE_REFUND), 0) EE_REFUND 
                             FROM IRREFUND 
                             WHERE EMPCODE IN ('" + CommonItemHelper.EscapeList(itemModel.sEmployeeList) + @"') 
                             AND YEAR1 = '" + itemModel.iLastYear.ToString() + @"' 
                             GROUP BY EMPCODE ";
                            break;
                        }
                }
                dataTable = idbms.OpenTable(sql, null, parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dataTable;
        }

        /// <summary>
        /// Totals the ALLOW pay codes MOSQ, CDAC, SINDA, EUCF and COMC over :FROMLASTPERIOD to
        /// :TOPERIOD, split at :FROMPERIOD into types '2' and '1'. The total comes back in two
        /// columns, FUND1 and FUND2. Only MOSQ is divided between them; for the other codes the
        /// whole amount goes to FUND1 and FUND2 gets 0.
        /// </summary>
        public System.Data.DataTable LoadDataDonation(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql = " ";
                            break;
                        }
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            // The same three bounds as in LoadDataSumOfCPFEE are bound here.
                            // Unlike that query, this one keeps rows whose TRIAL_RUN is NULL
                            // through the explicit IS NULL test.
                            parameters.Add(":FROMPERIOD", itemModel.sFromPeriod ?? string.Empty);
                            parameters.Add(":FROMLASTPERIOD", itemModel.sFromLastPeriod ?? string.Empty);
                            parameters.Add(":TOPERIOD", itemModel.sToPeriod ?? string.Empty);
                            // itemModel.IsCeiling is inserted as raw text just before the
                            // parenthesis around each outer SUM, so it acts as a function applied
                            // to the FUND1 and FUND2 totals. The MOSQ tiers test the ABS total of
                            // one pay code in one period, and the first matching WHEN wins, from
                            // the highest threshold down. A MOSQ total of 20 meets 19.5, giving
                            // FUND1 = 20 - 13.50 = 6.50 and FUND2 = 13.50. A total of 4 falls to
                            // the last branch, giving 2.25 and 1.75.
                            sql =
                            @"SELECT EMPCODE, PERIOD_TYPE, " + itemModel.IsCeiling + @"(SUM(ISNULL(FUND1,0))) FUND1, " + itemModel.IsCeiling + @"(SUM(ISNULL(FUND2,0))) FUND2 FROM ( 
                             SELECT EMPCODE, PERIOD, PAYCODE, 
                             CASE WHEN P_HTRX.PERIOD < :FROMPERIOD THEN '2' ELSE '1' END PERIOD_TYPE, 
                             ISNULL(CASE 
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 26 THEN(SUM(ABS(AMT_EE)) - 17.50) 
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 24 THEN(SUM(ABS(AMT_EE)) - 16) 
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 22 THEN(SUM(ABS(AMT_EE)) - 14.50)
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 19.5 THEN(SUM(ABS(AMT_EE)) - 13.50)
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 15 THEN(SUM(ABS(AMT_EE)) - 11)
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 6.5 THEN(SUM(ABS(AMT_EE)) - 5)
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 4.5 THEN(SUM(ABS(AMT_EE)) - 3)
                             WHEN P_HTRX.PAYCODE = 'MOSQ' THEN(SUM(ABS(AMT_EE)) - 1.75) 
                             ELSE SUM(ABS(AMT_EE)) END, 0) FUND1, 
                             ISNULL(CASE 
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 26 THEN 17.50 
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 24 THEN 16 
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 22 THEN 14.50
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 19.5 THEN 13.50
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 15 THEN 11
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 6.5 THEN 5
                             WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(AMT_EE)) >= 4.5 THEN 3
                             WHEN P_HTRX.PAYCODE = 'MOSQ' THEN  1.75 
                             ELSE 0 END, 0) FUND2 
                             FROM P_HTRX 
                             WHERE(P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
                             AND P_HTRX.PERIOD >= :FROMLASTPERIOD AND P_HTRX.PERIOD <= :TOPERIOD 
                             AND P_HTRX.TRANSTYPE IN('ALLOW') 
                             AND P_HTRX.PAYCODE IN('MOSQ', 'CDAC', 'SINDA', 'EUCF', 'COMC') 
                             AND P_HTRX.EMPCODE IN('"+ CommonItemHelper.EscapeList(itemModel.sEmployeeList) +@"') 
                             GROUP BY EMPCODE, PERIOD, PAYCODE 
                             ) A 
                             GROUP BY EMPCODE, PERIOD_TYPE ";
                            break;
                        }
                }
                dataTable = idbms.OpenTable(sql, null, parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dataTable;
        }
    }
}
