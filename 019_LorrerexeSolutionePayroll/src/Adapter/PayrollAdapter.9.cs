using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{ 
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollAdapter
    {
        #region Private Method

        private string CheckIsEmptyData(DbConnect DbConn, string TableName, string columnName, string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                var selectIds = DbConn.dbDataSet.Tables[TableName].AsEnumerable().Where(e => string.IsNullOrEmpty(e.Field<string>(columnName))).Select(e => e.Field<int>("ID")).ToList();
                DbConn.OpenTable("SELECT DISTINCT EMPCODE FROM P_HTRX WHERE ID IN (" + string.Join(",", selectIds) + ")", "dtInactiveEmployee");
                throw new Exception(String.Join(",", DbConn.dbDataSet.Tables["dtInactiveEmployee"].AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()).ToList<string>()) +
                                    "\n" + "Opps! Employee(s) above appear to have payroll data but not an active staff in selected period.\nPlease try to check if employee(s) above has last payment date earlier than period selected.\nYou can contact support if you need more help.");
            }
            return "";
        }

        #endregion


       #region Statutory Report

        #region Demographic Statistics Report

        public DataTable LoadEmpNoForDemographicReport(BO.ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            var output = new DataTable();

            DateTime periodFrom = DateTime.ParseExact(reportUtil.PeriodFrom + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime periodTo = periodFrom.AddMonths(1).AddDays(-1);


            string strSql = "\r\n SELECT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV WITH(NOLOCK),EMPLOYEE WITH(NOLOCK) WHERE \r\n" +
                            " EMPSERV.DEPARTMENT IN('" + reportUtil.DEPFROMTO + "') \r\n" +
                            " AND EMPSERV.COST_CENTRE IN('" + reportUtil.CSTFROMTO + "') \r\n" +
                            " AND EMPSERV.DIVISION IN('" + reportUtil.DIVFROMTO + "') \r\n" +
                            " AND EMPSERV.SECTION IN('" + reportUtil.SECFROMTO + "') \r\n" +
                            " AND EMPSERV.CATEGORY IN('" + reportUtil.CATFROMTO + "') \r\n" +
                            " AND EMPSERV.OCCUPATION IN('" + reportUtil.OCUFROMTO + "') \r\n" +
                            " AND PERIOD = @PERIOD\r\n" +
                            " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                            " AND EMPLOYEE.EMP_NO <> '' " + query.XQuery + query.UQuery;

            if (reportUtil.Cycle == "M")
                strSql = strSql + "\r\n UNION SELECT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV WITH(NOLOCK),EMPLOYEE WITH(NOLOCK) WHERE \r\n" +
                                  " EMPSERV.OLD_DEPARTMENT IN('" + reportUtil.DEPFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_COST_CENTRE IN('" + reportUtil.CSTFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_DIVISION IN('" + reportUtil.DIVFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_SECTION IN('" + reportUtil.SECFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_CATEGORY IN('" + reportUtil.CATFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_OCCUPATION IN('" + reportUtil.OCUFROMTO + "') \r\n" +
                                  " AND PERIOD = @PERIOD\r\n" +
                                  " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                                  " AND EMPLOYEE.EMP_NO <> '' " + query.XQuery + query.UQuery;

            strSql = strSql + "\r\n ORDER BY " + reportUtil.OrderBy;


            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "Period", reportUtil.PeriodFrom },
                    { dbconn.ParamSyntax + "StartDate", periodFrom },
                    { dbconn.ParamSyntax + "EndDate", periodTo },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetEmployeeInfoForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            // get end date
            DateTime endDate;
            int periodYear = Convert.ToInt32(Period.Substring(0, 4));
            int periodMonth = Convert.ToInt32(Period.Substring(4, 2));

            if (Cycle == "M")
                endDate = new DateTime(periodYear, periodMonth, 15);
            else
            {
                DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                payDate = payDate.AddMonths(1);
                endDate = payDate.AddDays(-1);
            }

            var output = new DataTable();
            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "') " +
                     "SELECT EMPLOYEE.EMP_NO, \r\n        EMPLOYEE.EMP_NAME, \r\n        EMPLOYEE.NEW_IC, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_DIVISION ELSE EMPSERV.DIVISION END DIVISION, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_SECTION ELSE EMPSERV.SECTION END SECTION, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_DEPARTMENT ELSE EMPSERV.DEPARTMENT END DEPARTMENT, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_COST_CENTRE ELSE EMPSERV.COST_CENTRE END COSTCENTER, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_CATEGORY ELSE EMPSERV.CATEGORY END CATEGORY, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_OCCUPATION ELSE EMPSERV.OCCUPATION END OCCUPATION, \r\n        EMPLOYEE.HIRED_DATE, \r\n        EMPLOYEE.TERMINATION_DATE, \r\n        EMPLOYEE.DOB, \r\n        EMPSERV.AGE, \r\n        EMPLOYEE.SEX, \r\n        EMPLOYEE.NATIONAL_CODE, \r\n        EMPLOYEE.RACE_CODE, \r\n        EMPLOYEE.MARITAL_STATUS, \r\n        EMPLOYEE.EDUCATION_CODE, \r\n        EMPSERV.EFFECTIVE_DATE AS \r\n        INCRE_REVIEW_DATE, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_GRADE ELSE EMPSERV.GRADE END GRADE, \r\n        EMPSERV.PAYMENT_DATE, \r\n        (CONVERT(DECIMAL(10, 2), ((EMPSERV.LEN_OF_SVS_YRS * 12) + \r\n                                      EMPSERV.LEN_OF_SVS_MTH)) / 12) \r\n        [SVR_LENGTH], 0.0 AS POS_LENGTH,\r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_SALARY ELSE EMPSERV.NEW_SALARY END NEW_SALARY, \r\n        EMPLOYEE.CLASSIFICATION_CODE, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_EMPLOYMENT_TYPE ELSE EMPSERV.EMPLOYMENT_TYPE END EMPLOYMENT_TYPE, \r\n        EMPLOYMENT_TYPE, \r\n        EMPLOYEE.WP_TYPE, \r\n        EMPLOYEE.EMP_PASS_AC_NO, \r\n        EMPLOYEE.EMP_PASS_ISSUE_DATE, \r\n        EMPLOYEE.EMP_PASS_EXPIRY, \r\n        ''                                                             PAYCODE, \r\n        0.0                                                            AMT_EE, \r\n        0.0                                                            AMT_ER, \r\n        0.0                                                            FREQUENCY, \r\n        0.0                                                            RATE, \r\n        ''                                                             TRANSTYPE, \r\n        EMPLOYEE.PAY_TYPE, EMPLOYEE.WORKGROUP \r\n FROM   EMPLOYEE WITH(NOLOCK), \r\n        EMPSERV WITH(NOLOCK), " + TempTable + " T\r\n WHERE  EMPLOYEE.EMP_NO = EMPSERV.EMP_NO \r\n        AND EMPSERV.PERIOD = @PERIOD\r\n        AND EMPLOYEE.EMP_NO = T.EMP_NO " +
                     " DROP TABLE " + TempTable;

            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "Period", Period },
                    { dbconn.ParamSyntax + "CYCLE", Cycle },
                    { dbconn.ParamSyntax + "PayEffDate", endDate },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetEmployeePOSLenNIncrReviewDateForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            DateTime endDate;
            int periodYear = Convert.ToInt32(Period.Substring(0, 4));
            int periodMonth = Convert.ToInt32(Period.Substring(4, 2));
            DateTime firstDayOfMonth = new DateTime(periodYear, periodMonth, 1);

           
            if (Cycle == "M")
                endDate = new DateTime(periodYear, periodMonth, 15);
            else
            {
                DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                payDate = payDate.AddMonths(1);
                endDate = payDate.AddDays(-1);
            }


            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')";
            strSql = strSql + "\r\n " +
                              "\tSELECT P.EMP_NO, P.PAY_EFFECTIVE_DATE AS INCRE_REVIEW_DATE, CONVERT(DECIMAL(10,2),(CONVERT(DECIMAL(10,2),DATEDIFF(M, P.PAY_EFFECTIVE_DATE, @FirstDayOfMonth))/12)) AS POS_LENGTH \r\n " +
                              "\tFROM (SELECT EMP_NO, PAY_EFFECTIVE_DATE, CAREERID, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) AS RN\t\r\n " +
                              "\tFROM EMP_PROS WITH(NOLOCK) \t\r\n " +
                              "\tWHERE CODE IN ('PROM', 'REDESIGN', 'DEMOTED') \t\r\n " +
                              "\tAND PAY_EFFECTIVE_DATE <= @PayEffDate\t\r\n " +
                              "\t) AS P\t\r\n " +
                              "\tINNER JOIN " + TempTable + " AS T \t\r\n " +
                              "\tON T.EMP_NO = P.EMP_NO \r\n " +
                              "\tLEFT JOIN (SELECT EMP_NO, PAY_EFFECTIVE_DATE,  CAREERID, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) AS RN\t\r\n " +
                              "\tFROM EMP_PROS WITH(NOLOCK) WHERE CODE IN ('REJOIN', 'REINSTATE') AND PAY_EFFECTIVE_DATE <=  @PayEffDate \t\r\n " +
                              "\t) AS R\t\r\n " +
                              "\tON P.EMP_NO = R.EMP_NO \t\r\n " +
                              "\tAND P.RN = R.RN\t\r\n " +
                              "\tWHERE (R.PAY_EFFECTIVE_DATE IS NULL  OR P.PAY_EFFECTIVE_DATE >= R.PAY_EFFECTIVE_DATE)\t\r\n " +
                              "\tAND (R.CAREERID IS NULL OR P.CAREERID >= R.CAREERID)\t\r\n " +
                              "\tAND P.RN = 1\t" +
                              "; DROP TABLE " + TempTable;


            var output = new DataTable();

            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "FirstDayOfMonth", firstDayOfMonth },
                    { dbconn.ParamSyntax + "PayEffDate", endDate },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }


            return output;
        }

        public DataTable GetCodeTableForDemographicReport(DbConnect dbconn)
        {
            var cl = new DataTable();
            try
            {
                string strSql = "SELECT CATEGORY, CODE, MAPCODE, N2CLAIM, [DESC] \r\n FROM CODE WITH(NOLOCK) \r\n WHERE CATEGORY IN('DEP', 'NAT', 'RAC', 'EDU','TER','HOL')";
                dbconn.FillTable(strSql, dbconn.dbTrans, ref cl);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {

            }

            return cl;
        }

        public DataTable GetEmpMiscForDemographicReport(string EmpCodeAll, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();

            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "') " +
                     "SELECT EMPMISC.EMP_NO, CODE1 AS SOURCE_OF_HIRE , CODE2 AS MUSLIM_REPRESETATIVE FROM EMPMISC WITH(NOLOCK) INNER JOIN \t" + TempTable + " AS T ON EMPMISC.EMP_NO = T.EMP_NO;";


            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, ref output);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }


            return output;
        }

        public DataTable GetEmpTerminationForDemographicReport(string EmpCodeAll, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                              "\r\n " +
                              "\tSELECT EMP_NO,REASON_TERMINATE_CODE, REMARK\t\r\n " +
                              "\tFROM (\t\r\n " +
                              "\tSELECT TERMINATION.EMP_NO,TERMINATION.REASON_TERMINATE_CODE,  TERMINATION.REMARK, ROW_NUMBER() OVER (PARTITION BY TERMINATION.EMP_NO ORDER BY TERMINATION.TERMINATION_DATE DESC) TRN \t\r\n " +
                              "\tFROM TERMINATION WITH(NOLOCK) , " + TempTable + " T\t\r\n " +
                              "\tWHERE TERMINATION.EMP_NO = T.EMP_NO\t\r\n " +
                              "\tAND IS_WITHDRAWN <> 'T' AND IS_REEMPLOYMENT <> 'T') AS A\t\r\n "+
                              "\tWHERE TRN = 1\t";

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, ref output);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }


            return output;
        }

        public DataTable GetSelectedEmployeeWeekHoursForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            DateTime startDate, endDate;
            int periodYear = Convert.ToInt32(Period.Substring(0, 4));
            int periodMonth = Convert.ToInt32(Period.Substring(4, 2));
            if (Cycle == "M")
            {
                startDate = new DateTime(periodYear, periodMonth, 1);
                endDate = new DateTime(periodYear, periodMonth, 15);
            }
            else
            {
                if (Cycle == "E','M")
                {
                    startDate = new DateTime(periodYear, periodMonth, 1);
                    DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                    payDate = payDate.AddMonths(1);
                    endDate = payDate.AddDays(-1);
                }
                else
                {
                    startDate = new DateTime(periodYear, periodMonth, 16);
                    DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                    payDate = payDate.AddMonths(1);
                    endDate = payDate.AddDays(-1);
                }
            }
            var output = new DataTable();

            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            // Create Table
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')";
            strSql = strSql + "\r\n " +
                              "\tSELECT TMS.EMP_NO,SUM(NM_HRS) AS NM_HRS, SUM(CASE WHEN PH_DAY1 > 0 THEN NM_HRS ELSE 0 END) AS WK_HRS2 \t\r\n " +
                              "\tFROM TMS_TRANS AS TMS WITH(NOLOCK) INNER JOIN \t" + TempTable + " AS T\r\n " +
                              "\tON TMS.EMP_NO = T.EMP_NO \t\r\n " +
                              "\tWHERE TMS.DATE BETWEEN  @StartDate  AND @EndDate \r\n " +
                              "\tGROUP BY TMS.EMP_NO; " +
                              "DROP TABLE " + TempTable;
            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "StartDate", startDate },
                    { dbconn.ParamSyntax + "EndDate", endDate },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }
            return output;
        }

        public DataTable GetSelectedDataForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            string sqlCycle = Cycle;

            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                "\r\nSELECT EMPCODE,PAYCODE,CASE WHEN PAYCODE='CPFEMP' THEN ABS(AMT_EE) ELSE AMT_EE END AMT_EE,AMT_ER,FREQUENCY,RATE,TRANSTYPE,CYCLE FROM P_HTRX WITH(NOLOCK)," + TempTable + " T WHERE P_HTRX.PERIOD=@PERIOD AND P_HTRX.EMPCODE=T.EMP_NO AND P_HTRX.CYCLE IN ('" + sqlCycle + "')" +
                "\r\nDROP TABLE " + TempTable;

            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        #endregion

        #region Pay Journal Report

        public DataTable LoadEmpNoForPayJournalReport(BO.ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            var output = new DataTable();

            DateTime periodStart = DateTime.ParseExact(reportUtil.PeriodTo + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime periodEnd = periodStart.AddMonths(1).AddDays(-1);

            string strSql = "\r\n SELECT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV WITH(NOLOCK),EMPLOYEE WITH(NOLOCK) WHERE \r\n" +
                            " EMPSERV.DEPARTMENT IN('" + reportUtil.DEPFROMTO + "') \r\n" +
                            " AND EMPSERV.COST_CENTRE IN('" + reportUtil.CSTFROMTO + "') \r\n" +
                            " AND EMPSERV.DIVISION IN('" + reportUtil.DIVFROMTO + "') \r\n" +
                            " AND EMPSERV.SECTION IN('" + reportUtil.SECFROMTO + "') \r\n" +
                            " AND EMPSERV.CATEGORY IN('" + reportUtil.CATFROMTO + "') \r\n" +
                            " AND EMPSERV.OCCUPATION IN('" + reportUtil.OCUFROMTO + "') \r\n" +
                            " AND PERIOD = @PERIOD\r\n" +
                            " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                            " AND EMPLOYEE.EMP_NO <> '' "+query.XQuery + query.UQuery +
                            "\r\n ORDER BY " + reportUtil.OrderBy;


            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "Period", reportUtil.PeriodTo },
                    { dbconn.ParamSyntax + "StartDate", periodStart },
                    { dbconn.ParamSyntax + "EndDate", periodEnd },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetEmployeeInfoForPayJournalReport(string EmpCodeAll, string Period, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "') " +
                                    "SELECT EMPLOYEE.EMP_NO, \r\n        EMPLOYEE.EMP_NAME, \r\n        EMPLOYEE.NEW_IC, \r\n        EMPSERV.DIVISION, \r\n        EMPSERV.SECTION, \r\n        EMPSERV.DEPARTMENT, \r\n        EMPSERV.COST_CENTRE AS COSTCENTER, \r\n        EMPSERV.CATEGORY, \r\n        EMPSERV.OCCUPATION, \r\n        EMPLOYEE.TERMINATION_DATE, \r\n        EMPSERV.EMPLOYMENT_TYPE AS \r\n        EMPLOYMENT_TYPE, \r\n        HIRED_DATE, EMPLOYEE.PAY_TYPE, EMPSERV.NEW_SALARY, BANK_BRANCH_CODE, IS_SEMI_MTH, EMPLOYEE.WORKGROUP\r\n FROM   EMPLOYEE WITH(NOLOCK), \r\n        EMPSERV WITH(NOLOCK), " + TempTable + " T\r\n WHERE  EMPLOYEE.EMP_NO = EMPSERV.EMP_NO \r\n        AND EMPSERV.PERIOD = @PERIOD\r\n        AND EMPLOYEE.EMP_NO = T.EMP_NO " +
                                    " DROP TABLE " + TempTable;
            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return output;
        }

        public DataTable GetEmpBankForPayJournalReport(string EmpCodeAll, string Period, string Cycle, DbConnect dbconn)
        {
            var output = new DataTable();

            string sqlString =
                              "\r\n \tSELECT EMP_NO, BANK_ID, BANK_AC_NO, PERIOD, CYCLE \t\t\r\n " +
                              "\tFROM ( SELECT EMP_NO, BANK_ID, BANK_AC_NO, PERIOD, CYCLE, BANK_AMT, TRAN_AMT\t\t\r\n " +
                              "\t\t,  ROW_NUMBER () OVER (PARTITION BY EMP_NO,CYCLE ORDER BY abs(BANK_AMT) DESC, abs(TRAN_AMT) DESC) RN \t\r\n " +
                              "\t\tFROM BANKTRX \t\r\n " +
                              "\t\tWHERE PERIOD = @PERIOD AND EMP_NO IN ('" + EmpCodeAll + "') \r\n " +
                              "\t) BKTRX WHERE RN = 1";


            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };

            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return output;
        }

        #endregion


        #region LORREVEX19

        public DataTable GetPhtxForEmpNos_LORREVEX(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                                    "\r\nSELECT EMPCODE,PAYCODE,AMT_EE,AMT_ER,FREQUENCY,RATE,TRANSTYPE, CYCLE FROM P_HTRX WITH(NOLOCK)," + TempTable + " T WHERE P_HTRX.PERIOD=@PERIOD AND P_HTRX.EMPCODE=T.EMP_NO AND P_HTRX.CYCLE IN ('" + Cycle + "')" +
                                    "\r\nDROP TABLE " + TempTable;
            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetPhtxForEmpNosNPayCode_LORREVEX(string EmpCodeAll, string Period, string Cycle, string PayCodes, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                                    "\r\nSELECT EMPCODE,PAYCODE,AMT_EE,AMT_ER,FREQUENCY,RATE,TRANSTYPE, CYCLE FROM P_HTRX WITH(NOLOCK)," + TempTable + " T WHERE P_HTRX.PERIOD=@PERIOD AND P_HTRX.EMPCODE=T.EMP_NO AND P_HTRX.CYCLE IN ('" + Cycle + "') AND P_HTRX.PAYCODE IN ('" + PayCodes + "')" +
                                    "\r\nDROP TABLE " + TempTable;
            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        #endregion

        #endregion
    }
}
