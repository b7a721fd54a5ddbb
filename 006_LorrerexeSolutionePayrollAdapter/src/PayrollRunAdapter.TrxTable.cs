/*
 * Reads and writes payroll-run data for a web page by building SQL text and running it through the
 * DB helper, with period, cycle and most other values bound as named parameters built from
 * DB.GetParamSyntax(). The transaction table name comes from this.tablename, so every query that
 * uses it follows whatever table the adapter is set to. Several methods rebuild the same employee
 * set: employees who have non-'E' cycle rows in a period but no 'E' cycle row yet. InitializeData
 * is the page entry point: it calls GetQueryDetails and GetConnectionDetails, then reads company
 * and batch data over this.CONNECTIONS. All page state comes from the session tokens LoginToken,
 * EPayrollToken and DbToken, falling back to app settings or fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;

using System.Web;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        #region Public Methods

        /// <summary>
        /// This function is used to Get the TRANSACTION_REFERENCE
        /// </summary>
        /// <param name="sPeriod">[string] PERIOD to query</param>
        /// <param name="sCycle">[string] CYCLE to query</param>
        /// <param name="cTrial">[CHAR] TRIAL</param>
        /// <param name="dtTRX">[DataTable] Filled datatable object</param>
        /// <returns>TRUE or FALSE</returns>
        public bool GetTRXTableData(string sPeriod, string sCycle, char cTrial, ref DataTable dtTRX)
        {
            string stmt = "";
            // Joins EMPLOYEE to the transaction table on EMPCODE, and DISTINCT keeps one row per
            // employee even when the employee has several transaction rows for the period and
            // cycle. The trial filter is appended after this WHERE clause, so the statement is
            // incomplete until then.
            stmt = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE,  EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.RENEWAL, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND FROM " + this.tablename + ", EMPLOYEE WHERE " + this.tablename + ".CYCLE=" + DB.GetParamSyntax() + "CYCLE AND " + this.tablename + ".PERIOD=" + DB.GetParamSyntax() + "PERIOD AND EMPLOYEE.EMP_NO=" + this.tablename + ".EMPCODE " +
                    ""
                    ;

            // The parameter keys carry the provider prefix from GetParamSyntax, so they match the
            // placeholder names built into the SQL text.
            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dictInput.Add(DB.GetParamSyntax() + "CYCLE", sCycle);

            // Only the exact character 'T' selects trial rows. Any other value selects live rows,
            // and the IS NULL test is needed because TRIAL_RUN<>'T' is not true for NULL under SQL
            // comparison rules, so rows with no flag would otherwise drop out.
            if (cTrial == Convert.ToChar("T")) stmt = stmt + " AND TRIAL_RUN='T';";
            else stmt = stmt + " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            // dtTRX is passed by ref and filled by the helper; the return value is the helper's
            // success flag, not whether any rows came back.
            return DB.FillTable(stmt, false, ref dtTRX, dictInput);
        }

        /// <summary>
        /// Reports whether the transaction table holds any rows for the period and cycle, using the
        /// same trial and live split as GetTRXTableData.
        /// </summary>
        public bool GetTRXTableHasData(string sPeriod, string sCycle, char cTrial)
        {
            bool blnResult = false;
            string Stmt = string.Empty;
            int iRetCode = 0;
            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dictInput.Add(DB.GetParamSyntax() + "CYCLE", sCycle);

            if (cTrial == Convert.ToChar("T"))
                Stmt = "SELECT COUNT(*) AS CNT FROM " + this.tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE AND TRIAL_RUN='T';";
            else
                Stmt = "SELECT COUNT(*) AS CNT FROM " + this.tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            // The count arrives through iRetCode. The result is true only when the scalar call
            // succeeds and the count is above zero, so a failed query and an empty table both give
            // false.
            blnResult = (DB.ExecuteScalar(Stmt, false, ref iRetCode, dictInput) && iRetCode > 0);
            return blnResult;
        }

        /// <summary>
        /// Checks YTDEMPL instead of the transaction table and applies no trial filter.
        /// COUNT(EMP_CODE) skips rows whose EMP_CODE is NULL.
        /// </summary>
        public bool GetTRXTableHasDataNew(string sPeriod, string sCycle)
        {
            bool blnResult = false;
            string Stmt;
            int iRetCode = 0;
            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dictInput.Add(DB.GetParamSyntax() + "CYCLE", sCycle);

            Stmt = "SELECT COUNT(EMP_CODE) AS CNT FROM YTDEMPL WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE";

            blnResult = (DB.ExecuteScalar(Stmt, false, ref iRetCode, dictInput) && iRetCode > 0);

            return blnResult;
        }

        /// <summary>
        /// Fills dtResult with full EMPLOYEE rows for the period, keeping employees whose cycle
        /// rows exclude 'E'.
        /// </summary>
        public bool GetTRXTableAllEmployeeNotEnd(string sPeriod, ref DataTable dtResult)
        {

            bool blnResult = false;
            string Stmt = string.Empty;
            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);

            try
            {
                // The IN and NOT IN subqueries keep employees who have a non-'E' row in the period
                // and no 'E' row in it. For example, an employee with cycles 'M' and 'E' is left
                // out, and one with only 'M' is kept. GENERATEDB4 counts the employee's non-trial
                // ('F') 'E' rows for the period. Blank employee numbers are excluded.
                Stmt = "SELECT EMPLOYEE.*, (SELECT COUNT(*) FROM " + this.tablename + " P WHERE P.EMPCODE=EMPLOYEE.EMP_NO AND P.CYCLE='E' AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND P.TRIAL_RUN='F') AS GENERATEDB4 FROM EMPLOYEE "
                    + "WHERE EMPLOYEE.EMP_NO <>'' "
                    + "AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMPCODE FROM " + this.tablename + " WHERE EMPCODE IN (SELECT DISTINCT EMPCODE FROM " + this.tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE <> 'E') AND EMPCODE NOT IN (SELECT DISTINCT EMPCODE FROM " + this.tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE IN ('E'))) ";

                blnResult = DB.FillTable(Stmt, false, ref dtResult, dictInput);
                blnResult = true;
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message.ToString();
            }
            return blnResult;
        }

        /// <summary>
        /// Builds the same not-yet-ended employee set as GetTRXTableAllEmployeeNotEnd, but in
        /// staged work tables, and also leaves out every EMP_NO found in TABLE_REF.
        /// </summary>
        public bool GetTRXTableAllEmployeeNotEndInTransfer(string sPeriod, ref DataTable dtResult)
        {

            bool blnResult = false;
            string Stmt = string.Empty;
            int iErrCount = 0;

            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);

            try
            {
                // Removes '-', ':', '/' and spaces from the current date and time text so it can
                // form part of the work table names. The result depends on the server culture's
                // date format, and two calls within the same second build the same names.
                string strDate = System.DateTime.Now.ToString().Replace("-", "").Replace(":", "").Replace("-", "").Replace("/", "").Replace(" ", "");
                // The six names share one timestamp and differ only in the _01 to _06 suffix,
                // which is what the final DROP batch relies on.
                string strImportTable1 = "IMP" + strDate + "_01";
                string strImportTable2 = "IMP" + strDate + "_02";
                string strImportTable3 = "IMP" + strDate + "_03";
                string strImportTable4 = "IMP" + strDate + "_04";
                string strImportTable5 = "IMP" + strDate + "_05";
                string strImportTable6 = "IMP" + strDate + "_06";

                // SELECT ... INTO creates the work table and fills it in one step. Table 1 holds
                // the employees with a non-'E' cycle row in the period.
                Stmt = "SELECT DISTINCT EMPCODE INTO " + strImportTable1 + " FROM " + this.tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE <> 'E' ";
                blnResult = DB.ExecuteNonQuery(Stmt, false, dictInput);
                if (!blnResult) iErrCount = iErrCount + 1;

                // Table 2 holds the employees that already have an 'E' cycle row in the period.
                Stmt = "SELECT DISTINCT EMPCODE INTO " + strImportTable2 + " FROM " + this.tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE IN ('E') ";
                blnResult = DB.ExecuteNonQuery(Stmt, false, dictInput);
                if (!blnResult) iErrCount = iErrCount + 1;

                // Table 3 holds every distinct employee with any row in the period.
                Stmt = "SELECT DISTINCT EMPCODE INTO " + strImportTable3 + " FROM " + this.tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD " + "";
                blnResult = DB.ExecuteNonQuery(Stmt, false, dictInput);
                if (!blnResult) iErrCount = iErrCount + 1;

                // Table 4 keeps the table 3 employees found in table 1 but not in table 2. It
                // reads only work tables, so no parameters are passed.
                Stmt = "SELECT DISTINCT EMPCODE INTO " + strImportTable4 + " FROM " + strImportTable3 + " WHERE EMPCODE IN (SELECT DISTINCT EMPCODE FROM " + strImportTable1 + ") AND EMPCODE NOT IN (SELECT DISTINCT EMPCODE FROM " + strImportTable2 + ")";
                blnResult = DB.ExecuteNonQuery(Stmt, false);
                if (!blnResult) iErrCount = iErrCount + 1;

                // Table 5 holds one row per EMP_NO in TABLE_REF, used below to exclude those
                // employees.
                Stmt = "SELECT EMP_NO INTO " + strImportTable5 + " FROM TABLE_REF GROUP BY EMP_NO ";
                blnResult = DB.ExecuteNonQuery(Stmt, false);
                if (!blnResult) iErrCount = iErrCount + 1;

                // Table 6 holds each employee's count of non-trial 'E' rows in the period.
                // Employees with no such rows have no entry there.
                Stmt = "SELECT P.EMPCODE, COUNT(*) COUNTIN INTO " + strImportTable6 + " FROM " + this.tablename + " P WHERE P.CYCLE='E' AND P.PERIOD = " + DB.GetParamSyntax() + "PERIOD AND P.TRIAL_RUN='F' GROUP BY P.EMPCODE ";
                blnResult = DB.ExecuteNonQuery(Stmt, false, dictInput);
                if (!blnResult) iErrCount = iErrCount + 1;

                // GENERATEDB4 is looked up in table 6, so it is NULL rather than 0 for employees
                // with no entry there. This differs from the COUNT(*) form in
                // GetTRXTableAllEmployeeNotEnd.
                Stmt = "SELECT EMPLOYEE.*, (SELECT COUNTIN FROM " + strImportTable6 + " WHERE EMPCODE=EMPLOYEE.EMP_NO) AS GENERATEDB4 FROM EMPLOYEE "
                    + "WHERE EMPLOYEE.EMP_NO <>'' "
                     + "AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM " + strImportTable4 + ") "
                    + "AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM " + strImportTable5 + ") ";
                blnResult = DB.FillTable(Stmt, false, ref dtResult);
                if (!blnResult) iErrCount = iErrCount + 1;

                blnResult = true;

                // All six work tables are dropped in one batch, and the outcome of the drop is not
                // checked.
                Stmt = "DROP TABLE " + strImportTable1 + "; " + "DROP TABLE " + strImportTable2 + "; " + "DROP TABLE " + strImportTable3 + "; " + "DROP TABLE " + strImportTable4 + "; " + "DROP TABLE " + strImportTable5 + "; " + "DROP TABLE " + strImportTable6 + "; ";
                DB.ExecuteNonQuery(Stmt, false);



            }
            catch (Exception ex)
            {
                string strMsg = ex.Message.ToString();
            }
            return blnResult;
        }

        /// <summary>
        /// This function is used to TCounts the TRANSACTION_REFERENCE
        /// </summary>
        /// <param name="sPeriod">[string] PERIOD to query</param>
        /// <param name="dCount">[REF double] count number output</param>
        /// <returns>TRUE or FALSE</returns>
        public bool GetTRXTableDataCount(string sPeriod, ref double dCount)
        {
            // Counts every YTDEMPL row for the period across all cycles and trial states.
            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);

            // Unlike most other queries here, this call passes true as the helper's second
            // argument. The count is written into dCount.
            return DB.ExecuteScalar("SELECT COUNT(*) FROM YTDEMPL P WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD ", true, ref dCount, dictInput);
        }

        /// <summary>
        /// This function is used to TCounts the TRANSACTION_REFERENCE
        /// </summary>
        /// <param name="sPeriod">[string] PERIOD to query</param>
        /// <param name="sCycle">[string] CYCLE to query</param>
        /// <param name="dCount">[REF double] count number output</param>
        /// <returns>TRUE or FALSE</returns>
        public bool GetTRXTableDataCount(string sPeriod, string sCycle, ref double dCount)
        {
            // Counts transaction-table rows for one period and cycle, with trial and live rows
            // counted together.
            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dictInput.Add(DB.GetParamSyntax() + "CYCLE", sCycle);

            return DB.ExecuteScalar("SELECT COUNT(*) FROM " + this.tablename + " P WHERE P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD ", true, ref dCount, dictInput);
        }

        /// <summary>
        /// This function is used to Get the Connections Details
        /// </summary>
        /// <param name="sServer">[REF string] Server Name</param>
        /// <param name="sDB">[REF string] Database</param>
        /// <param name="sUserName">[REF string] UserName</param>
        /// <param name="sID">[REF string] ID</param>
        public void GetConnectionDetails(ref string sServer, ref string sDB, ref string sUserName, ref string sID)
        {
            // Each value is taken, trimmed, from the session DbToken when the token and that field
            // are present. Otherwise it falls back to the matching appSettings entry, which is
            // used untrimmed. A missing appSettings key would make ToString throw.
            if ((DbToken)Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sDB = ((DbToken)HttpContext.Current.Session["DbToken"]).Database.Trim();
            else sDB = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

            if ((DbToken)Session["DbToken"] != null && ((DbToken)Session["DbToken"]).User != null) sUserName = ((DbToken)HttpContext.Current.Session["DbToken"]).User.Trim();
            else sUserName = ConfigurationManager.AppSettings["SqlUser"].ToString();

            // The token Id pairs with the SqlPassword setting as its fallback.
            if ((DbToken)Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Id != null) sID = ((DbToken)HttpContext.Current.Session["DbToken"]).Id.Trim();
            else sID = ConfigurationManager.AppSettings["SqlPassword"].ToString();

            // The server name is read from the token's Server field, with the SqlServer setting as
            // the fallback.
            if ((DbToken)Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sServer = ((DbToken)HttpContext.Current.Session["DbToken"]).Server.Trim();
            else sServer = ConfigurationManager.AppSettings["SqlServer"].ToString();
        }

        /// <summary>
        /// This function is used to Get the XUERIES, UQUERIES, PERIODS, CYCLES details
        /// </summary>
        /// <param name="sXQUERY">[REF string] XQUERY string</param>
        /// <param name="sUQUERY">[REF string] UQUERY string</param>
        /// <param name="sPERIOD">[REF string] PERIOD string</param>
        /// <param name="sCYCLE">[REF string] CYCLE string</param>
        public void GetQueryDetails(ref string sXQUERY, ref string sUQUERY, ref string sPERIOD, ref string sCYCLE)
        {

            // Period precedence: a non-blank LoginToken.Period first, then Session["PERIOD"], then
            // the current year followed by the two-digit month. For example, month 3 gives a
            // six-character value ending in "03".
            if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim() != "") sPERIOD = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
            else if (Session["PERIOD"] != null) sPERIOD = ((string)Session["PERIOD"]).Trim();
            else sPERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');

            // sCycle changes only when Session["CYCLE"] exists; otherwise the caller's value is
            // kept unchanged.
            if (Session["CYCLE"] != null) sCYCLE = ((string)Session["CYCLE"]).ToUpper().Trim();

            // A single space, rather than an empty string, stands for "no extra filter", so the
            // string can still be concatenated into SQL.
            if (HttpContext.Current.Session["EPayrollToken"] != null) sXQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            else sXQUERY = " ";

            // Adds a company filter unless the code is blank or "ALL" in any letter case. Single
            // quotes are doubled before quoting, so A'B becomes 'A''B'.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim() != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim().ToUpper() != "ALL") sXQUERY = sXQUERY + " AND EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

            // The user query applies only when the token's SIsQuery is exactly "Y".
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsQuery == "Y")
                sUQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            else
                sUQUERY = " ";
        }

        /// <summary>
        /// This function is used to Importing records from ReportWriter Profile.
        /// </summary>
        /// <param name="itemReportWriter">[REF ReportWriterProfileItem] Report Writer Item object</param>
        /// <param name="bWithTrans">[BOOLEAN] true or false if within a transaction</param>
        /// <param name="sType">[STRING] IN or EX</param>
        /// <returns>TRUE or FALSE</returns>
        public bool ImportToReportDtlTable(ReportWriterProfileItem itemReportWriter, bool bWithTrans, string sType)
        {
            string stmt = "";
            bool blnResult = false;

            // Any sType other than the exact string "IN", including null, takes the export branch.
            if (sType == "IN")
            {
                // Copies the report's live (DELFLAG '0') field rows from REPORTDETAIL into
                // REPORTDTL. ReportId is concatenated into the text instead of being bound as a
                // parameter.
                stmt = "INSERT INTO REPORTDTL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG) SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG FROM REPORTDETAIL WHERE DELFLAG='0' and REPORTID=" + itemReportWriter.ReportId.ToString();
                blnResult = DB.ExecuteNonQuery(stmt, bWithTrans);

                // Removes the report's rows flagged DELFLAG '1' from REPORTDETAIL. This overwrites
                // blnResult, so the returned value reflects only this delete and not the insert
                // above.
                stmt = "DELETE FROM REPORTDETAIL WHERE DELFLAG='1' and REPORTID=" + itemReportWriter.ReportId.ToString();
                blnResult = DB.ExecuteNonQuery(stmt, bWithTrans);
            }
            else
            {
                // Reverse direction: copies the report's DELFLAG '0' rows from REPORTDTL back into
                // REPORTDETAIL. No delete follows in this branch.
                stmt = "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG) SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG='0'";
                blnResult = DB.ExecuteNonQuery(stmt, bWithTrans);
            }

            return blnResult;
        }

        /// <summary>
        /// This function is used to Initialize the following page variables
        /// </summary>
        /// <param name="sDefCycle">[string] Default Cycle</param>
        /// <param name="sBatchGroup">[string] Batch Group code</param>
        /// <param name="sCycle">[REF string] CYCLE to query</param>
        /// <param name="sPeriod">[REF string] PERIOD to query</param>
        /// <param name="sXQuery">[REF string] XQUERY string</param>
        /// <param name="sUQuery">[REF string] UQUERY string</param>
        /// <param name="sBQuery">[REF string] BQUERY string</param>
        /// <param name="sCountry">[REF string] Country</param>
        /// <param name="sDBName">[REF string] Database Name</param>
        /// <param name="sCompanyCode">[REF string] Company Code</param>
        /// <param name="sCompanyName">[REF string] Company Name</param>
        /// <param name="sUser">[REF string] User</param>
        /// <param name="sUserId">[REF string] User ID</param>
        /// <param name="sServer">[REF string] Server Name</param>
        /// <returns>TRUE or FALSE</returns>
        public bool InitializeData(string sDefCycle, string sBatchGroup, ref string sCycle, ref string sPeriod, ref string sXQuery, ref string sUQuery, ref string sBQuery, ref string sCountry, ref string sDBName, ref string sCompanyCode, ref string sCompanyName, ref string sUser, ref string sUserId, ref string sServer)
        {
            bool blnResult = false;
            try
            {
                // Runs first so that period, cycle and both query strings are filled. The cycle it
                // sets may be replaced just below.
                GetQueryDetails(ref sXQuery, ref sUQuery, ref sPeriod, ref sCycle);

                // The LoginToken cycle wins unless the default cycle is "S" or "B". For those two,
                // the session cycle or the default itself is used, so those pages keep their own
                // cycle.
                if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle != null && sDefCycle != "S" && sDefCycle != "B")
                {
                    sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.Trim().ToUpper();
                }
                else if (Session["CYCLE"] != null) sCycle = ((string)Session["CYCLE"]).ToUpper().Trim();
                else sCycle = sDefCycle;

                // A missing or blank country defaults to "SINGAPORE".
                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.Trim() != "") sCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.Trim();
                else sCountry = "SINGAPORE";

                GetConnectionDetails(ref sServer, ref sDBName, ref sUser, ref sUserId);

                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim() != "")
                {
                    sCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();

                    sCompanyName = "";
                    // The company name is looked up only over an already-open connection.
                    // Otherwise it stays empty even when a company code exists.
                    if (this.CONNECTIONS != null && this.CONNECTIONS.State == ConnectionState.Open)
                    {
                        Lorrerex.PayrollCore.DataAccess._COMPANIES oCompany = new PayrollCore.DataAccess._COMPANIES(this.CONNECTIONS, this.TRANSACTIONS);
                        if (oCompany.LoadByKey(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode)) sCompanyName = oCompany.CompanyName.Trim();
                        oCompany = null;
                    }
                }
                else
                {
                    sCompanyCode = "";
                    sCompanyName = "";
                }
                // Reset to a single space so callers get a concatenable value when no batch is
                // found or no connection is open.
                sBQuery = " ";

                if (this.CONNECTIONS != null && this.CONNECTIONS.State == ConnectionState.Open)
                {
                    Lorrerex.PayrollCore.DataAccess._BATCH oBatch = new PayrollCore.DataAccess._BATCH(this.CONNECTIONS, this.TRANSACTIONS);
                    // The batch key uses sPeriod and sCycle, so this must run after both are
                    // resolved above.
                    if (oBatch.LoadByKey(sBatchGroup, sPeriod, sCycle)) sBQuery = oBatch.QUERY_DATA;
                    oBatch = null;
                }
                blnResult = true;
            }
            catch (Exception ex)
            {
                // Any exception leaves the message in sErrMsg and returns false. Ref values
                // assigned before the throw keep their new contents.
                sErrMsg = ex.Message.ToString();
            }
            return blnResult;
        }

        /// <summary>
        /// This function is used to perform the Update the Bonus transaction record according to parameters
        /// </summary>
        /// <returns>TRUE or FALSE</returns>
        public bool UpdateBonusTrxRecord(int iBonusId, string sUserId, string sType, string sCategory, string sEmpNo, string sEmpName, double dBonusFactor, double dFixAmount, double dVarAmt1, double dVarAmt2, double dHourly, string sGroupCode, string sIsProrate)
        {

            // All thirteen values go into the parameter dictionary, but the five numeric ones are
            // read back from it below as text instead of being bound.
            Dictionary<string, object> dictInput = new Dictionary<string, object>();
            dictInput.Add(DB.GetParamSyntax() + "BONUSID", iBonusId);
            dictInput.Add(DB.GetParamSyntax() + "USERID", sUserId);
            dictInput.Add(DB.GetParamSyntax() + "TYPE", sType);
            dictInput.Add(DB.GetParamSyntax() + "CATEGORY", sCategory);
            dictInput.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo);
            dictInput.Add(DB.GetParamSyntax() + "EMP_NAME", sEmpName);
            dictInput.Add(DB.GetParamSyntax() + "FACTOR", dBonusFactor);
            dictInput.Add(DB.GetParamSyntax() + "FIXAMOUNT", dFixAmount);
            dictInput.Add(DB.GetParamSyntax() + "VAR_AMT1", dVarAmt1);
            dictInput.Add(DB.GetParamSyntax() + "VAR_AMT2", dVarAmt2);
            dictInput.Add(DB.GetParamSyntax() + "HOURLY", dHourly);
            dictInput.Add(DB.GetParamSyntax() + "GROUPCODE", sGroupCode);
            dictInput.Add(DB.GetParamSyntax() + "IS_PRORATE", sIsProrate);

            // FACTOR, FIXAMOUNT, VAR_AMT1, VAR_AMT2 and HOURLY are each turned into a string with
            // the current culture and passed through DoEncryptDecrypt with false. The result is
            // spliced into the statement text, while the other columns use bound placeholders. For
            // example, 1.5 becomes "1.5" before that call.
            string stmt = "UPDATE BONUSTRX SET USERID=" + DB.GetParamSyntax() + "USERID, TYPE=" + DB.GetParamSyntax() + "TYPE, CATEGORY=" + DB.GetParamSyntax() + "CATEGORY, EMP_NO=" + DB.GetParamSyntax() + "EMP_NO, EMP_NAME=" + DB.GetParamSyntax() + "EMP_NAME,"
               + "FACTOR =" + DoEncryptDecrypt(dictInput[DB.GetParamSyntax() + "FACTOR"].ToString(), false) + ","
               + "FIXAMOUNT =" + DoEncryptDecrypt(dictInput[DB.GetParamSyntax() + "FIXAMOUNT"].ToString(), false) + ","
               + "VAR_AMT1 =" + DoEncryptDecrypt(dictInput[DB.GetParamSyntax() + "VAR_AMT1"].ToString(), false) + ","
               + "VAR_AMT2 =" + DoEncryptDecrypt(dictInput[DB.GetParamSyntax() + "VAR_AMT2"].ToString(), false) + ","
               + "HOURLY =" + DoEncryptDecrypt(dictInput[DB.GetParamSyntax() + "HOURLY"].ToString(), false) + ","
               + "GROUPCODE=" + DB.GetParamSyntax() + "GROUPCODE, IS_PRORATE=" + DB.GetParamSyntax() + "IS_PRORATE WHERE BONUSID=" + DB.GetParamSyntax() + "BONUSID ";

            // Updates the BONUSTRX row matched by BONUSID and returns the helper's success flag.
            // The flag does not show whether any row matched.
            return DB.ExecuteNonQuery(stmt, false, dictInput);
        }

        #endregion
    }
}
