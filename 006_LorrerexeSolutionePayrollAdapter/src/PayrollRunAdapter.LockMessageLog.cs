/*
 * Reads payroll period lock flags, writes and reads validation messages in MESSAGELOG, masks
 * strings and starts a SQL Server full backup. The lock checks each read one value from
 * COMPANIES_COUNTRIES_LOCK or YTDEMPL and report true only when that value, trimmed and
 * upper-cased, is "TRUE"; any exception gives false. The validation checks select offending rows,
 * then insert one MESSAGELOG row per offending row, reusing one parameter dictionary whose MSG
 * entry is overwritten on each pass. The GetMessageLogCount and GetMessageLog overloads read those
 * rows back grouped on the message columns, so identical messages collapse into one row. The
 * overloads taking an ID see only rows whose ID is above it. All queries go through DB, with
 * DB.GetParamSyntax() placed in front of each named parameter.
 */
using System;

using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {

        /// <summary>
        /// Returns every lock row for one country across the twelve periods of iYear, for one
        /// company or for all companies, limited to companies that have employees matching sUQuery.
        /// For a year Y the period list is 'Y01', 'Y02' … 'Y12', so LOCKPERIOD must be stored as
        /// year followed by a two-digit month.
        /// </summary>
        public DataTable GetLockPeriodValue(string sCompanyCode, string sCountry, int iYear, string sUQuery)
        {
            // This method query COMPANIES_COUNTRIES_LOCK table to get list of lock status records. 
            DataTable dtRecord = new DataTable();
            // sCondition collects the quoted IN-list items, which are built from the int year, so
            // no caller text enters this part of the SQL.
            string sCondition = string.Empty;
            // The loop runs exactly twelve times, once per month; PadLeft turns 1 into "01" and
            // keeps 12 as "12".
            for (int iCounter = 1; iCounter <= 12; iCounter++)
            {
                // The last item gets no trailing comma, so the IN list closes cleanly, as in
                // '…11', '…12' ).
                if (iCounter == 12)
                    sCondition = sCondition + "'" + iYear.ToString() + iCounter.ToString().PadLeft(2, '0') + "' ";
                else
                    sCondition = sCondition + "'" + iYear.ToString() + iCounter.ToString().PadLeft(2, '0') + "', ";
            }

            // Both keys are added in both branches; the ALL query below references only COUNTRY,
            // so the COMPANY_CODE entry is simply not used there.
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("COMPANY_CODE", sCompanyCode);
            LocalSqlParam.Add("COUNTRY", sCountry);
            // The "ALL" test is exact and case-sensitive here, unlike the bool overload, which
            // trims and upper-cases. sUQuery is pasted after "EMP_NO IS NOT NULL" inside the
            // EMPLOYEE subquery, so it must be empty or start with a connector such as AND.
            if (sCompanyCode != "ALL")
                DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY  AND LOCKPERIOD IN ( " + sCondition + " ) AND COMPANY_CODE IN (SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sUQuery + ") ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ", false, ref dtRecord, LocalSqlParam);
            else
                DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY  AND LOCKPERIOD IN ( " + sCondition + " ) AND COMPANY_CODE IN (SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sUQuery + ") ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ", false, ref dtRecord, LocalSqlParam);

            // The table may be empty; when rows exist they are ordered by company, country and
            // period.
            return dtRecord;
        }

        /// <summary>
        /// This method find LOCK status per company
        /// </summary>
        /// <param name="sCOMPANYCODE">A mandatory COMPANYCODE parameter</param>
        /// <param name="sCOUNTRY">A mandatory COUNTRY parameter</param>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <returns></returns>
        public bool GetLockPeriodValue(string sCOMPANYCODE, string sCOUNTRY, string sPERIOD, string sEMPCODE)
        {
            // false is what comes back for a blank company code, for "NONE", for any other
            // unmatched code, for a missing row, and for any lock value other than TRUE.
            bool bResult = false;
            string sValue = string.Empty;
            string sText = string.Empty;

            // EMP_NO is used only by the ALL branch, which finds the company through the employee
            // record.
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("COMPANY_CODE", sCOMPANYCODE);
            LocalSqlParam.Add("COUNTRY", sCOUNTRY);
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("EMP_NO", sEMPCODE);

            try
            {
                // Trim and ToUpper make " all " and "None" count as the special codes. Any other
                // non-blank code is looked up directly as a company.
                if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() != "ALL" && sCOMPANYCODE.Trim().ToUpper() != "NONE")  
                {
                    // sValue is filled by reference. If it stays null or empty, for example
                    // because no row matched, bResult stays false.
                    DB.ExecuteScalar("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD;", false, ref sValue, LocalSqlParam);

                    // The lock column is compared as text: "true " gives true, while "1" or "Y"
                    // give false.
                    if (!string.IsNullOrEmpty(sValue) && sValue.Trim().ToUpper() == "TRUE")
                        bResult = true;
                }
                else if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() == "ALL")
                {
                    // For ALL, the lock row is joined to EMPLOYEE on COMPANYCODE. The answer
                    // therefore comes from the company of employee sEMPCODE for this period and
                    // country.
                    DB.ExecuteScalar("SELECT C.LOCK FROM EMPLOYEE E, COMPANIES_COUNTRIES_LOCK C WHERE C.COMPANY_CODE = E.COMPANYCODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY;", false, ref sValue, LocalSqlParam);

                    if (!string.IsNullOrEmpty(sValue) && sValue.Trim().ToUpper() == "TRUE")
                        bResult = true;
                }
            }
            catch
            {
                // Any database error is reported as unlocked, so callers cannot tell a failure
                // apart from a period that is not locked.
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// This method find LOCK status per employee
        /// </summary>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sEMPCODE">A mandatory EMPCODE parameter</param>
        /// <returns></returns>
        public bool GetLockPeriodValueByEmpNo(string sCYCLE, string sPERIOD, string sEMPCODE)
        {
            // Checks the per-employee lock flag in YTDEMPL for one cycle, period and employee,
            // separately from the company-level table.
            bool bResult = false;
            string sValue = string.Empty;

            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("EMP_NO", sEMPCODE);

            try
            {
                // The CYCLE placeholder is built with DB.GetsIntTypeSyntax() while EMP_NO and
                // PERIOD use DB.GetParamSyntax(). The names after each prefix must still match the
                // dictionary keys added above.
                DB.ExecuteScalar("SELECT IS_LOCK FROM YTDEMPL WHERE CYCLE = " + DB.GetsIntTypeSyntax() + "CYCLE AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO AND PERIOD=" + DB.GetParamSyntax() + "PERIOD" , false, ref sValue, LocalSqlParam);

                // As with the company checks, only a value that reads TRUE after trimming and
                // upper-casing counts as locked.
                if (!string.IsNullOrEmpty(sValue) && sValue.Trim().ToUpper() == "TRUE")
                    bResult = true;
            }
            catch
            {
                // Exceptions are swallowed and reported as not locked.
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// This method find LOCK status per company
        /// </summary>
        /// <param name="sCOUNTRY">A mandatory COUNTRY parameter</param>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <returns></returns>
        public bool GetLockPeriodForClearPayroll(string sCOUNTRY, string sPERIOD)
        {
            // Checks the lock for a country and period with no company filter, so rows from every
            // company in that country match the query.
            bool bResult = false;
            string sValue = string.Empty;
            string sText = string.Empty;

            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("COUNTRY", sCOUNTRY);
            LocalSqlParam.Add("PERIOD", sPERIOD);

            try
            {
                // Only one value is read back even when several companies match, so the result
                // reflects a single row, not all of them.
                DB.ExecuteScalar("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD;", false, ref sValue, LocalSqlParam);

                if (!string.IsNullOrEmpty(sValue) && sValue.Trim().ToUpper() == "TRUE")
                    bResult = true;
            }
            catch
            {
                // Errors again yield false.
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// This method gets number of EMP nos whose BANK Percentage is greater than 100% and logs them
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public int GetMessageLogBankCheck(string sPERIOD, string sCYCLE, string sTRANSTYPE, string sPAGE)
        {
            // Returns the number of employees whose bank split percentages add up to more than
            // 100, and logs one MESSAGELOG row, with TABLE_NAME 'EMP_BNK', for each of them.
            int iNoOfMsgLog = 0;
            string sSQL = string.Empty;
            DataTable dtTable = new DataTable();
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            LocalSqlParam.Add("MSG", "");
            LocalSqlParam.Add("PAGE", sPAGE);
            // TRANSTAMP is taken once, so every row logged by this call carries the same
            // timestamp.
            LocalSqlParam.Add("TRANSTAMP", System.DateTime.Now);

            try
            {
                // Check EMP_BNK table for EMP_NO with invalid PERCENT_
                sSQL = "SELECT EMP_NO FROM EMP_BNK GROUP BY EMP_NO HAVING (SUM(COALESCE(PERCENT_, 0))>100) ORDER BY 1 DESC; ";
                // NULL PERCENT_ values count as 0. For example, 60 + 50 = 110 is flagged, while 60
                // + NULL = 60 is not. Rows come back in descending EMP_NO order.
                DB.FillTable(sSQL, false, ref dtTable);
                // The count is fixed before any insert runs, so it still reports every offending
                // employee even if a later insert fails.
                iNoOfMsgLog = (dtTable != null && dtTable.Rows.Count > 0) ? dtTable.Rows.Count : 0;
                // The dtTable null test in the loop condition keeps the loop from dereferencing a
                // null table.
                for (int iCounter = 0; dtTable != null && iCounter < dtTable.Rows.Count; iCounter++)
                {
                    sSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                        DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " +
                        DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMP_BNK', " + DB.GetParamSyntax() + "TRANSTYPE) ";
                    // Only MSG changes between iterations; PAGE, PERIOD, CYCLE, TRANSTYPE and
                    // TRANSTAMP keep the values set above.
                    LocalSqlParam["MSG"] = "EMP_NO: '" + dtTable.Rows[iCounter]["EMP_NO"].ToString().Trim() + " has invalid PERCENT setting value in EMP_BNK table. ";
                    // Each insert runs on its own, so rows already written stay written if a later
                    // one throws.
                    DB.ExecuteNonQuery(sSQL, false, LocalSqlParam);
                }
            }
            catch 
            {
            }
            // If the select throws, 0 is returned; if an insert throws, the full count is returned
            // but the remaining employees are not logged.
            return iNoOfMsgLog;
        }


        /// <summary>
        /// This method gets number of EMP nos whose Employer CPF/EPF Ref value does not match the STATUTORY setting and logs them
        /// </summary>
        /// <param name="sPeriod">A mandatory PERIOD parameter</param>
        /// <param name="sCycle">A mandatory CYCLE parameter</param>
        /// <param name="sCountry">A mandatory COUNTRY parameter</param>
        /// <param name="dtProcessedEmpNo">Optional datatable contain EMP_NO</param>
        /// <returns></returns>
        public int GetMessageLogCPFREFCheck(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            // Compares each employee's employer CPF or EPF account with the company's STATUTORY
            // value, logs mismatches with TABLE_NAME 'EMPLOYEE' and TRANSTYPE 'PROCESS', and
            // returns how many rows it found. Indonesia is matched case-insensitively here and
            // returns 0 before any query runs.
            int iNoOfMsgLog = 0;
            if (sCountry.ToUpper() == "INDONESIA")
                return iNoOfMsgLog;

            string sSQL = string.Empty;
            DataTable dtTable = new DataTable();
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("COUNTRY", sCountry);
            LocalSqlParam.Add("PERIOD", sPeriod);
            LocalSqlParam.Add("CYCLE", sCycle);
            LocalSqlParam.Add("TRANSTYPE", "PROCESS");
            LocalSqlParam.Add("MSG", "");
            LocalSqlParam.Add("PAGE", sPAGE);
            LocalSqlParam.Add("TRANSTAMP", System.DateTime.Now);
            string sProcessedEmpNo = string.Empty;

            // This joins the EMP_NO values into one quoted list, doubling single quotes. Rows "A1"
            // and "B'2" give A1','B''2, which the query wraps as ('A1','B''2'). This runs before
            // the try block, so a row with a null EMP_NO throws out to the caller.
            if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0)
                sProcessedEmpNo = String.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x=>x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

            // These defaults suit Singapore: the STATUTORY TRANSTYPE is CPFACCNO, and the message
            // says CPF.
            string sTransType = "CPFACCNO";
            string sMsg = "Employer CPF A/C#";

            // The country tests from here on are exact and case-sensitive. Only "SINGAPORE" and
            // "MALAYSIA" build a query below.
            if (sCountry == "MALAYSIA")
            {
                sTransType = "CFUND_NO";
                sMsg = "Employer EPF A/C#";
            }
            if(sCountry == "INDONESIA")
            {
                sTransType = "NPWP";
                sMsg = "";
            }
            try
            {
                // The employee's EMPLOYER_CPF_REF is compared with the MAX(TRANSVALUE) of the
                // company's STATUTORY rows. ISNULL turns a missing ref into '', so it is flagged
                // unless that maximum is ''. If the company has no STATUTORY row, the subquery
                // yields NULL and NOT IN (NULL) is never true, so nothing is flagged.
                // sSQLFilterPastYear follows "WHERE 1=1", so it must be empty or begin with AND.
                if (sCountry == "SINGAPORE")
                {
                    sSQL = "SELECT EMP_NO, COMPANY_CODE, EMPLOYER_CPF_REF \r\n"+
                           " FROM EMPLOYEE WHERE 1=1 "+ (sProcessedEmpNo != string.Empty ? " AND EMP_NO IN ('"+ sProcessedEmpNo + "') " :"") +"\r\n" +
                           " "+ sSQLFilterPastYear + "\r\n"+
                           " GROUP BY EMP_NO, COMPANY_CODE, EMPLOYER_CPF_REF \r\n" +
                           " HAVING ISNULL(EMPLOYER_CPF_REF,'') NOT IN (SELECT MAX(TRANSVALUE) FROM STATUTORY WHERE COMPANYCODE=EMPLOYEE.COMPANY_CODE \r\n"+
                           " AND TRANSTYPE='"+ sTransType + "' AND COUNTRY='"+ (!string.IsNullOrEmpty(sCountry) ? sCountry : "SINGAPORE")+"') ";
                }

                // Be cautious with this query: ER_EPF_ACC is fetched from EMP_PAYITEM_MY
                if (sCountry == "MALAYSIA")
                {
                    // The Malaysian account is read from EMP_PAYITEM_MY joined to EMPLOYEE on
                    // EMP_NO. Grouping includes ER_EPF_ACC, so an employee with two different
                    // account values yields two rows. That employee can then be logged and counted
                    // twice.
                    sSQL = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.COMPANY_CODE, ER_EPF_ACC AS EMPLOYER_CPF_REF \r\n" +
                           " FROM EMP_PAYITEM_MY,EMPLOYEE WHERE "+ (sProcessedEmpNo != string.Empty ? "  EMPLOYEE.EMP_NO IN ('"+ sProcessedEmpNo + "') AND " : "") +"\r\n" +
                           " EMP_PAYITEM_MY.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                           " "+ sSQLFilterPastYear + "\r\n" +
                           " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.COMPANY_CODE, ER_EPF_ACC  \r\n" +
                           " HAVING ISNULL(ER_EPF_ACC,'') NOT IN (SELECT MAX(TRANSVALUE) FROM STATUTORY WHERE COMPANYCODE=EMPLOYEE.COMPANY_CODE  \r\n" +
                           " AND TRANSTYPE='" + sTransType + "' AND COUNTRY='" + (!string.IsNullOrEmpty(sCountry) ? sCountry : "SINGAPORE") + "') ";
                }

                // The returned count equals the number of rows this query yields.
                DB.FillTable(sSQL, false, ref dtTable);
                iNoOfMsgLog = (dtTable != null && dtTable.Rows.Count > 0) ? dtTable.Rows.Count : 0;
                for (int iCounter = 0; dtTable != null && iCounter < dtTable.Rows.Count; iCounter++)
                {
                    sSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                        DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " +
                        DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";
                    // Each message names the employee and uses sMsg to show whether the CPF or the
                    // EPF account was checked.
                    LocalSqlParam["MSG"] = "EMP_NO: '" + dtTable.Rows[iCounter]["EMP_NO"].ToString().Trim() + " has invalid "+ sMsg + " account in EMPLOYEE table. ";
                    DB.ExecuteNonQuery(sSQL, false, LocalSqlParam);
                }
            }
            catch
            {
            }

            // Any exception inside the try is swallowed. The value returned is the count reached
            // before the failure, or 0 if the select failed.
            return iNoOfMsgLog;
        }

        /// <summary>
        ///  This method gets invalid RATETYPE setting values from IMPORTTRXDT table
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public bool GetMessageLogAllowanceRateTypeCheck(string sTemplate, string sPERIOD, string sCYCLE, string sTRANSTYPE, string sPAGE)
        {
            // Returns true only when template sTemplate has no ALLOWANCE FREQUENCY field with a
            // blank or NULL RATETYPE. Each such field is logged to MESSAGELOG with TABLE_NAME
            // 'IMPORTTRXDT'.
            bool bResult = true;
            string sSQL = string.Empty;
            DataTable dtTable = new DataTable();
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            LocalSqlParam.Add("MSG", "");
            LocalSqlParam.Add("PAGE", sPAGE);
            LocalSqlParam.Add("TRANSTAMP", System.DateTime.Now);
            Dictionary<string, object> TemplateSqlParam = new Dictionary<string, object>();
            // A null template is sent as an empty string, so the query simply matches no rows and
            // the result is true.
            TemplateSqlParam.Add("TEMPID", sTemplate ?? string.Empty);

            try
            {
                sSQL = "SELECT * FROM IMPORTTRXDT WHERE FIELDCODE = 'FREQUENCY' AND TABLETYPE='ALLOWANCE' AND TEMPID=" + DB.GetParamSyntax() + "TEMPID AND (RATETYPE IS NULL OR RATETYPE = ''); ";
                DB.FillTable(sSQL, false, ref dtTable, TemplateSqlParam);
                // One offending row is enough to make the result false.
                bResult = (dtTable != null && dtTable.Rows.Count > 0) ? false : true;
                for (int iCounter = 0; dtTable != null && iCounter < dtTable.Rows.Count; iCounter++)
                {
                    // DBNull.ToString() returns "", so a NULL PAYCODE falls through to "" in the
                    // message.
                    string sPAYCODE = (dtTable.Rows[iCounter]["PAYCODE"] != null && !string.IsNullOrEmpty(dtTable.Rows[iCounter]["PAYCODE"].ToString())) ?
                        dtTable.Rows[iCounter]["PAYCODE"].ToString().Trim() : "";
                    sSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                        DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " +
                        DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'IMPORTTRXDT', " + DB.GetParamSyntax() + "TRANSTYPE) ";
                    // The template id is written as passed in; a null template appears as an empty
                    // string between the quotes.
                    LocalSqlParam["MSG"] = "Template: '" + sTemplate + "' has invalid RATETYPE(" + sPAYCODE + ") setting value in IMPORTTRXDT table. ";
                    DB.ExecuteNonQuery(sSQL, false, LocalSqlParam);
                }
            }
            catch
            {
                // An exception also gives false, so a failed query looks the same as a template
                // with invalid fields.
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        ///  This method checks invalid FILEDCODE setting values from IMPORTTRXDT table
        ///  which belongs to DYNAMIC template
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public bool GetMessageLogAllowanceDynamicCheck(string sTemplate, string sPERIOD, string sCYCLE, string sTRANSTYPE, string sPAGE)
        {
            // Returns true only when sTemplate has no detail row with a blank or NULL FIELDCODE.
            // The check applies only when the template's header TEMPTYPEID starts with DYNAMIC;
            // templates of any other type always give true.
            bool bResult = true;
            string sSQL = string.Empty;
            DataTable dtTable = new DataTable();
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            LocalSqlParam.Add("MSG", "");
            LocalSqlParam.Add("PAGE", sPAGE);
            LocalSqlParam.Add("TRANSTAMP", System.DateTime.Now);
            Dictionary<string, object> TemplateSqlParam = new Dictionary<string, object>();
            TemplateSqlParam.Add("TEMPID", sTemplate ?? string.Empty);

            try
            {
                // The TEMPTYPEID LIKE 'DYNAMIC%' subquery limits the check to dynamic templates
                // before the TEMPID filter applies.
                sSQL = "SELECT * FROM IMPORTTRXDT IDT WHERE (FIELDCODE = '' OR FIELDCODE IS NULL) AND IDT.TEMPID IN (SELECT TEMPID FROM IMPORTTRXHD WHERE TEMPTYPEID LIKE 'DYNAMIC%') AND IDT.TEMPID=" + DB.GetParamSyntax() + "TEMPID; ";
                DB.FillTable(sSQL, false, ref dtTable, TemplateSqlParam);
                // The pass flag is decided before logging, so a later insert failure changes it
                // only through the catch below.
                bResult = (dtTable != null && dtTable.Rows.Count > 0) ? false : true;
       
                for (int iCounter = 0; dtTable != null && iCounter < dtTable.Rows.Count; iCounter++)
                {
                    string sPAYCODE = (dtTable.Rows[iCounter]["PAYCODE"] != null && !string.IsNullOrEmpty(dtTable.Rows[iCounter]["PAYCODE"].ToString())) ?
                        dtTable.Rows[iCounter]["PAYCODE"].ToString().Trim() : "";
                    sSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                        DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " +
                        DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'IMPORTTRXDT', " + DB.GetParamSyntax() + "TRANSTYPE) ";
                    // PAYCODE is put in the message to identify which detail line of the template
                    // has the blank field code.
                    LocalSqlParam["MSG"] = "Template: '" + sTemplate + "' has blank FIELDCODE (" + sPAYCODE + ") setting value in IMPORTTRXDT table. ";
                    DB.ExecuteNonQuery(sSQL, false, LocalSqlParam);
                }
            }
            catch
            {
                // Failure and invalid settings both return false.
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// This method counts total number of distinct EMPLOYER MESSAGE LOGs
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public int GetMessageLogCount(string sPERIOD, string sCYCLE, string sTRANSTYPE, int iMessageLogID)
        {
            // Counts distinct message groups for a period, cycle and transaction type among rows
            // with ID above iMessageLogID. The grouping leaves out TRANSTAMP and ID, so the same
            // message logged twice counts as 1.
            int iCount = 0;
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            LocalSqlParam.Add("ID", iMessageLogID);
            DataTable dtMessageLog = new DataTable();
            try
            {
                // The strict ID > comparison excludes the row whose ID equals iMessageLogID
                // itself.
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND ID > " + DB.GetParamSyntax() + "ID GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dtMessageLog, LocalSqlParam);
                iCount = dtMessageLog.Rows.Count;
            }
            catch
            {
                // An error returns 0, which is the same value as finding no messages.
                iCount = 0;
            }
            return iCount;
        }

        /// <summary>
        /// This method counts total number of distinct EMPLOYER MESSAGE LOGs
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public int GetMessageLogCount(string sPERIOD, string sCYCLE, string sTRANSTYPE)
        {
            // This overload has no ID filter, so distinct messages from every earlier run of the
            // same period, cycle and type are counted together.
            int iCount = 0;
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            DataTable dtMessageLog = new DataTable();
            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dtMessageLog, LocalSqlParam);
                iCount = dtMessageLog.Rows.Count;
            }
            catch
            {
                iCount = 0;
            }
            return iCount;
        }

        /// <summary>
        /// This method counts total number of distinct EMPLOYER MESSAGE LOGs
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public int GetMessageLogCount(string sPERIOD, string sCYCLE, string sTRANSTYPE, string sTABLE_NAME)
        {
            // This overload also filters on TABLE_NAME, which the checks above set to 'EMP_BNK',
            // 'EMPLOYEE' or 'IMPORTTRXDT'.
            int iCount = 0;
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            LocalSqlParam.Add("TABLE_NAME", sTABLE_NAME);
            DataTable dtMessageLog = new DataTable();
            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND TABLE_NAME=" + DB.GetParamSyntax() + "TABLE_NAME GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dtMessageLog, LocalSqlParam);
                iCount = dtMessageLog.Rows.Count;
            }
            catch
            {
                iCount = 0;
            }
            return iCount;
        }

        /// <summary>
        /// This method finds all EMPLOYER MESSAGE LOGs
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public DataTable GetMessageLog(string sPERIOD, string sCYCLE, string sTRANSTYPE, int iMessageLogID, bool Trans = false)
        {
            // Returns the distinct message groups with ID above iMessageLogID, each with MAX(ID)
            // aliased as ID, which is the newest row id in that group. Trans is handed to
            // FillTable as its second argument, where every other call in this class passes false.
            DataTable dtMessageLog = new DataTable();
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            LocalSqlParam.Add("ID", iMessageLogID);
            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE, MAX(ID) ID  FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND ID > " + DB.GetParamSyntax() + "ID GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", Trans, ref dtMessageLog, LocalSqlParam);
            }
            catch
            {
                // On error this returns null instead of an empty table, so callers must check for
                // null as well as for zero rows.
                dtMessageLog = null;
            }
            return dtMessageLog;
        }

        /// <summary>
        /// This method finds all EMPLOYER MESSAGE LOGs
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public DataTable GetMessageLog(string sPERIOD, string sCYCLE, string sTRANSTYPE)
        {
            // This overload has the same grouping and the MAX(ID) column, with no ID lower bound.
            DataTable dtMessageLog = new DataTable();
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE, MAX(ID) ID FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dtMessageLog, LocalSqlParam);
            }
            catch
            {
                // A null return means the query failed; an empty table means nothing was logged.
                dtMessageLog = null;
            }
            return dtMessageLog;
        }

        /// <summary>
        /// This method finds all EMPLOYER MESSAGE LOGs
        /// </summary>
        /// <param name="sPERIOD">A mandatory PERIOD parameter</param>
        /// <param name="sCYCLE">A mandatory CYCLE parameter</param>
        /// <param name="sTRANSTYPE">A mandatory TRANSTYPE parameter</param>
        /// <returns></returns>
        public DataTable GetMessageLog(string sPERIOD, string sCYCLE, string sTRANSTYPE, string sTABLE_NAME)
        {
            // This overload filters on TABLE_NAME as well as period, cycle and type, and returns
            // each group's newest ID.
            DataTable dtMessageLog = new DataTable();
            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("PERIOD", sPERIOD);
            LocalSqlParam.Add("CYCLE", sCYCLE);
            LocalSqlParam.Add("TRANSTYPE", sTRANSTYPE);
            LocalSqlParam.Add("TABLE_NAME", sTABLE_NAME);
            try
            {
                DB.FillTable("SELECT MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE, MAX(ID) ID FROM MESSAGELOG WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND TABLE_NAME=" + DB.GetParamSyntax() + "TABLE_NAME GROUP BY MSG, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE;", false, ref dtMessageLog, LocalSqlParam);
            }
            catch
            {
                // As with the other overloads, failure gives null.
                dtMessageLog = null;
            }
            return dtMessageLog;
        }

        /// <summary>
        /// This method replaces source string with ****
        /// </summary>
        /// <param name="sSource">A mandatory Source parameter</param>
        /// <returns></returns>
        public string ReplaceAllWithAsterisk(string sSource)
        {
            // This produces one asterisk per character, so "abc" becomes "***" and an empty string
            // stays empty. A null sSource throws when Length is read.
            string sResult = string.Empty;
            for (int iCounter = 0; iCounter < sSource.Length; iCounter++)
                sResult = sResult + "*";
            return sResult;
        } 

        /// <summary>
        /// This method runs FULL DATABASE BACKUP
        /// </summary>
        /// <param name="sDatabase">Databse name</param>
        /// <param name="sBackupLocation">Targeted backup location</param>
        /// <returns></returns>
        public bool RunFileBasedBackup(string sDatabase, string sBackupLocation)
        {
            // Builds and runs a T-SQL BACKUP DATABASE statement. It returns true only when both
            // arguments are non-empty and DB.ExecuteNonQuery reports success.
            bool bResult = false;
            string sSQL = string.Empty;
            // The backup_compression setting is read under ePayroll through GetESetup0 before the
            // try block, so an exception there reaches the caller.
            string sBackupCompression = GetESetup0("backup_compression", "ePayroll");
            // Only the value "1", after trimming, adds COMPRESSION; any other value or an empty
            // setting leaves the option out.
            string sIncludeCompressionFlag = (!string.IsNullOrEmpty(sBackupCompression) && sBackupCompression.Trim().ToUpper() == "1") ? "COMPRESSION, " : "";
            
            try
            {
                // A blank database name or location returns false without touching the database.
                if (!string.IsNullOrEmpty(sDatabase) && !string.IsNullOrEmpty(sBackupLocation))
                {
                    // ']' is doubled inside the bracketed name and "'" is doubled inside the N'…'
                    // literals; a database named a]b becomes [a]]b]. NOINIT appends to any
                    // existing backup file, and STATS = 10 reports progress in steps of 10
                    // percent.
                    sSQL = "BACKUP DATABASE [" + sDatabase.Replace("]", "]]") + "] TO DISK = N'" + sBackupLocation.Replace("'", "''") + "' WITH NOFORMAT, " + sIncludeCompressionFlag + "NOINIT, NAME = N'" + sDatabase.Replace("'", "''") + "-FULL BACKUP', SKIP, NOREWIND, NOUNLOAD,  STATS = 10 ";
                    bResult = true;
                    // The result follows the boolean returned by ExecuteNonQuery. Setting true
                    // first and clearing it on a false return gives the same outcome.
                    if (!DB.ExecuteNonQuery(sSQL, false))
                    {
                        bResult = false;
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions from building or running the statement are swallowed and reported as
                // false.
                bResult = false;
            }
            
            return bResult;
        }

    }
}
