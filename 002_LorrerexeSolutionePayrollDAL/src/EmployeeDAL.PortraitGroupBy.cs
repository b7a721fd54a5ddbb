/*
 * Builds and runs read queries for payroll and cost-centre reports, and returns each result as a
 * DataTable filled through the caller's DbConnect and its dbTrans. The first group assembles SQL
 * text at run time. Options from ReportUtility, Query, Cycle and Department are spliced into the
 * statement, then every '@' is swapped for the connection's parameter prefix. Values are bound
 * through a dictionary stored in the class member param, so each call replaces the previous call's
 * parameters. After FillTable, these inline queries turn a non-empty dbconn.ErrMsg into an
 * exception. The remaining methods pass a caller-built parameter dictionary to a named stored
 * procedure and return the table it fills.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Returns bank transaction rows for the period and cycles, each labelled with a GB1
        /// grouping text. There are two shapes. For ReportName "Payroll", amounts are summed per
        /// employee, period, group value and bank, and sorted largest first. For any other report,
        /// each non-zero transaction row is returned with its CYCLE and no ORDER BY. The caller's
        /// reportUtil.GroupBy1 is rewritten along the way, so the object leaves this method
        /// changed.
        /// </summary>
        public DataTable GetBankTrxTableByGB1(Cycle cycle, Period period, ReportUtility reportUtil,
            Query query, List<Employee> emplst,
            DbConnect dbconn)
        {

            // The literal "COMPANY" is mapped to "COM" before anything else reads GroupBy1, so
            // both the column lookup and the @GroupBy1 category use the short form. The comparison
            // is exact, so " COMPANY" with spaces is not mapped.
            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;

            // gbpath is the EMPSERV column to group on. It is resolved through
            // MiscDAL.RemoveAllKeyValue and EmpServDAL.GetFieldNamebyCode from GroupBy1, or from
            // trimmed GroupBy2 when GroupBy1 is empty. It is pasted into the SQL as a column name,
            // so it must resolve to a real EMPSERV column or the database rejects the statement.
            string gbpath = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1 != "" ? reportUtil.GroupBy1 : reportUtil.GroupBy2.Trim()));

            string sql = reportUtil.ReportName != "Payroll" ? "select BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE,BANKTRX.TRAN_AMT,BANKTRX.BANK_ID \r\n" :
                    "select BANKTRX.EMP_NO,BANKTRX.PERIOD,SUM(BANKTRX.TRAN_AMT) TRAN_AMT,BANKTRX.BANK_ID \r\n";

            // GroupBy1 is overwritten with the trimmed group code actually used, and that becomes
            // the @GroupBy1 category value. Example: GroupBy1 "" and GroupBy2 " X " give gbpath
            // from "X" and leave GroupBy1 = "X". A later call with the same ReportUtility then
            // groups by X even if GroupBy2 has changed.
            reportUtil.GroupBy1 = reportUtil.GroupBy1 != "" ? reportUtil.GroupBy1.Trim() : reportUtil.GroupBy2.Trim();

            // GB1 joins the trimmed group value with its description from CODE, where CODE matches
            // the value and CATEGORY equals the group code, giving text such as "A01 (Some name)".
            // As a scalar subquery it must find at most one CODE row per value.
            sql += ", RTRIM(EMPSERV." + gbpath + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + gbpath + " AND  CATEGORY= @GroupBy1) +')'  GB1 \r\n";


            // BANKTRX joins EMPLOYEE on employee number and EMPSERV on both employee number and
            // period, so a transaction appears only if EMPSERV has a row for the same period; zero
            // amounts are dropped. cycle.sCycle sits inside one pair of quotes, so several cycles
            // must arrive already joined as A','B to produce IN ('A','B').
            sql += "from EMPLOYEE,BANKTRX,EMPSERV \r\n" +
            "where EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD \r\n" +
            "and BANKTRX.TRAN_AMT <> 0 \r\n" +
            "and EMPSERV.PERIOD=@Period and CYCLE in ('" + cycle.sCycle + "') and EMPSERV.EMP_NO >= @FromEmp and EMPSERV.EMP_NO <= @ToEmp ";
            // UQuery and XQuery are raw SQL fragments appended to the WHERE clause in that order.
            // Each must be empty or begin with a connector such as and. Any '@' in them is also
            // rewritten by the Replace further down.
            sql += query.UQuery + "\r\n";
            // After these, WageQuery "Y" limits rows to EMPLOYEE.EMP_NO = '', and "Q" drops every
            // employee matched by query.WQuery. WQuery follows EMP_NO<>'' inside the subquery, so
            // it too must start with a connector. Any other WageQuery value adds nothing.
            sql += query.XQuery + "\r\n";

            //非工资人群
            if (query.WageQuery == "Y")
                sql += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")\r\n";

            // Only the Payroll shape selects SUM, so only it needs GROUP BY. The list must keep
            // every non-aggregated select column; GB1 is covered by grouping on the gbpath column
            // its expression reads. A column added to the Payroll select has to be added here too.
            if (reportUtil.ReportName == "Payroll")
                sql += "GROUP BY BANKTRX.EMP_NO, BANKTRX.PERIOD, EMPSERV." + gbpath + ",BANKTRX.BANK_ID ORDER BY TRAN_AMT DESC ";

            // Every '@' in the finished text, including any inside the spliced fragments, becomes
            // dbconn.ParamSyntax, and the dictionary keys carry the same prefix so the names
            // match. Example: with ParamSyntax ":", the text holds :Period and the key is
            // ":Period".
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // param is a class member, not a local, so each call replaces what the last one
            // stored. emplst must hold at least two entries: the first gives the lowest and the
            // second the highest employee number, both inclusive. A shorter list makes the indexer
            // throw ArgumentOutOfRangeException.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "FromEmp", emplst[0].Value },
                { dbconn.ParamSyntax + "ToEmp", emplst[1].Value },
                { dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1 }
            };

            try
            {
                DataTable dtStud = new DataTable();

                dbconn.FillTable(sql, dbconn.dbTrans, ref dtStud, param);

                // FillTable's failure shows up in dbconn.ErrMsg rather than as a thrown error, so
                // this check raises it as an Exception carrying the trimmed message.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dtStud;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns rows, not a count: one row per employee number in the emplst range, with its
        /// department code, and the caller counts them. The same UQuery, XQuery and WageQuery
        /// fragments apply as in the other inline queries, and no period is involved. The base
        /// query requires EMP_NO &lt;&gt; '', so WageQuery "Y" adds EMP_NO = '', a condition that
        /// cannot hold alongside it.
        /// </summary>
        public DataTable GetEmpCountbyPeriod(Query query,
            List<Employee> emplst, DbConnect dbconn)
        {

            string sql = "select EMP_NO,DEPARTMENT_CODE from EMPLOYEE \r\n" +
			    "where EMP_NO <>'' and EMP_NO >= @FromEmp and EMP_NO <= @ToEmp ";
            sql += query.UQuery + "\r\n";
            sql += query.XQuery + "\r\n";
            //非工资人群
            if (query.WageQuery == "Y")
                sql += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")\r\n";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "FromEmp", emplst[0].Value },
                { dbconn.ParamSyntax + "ToEmp", emplst[1].Value }
            };

            try
            {
                DataTable dtStud = new DataTable();

                dbconn.FillTable(sql, dbconn.dbTrans, ref dtStud, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dtStud;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Counts employees per group value for one period, limited to the hiring or leaving status
        /// named by empstatus, the emplst range and the departments in deplst[0].Code. Each row
        /// holds mycount and a GB1 label built as in GetBankTrxTableByGB1. reportUtil.GroupBy1 is
        /// rewritten here in the same two steps as there.
        /// </summary>
        public DataTable GetEmpCountbyGB1(string empstatus, Period period, Query query,
            ReportUtility reportUtil,
            List<Employee> emplst, List<Department> deplst,
            DbConnect dbconn)
        {

            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;

            string gbpath = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1 != "" ? reportUtil.GroupBy1 : reportUtil.GroupBy2.Trim()));

            string sql = "select count(EMPLOYEE.EMP_NO) mycount";

            reportUtil.GroupBy1 = reportUtil.GroupBy1 != "" ? reportUtil.GroupBy1.Trim() : reportUtil.GroupBy2.Trim();
            sql += "" +
                ", RTRIM(EMPSERV." + gbpath + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + gbpath + " AND  CATEGORY= @GroupBy1) +')'  GB1 \r\n" +
                "from EMPLOYEE,EMPSERV \r\n" +
                "where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO \r\n" +
                "and EMPSERV.Period=@Period \r\n";

            // BETWEEN is inclusive at both ends. Examples for a period from 1 to 31 March: hired
            // 31 March with no termination date counts as New. Hired 28 February and not
            // terminated, or terminated after 31 March, counts as Active. Terminated 15 March
            // after a 1 January hire counts as Resign. Hired 3 March and terminated 20 March
            // counts as NewResign. Any other empstatus, null included, adds no status filter.
            switch (empstatus)
            {
                case "New":
                    sql += "and (EMPLOYEE.HIRED_DATE is not null and EMPLOYEE.HIRED_DATE between @PeriodStartDate and @PeriodEndDate)  \r\n" +
                            "AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE = '') \r\n";
                    break;
                case "Active":
                    sql += "and EMPLOYEE.HIRED_DATE < @PeriodStartDate \r\n" +
                            "AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > @PeriodEndDate) \r\n";
                    break;
                // LastPay covers people who left before the period started but whose last payment
                // falls inside it, for example terminated 20 February with last payment on 5
                // March.
                case "LastPay":
                    sql += "and (EMPLOYEE.TERMINATION_DATE < @PeriodStartDate) \r\n" +
                           "AND (LAST_PAYMENT_DATE between @PeriodStartDate and @PeriodEndDate) \r\n";
                    break;
                case "Resign":
                    sql += "and (EMPLOYEE.TERMINATION_DATE between  @PeriodStartDate and @PeriodEndDate) \r\n" +
                           "AND (HIRED_DATE < @PeriodStartDate) \r\n";
                    break;
                case "NewResign":
                    sql += "and (EMPLOYEE.TERMINATION_DATE between  @PeriodStartDate and @PeriodEndDate) \r\n" +
                           "AND (HIRED_DATE between @PeriodStartDate and @PeriodEndDate) \r\n";
                    break;
                default:
                    break;
            }


            // deplst[0].Code goes inside IN ( ) as raw text, so it must already be a
            // comma-separated list of quoted codes such as 'D1','D2'. Only the first Department in
            // the list is read.
            sql += "and EMPLOYEE.EMP_NO >= @FromEmp and EMPLOYEE.EMP_NO <= @ToEmp and EMPLOYEE.DEPARTMENT_CODE IN (" + deplst[0].Code + ") \r\n";
            sql += query.UQuery + "\r\n";
            sql += query.XQuery + "\r\n";

            //非工资人群
            if (query.WageQuery == "Y")
                sql += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")\r\n";

            // Grouping only on the gbpath column is enough because the GB1 expression reads
            // nothing else. No ORDER BY follows, so the order of groups is left to the database.
            sql += "Group by EMPSERV." + gbpath;

            sql = sql.Replace("@", dbconn.ParamSyntax);

            // All six values are bound whatever empstatus is. period.StartDate and period.EndDate
            // are passed as they are, while the two payment lookups below convert them to strings
            // first.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "FromEmp", emplst[0].Value },
                { dbconn.ParamSyntax + "ToEmp", emplst[1].Value },

                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "PeriodStartDate", period.StartDate },
                { dbconn.ParamSyntax + "PeriodEndDate", period.EndDate },

                { dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1 }
            };

            try
            {
                DataTable dtStud = new DataTable();

                dbconn.FillTable(sql, dbconn.dbTrans, ref dtStud, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dtStud;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns a 'RESIGNED' row for one employee when the termination date or the last payment
        /// date falls inside the period. The termination date becomes PROGRESSION_DATE and the last
        /// payment date becomes PAY_EFFECTIVE_DATE. The column names match GetPayrollPayment2, so
        /// both results have the same shape.
        /// </summary>
        public DataTable GetPayrollPayment1(string sEmpNo, Period period, DbConnect dbconn)
        {
            DataTable dtPayrollPayment = new DataTable();

            // The period bounds are bound as strings from
            // ConvertUtility.ConvertDateToLocalizeString, not as date values. The database must
            // read that text format for the BETWEEN comparisons to compare dates.
            string startDate = ConvertUtility.ConvertDateToLocalizeString(period.StartDate);
            string endDate = ConvertUtility.ConvertDateToLocalizeString(period.EndDate);

            string strExecContributionDetails = "SELECT 'RESIGNED' CODE, TERMINATION_DATE PROGRESSION_DATE, LAST_PAYMENT_DATE PAY_EFFECTIVE_DATE \r\n" +
                                                "FROM EMPLOYEE WHERE EMP_NO=@sEmpNo AND (TERMINATION_DATE IS NOT NULL OR TERMINATION_DATE <> '1900-01-01') \r\n" +
                                                "AND ((TERMINATION_DATE BETWEEN @startDate AND @endDate ) \r\n" +
                                                " OR (LAST_PAYMENT_DATE BETWEEN @startDate AND @endDate )) ";

            strExecContributionDetails = strExecContributionDetails.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "sEmpNo", sEmpNo },
                { dbconn.ParamSyntax + "startDate", startDate },
                { dbconn.ParamSyntax + "endDate", endDate }
            };

            try
            {
                dbconn.FillTable(strExecContributionDetails, dbconn.dbTrans, ref dtPayrollPayment, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dtPayrollPayment;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns an 'FJOIN' row for one employee hired inside the period, using the hire date for
        /// both PROGRESSION_DATE and PAY_EFFECTIVE_DATE; otherwise the table has no rows.
        /// </summary>
        public DataTable GetPayrollPayment2(string sEmpNo, Period period, DbConnect dbconn)
        {
            string startDate = ConvertUtility.ConvertDateToLocalizeString(period.StartDate);
            string endDate = ConvertUtility.ConvertDateToLocalizeString(period.EndDate);

            DataTable dtPayrollPayment = new DataTable();

            string strExecContributionDetails = "SELECT 'FJOIN' CODE, HIRED_DATE PROGRESSION_DATE, HIRED_DATE PAY_EFFECTIVE_DATE " +
                            "FROM EMPLOYEE WHERE EMP_NO=@sEmpNo AND (HIRED_DATE IS NOT NULL OR HIRED_DATE <> '1900-01-01') " +
                            "AND (HIRED_DATE BETWEEN @startDate AND @endDate) ";

            strExecContributionDetails = strExecContributionDetails.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "sEmpNo", sEmpNo },
                { dbconn.ParamSyntax + "startDate", startDate },
                { dbconn.ParamSyntax + "endDate", endDate }
            };

            try
            {
                dbconn.FillTable(strExecContributionDetails, dbconn.dbTrans, ref dtPayrollPayment, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dtPayrollPayment;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a single PAY_MODE text from the employee's EMP_BNK row with the highest PERCENT_;
        /// with no FROM clause, exactly one row comes back. A bank other than CASH or CHEQ gives
        /// BANK_ID-BANK_AC_NO. CHEQ gives CHEQ-account, or plain CHEQ when the account is blank or
        /// null. Otherwise a null account gives 'No Data', and any remaining case gives the bank
        /// id, for example CASH.
        /// </summary>
        public DataTable GetPayrollReportPayment(string sEmpNo, DbConnect dbconn)
        {
            DataTable dtPayrollReportPayment = new DataTable();

            // Example: rows (X, 123, 70) and (CASH, null, 30) give X-123. With no EMP_BNK rows,
            // every subquery yields NULL, neither IN test is true, and the account IS NULL test
            // yields 'No Data'.
            string strExecContributionDetails = "SELECT " +
                                                "CASE WHEN(SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = @sEmpNo ORDER BY PERCENT_ DESC) NOT IN ('CASH', 'CHEQ') " +
                                                "THEN (SELECT TOP 1 BANK_ID + '-' + BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = @sEmpNo ORDER BY PERCENT_ DESC)" +
                                                "WHEN(SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = @sEmpNo ORDER BY PERCENT_ DESC) IN ('CHEQ') " +
                                                "THEN CASE WHEN RTRIM(LTRIM((SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = @sEmpNo AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC))) = '' OR (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = @sEmpNo AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC) IS NULL " +
                                                "THEN 'CHEQ'" +
                                                "ELSE 'CHEQ-'+(SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = @sEmpNo AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC) END " +
                                                "WHEN (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = @sEmpNo ORDER BY PERCENT_ DESC) IS NULL THEN 'No Data'" +
                                                "ELSE (SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = @sEmpNo ORDER BY PERCENT_ DESC) END " +
                                                "PAY_MODE";

            strExecContributionDetails = strExecContributionDetails.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "sEmpNo", sEmpNo }
            };

            try
            {
                dbconn.FillTable(strExecContributionDetails, dbconn.dbTrans, ref dtPayrollReportPayment, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dtPayrollReportPayment;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Hands the caller's dictionary unchanged to the procedure named here, so the caller must
        /// supply the keys and values that procedure expects. Unlike the inline queries, no ErrMsg
        /// check follows the call.
        /// </summary>
        public DataTable GetPayroll_Protrait_Detail_Trx_GB1(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_Detail_GetTransaction_GB1", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The wrappers from here down follow the same pattern, and the method name picks the
        /// procedure: Payroll or CostCenter, Detail or not, GB1 or GB2 variant.
        /// </summary>
        public DataTable GetCostCenter_Protrait_Detail_Trx_GB1(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenter_Portrait_Detail_GetTransaction_GB1", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayroll_Protrait_Detail_Trx_GB2(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_Detail_GetTransaction_GB2", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenter_Protrait_Detail_Trx_GB2(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenter_Portrait_Detail_GetTransaction_GB2", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayroll_Protrait_Trx_GB1(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTransaction_GB1", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenter_Protrait_Trx_GB1(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenter_Portrait_GetTransaction_GB1", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayroll_Protrait_Trx_GB2(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTransaction_GB2", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenter_Protrait_Trx_GB2(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenter_Portrait_GetTransaction_GB2", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollMainCount(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollSubCount_GB2(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB2", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenterSubCount_GB2(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenter_Portrait_GetSubCount_GB2", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenterSubCount2_GB2(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenter_Portrait_GetSubCount2_GB2", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollSubCount_GB1(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB1", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenterSubCount_GB1(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenter_Portrait_GetSubCount_GB1", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollAllowance(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllowance", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenterAllowance(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenterReport_Portrait_GetAllowance", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The procedure name comes from the caller, so this one method serves any contribution
        /// procedure; a null or unknown name is passed to ExecuteStoredProcedure as given.
        /// </summary>
        public DataTable GetContribution(Dictionary<string, object> para, DbConnect dbconn, string name)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure(name, ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same body as GetContribution; only the name passed decides which procedure runs.
        /// </summary>
        public DataTable GetCompanyTotalContribution(Dictionary<string, object> para, DbConnect dbconn, string name)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure(name, ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollDeduction(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetDeduction", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetCostCenterDeduction(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("CostCenterReport_Portrait_GetDeduction", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollCompanyTotal(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotal", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollCompanyTotalAllowance(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollCompanyTotalDeduction(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollPayTable(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollDepartmentCount(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollEmployeeCountNew(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetPayrollTheWholeEmployeeCount(Dictionary<string, object> para, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            try
            {
                dbconn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtResult, para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns male employees (SEX = 'M') in the emplst range that have an EMPSERV row for the
        /// period, ordered by EMP_NO. NEW_SALARY sums the employee's BASIC AMT_EE for the period
        /// and is 0 when there is none. HOURLY_RATE and DAILY_RATE take the largest BASIC rate and
        /// stay NULL when there is none. The occupation text is the CODE description in category
        /// OCU.
        /// </summary>
        public DataTable GetNSPEmployee(Period period, List<Employee> emplst, DbConnect dbconn)
        {
            // COMPANYNAME falls back to the raw COMPANYCODE when no COMPANIES row matches; for
            // example, code C1 with no match returns C1.
            string sql = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME," +
                "        (SELECT TOP 1 CODE.[DESC] FROM CODE WHERE CODE=EMPLOYEE.OCCUPATION_CODE AND CATEGORY='OCU') OCCUPATION_CODE, EMPLOYEE.NEW_IC," +
                "        EMPLOYEE.HIRED_DATE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.PAY_TYPE, EMPLOYEE.PAY_GROUP," +
                "        EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.TOTAL_SERVAMT," +
                "        EMPLOYEE.SERVICE_CODE, (SELECT COALESCE(SUM(AMT_EE), 0) FROM P_HTRX WHERE EMPCODE=EMPLOYEE.EMP_NO" +
                "        AND PERIOD=@Period AND AMT_EE IS NOT NULL AND PAYCODE='BASIC') NEW_SALARY," +
                "        (SELECT MAX(HOURLYRATE) FROM P_HTRX WHERE EMPCODE=EMPLOYEE.EMP_NO" +
                "        AND PERIOD=@Period AND HOURLYRATE IS NOT NULL AND PAYCODE='BASIC') HOURLY_RATE," +
                "        (SELECT MAX(DAILYRATE) FROM P_HTRX WHERE EMPCODE=EMPLOYEE.EMP_NO" +
                "        AND PERIOD=@Period AND DAILYRATE IS NOT NULL AND PAYCODE='BASIC') DAILY_RATE, (CASE WHEN ((SELECT TOP 1 C.COMPANYNAME FROM COMPANIES C WHERE C.COMPANYCODE=EMPLOYEE.COMPANYCODE) IS NOT NULL) THEN (SELECT TOP 1 C.COMPANYNAME FROM COMPANIES C WHERE C.COMPANYCODE=EMPLOYEE.COMPANYCODE) ELSE EMPLOYEE.COMPANYCODE END) COMPANYNAME " +
                "FROM EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPLOYEE.EMP_NO >= @FromEmp AND EMPLOYEE.EMP_NO <= @ToEmp AND EMPLOYEE.SEX = 'M' AND PERIOD=@Period ORDER BY EMPLOYEE.EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "FromEmp", emplst[0].Value },
                { dbconn.ParamSyntax + "ToEmp", emplst[1].Value }
            };

            // Unlike the other inline queries, there is no try block here, but an ErrMsg left
            // after FillTable still becomes an Exception.
            DataTable dtEmployee = new DataTable();

            dbconn.FillTable(sql, dbconn.dbTrans, ref dtEmployee, param);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            return dtEmployee;
        }
    }
}
