/*
 * Reads and writes payroll transaction data for one period. It finds employees who have rows for
 * the period but no cycle 'E' rows yet, counts YTDEMPL rows by period and cycle, copies
 * report-writer detail rows between REPORTDETAIL and REPORTDTL, and inserts or updates BONUSTRX
 * rows. It also works out per-request settings from the session tokens, falling back to
 * application settings, the current date or fixed literals. InitializeData calls GetQueryDetails
 * and then GetConnectionDetails, and it reads company and batch data only while the shared
 * CONNECTIONS object is open. Most methods return a bool and pass their results back through ref
 * arguments.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    { 
        /// <summary>
        /// Fills dtResult with EMPLOYEE rows whose EMP_NO has rows in tablename for sPeriod in some
        /// cycle other than 'E' and has no 'E' row for that period. GENERATEDB4 is a per-employee
        /// count of that period's 'E' rows with TRIAL_RUN 'F'.
        /// </summary>
        public bool GetTRXTableAllEmployeeNotEnd(string sPeriod, ref DataTable dtResult)
        {
            bool bReturn = false;
            string sSql = string.Empty;
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            // The key carries the provider prefix from GetParamSyntax so that it matches the
            // placeholder text in the SQL. One PERIOD entry serves all three places the statement
            // refers to it.
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            try
            {
                // As an example, an employee with period rows only in some other cycle is
                // returned, while one who also has an 'E' row for the period is dropped by the NOT
                // IN. Rows with an empty EMP_NO are never returned.
                bReturn = DB.FillTable("SELECT EMPLOYEE.*, (SELECT COUNT(*) FROM " + tablename + " P WHERE P.EMPCODE = EMPLOYEE.EMP_NO AND P.CYCLE ='E' AND P.PERIOD = " + DB.GetParamSyntax() + "PERIOD AND P.TRIAL_RUN ='F') AS GENERATEDB4 "
                     + "FROM EMPLOYEE "
                     + "WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN "
                     + "(SELECT DISTINCT EMPCODE FROM " + tablename + " WHERE EMPCODE IN (SELECT DISTINCT EMPCODE FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE <> 'E') "
                                                                    + "AND EMPCODE NOT IN (SELECT DISTINCT EMPCODE FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE IN ('E')))", false, ref dtResult, _parameters);
                // The flag becomes true whenever FillTable does not throw, so the caller sees
                // success even if FillTable itself returned false.
                bReturn = true;
            }
            catch (Exception ex)
            {
                // Any exception ends the method with false returned.
                string err = ex.Message.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// Picks the same set of employees as GetTRXTableAllEmployeeNotEnd and also excludes every
        /// EMP_NO listed in TABLE_REF. It builds the result in steps through six work tables
        /// created with SELECT ... INTO and then drops them.
        /// </summary>
        public bool GetTRXTableAllEmployeeNotEndInTransfer(string sPeriod, ref DataTable dtResult)
        {
            bool bReturn = false;
            string sSql = string.Empty;
            // Each failed step below adds one to this counter, and the remaining steps still run.
            int iReturn = 0;
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            try
            {
                // Removes the date and time separators and spaces from the culture-formatted
                // current time, so the result can be part of a table name. The names are therefore
                // only as distinct as that string, which goes no finer than seconds.
                string sTimeStamp = DateTime.Now.ToString().Replace("-", "").Replace(":", "").Replace("-", "").Replace("/", "").Replace(" ", "");

                // All six names share one stamp and differ only by suffix, so the single DROP
                // batch at the end can remove them together.
                string tempTable01 = "IMP" + sTimeStamp + "_01";
                string tempTable02 = "IMP" + sTimeStamp + "_02";
                string tempTable03 = "IMP" + sTimeStamp + "_03";
                string tempTable04 = "IMP" + sTimeStamp + "_04";
                string tempTable05 = "IMP" + sTimeStamp + "_05";
                string tempTable06 = "IMP" + sTimeStamp + "_06";
                //Taking out those that are not endrun
                sSql = "SELECT DISTINCT EMPCODE INTO " + tempTable01 + " FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE <> 'E' ";
                    // SELECT ... INTO creates its target table, so the statement fails if a table
                    // with that name already exists.
                    bReturn = DB.ExecuteNonQuery(sSql, false, _parameters);
                // A false from ExecuteNonQuery is only counted here; it does not stop the method.
                iReturn = (bReturn == false) ? iReturn + 1 : iReturn;

                //Taking out those that are endrun
                    sSql = "SELECT DISTINCT EMPCODE INTO " + tempTable02 + " FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE IN ('E') ";
                    // tempTable02 holds the codes that already have an 'E' row for the period.
                    // Step four subtracts this set.
                    bReturn = DB.ExecuteNonQuery(sSql, false, _parameters);
                iReturn = (bReturn == false) ? iReturn + 1 : iReturn;

                //Taking out all the list
                    sSql = "SELECT DISTINCT EMPCODE INTO " + tempTable03 + " FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD ";
                    // tempTable03 holds every distinct EMPCODE for the period, whatever its cycle.
                    bReturn = DB.ExecuteNonQuery(sSql, false, _parameters);
                iReturn = (bReturn == false) ? iReturn + 1 : iReturn;

                //Extracting out those that have not endrun
                sSql = "SELECT DISTINCT EMPCODE INTO " + tempTable04 + " FROM " + tempTable03 + " WHERE EMPCODE IN (SELECT DISTINCT EMPCODE FROM " + tempTable01 + ") "
                    + "AND EMPCODE NOT IN (SELECT DISTINCT EMPCODE FROM " + tempTable02 + ")";
                // No parameter dictionary is passed here because the statement only reads work
                // tables. A code that is in 01 and not in 02 ends up in 04; a code that is in both
                // 01 and 02 is left out.
                bReturn = DB.ExecuteNonQuery(sSql, false);
                iReturn = (bReturn == false) ? iReturn + 1 : iReturn;

                // GROUP BY makes EMP_NO distinct, giving the exclusion list used in the final
                // select.
                sSql = "SELECT EMP_NO INTO " + tempTable05 + " FROM TABLE_REF GROUP BY EMP_NO ";
                bReturn = DB.ExecuteNonQuery(sSql, false);
                iReturn = (bReturn == false) ? iReturn + 1 : iReturn;

                //Taking out endruns only
                sSql = "SELECT P.EMPCODE, COUNT(*) COUNTIN INTO " + tempTable06 + " FROM " + tablename + " P WHERE P.CYCLE ='E' AND P.PERIOD = " + DB.GetParamSyntax() + "PERIOD AND P.TRIAL_RUN ='F' GROUP BY P.EMPCODE ";
                // One row per EMPCODE with the count of its 'E' rows marked TRIAL_RUN 'F' for the
                // period.
                bReturn = DB.ExecuteNonQuery(sSql, false, _parameters);
                iReturn = (bReturn == false) ? iReturn + 1 : iReturn;

                // The lookup into tempTable06 returns NULL, not 0, for an employee with no
                // matching row, because the subquery then returns no row at all.
                sSql = "SELECT EMPLOYEE.*, (SELECT COUNTIN FROM " + tempTable06 + " WHERE EMPCODE = EMPLOYEE.EMP_NO) AS GENERATEDB4 "
                     + "FROM EMPLOYEE "
                     + "WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM " + tempTable04 + ") "
                     + "AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM " + tempTable05 + ") ";
                
                // FillTable is called without parameters because the statement names only work
                // tables.
                bReturn = DB.FillTable(sSql, false, ref dtResult);
                iReturn = (bReturn == false) ? iReturn + 1 : iReturn;

                // As in the sibling method, the returned flag ignores the step results counted in
                // iReturn.
                bReturn = true;

                // One batch drops all six stamped tables, and its result is not checked. It runs
                // only when every step above completes without throwing.
                sSql = "DROP TABLE " + tempTable01 + "; DROP TABLE " + tempTable02 + "; DROP TABLE " + tempTable03 + "; DROP TABLE " + tempTable04 + "; DROP TABLE " + tempTable05 + "; DROP TABLE " + tempTable06 + "; ";
                    DB.ExecuteNonQuery(sSql, false);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// Counts every YTDEMPL row for the period. This reads YTDEMPL directly, not tablename.
        /// </summary>
        public bool GetTRXTableDataCount(string sPeriod, ref double dCount)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            return DB.ExecuteScalar("SELECT COUNT(*) FROM YTDEMPL P WHERE P.PERIOD = " + DB.GetParamSyntax() + "PERIOD ", true, ref dCount, _parameters);
        }

        /// <summary>
        /// CYCLE&lt;&gt;'B' also leaves out rows whose CYCLE is NULL, because that comparison is
        /// not true for NULL.
        /// </summary>
        public bool GetTRXTableDataCountForBonus(string sPeriod, ref double dCount)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            return DB.ExecuteScalar("SELECT COUNT(*) FROM YTDEMPL P WHERE P.PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE<>'B'", true, ref dCount, _parameters);
        }

        /// <summary>
        /// Same count as the bonus variant, except that cycle 'S' rows are excluded instead of 'B'.
        /// Rows with a NULL CYCLE are left out here as well.
        /// </summary>
        public bool GetTRXTableDataCountForSpecial(string sPeriod, ref double dCount)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            return DB.ExecuteScalar("SELECT COUNT(*) FROM YTDEMPL P WHERE P.PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE<>'S'", true, ref dCount, _parameters);
        }

        /// <summary>
        /// Both the cycle and the period are bound as parameters, so only an exact CYCLE match is
        /// counted.
        /// </summary>
        public bool GetTRXTableDataCount(string sPeriod, string sCycle, ref double dCount)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            _parameters.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            return DB.ExecuteScalar("SELECT COUNT(*) FROM YTDEMPL P WHERE P.CYCLE=" + DB.GetParamSyntax()
                 + "CYCLE AND P.PERIOD =" + DB.GetParamSyntax() + "PERIOD ", true, ref dCount, _parameters);
        }
         
        /// <summary>
        /// Each output is taken from the session DbToken, trimmed, when the token and that property
        /// are present. Otherwise it comes from the matching appSettings key; sID receives Id or
        /// the SqlPassword setting.
        /// </summary>
        public void GetConnectionDetails(ref string sServer, ref string sDB, ref string sUserName, ref string sID)
        {
            // If the fallback key is missing from appSettings, calling ToString on the null value
            // throws NullReferenceException.
            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null)
                sDB = ((DbToken)HttpContext.Current.Session["DbToken"]).Database.Trim();
            else
                sDB = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
            
            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).User != null)
                sUserName = ((DbToken)HttpContext.Current.Session["DbToken"]).User.Trim();
            else
                sUserName = ConfigurationManager.AppSettings["SqlUser"].ToString();

            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Id != null)
                sID = ((DbToken)HttpContext.Current.Session["DbToken"]).Id.Trim();
            else
                sID = ConfigurationManager.AppSettings["SqlPassword"].ToString();
            // The test checks the token's Database property, while the value read is Server.
            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null)
                sServer = ((DbToken)HttpContext.Current.Session["DbToken"]).Server.Trim();
            else
                sServer = ConfigurationManager.AppSettings["SqlServer"].ToString();
        }

        /// <summary>
        /// Fills the period, cycle and two query fragments from the LoginToken, the EPayrollToken
        /// and plain session keys. sCYCLE is written only when the session holds CYCLE.
        /// </summary>
        public void GetQueryDetails(ref string sXQUERY, ref string sUQUERY, ref string sPERIOD, ref string sCYCLE) 
        {
            // Priority: a non-blank LoginToken Period, then the session PERIOD, then the current
            // year followed by the month padded to two digits. Month 3, for example, becomes 03,
            // giving a yyyyMM string.
            if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim() != "")
                sPERIOD = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
            else if (Session["PERIOD"] != null)
                sPERIOD = ((string)Session["PERIOD"]).Trim();
            else
                sPERIOD = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0');

            if (Session["CYCLE"] != null)
                sCYCLE = ((string)Session["CYCLE"]).ToUpper().Trim();

            // Without a token, XQuery becomes a single space rather than an empty string.
            if (HttpContext.Current.Session["EPayrollToken"] != null)
                sXQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            else
                sXQUERY = " ";

            // Adds a company filter when the code is non-blank and is not ALL in any letter case.
            // Single quotes are doubled, so O'Neil becomes 'O''Neil'. The tests use the trimmed
            // code, but the appended value is the untrimmed one.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim() != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim().ToUpper() != "ALL")
                sXQUERY = sXQUERY + " AND EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

            // UQUERY is used only when SIsQuery is exactly "Y"; any other value, including
            // lowercase y, yields a single space.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsQuery == "Y")
                sUQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            else
                sUQUERY = " ";
        }

        /// <summary>
        /// With sType "IN", copies the report's REPORTDETAIL rows with DELFLAG '0' into REPORTDTL
        /// and then deletes its DELFLAG '1' rows from REPORTDETAIL. Any other sType copies the
        /// REPORTDTL rows with DELFLAG '0' back into REPORTDETAIL.
        /// </summary>
        public bool ImportToReportDtlTable(Lorrerex.eSolution.ePayroll.Class.ReportWriterProfileItem itemReportWriter, bool bWithTrans, string sType)
        {
            string sSql = "";
            bool bReturn = false;
            if (sType == "IN")
            {
                sSql = "INSERT INTO REPORTDTL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE"
                    + ", FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG) "
                    + "SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE"
                    + ", FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG FROM REPORTDETAIL "
                    + "WHERE DELFLAG='0' and REPORTID=" + itemReportWriter.ReportId.ToString();
                  // bWithTrans is passed through to DB, so these statements take part in a
                  // transaction only if the caller asks for one.
                  bReturn = DB.ExecuteNonQuery(sSql, bWithTrans);

                sSql = "DELETE FROM REPORTDETAIL WHERE DELFLAG='1' and REPORTID=" + itemReportWriter.ReportId.ToString();
                  // This assignment replaces the insert's result, so on the "IN" path only the
                  // delete's outcome is returned.
                  bReturn = DB.ExecuteNonQuery(sSql, bWithTrans);
            }
            else
            {
                sSql = "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE"
                    + ", FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG) "
                    + "SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE"
                    + ", FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG FROM REPORTDTL "
                    + "WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG='0'";
                 bReturn = DB.ExecuteNonQuery(sSql, bWithTrans);
            }
            return bReturn;
        }

        /// <summary>
        /// Fills every ref output for a page from the session tokens and configuration, and looks
        /// up the company name and the batch query when CONNECTIONS is open. It returns false and
        /// sets sErrMsg if anything throws.
        /// </summary>
        public bool InitializeData(string sDefCycle, string sBatchGroup, ref string sCycle, ref string sPeriod, ref string sXQuery, ref string sUQuery, ref string sBQuery, ref string sCountry,
            ref string sDBName, ref string sCompanyCode, ref string sCompanyName, ref string sUser, ref string sUserId, ref string sServer)
        {
            bool bReturn = false;

            try
            {
                // Period, cycle and both query fragments come first, because the batch lookup
                // below needs sPeriod and sCycle.
                GetQueryDetails(ref sXQuery, ref sUQuery, ref sPeriod, ref sCycle);

                // The LoginToken cycle wins unless sDefCycle is "S" or "B". For example, with
                // sDefCycle "B", a LoginToken cycle set and no session CYCLE, sCycle ends up "B".
                // This replaces whatever GetQueryDetails put into sCycle.
                if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle != null && sDefCycle != "S" && sDefCycle != "B")
                {
                    sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.Trim().ToUpper();
                }
                else if (Session["CYCLE"] != null)
                    sCycle = ((string)Session["CYCLE"]).ToUpper().Trim();
                else
                    sCycle = sDefCycle;

                // A missing or blank Country falls back to the literal "SINGAPORE".
                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null
                    && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.Trim() != "")
                {
                    sCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.Trim();
                }
                else
                    sCountry = "SINGAPORE";

                GetConnectionDetails(ref sServer, ref sDBName, ref sUser, ref sUserId);

                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim() != "")
                {
                    sCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();
                    sCompanyName = "";
                    // The company name stays "" unless the connection is open and LoadByKey finds
                    // the company.
                    if (CONNECTIONS != null && CONNECTIONS.State == System.Data.ConnectionState.Open)
                    {
                        PayrollCore.DataAccess._COMPANIES itemCompanies = new PayrollCore.DataAccess._COMPANIES(CONNECTIONS, TRANSACTIONS);
                        // The key used is the untrimmed SCompanyCode, while sCompanyCode holds the
                        // trimmed copy.
                        if (itemCompanies.LoadByKey(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode))
                            sCompanyName = itemCompanies.CompanyName.Trim();
                        itemCompanies = null;
                    }
                }
                else
                {
                    sCompanyCode = "";
                    sCompanyName = "";
                }

                sBQuery = " ";
                // QUERY_DATA is loaded by batch group, period and cycle. If the connection is
                // closed or no batch row exists, sBQuery stays a single space.
                if (CONNECTIONS != null && CONNECTIONS.State == System.Data.ConnectionState.Open)
                {
                    PayrollCore.DataAccess._BATCH itemBatch = new PayrollCore.DataAccess._BATCH(CONNECTIONS, TRANSACTIONS);
                    if (itemBatch.LoadByKey(sBatchGroup, sPeriod, sCycle))
                        sBQuery = itemBatch.QUERY_DATA;
                    itemBatch = null;
                }

                bReturn = true;
            }
            catch (Exception ex)
            {
                // Outputs assigned before the exception keep their values; only the return flag
                // signals the failure.
                sErrMsg = ex.Message.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// Updates the BONUSTRX row matching iBonusId. The text fields are bound as parameters,
        /// while the five numeric amounts take a different route shown in the SQL below.
        /// </summary>
        public bool UpdateBonusTrxRecord(int iBonusId, string sUserId, string sType, string sCategory, string sEmpNo, string sEmpName, double dBonusFactor,
        double dFixAmount, double dVarAmt1, double dVarAmt2, double dHourly, string sGroupCode, string sIsProrate)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "BONUSID", iBonusId);
            _parameters.Add(DB.GetParamSyntax() + "USERID", sUserId);
            _parameters.Add(DB.GetParamSyntax() + "TYPE", sType);
            _parameters.Add(DB.GetParamSyntax() + "CATEGORY", sCategory);
            _parameters.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo);
            _parameters.Add(DB.GetParamSyntax() + "EMP_NAME", sEmpName);
            _parameters.Add(DB.GetParamSyntax() + "FACTOR", dBonusFactor);
            _parameters.Add(DB.GetParamSyntax() + "FIXAMOUNT", dFixAmount);
            _parameters.Add(DB.GetParamSyntax() + "VAR_AMT1", dVarAmt1);
            _parameters.Add(DB.GetParamSyntax() + "VAR_AMT2", dVarAmt2);
            _parameters.Add(DB.GetParamSyntax() + "HOURLY", dHourly);
            _parameters.Add(DB.GetParamSyntax() + "GROUPCODE", sGroupCode);
            _parameters.Add(DB.GetParamSyntax() + "IS_PRORATE", sIsProrate);

            // Each amount is read back from the dictionary, turned into a string with the current
            // culture, passed through DoEncryptDecrypt with false, and spliced straight into the
            // SQL. Those five dictionary entries are not referenced by any placeholder.
            string sSql = "UPDATE BONUSTRX SET USERID=" + DB.GetParamSyntax() + "USERID, TYPE=" + DB.GetParamSyntax() + "TYPE, CATEGORY=" + DB.GetParamSyntax()
                        +"CATEGORY, EMP_NO=" + DB.GetParamSyntax() + "EMP_NO, EMP_NAME=" + DB.GetParamSyntax() + "EMP_NAME,FACTOR =" 
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "FACTOR"].ToString(),false)+",FIXAMOUNT ="
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "FIXAMOUNT"].ToString(),false)+",VAR_AMT1 ="
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "VAR_AMT1"].ToString(),false)+",VAR_AMT2 ="
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "VAR_AMT2"].ToString(),false)+",HOURLY ="
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "HOURLY"].ToString(),false)+",GROUPCODE=" + DB.GetParamSyntax()+ "GROUPCODE, IS_PRORATE="
                        + DB.GetParamSyntax() + "IS_PRORATE WHERE BONUSID=" + DB.GetParamSyntax() + "BONUSID ";
            // Returns whatever ExecuteNonQuery reports, and an exception is not caught here.
            return DB.ExecuteNonQuery(sSql, false, _parameters);
        }

        /// <summary>
        /// Inserts a new BONUSTRX row without a BONUSID value. The five amounts are spliced into
        /// the VALUES list after DoEncryptDecrypt, just as in UpdateBonusTrxRecord.
        /// </summary>
        public bool InsertBonusTrxRecord(string sUserId, string sType, string sCategory, string sEmpNo, string sEmpName, double dBonusFactor, 
            double dFixAmount, double dVarAmt1, double dVarAmt2, double dHourly, string sGroupCode, string sIsProrate)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "USERID", sUserId);
            _parameters.Add(DB.GetParamSyntax() + "TYPE", sType);
            _parameters.Add(DB.GetParamSyntax() + "CATEGORY", sCategory);
            _parameters.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo);
            _parameters.Add(DB.GetParamSyntax() + "EMP_NAME", sEmpName);
            _parameters.Add(DB.GetParamSyntax() + "FACTOR", dBonusFactor);
            _parameters.Add(DB.GetParamSyntax() + "FIXAMOUNT", dFixAmount);
            _parameters.Add(DB.GetParamSyntax() + "VAR_AMT1", dVarAmt1);
            _parameters.Add(DB.GetParamSyntax() + "VAR_AMT2", dVarAmt2);
            _parameters.Add(DB.GetParamSyntax() + "HOURLY", dHourly);
            _parameters.Add(DB.GetParamSyntax() + "GROUPCODE", sGroupCode);
            _parameters.Add(DB.GetParamSyntax() + "IS_PRORATE", sIsProrate);

            string sSql = "INSERT INTO BONUSTRX (USERID, TYPE, CATEGORY, EMP_NO, EMP_NAME, FACTOR, FIXAMOUNT, VAR_AMT1, VAR_AMT2, HOURLY, GROUPCODE, IS_PRORATE) "
                        + "VALUES (" + DB.GetParamSyntax() + "USERID, "
                        + DB.GetParamSyntax() + "TYPE, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "EMP_NO, " + DB.GetParamSyntax() + "EMP_NAME, " 
                        + DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "FACTOR"].ToString(),false)+","
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "FIXAMOUNT"].ToString(),false)+","
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "VAR_AMT1"].ToString(),false)+","
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "VAR_AMT2"].ToString(),false)+","
                        +DoEncryptDecrypt(_parameters[DB.GetParamSyntax() + "HOURLY"].ToString(),false)+"," + DB.GetParamSyntax() + "GROUPCODE, " + DB.GetParamSyntax() + "IS_PRORATE) ";
            return DB.ExecuteNonQuery(sSql, false, _parameters);
        }
    }
}
