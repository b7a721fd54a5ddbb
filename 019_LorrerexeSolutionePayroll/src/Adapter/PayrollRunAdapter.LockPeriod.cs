/*
 * Reads and writes payroll period locks and writes payroll-check warnings to MESSAGELOG.
 * Company-level locks live in COMPANIES_COUNTRIES_LOCK, keyed by company, country and a YYYYMM
 * period code. Employee-level locks live in YTDEMPL, and the auto-lock switch comes from PAYPARA1
 * through the company-country profile. The boolean readers return true only when the fetched text
 * is "TRUE" (or "T" for auto-lock), ignoring case and spaces, and they turn any exception into
 * false. The setters count matching rows first, then update those rows or insert a new one. The
 * three check methods find employees with bank percentages over 100, employer CPF/EPF accounts
 * that don't match STATUTORY, or periods without a tax calculation; each logs what it finds and
 * returns a count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Get the overall status for the specific period if any of the companies is locked.
        /// </summary>
        public DataTable GetLockPeriodValue(string sCompanyCode, string sCountry, int iYear, string sUQuery)
        {
            // Starts empty and is filled through the ref argument of FillTable, so a query that
            // matches nothing returns a table with no rows.
            DataTable oDataTable = new DataTable();
            string sLockPeriod = string.Empty;
            // Builds the IN list of all twelve period codes for the year. For year Y it yields
            // 'Y01', 'Y02', … 'Y12', with a comma after every entry except the last.
            for (int i = 1; i <= 12; i++)
            {
                // PadLeft makes month 3 into "03", so each code is six characters. Month 12 gets a
                // trailing space instead of a comma so the list closes cleanly before the ")".
                if (i == 12) sLockPeriod = sLockPeriod + "'" + iYear.ToString() + i.ToString().PadLeft(2, '0') + "' ";
                else sLockPeriod = sLockPeriod + "'" + iYear.ToString() + i.ToString().PadLeft(2, '0') + "', ";
            }
            // Both parameters are added even though the "ALL" query below only references COUNTRY.
            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add("COMPANY_CODE", sCompanyCode);

            dcParams.Add("COUNTRY", sCountry);

            // This comparison is exact: it is case-sensitive and does not trim, unlike the other
            // methods here. sUQuery is appended directly after "EMP_NO IS NOT NULL", so it must be
            // empty or begin with a connective such as AND.
            if (sCompanyCode != "ALL")
                this.DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY " +
                                        " AND LOCKPERIOD IN ( " + sLockPeriod + " ) AND COMPANY_CODE IN (SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sUQuery + ") ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ",
                                        false, ref oDataTable, dcParams);
            else
                this.DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY " +
                                        " AND LOCKPERIOD IN ( " + sLockPeriod + " ) AND COMPANY_CODE IN (SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sUQuery + ") ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ",
                                        false, ref oDataTable, dcParams);

            // Rows come back ordered by company, country and period, so each company's months stay
            // together.
            return oDataTable;
        }

        /// <summary>
        /// Get true or false on the lock feature base on the specific Period - for employees
        /// return true if the employee period is locked
        /// </summary>
        public bool GetLockPeriodValue(string sCOMPANYCODE, string sCOUNTRY, string sPERIOD, string sEMPCODE)
        {
            // Stays false unless a lookup below returns the text TRUE.
            bool bLock = false;
            string sParam = string.Empty;
            string errorMsg = string.Empty;
            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            // All four parameters are put in one dictionary and shared by whichever query runs;
            // each query uses only the names it references.
            dcParams.Add("COMPANY_CODE", sCOMPANYCODE);
            dcParams.Add("COUNTRY", sCOUNTRY);
            dcParams.Add("PERIOD", sPERIOD);
            dcParams.Add("EMP_NO", sEMPCODE);

            try
            {
                // There are three outcomes. A real company code looks up that company's own lock.
                // "ALL" resolves the company through the employee's record. Null, empty or "NONE"
                // runs no query and returns false. Trim and ToUpper mean " all " also counts as
                // ALL.
                if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() != "ALL" && sCOMPANYCODE.Trim().ToUpper() != "NONE")
                {
                    // The scalar comes back as a string through ref, and sParam holds it for the
                    // test below.
                    this.DB.ExecuteScalar("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD;", false, ref sParam, dcParams);

                    // Only the text TRUE in any letter case counts as locked, so "True" or " true
                    // " lock, while "False", "1" or an empty result do not.
                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                        bLock = true;
                }
                else if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() == "ALL")
                {
                    // Joins EMPLOYEE to find the employee's company, so the lock checked is the
                    // one for that company, the given country and the given period.
                    this.DB.ExecuteScalar("SELECT C.LOCK FROM EMPLOYEE E, COMPANIES_COUNTRIES_LOCK C WHERE C.COMPANY_CODE = E.COMPANYCODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY;", false, ref sParam, dcParams);

                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                        bLock = true;
                }
            }
            catch
            {
                // Any database or conversion error is reported as unlocked rather than raised to
                // the caller.
                bLock = false;
            }

            return bLock;
        }
        /// <summary>
        /// Get true or false on the lock feature base on the specific Period - for employees YTD
        /// return true if the employee period is locked
        /// </summary>
        public bool GetLockPeriodValueByEmpNo(string sCYCLE, string sPERIOD, string sEMPCODE)
        {
            // Reads the employee-level lock from YTDEMPL instead of the company table.
            bool bLock = false;
            string sParam = string.Empty;
            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            dcParams.Add("CYCLE", sCYCLE);
            dcParams.Add("PERIOD", sPERIOD);
            dcParams.Add("EMP_NO", sEMPCODE);

            try
            {
                // The CYCLE placeholder is built with GetsIntTypeSyntax, while EMP_NO and PERIOD
                // use GetParamSyntax. EMP_NO is matched against the column EMP_CODE.
                this.DB.ExecuteScalar("SELECT IS_LOCK FROM YTDEMPL WHERE CYCLE = " + DB.GetsIntTypeSyntax() + "CYCLE AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO AND PERIOD=" + DB.GetParamSyntax() + "PERIOD", false, ref sParam, dcParams);

                // Uses the same rule as the company lock: only TRUE, with case and spaces ignored,
                // means locked.
                if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                    bLock = true;
            }
            catch
            {
                bLock = false;
            }

            return bLock;
        }

        /// <summary>
        /// Get true or false on the lock feature base on the specific Period - for clear payroll
        /// return true if the period is locked
        /// </summary>
        public bool GetLockPeriodForClearPayroll(string sCOUNTRY, string sPERIOD)
        {
            // Checks the country-wide lock for a period, with no company or employee filter.
            bool bLock = false;
            string sParam = string.Empty;
            string errorMsg = string.Empty;
            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            dcParams.Add("COUNTRY", sCOUNTRY);
            dcParams.Add("PERIOD", sPERIOD);

            try
            {
                // With no company filter, any company's row for this country and period can be the
                // one returned. The result depends on which row ExecuteScalar yields.
                this.DB.ExecuteScalar("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD;", false, ref sParam, dcParams);

                if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                    bLock = true;
            }
            catch
            {
                // Errors give false, the same as an unlocked period.
                bLock = false;
            }

            return bLock;
        }

        /// <summary>
        /// Get true or false on the lock feature base on the specific Period - for employees
        /// return true if the employee period is locked
        /// </summary>
        public bool GetLockPeriodForEmployee(string sCOUNTRY, string sCYCLE, string sPERIOD, string sEMPCODE)
        {
            // Combines both lock sources: the employee's company lock first, then the employee's
            // own YTDEMPL lock.
            bool bLock = false;
            string sParam = string.Empty;
            string errorMsg = string.Empty;
            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            // One parameter set serves both queries; CYCLE is used only by the YTDEMPL lookup.
            dcParams.Add("COUNTRY", sCOUNTRY);
            dcParams.Add("PERIOD", sPERIOD);
            dcParams.Add("EMP_NO", sEMPCODE);
            dcParams.Add("CYCLE", sCYCLE);

            try
            {
                // check by companies 
                this.DB.ExecuteScalar("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD AND COMPANY_CODE = (SELECT COMPANYCODE FROM dbo.EMPLOYEE WHERE EMP_NO = " + DB.GetParamSyntax() + "EMP_NO);", false, ref sParam, dcParams);

                // A company lock decides the answer on its own. YTDEMPL is read only when the
                // company lock is not TRUE, for example when no row exists for the company.
                if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                {
                    bLock = true;

                }
                else
                {
                    // check by YTDEMPL
                    this.DB.ExecuteScalar("SELECT IS_LOCK FROM YTDEMPL WHERE CYCLE = " + DB.GetParamSyntax() + "CYCLE AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO AND PERIOD =" + DB.GetParamSyntax() + "PERIOD", false, ref sParam, dcParams);

                    // sParam now holds the YTDEMPL value, which overwrote the company result, so
                    // this tests only the employee's own lock.
                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                    {
                        bLock = true;
                    }
                }


            }
            catch
            {
                // An exception in either query gives false. When the company query already found
                // TRUE, the second query never runs.
                bLock = false;
            }

            return bLock;
        }

        /// <summary>
        /// Get the Auto Lock Period value for the specific Period - if T = Auto (true)
        /// return boolean if the employee period is Auto locked
        /// </summary>
        public bool GetAutoLockPeriodValue(string sCOMPANYCODE, string sCOUNTRY, string sEMPCODE)
        {
            // Tells whether the company-country profile has auto lock enabled. No period is
            // involved, only the profile's AUTOLOCKPERIOD value.
            bool bLock = false;
            string sParam = string.Empty;
            string errorMsg = string.Empty;
            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            dcParams.Add("COMPANY_CODE", sCOMPANYCODE);
            dcParams.Add("COUNTRY", sCOUNTRY);
            dcParams.Add("EMP_NO", sEMPCODE);

            try
            {
                // Uses the same three-way branching as GetLockPeriodValue. Blank or "NONE" skips
                // the query and returns false.
                if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() != "ALL" && sCOMPANYCODE.Trim().ToUpper() != "NONE")
                {
                    // Resolves the profile in two steps: the company and country give PROFILECODE
                    // in Companies_Countries, and that profile's row in PAYPARA1 gives
                    // AUTOLOCKPERIOD.
                    this.DB.ExecuteScalar("SELECT AUTOLOCKPERIOD FROM PAYPARA1 WHERE PROFILECODE IN (SELECT PROFILECODE FROM Companies_Countries WHERE CompanyCode = " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY);", false, ref sParam, dcParams);

                    // Only "T", with case and spaces ignored, means auto lock; any other value, or
                    // no row, leaves false.
                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "T")
                        bLock = true;
                }
                else if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() == "ALL")
                {
                    // For "ALL", the company is taken from the employee's record before the
                    // profile is resolved.
                    this.DB.ExecuteScalar("SELECT AUTOLOCKPERIOD FROM PAYPARA1 WHERE PROFILECODE IN (SELECT PROFILECODE FROM Companies_Countries C, EMPLOYEE E WHERE C.CompanyCode = E.COMPANYCODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY);", false, ref sParam, dcParams);

                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "T")
                        bLock = true;
                }
            }
            catch
            {
                bLock = false;
            }

            return bLock;
        }

        /// <summary>
        /// Get the lock status for the specific period of the companies that use auto lock period.
        /// </summary>
        public DataTable GetLockPeriodValueByAutoLockPeriod(string sCompanyCode, string sCountry, string sPeriod, string sUQuery)
        {
            // Returns lock rows for one period, limited to auto-lock companies when all companies
            // are requested.
            DataTable oDataTable = new DataTable();

            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add("COMPANY_CODE", sCompanyCode);

            dcParams.Add("COUNTRY", sCountry);
            dcParams.Add("PERIOD", sPeriod);

            // For a specific company, the row for that company, country and period is returned as
            // is, with no auto-lock or sUQuery filtering. For "ALL", the rows are limited in three
            // ways: companies must have employees matching sUQuery, the literal company code 'ALL'
            // is excluded, and the company's profile must have AUTOLOCKPERIOD='T'.
            if (sCompanyCode != "ALL")
                this.DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY " +
                                        " AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD " + " ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ",
                                        false, ref oDataTable, dcParams);
            else
                this.DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY " +
                                        " AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD AND COMPANY_CODE IN (SELECT CompanyCode " +
                                        "FROM Companies_Countries WHERE CompanyCode IN (SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sUQuery + ") AND CompanyCode " +
                                        "!= 'ALL' AND PROFILECODE IN (SELECT PROFILECODE FROM PAYPARA1 WHERE AUTOLOCKPERIOD='T')) ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ",
                                        false, ref oDataTable, dcParams);
            // May be empty when no company qualifies or no lock row exists yet for the period.
            return oDataTable;
        }
        /// <summary>
        /// Set the specific Period lock value to true or false
        /// return boolean if the update is success or fail
        /// </summary>
        public bool SetLockPeriod(string sCompanyCode, string sCountry, string sLockPeriod, int iLock)
        {
            // Upserts one lock row: count the matching rows, then update or insert.
            int iCount = 0;
            bool bReturn = false;

            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            dcParams.Add("LOCKPERIOD", sLockPeriod);
            // iLock is stored exactly as given; the readers above treat it as locked only if the
            // stored value reads back as the text TRUE.
            dcParams.Add("LOCK", iLock);
            dcParams.Add("COMPANY_CODE", sCompanyCode);
            dcParams.Add("COUNTRY", sCountry);

            // iCount receives the number of existing rows for this company, country and period.
            this.DB.ExecuteScalar("SELECT COUNT(*) FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, ref iCount, dcParams);
            // Existing rows are updated, and every matching row gets the new value. When none
            // exist, a single row is inserted, so the first call for a period creates it.
            if (iCount > 0)
                bReturn = this.DB.ExecuteNonQuery("UPDATE COMPANIES_COUNTRIES_LOCK SET LOCK= " + DB.GetParamSyntax() + "LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, dcParams);
            else
                bReturn = this.DB.ExecuteNonQuery("INSERT INTO COMPANIES_COUNTRIES_LOCK (COMPANY_CODE, COUNTRY, LOCKPERIOD, LOCK) VALUES (" + DB.GetParamSyntax() + "COMPANY_CODE, " + DB.GetParamSyntax() + "COUNTRY, " + DB.GetParamSyntax() + "LOCKPERIOD, " + DB.GetParamSyntax() + "LOCK);", false, dcParams);

            // The result is whatever ExecuteNonQuery reports for the update or insert.
            return bReturn;
        }
        /// <summary>
        /// Set the specific Period lock value to true or false
        /// return boolean if the update is success or fail
        /// </summary>
        public bool SetLockPeriodByEmployee(string sCOMPANYCODE, string sCountry, string sLockPeriod, int iLock, string sEMPCODE)
        {
            // Works like SetLockPeriod, but can take the company from the employee.
            int iCount = 0;
            bool bReturn = false;
            string sComCode = string.Empty;

            Dictionary<string, object> dcParams2 = new Dictionary<string, object>();
            dcParams2.Add("EMP_NO", sEMPCODE);

            // When the company is blank, "ALL" or "NONE", the employee's own company code is
            // fetched first.
            if (string.IsNullOrEmpty(sCOMPANYCODE) || sCOMPANYCODE.Trim().ToUpper() == "ALL" || sCOMPANYCODE.Trim().ToUpper() == "NONE")
                this.DB.ExecuteScalar("SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ", false, ref sComCode, dcParams2);

            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add("LOCKPERIOD", sLockPeriod);
            dcParams.Add("LOCK", iLock);
            // The employee's company wins whenever the lookup returned one. For example, with
            // "ALL" passed and the employee in company C1, the row is written for C1. If the
            // lookup finds nothing, the passed code, even "ALL", is used as is.
            dcParams.Add("COMPANY_CODE", !string.IsNullOrEmpty(sComCode) ? sComCode : sCOMPANYCODE);
            dcParams.Add("COUNTRY", sCountry);

            // From here the count-then-update-or-insert steps match SetLockPeriod.
            this.DB.ExecuteScalar("SELECT COUNT(*) FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, ref iCount, dcParams);
            if (iCount > 0)
                bReturn = this.DB.ExecuteNonQuery("UPDATE COMPANIES_COUNTRIES_LOCK SET LOCK= " + DB.GetParamSyntax() + "LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, dcParams);
            else
                bReturn = this.DB.ExecuteNonQuery("INSERT INTO COMPANIES_COUNTRIES_LOCK (COMPANY_CODE, COUNTRY, LOCKPERIOD, LOCK) VALUES (" + DB.GetParamSyntax() + "COMPANY_CODE, " + DB.GetParamSyntax() + "COUNTRY, " + DB.GetParamSyntax() + "LOCKPERIOD, " + DB.GetParamSyntax() + "LOCK);", false, dcParams);

            return bReturn;
        }

        /// <summary>
        /// Check the bank percentage setting of the employees and write the invalid ones to the message log
        /// </summary>
        public int GetMessageLogBankCheck(string sPERIOD, string sCYCLE, string sTRANSTYPE, string sPAGE)
        {
            // Counts employees whose bank percentages add up to more than 100, logging one message
            // each.
            int iCount = 0;
            string strSQL = string.Empty;
            DataTable dtPERCENT = new DataTable();

            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add("PERIOD", sPERIOD);
            dcParams.Add("CYCLE", sCYCLE);
            dcParams.Add("TRANSTYPE", sTRANSTYPE);
            // MSG is overwritten for each employee in the loop. TRANSTAMP is taken once, so every
            // log row from one call carries the same timestamp.
            dcParams.Add("MSG", "");
            dcParams.Add("PAGE", sPAGE);
            dcParams.Add("TRANSTAMP", System.DateTime.Now);

            try
            {
                // Null percentages count as 0. For example, splits of 60 and 50 total 110 and are
                // flagged, while 60 and 40 total 100 and are not. The query is not filtered by
                // period or cycle; those only tag the log rows.
                strSQL = "SELECT EMP_NO FROM EMP_BNK GROUP BY EMP_NO HAVING (SUM(COALESCE(PERCENT_, 0))>100) ORDER BY 1 DESC; ";
                this.DB.FillTable(strSQL, false, ref dtPERCENT);

                // The return value is the number of flagged employees, not the number of bank
                // rows.
                iCount = (dtPERCENT != null && dtPERCENT.Rows.Count > 0) ? dtPERCENT.Rows.Count : 0;

                // Write message to message log for each employee
                for (int i = 0; dtPERCENT != null && i < dtPERCENT.Rows.Count; i++)
                {
                    // MSG_ID is always 0, and TABLE_NAME names EMP_BNK as the source of the
                    // problem.
                    strSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                    DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() +
                    "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMP_BNK', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                    dcParams["MSG"] = ("EMP_NO: '" + dtPERCENT.Rows[i]["EMP_NO"].ToString().Trim() + " has invalid PERCENT setting value in EMP_BNK table. ");

                    this.DB.ExecuteNonQuery(strSQL, false, dcParams);
                }
            }
            catch { }
            // Exceptions are swallowed. If the select fails the result is 0; if an insert fails,
            // the count already computed is still returned.
            return iCount;
        }
        /// <summary>
        /// Get the CPF and EPF check on the message log if not proper value in employee table
        /// sCountry added as paramenter from Payroll Check to calc based on Country Code
        /// </summary>
        public int GetMessageLogCPFREFCheck(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            // Indonesia is skipped entirely and returns 0.
            int iCount = 0;
            if (sCountry.ToUpper() != "INDONESIA")
            {
                string strSQL = string.Empty;
                DataTable dtCPFE = new DataTable();

                Dictionary<string, object> dcParams = new Dictionary<string, object>();
                // TRANSTYPE is fixed to PROCESS for the log rows. The country itself is embedded
                // in the SQL text, not read from this parameter.
                dcParams.Add("COUNTRY", sCountry);
                dcParams.Add("PERIOD", sPeriod);
                dcParams.Add("CYCLE", sCycle);
                dcParams.Add("TRANSTYPE", "PROCESS");
                dcParams.Add("MSG", "");
                dcParams.Add("PAGE", sPAGE);
                dcParams.Add("TRANSTAMP", System.DateTime.Now);

                string EMP_NO = string.Empty;
                // Builds the body of an IN list from the processed employees: each EMP_NO is
                // trimmed, single quotes are doubled, and values are joined with "','". For
                // example, A1 and B'2 become A1','B''2, which the query wraps as ('A1','B''2').
                // With no processed rows the string stays empty and no employee filter is applied.
                if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0) EMP_NO = string.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

                // sTransType selects the STATUTORY row to compare against, and sAccountName names
                // it in the message. Singapore uses CPF, and Malaysia switches to EPF.
                string sTransType = "CPFACCNO";
                string sAccountName = "Employer CPF A/C#";
                if (sCountry == "MALAYSIA")
                {
                    sTransType = "CFUND_NO";
                    sAccountName = "Employer EPF A/C#";
                }

                try
                {
                    // Matching is exact and case-sensitive; a country other than these two cases
                    // leaves strSQL empty.
                    switch (sCountry)
                    {
                        case "SINGAPORE":
                            // Flags Singapore employees whose employer CPF reference (null read as
                            // '') differs from the company's MAX(TRANSVALUE) for CPFACCNO.
                            // Employees with a stop end date in year 9999 and STOP_IND 'E' are
                            // excluded. sSQLFilterPastYear follows WHERE 1=1, so it must start
                            // with AND. Under standard NULL rules, a company with no STATUTORY row
                            // gives MAX = NULL, the NOT IN test is never true, and its employees
                            // are not flagged.
                            strSQL = "SELECT EMP_NO, COMPANY_CODE, EMPLOYER_CPF_REF " +
                                " FROM EMPLOYEE WHERE 1=1 " + ((EMP_NO != string.Empty) ? " AND EMP_NO IN ('" + EMP_NO + "') " : "") +
                                "\r\n " + sSQLFilterPastYear + "\r\n" +
                                " AND NOT( DATEPART(YEAR, EMPLOYEE.STOP_ENDDATE)=9999 AND STOP_IND='E' )" +
                              " GROUP BY EMP_NO, COMPANY_CODE, EMPLOYER_CPF_REF " +
                              " HAVING ISNULL(EMPLOYER_CPF_REF,'') NOT IN (SELECT MAX(TRANSVALUE) FROM STATUTORY WHERE COMPANYCODE=EMPLOYEE.COMPANY_CODE " +
                              " AND TRANSTYPE='" + sTransType + "' AND COUNTRY='" + (!string.IsNullOrEmpty(sCountry) ? sCountry : "SINGAPORE") + "') ";
                            break;
                        case "MALAYSIA":
                            // The Malaysia query joins EMP_PAYITEM_MY and compares ER_EPF_ACC,
                            // aliased as EMPLOYER_CPF_REF, with the CFUND_NO value. It has no
                            // stop-date exclusion. Because ER_EPF_ACC is in the GROUP BY, an
                            // employee with two different accounts can appear twice.
                            strSQL = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.COMPANY_CODE, ER_EPF_ACC AS EMPLOYER_CPF_REF " +
                                " FROM EMP_PAYITEM_MY,EMPLOYEE WHERE " + ((EMP_NO != string.Empty) ? "  EMPLOYEE.EMP_NO IN ('" + EMP_NO + "') AND " : "") +
                                " EMP_PAYITEM_MY.EMP_NO = EMPLOYEE.EMP_NO " +
                                "\r\n " + sSQLFilterPastYear + "\r\n" +
                              " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.COMPANY_CODE, ER_EPF_ACC  " +
                              " HAVING ISNULL(ER_EPF_ACC,'') NOT IN (SELECT MAX(TRANSVALUE) FROM STATUTORY WHERE COMPANYCODE=EMPLOYEE.COMPANY_CODE  " +
                              " AND TRANSTYPE='" + sTransType + "' AND COUNTRY='" + (!string.IsNullOrEmpty(sCountry) ? sCountry : "SINGAPORE") + "') ";
                            break;
                    }
                    this.DB.FillTable(strSQL, false, ref dtCPFE);

                    // The count equals the number of result rows, one per employee-company-account
                    // group.
                    iCount = (dtCPFE != null && dtCPFE.Rows.Count > 0) ? dtCPFE.Rows.Count : 0;

                    // Write message to message log for each employee
                    for (int i = 0; dtCPFE != null && i < dtCPFE.Rows.Count; i++)
                    {

                        strSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                        DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() +
                        "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                        // One message per flagged row, naming the account type chosen above.
                        dcParams["MSG"] = ("EMP_NO: '" + dtCPFE.Rows[i]["EMP_NO"].ToString().Trim() + " has invalid " + sAccountName + " account in EMPLOYEE table. ");

                        this.DB.ExecuteNonQuery(strSQL, false, dcParams);
                    }
                }
                catch { }
            }
            // Returns 0 for Indonesia, for no findings, or when the select failed.
            return iCount;
        }
        /// <summary>
        /// Get the PCB check on the message log for the periods without tax calculation
        /// </summary>
        public int GetMessageLogPCBCheck(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            // Finds payroll periods in the current year that have history but no tax calculation,
            // and logs them per employee.
            int iCount = 0;
            // sPeriod must begin with a four-digit year, as in YYYYMM, or Convert.ToInt32 throws;
            // this method has no try/catch.
            int iPeriod = Convert.ToInt32(sPeriod.Substring(0, 4));
            string strSQL = string.Empty;
            // Indonesia and Singapore are skipped here, ignoring case, and return 0.
            if (sCountry.ToUpper() != "INDONESIA" && sCountry.ToUpper() != "SINGAPORE")
            {
                string strCondition = string.Empty;
                string strMessage = string.Empty;
                bool iLog = false;
                DataTable dtPCB = new DataTable();

                Dictionary<string, object> dcParams = new Dictionary<string, object>();
                dcParams.Add("COUNTRY", sCountry);
                dcParams.Add("PERIOD", sPeriod);
                dcParams.Add("CYCLE", sCycle);
                dcParams.Add("TRANSTYPE", "PROCESS");
                dcParams.Add("MSG", "");
                dcParams.Add("PAGE", sPAGE);
                dcParams.Add("TRANSTAMP", System.DateTime.Now);


                strCondition = "ALLOW";

                string EMP_NO = string.Empty;
                // Uses the same quoted, escaped EMP_NO list as the CPF check. When empty, the IN
                // ('') filters below match only an empty employee code.
                if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0) EMP_NO = string.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

                // TT1 collects distinct employee and period pairs from P_HTRX for cycle 'E', and
                // TT2 collects the same pairs from TAXCAL_F. Both are limited to periods of the
                // same year up to sPeriod, which string comparison handles because codes are
                // fixed-width. The left join leaves TAXCAL_EMP null where a period has payroll
                // history but no tax calculation. For example, history in 01, 02 and 03 with tax
                // rows in 01 and 03 gives a null for 02. Both temp tables are dropped at the end
                // of the batch.
                strSQL = "CREATE TABLE ##TT1 (EMPCODE VARCHAR(25), PERIOD VARCHAR(6))\r\n CREATE TABLE ##TT2 (EMPCODE VARCHAR(25), PERIOD VARCHAR(6))\r\n" +
                "\r\n INSERT INTO ##TT1\r\n SELECT DISTINCT EMPCODE, PERIOD FROM DBO.P_HTRX WHERE EMPCODE IN ('" + EMP_NO + "') AND CYCLE = 'E' AND PERIOD LIKE '" + iPeriod.ToString() + "%' AND PERIOD <= '" + sPeriod.Replace("'", "''") + "'\r\n " +
                "\r\n INSERT INTO ##TT2\r\n SELECT DISTINCT EMPCODE, PERIOD FROM DBO.TAXCAL_F WHERE EMPCODE IN ('" + EMP_NO + "') AND CYCLE = 'E' AND PERIOD LIKE '" + iPeriod.ToString() + "%' AND PERIOD <= '" + sPeriod.Replace("'", "''") + "'\r\n " +
                "\r\n SELECT T1.*, T2.EMPCODE [TAXCAL_EMP], T2.PERIOD [TAXCAL_PERIOD]\r\n FROM ##TT1 T1 LEFT OUTER JOIN ##TT2 T2 ON T1.EMPCODE = T2.EMPCODE AND T1.PERIOD = T2.PERIOD ORDER BY EMPCODE, PERIOD\r\n " +
                "\r\n DROP TABLE ##TT1; DROP TABLE ##TT2";
                this.DB.FillTable(strSQL, false, ref dtPCB);

                iCount = 0;
                string strMsg = string.Empty;
                string strMissingPeriods = string.Empty;
                // dtProcessedEmpNo must supply both EMP_NO and TERMINATION_DATE columns; when it
                // is null nothing is logged and 0 is returned.
                if (dtProcessedEmpNo != null)
                {
                    foreach (DataRow dr in dtProcessedEmpNo.Rows)
                    {
                        string dtTerminationDate = dr["TERMINATION_DATE"].ToString();
                        // A terminated employee is checked only in the termination month. For
                        // example, a termination in March of year Y gives 'Y03', and the employee
                        // is skipped unless sPeriod is 'Y03'. Employees with no termination date
                        // are always checked.
                        DateTime dt = !string.IsNullOrEmpty(dtTerminationDate) ? Convert.ToDateTime(dtTerminationDate) : Convert.ToDateTime("1990-01-01");
                        string sPERIOD = dt.Year.ToString() + dt.Month.ToString("00");

                        if (!string.IsNullOrEmpty(dtTerminationDate) && sPERIOD != sPeriod)
                        {
                            iLog = false;
                        }
                        else
                        {
                            string empcode = $"EMPCODE = '{dr["EMP_NO"].ToString()}'";
                            // DataTable.Select filters the temp-table result in memory to this
                            // employee's period rows.
                            DataRow[] drFilter = dtPCB.Select(empcode);

                            foreach (var row in drFilter)
                            {
                                // An empty TAXCAL_EMP (DBNull reads as "") marks a period with no
                                // tax calculation.
                                if (String.IsNullOrEmpty(row["TAXCAL_EMP"].ToString()))
                                {
                                    // iCount counts missing periods, not employees, so one
                                    // employee missing two months adds 2.
                                    iCount += 1;

                                    strMsg = "Employee# " + row["EMPCODE"].ToString().Trim();
                                    // Periods accumulate with a trailing comma, for example
                                    // "Y02,Y04,".
                                    strMissingPeriods = strMissingPeriods + row["PERIOD"].ToString().Trim() + ",";
                                    iLog = true;
                                }
                            }
                        }

                        // Writes one log row per employee covering all of that employee's missing
                        // periods. The period list and flag are then reset so the next employee
                        // starts clean.
                        if (iLog)
                        {
                            strSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                            DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() +
                            "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                            dcParams["MSG"] = (strMsg + " - Missing PCB for " + strMissingPeriods + " please check income tax run report.");
                            this.DB.ExecuteNonQuery(strSQL, false, dcParams);

                            strMissingPeriods = string.Empty;
                            iLog = false;
                        }
                    }
                }
            }

            // Returns the total number of missing periods across all processed employees.
            return iCount;
        }

    }
}
