/*
 * Builds parameterised SQL lookups and employee-row queries for a payroll run page, plus two
 * formula evaluators that turn script variables into payroll amounts. Code-description, setup,
 * exchange-rate, fund-flag, CPF-reference and currency lookups each return one value. The
 * GetEmployeeTable family shares one pattern: a fixed SELECT on EMPLOYEE whose WHERE starts with a
 * non-empty EMP_NO test, then caller-supplied clause fragments appended verbatim, then optional
 * year, batch-group or ORDER BY parts. Two overloads read the instance field tablename for a
 * per-employee run count, and one branch depends on PayrollSession.Customize_Company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Class.Constants;
using System.Collections;
using Lorrerex.DataUtil;
using System.Data.SqlTypes;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using System.Data.Common;
using System.Security.Cryptography;
using System.IO.Compression;
using Lorrerex.WebUtil;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using EWSoftware.Web;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        #region Common
        /// <summary>
        /// Resolves a report column's stored code to its description. The column name is first
        /// matched against CODE_COMPLETE1 or CODE_COMPLETE2 in CODE to find its category. COMPANY
        /// and OLD_COMPANY are instead resolved through COMPANIES by company code. The first
        /// matching row's text is trimmed and returned, and any lookup with no rows yields "".
        /// </summary>
        public string GetDescriptionFromCode(ReportWriterProfileItem itemReportWriter)
        {

            string sCat = "";
            DataTable dt = new DataTable();
            DataTable dtd = new DataTable();

            // The trimmed, upper-cased name is written back onto the caller's item, so the caller
            // sees the change. Both comparisons below work on this form.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            Dictionary<string, object> pDic = new Dictionary<string, object>();
            pDic.Add("COLUMNNAME", itemReportWriter.ColumnName);
            // TOP 1 keeps one category when several codes list the same column name. This query
            // runs even for the company columns, which never use its result.
            string sSQL1 = "SELECT TOP 1 CATEGORY FROM CODE WHERE [CODE_COMPLETE1]=" + DB.GetParamSyntax() + "COLUMNNAME OR [CODE_COMPLETE2]=" + DB.GetParamSyntax() + "COLUMNNAME ";
            DB.ExecuteScalar(sSQL1, false, ref sCat, pDic);

            if (itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANY" || itemReportWriter.ColumnName.Trim().ToUpper() == "OLD_COMPANY")
            {
                string sSQL = "";
                Dictionary<string, object> pCompany = new Dictionary<string, object>();
                pCompany.Add("COMPANYCODE", Convert.ToString(itemReportWriter.FieldValue) ?? "");
                sSQL = sSQL = "SELECT COMPANYCODE, COMPANYNAME FROM COMPANIES WHERE COMPANYCODE=" + DB.GetParamSyntax() + "COMPANYCODE";
                DB.FillTable(sSQL, false, ref dt, pCompany);
                if (dt.Rows.Count == 0)
                    return "";
                else
                {
                    DataRow dr = dt.Rows[0];
                    // DataRow column lookup ignores case, so "CompanyName" finds the COMPANYNAME
                    // column the query selects.
                    return dr["CompanyName"].ToString().Trim();
                }
            }
            else
            {
                Dictionary<string, object> pCode = new Dictionary<string, object>();
                // An empty category only matches CODE rows whose CATEGORY is empty, which normally
                // gives no row and so "".
                pCode.Add("CATEGORY", sCat ?? "");
                pCode.Add("CODE", Convert.ToString(itemReportWriter.FieldValue) ?? "");
                string sSQLd = "SELECT CODE, [DESC] FROM CODE WHERE CATEGORY=" + DB.GetParamSyntax() + "CATEGORY and Code=" + DB.GetParamSyntax() + "CODE";
                DB.FillTable(sSQLd, false, ref dtd, pCode);
                if (dtd.Rows.Count == 0)
                    return "";
                else
                {
                    DataRow dr = dtd.Rows[0];
                    return dr["DESC"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Evaluates a formula with each variable bound to its employee (EE) amount for the given
        /// period, cycle and employee. Each entry of aVariables is treated as an ID and mapped to a
        /// code. IDs with no code get no argument at all. A code whose amount lookup reports
        /// failure is bound to 0. The filled table and the formula go to GetScriptResult.
        /// </summary>
        public string GetEEValuesFromFormula(string sFormula, string sPeriod, string sCycle, string sEmployee)
        {

            //Get Variables Values
            Hashtable sArguments = new Hashtable();
            string[] aVariables = null;
            // aVariables is filled by reference. The loop below runs only when this call returns
            // true, so on false GetScriptResult gets an empty argument table.
            bool bV1 = TS.Script.NetScript.InitializeScript(sFormula, ref aVariables);

            if (bV1)
            {
                for (int i = 0; i < aVariables.Length; i++)
                {
                    double dblEe = 0;
                    double dblEr = 0;
                    string sCode = "";

                    if (GetCodeFromID(aVariables[i].ToString(), true, ref sCode) && sCode != null && sCode.Trim().Length > 0)
                    {
                        if (GetAmountEEFromCode(sCode.Trim(), sPeriod, sCycle, sEmployee, ref dblEe) == false)
                            dblEe = 0;
                        if (GetAmountERFromCode(sCode.Trim(), sPeriod, sCycle, sEmployee, ref dblEr) == false)
                            dblEr = 0;

                        // Hashtable.Add throws ArgumentException if the same variable name appears
                        // twice in aVariables. The ER amount fetched above is not bound here.
                        sArguments.Add(aVariables[i], dblEe);
                    }
                }
            }
            return GetScriptResult(sArguments, sFormula);
        }

        /// <summary>
        /// Mirrors GetEEValuesFromFormula step for step, except that each variable is bound to the
        /// employer (ER) amount instead of the EE amount.
        /// </summary>
        public string GetERValuesFromFormula(string sFormula, string sPeriod, string sCycle, string sEmployee)
        {

            //Get Variables Values
            Hashtable sArguments = new Hashtable();
            string[] aVariables = null;
            bool bV1 = TS.Script.NetScript.InitializeScript(sFormula, ref aVariables);

            if (bV1)
            {
                for (int i = 0; i < aVariables.Length; i++)
                {
                    double dblEe = 0;
                    double dblEr = 0;
                    string sCode = "";

                    if (GetCodeFromID(aVariables[i].ToString(), true, ref sCode) && sCode != null && sCode.Trim().Length > 0)
                    {
                        if (GetAmountEEFromCode(sCode.Trim(), sPeriod, sCycle, sEmployee, ref dblEe) == false)
                            dblEe = 0;
                        if (GetAmountERFromCode(sCode.Trim(), sPeriod, sCycle, sEmployee, ref dblEr) == false)
                            dblEr = 0;

                        // Only dblEr is bound. A repeated variable name makes Add throw, as in the
                        // EE version.
                        sArguments.Add(aVariables[i], dblEr);
                    }
                }
            }
            return GetScriptResult(sArguments, sFormula);
        }

        /// <summary>
        /// Returns the upper-cased VALUE for a category/parameter pair in E_SETUP0. If either
        /// argument is null or empty, no query runs and "" is returned. If the query yields nothing
        /// or an empty value, the result is "0", so callers can tell "not asked" ("") from "not
        /// set" ("0").
        /// </summary>
        public string GetESetup0(string sKey, string sCategory)
        {

            string sResult = "";
            Dictionary<string, object> pDic = new Dictionary<string, object>();
            pDic.Add("CATEGORY", sCategory);
            pDic.Add("PARAM", sKey);
            // Only the columns are upper-cased in SQL. The arguments go in unchanged, so a
            // mixed-case argument matches only if the database collation ignores case.
            string sSql = "SELECT UPPER([VALUE]) VALUE FROM E_SETUP0 WHERE UPPER(CATEGORY)=" + DB.GetParamSyntax() + "CATEGORY AND UPPER([PARAM]) = " + DB.GetParamSyntax() + "PARAM";

            if (!string.IsNullOrEmpty(sKey) && !string.IsNullOrEmpty(sCategory))
            {
                DB.ExecuteScalar(sSql, false, ref sResult, pDic);
                if (string.IsNullOrEmpty(sResult)) sResult = "0";
            }
            return sResult;
        }

        #endregion

        /// <summary>
        /// Looks up the EXRATE row for base currency, exchange code and period. Both codes are
        /// trimmed and upper-cased, and the period is only trimmed. A null argument throws
        /// NullReferenceException before any query. dRate starts at 0 and is returned unless a
        /// value is written into it.
        /// </summary>
        public double GetExchangeRate(string sBaseCode, string sExchangeCode, string sPeriod)
        {
            double dRate = 0;
            Dictionary<string, object> pDic = new Dictionary<string, object>();
            pDic.Add("CURR", sBaseCode.ToUpper().Trim());
            pDic.Add("EXCODE", sExchangeCode.ToUpper().Trim());
            pDic.Add("PERIOD", sPeriod.Trim());
            // Passes true for the flag that GetEmployeeCPFReference forwards as bWithTrans. The
            // neighbouring lookups pass false.
            DB.ExecuteScalar("SELECT EX_RATE FROM EXRATE WHERE CURR=" + DB.GetParamSyntax() + "CURR AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND EXCODE=" + DB.GetParamSyntax() + "EXCODE ", true, ref dRate, pDic);
            return dRate;
        }

        /// <summary>
        /// Returns the IS_CHG_FUND value for one employee, or "" if nothing is written into
        /// sResult. EMP_NO is trimmed first, so a null number throws.
        /// </summary>
        public string GetEmployeeChangeFund(string EMP_NO)
        {
            string sResult = string.Empty;
            Dictionary<string, object> pDic = new Dictionary<string, object>();
            pDic.Add("EMP_NO", EMP_NO.Trim());
            DB.ExecuteScalar("SELECT IS_CHG_FUND FROM EMPLOYEE WHERE EMP_NO=" + DB.GetParamSyntax() + "EMP_NO;", false, ref sResult, pDic);
            return sResult;
        }

        /// <summary>
        /// Fills dtEmployee with every EMPLOYEE column. The three fragments are concatenated
        /// straight after EMP_NO&lt;&gt;'' with no separator, so each non-empty fragment must begin
        /// with a space and a connector such as " AND ...". An exception is caught here and leaves
        /// bReturn false.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee)
        {
            bool bReturn = false;
            try
            {
                bReturn = DB.FillTable("SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY, false, ref dtEmployee);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }


        /// <summary>
        /// Same filtering as GetEmployeeTable, but only EMP_NO, EMP_NAME and BONUS_FACTOR come
        /// back, for callers that need a narrow row.
        /// </summary>
        public bool GetEmployeeTableNew(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee)
        {

            bool bReturn = false;
            try
            {
                bReturn = DB.FillTable("SELECT EMP_NO,EMP_NAME,BONUS_FACTOR FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY, false, ref dtEmployee);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }
        /// <summary>
        /// Adds a year window to GetEmployeeTable. sYear is parsed as four digits outside the try
        /// block, so a non-numeric year throws FormatException to the caller instead of returning
        /// false.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, string sYear)
        {
            bool bReturn = false;

            DateTime dtFrom = DateTime.ParseExact("01/01/" + sYear, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            DateTime dtTo = DateTime.ParseExact("31/12/" + sYear, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

            string sSql = "SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY;
            // Keeps employees whose LAST_PAYMENT_DATE falls between 1 January and 31 December of
            // sYear (sent as month-day-year text), is NULL, equals the literal shown, or lies in a
            // later year. sYear is spliced in as a bare number for the YEAR comparison.
            sSql += " AND (LAST_PAYMENT_DATE BETWEEN '" + dtFrom.ToString("MM-dd-yyyy") + "' AND '" + dtTo.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL  OR LAST_PAYMENT_DATE = '01/01/1900' OR " + sYear + " < YEAR(LAST_PAYMENT_DATE)) ";

            try
            {
                bReturn = DB.FillTable(sSql, false, ref dtEmployee);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }
        /// <summary>
        /// Returns every EMPLOYEE column plus GENERATEDB4, the count of rows in the table named by
        /// tablename for that employee, cycle and period with TRIAL_RUN='F'. The employees are
        /// limited to one batch group. dParams must supply CYCLE, PERIOD and BATCH_GROUP, because
        /// the SQL references all three.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bReturn = false;
            try
            {
                bReturn = DB.FillTable("SELECT EMPLOYEE.*, " +
                                                      "(SELECT COUNT(*) FROM " + tablename + " P WHERE P.EMPCODE=EMPLOYEE.EMP_NO " +
                                                        "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                                                        "AND P.TRIAL_RUN='F') AS GENERATEDB4 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY, false, ref dtEmployee, dParams);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }

        /// <summary>
        /// Narrow version of the dParams overload. GENERATEDB4 counts YTDEMPL rows for the
        /// employee, cycle and period without a trial-run filter. When Customize_Company equals the
        /// value tested below, EMP_TYPE, DEPARTMENT_CODE and OCCUPATION_CODE are selected as well.
        /// dParams needs CYCLE, PERIOD and BATCH_GROUP.
        /// </summary>
        public bool GetEmployeeTableNew(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bReturn = false;
            try
            {
                if (PayrollSession.Customize_Company == "LORREVEX")
                    bReturn = DB.FillTable("SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_TYPE,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.OCCUPATION_CODE," +
                         "(SELECT COUNT(EMP_CODE) FROM YTDEMPL P WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                         "AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD) AS GENERATEDB4,EMPLOYEE.EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY, false, ref dtEmployee, dParams);
                else
                    bReturn = DB.FillTable("SELECT EMPLOYEE.EMP_NO, " +
                     "(SELECT COUNT(EMP_CODE) FROM YTDEMPL P WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                     "AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD) AS GENERATEDB4,EMPLOYEE.EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY, false, ref dtEmployee, dParams);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }

        /// <summary>
        /// Selects only the columns listed in dFields, in key order. Keys must run 0..Count-1,
        /// because a gap throws KeyNotFoundException, which is caught and returns false. For
        /// example, {0:"EMP_NO",1:"EMP_NAME"} builds "SELECT EMP_NO, EMP_NAME FROM EMPLOYEE WHERE
        /// EMP_NO&lt;&gt;'' ..." plus the fragments.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<int, object> dFields)
        {

            bool bReturn = false;
            string sSqlQuery = string.Empty;

            try
            {
                sSqlQuery = "SELECT ";
                for (int i = 0; i < dFields.Count; i++)
                {
                    sSqlQuery += dFields[i].ToString();
                    if (i == dFields.Count - 1) sSqlQuery += " ";
                    else sSqlQuery += ", ";
                }
                sSqlQuery += "FROM EMPLOYEE WHERE EMP_NO<>'' " + XQUERY + UQUERY + WQUERY;

                // The result replaces the caller's dtEmployee reference instead of filling the
                // table passed in. "sBonusIndividual" is the name passed to GetDataTable.
                dtEmployee = GetDataTable(sSqlQuery, "sBonusIndividual", false);
                
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }


        /// <summary>
        /// Combines the dFields column list with the same year window as the sYear overload. The
        /// year is parsed before the try block, so a bad sYear throws FormatException to the caller
        /// rather than returning false.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<int, object> dFields, string sYear)
        {

            bool bReturn = false;
            string sSqlQuery = string.Empty;

            DateTime dtFrom = DateTime.ParseExact("01/01/" + sYear, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            DateTime dtTo = DateTime.ParseExact("31/12/" + sYear, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

            try
            {
                sSqlQuery = "SELECT ";
                for (int i = 0; i < dFields.Count; i++)
                {
                    sSqlQuery += dFields[i].ToString();
                    if (i == dFields.Count - 1) sSqlQuery += " ";
                    else sSqlQuery += ", ";
                }
                sSqlQuery += "FROM EMPLOYEE WHERE EMP_NO<>'' " + XQUERY + UQUERY + WQUERY;
                sSqlQuery += " AND (LAST_PAYMENT_DATE BETWEEN '" + dtFrom.ToString("MM-dd-yyyy") + "' AND '" + dtTo.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL  OR LAST_PAYMENT_DATE = '01/01/1900' OR " + sYear + " < YEAR(LAST_PAYMENT_DATE)) ";

                // As in the other dFields overload, dtEmployee is reassigned to the returned
                // table.
                dtEmployee = GetDataTable(sSqlQuery, "sBonusIndividual", false);
                
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }

        /// <summary>
        /// Builds the CYCLE, PERIOD and BATCH_GROUP parameters from its arguments and runs the same
        /// tablename-based GENERATEDB4 query as the dParams overload, with one combined clause
        /// ALLQUERY. There is no try/catch, so database exceptions reach the caller, and the
        /// returned bool comes directly from FillTable.
        /// </summary>
        public bool GetEmployeeTable(string ALLQUERY, string PERIOD, string CYCLE, string BATCH_GROUP, ref DataTable dtEmployee)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add("PERIOD", PERIOD);
            dParams.Add("CYCLE", CYCLE);
            dParams.Add("BATCH_GROUP", BATCH_GROUP);
            return DB.FillTable("SELECT EMPLOYEE.*, " +
                                   "(SELECT COUNT(*) FROM " + tablename + " P WHERE P.EMPCODE=EMPLOYEE.EMP_NO " +
                                     "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                                     "AND P.TRIAL_RUN='F') AS GENERATEDB4 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + ALLQUERY, false, ref dtEmployee, dParams);
        }

        /// <summary>
        /// Like the first GetEmployeeTable, but ORDERBY follows " ORDER BY " verbatim. It must
        /// therefore be a non-empty column list, since an empty one leaves a dangling ORDER BY and
        /// the caught exception returns false.
        /// </summary>
        public bool GetEmployeeTableOrder(string XQUERY, string UQUERY, string WQUERY, string ORDERBY, ref DataTable dtEmployee)
        {
            bool bReturn = false;
            try
            {
                bReturn = DB.FillTable("SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY + " ORDER BY " + ORDERBY, false, ref dtEmployee);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// Ordered variant that returns only EMP_NO, for callers that just iterate employee
        /// numbers.
        /// </summary>
        public bool GetEmployeeTableOrderNew(string XQUERY, string UQUERY, string WQUERY, string ORDERBY, ref DataTable dtEmployee)
        {
            bool bReturn = false;
            try
            {
                bReturn = DB.FillTable("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY + " ORDER BY " + ORDERBY, false, ref dtEmployee);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// Ordered variant with the sYear window. The year filter is appended before ORDER BY,
        /// because SQL requires ORDER BY last. sYear is parsed outside the try block, so a bad
        /// value throws.
        /// </summary>
        public bool GetEmployeeTableOrder(string XQUERY, string UQUERY, string WQUERY, string ORDERBY, ref DataTable dtEmployee, string sYear)
        {
            bool bReturn = false;

            DateTime dtFrom = DateTime.ParseExact("01/01/" + sYear, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            DateTime dtTo = DateTime.ParseExact("31/12/" + sYear, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

            try
            {
                string sSql = "SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY;
                sSql += " AND (LAST_PAYMENT_DATE BETWEEN '" + dtFrom.ToString("MM-dd-yyyy") + "' AND '" + dtTo.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL  OR LAST_PAYMENT_DATE = '01/01/1900' OR " + sYear + " < YEAR(LAST_PAYMENT_DATE)) ";
                sSql += " ORDER BY " + ORDERBY;
                bReturn = DB.FillTable(sSql, false, ref dtEmployee);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }

            return bReturn;
        }

        /// <summary>
        /// Returns EMP_NO for employees whose EMPMISC row has AWS_IND other than 'T'. ISNULL makes
        /// a NULL flag count as not 'T', so those employees are included too. The comma join keeps
        /// only employees present in both tables, and the caller's fragments may filter on either
        /// table.
        /// </summary>
        public bool GetExcludeAWSEmpNoTableOrder(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtExcludeAWSEmpNo)
        {
            bool bReturn = false;
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            try
            {
                bReturn = DB.FillTable("SELECT EMPMISC.EMP_NO FROM EMPMISC,EMPLOYEE WHERE ISNULL(AWS_IND,'') <> 'T' " +" AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO "+ " AND EMPLOYEE.EMP_NO<>'' " + XQUERY + UQUERY + WQUERY, false, ref dtExcludeAWSEmpNo);
                bReturn = true;
            }
            catch (Exception ex)
            {
                string sEmp = ex.Message.ToString();
            }
            return bReturn;
        }

        /// <summary>
        /// Reads EMPLOYER_CPF_REF for one employee into sCPFReference and returns the success flag
        /// from the lookup call. bWithTrans is forwarded unchanged, and a null sEmpCode throws when
        /// trimmed.
        /// </summary>
        public bool GetEmployeeCPFReference(ref string sCPFReference, string sEmpCode, bool bWithTrans)
        { 
            Dictionary<string, object> pDic = new Dictionary<string, object>();
            pDic.Add("EMP_NO", sEmpCode.Trim());
            return DB.ExecuteScalar("SELECT EMPLOYEE.EMPLOYER_CPF_REF FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ", bWithTrans, ref sCPFReference, pDic);
        }

        /// <summary>
        /// Returns a fixed set of EMPLOYEE columns filtered by two clause fragments, with no WQUERY
        /// and no try/catch. Exceptions reach the caller, and the return value comes straight from
        /// FillTable.
        /// </summary>
        public bool GetEmployeeTableLimited(string XQUERY, string UQUERY, ref DataTable dtLimited)
        {
            string sSqlQuery = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE," +
                                          " EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS," +
                                          " EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE," +
                                          " EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT," +
                                          " EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CATEGORY_CODE," +
                                          " EMPLOYEE.COMPANYCODE, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE," +
                                          " EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.RENEWAL, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.BATCH_GROUP," +
                                          " EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND " +
                                          "FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' " + XQUERY + UQUERY;
            return DB.FillTable(sSqlQuery, false, ref dtLimited);
        }

        /// <summary>
        /// Returns the employee's FCURR_CODE value. Any exception is caught, and the method then
        /// returns whatever sResult holds, starting from "".
        /// </summary>
        public string GetEmployeeLocalCurrency(string sEmpNo)
        {
            string sResult = string.Empty;
            Dictionary<string, object> pDic = new Dictionary<string, object>();
            pDic.Add("EMP_NO", sEmpNo.Trim());
            try
            {
                DB.ExecuteScalar("SELECT FCURR_CODE FROM EMPLOYEE WHERE EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ", false, ref sResult, pDic);
            }
            catch(Exception ex)
            {
                string str = ex.Message.ToString();
            }
            return sResult;
        }

    }
}
