/*
 * Prepares employee and career data for payroll exports, counts employees across several company
 * databases, recalculates CPF wage figures with auditing, and builds SQL fragments from mappings
 * and search criteria. Most members build SQL text by concatenation and run it through a
 * DbConnect: either one passed in, or the class's shared dbconn field, which OpenDB opens when it
 * is null. The head-count methods open a separate connection for each listed database and close it
 * before moving to the next. CpfMaxCalculation and CheckAllowanceFundType work on the shared
 * connection instead. The query-string builders only return text with tokens replaced; nothing in
 * this file runs them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using FlexCel.Core;
using Lorrerex.WebUtil;
using System.Web;
using Lorrerex.PayrollCore;
using Ionic.Zip;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Drawing.Text;
using Renci.SshNet;
using Renci.SshNet.Common;
using Lorrerex.eSolution.Class;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, ISQLBAL
    {
        /// <summary>
        /// Rewrites each employee row in place for import and then fills PAY_EFFECTIVE_DATE from
        /// the newest career record. It returns the same table instance it was given. A null or
        /// empty table comes back untouched, with no queries run.
        /// </summary>
        private DataTable LogicApplyRes(DataTable dt, string Period, DbConnect dbconn)
        {
            if (dt == null || dt.Rows.Count == 0) return dt;

            foreach (DataRow row in dt.Rows)
            {
                // A blank HIRED_DATE is left as it is; any other value must parse as a date, or
                // Convert throws.
                if (row["HIRED_DATE"].ToString().Trim() != string.Empty)
                    row["HIRED_DATE"] = Convert.ToDateTime(row["HIRED_DATE"]).ToString("dd-MMM-yyyy");

                // A blank TERMINATION_DATE and the literal "01/01/1900" are both treated as no
                // termination. Either one is then written as the fixed 1899-12-29 date.
                DateTime RESIGNDATE = (!string.IsNullOrEmpty(row["TERMINATION_DATE"].ToString().Trim()) ? (row["TERMINATION_DATE"].ToString().Trim() != "01/01/1900" ? Convert.ToDateTime(row["TERMINATION_DATE"]) : default(DateTime)) : default(DateTime));
                if (RESIGNDATE == default(DateTime))
                    row["TERMINATION_DATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                else
                    row["TERMINATION_DATE"] = Convert.ToDateTime(row["TERMINATION_DATE"]).ToString("dd-MMM-yyyy");

                // The import timestamp is the local server time when the row is processed, so rows
                // in one call can differ by seconds.
                row["IMPORTDATE"] = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
                // The export, misc-export and effective dates are always reset to the same fixed
                // date, whatever the row held.
                row["EXPORTDATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                row["MISCEXPORTDATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                row["EFFECTIVE_DATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                row["EMPSYNCTRANSACTION"] = "2";
            }
            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();
            // Builds the body of an SQL IN list by doubling single quotes and joining with "','".
            // For example, EMP_NO values "E1" and "O'B" become E1','O''B, which the queries wrap
            // as IN ('E1','O''B'). A null EMP_NO throws here.
            string Empcodes = string.Join("','", dt.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            // Finds employees whose DEPARTMENT or SECTION in EMP_PROS changed within the last 100
            // days. This covers updates with a non-empty old value and inserts with a non-empty
            // new value. The result feeds only the presence checks below; its rows are not
            // otherwise read.
            string AuditMainQry = "SELECT DISTINCT  RTRIM(EMP_NO)EMP_NO FROM AUDITMAIN WHERE TRANSTAMP >= DATEADD(DAY, -100, GETDATE()) \r\n AND TABLENAME = 'EMP_PROS' AND FIELDNAME IN('DEPARTMENT', 'SECTION') \r\n AND NEW_VALUE<> OLD_VALUE \r\n AND OLD_VALUE<> '' \r\n AND OP = 'UPDATE' AND EMP_NO IN ('" + Empcodes + "')\r\n UNION ALL \r\n SELECT DISTINCT  RTRIM(EMP_NO)EMP_NO FROM AUDITMAIN WHERE TRANSTAMP >= DATEADD(DAY, -100, GETDATE()) \r\n AND TABLENAME = 'EMP_PROS' AND FIELDNAME IN('DEPARTMENT', 'SECTION') \r\n AND NEW_VALUE<> OLD_VALUE \r\n AND NEW_VALUE<> '' \r\n AND OP = 'INSERT' AND EMP_NO IN ('" + Empcodes + "')";
            dbconn.FillTable(AuditMainQry, dbconn.dbTrans, ref dt2);
            // A failed audit query is surfaced as an exception carrying the connection's error
            // text, so no PAY_EFFECTIVE_DATE is written after a partial read.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            // Keeps one EMP_PROS row per employee: the latest PAY_EFFECTIVE_DATE, with ties broken
            // by the highest CAREERID. NOOFDAYS counts days from that date to tomorrow, so a date
            // of today gives 1. INC defaults to 0 when INCREMENT_AMT is null.
            string sql = ";WITH CTE AS \r\n ( \r\n    SELECT DATEDIFF(d, PAY_EFFECTIVE_DATE, GETDATE()+1)NOOFDAYS, EMP_NO,PAY_EFFECTIVE_DATE PED,ISNULL(INCREMENT_AMT,0)INC,\r\n          ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC) AS RN \r\n    FROM EMP_PROS WHERE EMP_NO IN ('" + Empcodes + "')\r\n ) \r\n SELECT* \r\n FROM CTE \r\n WHERE RN = 1 ";

            if (dbconn.FillTable(sql, dbconn.dbTrans, ref dt1))
            {
                foreach (DataRow dr in dt1.Rows)
                {
                    string dcode = dr["EMP_NO"].ToString().Trim();
                    // Looks up the matching import row by trimmed employee code. Only the first
                    // match is updated.
                    DataRow[] drr = dt.Select("EMP_NO='" + dcode + "'");

                    if (drr.Count() > 0)
                    {

                        // A negative increment uses the career date outright when it is 100 days
                        // old or less. When it is older, the audit result decides. Example: INC
                        // -50 with NOOFDAYS 30 gives PED, while INC -50 with NOOFDAYS 150 gives
                        // PED only if the employee had a recent department or section change.
                        if (Convert.ToDouble(dr["INC"]) < 0)
                        {
                            if (Convert.ToInt32(dr["NOOFDAYS"]) > 100)
                            {
                                // Without any recent department or section change, an old negative
                                // increment falls back to the fixed 1899-12-29 date.
                                if (dt2 != null && dt2.Rows.Count > 0)
                                {
                                    DataRow[] dtarr = dt2.Select("EMP_NO='" + dcode + "'");
                                    if (dtarr.Count() > 0)
                                    {
                                        drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime(dr["PED"]).ToString("dd-MMM-yyyy");
                                    }
                                    else
                                    {
                                        drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                                    }

                                }
                                else
                                {
                                    drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                                }
                            }
                            else
                            {
                                drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime(dr["PED"]).ToString("dd-MMM-yyyy");
                            }
                        }
                        else
                        {
                            // A zero or positive increment keeps the career date only when the
                            // employee appears in the recent audit set. For example, INC 200 with
                            // no audit row gives the fixed date.
                            if (dt2 != null && dt2.Rows.Count > 0)
                            {
                                DataRow[] dtarr = dt2.Select("EMP_NO='" + dcode + "'");
                                if (dtarr.Count() > 0)
                                {
                                    drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime(dr["PED"]).ToString("dd-MMM-yyyy");
                                }
                                else
                                {
                                    drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                                }
                            }
                            else
                            {
                                drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime("1899-12-29").ToString("dd-MMM-yyyy");
                            }
                        }
                    }
                    else
                    {
                        drr[0]["PAY_EFFECTIVE_DATE"] = Convert.ToDateTime(dr["PED"]).ToString("dd-MMM-yyyy");
                    }
                }
                // Marks every edited row as unchanged, so later change tracking on this table does
                // not see these rewrites as pending modifications.
                dt.AcceptChanges();
            }
            dt1 = null;

            return dt;
        }

        /// <summary>
        /// Validates that two allowance codes can be swapped for the given year. Both codes must
        /// exist, and both must share the same IS_FUND value. It returns nothing and signals every
        /// failure by throwing. The shared connection is opened first if needed.
        /// </summary>
        public void CheckAllowanceFundType(string NewCode, string OldCode, int Year, AccessTokenDB token)
        {
            AllowanceDAL dal = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);

            if (dbconn == null) OpenDB(dbtoken);
            DataTable dtNew = dal.GetFundCode(NewCode, Year, dbconn);
            DataTable dtOld = dal.GetFundCode(OldCode, Year, dbconn);
            // The classification comparison runs only when both codes were found, and only the
            // first row of each result is compared after trimming. That is why a missing code is
            // reported by the checks below rather than as a mismatch.
            if (dtNew != null && dtNew.Rows.Count > 0 && dtOld != null && dtOld.Rows.Count > 0)
            {
                if (dtNew.Rows[0]["IS_FUND"].ToString().Trim() != dtOld.Rows[0]["IS_FUND"].ToString().Trim())
                {
                    throw new Exception("CPF classification between old code and new code are not the same");
                }
            }
            // The new code is checked before the old one, so when both are missing the message
            // names only the new code.
            if (dtNew == null || dtNew.Rows.Count == 0) throw new Exception("New allowance code [" + NewCode + "] not found.");
            if (dtOld == null || dtOld.Rows.Count == 0) throw new Exception("Old allowance code [" + OldCode + "] not found.");
        }

        /// <summary>
        /// Returns true when Code appears among the day and hour codes valid for the profile. The
        /// list is gathered from shift and overtime descriptions, country-specific rest-day codes
        /// and a fixed set of absent and no-pay codes. The comparison is exact and case-sensitive
        /// as DataTable.Select applies it.
        /// </summary>
        private bool IsDR(string Code, string ProfileCode, string Country, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            CodeDAL dal = new CodeDAL();
            PayparaShiftDAL payparashiftdal = new PayparaShiftDAL();
            PayparaOverTimeDAL payparaOvertimeDAL = new PayparaOverTimeDAL();
            DataTable xO = new DataTable();
            dt.Columns.Add(new DataColumn("Code", typeof(string)));
            dt.Columns.Add(new DataColumn("CodeShow", typeof(string)));

            try
            {
                // Each description table is reshaped before merging: its first column is renamed
                // to Code, and a computed CodeShow column copies it. This lets DataTable.Merge
                // line the rows up with the two-column list.
                xO = payparashiftdal.LoadDescription(dbconn, ProfileCode);
                if (xO.Columns.Count > 0)
                {
                    // A loader result with no columns is skipped rather than merged.
                    xO.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                    DataColumn dc = xO.Columns.Add(dt.Columns[1].ColumnName);
                    dc.Expression = "[" + dt.Columns[0].ColumnName + "]";
                    dt.Merge(xO);
                }

                xO = payparaOvertimeDAL.LoadDescription(dbconn, ProfileCode);
                if (xO.Columns.Count > 0)
                {
                    xO.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                    DataColumn dc = xO.Columns.Add(dt.Columns[1].ColumnName);
                    dc.Expression = "[" + dt.Columns[0].ColumnName + "]";
                    dt.Merge(xO);
                }

                // The country string must match exactly, in upper case. Malaysia and Singapore
                // load rest-day codes from the database, while any other value adds a fixed set of
                // six rest-day codes instead.
                if (Country == "MALAYSIA")
                {

                    PayparaRestDayDAL dayrestDAL = new PayparaRestDayDAL();

                    xO = dayrestDAL.LoadDescription(dbconn, ProfileCode);
                    if (xO.Columns.Count > 0)
                    {
                        xO.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                        DataColumn dc = xO.Columns.Add(dt.Columns[1].ColumnName);
                        dc.Expression = "[" + dt.Columns[0].ColumnName + "]";
                        dt.Merge(xO);
                    }
                }
                else if (Country == "SINGAPORE")
                {
                    PayparaRestDaySgDAL dayrestDAL = new PayparaRestDaySgDAL();
                    // The Singapore loader's table is merged without renaming, so its rows
                    // contribute only through columns already named Code or CodeShow.
                    xO = dayrestDAL.LoadCodeDesc(dbconn, ProfileCode);
                    if (xO.Columns.Count > 0)
                    {
                        dt.Merge(xO);
                    }
                }
                else
                {
                    dt.Rows.Add(new object[] { "0.5D Day", "0.5D Day" });
                    dt.Rows.Add(new object[] { "1.0D Day", "1.0D Day" });
                    dt.Rows.Add(new object[] { "2.0D Day", "2.0D Day" });
                    dt.Rows.Add(new object[] { "0.5LDay#", "0.5LDay#" });
                    dt.Rows.Add(new object[] { "1.0LDay#", "1.0LDay#" });
                    dt.Rows.Add(new object[] { "2.0LDay#", "2.0LDay#" });
                }

                // These absent and no-pay codes are added for every country, after the
                // profile-specific ones.
                dt.Rows.Add(new object[] { "Absent-C", "Absent-C" });
                dt.Rows.Add(new object[] { "Absent-L", "Absent-L" });
                dt.Rows.Add(new object[] { "Absent-N", "Absent-N" });
                dt.Rows.Add(new object[] { "Absent-O", "Absent-O" });
                dt.Rows.Add(new object[] { "NPL Day-C", "NPL Day-C" });
                dt.Rows.Add(new object[] { "NPL Day-L", "NPL Day-L" });
                dt.Rows.Add(new object[] { "NPL Day-N", "NPL Day-N" });
                dt.Rows.Add(new object[] { "NPL Day-O", "NPL Day-O" });
                dt.Rows.Add(new object[] { "NPL Hr-C", "NPL Hr-C" });
                dt.Rows.Add(new object[] { "NPL Hr-L", "NPL Hr-L" });

                // Code is placed inside quotes in the filter unchanged, so a code containing a
                // single quote makes the Select expression fail and surfaces as an exception.
                DataRow[] result = dt.Select("Code = '" + Code + "'");
                if (result != null && result.Length > 0) return true;


                return false;
            }
            catch (Exception ex)
            {
                // Rethrowing here keeps the finally block's cleanup while passing any loader or
                // filter error to the caller.
                throw ex;
            }
            finally
            {
                dal = null;
                payparashiftdal = null;

                xO = null;
            }
        }
        /// <summary>
        /// Returns SQL that fills HNF_ExportCareer only when that table is empty. It writes the
        /// latest career row on or before today for each employee who has not terminated before the
        /// configured window. The mailbox part of EMAIL_AC_NO before '@' is saved as EMAIL.
        /// </summary>
        private string GetCurrentEmployeeFromCareer(string Department, string Occupation, string TenureService)
        {
            // Rows are ranked per employee by PROGRESSION_DATE, then CAREERID, both descending,
            // and RN = 1 keeps the newest. A null termination date or '01/01/1900' counts as still
            // employed.
            string sqlorig = "IF NOT EXISTS (SELECT * FROM HNF_ExportCareer) \r\n BEGIN\r\n ;WITH c \r\n         AS(SELECT CAREER.*, \r\n                 EMAIL_AC_NO, \r\n                 TERMINATION_DATE \r\n             FROM(SELECT *, \r\n                         Row_number() \r\n                             OVER( \r\n                             partition BY EMP_NO \r\n                             ORDER BY PROGRESSION_DATE DESC, CAREERID DESC) AS \r\n                         RN \r\n                 FROM   EMP_PROS \r\n                 WHERE  PROGRESSION_DATE <= CONVERT(DATE, Getdate()) \r\n                         AND DEPARTMENT {Department Filter})CAREER \r\n                 INNER JOIN EMPLOYEE \r\n                         ON EMPLOYEE.EMP_NO = CAREER.EMP_NO \r\n             WHERE(TERMINATION_DATE >= Dateadd(day, {Termination Days Before}, CONVERT(DATE, Getdate())) \r\n                     OR EMPLOYEE.TERMINATION_DATE IS NULL \r\n                     OR EMPLOYEE.TERMINATION_DATE = '01/01/1900')) \r\n INSERT INTO HNF_ExportCareer\r\n SELECT C1.EMP_NO, \r\n         {@Department}, \r\n         C1.PROGRESSION_DATE, \r\n         {@Occupation}, \r\n         {@TenureService}, \r\n         (Isnull(Replace(Substring(EMAIL_AC_NO, 1, Charindex('@', EMAIL_AC_NO)), '@', ''), ''))EMAIL, \r\n         TERMINATION_DATE \r\n FROM c C1 \r\n WHERE  C1.PROGRESSION_DATE <= CONVERT(DATE, Getdate()) \r\n         AND RN = 1 \r\nEND";

            // Only the three {@...} tokens are replaced here; the {Department Filter} and
            // {Termination Days Before} tokens stay in the returned text. The arguments are
            // inserted verbatim as column expressions, such as the output of GetMapping.
            string sql = sqlorig;
            sql = sql.Replace("{@Department}", Department);
            sql = sql.Replace("{@Occupation}", Occupation);
            sql = sql.Replace("{@TenureService}", TenureService);
            return sql;
        }

        /// <summary>
        /// Returns SQL that lists every staged current career row from HNF_ExportCareer together
        /// with future-dated career rows for the same employees. The output columns are renamed to
        /// the ep* export names. That staging table must already be filled, for example by the
        /// query from GetCurrentEmployeeFromCareer.
        /// </summary>
        private string GetNHFComplexQueryString(string Department, string Occupation, string TenureService)
        {
            // Future rows go through the temporary table #temptable2, which is dropped at the end
            // of the batch. Results are ordered by employee and then by newest effective date
            // first. The current rows report PAY_EFFECTIVE_DATE, while the future rows report
            // PROGRESSION_DATE in the same column.
            string sqlorig = "\r\n -- Future; \r\n         ;WITH c \r\n         AS(SELECT CAREER.*, \r\n                 EMAIL \r\n             FROM(SELECT *, \r\n                         Row_number() \r\n                             OVER( \r\n                             partition BY EMP_NO \r\n                             ORDER BY PROGRESSION_DATE DESC, CAREERID DESC) AS \r\n                         RN \r\n                 FROM   EMP_PROS \r\n                 WHERE  PROGRESSION_DATE > CONVERT(DATE, Getdate()))CAREER \r\n                 INNER JOIN HNF_ExportCareer \r\n                         ON HNF_ExportCareer.EMP_NO = CAREER.EMP_NO \r\n             WHERE(( HNF_ExportCareer.TERMINATION_DATE >= Dateadd(day, {Termination Days Before},CONVERT(DATE, Getdate()))\r\n                         OR HNF_ExportCareer.TERMINATION_DATE IS NULL \r\n                         OR HNF_ExportCareer.TERMINATION_DATE = '01/01/1900' ))) \r\n SELECT C1.EMP_NO, \r\n         {@Department}, \r\n         C1.PROGRESSION_DATE, \r\n         {@Occupation}, \r\n         {@TenureService}, \r\n         EMAIL \r\n INTO   #temptable2 \r\n FROM   c C1 \r\n WHERE  C1.PROGRESSION_DATE > CONVERT(DATE, Getdate()) \r\n SELECT EMP_NO             AS epID, \r\n         DEPARTMENT         AS epDepartmentID, \r\n         PAY_EFFECTIVE_DATE AS epCareerEffectiveDate, \r\n         OCCUPATION         AS epCareerNewValue, \r\n         TENURE_SERV        AS epClassificationCode, \r\n         EMAIL              AS epADID \r\n FROM   HNF_ExportCareer \r\n UNION ALL \r\n SELECT EMP_NO             AS epID, \r\n         DEPARTMENT         AS epDepartmentID, \r\n         PROGRESSION_DATE AS epCareerEffectiveDate, \r\n         OCCUPATION         AS epCareerNewValue, \r\n         TENURE_SERV        AS epClassificationCode, \r\n         EMAIL              AS epADID \r\n FROM   #temptable2 \r\n ORDER  BY EMP_NO, EPCAREEREFFECTIVEDATE DESC\r\n IF OBJECT_ID('TEMPDB..#TEMPTABLE2') IS NOT NULL \r\n   DROP TABLE #TEMPTABLE2";

            string sql = sqlorig;
            sql = sql.Replace("{@Department}", Department);
            sql = sql.Replace("{@Occupation}", Occupation);
            sql = sql.Replace("{@TenureService}", TenureService);
            return sql;
        }

        private string GetNHFComplexQueryLeaveString(string LeaveCode)
        {
            // AM_PM selects the hours and amount. A blank value gives a full day from 08:00 to
            // 17:30 with amount 1. 'AM' gives 13:00 to 17:30 and 'PM' gives 08:00 to 12:00, each
            // with amount 0.5. APPROVED maps 'Y' to '1' and every other value to '0'.
            string sqlorig = " SELECT EMPCODE    AS epID, \r\n         [DATE]     AS epLeaveDate, \r\n         CASE rtrim(Isnull(AM_PM, '')) \r\n           WHEN '' THEN '08:00:00.000' \r\n           WHEN 'AM' THEN '13:00:00.000' \r\n           WHEN 'PM' THEN '08:00:00.000' \r\n         END AS epLeaveStartTime, \r\n         CASE rtrim(Isnull(AM_PM, '')) \r\n           WHEN '' THEN '17:30:00.000' \r\n           WHEN 'AM' THEN '17:30:00.000' \r\n           WHEN 'PM' THEN '12:00:00.000' \r\n         END AS epleaveendtime, \r\n         CASE rtrim(Isnull(AM_PM, '')) \r\n           WHEN '' THEN '1' \r\n           ELSE '0.5' \r\n         END AS epleaveamount, \r\n         {@LeaveCode}, \r\n         CASE rtrim(Isnull(Upper(APPROVED), '')) \r\n           WHEN 'Y' THEN '1' \r\n           WHEN 'Z' THEN '0' \r\n           ELSE '0' \r\n         END AS epleaveapproved, \r\n          HNF_ExportCareer.EMAIL AS epADID  \r\n  FROM LEAV_TRX,HNF_ExportCareer";

            string sql = sqlorig;
            sql = sql.Replace("{@LeaveCode}", LeaveCode);

            return sql;
        }

        /// <summary>
        /// Builds an SQL column expression that translates CaseColumn through the mapping rows for
        /// the category. Without mapping rows, it returns the bare column name, aliased only when
        /// ColumnName is TENURE_SERV.
        /// </summary>
        private string GetMapping(string category, string CaseColumn, string ColumnName, DbConnect dbconn)
        {
            MappingDAL dal = new MappingDAL();
            DataTable dt = dal.LoadMappedByDepartment(category, dbconn);
            string result = CaseColumn;
            if (dt != null && dt.Rows.Count > 0)
            {
                // The column is upper-cased and right-trimmed before it is compared with the WHEN
                // values.
                result = "(Case upper(Rtrim(" + CaseColumn + ")) ";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string firstValue = dt.Rows[i]["firstvalue"].ToString().ToUpper().Replace("'", "''");
                    string secondValue = dt.Rows[i]["secondvalue"].ToString().Trim().Replace("'", "''");
                    // Each mapping pair is emitted in both directions. For example, firstvalue
                    // "hr" and secondvalue "Human Resources" give WHEN 'HR' THEN 'Human Resources'
                    // and WHEN 'Human Resources' THEN 'HR'. Single quotes are doubled so the
                    // literals stay closed.
                    result = result + "\r\nwhen '" + firstValue + "' then '" + secondValue + "' ";
                    result = result + "\r\nwhen '" + secondValue + "' then '" + firstValue + "' ";
                }

                // Unmapped values pass through unchanged through the ELSE branch, and the whole
                // CASE is aliased to ColumnName.
                result = result + "ELSE " + CaseColumn + " end) AS " + ColumnName;
            }
            else if (ColumnName == "TENURE_SERV")
                result = result + " AS " + ColumnName;

            return result;
        }



        /// <summary>
        /// Sums the head count over the comma-separated list of company databases for the date
        /// range. It skips entries starting with '#' and entries named in the exclude list. Each
        /// database is opened on its own connection, queried and closed in turn.
        /// </summary>
        public int StandardHeadCount(string sqlDataBaseConfig, string ExcludeHeadCountCofnig, DateTime dFromDate, DateTime dToDate, AccessTokenDB accesstoken)
        {
            EmployeeDAL headcountdal = new EmployeeDAL();
            DataTable dt = new DataTable();
            // Example: config "A,#B,C" with exclude "c" counts only A, because B is commented out
            // with '#' and C matches the exclude entry regardless of case and surrounding spaces.
            string[] aryDB = sqlDataBaseConfig.ToString().Trim().Split(',');
            string[] aryExcludeDB = new string[0];
            int intCount = 0;
            // An empty exclude setting leaves the empty array, so nothing is excluded. A null
            // setting would still reach Trim and throw.
            if (ExcludeHeadCountCofnig != string.Empty)
                aryExcludeDB = ExcludeHeadCountCofnig.Trim().Split(',');

            if (aryDB != null && aryDB.Length != 0 && aryDB[0].ToString().Trim() != string.Empty)
            {
                for (int i = 0; i < aryDB.Length; i++)
                {
                    bool IsInclude = true;
                    if (aryDB[i].Substring(0, 1) != "#")
                    {
                        if (aryExcludeDB != null)
                        {
                            for (int a = 0; a < aryExcludeDB.Length; a++)
                            {
                                if (aryDB[i].ToLower().Trim() == aryExcludeDB[a].ToLower().Trim())
                                {
                                    IsInclude = false;
                                    break;
                                }
                            }
                        }

                        if (IsInclude)
                        {
                            // The per-database token copies the caller's server, user and flags
                            // but swaps CompanyKey for this entry. The shared dbconn is therefore
                            // never used for the count itself.
                            AccessTokenDB newaccesstoken = new AccessTokenDB();
                            DbConnect newdbconn = new DbConnect();
                            newaccesstoken.SqlServer = accesstoken.SqlServer;
                            newaccesstoken.CompanyKey = aryDB[i].ToString();
                            newaccesstoken.User = accesstoken.User;
                            newaccesstoken.IsEncrypt = accesstoken.IsEncrypt;
                            newaccesstoken.Customize_Company = accesstoken.Customize_Company;
                            newaccesstoken.Country = accesstoken.Country;
                            newaccesstoken.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
                            newaccesstoken.IsTimesSolution = accesstoken.IsTimesSolution;
                            DbToken dbtoken = MiscBAL.initsqlserverDbToken(newaccesstoken);
                            if (newdbconn.dbConn == null) { newdbconn.OpenConnection(dbtoken); }
                            dt = headcountdal.GetHeadCount(aryDB[i].ToString(), dFromDate, dToDate, newdbconn);

                            if (dt != null && dt.Rows.Count > 0)
                            {
                                // The count is read from the EMP_NO column of the first result
                                // row. Databases that return no rows add nothing.
                                intCount += Convert.ToInt32(dt.Rows[0]["EMP_NO"]);

                            }
                            newdbconn.CloseConnection();
                            newdbconn = null;
                        }

                    }
                }
            }
            // The shared connection is opened only when some employees were counted; a zero total
            // leaves dbconn as it was.
            if (intCount > 0)
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null) OpenDB(dbtoken);
            }
            return intCount;
        }

        /// <summary>
        /// Builds a per-database breakdown of the head count. Unlike StandardHeadCount, excluded
        /// databases are still queried and listed. Each row holds the database name, its own count
        /// (suffixed " (Exclude)" when excluded) and the running total of included databases so
        /// far.
        /// </summary>
        public DataSet StandardHeadCountSetup(string sqlDataBaseConfig, string ExcludeHeadCountCofnig, DateTime dFromDate, DateTime dToDate, AccessTokenDB accesstoken)
        {
            EmployeeDAL headcountdal = new EmployeeDAL();
            ArrayList arrstring = new ArrayList();
            string strCount = "";
            int intCompany = 0;
            int intActualEmpCount = 0;
            DataTable dt = new DataTable();
            string[] aryDB = sqlDataBaseConfig.ToString().Trim().Split(',');
            string[] aryExcludeDB = new string[0];
            if (ExcludeHeadCountCofnig != string.Empty)
                aryExcludeDB = ExcludeHeadCountCofnig.Trim().Split(',');

            DataTable dtnew = new DataTable();
            dtnew.Columns.Add(new DataColumn("DBNAME", typeof(string)));
            dtnew.Columns.Add(new DataColumn("SCOUNT", typeof(string)));
            dtnew.Columns.Add(new DataColumn("HEADCOUNT", typeof(string)));

            if (aryDB != null && aryDB.Length != 0 && aryDB[0].ToString().Trim() != string.Empty)
            {
                for (int i = 0; i < aryDB.Length; i++)
                {
                    bool IsInclude = true;
                    // Entries starting with '#' produce no row at all, while excluded entries do.
                    if (aryDB[i].Substring(0, 1) != "#")
                    {
                        if (aryExcludeDB != null)
                        {
                            for (int a = 0; a < aryExcludeDB.Length; a++)
                            {
                                if (aryDB[i].ToLower().Trim() == aryExcludeDB[a].ToLower().Trim())
                                {
                                    IsInclude = false;
                                    break;
                                }
                            }
                        }

                        AccessTokenDB newaccesstoken = new AccessTokenDB();
                        DbConnect newdbconn = new DbConnect();
                        newaccesstoken.SqlServer = accesstoken.SqlServer;
                        newaccesstoken.CompanyKey = aryDB[i].ToString();
                        newaccesstoken.User = accesstoken.User;
                        newaccesstoken.IsEncrypt = accesstoken.IsEncrypt;
                        newaccesstoken.Customize_Company = accesstoken.Customize_Company;
                        newaccesstoken.Country = accesstoken.Country;
                        newaccesstoken.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
                        newaccesstoken.IsTimesSolution = accesstoken.IsTimesSolution;

                        DbToken dbtoken = MiscBAL.initsqlserverDbToken(newaccesstoken);
                        if (newdbconn.dbConn == null) { newdbconn.OpenConnection(dbtoken); }
                        dt = headcountdal.GetHeadCount(aryDB[i].ToString(), dFromDate, dToDate, newdbconn);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Only included databases add to the running total, but every queried
                            // database sets the count shown in its own row.
                            if (IsInclude)
                            {
                                intActualEmpCount += Convert.ToInt32(dt.Rows[0]["EMP_NO"]);
                            }
                            intCompany = Convert.ToInt32(dt.Rows[0]["EMP_NO"]);

                        }
                        if (IsInclude)
                        {
                            strCount = intCompany.ToString();
                        }
                        else if (IsInclude == false)
                        {
                            strCount = intCompany.ToString() + " (Exclude)";
                        }
                        var row = dtnew.NewRow();
                        row["DBNAME"] = aryDB[i];
                        row["SCOUNT"] = strCount;
                        // HEADCOUNT holds the cumulative total up to this row. For example, A=10,
                        // B excluded with 5 and C=3 give rows (A,"10",10), (B,"5 (Exclude)",10)
                        // and (C,"3",13), so the last row holds the grand total.
                        row["HEADCOUNT"] = intActualEmpCount;
                        dtnew.Rows.Add(row);
                        newdbconn.CloseConnection();
                        newdbconn = null;
                    }

                }
            }


            DataSet ds = new DataSet();
            ds.Tables.Add(dtnew);
            // When any employees were counted, the shared connection is opened through OpenDB and
            // then closed right away, but only if it was null.
            if (intActualEmpCount > 0)
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null) { OpenDB(dbtoken); dbconn.CloseConnection(); }

            }
            return ds;
        }

        /// <summary>
        /// Recalculates pay history for one employee and period range and returns the input set
        /// with the recalculated table appended. It writes an audit entry for every period whose
        /// ACTUAL_AW_PAID changed. Message receives the text returned by the recalculation.
        /// </summary>
        public DataSet CpfMaxCalculation(DataSet ds, ref string Message, AccessToken accesstoken)
        {
            DataTable dt = ds.Tables[0];
            DataTable dtnew = new DataTable();

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            if (dbconn == null)
            {
                OpenDB(dbtoken);
                dbconn.OpenConnection();
            }

            YTDEmployeeDAL ytddal = new YTDEmployeeDAL();
            // All parameters come from the first row of the first input table, so that table must
            // hold at least one row.
            string FromPeriod = dt.Rows[0]["FROMPERIOD"].ToString().Trim();
            string ToPeriod = dt.Rows[0]["TOPERIOD"].ToString().Trim();
            string Cycle = dt.Rows[0]["CYCLE"].ToString().Trim();
            string empcode = dt.Rows[0]["EMPCODE"].ToString().Trim();

            YTDEmployeeDAL yTDEmployeeDAL = new YTDEmployeeDAL();
            // The old YTD values are loaded before the recalculation runs, so they reflect the
            // state to compare against.
            DataTable OldValueTable = yTDEmployeeDAL.LoadYtdByPeriodAndCycle(empcode, FromPeriod, ToPeriod, Cycle, dbconn);

            Message = RunDynamicPayHistoryRecalcuate(dt, ref dtnew, accesstoken, true);
            ds.Tables.Add(dtnew);

            // Old and new rows are paired by position. Row i of the old table is compared with row
            // i of the recalculated table, which relies on both listing the same periods in the
            // same order.
            for (int i = 0; i < OldValueTable.Rows.Count; i++)
            {
                for (int j = 0; j < OldValueTable.Columns.Count; j++)
                {
                    string col = OldValueTable.Columns[j].ColumnName;

                    if (col != "ACTUAL_AW_PAID")
                        continue;

                    decimal ValOld = Convert.ToDecimal(OldValueTable.Rows[i][col]);
                    // Both values go through Convert.ToDecimal, so a DBNull in either column
                    // throws here.
                    decimal NewVal = Convert.ToDecimal(dtnew.Rows[i][col]);

                    if (ValOld != NewVal)
                    {
                        // The period and cycle for the audit entry are taken from the recalculated
                        // row, not from the old one.
                        InsertAudit(empcode, dtnew.Rows[i]["PERIOD"].ToString(), dtnew.Rows[i]["CYCLE"].ToString(), NewVal, ValOld, accesstoken.User.UserID);
                    }
                }
            }
            // The shared connection is closed before returning, so later calls on this instance
            // need it reopened.
            CloseDB();
            return ds;
        }

        /// <summary>
        /// Writes one audit record for an ACTUAL_AW_PAID edit on YTDEMPL through the shared dbconn,
        /// which must already be open. Both values are formatted to two decimals, so 1234.5 is
        /// stored as "1234.50".
        /// </summary>
        private void InsertAudit(string EmpNo, string Period, string Cycle, decimal newValue, decimal oldValue, string UserId)
        {
            AuditDAL dal = new AuditDAL();
            Audit audit = new Audit();
            audit.NewValue = newValue.ToString("0.00");
            audit.OldValue = oldValue.ToString("0.00");
            audit.Operation = "EDIT";
            audit.Description = "Edit From Cpf Wages and contribution.";
            audit.TranStamp = DateTime.Now;
            audit.User.UserID = UserId;
            audit.Empno = EmpNo;
            audit.Period.Value = Period;
            audit.Cycle.Code = Cycle;
            audit.TableName = "YTDEMPL";
            audit.FieldName = "ACTUAL_AW_PAID";
            dal.InsertWithEmpNo(audit, dbconn, false);
        }

        /// <summary>
        /// Strips every occurrence of the preset marker and trims the result. For example, removing
        /// "X" from "COLX " gives "COL".
        /// </summary>
        private string RemovePresetValue(string presetString, string presetValue)
        {
            return presetString.Replace(presetValue, "").Trim();
        }

        /// <summary>
        /// Turns one search entry into an SQL condition. The checks run in a fixed order: include,
        /// greater-or-equal, complex, null, exclude, then equality, and the first match wins.
        /// SearchParam is inserted inside the quotes as given, so a multi-value IN or NOT IN
        /// parameter must already contain the ',' separators between values, as in A','B.
        /// </summary>
        private string GetWhereConditions(Search obj)
        {
            // The null test reads SearchParam, not SearchType, and keeps SearchType intact as the
            // column name. Because it comes before the exclude check, an exclude search whose
            // parameter contains the null marker becomes an IS NULL condition.
            if (obj.SearchType.Contains(INCLUDE_IN))
                return RemovePresetValue(obj.SearchType.ToString(), INCLUDE_IN) + "  IN ('" + obj.SearchParam + "')";
            else if (obj.SearchType.Contains(GREATER_AND_EQUAL_TO))
                return RemovePresetValue(obj.SearchType.ToString(), GREATER_AND_EQUAL_TO) + " >= '" + obj.SearchParam + "'";
            else if (obj.SearchType == COMPLEX)
                return obj.SearchParam;
            else if (obj.SearchParam.ToUpper().Trim() == IS_NULL || obj.SearchParam.ToUpper().Trim().Contains(NULL))
                return obj.SearchType.ToString().Trim() + " IS NULL";
            else if (obj.SearchType.Contains(EXCLUDE))
                return RemovePresetValue(obj.SearchType.ToString(), EXCLUDE) + " NOT IN ('" + obj.SearchParam + "')";
            else
                return obj.SearchType.ToString().Trim() + " ='" + obj.SearchParam + "'";
        }
    }
}
