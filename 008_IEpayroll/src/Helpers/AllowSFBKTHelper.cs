/*
 * Reads and writes the database rows behind an allowance calculation keyed by user, year and
 * month. It reads the allowance codes in PPARA_PR and their CODE_SETUP_SFBKT setup rows, and picks
 * the employees whose EMP_ALW allowances qualify for the query period. It also counts each
 * employee's calendar work days and approved leave between two dates, and keeps per-user,
 * per-period result rows in TABLE_REF_SFBKT. Each method chooses its SQL text by idbms.DBMSType
 * and runs it on the IDBMS it is given, so the caller supplies the connection and the class holds
 * no state. Reads embed values as quoted literals through EscapeLiteral, while writes send
 * placeholders filled from a parameter dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interfaces;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Helpers
{
    public class AllowSFBKTHelper
    {
        /// <summary>
        /// Returns the PRORATE_CODE of every PPARA_PR row with no filter; the query argument is not
        /// read.
        /// </summary>
        public DataTable LoadCode(IDBMS idbms, IQueryModel query)
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        cmd = "SELECT PRORATE_CODE FROM PPARA_PR";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public DataTable LoadCodeSetup(IDBMS idbms, IQueryModel query, string code)
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        // Ordering by ID keeps the setup rows in a stable sequence, and ID is also
                        // the key UpdateCodeSetup matches on.
                        cmd = "SELECT * FROM CODE_SETUP_SFBKT WHERE CODE = '" + EscapeLiteral(code) + "' ORDER BY ID";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public DataTable LoadEmployee(IDBMS idbms, IQueryModel query)
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        // A row qualifies when the last payment date is null or falls in or after
                        // the query month; e.g. Year "2023" and Month "05" accept May 2023 onward
                        // and any date in 2024 or later. The allowance code must be a PPARA_PR
                        // code that also has a non-null VALUE in CODE_SETUP_SFBKT, and AMT must be
                        // positive. EFFDATE and STARTDATE must not be later than the
                        // PeriodGetStartDate value for Year+Month, and ENDDATE must be null or not
                        // earlier than the PeriodGetEndDate value. Employees without an EMP_ALW
                        // row are not returned, because the null columns the LEFT JOIN gives them
                        // fail the ALLOW_CODE and AMT tests.
                        cmd = "SELECT E.EMP_NO, HIRED_DATE, TERMINATION_DATE, ALLOW_CODE, AMT, " +
                            "STARTDATE, EFFDATE, ENDDATE " +
                            "FROM EMPLOYEE E LEFT JOIN EMP_ALW A " +
                            "ON E.EMP_NO = A.EMP_NO " +
                            "WHERE ((YEAR(LAST_PAYMENT_DATE) = '" + EscapeLiteral(query.Year) + "' AND " +
                            "MONTH(LAST_PAYMENT_DATE) >= '" + EscapeLiteral(query.Month) + "') " +
                            "OR YEAR(LAST_PAYMENT_DATE) > '" + EscapeLiteral(query.Year) + "' " +
                            "OR LAST_PAYMENT_DATE IS NULL) " +
                            "AND ALLOW_CODE IN " +
                            "(SELECT PRORATE_CODE FROM PPARA_PR WHERE PRORATE_CODE " +
                            "IN(SELECT DISTINCT CODE FROM CODE_SETUP_SFBKT WHERE VALUE IS NOT NULL)) " +
                            "AND AMT > 0 AND EFFDATE <= '" + Converter.PeriodGetStartDate(query.Year + query.Month, "yyyy-MM-dd") + "' " +
                            "AND STARTDATE <= '" + Converter.PeriodGetStartDate(query.Year + query.Month, "yyyy-MM-dd") + "' " +
                            "AND(ENDDATE IS NULL OR ENDDATE >= '" + Converter.PeriodGetEndDate(query.Year + query.Month, "yyyy-MM-dd") + "')";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public DataTable LoadTotalWorkDays(IDBMS idbms, IQueryModel query, string empno, string sStartDate, string sEndDate)
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        // Counts the employee's EMP_CLD rows with WORKCODE 'F' whose DATE lies in
                        // the inclusive range sStartDate to sEndDate, returned as column TWD.
                        // Grouping by EMP_NO means an employee with no matching rows yields an
                        // empty table rather than a row holding 0, so readers must handle zero
                        // rows.
                        cmd = "SELECT EMP_NO, COUNT(WORKCODE) TWD FROM EMP_CLD WHERE WORKCODE = 'F' " +
                            "AND EMP_NO = '" + EscapeLiteral(empno) + "' AND DATE BETWEEN '" + EscapeLiteral(sStartDate) + "' AND '" + EscapeLiteral(sEndDate) + "' " +
                            "GROUP BY EMP_NO";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public DataTable LoadTotalLeaveTaken(IDBMS idbms, IQueryModel query, string empno, string sStartDate, string sEndDate)
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        // Same shape as LoadTotalWorkDays but over LEAV_TRX rows with APPROVED =
                        // 'Y', keyed by EMPCODE and returned as TLT. COUNT(LEAVE_CODE) skips rows
                        // whose LEAVE_CODE is null, and no match gives zero rows.
                        cmd = "SELECT EMPCODE, COUNT(LEAVE_CODE) TLT FROM LEAV_TRX WHERE APPROVED = 'Y' " +
                            "AND EMPCODE = '" + EscapeLiteral(empno) + "' AND DATE BETWEEN '" + EscapeLiteral(sStartDate) + "' AND '" + EscapeLiteral(sEndDate) + "' " +
                            "GROUP BY EMPCODE";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public DataTable LoadTableRefSFBKT(IDBMS idbms, IQueryModel query)
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        // PERIOD is Year and Month escaped separately and joined, so Year "2023"
                        // and Month "05" match PERIOD '202305', while a one-digit month such as
                        // "5" would look for '20235'.
                        cmd = "SELECT EMP_NO, FROM_DATE, TO_DATE, LEAVE_TAKEN, TOTAL_WORKING_DAYS, " +
                            "PERCENT, FIELD, VALUE " +
                            "FROM TABLE_REF_SFBKT WHERE USERID = '" + EscapeLiteral(query.cUserID) + "' AND PERIOD = '" + EscapeLiteral(query.Year) + EscapeLiteral(query.Month) + "'";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public int UpdateCodeSetup(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            string cmd = string.Empty;
            int Result = 0;

            try {
                switch (idbms.DBMSType) {
                    case RepositoryType.SQLServer:
                        // The param entries must cover the :value, :fromday, :today and :id
                        // placeholders; how keys are bound to them is up to IDBMS.ExecuteNonQuery,
                        // and the returned int is whatever that call reports.
                        cmd = "UPDATE CODE_SETUP_SFBKT SET VALUE = :value, FROM_DAY = :fromday, TO_DAY = :today WHERE ID = :id";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                Result = idbms.ExecuteNonQuery(cmd, param);
            } catch (Exception ex) {
                throw ex;
            }

            return Result;
        }

        public int InsertTableRef(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            string cmd = string.Empty;
            int Result = 0;

            try {
                switch (idbms.DBMSType) {
                    case RepositoryType.SQLServer:
                        // The placeholders here are uppercase, unlike the lowercase ones
                        // InsertTableRefSFBKT uses.
                        cmd = "INSERT INTO TABLE_REF (USERID,TABLE_NAME,FIELD,VALUE,EMP_NO,PERIOD,CYCLE)" +
                            "VALUES (:USERID,:TABLE_NAME,:FIELD,:VALUE,:EMP_NO,:PERIOD,:CYCLE) ";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                Result = idbms.ExecuteNonQuery(cmd, param);
            } catch (Exception ex) {
                throw ex;
            }

            return Result;
        }

        public int InsertTableRefSFBKT(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            string cmd = string.Empty;
            string col = string.Empty;
            string value = string.Empty;
            int Result = 0;

            try
            {
                // col and value are paired by position, 14 columns to 14 placeholders, so adding
                // or moving a column means editing both strings at the same place, and param must
                // supply every placeholder.
                col = "USERID, TABLE_NAME, FIELD, VALUE, EMP_NO, PERIOD, FROM_DATE, TO_DATE, LEAVE_TAKEN, TOTAL_WORKING_DAYS, PERCENT, HIRED_DATE, TERMINATION_DATE, AMT_BEFORE";
                value = ":userid, :table_name, :field, :value, :emp_no, :period, :from_date, :to_date, :leave_taken, :total_working_days, " +
                    ":percent, :hired_date, :termination_date, :amt_before";

                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        cmd = "INSERT INTO TABLE_REF_SFBKT(" + col + ") VALUES (" + value + ")";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                Result = idbms.ExecuteNonQuery(cmd, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Result;
        }

        public int DeleteTableRefSFBKT(IDBMS idbms, IQueryModel query)
        {
            string cmd = string.Empty;
            int Result = 0;

            try {
                switch (idbms.DBMSType) {
                    case RepositoryType.SQLServer:
                        // Uses the same USERID and PERIOD filter as LoadTableRefSFBKT, so it
                        // removes exactly the rows that method would return. No parameters are
                        // passed because the values are written into the text.
                        cmd = "DELETE FROM TABLE_REF_SFBKT WHERE USERID = '" + EscapeLiteral(query.cUserID) + "' AND PERIOD = '" + EscapeLiteral(query.Year) + EscapeLiteral(query.Month) + "'";
                        break;
                    case RepositoryType.Advantage:
                        cmd = "";
                        break;
                }
                Result = idbms.ExecuteNonQuery(cmd, null);
            } catch (Exception ex) {
                throw ex;
            }

            return Result;
        }

        /// <summary>
        /// Converts the value with Convert.ToString, so a null object becomes an empty literal,
        /// then doubles each single quote. For example, O'Neil becomes O''Neil, which SQL reads as
        /// one quote inside the literal.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
