/*
 * Lookup and small maintenance queries for the payroll run adapter. They read single values (a
 * message log id, a formula code, employee and employer amounts, decimal places, a company name),
 * fill DataTables (batches, allowances, audit trails, codes, currency) and delete bonus
 * transactions. Most methods build SQL with DB.GetParamSyntax() placeholders and pass the values
 * in a dictionary keyed by the placeholder name. GetColumnNameByHeader instead embeds the values
 * as quoted literals. Some methods wrap their query in OpenDB/CloseDB, and GetCodeFromID also
 * commits or rolls back _TRANSACTIONS. GetDailyHourlyRate fills COMPUTATIONS, INITIALIZATIONS and
 * BASICSALARY from the employee row and company profile to derive rates. Many failures become
 * false, -1 or a default value instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Returns what ExecuteNonQuery reported; false also when an exception is swallowed below.
        /// </summary>
        public bool DeleteBonusTRXData(int iBONUSID)
        {
            bool bResult = false;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("BONUSID", iBONUSID);
            try
            {
                // The dictionary key BONUSID matches the placeholder name that follows
                // GetParamSyntax(), which is how the value is bound. Every BONUSTRX row with that
                // id is removed in one statement.
                bResult = DB.ExecuteNonQuery("DELETE FROM BONUSTRX WHERE BONUSID = " + DB.GetParamSyntax() + "BONUSID;", TRANSACTIONS, dictParam);
            }
            catch
            {

            }
            return bResult;
        }

        /// <summary>
        /// Returns the highest MESSAGELOG ID for the given type, period and cycle. iResult starts
        /// at 0 and is passed by ref, so if the scalar call leaves it unchanged the caller gets 0.
        /// Any exception is turned into -1 rather than thrown.
        /// </summary>
        public int GetLastMessageLogID(bool bWithTrans, string sTransType, string sPeriod, string sCycle)
        {
            int iResult = 0;
            try
            {
                Dictionary<string, object> dictParam = new Dictionary<string, object>();
                dictParam.Add("TRANSTYPE", sTransType);
                dictParam.Add("PERIOD", sPeriod);
                dictParam.Add("CYCLE", sCycle);
                string sQuery = "SELECT MAX(ID) ID FROM MESSAGELOG WHERE TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE; ";
                DB.ExecuteScalar(sQuery, bWithTrans, ref iResult, dictParam);
            }
            catch
            {
                // -1 lets callers tell a failed query apart from a normal result.
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// The caller's dictionary must hold the PERIOD and CYCLE keys used by the placeholders.
        /// GROUP BY on all three selected columns collapses duplicate batch rows, so each batch
        /// group appears once for the period and cycle. The read always runs with the transaction
        /// flag off.
        /// </summary>
        public bool GetBatchTable(ref DataTable dtBatch, Dictionary<string, object> param)
        {
            return DB.FillTable("SELECT PERIOD, CYCLE, BATCH_GROUP FROM BATCH WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE GROUP BY PERIOD, CYCLE, BATCH_GROUP;", false, ref dtBatch, param);
        }
        /// <summary>
        /// Looks up the CODE for a trimmed VAID and writes it to sPAYCODE. When bWithTrans is set,
        /// the adapter's _TRANSACTIONS is committed after the read, or rolled back if the read
        /// throws. CloseDB sits after the try/catch, so it runs on both paths. An exception leaves
        /// the result false. A null sVAID throws before the try, from Trim.
        /// </summary>
        public bool GetCodeFromID(string sVAID, bool bWithTrans, ref string sPAYCODE)
        {
            bool bResult = false;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("VAID", sVAID.Trim());
            try
            {
                OpenDB(bWithTrans);
                bResult = DB.ExecuteScalar("SELECT CODE FROM FORMULACODE WHERE VAID=" + DB.GetParamSyntax() + "VAID;", bWithTrans, ref sPAYCODE, dictParam);
                if (bWithTrans) _TRANSACTIONS.Commit();
            }
            catch (Exception ex)
            {
                // The exception message is only kept in a local, so the caller sees just the false
                // result.
                string sException = ex.Message.ToString();
                if (bWithTrans) _TRANSACTIONS.Rollback();
            }
            CloseDB();
            return bResult;
        }
        /// <summary>
        /// Values are inlined as literals with single quotes doubled, and null becomes an empty
        /// string. Rows for the requested type and for 'EMSV' both match. ORDER BY CODETYPE decides
        /// which one wins. With type "ABC", the ABC row sorts before EMSV and is returned. With
        /// type "PAY", the EMSV row comes first. The result is loaded into the shared DB.dbDataSet
        /// table "CodeTemp".
        /// </summary>
        public string GetColumnNameByHeader(string sDataType, string sHeader, bool bWithTrans)
        {
            string sQuery = "SELECT * FROM REPORTCODE_M WHERE CODETYPE IN ('" + (sDataType ?? "").Replace("'", "''") + "', 'EMSV') and HEADER='" + (sHeader ?? "").Replace("'", "''") + "' ORDER BY CODETYPE ";
            bool bResult = DB.OpenTable(sQuery, bWithTrans, "CodeTemp");
            if (!bResult)
                return "";

            // Only the first row is used. An empty result or a failed open both give an empty
            // string.
            if (DB.dbDataSet.Tables["CodeTemp"].Rows.Count > 0)
            {
                DataRow dbDRow = DB.dbDataSet.Tables["CodeTemp"].Rows[0];
                return dbDRow["Code"].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// The year is the first four characters of the period, trimmed; period "123456" gives year
        /// "1234". A period shorter than four characters makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public bool GetAllYearAllowanceTable(string sPeriod, ref DataTable dtAllowance)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("YEAR", sPeriod.Substring(0, 4).Trim());
            return DB.FillTable("SELECT ALLOW_CODE, YEAR, [DESC], IS_FUND, IS_TAX, IS_NSP, IS_OT, IS_NPL, IS_GRP, IS_GROSS_RATEPAY FROM ALLOWNCE WHERE YEAR= " + DB.GetParamSyntax() + "YEAR ", false, ref dtAllowance, dictParam);
        }

        /// <summary>
        /// The bool only reports whether the count query ran. Whether the code is valid is read
        /// from i, which receives the number of ALLOWNCE rows matching the code and the period's
        /// year (first four characters of PERIOD).
        /// </summary>
        public bool IsValidAllowanceCode(string CODE, string PERIOD, ref int i)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("ALLOW_CODE", CODE);
            dictParam.Add("YEAR", PERIOD.Substring(0, 4).Trim());
            return DB.ExecuteScalar("SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE= " + DB.GetParamSyntax() + "ALLOW_CODE AND YEAR= " + DB.GetParamSyntax() + "YEAR ", false, ref i, dictParam);
        }

        /// <summary>
        /// Builds a comma-separated list of ddl1 values. It starts at ddl1's selected index and
        /// stops after the item whose value equals ddl2's selected value, or at the end of the
        /// list. Example: ddl1 holds A,B,C,D with B selected and ddl2 has C selected, which gives
        /// "B,C". A null ddl1 or an empty selection leaves the result empty. Exceptions, such as a
        /// null ddl2 inside the loop, are rethrown as a new Exception that carries only the
        /// message.
        /// </summary>
        public void GetDropdownListStringForm(DropDownList ddl1, DropDownList ddl2, ref string sResult)
        {
            int iFirstIndex = -1;
            sResult = String.Empty;
            iFirstIndex = ddl1 != null && !String.IsNullOrEmpty(ddl1.SelectedValue) ? ddl1.SelectedIndex : -1;

            try
            {
                // The iFirstIndex > -1 test in the loop condition stops the loop before any item
                // is indexed when there is no starting selection.
                for (int i = iFirstIndex; iFirstIndex > -1 && i < ddl1.Items.Count; i++)
                {
                    sResult = sResult + ddl1.Items[i].Value.Trim() + ",";

                    // Values are compared after trimming both sides. The matching item is appended
                    // before the break, so the range is inclusive.
                    if (ddl1.Items[i].Value.Trim() == ddl2.SelectedValue.Trim()) { break; }
                }

                // Trims the whole text, then drops the single trailing comma left by the last
                // appended item.
                sResult = !String.IsNullOrEmpty(sResult) ? sResult.Trim() : sResult;
                sResult = !String.IsNullOrEmpty(sResult) && sResult.Substring(sResult.Length - 1, 1) == "," ? sResult.Substring(0, sResult.Length - 1) : sResult;
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same range walk as GetDropdownListStringForm, but each value is wrapped in single quotes
        /// with a leading space. For selections B to C, the loop builds " 'B', 'C',", Trim makes it
        /// "'B', 'C',", and the final step returns "'B', 'C'".
        /// </summary>
        public void GetDropdownListStringFormAposed(DropDownList ddl1, DropDownList ddl2, ref string sResult)
        {
            int iFirstIndex = -1;
            sResult = String.Empty;
            iFirstIndex = ddl1 != null && !String.IsNullOrEmpty(ddl1.SelectedValue) ? ddl1.SelectedIndex : -1;

            try
            {
                for (int i = iFirstIndex; iFirstIndex > -1 && i < ddl1.Items.Count; i++)
                {
                    sResult = sResult + " '" + ddl1.Items[i].Value.Trim() + "',";

                    if (ddl1.Items[i].Value.Trim() == ddl2.SelectedValue.Trim()) { break; }
                }

                sResult = !String.IsNullOrEmpty(sResult) ? sResult.Trim() : sResult;
                // Strips the trailing comma only when the text ends in a comma and is longer
                // than three characters. Otherwise the text is kept as built.
                sResult = !String.IsNullOrEmpty(sResult) && sResult.Substring(sResult.Length - 1, 1) == "," ? sResult.Length > 3 ? sResult.Substring(0, sResult.Length - 1) : sResult : sResult;
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads the employee amount for one pay code, period, cycle and employee from the table
        /// named by the tablename field. The column expression comes from BO.Query.Decrypt, chosen
        /// by PayrollSession.IsEncrypt, and is aliased back to AMT_EE. The inputs are trimmed
        /// before the try, so a null argument throws NullReferenceException. A failed query returns
        /// false and leaves dAMOUNT as the scalar call left it.
        /// </summary>
        public bool GetAmountEEFromCode(string sPAYCODE, string sPERIOD, string sCYCLE, string sEMP_NO, ref double dAMOUNT)
        {
            bool bResult = false;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("PAYCODE", sPAYCODE.Trim());
            dictParam.Add("PERIOD", sPERIOD.Trim());
            dictParam.Add("CYCLE", sCYCLE.Trim());
            dictParam.Add("EMPCODE", sEMP_NO.Trim());

            try
            {
                OpenDB(false);
                bResult = DB.ExecuteScalar("SELECT " + BO.Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " AMT_EE FROM " + tablename + " WHERE PAYCODE=" +
                    DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", false, ref dAMOUNT, dictParam);
            }
            catch (Exception ex)
            {
                string sException = ex.Message.ToString();
            }
            // CloseDB runs after both the success and the exception path.
            CloseDB();
            return bResult;
        }

        /// <summary>
        /// Mirrors GetAmountEEFromCode but reads the employer column AMT_ER through the same
        /// Decrypt wrapper. The two methods must stay in step when the table layout changes.
        /// </summary>
        public bool GetAmountERFromCode(string sPAYCODE, string sPERIOD, string sCYCLE, string sEMP_NO, ref double dAMOUNT)
        {
            bool bResult = false;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("PAYCODE", sPAYCODE.Trim());
            dictParam.Add("PERIOD", sPERIOD.Trim());
            dictParam.Add("CYCLE", sCYCLE.Trim());
            dictParam.Add("EMPCODE", sEMP_NO.Trim());

            try
            {
                OpenDB(false);
                bResult = DB.ExecuteScalar("SELECT " + BO.Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " AMT_ER FROM " + tablename + " WHERE PAYCODE=" +
                    DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", false, ref dAMOUNT, dictParam);
            }
            catch (Exception ex)
            {
                string sException = ex.Message.ToString();
            }
            CloseDB();
            return bResult;
        }

        /// <summary>
        /// The start and end dates are passed as MM-dd-yyyy strings. Only INSERT audit rows for
        /// employees still present in EMPLOYEE are kept, and rows stamped 01/01/1900 are skipped.
        /// GROUP BY EMP_NO gives one row per employee with the latest audit date, the name ('-'
        /// when missing) and the hire date.
        /// </summary>
        public bool GetAuditNewHiredTable(string sTableName, string sFieldName, DateTime dStartDate, DateTime dEndDate, ref DataTable dtAudit)
        {
            string sQuery = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("TABLENAME", sTableName);
            dictParam.Add("FIELDNAME", sFieldName);
            dictParam.Add("STARTDATE", dStartDate.ToString("MM-dd-yyyy"));
            dictParam.Add("ENDDATE", dEndDate.ToString("MM-dd-yyyy"));
            Library libs = new Library();
            // CONVERT style 103 formats the returned dates as dd/mm/yyyy when Library.DATEFORMAT
            // is DD/MM/YYYY. Otherwise style 101 gives mm/dd/yyyy. The two queries differ only in
            // this style number.
            if (libs != null && !string.IsNullOrEmpty(libs.DATEFORMAT) && libs.DATEFORMAT.Trim().ToUpper() == "DD/MM/YYYY")
                sQuery = "SELECT DISTINCT A.EMP_NO, CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 103) AS TRANSTAMP, COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, " +
                    "CONVERT(VARCHAR(20), (SELECT DISTINCT CAST(E.HIRED_DATE AS DATE) AS HIRED_DATE FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO), 103) AS HIRED_DATE FROM AUDITMAIN A " +
                    "WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME AND CAST(A.TRANSTAMP AS DATE) BETWEEN " +
                    DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE " +
                    "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL AND CAST(A.TRANSTAMP AS DATE) <> '01/01/1900' AND OP='INSERT' AND (SELECT COUNT(E.EMP_NAME) FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO) > 0 " +
                    "GROUP BY A.EMP_NO ORDER BY TRANSTAMP; ";
            else
                sQuery = "SELECT DISTINCT A.EMP_NO, CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 101) AS TRANSTAMP, COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, " +
                    "CONVERT(VARCHAR(20), (SELECT DISTINCT CAST(E.HIRED_DATE AS DATE) AS HIRED_DATE FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO), 101) AS HIRED_DATE FROM AUDITMAIN A " +
                    "WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME AND CAST(A.TRANSTAMP AS DATE) BETWEEN " +
                    DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE " +
                    "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL AND CAST(A.TRANSTAMP AS DATE) <> '01/01/1900' AND OP='INSERT' AND (SELECT COUNT(E.EMP_NAME) FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO) > 0 " +
                    "GROUP BY A.EMP_NO ORDER BY TRANSTAMP; ";
            return DB.FillTable(sQuery, false, ref dtAudit, dictParam);
        }

        /// <summary>
        /// Returns raw AUDITMAIN rows for the table, field and date range, with no operation filter
        /// and no grouping, unlike the new-hire and terminated variants.
        /// </summary>
        public bool GetAuditTable(string sTableName, string sFieldName, DateTime dStartDate, DateTime dEndDate, ref DataTable dtAudit)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("TABLENAME", sTableName);
            dictParam.Add("FIELDNAME", sFieldName);
            dictParam.Add("STARTDATE", dStartDate.ToString("MM-dd-yyyy"));
            dictParam.Add("ENDDATE", dEndDate.ToString("MM-dd-yyyy"));
            return DB.FillTable("SELECT * FROM AUDITMAIN WHERE TABLENAME= " + DB.GetParamSyntax() + "TABLENAME AND FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME AND CAST(TRANSTAMP AS DATE) BETWEEN " +
                DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE ", false, ref dtAudit, dictParam);
        }

        /// <summary>
        /// Keeps audit rows whose operation is neither UPDATE nor EDIT, and whose date is after
        /// 1901-01-01. GROUP BY EMP_NO gives one row per employee. TERMINATION_DATE is the latest
        /// NEW_VALUE cast to a date. The reason is the DESC of the 'TER' code linked to the
        /// employee's termination record. TOP 1 has no ORDER BY, so if there are several
        /// termination rows, which one is chosen is not fixed.
        /// </summary>
        public bool GetAuditTerminatedTable(string sTableName, string sFieldName, DateTime dStartDate, DateTime dEndDate, ref DataTable dtAudit)
        {
            string sQuery = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("TABLENAME", sTableName);
            dictParam.Add("FIELDNAME", sFieldName);
            dictParam.Add("STARTDATE", dStartDate.ToString("MM-dd-yyyy"));
            dictParam.Add("ENDDATE", dEndDate.ToString("MM-dd-yyyy"));
            Library libs = new Library();
            // Output date style follows Library.DATEFORMAT: 103 for DD/MM/YYYY, otherwise 101. The
            // two branches differ only in that number.
            if (libs != null && !string.IsNullOrEmpty(libs.DATEFORMAT) && libs.DATEFORMAT.Trim().ToUpper() == "DD/MM/YYYY")
                sQuery = "SELECT DISTINCT A.EMP_NO, CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 103) AS TRANSTAMP, COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, " +
                    "CONVERT(VARCHAR(20), COALESCE(MAX(CAST(NEW_VALUE AS DATE)), '-'), 103) AS TERMINATION_DATE, (SELECT TOP 1 [DESC] FROM TERMINATION INNER JOIN CODE ON (CATEGORY='TER' AND CODE.CODE=TERMINATION.REASON_TERMINATE_CODE) WHERE TERMINATION.EMP_NO=A.EMP_NO) REASON_TERMINATE " +
                    "FROM AUDITMAIN A WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME AND CAST(A.TRANSTAMP AS DATE) BETWEEN " +
                    DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE " +
                    "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL AND CAST(A.TRANSTAMP AS DATE) <> '1900-01-01' AND CAST(A.TRANSTAMP AS DATE) > '1901-01-01' AND OP <> 'UPDATE' AND OP <> 'EDIT' " +
                    "GROUP BY A.EMP_NO ORDER BY TRANSTAMP ";
            else
                sQuery = "SELECT DISTINCT A.EMP_NO, CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 101) AS TRANSTAMP, COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, " +
                    "CONVERT(VARCHAR(20), COALESCE(MAX(CAST(NEW_VALUE AS DATE)), '-'), 101) AS TERMINATION_DATE, (SELECT TOP 1 [DESC] FROM TERMINATION INNER JOIN CODE ON (CATEGORY='TER' AND CODE.CODE=TERMINATION.REASON_TERMINATE_CODE) WHERE TERMINATION.EMP_NO=A.EMP_NO) REASON_TERMINATE " +
                    "FROM AUDITMAIN A WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME AND CAST(A.TRANSTAMP AS DATE) BETWEEN " +
                    DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE " +
                    "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL AND CAST(A.TRANSTAMP AS DATE) <> '1900-01-01' AND CAST(A.TRANSTAMP AS DATE) > '1901-01-01' AND OP <> 'UPDATE' AND OP <> 'EDIT' " +
                    "GROUP BY A.EMP_NO ORDER BY TRANSTAMP ";
            return DB.FillTable(sQuery, false, ref dtAudit, dictParam);
        }

        /// <summary>
        /// The company code is read from the EPayrollToken in the session. A missing token throws
        /// NullReferenceException when SCompanyCode is read. A blank code returns an empty
        /// dictionary. A code that _COMPANIES cannot load returns the DEMOCO / DEMO COMPANY pair
        /// instead of an error.
        /// </summary>
        public Dictionary<string, object> GetCurrentCompanyDetails()
        {
            Dictionary<string, object> aDetails = new Dictionary<string, object>();
            string sCompID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

            // OpenDB is called before _COMPANIES is built on CONNECTIONS and TRANSACTIONS, and
            // CloseDB after it is released.
            OpenDB();
            if ((sCompID != null) && (sCompID.Trim() != ""))
            {
                _COMPANIES Companies = new _COMPANIES(this.CONNECTIONS, TRANSACTIONS);
                if (Companies.LoadByKey(sCompID))
                {
                    aDetails.Add("COMPANYCODE", sCompID);
                    aDetails.Add("COMPANYNAME", Companies.CompanyName);
                }
                else
                {
                    aDetails.Add("COMPANYCODE", "DEMOCO");
                    aDetails.Add("COMPANYNAME", "DEMO COMPANY");
                }
                Companies = null;
            }
            CloseDB();
            return aDetails;
        }

        /// <summary>
        /// Unlike GetCurrentCompanyDetails, this reads COMPANYNAME with a direct scalar query and
        /// no OpenDB/CloseDB. A blank session code returns "". A code with no name returns "DEMO
        /// COMPANY".
        /// </summary>
        public string GetCurrentCompanyName()
        {
            string sCompID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            string sCompanyName = "";

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("COMPANYCODE", sCompID);
            string sQuery = "SELECT COMPANYNAME FROM COMPANIES WHERE COMPANYCODE=" + DB.GetParamSyntax() + "COMPANYCODE ";
            if ((sCompID != null) && (sCompID.Trim() != ""))
            {
                DB.ExecuteScalar(sQuery, false, ref sCompanyName, dictParam);
                if (String.IsNullOrEmpty(sCompanyName))
                    sCompanyName = "DEMO COMPANY";
            }
            return sCompanyName;
        }

        #region Code Maintenance
        /// <summary>
        /// Returns every CODE row of the trimmed category. A null sType throws
        /// NullReferenceException from Trim.
        /// </summary>
        public bool GetCodeTableFromType(string sType, ref DataTable dtCodes)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>();
            dictParams.Add(DB.GetParamSyntax() + "CATEGORY", sType.Trim());
            string sQuery = "SELECT * FROM CODE WHERE CATEGORY=" + DB.GetParamSyntax() + "CATEGORY ";
            return DB.FillTable(sQuery, false, ref dtCodes, dictParams);
        }
        #endregion

        /// <summary>
        /// A fixed query with the category literal 'CUR', so no parameters are passed.
        /// </summary>
        public bool GetCurrency(ref DataTable dtCurrency)
        {
            string sQuery = "SELECT * FROM CODE WHERE CATEGORY='CUR'";
            return DB.FillTable(sQuery, false, ref dtCurrency);
        }

        /// <summary>
        /// Derives an employee's daily and hourly rates. Employee fields and the company's
        /// proration profile for the session country are copied into INITIALIZATIONS and
        /// COMPUTATIONS. BASICSALARY then takes the period dates and the date of birth. The salary
        /// it returns is fed to both rate methods. All three helpers share DB's connection and
        /// transaction.
        /// </summary>
        public bool GetDailyHourlyRate(string sPeriod, string sCycle, string sEmpCode, ref double dDailyRate, ref double dHourlyRate)
        {
            bool bResult = true;
            double dECalendar = 0;
            string sHIRE_TERMINATE_PRORATE;
            string sPROFILECODE;

            DataRow dbRowEmp = null;
            DataTable dbSQLResult = new DataTable();

            // set propert value to class COMPUTATIONS
            COMPUTATIONS Com = new COMPUTATIONS(sEmpCode, sCycle, sPeriod, DB.CONNECTIONS, DB.TRANSACTIONS);
            // set propert value to class BasicSalary
            BASICSALARY BS = new BASICSALARY(sEmpCode, sPeriod, sCycle, DB.CONNECTIONS, DB.TRANSACTIONS);
            // set propert value to class INITIALIZATIONS
            INITIALIZATIONS Ini = new INITIALIZATIONS(sEmpCode, sCycle, sPeriod, DB.CONNECTIONS, DB.TRANSACTIONS);

            Dictionary<string, object> dictParametersValue = new Dictionary<string, object>();
            dictParametersValue.Add("EMP_NO", sEmpCode);
            string sQuery = "SELECT COMPANYCODE, FCURR_CODE, PAY_TYPE, PAY_GROUP, FUND_INITIAL, DOB, HRS_WORK_PERYEAR, DAY_WORK_PERWEEK, NPLRATE_FMLR_CODE, IS_CP22A_OLD FROM EMPLOYEE WHERE EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ";
            // If no employee row is found, dbRowEmp stays null and every Ini field below falls
            // back to blank, zero or a DOB of 01/01/1900.
            bResult = DB.FillTable(sQuery, false, ref dbSQLResult, dictParametersValue);
            if (bResult && dbSQLResult.Rows.Count > 0)
                dbRowEmp = dbSQLResult.Rows[0];

            sHIRE_TERMINATE_PRORATE = "";
            sPROFILECODE = "";

            // The profile lookup uses the employee's company and the Country held in the session
            // token. Only the first row is used, so with several profiles the choice follows the
            // database's row order.
            if (dbRowEmp != null && (!String.IsNullOrEmpty(dbRowEmp["COMPANYCODE"].ToString())))
            {
                DataTable dt = new DataTable();
                dictParametersValue.Clear();
                dictParametersValue.Add("COMPANYCODE", dbRowEmp["COMPANYCODE"].ToString().Trim());
                dictParametersValue.Add("COUNTRY", ((Lorrerex.eSolution.ePayroll.EPayrollToken)this.Session["EPayrollToken"]).Country);

                sQuery = "SELECT DISTINCT P.HIRE_TERMINATE_PRORATE, P.PROFILECODE FROM COMPANIES_COUNTRIES C INNER JOIN PAYPARA1 P ON P.PROFILECODE=C.PROFILECODE WHERE C.COMPANYCODE=" + DB.GetParamSyntax() + "COMPANYCODE AND C.COUNTRY=" + DB.GetParamSyntax() + "COUNTRY ";
                bResult = DB.FillTable(sQuery, false, ref dt, dictParametersValue);
                if (dt != null && dt.Rows.Count > 0)
                {
                    sHIRE_TERMINATE_PRORATE = dt.Rows[0]["HIRE_TERMINATE_PRORATE"].ToString().Trim();
                    sPROFILECODE = dt.Rows[0]["PROFILECODE"].ToString().Trim();
                }
            }

            Com.HIRE_TERMINATE_PRORATE = !String.IsNullOrEmpty(sHIRE_TERMINATE_PRORATE) ? sHIRE_TERMINATE_PRORATE : "";
            Com.PROFILECODE = sPROFILECODE;

            Ini.PROFILECODE = sPROFILECODE;
            Ini.FCURR_CODE = dbRowEmp != null ? dbRowEmp["FCURR_CODE"].ToString() : "";
            Ini.PAY_TYPE = dbRowEmp != null ? dbRowEmp["PAY_TYPE"].ToString() : "";
            Ini.PAY_GROUP = dbRowEmp != null ? dbRowEmp["PAY_GROUP"].ToString() : "";
            Ini.FUND_INITIAL = dbRowEmp != null ? dbRowEmp["FUND_INITIAL"].ToString() : "";
            // There is no try/catch. A NULL DOB, HRS_WORK_PERYEAR or DAY_WORK_PERWEEK turns into
            // "" through ToString, and Convert then throws FormatException.
            Ini.DOB = dbRowEmp != null ? Convert.ToDateTime(dbRowEmp["DOB"].ToString()) : Convert.ToDateTime("01/01/1900");
            Ini.HRS_WORK_PERYEAR = dbRowEmp != null ? Convert.ToDouble(dbRowEmp["HRS_WORK_PERYEAR"].ToString()) : 0;
            Ini.DAY_WORK_PERWEEK = dbRowEmp != null ? Convert.ToDouble(dbRowEmp["DAY_WORK_PERWEEK"].ToString()) : 0;
            Ini.NPLRATE_FMLR_CODE = dbRowEmp != null ? dbRowEmp["NPLRATE_FMLR_CODE"].ToString() : "";
            Ini.IS_CP22A_OLD = dbRowEmp != null ? dbRowEmp["IS_CP22A_OLD"].ToString() : "";
            // Ini is given the Com instance before InitializeWorkDay and InitializeWorkType run,
            // so both calls see the same computation object whose profile fields were just set.
            Ini.Com = Com;
            Ini.InitializeWorkDay();
            Ini.InitializeWorkType();

            // BS takes its period start, middle and end dates from Com and its date of birth from
            // Ini. These values are copied, not recomputed.
            BS.PERIODSTARTDATE = Com.PERIODSTARTDATE;
            BS.PERIODMIDDATE = Com.PERIODMIDDATE;
            BS.PERIODENDDATE = Com.PERIODENDDATE;
            BS.DOB = Ini.DOB;

            // The salary from the "NEW" career entry is the base for both the daily rate and the
            // hourly rate ("BASIC").
            dECalendar = BS.GetBasicSalaryFromCareer("NEW");

            // get daily rate
            dDailyRate = Com.GetEmployeeDailyRate(dECalendar, Ini.HRSWORKPERDAY, Ini.WKDAYVALUE, Ini.NWKMONTH, Ini.WORKDAYFIRSTHALF, Ini.WORKDAYSECONDHALF, Ini.LASTMTHNDAYS, Ini.DAYSWORKPERWEEK, Ini.HRSWORKPERYEAR);
            // get hourly rate
            dHourlyRate = Com.GetEmployeeHourlyRate(dECalendar, "BASIC", Ini.MONTHPERYEAR, Ini.HRSWORKPERYEAR, Ini.HRSWORKPERDAY, Ini.ALLOWANCESUBNPL);

            // bResult holds the outcome of the last FillTable run: the profile query if it ran,
            // otherwise the employee query. The rate calculations do not affect it.
            return bResult;
        }

        /// <summary>
        /// Reads CODE6 from the pay profile linked to the employee's company for the given country,
        /// honouring bWithTrans. sPlaces starts as "2" and is passed by ref, and an empty result
        /// also returns "2". The scalar's bool result does not change the return value.
        /// </summary>
        public string GetDecimalPlaces(string sEMP_NO, string sCOUNTRY, bool bWithTrans)
        {
            string sPlaces = "2";
            bool bResult;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("COUNTRY", sCOUNTRY);
            dictParam.Add("EMP_NO", sEMP_NO);
            bResult = DB.ExecuteScalar("SELECT P.CODE6 FROM EMPLOYEE E, Companies_Countries C, PAYPARA1 P WHERE E.COMPANYCODE = C.CompanyCode AND C.Country = " + 
                DB.GetParamSyntax() + "COUNTRY AND C.PROFILECODE = P.PROFILECODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ", bWithTrans, ref sPlaces, dictParam);

            if (!String.IsNullOrEmpty(sPlaces))
                return sPlaces;
            else
                return "2";
        }

        /// <summary>
        /// This overload returns "0" for the exact, case-sensitive country "INDONESIA" without
        /// querying. Any other country runs the same CODE6 lookup as the overload above, with the
        /// transaction flag off, and falls back to "2".
        /// </summary>
        public string GetDecimalPlaces(string sEMP_NO, string sCOUNTRY)
        {
            string sPlaces = "2";
            if (sCOUNTRY == "INDONESIA")
                return "0";
            else
            {
                bool bResult;
                Dictionary<string, object> dictParam = new Dictionary<string, object>();
                dictParam.Add("COUNTRY", sCOUNTRY);
                dictParam.Add("EMP_NO", sEMP_NO);
                bResult = DB.ExecuteScalar("SELECT P.CODE6 FROM EMPLOYEE E, Companies_Countries C, PAYPARA1 P WHERE E.COMPANYCODE = C.CompanyCode AND C.Country = " +
                    DB.GetParamSyntax() + "COUNTRY AND C.PROFILECODE = P.PROFILECODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ", false, ref sPlaces, dictParam);

                if (!String.IsNullOrEmpty(sPlaces))
                    return sPlaces;
                else
                    return "2";
            }
        }

        /// <summary>
        /// Same join and "2" fallback as GetDecimalPlaces, but reads CODE5 for the overtime figure.
        /// It has no Indonesia shortcut and always runs without a transaction.
        /// </summary>
        public string GetDecimalPlacesOT(string sEMP_NO, string sCOUNTRY)
        {
            string sPlaces = "2";
            bool bResult;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("COUNTRY", sCOUNTRY);
            dictParam.Add("EMP_NO", sEMP_NO);
            bResult = DB.ExecuteScalar("SELECT P.CODE5 FROM EMPLOYEE E, Companies_Countries C, PAYPARA1 P WHERE E.COMPANYCODE = C.CompanyCode AND C.Country = " + 
                DB.GetParamSyntax() + "COUNTRY AND C.PROFILECODE = P.PROFILECODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ", false, ref sPlaces, dictParam);

            if (!String.IsNullOrEmpty(sPlaces))
                return sPlaces;
            else
                return "2";
        }
    }
}
