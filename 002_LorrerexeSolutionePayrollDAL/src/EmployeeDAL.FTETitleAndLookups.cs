/*
 * Data-access routines for the EMPLOYEE table and its related history, code and payroll tables,
 * used for reports, lookups and small updates. All but the title builder follow one pattern: they
 * build SQL text, replace every '@' with dbconn.ParamSyntax, key a parameter dictionary with the
 * same prefix, run it on dbconn.dbTrans, and turn a non-blank dbconn.ErrMsg into an exception.
 * Several methods assign the class-level param member instead of a local dictionary, so that
 * member is state shared across calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Builds a one-row, twelve-column title table (M1..M12), one header per month. For
        /// ReportType "H" each cell is the year plus a two-digit month, so YEAR "2030" gives
        /// "203001".."203012". Any other type gives "FTE YTD" plus the month plus the last two
        /// characters of the year, so "FTE YTD 0130" for M1. Substring(2, 2) throws if YEAR has
        /// fewer than four characters. It also fails on a null YEAR, which the "H" branch instead
        /// turns into bare "01".."12".
        /// </summary>
        public DataTable LoadFTEAndHeadCountTitle(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable TitleData = new DataTable();

            TitleData.Columns.Add("M1", typeof(string));
            TitleData.Columns.Add("M2", typeof(string));
            TitleData.Columns.Add("M3", typeof(string));
            TitleData.Columns.Add("M4", typeof(string));
            TitleData.Columns.Add("M5", typeof(string));
            TitleData.Columns.Add("M6", typeof(string));
            TitleData.Columns.Add("M7", typeof(string));
            TitleData.Columns.Add("M8", typeof(string));
            TitleData.Columns.Add("M9", typeof(string));
            TitleData.Columns.Add("M10", typeof(string));
            TitleData.Columns.Add("M11", typeof(string));
            TitleData.Columns.Add("M12", typeof(string));
            DataRow dr = null;

            // The comparison is exact and case-sensitive, so "h" falls through to the FTE headers.
            if (reportUtil.ReportType == "H")
            {
                dr = TitleData.NewRow();
                dr["M1"] = reportUtil.YEAR + "01";
                dr["M2"] = reportUtil.YEAR + "02";
                dr["M3"] = reportUtil.YEAR + "03";
                dr["M4"] = reportUtil.YEAR + "04";
                dr["M5"] = reportUtil.YEAR + "05";
                dr["M6"] = reportUtil.YEAR + "06";
                dr["M7"] = reportUtil.YEAR + "07";
                dr["M8"] = reportUtil.YEAR + "08";
                dr["M9"] = reportUtil.YEAR + "09";
                dr["M10"] = reportUtil.YEAR + "10";
                dr["M11"] = reportUtil.YEAR + "11";
                dr["M12"] = reportUtil.YEAR + "12";
                TitleData.Rows.Add(dr);
            }
            else
            {
                dr = TitleData.NewRow();
                dr["M1"] = "FTE YTD 01" + reportUtil.YEAR.Substring(2, 2);
                dr["M2"] = "FTE YTD 02" + reportUtil.YEAR.Substring(2, 2);
                dr["M3"] = "FTE YTD 03" + reportUtil.YEAR.Substring(2, 2);
                dr["M4"] = "FTE YTD 04" + reportUtil.YEAR.Substring(2, 2);
                dr["M5"] = "FTE YTD 05" + reportUtil.YEAR.Substring(2, 2);
                dr["M6"] = "FTE YTD 06" + reportUtil.YEAR.Substring(2, 2);
                dr["M7"] = "FTE YTD 07" + reportUtil.YEAR.Substring(2, 2);
                dr["M8"] = "FTE YTD 08" + reportUtil.YEAR.Substring(2, 2);
                dr["M9"] = "FTE YTD 09" + reportUtil.YEAR.Substring(2, 2);
                dr["M10"] = "FTE YTD 10" + reportUtil.YEAR.Substring(2, 2);
                dr["M11"] = "FTE YTD 11" + reportUtil.YEAR.Substring(2, 2);
                dr["M12"] = "FTE YTD 12" + reportUtil.YEAR.Substring(2, 2);
                TitleData.Rows.Add(dr);
            }
            return TitleData;
        }

        /// <summary>
        /// Returns every active ('AC') employee row whose NEW_IC equals newIC exactly. The table is
        /// empty when none match and can hold several rows if the IC is duplicated.
        /// </summary>
        public DataTable GetActiveEmployeeByNRIC(string newIC, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                string sql = "SELECT EMP_NO, TERMINATION_STATUS FROM EMPLOYEE WHERE NEW_IC = @NEW_IC AND TERMINATION_STATUS = 'AC'";
                // Every '@' in the text is swapped for the provider's prefix, so the parameter
                // keys below must use the same prefix to match. Any literal '@' in this SQL would
                // be rewritten too.
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "NEW_IC", newIC}
                    };
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                // FillTable is followed by a check of dbconn.ErrMsg, and a non-blank message is
                // rethrown here as an exception.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Lists employees present at any time in reportUtil.YEAR. The employee must be hired in or
        /// before that year and not terminated before it. The last payment must be unset, the
        /// 1900-01-01 placeholder, or in or after that year. With YEAR 2030, someone hired in 2028
        /// and terminated in 2031 is included; someone terminated in 2029 is not.
        /// </summary>
        public DataTable LoadEmployeeByYear(Query query, ReportUtility reportUtil, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable Emp = new DataTable();
            try
            {
                // XQuery and UQuery are pasted in verbatim after "EMP_NO<>''", so each must be
                // empty or start with a connector such as " AND ".
                string sql = "SELECT EMP_NO, DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO<>'' " + query.XQuery + query.UQuery + @"
 AND YEAR(HIRED_DATE)<=@YEAR AND (TERMINATION_DATE IS NULL OR YEAR(TERMINATION_DATE)>=@YEAR)
 AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @YEAR<=YEAR(LAST_PAYMENT_DATE))";

                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "YEAR", reportUtil.YEAR}
                };
                dbconn.FillTable(sql, dbconn.dbTrans, Emp, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
            return Emp;
        }

        /// <summary>
        /// Returns a DataSet with three tables in a fixed order: the EMPLOYEE row (0), the latest
        /// EMP_PROS row (1) and the latest EMPLOYMT row (2). Callers reading by position depend on
        /// this order. If any query fails, the exception leaves the method and the partly filled
        /// set is not returned.
        /// </summary>
        public DataSet GetEmployeeForCareerUpdate(string EmpNo, string Country, string Company, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dtEMPLOYEE = new DataTable();
            DataTable dtEMP_PROS = new DataTable();
            DataTable dtEMPLOYMT = new DataTable();

            DataSet ds = new DataSet();
            try
            {
                // The column list varies with the inputs. Country "MALAYSIA" adds LOCATION_CODE
                // and BRANCH_CODE. One company value adds SUPERVISOR_CODE and another adds
                // EMP_TYPE and WORKGROUP. All three are exact, case-sensitive matches, so a
                // differently cased value yields the shorter column set.
                string sql = @"SELECT DEPARTMENT_CODE,SECTION_CODE,JOB_GRADE_CODE,CATEGORY_CODE,OCCUPATION_CODE,GRADE,COST_CENTRE_CODE,DIVISION_CODE, 
 CLASSIFICATION_CODE,COMPANYCODE,PROFESSION_CODE,JOB_BAND_CODE,PAY_GROUP, " +
                (Country == "MALAYSIA" ? "LOCATION_CODE,BRANCH_CODE," : "") +
                (Company == "CHEERS" ? "SUPERVISOR_CODE," : "") +
                (Company == "LORREVEX" ? "EMP_TYPE,WORKGROUP," : "") + @"
 HIRED_DATE,PROBATION_PRD,NS_SERVICE,IC_CHECK_NO,TERMINATION_STATUS,
 FCURR_CODE,CONFIRM_DUE_DATE,CONFIRM_ON_DATE,FUND_AC_NO,INCOME_TAX_AC_NO,NEW_IC,FUND_LEVY,NATIONAL_CODE 
 FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";

                param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dtEMPLOYEE, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                ds.Tables.Add(dtEMPLOYEE);

                // "Latest" means the greatest PAY_EFFECTIVE_DATE, and CAREERID DESC breaks ties
                // when two career rows share that date.
                sql = @"SELECT TOP 1 * FROM EMP_PROS WHERE EMP_NO =@EMP_NO 
 ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dtEMP_PROS, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                ds.Tables.Add(dtEMP_PROS);

                // Same rule for employment history: newest EFFECTIVE_DATE first, then highest ID.
                sql = @"SELECT TOP 1 * FROM EMPLOYMT WHERE EMP_NO =@EMP_NO 
 ORDER BY EFFECTIVE_DATE DESC, ID DESC";
                param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dtEMPLOYMT, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                ds.Tables.Add(dtEMPLOYMT);
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
            return ds;
        }

        /// <summary>
        /// Reads the employee's FCURR_CODE as a scalar into CurrCode, which starts empty and is
        /// passed by ref for ExecuteScalar to fill.
        /// </summary>
        public string GetCurrencyCode(string EmpNo, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            string CurrCode = string.Empty;
            try
            {
                string sql = "SELECT FCURR_CODE FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
                param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref CurrCode, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
            return CurrCode;
        }

        /// <summary>
        /// Builds payslip lines for the EPFVOL_EMP pay code for the employees in reportUtil.EmpNo
        /// for one period and cycle, ignoring trial runs ('T'). ID 1 is the employee share (ABS of
        /// AMT_EE) and ID 2 the employer share (ABS of the summed AMT_ER). Each line has a current
        /// amount and a year-to-date amount running from month 01 of the period's year to the
        /// period, so period "203006" sums "203001" to "203006". BALANCE is always 0.0. The output
        /// is rounded to DECIMAL(18,2) and ordered by employee, then ID, so the employee line comes
        /// before the employer line.
        /// </summary>
        public DataTable loadPayslipEmployerEPFVOLMY(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn)
        {
            DataTable DataTable = new DataTable();
            try
            {
                string sql = string.Empty;
                string Wage = query.WageQuery;
                string wQuery = query.WQuery;

                //hide wage
                string EmplQueryAcess = string.Empty;
                // WageQuery "Y" adds EMP_NO='', which keeps only blank employee numbers and so
                // hides every normal employee's lines. "Q" excludes employees matched by the
                // WQuery filter. Any other value, "N" included, adds no restriction.
                if (Wage == "Y")
                {
                    EmplQueryAcess = " and EMPLOYEE.EMP_NO='' ";
                }
                if (Wage == "Q")
                {
                    EmplQueryAcess = " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQuery + ") ";
                }
                if (Wage == "N")
                {

                }

                //hide wage
                sql = @"SELECT ID,EMPCODE,[DESC],CONVERT(DECIMAL(18,2),[CURRENT]) [CURRENT],CONVERT(DECIMAL(18,2),[YEARLY]) [YEARLY],CONVERT(DECIMAL(18,2),[BALANCE])[BALANCE] FROM
(SELECT A.ID,A.EMPCODE,A.[DESC],SUM(A.[CURRENT])[CURRENT],SUM(A.YEARLY) AS[YEARLY],SUM(A.BALANCE)[BALANCE] FROM(
 SELECT CASE WHEN PAYCODE='EPFVOL_EMP' THEN 1 END [ID], EMPCODE,
        CASE WHEN PAYCODE='EPFVOL_EMP' THEN 'Employee EPFVOL' END [DESC],
        SUM(CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN ABS(AMT_EE) ELSE AMT_EE END) [CURRENT],
        (SELECT SUM(CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN ABS(AMT_EE) ELSE AMT_EE END) FROM P_HTRX P1 WHERE P1.EMPCODE=P_HTRX.EMPCODE
         AND P1.PERIOD BETWEEN LEFT(@PERIOD,4)+'01' AND @PERIOD AND P1.PAYCODE=P_HTRX.PAYCODE AND P1.TRIAL_RUN=P_HTRX.TRIAL_RUN) [YEARLY], 0.0 [BALANCE]
 FROM P_HTRX INNER JOIN EMPLOYEE ON P_HTRX.EMPCODE=EMPLOYEE.EMP_NO
 WHERE EMPCODE in (SELECT * FROM dbo.GetInValue(@EMPCODE))
 AND PERIOD=@PERIOD AND CYCLE IN (@CYCLE)
 AND PAYCODE = 'EPFVOL_EMP' and TRIAL_RUN <> 'T'" + EmplQueryAcess + @"
 GROUP BY EMPCODE,PAYCODE,TRIAL_RUN
) A GROUP BY ID,EMPCODE,A.[DESC]
UNION ALL
SELECT 2 SEQ,EMPCODE,'Employer EPFVOL' [DESC],
       ABS(SUM(AMT_ER)) [CURRENT],
       (SELECT ABS(SUM(AMT_ER)) FROM P_HTRX P1 WHERE P1.EMPCODE=P_HTRX.EMPCODE
        AND P1.PERIOD BETWEEN LEFT(@PERIOD,4)+'01' AND @PERIOD AND P1.PAYCODE = 'EPFVOL_EMP' AND P1.TRIAL_RUN=P_HTRX.TRIAL_RUN) [YEARLY],
       0.0 [BALANCE]
FROM P_HTRX INNER JOIN EMPLOYEE ON P_HTRX.EMPCODE=EMPLOYEE.EMP_NO
WHERE EMPCODE in (SELECT * FROM dbo.GetInValue(@EMPCODE))
AND PERIOD=@PERIOD AND CYCLE IN (@CYCLE)
AND PAYCODE = 'EPFVOL_EMP' and TRIAL_RUN <> 'T'" + EmplQueryAcess + @"
GROUP BY EMPCODE,PAYCODE,TRIAL_RUN
)A ORDER BY EMPCODE,ID";

                // Only EMPCODE, PERIOD and CYCLE are referenced in the SQL text; the other two
                // entries are passed along with them.
                param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo},
                            { dbconn.ParamSyntax + "PERIOD", period.Value },
                            { dbconn.ParamSyntax + "CYCLE", cycle.sCycle},
                            { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt},
                            { dbconn.ParamSyntax + "HideWage", query.WageQuery}
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, DataTable, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
            return DataTable;
        }

        /// <summary>
        /// Same scalar pattern as GetCurrencyCode, reading NATIONAL_CODE into Nat, which starts
        /// empty.
        /// </summary>
        public string getEmployeeNationalityByEmpNo(DbConnect dbconn, string EmpNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            string Nat = string.Empty;
            try
            {
                string sql = "SELECT NATIONAL_CODE FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
                param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                    };
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref Nat, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
            return Nat;
        }

        /// <summary>
        /// Counts employees with a non-blank EMP_NO in the named database. An employee counts when
        /// their last payment is in the date range, unset, the 1900 placeholder, or in a year after
        /// dToDate's year. For a range ending in 2030, anyone last paid in 2031 or later is also
        /// counted. The result is one row whose single column, EMP_NO, holds the count.
        /// </summary>
        public DataTable GetHeadCount(string SqlDbName, DateTime dFromDate, DateTime dToDate, DbConnect dbconn)
        {
            DataTable dtHeadCount = new DataTable();
            // The database name is bracket-quoted with any ']' doubled, so it stays a single
            // identifier, and a null name is treated as empty.
            string sql = @"SELECT COUNT(EMP_NO)EMP_NO FROM [" + (SqlDbName ?? string.Empty).Replace("]", "]]") + @"].DBO.EMPLOYEE
 WHERE EMP_NO <> '' AND (LAST_PAYMENT_DATE BETWEEN @FROMDATE AND @TODATE 
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR @YEAR < YEAR(LAST_PAYMENT_DATE))";
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "FROMDATE", dFromDate},
                            { dbconn.ParamSyntax + "TODATE", dToDate},
                            { dbconn.ParamSyntax + "YEAR", dToDate.Year},
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, dtHeadCount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }

            return dtHeadCount;
        }

        /// <summary>
        /// Returns trimmed employee numbers and names with a CASUAL_DEP_RATE department code,
        /// sorted by name. The FROM lists both tables with no join condition of its own, so any
        /// pairing between them, and all filtering, comes from the raw QueryAll fragment, which
        /// must start with a connector.
        /// </summary>
        public DataTable GetEmployeeByDepartment(string QueryAll, DbConnect dbconn)
        {
            DataTable dtemp = new DataTable();
            string sql = "SELECT RTRIM(EMPLOYEE.EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,CASUAL_DEP_RATE.DEPARTMENT_CODE FROM EMPLOYEE,CASUAL_DEP_RATE WHERE EMPLOYEE.EMP_NO <> '' " + QueryAll + " ORDER BY EMP_NAME";
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dtemp);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }

            return dtemp;
        }

        /// <summary>
        /// For one employee, TIER is the MAPCODE of their department in CODE category 'DEP'. OCCU
        /// is their occupation code as found in category 'OCU'. Either column is null when the
        /// lookup finds no code row.
        /// </summary>
        public DataTable GetTierByEmpNoAndDepartment(string EmpNo, DbConnect dbconn)
        {
            DataTable dttempno = new DataTable();
            string sql = "SELECT(SELECT TOP 1 MAPCODE FROM CODE WHERE CODE = EE.DEPARTMENT_CODE AND CATEGORY = 'DEP')TIER,  (SELECT TOP 1 RTRIM(CODE) FROM CODE WHERE CODE = EE.OCCUPATION_CODE AND CATEGORY = 'OCU')OCCU FROM EMPLOYEE EE WHERE EE.EMP_NO = @EMP_NO";
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, dttempno, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }

            return dttempno;
        }

        /// <summary>
        /// NewIC goes straight into LIKE, so the caller supplies any wildcards, for example
        /// "%12345" to match ICs ending in 12345. RTRIM keeps trailing padding from blocking such a
        /// suffix match.
        /// </summary>
        public DataTable GemployeeByNewICLast5Digit(string NewIC, DbConnect dbconn)
        {
            DataTable dtnewic = new DataTable();
            string sql = "SELECT NEW_IC,EMP_NO,EMP_NAME FROM EMPLOYEE WHERE RTRIM(NEW_IC) LIKE @NEW_IC";
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "NEW_IC", NewIC},
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, dtnewic, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }

            return dtnewic;
        }

        /// <summary>
        /// Returns identity and contact fields for one employee, plus the company name and
        /// department description from lookups, each null when no match exists.
        /// </summary>
        public DataTable GetEmpInfoForItMaintance(string EmpNo, DbConnect dbconn)
        {
            DataTable dtEmpInfoForItMaintance = new DataTable();
            string sql = @"SELECT EMP_NO, NEW_IC, WIN_ID, EMAIL_AC_NO, EMP_NAME, 
 (SELECT TOP 1 CompanyName FROM Companies WHERE COMPANIES.COMPANYCODE = EMPLOYEE.COMPANY_CODE) AS COMPANYNAME, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')DEPARTMENT 
 FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, dtEmpInfoForItMaintance, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }

            return dtEmpInfoForItMaintance;
        }

        /// <summary>
        /// Sets WIN_ID and EMAIL_AC_NO on the employee, then copies the email into the address rows
        /// of types '1' and '6'. Both statements run on dbconn.dbTrans, so whether they commit
        /// together rests with whoever owns that transaction. A failure in the first update throws
        /// before the second runs.
        /// </summary>
        public void UpdateWinIDandEmail(string EmpNo, string WinID, string Email, DbConnect dbconn)
        {
            string sql = "UPDATE EMPLOYEE SET WIN_ID=@WIN_ID, EMAIL_AC_NO=@EMAIL WHERE EMP_NO =@EMP_NO";
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object> {
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            { dbconn.ParamSyntax + "WIN_ID", WinID},
                            { dbconn.ParamSyntax + "EMAIL", Email},
                    };
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // Update Email into Address
                sql = "UPDATE ADDRESSES SET EMAIL = @EMAIL WHERE EMP_NO = @EMP_NO AND ADDRESSTYPE IN('1', '6')";
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object> {
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            { dbconn.ParamSyntax + "EMAIL", Email},
                    };
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
        }

        /// <summary>
        /// The SQL returns a BIT, 1 if any EMP_PAYITEM_MY row exists for the employee and 0
        /// otherwise. It is read into an int, and any non-zero value means true.
        /// </summary>
        public bool checkpayitemExistence(string empID, DbConnect dbconn)
        {
            bool exists = false;
            int count = 0;

            string sql = @"SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = @EMP_NO)
 THEN CAST (1 AS BIT)
 ELSE CAST (0 AS BIT) END";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", empID},

                    };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref count, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (count == 0)
                {
                    exists = false;
                }
                else
                {
                    exists = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return exists;
        }

        /// <summary>
        /// Copies EMP_NATIVE_NAME into EMP_NAME_ZH, but only on databases where that column exists.
        /// The UPDATE is run through sp_executesql so it is compiled only after the existence check
        /// passes. A direct UPDATE naming a missing column would fail the whole batch. The '@'
        /// replacement also rewrites the names inside the dynamic text, keeping its declaration,
        /// reference and assignment consistent. A null EmpNo becomes an empty string, which matches
        /// only a blank EMP_NO.
        /// </summary>
        public void UpdateEmployeeChineseName(string EmpNo, DbConnect dbconn)
        {
            string sql = @"IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE  TABLE_NAME = 'EMPLOYEE' AND COLUMN_NAME = 'EMP_NAME_ZH') 
 BEGIN 
 EXEC sp_executesql N'UPDATE EMPLOYEE SET EMP_NAME_ZH = EMP_NATIVE_NAME WHERE EMP_NO = @EMP_NO', N'@EMP_NO NVARCHAR(MAX)', @EMP_NO = @EMP_NO" + "\r\n END ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "EMP_NO", EmpNo ?? string.Empty},
                    };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }
        }

        /// <summary>
        /// Returns each amount with its service range for the allowance code, joining ALLO_ALLOW to
        /// ALLO_SERVICE through ALS_ID.
        /// </summary>
        public DataTable GetAllocateAllownace(string AllowCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"SELECT AMOUNT, SERVICE_FROM, SERVICE_TO FROM ALLO_ALLOW, ALLO_SERVICE WHERE ALLO_ALLOW.ALS_ID = ALLO_SERVICE.ID AND ALLO_ALLOW.ALLOW_CODE = @ALLOW_CODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "ALLOW_CODE", AllowCode},
                    };
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception sqlerr) { throw sqlerr; }
            finally { param = null; }

            return dt;
        }

        /// <summary>
        /// Returns export rows for employees whose BATCH_NO is in EmpAll. Dates are formatted with
        /// style 105 (dd-mm-yyyy), and resignationDate is the day after TERMINATION_DATE.
        /// EmploymentStatus comes from the newest EMPLOYMT row.
        /// </summary>
        public DataTable GetEmployeeInfoForKnowApi(string EmpAll, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = @"SELECT BATCH_NO as employeeId,EMP_ALIAS as DisplayName, EMP_NAME as firstName,EMPLOYEE.EMP_NO as lastName,MOBILE_PHONE as phone,EMAIL_AC_NO as email,DIVISION_CODE as division, 
 (SELECT TOP 1 RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'JOB' AND CODE = JOB_GRADE_CODE)as subDivision, 
 DEPARTMENT_CODE AS location, 
 (SELECT TOP 1 RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'NAT' AND CODE = NATIONAL_CODE)nationality, 
 (SELECT TOP 1 RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'OCU' AND CODE = OCCUPATION_CODE)designation, 
 DEPARTMENT_CODE AS department, 
 (SELECT TOP 1 TENURE_SERV FROM EMPLOYMT WHERE EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO)contractType, 
 CONVERT(NVARCHAR(10), HIRED_DATE, 105) AS hiringDate, CONVERT(NVARCHAR(10), HIRED_DATE, 105) actualStartDate, CONVERT(NVARCHAR(10), TERMINATION_DATE, 105) as contractEndDate, 
 'ORGANIZATION-ID-PLACEHOLDER' as organizationId,BATCH_NO Identifier, 
 (SELECT Top 1 RTRIM([DESC]) FROM EMPLOYMT,CODE WHERE EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO AND CODE = EMPLOYMENT_STATUS AND CATEGORY = 'ESS' ORDER BY EFFECTIVE_DATE DESC, EMPLOYMT.ID DESC) EmploymentStatus, 
 CONVERT(NVARCHAR(10), DATEADD(day, 1 , TERMINATION_DATE), 105) as resignationDate 
 FROM EMPLOYEE WHERE BATCH_NO IN(";
            // EmpAll is expected as values joined by "','" without outer quotes, so "A1','B2"
            // splits into A1 and B2. Outer quotes would stay attached to the first and last
            // values. A null or empty EmpAll yields one empty value, which matches only blank
            // batch numbers.
            string[] batchNos = (EmpAll ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> placeholders = new List<string>();
            param = new Dictionary<string, object>();
            // Each value gets its own numbered parameter, so the example above becomes
            // IN(@BATCH_NO0,@BATCH_NO1) before the prefix replacement.
            for (int i = 0; i < batchNos.Length; i++)
            {
                string name = "BATCH_NO" + i;
                placeholders.Add("@" + name);
                param.Add(dbconn.ParamSyntax + name, batchNos[i]);
            }
            sql += string.Join(",", placeholders) + ") ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;

        }

        /// <summary>
        /// Lists employees whose termination date plus one day equals today's date on the
        /// application machine's clock, that is, those whose last day was yesterday. Someone
        /// terminated on the 14th appears on the 15th and not on the 16th.
        /// </summary>
        public DataTable GetTerminatedEmployeeNoForKnowApi(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = @"SELECT BATCH_NO as employeeId, 'ORGANIZATION-ID-PLACEHOLDER' as organizationId FROM EMPLOYEE WHERE FORMAT(DATEADD(DAY, 1, TERMINATION_DATE), 'yyyy-MM-dd') = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' ";
            dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;

        }

        /// <summary>
        /// Returns the raw EMPLOYEE fields for one employee, keyed by EMP_NO.
        /// </summary>
        public DataTable GetEmployeeDataforAuditCheckingForKnow(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = @"SELECT EMP_NAME,EMP_ALIAS,MOBILE_PHONE,BATCH_NO,DIVISION_CODE,JOB_GRADE_CODE,DEPARTMENT_CODE, 
 OCCUPATION_CODE,EMAIL_AC_NO,NATIONAL_CODE,HIRED_DATE,TERMINATION_DATE 
 FROM EMPLOYEE 
 WHERE EMP_NO = @EMP_NO";

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;

        }

    }
}
