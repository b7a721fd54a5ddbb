/*
 * Rewrites a report's SQL text so that wage and allowance amounts are masked with a row of
 * asterisks, based on a flag held on the session's EPayrollToken. With flag "Y", each listed
 * amount expression in Temp becomes the literal '**********' for every row. With flag "Q", each
 * becomes a CASE that masks only employees whose EMP_NO falls in WQuery and otherwise shows the
 * amount as text. Temp and CreateTempTable are written back to the caller, while WQuery is only
 * read and pasted into the generated SQL. The temp table script is always returned uppercased, and
 * when it is non-empty its amount columns are retyped from FLOAT to VARCHAR(max), whatever the
 * flag.
 */
using System;
using System.Text;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        #region hide wage
        /// <summary>
        /// Callers pass the select-list text in Temp and the CREATE TABLE text in CreateTempTable,
        /// and get both back rewritten through ref. WQuery is pasted verbatim between IN( and ), so
        /// it must be text that SQL Server accepts there, such as a comma-separated list of quoted
        /// employee numbers or a subquery returning them. The method reads HttpContext.Current, so
        /// outside a web request it fails with a NullReferenceException.
        /// </summary>
        public void HideWage(ref string CreateTempTable, ref string Temp, ref string WQuery)
        {
            // A missing token or an empty SIsWageHIde gives "", which matches neither "Y" nor "Q",
            // so Temp comes back unchanged and only the temp table script is rewritten. The
            // comparisons below are case-sensitive, so a flag of "y" or "q" behaves like no flag
            // at all.
            string strIsWageHide = Convert.ToString(HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "");
            // All edits to Temp go through this builder. StringBuilder.Replace changes every
            // occurrence of a pattern in one call and does not re-scan the text it has just
            // inserted, so a replacement whose output repeats its own pattern, as in the "Q"
            // branch, does not recurse. A null Temp gives an empty builder here rather than an
            // exception.
            StringBuilder sbTemp = new StringBuilder(Temp);
            // The script is uppercased before any matching, so the uppercase FLOAT patterns
            // further down find columns whatever case the caller used. A null CreateTempTable
            // throws a NullReferenceException at this call.
            StringBuilder sbTempTable = new StringBuilder(CreateTempTable.ToUpper());
            // Flag "Y" masks every row unconditionally. Each matched amount expression becomes the
            // SQL string literal '**********', so the report column carries text instead of a
            // number for all employees.
            if (strIsWageHide == "Y")
            {
                // Each pattern is whatever DecryptColumn returns for a table-qualified column and
                // its table, so only text produced the same way will match. Several arguments
                // carry a trailing space and others do not, and the pattern depends on exactly
                // what is passed.
                sbTemp.Replace(DecryptColumn("EMP_PROS.NEW_SALARY ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMPSERV.NEW_SALARY ", "EMPSERV"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMPSERV.INCREMENT_SALARY", "EMPSERV"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMPSERV.OLD_SALARY ", "EMPSERV"), "'**********'");
                // The two-digit EXTRA_SALARY10 to 12 are replaced before the single-digit ones
                // further down. Once replaced, their text is just '**********', so nothing of them
                // is left for a later, shorter pattern to act on.
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY10 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY11 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY12 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY1 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY2 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY3 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY4 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY5 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY6 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY7 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY8 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY9 ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.GROSS_PAY ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.OLD_SALARY ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.INCREMENT_AMT ", "EMP_PROS"), "'**********'");
                // BASE_WAGE on EMPLOYEE and the allowance amounts AMT and TAMT on EMP_ALW are
                // masked together with the EMP_PROS and EMPSERV amounts, so every column this
                // method retypes in the temp table is also covered here.
                sbTemp.Replace(DecryptColumn("EMPLOYEE.BASE_WAGE ", "EMPLOYEE"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_ALW.AMT ", "EMP_ALW"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_ALW.TAMT ", "EMP_ALW"), "'**********'");
                // The whole CAST(COALESCE(expr, 0) AS DECIMAL(18,2)) wrapper is replaced as one
                // unit. Swapping only the inner expression would leave '**********' as the
                // argument of a DECIMAL cast, which SQL Server cannot convert at run time. The
                // match is exact, so a different default, precision or spacing in the query text
                // is not caught.
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.NEW_SALARY", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.INCREMENT_AMT", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.GROSS_PAY", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.OLD_SALARY", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                // The same set again with bracket-quoted column names. Query text may spell a
                // column as EMP_PROS.[NEW_SALARY] instead of EMP_PROS.NEW_SALARY, and the plain
                // patterns above do not match that spelling.
                sbTemp.Replace(DecryptColumn("EMP_PROS.[NEW_SALARY] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMPSERV.[NEW_SALARY] ", "EMPSERV"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMPSERV.[INCREMENT_SALARY]", "EMPSERV"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMPSERV.[OLD_SALARY] ", "EMPSERV"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY10] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY11] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY12] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY1] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY2] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY3] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY4] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY5] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY6] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY7] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY8] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY9] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[GROSS_PAY] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[OLD_SALARY] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_PROS.[INCREMENT_AMT] ", "EMP_PROS"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMPLOYEE.[BASE_WAGE] ", "EMPLOYEE"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_ALW.[AMT] ", "EMP_ALW"), "'**********'");
                sbTemp.Replace(DecryptColumn("EMP_ALW.[TAMT] ", "EMP_ALW"), "'**********'");
                // Bracketed spellings of the CAST(COALESCE(...)) wrappers, replaced whole for the
                // same reason as the plain ones.
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[NEW_SALARY]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[INCREMENT_AMT]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[GROSS_PAY]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                sbTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[OLD_SALARY]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
            }
            else if (strIsWageHide == "Q")
            {
                // Flag "Q" masks per employee. iTrxFlag is tested only for being non-empty after
                // trimming, and its content is not otherwise used. When it is missing, the
                // expression rewrite below is skipped, but the short-name handling further down
                // still runs.
                string strIsWageHideTrxFlag = Convert.ToString(HttpContext.Current.Session["iTrxFlag"] != null && !string.IsNullOrEmpty(HttpContext.Current.Session["iTrxFlag"].ToString()) ? HttpContext.Current.Session["iTrxFlag"].ToString().Trim() : "");
                // Only with a transaction flag present are the full DecryptColumn expressions in
                // Temp turned into per-employee CASE subqueries.
                if (!string.IsNullOrEmpty(strIsWageHideTrxFlag))
                {
                    // Each amount expression becomes a scalar subquery. For a non-empty
                    // EMPLOYEE.EMP_NO found in WQuery it yields '**********'; otherwise it yields
                    // the decrypted value converted to DECIMAL(10,2) and then to VARCHAR, so both
                    // outcomes are text. For example, with WQuery "'E001','E002'", E001 shows
                    // '**********' while E003 holding 1234.5 shows 1234.50. An empty EMP_NO is
                    // never masked. Values of 100000000 or more do not fit DECIMAL(10,2) and raise
                    // an overflow error.
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY10 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT(DECIMAL (10,2), " + DecryptColumn("EMP_PROS.EXTRA_SALARY10", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY11 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY11", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY12 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY12", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    // EMPSERV amounts correlate through EMPSERV.EMP_NO rather than
                    // EMP_PROS.EMP_NO. The mask test stays on EMPLOYEE.EMP_NO, so whether an
                    // amount is hidden depends on the employee, whichever table the amount comes
                    // from.
                    sbTemp.Replace(DecryptColumn("EMPSERV.NEW_SALARY", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.NEW_SALARY", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.NEW_SALARY", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.NEW_SALARY", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    // The ELSE part calls DecryptColumn again, without the trailing space, so the
                    // value shown for unmasked employees is computed from the same column. The
                    // re-inserted expression is not revisited by this same Replace call.
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY1 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY1", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY2 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY2", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY3 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY3", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY4 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY4", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY5 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY5", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY6", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY6", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY7", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY7", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY8", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY8", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY9", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY9", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.GROSS_PAY", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.GROSS_PAY", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.OLD_SALARY", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.OLD_SALARY", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.INCREMENT_AMT", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.INCREMENT_AMT", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMPSERV.INCREMENT_SALARY", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.INCREMENT_SALARY", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMPSERV.OLD_SALARY", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.OLD_SALARY", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMPLOYEE.BASE_WAGE", "EMPLOYEE"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPLOYEE.BASE_WAGE", "EMPLOYEE") + ") AS VARCHAR) END WHERE EMPLOYEE.EMP_NO=EMPLOYEE.EMP_NO)");
                    // Allowance amounts correlate through EMP_ALW.EMP_NO. The subquery has no FROM
                    // clause and reads only columns of the current outer row, so it returns at
                    // most one value per row. When the correlation is false it returns no row, and
                    // the column comes out NULL.
                    sbTemp.Replace(DecryptColumn("EMP_ALW.AMT", "EMP_ALW"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_ALW.AMT", "EMP_ALW") + ") AS VARCHAR) END WHERE EMP_ALW.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_ALW.TAMT", "EMP_ALW"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_ALW.TAMT", "EMP_ALW") + ") AS VARCHAR) END WHERE EMP_ALW.EMP_NO=EMPLOYEE.EMP_NO)");
                    // Bracket-quoted spellings of the same columns, matched separately because the
                    // plain patterns above do not cover them. The generated CASE text is the same
                    // apart from the column spelling inside DecryptColumn.
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY10] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT(DECIMAL (10,2), " + DecryptColumn("EMP_PROS.[EXTRA_SALARY10]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY11] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY11]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY12] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY12]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMPSERV.[NEW_SALARY]", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.[NEW_SALARY]", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[NEW_SALARY]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[NEW_SALARY]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY1] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY1]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY2] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY2]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY3] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY3]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY4] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY4]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY5] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY5]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY6]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY6]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY7]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY7]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY8]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY8]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY9]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY9]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[GROSS_PAY]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[GROSS_PAY]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[OLD_SALARY]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[OLD_SALARY]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_PROS.[INCREMENT_AMT]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[INCREMENT_AMT]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMPSERV.[INCREMENT_SALARY]", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.[INCREMENT_SALARY]", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMPSERV.[OLD_SALARY]", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.[OLD_SALARY]", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMPLOYEE.[BASE_WAGE]", "EMPLOYEE"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPLOYEE.[BASE_WAGE]", "EMPLOYEE") + ") AS VARCHAR) END WHERE EMPLOYEE.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_ALW.[AMT]", "EMP_ALW"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_ALW.[AMT]", "EMP_ALW") + ") AS VARCHAR) END WHERE EMP_ALW.EMP_NO=EMPLOYEE.EMP_NO)");
                    sbTemp.Replace(DecryptColumn("EMP_ALW.[TAMT]", "EMP_ALW"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_ALW.[TAMT]", "EMP_ALW") + ") AS VARCHAR) END WHERE EMP_ALW.EMP_NO=EMPLOYEE.EMP_NO)");
                    // Temp is refreshed here because the length test just below reads Temp, not
                    // the builder. Without this the test would still see the caller's original
                    // text, even though the expressions were rewritten.
                    Temp = sbTemp.ToString();
                }

                // A Temp shorter than 17 characters is treated as a bare temp table column name,
                // such as "NEW_SALARY" (10 characters) or "[EXTRA_SALARY12]" (16). It is rewritten
                // into a subquery that sums that column over TEMP rows sharing the current
                // EMPCODE, masked when TEMP.EMP_NO is in WQuery. The result is aliased back to the
                // column name, usually as a quoted literal without brackets, so "[EXTRA_SALARY3]"
                // comes out aliased 'EXTRA_SALARY3'.
                if (Temp.Length < 17)
                {
                    // Order in this chain decides the match. EXTRA_SALARYn names use ==, so
                    // "EXTRA_SALARY1" never catches "EXTRA_SALARY10". The unbracketed Contains
                    // tests exclude "[", so bracketed names fall through to the later bracket
                    // cases. INCREMENT_AMT is tested before AMT, and the AMT test excludes TAMT;
                    // for example, "TAMT" fails the AMT test and matches the next one. NEW_SALARY
                    // keeps Temp itself as its alias. A sum that is NULL becomes 0 through
                    // COALESCE, so it shows 0.00.
                    if (Temp.ToString() == "NEW_SALARY")
                        sbTemp.Replace("NEW_SALARY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.NEW_SALARY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) " + Temp);
                    else if (Temp.ToString() == "EXTRA_SALARY1")
                        sbTemp.Replace("EXTRA_SALARY1", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM(T1.EXTRA_SALARY1)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY1'");
                    else if (Temp.ToString() == "EXTRA_SALARY2")
                        sbTemp.Replace("EXTRA_SALARY2", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY2)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY2'");
                    else if (Temp.ToString() == "EXTRA_SALARY3")
                        sbTemp.Replace("EXTRA_SALARY3", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY3)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY3'");
                    else if (Temp.ToString() == "EXTRA_SALARY4")
                        sbTemp.Replace("EXTRA_SALARY4", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY4)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY4'");
                    else if (Temp.ToString() == "EXTRA_SALARY5")
                        sbTemp.Replace("EXTRA_SALARY5", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY5)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY5'");
                    else if (Temp.ToString() == "EXTRA_SALARY6")
                        sbTemp.Replace("EXTRA_SALARY6", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY6)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY6'");
                    else if (Temp.ToString() == "EXTRA_SALARY7")
                        sbTemp.Replace("EXTRA_SALARY7", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY7)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY7'");
                    else if (Temp.ToString() == "EXTRA_SALARY8")
                        sbTemp.Replace("EXTRA_SALARY8", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY8)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY8'");
                    else if (Temp.ToString() == "EXTRA_SALARY9")
                        sbTemp.Replace("EXTRA_SALARY9", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY9)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY9'");
                    else if (Temp.ToString() == "EXTRA_SALARY10")
                        sbTemp.Replace("EXTRA_SALARY10", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY10)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY10'");
                    else if (Temp.ToString() == "EXTRA_SALARY11")
                        sbTemp.Replace("EXTRA_SALARY11", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY11)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY11'");
                    else if (Temp.ToString() == "EXTRA_SALARY12")
                        sbTemp.Replace("EXTRA_SALARY12", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY12)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY12'");
                    else if (Temp.Contains("GROSS_PAY") && !Temp.Contains("["))
                        sbTemp.Replace("GROSS_PAY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.GROSS_PAY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'GROSS_PAY'");
                    else if (Temp.Contains("OLD_SALARY") && !Temp.Contains("["))
                        sbTemp.Replace("OLD_SALARY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.OLD_SALARY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'OLD_SALARY'");
                    else if (Temp.Contains("INCREMENT_AMT") && !Temp.Contains("["))
                        sbTemp.Replace("INCREMENT_AMT", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.INCREMENT_AMT)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_AMT'");
                    else if (Temp.Contains("INCREMENT_SALARY") && !Temp.Contains("["))
                        sbTemp.Replace("INCREMENT_SALARY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.INCREMENT_SALARY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_SALARY'");
                    else if (Temp.Contains("BASE_WAGE") && !Temp.Contains("["))
                        sbTemp.Replace("BASE_WAGE", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.BASE_WAGE)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'BASE_WAGE'");
                    else if (Temp.Contains("AMT") && !Temp.Contains("TAMT") && !Temp.Contains("["))
                        sbTemp.Replace("AMT", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.AMT)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'AMT'");
                    else if (Temp.Contains("TAMT") && !Temp.Contains("["))
                        sbTemp.Replace("TAMT", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.TAMT)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'TAMT'");
                    else if (Temp.ToString() == "[NEW_SALARY]")
                        sbTemp.Replace("[NEW_SALARY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.NEW_SALARY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) " + Temp);
                    else if (Temp.ToString() == "[EXTRA_SALARY1]")
                        sbTemp.Replace("[EXTRA_SALARY1]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM(T1.EXTRA_SALARY1)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY1'");
                    else if (Temp.ToString() == "[EXTRA_SALARY2]")
                        sbTemp.Replace("[EXTRA_SALARY2]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY2)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY2'");
                    else if (Temp.ToString() == "[EXTRA_SALARY3]")
                        sbTemp.Replace("[EXTRA_SALARY3]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY3)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY3'");
                    else if (Temp.ToString() == "[EXTRA_SALARY4]")
                        sbTemp.Replace("[EXTRA_SALARY4]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY4)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY4'");
                    else if (Temp.ToString() == "[EXTRA_SALARY5]")
                        sbTemp.Replace("[EXTRA_SALARY5]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY5)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY5'");
                    else if (Temp.ToString() == "[EXTRA_SALARY6]")
                        sbTemp.Replace("[EXTRA_SALARY6]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY6)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY6'");
                    else if (Temp.ToString() == "[EXTRA_SALARY7]")
                        sbTemp.Replace("[EXTRA_SALARY7]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY7)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY7'");
                    else if (Temp.ToString() == "[EXTRA_SALARY8]")
                        sbTemp.Replace("[EXTRA_SALARY8]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY8)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY8'");
                    else if (Temp.ToString() == "[EXTRA_SALARY9]")
                        sbTemp.Replace("[EXTRA_SALARY9]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY9)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY9'");
                    else if (Temp.ToString() == "[EXTRA_SALARY10]")
                        sbTemp.Replace("[EXTRA_SALARY10]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY10)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY10'");
                    else if (Temp.ToString() == "[EXTRA_SALARY11]")
                        sbTemp.Replace("[EXTRA_SALARY11]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY11)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY11'");
                    else if (Temp.ToString() == "[EXTRA_SALARY12]")
                        sbTemp.Replace("[EXTRA_SALARY12]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY12)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY12'");
                    else if (Temp.Contains("GROSS_PAY"))
                        sbTemp.Replace("[GROSS_PAY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.GROSS_PAY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'GROSS_PAY'");
                    else if (Temp.Contains("OLD_SALARY"))
                        sbTemp.Replace("[OLD_SALARY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.OLD_SALARY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'OLD_SALARY'");
                    else if (Temp.Contains("INCREMENT_AMT"))
                        sbTemp.Replace("[INCREMENT_AMT]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.INCREMENT_AMT)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_AMT'");
                    else if (Temp.Contains("[INCREMENT_SALARY]"))
                        sbTemp.Replace("[INCREMENT_SALARY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.INCREMENT_SALARY)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_SALARY'");
                    else if (Temp.Contains("[BASE_WAGE]"))
                        sbTemp.Replace("[BASE_WAGE]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.BASE_WAGE)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'BASE_WAGE'");
                    else if (Temp.Contains("[AMT]"))
                        sbTemp.Replace("[AMT]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.AMT)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'AMT'");
                    else if (Temp.Contains("[TAMT]"))
                        sbTemp.Replace("[TAMT]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.TAMT)),0) AS VARCHAR) END FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'TAMT'");
                }
            }

            // Writes back whatever the builder now holds: the masked text for "Y", the rewritten
            // text for "Q", or the caller's text unchanged for any other flag value.
            Temp = sbTemp.ToString();
            // The temp table columns are retyped regardless of the flag, but only when a script
            // was passed. An empty script skips this step and comes back empty.
            if (!string.IsNullOrEmpty(CreateTempTable.ToString()))
            {
                // Amount columns change from FLOAT to VARCHAR(max) because the rewritten select
                // list now yields text, either '**********' or a CAST ... AS VARCHAR, and
                // inserting '**********' into a FLOAT column would fail conversion. Each pattern
                // needs the bracketed name, a single space and FLOAT; an unbracketed name or a
                // different spacing stays FLOAT.
                sbTempTable.Replace("[NEW_SALARY] FLOAT", "[NEW_SALARY] VARCHAR(max)");
                sbTempTable.Replace("[INCREMENT_SALARY] FLOAT", "[INCREMENT_SALARY] VARCHAR(max)");
                sbTempTable.Replace("[OLD_SALARY] FLOAT", "[OLD_SALARY] VARCHAR(max)");
                // Replacing EXTRA_SALARY10 to 12 before EXTRA_SALARY1 does not matter here,
                // because the closing bracket in each pattern already keeps "[EXTRA_SALARY1]
                // FLOAT" from matching inside "[EXTRA_SALARY10] FLOAT".
                sbTempTable.Replace("[EXTRA_SALARY10] FLOAT", "[EXTRA_SALARY10] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY11] FLOAT", "[EXTRA_SALARY11] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY12] FLOAT", "[EXTRA_SALARY12] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY1] FLOAT", "[EXTRA_SALARY1] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY2] FLOAT", "[EXTRA_SALARY2] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY3] FLOAT", "[EXTRA_SALARY3] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY4] FLOAT", "[EXTRA_SALARY4] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY5] FLOAT", "[EXTRA_SALARY5] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY6] FLOAT", "[EXTRA_SALARY6] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY7] FLOAT", "[EXTRA_SALARY7] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY8] FLOAT", "[EXTRA_SALARY8] VARCHAR(max)");
                sbTempTable.Replace("[EXTRA_SALARY9] FLOAT", "[EXTRA_SALARY9] VARCHAR(max)");
                sbTempTable.Replace("[GROSS_PAY] FLOAT", "[GROSS_PAY] VARCHAR(max)");
                sbTempTable.Replace("[OLD_SALARY] FLOAT", "[OLD_SALARY] VARCHAR(max)");
                sbTempTable.Replace("[INCREMENT_AMT] FLOAT", "[INCREMENT_AMT] VARCHAR(max)");
                sbTempTable.Replace("[BASE_WAGE] FLOAT", "[BASE_WAGE] VARCHAR(max)");
                // "[AMT] FLOAT" and "[TAMT] FLOAT" are distinct patterns, since the bracket before
                // AMT keeps "[AMT]" from occurring inside "[TAMT]".
                sbTempTable.Replace("[AMT] FLOAT", "[AMT] VARCHAR(max)");
                sbTempTable.Replace("[TAMT] FLOAT", "[TAMT] VARCHAR(max)");
            }
            // CreateTempTable is always replaced with the uppercased builder text, so the caller
            // gets an uppercased script back even when no flag is set and nothing else changed.
            // Any mixed-case names or string literals inside the script are uppercased as well.
            CreateTempTable = sbTempTable.ToString();
        }
        #endregion

    }
}
