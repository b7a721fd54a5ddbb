/*
 * Reads payroll-run data for employees: decimal places for pay and overtime amounts, descriptions
 * for codes and companies, formula values, setup flags, exchange rates and many variants of
 * employee lists. Most lookups go through the DB helper and bind values through
 * DB.GetParamSyntax() placeholders and a name-to-value dictionary. The employee-list methods also
 * paste caller-built SQL fragments (XQUERY, UQUERY, WQUERY, ALLQUERY, ORDERBY) straight into the
 * query text. List methods fill a DataTable passed by ref and return a flag, while scalar lookups
 * return a value or a default. The methods read the tablename field and EPayrollSession but set no
 * shared state, so they need no call order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {
        
        #region Membership and Initialization

        /// <summary>
        /// Returns the number of decimal places to use for an employee's amounts, as a string.
        /// INDONESIA short-circuits to "0" without querying. Every other country reads CODE6 of the
        /// PAYPARA1 profile: employee → company → company/country row for sCOUNTRY → profile.
        /// </summary>
        public string GetDecimalPlaces(string sEMP_NO, string sCOUNTRY)
        {
            // The value is preset to "2", and any empty result after the query also falls back to
            // "2".
            string DecimalPlaces = "2";

            if (sCOUNTRY == "INDONESIA")
                return "0";
            else
            {
                // The second argument is false here, while GetEmployeeCPFReference passes its
                // bWithTrans flag in the same position.
                DB.ExecuteScalar("SELECT P.CODE6 FROM EMPLOYEE E, Companies_Countries C, PAYPARA1 P WHERE E.COMPANYCODE = C.CompanyCode AND C.Country = " + DB.GetParamSyntax() + "COUNTRY AND C.PROFILECODE = P.PROFILECODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ", false, ref DecimalPlaces, new Dictionary<string, object>() { { "COUNTRY", sCOUNTRY }, { "EMP_NO", sEMP_NO } });
                if (!string.IsNullOrEmpty(DecimalPlaces))
                    return DecimalPlaces;
                else
                    return "2";
            }
        }


        #endregion

        #region OT Methods
        /// <summary>
        /// Same lookup path as GetDecimalPlaces but reads CODE5, and it has no country shortcut, so
        /// INDONESIA also queries the profile. Empty results give "2".
        /// </summary>
        public string GetDecimalPlacesOT(string sEMP_NO, string sCOUNTRY)
        {
            string DecimalPlaces = "2";
            DB.ExecuteScalar("SELECT P.CODE5 FROM EMPLOYEE E, Companies_Countries C, PAYPARA1 P WHERE E.COMPANYCODE = C.CompanyCode AND C.Country = " + DB.GetParamSyntax() + "COUNTRY AND C.PROFILECODE = P.PROFILECODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ", false, ref DecimalPlaces, new Dictionary<string, object>() { { "COUNTRY", sCOUNTRY }, { "EMP_NO", sEMP_NO } });
            if (!string.IsNullOrEmpty(DecimalPlaces))
                return DecimalPlaces;
            else
                return "2";
        }

        #endregion

        #region E_SETUP0 Methods
        /// <summary>
        /// Turns the code held in itemReportWriter.FieldValue into its description, chosen by the
        /// column the value came from. It returns "" when no matching company or code row exists.
        /// </summary>
        public string GetDescriptionFromCode(ReportWriterProfileItem itemReportWriter)
        {
            string sCategory = "";
            DataTable dtTempCode = new DataTable();

            DataTable dtTempComp = new DataTable();
            // Normalises ColumnName on the caller's object itself, so the trimmed upper-case name
            // stays on the item after this returns.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            // Finds the CODE category whose CODE_COMPLETE1 or CODE_COMPLETE2 equals the column
            // name. TOP 1 picks a single row if several match.
            string strSql = "SELECT TOP 1 CATEGORY FROM CODE WHERE [CODE_COMPLETE1]=" + DB.GetParamSyntax() + "COLUMNNAME OR [CODE_COMPLETE2]=" + DB.GetParamSyntax() + "COLUMNNAME ";
            DB.ExecuteScalar(strSql, false, ref sCategory, new Dictionary<string, object>() { { "COLUMNNAME", itemReportWriter.ColumnName } });
            // COMPANY and OLD_COMPANY columns hold company codes, not CODE entries, so they are
            // looked up in COMPANIES instead. The category read above is not used on this path.
            if (itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANY" || itemReportWriter.ColumnName.Trim().ToUpper() == "OLD_COMPANY")
            {
                strSql = strSql = "SELECT COMPANYCODE, COMPANYNAME FROM COMPANIES WHERE COMPANYCODE=" + DB.GetParamSyntax() + "COMPANYCODE";
                // Prefixing "" turns a null FieldValue into an empty string before binding.
                bool bResult = DB.FillTable(strSql, false, ref dtTempComp, new Dictionary<string, object>() { { "COMPANYCODE", "" + itemReportWriter.FieldValue } });
                if (dtTempComp.Rows.Count == 0)
                    return "";
                else
                {
                    DataRow drTemp = dtTempComp.Rows[0];
                    return drTemp["CompanyName"].ToString().Trim();
                }
            }
            else
            {
                // Matches both category and code, because the same code can exist under different
                // categories. A null category is bound as "".
                string strSqlCode = "SELECT CODE, [DESC] FROM CODE WHERE CATEGORY=" + DB.GetParamSyntax() + "CATEGORY and Code=" + DB.GetParamSyntax() + "CODE";
                bool bResultCode = DB.FillTable(strSqlCode, false, ref dtTempCode, new Dictionary<string, object>() { { "CATEGORY", sCategory ?? "" }, { "CODE", "" + itemReportWriter.FieldValue } });
                if (dtTempCode.Rows.Count == 0)
                    return "";
                else
                {
                    DataRow drTemp = dtTempCode.Rows[0];
                    return drTemp["DESC"].ToString().Trim();
                }
            }
            
        }
        #endregion

        #region P_HRECORDS Methods
        /// <summary>
        /// Evaluates a script formula with employee-side amounts. For each tag the script engine
        /// finds in sFormula, the tag is mapped to a code, and that code's EE amount for the
        /// period, cycle and employee becomes the tag's value. GetScriptResult then runs the
        /// formula with those values. Tags with no code are left out of the table.
        /// </summary>
        public string GetEEValuesFromFormula(string sFormula, string sPeriod, string sCycle, string sEmployee)
        {
            Hashtable htScript = new Hashtable();
            //first grab the actual tags -- ie. variables
            string[] actualValues = null;
            bool bFlag = TS.Script.NetScript.InitializeScript(sFormula, ref actualValues);

            // If the formula cannot be parsed into tags, the table stays empty and the formula is
            // still passed to GetScriptResult.
            if (bFlag)
            {
                for (int index = 0; index < actualValues.Length; index++)
                {
                    double dEEamtarr = 0.0;
                    double dERamtarr = 0.0;

                    string sTempCode = "";

                    if (this.GetCodeFromID(actualValues[index].ToString(), true, ref sTempCode) && sTempCode != null && sTempCode.Trim().Length > 0)
                    {
                        // A failed amount lookup counts as 0.0 rather than skipping the tag.
                        if (!this.GetAmountEEFromCode(sTempCode.Trim(), sPeriod, sCycle, sEmployee, ref dEEamtarr))
                            dEEamtarr = 0.0;
                        if (!this.GetAmountERFromCode(sTempCode.Trim(), sPeriod, sCycle, sEmployee, ref dERamtarr))
                            dERamtarr = 0.0; 

                        // Hashtable.Add throws if the same tag is added twice, so this relies on
                        // InitializeScript returning each tag once.
                        htScript.Add(actualValues[index], dEEamtarr);
                    }
                }

            }

            return GetScriptResult(htScript, sFormula);
        }

        /// <summary>
        /// Mirror of GetEEValuesFromFormula that feeds the employer-side (ER) amount of each tag's
        /// code into the formula instead of the EE amount.
        /// </summary>
        public string GetERValuesFromFormula(string sFormula, string sPeriod, string sCycle, string sEmployee)
        {
            Hashtable htScript = new Hashtable();
            //first grab the actual tags -- ie. variables
            string[] actualValues = null;
            bool bFlag = TS.Script.NetScript.InitializeScript(sFormula, ref actualValues);

            if (bFlag)
            {
                for (int index = 0; index < actualValues.Length; index++)
                {
                    double dEEamtarr = 0.0;
                    double dERamtarr = 0.0;

                    string sTempCode = "";

                    if (this.GetCodeFromID(actualValues[index].ToString(), true, ref sTempCode) && sTempCode != null && sTempCode.Trim().Length > 0)
                    {
                        if (!this.GetAmountEEFromCode(sTempCode.Trim(), sPeriod, sCycle, sEmployee, ref dEEamtarr))
                            dEEamtarr = 0.0;
                        if (!this.GetAmountERFromCode(sTempCode.Trim(), sPeriod, sCycle, sEmployee, ref dERamtarr))
                            dERamtarr = 0.0;

                        htScript.Add(actualValues[index], dERamtarr);
                    }
                }

            }

            return GetScriptResult(htScript, sFormula);
        }
        #endregion

        #region E_SETUP0

        /// <summary>
        /// Reads a setting from E_SETUP0 by category and parameter and returns its value in upper
        /// case.
        /// </summary>
        public string GetESetup0(string sKey, string sCategory)
        {
            string result = "";
            // Only the column side is upper-cased, so under a case-sensitive collation callers
            // must pass sKey and sCategory already in upper case.
            string strSql = "SELECT UPPER([VALUE]) VALUE FROM E_SETUP0 WHERE UPPER(CATEGORY)=" + DB.GetParamSyntax() + "CATEGORY AND UPPER([PARAM]) = " + DB.GetParamSyntax() + "PARAM";
            // An empty key or category skips the query and returns "". A query that finds nothing
            // returns "0", so callers can tell the two cases apart.
            if (!string.IsNullOrEmpty(sKey) && !string.IsNullOrEmpty(sCategory))
            {
                DB.ExecuteScalar(strSql, false, ref result, new Dictionary<string, object>() { { "CATEGORY", sCategory }, { "PARAM", sKey } });
                if (string.IsNullOrEmpty(result))
                    result = "0";
            }

            return result;
        }
        
        #endregion


        /// <summary>
        /// Returns the EXRATE rate for a base currency, exchange code and period. It gives 0.0 when
        /// nothing is read.
        /// </summary>
        public double GetExchangeRate(string sBaseCode, string sExchangeCode, string sPeriod)
        {
            double dInc = 0.0;
            // Codes are trimmed and upper-cased and the period only trimmed before binding. A null
            // argument throws before the query runs.
            bool bResult = DB.ExecuteScalar("SELECT EX_RATE FROM EXRATE WHERE CURR=" + DB.GetParamSyntax() + "CURR AND PERIOD="+DB.GetParamSyntax()+ "PERIOD AND EXCODE=" + DB.GetParamSyntax() + "EXCODE ", true, ref dInc, new Dictionary<string, object>() { { "CURR", sBaseCode.ToUpper().Trim() }, { "EXCODE", sExchangeCode.ToUpper().Trim() }, { "PERIOD", sPeriod.Trim()} });                  
            return dInc;
        }

        #region Employee
        /// <returns>YES OR NO based on IS_CHG_FUND</returns>
        public string GetEmployeeChangeFund(string EMP_NO)
        {
            // Starts empty, so an unknown employee yields string.Empty rather than a flag value.
            string result = string.Empty;
            bool bResult = DB.ExecuteScalar("SELECT IS_CHG_FUND FROM EMPLOYEE WHERE EMP_NO=" + DB.GetParamSyntax() + "EMP_NO;", false, ref result, new Dictionary<string, object>() { {"EMP_NO", EMP_NO.Trim() } } );
            return result;
        }        


        /// <summary>
        /// Fills dtEmployee with every EMPLOYEE column for non-blank employee numbers, narrowed by
        /// the three caller fragments. The fragments are appended directly after EMP_NO&lt;&gt;''
        /// with no space, so each must start with a space and a connector. For example, " AND
        /// COMPANYCODE='X'" gives "... WHERE EMP_NO&lt;&gt;'' AND COMPANYCODE='X'".
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee)
        {
            bool bResult = false;
            try
            {
                bResult = (DB.FillTable("SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY, false, ref dtEmployee));
                // The flag becomes true whenever FillTable returns without throwing, whatever
                // FillTable itself reported. Only an exception leaves it false.
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            
            return bResult;
        }

        /// <summary>
        /// Same filtering as GetEmployeeTable but only returns EMP_NO, EMP_NAME and BONUS_FACTOR.
        /// </summary>
        public bool GetEmployeeTableNew(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee)
        {
            bool bResult = false;
            try
            {
                bResult = (DB.FillTable("SELECT EMP_NO,EMP_NAME,BONUS_FACTOR FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY, false, ref dtEmployee));
                
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }

            return bResult;
        }
        /// <summary>
        /// Same as the basic GetEmployeeTable, but also keeps only employees still relevant to year
        /// sYear. Their LAST_PAYMENT_DATE falls inside that calendar year, is null, equals the
        /// fixed literal in the query, or lies in a later year.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, string sYear)
        {
            bool bResult = false;

            // ParseExact runs outside the try block, so an sYear that is not a four-digit year
            // throws FormatException to the caller.
            DateTime dtStartYear = DateTime.ParseExact("01/01/" + sYear, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            DateTime dtEndYear = DateTime.ParseExact("31/12/" + sYear, "dd/MM/yyyy", CultureInfo.InvariantCulture);

            string strSql = "SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY;

            // The bounds are written as MM-dd-yyyy literals, and sYear is pasted raw into the "<
            // YEAR(...)" comparison, so it must be numeric text.
            strSql = strSql + " AND (LAST_PAYMENT_DATE BETWEEN '" + dtStartYear.ToString("MM-dd-yyyy") + "' AND '" + dtEndYear.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL  OR LAST_PAYMENT_DATE = '01/01/1900' OR " + sYear + " < YEAR(LAST_PAYMENT_DATE)) ";

            try
            {
                bResult = (DB.FillTable(strSql, false, ref dtEmployee));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }            

            return bResult;
        }
        /// <summary>
        /// Lists employees of one batch group with all EMPLOYEE columns plus GENERATEDB4.
        /// GENERATEDB4 counts that employee's rows in the table named by tablename for the given
        /// cycle and period with TRIAL_RUN='F'. dParams must supply CYCLE, PERIOD and BATCH_GROUP.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                bResult = (DB.FillTable("SELECT EMPLOYEE.*, (SELECT COUNT(*) FROM " + tablename + " P WHERE P.EMPCODE=EMPLOYEE.EMP_NO AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND P.TRIAL_RUN='F') AS GENERATEDB4 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY,false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch(Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Like the dParams GetEmployeeTable, but GENERATEDB4 counts YTDEMPL rows for the cycle and
        /// period, and only a few columns are returned. The column set depends on
        /// EPayrollSession.Customize_Company. One value adds type, department, occupation,
        /// workgroup and hire date, while the rest get employee number, name, termination and hire
        /// dates.
        /// </summary>
        public bool GetEmployeeTableNew(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                if (EPayrollSession.Customize_Company == "LORREVEX")
                    bResult = (DB.FillTable("SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_TYPE,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.OCCUPATION_CODE,WORKGROUP,HIRED_DATE,(SELECT COUNT(EMP_CODE) FROM YTDEMPL P WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD) AS GENERATEDB4,EMPLOYEE.EMP_NAME,EMPLOYEE.TERMINATION_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY, false, ref dtEmployee, dParams));
                else
                    bResult = (DB.FillTable("SELECT EMPLOYEE.EMP_NO,(SELECT COUNT(EMP_CODE) FROM YTDEMPL P WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD) AS GENERATEDB4,EMPLOYEE.EMP_NAME,EMPLOYEE.TERMINATION_DATE, EMPLOYEE.HIRED_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY, false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Returns one row per cycle other than CYCLE, holding in CT how many YTDEMPL rows of the
        /// batch group's employees exist for PERIOD in that cycle. An empty table means no other
        /// cycle has results for the period.
        /// </summary>
        public bool GetEmployeeTableOtherCycle(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                bResult = (DB.FillTable("SELECT COUNT(P.EMP_CODE)CT,P.CYCLE FROM YTDEMPL P, EMPLOYEE WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE<>" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY + " GROUP BY P.CYCLE", false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Counts the distinct employees of the batch group with trial-run rows (TRIAL_RUN 'T') in
        /// P_HTRX for PERIOD. The cycle is fixed to 'B', so only PERIOD and BATCH_GROUP are read
        /// from dParams, and the result has at most one row.
        /// </summary>
        public bool GetEmployeeTableTrialRun(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                bResult = (DB.FillTable("SELECT COUNT(DISTINCT(P.EMPCODE))CT,P.CYCLE FROM P_HTRX P, EMPLOYEE WHERE P.EMPCODE=EMPLOYEE.EMP_NO AND P.CYCLE='B' AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND  TRIAL_RUN = 'T' AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY + " GROUP BY P.CYCLE", false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Lists employees with YTDEMPL results for the cycle and period. Employee number, name and
        /// department code are trimmed and title-cased through dbo.Udf_titlecase. CODEDESC holds
        /// the department description from CODE category 'DEP'.
        /// </summary>
        public bool  GetProcessedEmployeesInfo(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                // The caller fragments sit before the BATCH_GROUP condition, so they must be
                // complete AND clauses. In SQL Server, a CODEDESC subquery that finds more than
                // one distinct description raises an error.
                string strSql = "SELECT Rtrim(EMPLOYEE.EMP_NO)EMP_NO, \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME, \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE, \r\n        (SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC])) \r\n         FROM CODE \r\n         WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, \r\n        EMPLOYEE.HIRED_DATE, \r\n        EMPLOYEE.TERMINATION_DATE \r\n FROM   YTDEMPL P, \r\n        EMPLOYEE \r\n WHERE P.EMP_CODE = EMPLOYEE.EMP_NO \r\n        AND P.CYCLE =" + DB.GetParamSyntax() + "CYCLE \r\n        AND P.PERIOD = " + DB.GetParamSyntax() + "PERIOD \r\n        AND EMPLOYEE.EMP_NO <> '' " + XQUERY + UQUERY + WQUERY +"\r\n        AND EMPLOYEE.BATCH_GROUP = " + DB.GetParamSyntax() + "BATCH_GROUP ";

                bResult = (DB.FillTable(strSql, false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Trial-run counterpart of GetProcessedEmployeesInfo, reading P_HTRX rows with cycle 'B'
        /// and TRIAL_RUN 'T'. DISTINCT applies to the whole selected row, so an employee with many
        /// transaction rows appears once.
        /// </summary>
        public bool GetTrialRunEmployeesInfo(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                string strSql = " SELECT DISTINCT(Rtrim(EMPLOYEE.EMP_NO))EMP_NO, \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME,  \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE,  \r\n        (SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC]))  \r\n        FROM CODE \r\n        WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, \r\n        EMPLOYEE.HIRED_DATE,  \r\n        EMPLOYEE.TERMINATION_DATE \r\n  FROM  P_HTRX P, \r\n        EMPLOYEE \r\n  WHERE P.EMPCODE = EMPLOYEE.EMP_NO \r\n        AND P.CYCLE = 'B' \r\n        AND P.PERIOD = " + DB.GetParamSyntax() + "PERIOD \r\n        AND P.TRIAL_RUN = 'T' \r\n        AND EMPLOYEE.EMP_NO <> '' " + XQUERY + UQUERY + WQUERY + "\r\n        AND EMPLOYEE.BATCH_GROUP = " + DB.GetParamSyntax() + "BATCH_GROUP ";

                bResult = (DB.FillTable(strSql, false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Selects only the columns named in dFields, whose keys must run 0 to Count-1. For
        /// example, {0:"EMP_NO", 1:"EMP_NAME"} builds "SELECT EMP_NO, EMP_NAME FROM EMPLOYEE WHERE
        /// EMP_NO&lt;&gt;'' ...". A missing key throws KeyNotFoundException, which is caught and
        /// yields false.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<int, object> dFields)
        {
            bool bResult = false;
            string strSql = string.Empty;
            try
            {
                strSql = "SELECT ";
                for (int i = 0; i < dFields.Count; i++)
                {
                    strSql += dFields[i].ToString();
                    // The last column gets a trailing space instead of a comma, so "FROM" follows
                    // cleanly.
                    if (i == dFields.Count - 1)
                        strSql += " ";
                    else
                        strSql += ", ";
                }
                strSql = strSql + "FROM EMPLOYEE WHERE EMP_NO<>'' " + XQUERY + UQUERY + WQUERY;

                // Unlike the other overloads, the table is replaced by GetDataTable's return value
                // rather than filled through DB.FillTable.
                dtEmployee = GetDataTable(strSql, "sBonusIndividual", false);
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }

            return bResult;
        }

        /// <summary>
        /// Combines the column list of the dFields overload with the year filter of the sYear
        /// overload. The year is parsed before the try block, so a bad sYear throws to the caller
        /// instead of returning false.
        /// </summary>
        public bool GetEmployeeTable(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<int, object> dFields, string sYear)
        {
            bool bResult = false;
            string strSql = string.Empty;

            DateTime dtStartYear = DateTime.ParseExact("01/01/" + sYear, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            DateTime dtEndYear = DateTime.ParseExact("31/12/" + sYear, "dd/MM/yyyy", CultureInfo.InvariantCulture);

            try
            {
                strSql = "SELECT ";
                for (int i = 0; i < dFields.Count; i++)
                {
                    strSql += dFields[i].ToString();
                    if (i == dFields.Count - 1)
                        strSql += " ";
                    else
                        strSql += ", ";
                }
                strSql = strSql + "FROM EMPLOYEE WHERE EMP_NO<>'' " + XQUERY + UQUERY + WQUERY;
                strSql = strSql + " AND (LAST_PAYMENT_DATE BETWEEN '" + dtStartYear.ToString("MM-dd-yyyy") + "' AND '" + dtEndYear.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL  OR LAST_PAYMENT_DATE = '01/01/1900' OR " + sYear + " < YEAR(LAST_PAYMENT_DATE)) ";

                dtEmployee = GetDataTable(strSql, "sBonusIndividual", false);
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }

            return bResult;
        }

        /***********************************EMPLOYEE TABLE METHODS FOR AWS****************************************/
        public bool GetEmployeeTable(string ALLQUERY, string PERIOD, string CYCLE, string BATCH_GROUP, ref DataTable dtEmployee)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>(); ;
            dParams.Add("PERIOD", PERIOD);
            dParams.Add("CYCLE", CYCLE);
            dParams.Add("BATCH_GROUP", BATCH_GROUP);

            // Builds the CYCLE, PERIOD and BATCH_GROUP parameters itself and runs the same
            // GENERATEDB4 query as the dParams overload. It has no try block, so it returns
            // FillTable's own result and lets exceptions propagate. ALLQUERY must carry every
            // extra condition, starting with a space.
            return (DB.FillTable("SELECT EMPLOYEE.*, (SELECT COUNT(*) FROM " + tablename + " P WHERE P.EMPCODE=EMPLOYEE.EMP_NO AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND P.TRIAL_RUN='F') AS GENERATEDB4 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + ALLQUERY, false, ref dtEmployee, dParams));
        }
        /// <summary>
        /// Lists all EMPLOYEE columns sorted by ORDERBY, which must be a non-empty column list
        /// because it follows "ORDER BY " directly.
        /// </summary>
        public bool GetEmployeeTableOrder(string XQUERY, string UQUERY, string WQUERY, string ORDERBY, ref DataTable dtEmployee)
        {
            bool bResult = false;
            try
            {
                // For MALAYSIA the inner join adds EPF_CLASS but drops any employee without an
                // EMP_PAYITEM_MY row.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    bResult = DB.FillTable("SELECT EMPLOYEE.*, EMP_PAYITEM_MY.EPF_CLASS FROM EMPLOYEE INNER JOIN dbo.EMP_PAYITEM_MY ON EMP_PAYITEM_MY.EMP_NO = EMPLOYEE.EMP_NO WHERE EMPLOYEE.EMP_NO<>''" + XQUERY + UQUERY + WQUERY + " ORDER BY " + ORDERBY, false, ref dtEmployee);
                    bResult = true;
                }
                else
                {
                    bResult = DB.FillTable("SELECT EMPLOYEE.* FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>''" + XQUERY + UQUERY + WQUERY + " ORDER BY " + ORDERBY, false, ref dtEmployee);
                    bResult = true;
                }
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Same filter and ordering as GetEmployeeTableOrder, returning only EMP_NO, with no
        /// country-specific join.
        /// </summary>
        public bool GetEmployeeTableOrderNew(string XQUERY, string UQUERY, string WQUERY, string ORDERBY, ref DataTable dtEmployee)
        {
            bool bResult = false;
            try
            {
                bResult = DB.FillTable("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY + " ORDER BY " + ORDERBY, false, ref dtEmployee);
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Ordered form of the sYear GetEmployeeTable filter. The ORDER BY clause is appended after
        /// the year condition.
        /// </summary>
        public bool GetEmployeeTableOrder(string XQUERY, string UQUERY, string WQUERY, string ORDERBY, ref DataTable dtEmployee, string sYear)
        {
            bool bResult = false;

            DateTime dtStartYear = DateTime.ParseExact("01/01/" + sYear, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            DateTime dtEndYear = DateTime.ParseExact("31/12/" + sYear, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                       
            try
            {
                string strSql = "SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY;
                strSql = strSql + " AND (LAST_PAYMENT_DATE BETWEEN '" + dtStartYear.ToString("MM-dd-yyyy") + "' AND '" + dtEndYear.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL  OR LAST_PAYMENT_DATE = '01/01/1900' OR " + sYear + " < YEAR(LAST_PAYMENT_DATE)) ";
                strSql = strSql + " ORDER BY " + ORDERBY;


                bResult = (DB.FillTable(strSql, false, ref dtEmployee));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /***********************************EMPMISC TABLE METHODS FOR AWS****************************************/
        public bool GetExcludeAWSEmpNoTableOrder(string XQUERY, string UQUERY, string WQUERY,  ref DataTable dtExcludeAWSEmpNo)
        {
            bool bResult = false;
            Dictionary<string, object> dParams = new Dictionary<string, object>();

            try
            {

                string strSql = "SELECT EMPMISC.EMP_NO FROM EMPMISC,EMPLOYEE WHERE ISNULL(AWS_IND,'') <> 'T' "  +
                                " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO "  +
                                " AND EMPLOYEE.EMP_NO<>'' " + XQUERY + UQUERY + WQUERY ;

                bResult = DB.FillTable(strSql, false, ref dtExcludeAWSEmpNo);
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }
        #endregion


        /// <summary>
        /// Reads EMPLOYER_CPF_REF for one employee into sCPFReference and returns ExecuteScalar's
        /// flag unchanged. bWithTrans is passed straight through to the DB helper.
        /// </summary>
        public bool GetEmployeeCPFReference(ref string sCPFReference, string sEmpCode, bool bWithTrans)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add("EMP_NO", sEmpCode.Trim());
            return DB.ExecuteScalar("SELECT EMPLOYEE.EMPLOYER_CPF_REF FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ", bWithTrans, ref sCPFReference, dParams);
            
        }

        /// <summary>
        /// Fills dtLimited with a fixed column list. Only XQUERY and UQUERY are appended, and there
        /// is no try block, so failures reach the caller.
        /// </summary>
        public bool GetEmployeeTableLimited(string XQUERY, string UQUERY, ref DataTable dtLimited)
        {
            string strSqlLimited = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.COMPANYCODE, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.RENEWAL, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.BATCH_GROUP, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' " + XQUERY + UQUERY;
            return (DB.FillTable(strSqlLimited, false, ref dtLimited));
        }

        /// <summary>
        /// Returns the employee's FCURR_CODE, held in the variable named strSql. It gives
        /// string.Empty when the query finds nothing or throws.
        /// </summary>
        public string GetEmployeeLocalCurrency(string sEmpNo)
        {
            string strSql = string.Empty;
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            // Trim runs outside the try block, so a null sEmpNo throws NullReferenceException to
            // the caller.
            dParams.Add("EMP_NO", sEmpNo.Trim());

            try
            {
                DB.ExecuteScalar("SELECT FCURR_CODE FROM EMPLOYEE WHERE EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ", false, ref strSql, dParams);
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return strSql;
        }
    }
}
