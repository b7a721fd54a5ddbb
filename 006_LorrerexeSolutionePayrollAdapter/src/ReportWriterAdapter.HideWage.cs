/*
 * Masks salary and pay amounts in generated report SQL according to a flag read from the session
 * token. The select text arrives in Temp and is edited through a StringBuilder. Under flag "Y",
 * each listed decrypted wage expression becomes the literal '**********' for everyone. Under flag
 * "Q", when a transaction flag is also in session, each expression becomes a per-row subquery that
 * masks only employees picked out by WQuery and shows everyone else's amount as text; a bare
 * column name from the outer select over TEMP becomes a masked per-employee sum. Last, the CREATE
 * TABLE text in CreateTempTable is uppercased and its FLOAT wage columns are retyped as
 * VARCHAR(max), and both results go back through the ref parameters.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.PayrollScript;
using System.Web.Script.Serialization;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Xml.Xsl;
using static System.Net.Mime.MediaTypeNames;
using Aspose.Cells;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        

        /// <summary>
        /// Masking is plain text substitution, not SQL parsing. Each StringBuilder.Replace is
        /// ordinal and case-sensitive and changes every occurrence of its pattern. A pattern that
        /// is absent leaves the text as it was. Temp and CreateTempTable are reassigned on every
        /// call that gets past the setup, whatever the flag. WQuery is only read and is spliced
        /// verbatim into IN( ) clauses, so it must already be SQL that an IN list accepts. The
        /// method needs a live ASP.NET request with session state, because it reads
        /// HttpContext.Current directly.
        /// </summary>
        public void HideWage(ref string CreateTempTable, ref string Temp, ref string WQuery)
        {
            // Reads the masking mode from the EPayrollToken held in session. A missing token or an
            // empty SIsWageHIde gives "", which matches neither branch below, so Temp comes back
            // with the same content. The tests are exact and case-sensitive, so "y" or " Y" also
            // falls through. The session entry must really be an EPayrollToken, or the cast throws
            // InvalidCastException.
            string value1 = System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            // Every edit to the select text goes into this builder. Temp itself is reassigned only
            // from the builder, once inside the Q branch and once at the end, so any test on Temp
            // reads whatever was last assigned to it.
            StringBuilder newTemp = new StringBuilder(Temp);
            // Uppercased once here, so the "[NAME] FLOAT" searches at the end match however the
            // caller cased its column and type names. A null CreateTempTable throws here, before
            // any other work is done.
            StringBuilder newCreateTempTable = new StringBuilder(CreateTempTable.ToUpper());
          
           
            // Flag "Y" hides every listed amount for every employee with no per-employee test.
            // WQuery and the session's iTrxFlag play no part in this branch. Each constant is ten
            // asterisks in single quotes, so it reaches SQL as a string literal.
            if (value1 == "Y")
            {
                // HIDE FOR REPORT

                newTemp.Replace(DecryptColumn("EMP_PROS.NEW_SALARY ", "EMP_PROS"), "'**********'");
                // The search text is whatever DecryptColumn yields for the exact argument,
                // trailing space included. The arguments here differ on that point
                // (INCREMENT_SALARY has none), so each call matches only expressions built from
                // the same argument text.
                newTemp.Replace(DecryptColumn("EMPSERV.NEW_SALARY ", "EMPSERV"), "'**********'");
                // In this list, INCREMENT_SALARY is taken only from EMPSERV. The EMP_PROS
                // counterpart searched further down is INCREMENT_AMT.
                newTemp.Replace(DecryptColumn("EMPSERV.INCREMENT_SALARY", "EMPSERV"), "'**********'");
                newTemp.Replace(DecryptColumn("EMPSERV.OLD_SALARY ", "EMPSERV"), "'**********'");


                // EXTRA_SALARY10–12 are replaced before EXTRA_SALARY1–9. Each Replace runs over
                // the text left by the ones before it. If the text for EXTRA_SALARY1 were a prefix
                // of the text for EXTRA_SALARY10, this order keeps the shorter pattern from
                // cutting into the longer expression first.
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY10 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY11 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY12 ", "EMP_PROS"), "'**********'");
                // EXTRA_SALARY1–9 follow, each masked with the same quoted constant as the rest of
                // this branch.
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY1 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY2 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY3 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY4 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY5 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY6 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY7 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY8 ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY9 ", "EMP_PROS"), "'**********'");


                // GROSS_PAY, OLD_SALARY and INCREMENT_AMT of EMP_PROS in their bare decrypted
                // form; the wrapped forms of these columns follow.
                newTemp.Replace(DecryptColumn("EMP_PROS.GROSS_PAY ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.OLD_SALARY ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.INCREMENT_AMT ", "EMP_PROS"), "'**********'");
                // These four patterns wrap the decrypted value in CAST(COALESCE(..., 0) AS
                // DECIMAL(18,2)), and the whole wrapper is swapped for the mask. Replacing only
                // the inner value would leave '**********' inside a numeric CAST. They run after
                // the bare patterns, so if an earlier bare pattern already matched the inner
                // expression, the wrapper text is gone and these find nothing.
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.NEW_SALARY", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.INCREMENT_AMT", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.GROSS_PAY", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.OLD_SALARY", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");


                
                // Repeats the list above for the bracketed spelling, for example
                // EMP_PROS.[GROSS_PAY]. Each spelling is passed to DecryptColumn and searched on
                // its own, with the same trailing-space variations as the plain pass.
                newTemp.Replace(DecryptColumn("EMP_PROS.[NEW_SALARY] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMPSERV.[NEW_SALARY] ", "EMPSERV"), "'**********'");
                newTemp.Replace(DecryptColumn("EMPSERV.[INCREMENT_SALARY]", "EMPSERV"), "'**********'");
                newTemp.Replace(DecryptColumn("EMPSERV.[OLD_SALARY] ", "EMPSERV"), "'**********'");


                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY10] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY11] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY12] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY1] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY2] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY3] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY4] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY5] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY6] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY7] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY8] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY9] ", "EMP_PROS"), "'**********'");


                // Bracketed GROSS_PAY, OLD_SALARY and INCREMENT_AMT in bare form, ahead of their
                // wrapped forms, as in the plain pass.
                newTemp.Replace(DecryptColumn("EMP_PROS.[GROSS_PAY] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[OLD_SALARY] ", "EMP_PROS"), "'**********'");
                newTemp.Replace(DecryptColumn("EMP_PROS.[INCREMENT_AMT] ", "EMP_PROS"), "'**********'");
                // Bracketed counterparts of the CAST(COALESCE) wrappers, each replaced whole by
                // the mask, like the plain ones.
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[NEW_SALARY]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[INCREMENT_AMT]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[GROSS_PAY]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");
                newTemp.Replace("CAST(COALESCE(" + DecryptColumn("EMP_PROS.[OLD_SALARY]", "EMP_PROS") + ", 0) AS DECIMAL(18,2))", "'**********'");

            }
            else if (value1 == "Q")
            {
               
                // The flag's value is never inspected; any non-blank content turns the
                // per-expression rewrite on. The null and empty test runs before Trim, so a
                // whitespace-only value such as "  " passes that test, becomes "" after trimming,
                // and is then treated as absent.
                string iTrxFlag = (System.Web.HttpContext.Current.Session["iTrxFlag"] != null && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["iTrxFlag"].ToString())) ? System.Web.HttpContext.Current.Session["iTrxFlag"].ToString().Trim() : "";

                // Without a transaction flag, the per-expression rewrite is skipped. The
                // single-column check below still runs, against the Temp the caller passed in.
                if (!string.IsNullOrEmpty(iTrxFlag))
                {
                    

                    // Each decrypted amount becomes a scalar subquery without FROM. It yields
                    // '**********' when EMPLOYEE.EMP_NO is non-empty and in the WQuery set.
                    // Otherwise it yields the same decrypted value converted to DECIMAL(10,2) and
                    // then to VARCHAR, so both CASE arms are text. A NULL EMP_NO makes the WHEN
                    // test unknown and takes the ELSE arm. The WHERE ties the row to the outer
                    // EMP_PROS and EMPLOYEE, so both must be in scope in the outer query. When
                    // their EMP_NO values differ, the subquery returns NULL.
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY10 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT(DECIMAL (10,2), " + DecryptColumn("EMP_PROS.EXTRA_SALARY10", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY11 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY11", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY12 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY12", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    // The replacement still contains the decrypt expression it replaces.
                    // StringBuilder.Replace does not rescan what it inserts within one call, so
                    // this does not loop. Every later call in this list, though, searches the
                    // whole builder, inserted text included. EMPSERV subqueries correlate on
                    // EMPSERV.EMP_NO rather than EMP_PROS.
                    newTemp.Replace(DecryptColumn("EMPSERV.NEW_SALARY", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.NEW_SALARY", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    // NEW_SALARY is searched for both EMPSERV and EMP_PROS, each subquery
                    // correlating on its own table's EMP_NO.
                    newTemp.Replace(DecryptColumn("EMP_PROS.NEW_SALARY", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.NEW_SALARY", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY1 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY1", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY2 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY2", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY3 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY3", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY4 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY4", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY5 ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY5", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    // From EXTRA_SALARY6 on, the search and the value inside ELSE come from the
                    // same argument. For EXTRA_SALARY1–5 and 10–12, the search argument ends with
                    // a space and the ELSE argument does not, so the two DecryptColumn results may
                    // differ.
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY6", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY6", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY7", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY7", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY8", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY8", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.EXTRA_SALARY9", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.EXTRA_SALARY9", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    // DECIMAL(10,2) keeps two decimals and holds at most 99,999,999.99, so a
                    // larger amount raises an arithmetic overflow when the query runs. Example:
                    // 1234.5 for an employee not in WQuery shows as '1234.50'.
                    newTemp.Replace(DecryptColumn("EMP_PROS.GROSS_PAY", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.GROSS_PAY", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.OLD_SALARY", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.OLD_SALARY", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.INCREMENT_AMT", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.INCREMENT_AMT", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    // EMPSERV increment and old salary close the plain pass; both correlate
                    // through EMPSERV.EMP_NO.
                    newTemp.Replace(DecryptColumn("EMPSERV.INCREMENT_SALARY", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.INCREMENT_SALARY", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMPSERV.OLD_SALARY", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.OLD_SALARY", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");


                    // Same rewrite for bracketed spellings. It runs after the plain pass, on the
                    // builder that already holds the plain-pass subqueries.
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY10] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT(DECIMAL (10,2), " + DecryptColumn("EMP_PROS.[EXTRA_SALARY10]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY11] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY11]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY12] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY12]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    // Bracketed NEW_SALARY is searched for EMPSERV before EMP_PROS, in the same
                    // order as the plain pass.
                    newTemp.Replace(DecryptColumn("EMPSERV.[NEW_SALARY]", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.[NEW_SALARY]", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[NEW_SALARY]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[NEW_SALARY]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY1] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY1]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY2] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY2]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY3] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY3]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY4] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY4]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY5] ", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY5]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY6]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY6]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY7]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY7]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY8]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY8]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[EXTRA_SALARY9]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[EXTRA_SALARY9]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[GROSS_PAY]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[GROSS_PAY]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[OLD_SALARY]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[OLD_SALARY]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMP_PROS.[INCREMENT_AMT]", "EMP_PROS"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMP_PROS.[INCREMENT_AMT]", "EMP_PROS") + ") AS VARCHAR) END WHERE EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMPSERV.[INCREMENT_SALARY]", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.[INCREMENT_SALARY]", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");
                    newTemp.Replace(DecryptColumn("EMPSERV.[OLD_SALARY]", "EMPSERV"), "(SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN( " + WQuery + ") THEN '**********' ELSE CAST (CONVERT (DECIMAL (10,2)," + DecryptColumn("EMPSERV.[OLD_SALARY]", "EMPSERV") + ") AS VARCHAR) END WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO)");




                   
                    // After this assignment, a rewritten select list is far longer than 17
                    // characters, so it does not take the single-column branch below. newTemp is
                    // kept, not rebuilt, so these edits carry on to the final assignment.
                    Temp = newTemp.ToString();
                }
                // A Temp shorter than 17 characters, or exactly "[INCREMENT_SALARY]", is taken to
                // be a single column name from the
                // outer select over TEMP, not a full select list. For example "EXTRA_SALARY10" is
                // 14 characters and "[GROSS_PAY]" is 11. This check reads Temp after any
                // reassignment inside the iTrxFlag branch. The name is swapped for a correlated
                // subquery that sums the employee's rows in TEMP.
                if (Temp.Length < 17 || Temp == "[INCREMENT_SALARY]")
                {
                    // Else-if chain, where the first match wins. NEW_SALARY, EXTRA_SALARY1–12 and
                    // their bracketed forms must match exactly. GROSS_PAY, OLD_SALARY,
                    // INCREMENT_AMT and INCREMENT_SALARY match by Contains: plain forms first and
                    // only when no bracket is present, then the bracketed ones.
                    // "[INCREMENT_SALARY]" is 18 characters, hence its exception. Example: Temp
                    // "EXTRA_SALARY3" becomes a subquery over TEMP T1 summing EXTRA_SALARY3 for
                    // rows sharing the outer EMPCODE. Rows of 100 and 150 give '250.00', and a
                    // NULL sum gives '0.00'. Employees in WQuery get '**********'. An unmatched
                    // name such as "EMP_NO" is left unchanged.
                    if (Temp.ToString() == "NEW_SALARY")
                        newTemp.Replace("NEW_SALARY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                             "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.NEW_SALARY)),0) AS VARCHAR) END " +
                                                             "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) " + Temp);

                    else if (Temp.ToString() == "EXTRA_SALARY1")
                        newTemp.Replace("EXTRA_SALARY1", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                             "CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM(T1.EXTRA_SALARY1)),0) AS VARCHAR) END " +
                                                             "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY1'");

                    else if (Temp.ToString() == "EXTRA_SALARY2")
                        newTemp.Replace("EXTRA_SALARY2", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY2)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY2'");

                    else if (Temp.ToString() == "EXTRA_SALARY3")
                        newTemp.Replace("EXTRA_SALARY3", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY3)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY3'");

                    else if (Temp.ToString() == "EXTRA_SALARY4")
                        newTemp.Replace("EXTRA_SALARY4", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY4)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY4'");

                    else if (Temp.ToString() == "EXTRA_SALARY5")
                        newTemp.Replace("EXTRA_SALARY5", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY5)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY5'");

                    else if (Temp.ToString() == "EXTRA_SALARY6")
                        newTemp.Replace("EXTRA_SALARY6", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY6)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY6'");

                    else if (Temp.ToString() == "EXTRA_SALARY7")
                        newTemp.Replace("EXTRA_SALARY7", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY7)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY7'");

                    else if (Temp.ToString() == "EXTRA_SALARY8")
                        newTemp.Replace("EXTRA_SALARY8", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY8)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY8'");

                    else if (Temp.ToString() == "EXTRA_SALARY9")
                        newTemp.Replace("EXTRA_SALARY9", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY9)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY9'");

                    else if (Temp.ToString() == "EXTRA_SALARY10")
                        newTemp.Replace("EXTRA_SALARY10", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), " +
                                                               "SUM(T1.EXTRA_SALARY10)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY10'");

                    else if (Temp.ToString() == "EXTRA_SALARY11")
                        newTemp.Replace("EXTRA_SALARY11", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), " +
                                                               "SUM(T1.EXTRA_SALARY11)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                               "WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY11'");

                    else if (Temp.ToString() == "EXTRA_SALARY12")
                        newTemp.Replace("EXTRA_SALARY12", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), " +
                                                               "SUM(T1.EXTRA_SALARY12)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                               "WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY12'");

                    else if (Temp.Contains("GROSS_PAY") && !Temp.Contains("[GROSS_PAY]"))
                        newTemp.Replace("GROSS_PAY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), " +
                                                               "SUM(T1.GROSS_PAY)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                               "WHERE T1.EMPCODE=TEMP.EMPCODE) 'GROSS_PAY'");

                    else if (Temp.Contains("OLD_SALARY") && !Temp.Contains("[OLD_SALARY]"))
                        newTemp.Replace("OLD_SALARY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), " +
                                                              "SUM(T1.OLD_SALARY)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                              "WHERE T1.EMPCODE=TEMP.EMPCODE) 'OLD_SALARY'");

                    else if (Temp.Contains("INCREMENT_AMT") && !Temp.Contains("[INCREMENT_AMT]"))
                        newTemp.Replace("INCREMENT_AMT", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                              "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.INCREMENT_AMT)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                              "WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_AMT'");

                    else if (Temp.Contains("INCREMENT_SALARY") && !Temp.Contains("[INCREMENT_SALARY]"))
                        newTemp.Replace("INCREMENT_SALARY", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                              "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.INCREMENT_SALARY)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                              "WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_SALARY'");

                    else if (Temp.ToString() == "[NEW_SALARY]")
                        newTemp.Replace("[NEW_SALARY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.NEW_SALARY)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) " + Temp);

                    else if (Temp.ToString() == "[EXTRA_SALARY1]")
                        newTemp.Replace("[EXTRA_SALARY1]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                             "CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM(T1.EXTRA_SALARY1)),0) AS VARCHAR) END " +
                                                             "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY1'");

                    else if (Temp.ToString() == "[EXTRA_SALARY2]")
                        newTemp.Replace("[EXTRA_SALARY2]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY2)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY2'");

                    else if (Temp.ToString() == "[EXTRA_SALARY3]")
                        newTemp.Replace("[EXTRA_SALARY3]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY3)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY3'");

                    else if (Temp.ToString() == "[EXTRA_SALARY4]")
                        newTemp.Replace("[EXTRA_SALARY4]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2),SUM(T1.EXTRA_SALARY4)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY4'");

                    else if (Temp.ToString() == "[EXTRA_SALARY5]")
                        newTemp.Replace("[EXTRA_SALARY5]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY5)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY5'");

                    else if (Temp.ToString() == "[EXTRA_SALARY6]")
                        newTemp.Replace("[EXTRA_SALARY6]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY6)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY6'");

                    else if (Temp.ToString() == "[EXTRA_SALARY7]")
                        newTemp.Replace("[EXTRA_SALARY7]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY7)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY7'");

                    else if (Temp.ToString() == "[EXTRA_SALARY8]")
                        newTemp.Replace("[EXTRA_SALARY8]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY8)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY8'");

                    else if (Temp.ToString() == "[EXTRA_SALARY9]")
                        newTemp.Replace("[EXTRA_SALARY9]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE " +
                                                               "CAST(COALESCE(CONVERT (DECIMAL (18,2), SUM(T1.EXTRA_SALARY9)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY9'");

                    else if (Temp.ToString() == "[EXTRA_SALARY10]")
                        newTemp.Replace("[EXTRA_SALARY10]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT " +
                                                                "(DECIMAL (18,2), SUM(T1.EXTRA_SALARY10)),0) AS VARCHAR) END " +
                                                               "FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY10'");

                    else if (Temp.ToString() == "[EXTRA_SALARY11]")
                        newTemp.Replace("[EXTRA_SALARY11]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT" +
                                                                "(DECIMAL (18,2), SUM(T1.EXTRA_SALARY11)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                               "WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY11'");

                    else if (Temp.ToString() == "[EXTRA_SALARY12]")
                        newTemp.Replace("[EXTRA_SALARY12]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT" +
                                                                "(DECIMAL (18,2), SUM(T1.EXTRA_SALARY12)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                               "WHERE T1.EMPCODE=TEMP.EMPCODE) 'EXTRA_SALARY12'");

                    else if (Temp.Contains("GROSS_PAY"))
                        newTemp.Replace("[GROSS_PAY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT (DECIMAL (18,2), " +
                                                               "SUM(T1.GROSS_PAY)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                               "WHERE T1.EMPCODE=TEMP.EMPCODE) 'GROSS_PAY'");

                    else if (Temp.Contains("OLD_SALARY"))
                        newTemp.Replace("[OLD_SALARY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT " +
                                                              "(DECIMAL (18,2), SUM(T1.OLD_SALARY)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                              "WHERE T1.EMPCODE=TEMP.EMPCODE) 'OLD_SALARY'");

                    else if (Temp.Contains("INCREMENT_AMT"))
                        newTemp.Replace("[INCREMENT_AMT]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT " +
                                                              "(DECIMAL (18,2), SUM(T1.INCREMENT_AMT)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                              "WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_AMT'");

                    else if (Temp.Contains("[INCREMENT_SALARY]"))
                        newTemp.Replace("[INCREMENT_SALARY]", "(SELECT CASE WHEN TEMP.EMP_NO <> '' AND TEMP.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT " +
                                                              "(DECIMAL (18,2), SUM(T1.INCREMENT_SALARY)),0) AS VARCHAR) END FROM TEMP T1 " +
                                                              "WHERE T1.EMPCODE=TEMP.EMPCODE) 'INCREMENT_SALARY'");
                }
            }




            // Runs for every flag value. When no branch edited the builder, Temp gets back the
            // content it came in with. In the Q branch, this also picks up the single-column
            // rewrite, made after the earlier assignment.
            Temp = newTemp.ToString();

            // CreateTempTable cannot be null here, because the ToUpper at the start would already
            // have thrown, so this test only skips an empty string. The retyping below runs for
            // any flag value, not only "Y" or "Q".
            if (!string.IsNullOrEmpty(CreateTempTable.ToString()))
            {
                // Retypes wage columns from FLOAT to VARCHAR(max) so TEMP can hold the text the
                // rewritten select produces: the mask and amounts cast to VARCHAR. Only the exact
                // "[NAME] FLOAT" spelling with one space matches; an unbracketed name or another
                // numeric type is left alone. Example: "[GROSS_PAY] FLOAT NULL" becomes
                // "[GROSS_PAY] VARCHAR(max) NULL".
                newCreateTempTable.Replace("[NEW_SALARY] FLOAT", "[NEW_SALARY] VARCHAR(max)");
                newCreateTempTable.Replace("[INCREMENT_SALARY] FLOAT", "[INCREMENT_SALARY] VARCHAR(max)");
                newCreateTempTable.Replace("[OLD_SALARY] FLOAT", "[OLD_SALARY] VARCHAR(max)");
                // Because of the closing bracket, "[EXTRA_SALARY1] FLOAT" cannot match inside
                // "[EXTRA_SALARY10] FLOAT", so the order of these calls does not change the
                // result.
                newCreateTempTable.Replace("[EXTRA_SALARY10] FLOAT", "[EXTRA_SALARY10] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY11] FLOAT", "[EXTRA_SALARY11] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY12] FLOAT", "[EXTRA_SALARY12] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY1] FLOAT", "[EXTRA_SALARY1] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY2] FLOAT", "[EXTRA_SALARY2] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY3] FLOAT", "[EXTRA_SALARY3] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY4] FLOAT", "[EXTRA_SALARY4] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY5] FLOAT", "[EXTRA_SALARY5] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY6] FLOAT", "[EXTRA_SALARY6] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY7] FLOAT", "[EXTRA_SALARY7] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY8] FLOAT", "[EXTRA_SALARY8] VARCHAR(max)");
                newCreateTempTable.Replace("[EXTRA_SALARY9] FLOAT", "[EXTRA_SALARY9] VARCHAR(max)");
                newCreateTempTable.Replace("[GROSS_PAY] FLOAT", "[GROSS_PAY] VARCHAR(max)");
                newCreateTempTable.Replace("[OLD_SALARY] FLOAT", "[OLD_SALARY] VARCHAR(max)");
                newCreateTempTable.Replace("[INCREMENT_AMT] FLOAT", "[INCREMENT_AMT] VARCHAR(max)");
            }
            // Reassigned on every call that gets this far, so the caller receives uppercased text
            // even when no FLOAT column matched. Only the inserted "max" stays lowercase.
            CreateTempTable = newCreateTempTable.ToString();
        }
    }
}
