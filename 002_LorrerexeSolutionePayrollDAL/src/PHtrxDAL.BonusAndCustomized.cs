/*
 * Runs report stored procedures and inline SQL against table P_HTRX and returns the results as
 * DataTables. It also holds one update and three deletes on the same table. Each method takes a
 * DbConnect and builds a dictionary of named parameters whose keys start with dbconn.ParamSyntax,
 * then hands it to DbConnect with the SQL text or procedure name. Most methods store that
 * dictionary in the shared param field, replacing whatever an earlier call left there, and some
 * reset it to null afterwards. DbConnect reports failures through ErrMsg, which every method
 * except Open checks after the call and turns into an Exception. BuildInListParameters expands
 * joined value lists into numbered parameters for IN clauses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {
        #region "P_PHtrx"

        /// <summary>
        /// Runs SP_Get_LeaveAmount with the period text, the trimmed XQuery filter and the report
        /// date range, and returns the filled table. The dates are sent as yyyyMMdd strings, so the
        /// procedure receives eight-digit text rather than date values.
        /// </summary>
        public DataTable GetLeaveAmount(BO.ReportUtility reportUtil, BO.Query query, DbConnect dbconn)
        {
            DataTable dtblTaxReport = new DataTable();

            // param is the class-level field, so this assignment replaces any dictionary left by a
            // previous call on the same instance.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", reportUtil.PERIODFROMTO},
                {dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                {dbconn.ParamSyntax + "DATEFROM", reportUtil.startDate.ToString("yyyyMMdd")},
                {dbconn.ParamSyntax + "DATETO", reportUtil.endDate.ToString("yyyyMMdd")}
            };

            try
            {
                dbconn.ExecuteStoredProcedure("SP_Get_LeaveAmount", dtblTaxReport, param);
                // DbConnect signals failure through ErrMsg rather than by throwing, so the text is
                // checked here and raised as an Exception for the caller.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtblTaxReport;
        }

        /// <summary>
        /// Picks the procedure from reportUtil.ReportName. WorkingHourAudit runs
        /// SP_Get_WorkingHourAudit, while WorkingHour and WorkingHour_Summary both run
        /// SP_Get_WorkingHour with identical parameters, so this method returns the same data for
        /// those two names. Any other name runs nothing and returns the new empty table, unless
        /// ErrMsg already holds text.
        /// </summary>
        public DataTable LoadWorkingHoursReport(BO.ReportUtility reportUtil, BO.Query query, DbConnect dbconn)
        {

            // The *FROMTO range values, company and sort order are passed through exactly as the
            // caller prepared them; this method does not parse them.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                {dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                {dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                {dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                {dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                {dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                {dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                {dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                {dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                {dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                {dbconn.ParamSyntax + "DATEFROM", reportUtil.startDate.ToString("yyyyMMdd")},
                {dbconn.ParamSyntax + "DATETO", reportUtil.endDate.ToString("yyyyMMdd")}
            };

            try
            {
                DataTable dtblReport = new DataTable();
                // String == is ordinal and case-sensitive, so a name such as workinghour matches
                // neither branch.
                if (reportUtil.ReportName == "WorkingHourAudit")
                    dbconn.ExecuteStoredProcedure("SP_Get_WorkingHourAudit", dtblReport, param);
                else if (reportUtil.ReportName == "WorkingHour" || reportUtil.ReportName == "WorkingHour_Summary")
                    dbconn.ExecuteStoredProcedure("SP_Get_WorkingHour", dtblReport, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dtblReport;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sums AMT_EE per employee and pay code for pay codes PH_ENCAS_NFT and LOC_SUB_NFT in one
        /// period and a set of cycles, limited to the listed employees. The employee numbers are
        /// first copied into a tempdb table named by TempTable, which the same batch drops at the
        /// end. EmpCodeAll and cycle are joined lists that BuildInListParameters splits on ','.
        /// </summary>
        public DataTable GetPhEncashmentAndLocationAllowanceAmount(string TempTable, string EmpCodeAll, string period, string cycle, DbConnect dbconn)
        {
            DataTable dtblReport = new DataTable();
            // Wraps the name in brackets and doubles any closing bracket, as T-SQL quoted
            // identifiers require; for example ab]c becomes [ab]]c].
            string tempTableName = "[" + TempTable.Replace("]", "]]") + "]";
            // Uses a local dictionary instead of the shared param field; BuildInListParameters
            // adds the list entries to this dictionary.
            Dictionary<string, object> periodParam = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period},
                {dbconn.ParamSyntax + "TEMPOBJECT", "tempdb.." + tempTableName}
            };
            // Example with ParamSyntax @: EmpCodeAll A1','B2 adds @EMPLIST0 = A1 and @EMPLIST1 =
            // B2 and returns @EMPLIST0,@EMPLIST1 for the IN list.
            string empList = BuildInListParameters(periodParam, "EMPLIST", EmpCodeAll, dbconn);
            string cycleList = BuildInListParameters(periodParam, "CYCLELIST", cycle, dbconn);
            // OBJECT_ID on the tempdb-qualified name returns NULL when the table is absent. A
            // leftover table has to be dropped first because SELECT INTO fails if its target
            // already exists.
            string cmd = " IF OBJECT_ID(" + dbconn.ParamSyntax + "TEMPOBJECT) IS NOT NULL " +
                        "\r\n DROP TABLE " + tempTableName;
            // The semicolon before WITH ends the SELECT INTO statement, since T-SQL requires the
            // statement before a common table expression to be terminated. Only the final grouped
            // SELECT returns rows, so it alone fills the DataTable.
            cmd += "\r\n SELECT EMP_NO INTO " + tempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN (" + empList + ")" +
                    "\r\n ;WITH CTE AS( " +
                    "\r\n SELECT P_HTRX.EMPCODE, P_HTRX.PAYCODE, P_HTRX.AMT_EE FROM P_HTRX, " + tempTableName + " E" +
                    "\r\n WHERE P_HTRX.EMPCODE = E.EMP_NO AND P_HTRX.PAYCODE IN('PH_ENCAS_NFT', 'LOC_SUB_NFT') AND P_HTRX.PERIOD = @PERIOD AND P_HTRX.CYCLE IN (" + cycleList + ")" +
                    "\r\n )" +
                    "\r\n SELECT SUM(AMT_EE) AS AMT, EMPCODE, PAYCODE FROM CTE" +
                    "\r\n GROUP BY EMPCODE, PAYCODE";
            cmd += "\r\n DROP TABLE " + tempTableName;
            try
            {
                // Runs inside dbconn.dbTrans, so creating the temp table, reading from it and
                // dropping it all share the caller's transaction.
                dbconn.FillTable(cmd, dbconn.dbTrans, dtblReport, periodParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtblReport;
        }

        /// <summary>
        /// Runs SP_Get_OTComparison with the period range from PeriodFrom and PeriodTo, the trimmed
        /// XQuery and UQuery filters, the range fields, company and sort order. Unlike the
        /// working-hours report, it sends no date parameters.
        /// </summary>
        public DataTable LoadOTComparison(BO.ReportUtility reportUtil, BO.Query query, DbConnect dbconn)
        {

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "FROMDATE", reportUtil.PeriodFrom},
                {dbconn.ParamSyntax + "TODATE", reportUtil.PeriodTo},
                {dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                {dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                {dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                {dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                {dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                {dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                {dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                {dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                {dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                {dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy}
            };

            try
            {
                DataTable dtblReport = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_OTComparison", dtblReport, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtblReport;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Chooses one of four labour cost procedures from the report header name and the period,
        /// and returns its table. Names for the (INTERFACE FILE-M) reports select date type M, and
        /// the two BY EMPLOYEE names select the employee procedures. Every other name gets date
        /// type D and the department procedures.
        /// </summary>
        public DataTable LoadLaborMarketLORREVEX(BO.PDetail pdetail, DbConnect dbconn)
        {
            string EMPLOYEEFILTER = string.Empty;
            string strCYCLE = string.Empty;
            // Example: LABOUR COST REPORT BY STORE (INTERFACE FILE-D) gives D, as does any name
            // not listed here, because only the two trimmed -M names give M.
            strCYCLE = (pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY STORE (INTERFACE FILE-M)" ||
                        pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)") ? "M" : "D";

            // Clearing DateInput changes the caller's PDetail object, and the procedure then
            // receives an empty DATEFROM for M runs.
            if (strCYCLE == "M")
                pdetail.DateInput = string.Empty;

            // Turns the employee filter into a WHERE clause for alias R. It removes the
            // "EMPLOYEE." prefix and a leading "AND", keeping the operators between
            // conditions. An empty filter is passed on as an empty string.
            if (pdetail.Xquery.ToString().Trim() != "")
            {
                string xFilter = pdetail.Xquery.ToString().Trim().Replace("EMPLOYEE.", "R.");
                // StartsWith with ordinal comparison matches only uppercase AND, and Substring(3)
                // drops those three letters. For example, AND R.X = 1 AND R.Y = 2 becomes WHERE
                // R.X = 1 AND R.Y = 2.
                EMPLOYEEFILTER = "WHERE " + (xFilter.StartsWith("AND", StringComparison.Ordinal) ? xFilter.Substring(3).Trim() : xFilter);
            }
            else
                EMPLOYEEFILTER = pdetail.Xquery.ToString().Trim();


            // EMPNO carries a whole WHERE clause rather than an employee number; the procedures
            // receive it as text.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPNO", EMPLOYEEFILTER},
                {dbconn.ParamSyntax + "DATEFROM", pdetail.DateInput.ToString().Trim()},
                {dbconn.ParamSyntax + "LPERIOD", pdetail.PHeader.PERIOD},
                {dbconn.ParamSyntax + "DateType", strCYCLE}
            };

            try
            {
                DataTable dtblReport = new DataTable();
                // Convert.ToInt32 throws FormatException when PERIOD is not a whole number, and
                // that exception reaches the catch below. A PERIOD at or above 202003 runs the
                // _2020 procedures, and anything lower runs the ones without the suffix.
                if (Convert.ToInt32(pdetail.PHeader.PERIOD) >= 202003)
                {
                    // The employee/department split is the same in both branches; only the
                    // procedure suffix differs.
                    if (pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)" ||
                        pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)")
                        dbconn.ExecuteStoredProcedure("SP_Get_LaborCostInterfaceEMP_2020", dtblReport, param);
                    else
                        dbconn.ExecuteStoredProcedure("SP_Get_LaborCostInterfaceDEP_2020", dtblReport, param);
                }
                else
                {
                    if (pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)" ||
                        pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)")
                        dbconn.ExecuteStoredProcedure("SP_Get_LaborCostInterfaceEMP", dtblReport, param);
                    else
                        dbconn.ExecuteStoredProcedure("SP_Get_LaborCostInterfaceDEP", dtblReport, param);
                }

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtblReport;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one row per period and cycle for one employee, with columns BASIC, 20 and
        /// LEAVEAMT turned from rows into columns by PIVOT. Only cycles E and M are read. The
        /// period range is whatever the caller passes, and BETWEEN includes both ends.
        /// </summary>
        public DataTable LoadBasicSalaryForSixMonth(string EmpNo, string FromPeriod, string ToPeriod, DbConnect dbconn)
        {
            // PIVOT groups by every column of D that is neither spread nor aggregated, here
            // EMPCODE, PERIOD and CYCLE. MAX keeps the largest AMT_EE when a code appears twice in
            // one group, and ISNULL turns a missing code into 0. Example: a group with BASIC 3000
            // and no LEAVEAMT row gives BASIC 3000 and LEAVEAMT 0.
            string cmdText = "SELECT ISNULL([BASIC],0)[BASIC],ISNULL([20],0)[20],ISNULL(LEAVEAMT,0)LEAVEAMT,PERIOD,CYCLE " +
            " FROM " +
            " (  " +
            "   SELECT AMT_EE,PAYCODE,EMPCODE,PERIOD,CYCLE  " +
            "   FROM P_HTRX" +
            "   WHERE EMPCODE =@EMPCODE" +
            "   AND CYCLE IN ('E','M') AND PAYCODE IN ('BASIC','20','LEAVEAMT')   " +
            "   AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD   " +
            " ) D  " +
            " PIVOT  " +
            " (  " +
            "   MAX(AMT_EE)  " +
            "   FOR PAYCODE IN ([BASIC],[20],LEAVEAMT)  " +
            " ) PIV;  ";

            // The text is written with @ markers, which are swapped for the provider's ParamSyntax
            // so the names match the dictionary keys below.
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", EmpNo},
                {dbconn.ParamSyntax + "FROMPERIOD", FromPeriod},
                {dbconn.ParamSyntax + "TOPERIOD", ToPeriod}
            };

            DataTable dataTable = new DataTable();
            try
            {

                dbconn.FillTable(cmdText, dbconn.dbTrans, dataTable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block resets param whether the call succeeded or threw.
                param = null;
            }
            return dataTable;
        }

        /// <summary>
        /// Sums AMT_EE per period and cycle for one employee over the pay codes in IsBonusCode, a
        /// list joined with ','. A period with no matching row does not appear at all, because
        /// GROUP BY produces no empty groups.
        /// </summary>
        public DataTable LoadBasicSalaryForSixMonthIsBonusOnly(string EmpNo, string FromPeriod, string ToPeriod, string IsBonusCode, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", EmpNo},
                {dbconn.ParamSyntax + "FROMPERIOD", FromPeriod},
                {dbconn.ParamSyntax + "TOPERIOD", ToPeriod}
            };
            // The list parameters are added to param before the SQL text is built, because the IN
            // clause needs their generated names.
            string bonusCodeList = BuildInListParameters(param, "BONUSCODE", IsBonusCode, dbconn);

            string cmdText = "SELECT SUM(AMT_EE)AMT_EE,EMPCODE,PERIOD,CYCLE" +
            " FROM P_HTRX " +
            " WHERE EMPCODE = @EMPCODE" +
            " AND CYCLE IN ('E','M') AND PAYCODE IN (" + bonusCodeList + ")" +
            " AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD" +
            " GROUP BY EMPCODE,PERIOD,CYCLE ";

            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            DataTable dataTable = new DataTable();
            try
            {

                dbconn.FillTable(cmdText, dbconn.dbTrans, dataTable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dataTable;

        }

        /// <summary>
        /// Lists one employee's summed bonus amounts per period and cycle, numbered in the ID
        /// column. Rows are limited to cycles E and M, the pay codes in obj.IsBonusCode and the
        /// inclusive period range.
        /// </summary>
        public DataTable LoadBonusDueDetails(BO.FilterBy obj, int PaidCycle, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "FROMPERIOD", obj.FromPeriod},
                {dbconn.ParamSyntax + "TOPERIOD", obj.ToPeriod},
                {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo},
                {dbconn.ParamSyntax + "PAIDCYCLE", PaidCycle}
            };
            string bonusCodeList = BuildInListParameters(param, "BONUSCODE", obj.IsBonusCode, dbconn);

            // ID restarts at 1 for each employee and follows PERIOD ascending, then CYCLE
            // descending, so within one period M comes before E. Example: rows for P1 (E and M)
            // and P2 (E) get ID 1 for P1 M, 2 for P1 E and 3 for P2 E.
            string query = "SELECT * FROM ( " +
                "SELECT ROW_NUMBER() OVER (PARTITION BY EMPLOYEE.EMP_NO ORDER BY EMPLOYEE.EMP_NO,PERIOD ASC,CYCLE DESC) ID, " +
                "PERIOD,CYCLE,SUM(AMT_EE)AMT_EE " +
                "FROM dbo.P_HTRX,dbo.EMPLOYEE " +
                "WHERE  CYCLE IN ('E','M') " +
                "AND dbo.P_HTRX.PAYCODE IN (" + bonusCodeList + ") " +
                "AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD " +
                "AND dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO " +
                "AND EMPLOYEE.EMP_NO =@EMP_NO " +
                "GROUP BY PERIOD,EMPLOYEE.EMP_NO,CYCLE)A ";

            query = query.Replace("@", dbconn.ParamSyntax);

            DataTable dataTable = new DataTable();
            try
            {

                dbconn.FillTable(query, dbconn.dbTrans, dataTable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dataTable;
        }

        /// <summary>
        /// Runs the same query text as LoadBonusDueDetails. The YEAR entry takes the first four
        /// characters of obj.Period.Value, and Substring throws ArgumentOutOfRangeException before
        /// any SQL runs when that value is shorter than four characters.
        /// </summary>
        public DataTable LoadBonusDueDetailsMs(BO.FilterBy obj, int PaidCycle, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "FROMPERIOD", obj.FromPeriod},
                {dbconn.ParamSyntax + "TOPERIOD", obj.ToPeriod},
                {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo},
                {dbconn.ParamSyntax + "YEAR", obj.Period.Value.Substring(0,4)},
                {dbconn.ParamSyntax + "PAIDCYCLE", PaidCycle}
            };
            string bonusCodeList = BuildInListParameters(param, "BONUSCODE", obj.IsBonusCode, dbconn);

            string query = "SELECT * FROM ( " +
                "SELECT ROW_NUMBER() OVER (PARTITION BY EMPLOYEE.EMP_NO ORDER BY EMPLOYEE.EMP_NO,PERIOD ASC,CYCLE DESC) ID, " +
                "PERIOD,CYCLE,SUM(AMT_EE)AMT_EE " +
                "FROM dbo.P_HTRX,dbo.EMPLOYEE " +
                "WHERE  CYCLE IN ('E','M') " +
                "AND dbo.P_HTRX.PAYCODE IN (" + bonusCodeList + ") " +
                "AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD " +
                "AND dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO " +
                "AND EMPLOYEE.EMP_NO =@EMP_NO " +
                "GROUP BY PERIOD,EMPLOYEE.EMP_NO,CYCLE)A ";

            query = query.Replace("@", dbconn.ParamSyntax);

            DataTable dataTable = new DataTable();
            try
            {

                dbconn.FillTable(query, dbconn.dbTrans, dataTable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dataTable;
        }

        /// <summary>
        /// Runs SP_PAYROLL_CUSTOMIZE for a company, period text, cycle and country. The Query
        /// values are passed as they are, without the ToString and Trim used elsewhere, and WQuery
        /// goes to the procedure under the name HideWage.
        /// </summary>
        public DataTable LoadPayrollCustomizeReport(BO.ReportUtility reportUtil, BO.Query query, DbConnect dbconn)
        {

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                {dbconn.ParamSyntax + "Period",reportUtil.PERIODFROMTO},
                {dbconn.ParamSyntax + "Cycle", reportUtil.Cycle},
                {dbconn.ParamSyntax + "XQuery", query.XQuery},
                {dbconn.ParamSyntax + "UQuery", query.UQuery},
                {dbconn.ParamSyntax + "HideWage", query.WQuery},
                {dbconn.ParamSyntax + "COUNTRY", reportUtil.Country}
            };

            try
            {
                DataTable dtblReport = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_PAYROLL_CUSTOMIZE", dtblReport, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtblReport;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs SP_PAYROLL_CUSTOMIZE_HEADER with the same company, period text and cycle as
        /// LoadPayrollCustomizeReport, but without any of its filters.
        /// </summary>
        public DataTable LoadPayrollCustomized_Header(BO.ReportUtility reportUtil, DbConnect dbconn)
        {

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                {dbconn.ParamSyntax + "Period",reportUtil.PERIODFROMTO},
                {dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle}
            };

            try
            {
                DataTable dtblReport = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_PAYROLL_CUSTOMIZE_HEADER", dtblReport, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtblReport;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sums AMT_EE per transaction type and period for one employee over types OVERTIME, SHIFT
        /// and RESTDAY, ordered by TRANSTYPE. The column expression comes from BO.Query.Decrypt
        /// with the IsEncrypt flag. Each value is converted to DECIMAL(18,2) before the sum.
        /// </summary>
        public DataTable getFixedAllowanceNSP(DbConnect dbconn, BO.nsp nspObj)
        {
            string query = "SELECT SUM(CONVERT(DECIMAL(18,2)," + BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ")) AMOUNT,TRANSTYPE,PERIOD FROM P_HTRX " +
                " WHERE PERIOD BETWEEN " + dbconn.ParamSyntax + "PERIODFROM AND " + dbconn.ParamSyntax + "PERIODTO" +
                " AND EMPCODE=" + dbconn.ParamSyntax + "EMPCODE " +
                " AND TRANSTYPE IN ('OVERTIME','SHIFT','RESTDAY') " +
                " GROUP BY TRANSTYPE,PERIOD ORDER BY TRANSTYPE";

            // The query uses index 5 as the lower period bound and index 0 as the upper bound.
            // PeriodArray therefore needs at least six entries, or the indexing fails before any
            // SQL runs.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIODFROM", nspObj.PeriodArray[5]},
                {dbconn.ParamSyntax + "PERIODTO", nspObj.PeriodArray[0]},
                {dbconn.ParamSyntax + "EMPCODE", nspObj.EmpNo}
            };

            DataTable dtblReport = new DataTable();
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dtblReport, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtblReport;
        }

        /// <summary>
        /// Runs SP_CUSTOMIZE_PAYROLL_SUMMARY_REPORT for an employee range, one period and cycle,
        /// the three query filters, two group-by fields and the sort order. dbconn.IsEncrypt is
        /// forwarded to the procedure as a parameter.
        /// </summary>
        public DataTable LoadCustomized_Payroll_Summary_Report(BO.Period period, BO.ReportUtility reportUtil, BO.Query query, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "FromEmp", reportUtil.EmpFrom},
                {dbconn.ParamSyntax + "ToEmp",reportUtil.EmpTo},
                {dbconn.ParamSyntax + "Period", period.Value},
                {dbconn.ParamSyntax + "Cycle", reportUtil.Cycle},
                {dbconn.ParamSyntax + "OrderBy", reportUtil.OrderBy},
                {dbconn.ParamSyntax + "XQuery", query.XQuery},
                {dbconn.ParamSyntax + "UQuery", query.UQuery},
                {dbconn.ParamSyntax + "WQuery", query.WQuery},
                {dbconn.ParamSyntax + "GB1", reportUtil.GroupBy1},
                {dbconn.ParamSyntax + "GB2", reportUtil.GroupBy2},
                {dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt}
            };
            try
            {
                DataTable dtblReport = new DataTable();
                // The error message is checked after the procedure runs.
                dbconn.ExecuteStoredProcedure("SP_CUSTOMIZE_PAYROLL_SUMMARY_REPORT", dtblReport, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dtblReport;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites AMT_EE and AMT_ER inside dbconn.dbTrans. When no row matches the keys,
        /// nothing changes and this method raises no error.
        /// </summary>
        public void UpdateAmtEe(decimal AmtEE, decimal AmtER, string EmpNo, string Period, string Cycle, string PayCode, string TransType, DbConnect dbconn)
        {
            // The amounts are put into the SQL text through Encrypt, not bound as parameters.
            // decimal.ToString uses the invariant culture, so the decimal separator is always a
            // point. Every row matching all five keys gets the same values.
            string query = "UPDATE P_HTRX SET AMT_EE = " + BO.Query.Encrypt(AmtEE.ToString(CultureInfo.InvariantCulture), dbconn.IsEncrypt) + ",AMT_ER = " + BO.Query.Encrypt(AmtER.ToString(CultureInfo.InvariantCulture), dbconn.IsEncrypt) + " WHERE " +
                "EMPCODE=@EMPCODE AND TRANSTYPE=@TRANSTYPE AND PAYCODE=@PAYCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", EmpNo},
                {dbconn.ParamSyntax + "PAYCODE", PayCode},
                {dbconn.ParamSyntax + "PERIOD", Period},
                {dbconn.ParamSyntax + "CYCLE", Cycle},
                {dbconn.ParamSyntax + "TRANSTYPE", TransType}
            };

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns, per pay code, the sum of absolute AMT_EE and AMT_ER for one employee and period
        /// across all cycles. ABS is taken row by row, so amounts -50 and 30 give 80, not -20. This
        /// overload of FillTable takes false and a ref table, and ErrMsg is not read afterwards, so
        /// failures surface only as exceptions from FillTable.
        /// </summary>
        public DataTable Open(DbConnect dbConn, BO.GLMini glMini)
        {
            DataTable dt = new DataTable();

            string sql = "Select PAYCODE, sum(abs(AMT_EE)) as AMT_EE, sum(abs(AMT_ER)) as AMT_ER from  P_HTRX " +
                     "where PERIOD = @PERIOD and EMPCODE = @EMPCODE group by PAYCODE";

            param = new Dictionary<string, object>
            {
                {dbConn.ParamSyntax + "PERIOD", glMini.Period},
                {dbConn.ParamSyntax + "EMPCODE", glMini.EmpNo}
            };


            sql = sql.Replace("@", dbConn.ParamSyntax);



            try
            {
                dbConn.FillTable(sql, false, ref dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Returns every column of the rows for one period, cycle and employee. The table name is
        /// the tablename field after MiscDAL.RemoveAllKeyValue has processed it.
        /// </summary>
        public DataTable LoadPhTrxByPeriodAndCycle(string Period, string Cycle, string EmpNo, DbConnect dbconn)
        {
            #region *Variable*

            DataTable dt = new DataTable();
            string cmdText = "SELECT * FROM " + MiscDAL.RemoveAllKeyValue(tablename) + " WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", Period},
                {dbconn.ParamSyntax + "CYCLE", Cycle},
                {dbconn.ParamSyntax + "EMPCODE", EmpNo}
            };
            #endregion

            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }

            return dt;
        }

        /// <summary>
        /// Returns the summed AMT_EE of ALLOW transactions whose pay code is an allowance marked
        /// IS_GROSS = 'D' in ALLOWNCE for the same year. An aggregate without GROUP BY always
        /// yields one row, and ISNULL makes it 0 instead of NULL when nothing matches.
        /// </summary>
        public DataTable GetNotAffectGrossAmount(string Period, string Cycle, string EmpNo, DbConnect dbconn)
        {
            #region *Variable*

            DataTable dt = new DataTable();

            // RTRIM removes trailing spaces from ALLOW_CODE, so a padded code still equals
            // PAYCODE.
            string cmdText =
                    "SELECT ISNULL(SUM(AMT_EE),0)AMT_EE FROM P_HTRX,ALLOWNCE " +
                    "WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE =@CYCLE AND TRANSTYPE = 'ALLOW' " +
                    "AND RTRIM(ALLOWNCE.ALLOW_CODE) = P_HTRX.PAYCODE " +
                    "AND [YEAR] = @YEAR " +
                    "AND IS_GROSS = 'D'";

            // YEAR is the first four characters of Period; a Period shorter than four characters
            // makes Substring throw before the query runs.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", Period},
                {dbconn.ParamSyntax + "CYCLE", Cycle},
                {dbconn.ParamSyntax + "EMPCODE", EmpNo},
                {dbconn.ParamSyntax + "YEAR", Period.Substring(0,4)}
            };
            #endregion

            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }

            return dt;
        }

        /// <summary>
        /// Deletes one employee's FIXED_SDF, FIXED_CPF_EE, FIXED_CPF_ER and FIXED_FWL rows for a
        /// period and cycle inside dbconn.dbTrans.
        /// </summary>
        public void DeleteChangeFundCodeSG(DbConnect dbconn, string EMPCODE, string PERIOD, string CYCLE, string ISTRAIAL)
        {

            string query = "DELETE FROM P_HTRX WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";


            // ISTRAIAL T removes only trial rows. Any other value, including null, removes rows
            // whose TRIAL_RUN is F or NULL, so trial and final rows are never deleted in one call.
            // NULL needs its own IS NULL test because TRIAL_RUN='F' is not true for NULL.
            if (ISTRAIAL == "T")
                query += " AND TRIAL_RUN='T'";
            else
                query += " AND (TRIAL_RUN IS NULL OR TRIAL_RUN='F')";

            query += " AND PAYCODE IN ('FIXED_SDF','FIXED_CPF_EE','FIXED_CPF_ER','FIXED_FWL')";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", PERIOD},
                {dbconn.ParamSyntax + "CYCLE", CYCLE},
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE}
            };


            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Same delete and trial rule as DeleteChangeFundCodeSG, but with its own list of seven pay
        /// codes.
        /// </summary>
        public void DeleteChangeFundCodeMY(DbConnect dbconn, string EMPCODE, string PERIOD, string CYCLE, string ISTRAIAL)
        {
            string query = "DELETE FROM P_HTRX WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";


            if (ISTRAIAL == "T")
                query += " AND TRIAL_RUN='T'";
            else
                query += " AND (TRIAL_RUN IS NULL OR TRIAL_RUN='F')";

            query += " AND PAYCODE IN ('FIXED_EPF_EE','FIXED_EPF_ER','FIXED_SOCSO_EE','FIXED_SOCSO_ER','FIXED_VOL_EE','FIXED_VOL_ER','FIXED_HRD')";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", PERIOD},
                {dbconn.ParamSyntax + "CYCLE", CYCLE},
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE}
            };


            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Same delete and trial rule again; its list is the four codes of DeleteChangeFundCodeSG
        /// plus FIXED_JKNEE, FIXED_JKNER, FIXED_JPEE and FIXED_JPER.
        /// </summary>
        public void DeleteChangeFundCodeID(DbConnect dbconn, string EMPCODE, string PERIOD, string CYCLE, string ISTRAIAL)
        {

            string query = "DELETE FROM P_HTRX WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";


            if (ISTRAIAL == "T")
                query += " AND TRIAL_RUN='T'";
            else
                query += " AND (TRIAL_RUN IS NULL OR TRIAL_RUN='F')";

            query += " AND PAYCODE IN ('FIXED_SDF','FIXED_CPF_EE','FIXED_CPF_ER','FIXED_FWL','FIXED_JKNEE','FIXED_JKNER','FIXED_JPEE','FIXED_JPER')";

            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", PERIOD},
                {dbconn.ParamSyntax + "CYCLE", CYCLE},
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE}
            };


            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Splits joinedValues on the three characters ',' and adds one parameter per piece, named
        /// ParamSyntax + prefix + index. It returns the names joined by commas for an IN clause.
        /// Null becomes an empty string, which splits into one empty value, so the list always has
        /// at least one entry.
        /// </summary>
        private static string BuildInListParameters(Dictionary<string, object> parameters, string prefix, string joinedValues, DbConnect dbconn)
        {
            string[] values = (joinedValues ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                string name = dbconn.ParamSyntax + prefix + i;
                // The indexer assignment overwrites an existing entry with the same name instead
                // of throwing, as Add would.
                parameters[name] = values[i];
                names.Add(name);
            }
            // Example with ParamSyntax @ and prefix BONUSCODE: X1','X2','X3 binds @BONUSCODE0,
            // @BONUSCODE1 and @BONUSCODE2 to X1, X2 and X3, and the return value is
            // @BONUSCODE0,@BONUSCODE1,@BONUSCODE2.
            return string.Join(",", names);
        }
        #endregion
    }
}
