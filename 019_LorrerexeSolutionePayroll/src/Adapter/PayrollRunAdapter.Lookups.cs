/*
 * Provides the lookups and deletions used by payroll-run pages. Most methods build SQL through the
 * shared DB helper and pass values in a name-to-value dictionary whose keys match the placeholders
 * made by DB.GetParamSyntax(). They usually return the helper's success flag and put data in a ref
 * parameter. A few open and close the connection themselves through OpenDB and CloseDB, and
 * GetCodeFromID also commits or rolls back a transaction. The company methods read the current
 * session token, and GetDailyHourlyRate chains employee, profile, initialization and basic-salary
 * objects to compute rates. The dropdown helpers turn a range of list items into a comma-separated
 * string.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web.UI.WebControls;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.Security;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapter {
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage {
        /// <summary>
        /// To Delete Backup NameData
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool DeleteBackupNameData(int ID) {
            // Removes one backup entry in three steps: the BACKUP_MAIN rows of its class, its
            // BACKUP_TABLES rows, then the BACKUP_LIST row itself. The result is true only when
            // all three statements report success.
            bool boolResult1 = false;
            bool boolResult2 = false;
            bool boolResult3 = false;
            string sql = "";
            string sqlAny = "";
            string sBackupClass = "";
            // One dictionary serves every statement. It holds ID first and gains BACKUP_CLASS
            // after the lookup, so each later statement finds the placeholder it names.
            System.Collections.Generic.Dictionary<string, object> dct = new System.Collections.Generic.Dictionary<string, object>();
            dct.Add("ID", ID);

            sql = "DELETE FROM BACKUP_MAIN "
                + "WHERE BACKUP_CLASS=" + DB.GetParamSyntax() + "BACKUP_CLASS ";

            sqlAny = "SELECT BACKUP_CLASS FROM BACKUP_LIST "
                    + "WHERE ID=" + DB.GetParamSyntax() + "ID ";

            // The class must be read from BACKUP_LIST before that row is deleted below, because
            // BACKUP_MAIN is matched by class rather than by list ID. The lookup's own success
            // flag is not kept.
            DB.ExecuteScalar(sqlAny, false, ref sBackupClass, dct);
            dct.Add("BACKUP_CLASS", sBackupClass);

            boolResult1 = DB.ExecuteNonQuery(sql, false, dct);
            sql = "DELETE FROM BACKUP_TABLES "
                 + "WHERE LIST_ID=" + DB.GetParamSyntax() + "ID ";
            boolResult2 = DB.ExecuteNonQuery(sql, false, dct);

            sql = "DELETE FROM BACKUP_LIST "
                 + "WHERE ID=" + DB.GetParamSyntax() + "ID ";
            boolResult3 = DB.ExecuteNonQuery(sql, false, dct);

            // The three results were computed one after another, so a failed earlier delete did
            // not stop the later ones. The & only combines flags that already exist.
            return (boolResult1 & boolResult2 & boolResult3);
        }

        /// <summary>
        /// To Delete All Bank and TRX Data By Period,Cycle&EmpCode
        /// </summary>
        /// <param name="sPeriod"></param>
        /// <param name="sCycle"></param>
        /// <param name="sEmpCode"></param>
        /// <returns></returns>
        public bool DeleteBankTRXData(string sPeriod, string sCycle, string sEmpCode)
        {
            // All three values must match exactly, so only the bank transaction rows of one
            // employee in one period and cycle are removed. The bool is the helper's success flag,
            // not a row count.
            System.Collections.Generic.Dictionary<string, object> dct = new System.Collections.Generic.Dictionary<string, object>();
            dct.Add("PERIOD", sPeriod);
            dct.Add("CYCLE", sCycle);
            dct.Add("EMP_NO", sEmpCode);

            string sql = "DELETE "
                + "FROM BANKTRX "
                + "WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE "
                + "AND EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ";

            return DB.ExecuteNonQuery(sql, false, dct);
        }
        /// <summary>
        /// To Delete Bonus TRX Data By BonusID
        /// <param name="iBONUSID"></param>
        /// </summary>
        /// <returns></returns>
        public bool DeleteBonusTRXData(int iBONUSID)
        {
            bool boolResult = false;

            Dictionary<string, object> dct = new Dictionary<string, object>
            {
                { "BONUSID", iBONUSID}
            };

            // Any exception is swallowed and boolResult stays false, so callers see a failure only
            // through the return value. The statement runs with the object's TRANSACTIONS member
            // as the second argument.
            try
            {
                boolResult = DB.ExecuteNonQuery("DELETE FROM BONUSTRX WHERE BONUSID = " + DB.GetParamSyntax() + "BONUSID;", TRANSACTIONS, dct);
            }
            catch
            {
            }

            return boolResult;
        }

        /// <summary>
        /// To Retrieve LastMessageLogID
        /// </summary>
        /// <param name="bWithTrans"></param>
        /// <param name="sTransType"></param>
        /// <param name="sPeriod"></param>
        /// <param name="sCycle"></param>
        /// <returns></returns>
        public int GetLastMessageLogID(bool bWithTrans, string sTransType, string sPeriod, string sCycle)
        {
            int maxID = 0;

            // There are three possible results. The method returns the highest ID matching type,
            // period and cycle, or the initial 0 if maxID is not overwritten, or -1 when the query
            // throws. The -1 lets a caller tell a failure apart from a real ID.
            try
            {
                Dictionary<string, object> dct = new Dictionary<string, object>();
                dct.Add("TRANSTYPE", sTransType);
                dct.Add("PERIOD", sPeriod);
                dct.Add("CYCLE", sCycle);

                string sqlMax = "SELECT MAX(ID) ID FROM MESSAGELOG "
                + "WHERE TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE "
                + "AND PERIOD=" + DB.GetParamSyntax() + "PERIOD "
                + "AND CYCLE=" + DB.GetParamSyntax() + "CYCLE; ";

                DB.ExecuteScalar(sqlMax, bWithTrans, ref maxID, dct);
            }
            catch
            {
                maxID = -1;
            }
            return maxID;
        }

        /// <summary>
        /// To Get Data from BATCH Table
        /// </summary>
        /// <param name="dtBatch"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool GetBatchTable(ref DataTable dtBatch, Dictionary<string, object> param)
        {
            // The caller's dictionary must carry PERIOD and CYCLE keys for the two placeholders.
            // GROUP BY over all three selected columns yields each distinct batch group once per
            // period and cycle.
            return DB.FillTable("SELECT PERIOD, CYCLE, BATCH_GROUP "
                                    + "FROM BATCH "
                                    + "WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax()
                                    + "CYCLE "
                                    + "GROUP BY PERIOD, CYCLE, BATCH_GROUP;", false, ref dtBatch, param);
        }

        /// <summary>
        /// To Get PAY CODE From ID
        /// </summary>
        /// <param name="sVAID"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="sPAYCODE"></param>
        /// <returns></returns>
        public bool GetCodeFromID(string sVAID, bool bWithTrans, ref string sPAYCODE) {
            bool bHasRows = false;
            Dictionary<string, object> dct = new Dictionary<string, object>();
            // Trim is called before the try block, so a null sVAID throws to the caller instead of
            // being caught below.
            dct.Add("VAID", sVAID.Trim());

            try {
                // When bWithTrans is true, the connection opens with a transaction. That
                // transaction is committed after the lookup or rolled back if the lookup throws.
                // CloseDB runs in both cases because the catch does not rethrow.
                OpenDB(bWithTrans);
                bHasRows = DB.ExecuteScalar("SELECT CODE FROM FORMULACODE "
                                            + "WHERE VAID=" + DB.GetParamSyntax() + "VAID;", bWithTrans, ref sPAYCODE, dct);
                if (bWithTrans) _TRANSACTIONS.Commit();
            } catch (System.Exception noErr) {
                string errs = noErr.Message.ToString();
                if (bWithTrans) _TRANSACTIONS.Rollback();
            }

            CloseDB();

            // The return value is the helper's result for the scalar read, and the code itself has
            // been written into sPAYCODE.
            return bHasRows;
        }

        /// <summary>
        /// To Get ColumnName from REPORTCODE_M through HEADER
        /// </summary>
        /// <param name="sDataType"></param>
        /// <param name="sHeader"></param>
        /// <param name="bWithTrans"></param>
        /// <returns></returns>
        public string GetColumnNameByHeader(string sDataType, string sHeader, bool bWithTrans)
        {
            // Both inputs are embedded as literals: null becomes an empty string and each single
            // quote is doubled. The IN list also admits rows of type EMSV, and ORDER BY CODETYPE
            // makes the alphabetically first type win. For example, with sDataType 'EMPL' and a
            // matching row under each type, 'EMPL' sorts before 'EMSV', so its Code is returned.
            string strSql = "SELECT * FROM REPORTCODE_M WHERE CODETYPE IN ('" + (sDataType ?? "").Replace("'", "''") + "', 'EMSV') and HEADER='" + (sHeader ?? "").Replace("'", "''") + "' ORDER BY CODETYPE ";
            // OpenTable loads the rows into the shared DB.dbDataSet under the name CodeTemp, which
            // is read back below. A failed load yields an empty string, the same as a header with
            // no match.
            bool boolResult = DB.OpenTable(strSql, bWithTrans, "CodeTemp");

            if (boolResult == false)
                return "";
            else
            {
                if (DB.dbDataSet.Tables["CodeTemp"].Rows.Count > 0)
                {
                    DataRow dr = DB.dbDataSet.Tables["CodeTemp"].Rows[0];
                    return dr["Code"].ToString().Trim();
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// To Get AllYearAllowance Table
        /// </summary>
        /// <param name="sPeriod"></param>
        /// <param name="dtAllowance"></param>
        /// <returns></returns>
        public bool GetAllYearAllowanceTable(string sPeriod, ref DataTable dtAllowance)
        {
            Dictionary<string, object> dct = new Dictionary<string, object>();
            // The year is the first four characters of the period. A period shorter than four
            // characters makes Substring throw ArgumentOutOfRangeException.
            dct.Add("YEAR", sPeriod.Substring(0, 4).Trim());

            // IS_ACTIVE <> 'F' also drops rows whose IS_ACTIVE is NULL, because in SQL that
            // comparison is unknown for NULL.
            string strSql = "SELECT ALLOW_CODE, YEAR, [DESC], IS_FUND, IS_TAX, IS_NSP, IS_OT, IS_NPL, IS_GRP, IS_GROSS_RATEPAY "
                            + "FROM ALLOWNCE WHERE YEAR= " + DB.GetParamSyntax() + "YEAR AND IS_ACTIVE <> 'F'";
            return DB.FillTable(strSql, false, ref dtAllowance, dct);
        }

        /// <summary>
        /// To check Allowance Code
        /// </summary>
        /// <param name="CODE"></param>
        /// <param name="PERIOD"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        public bool IsValidAllowanceCode(string CODE, string PERIOD, ref int i)
        {
            Dictionary<string, object> dct = new Dictionary<string, object>();
            dct.Add("ALLOW_CODE", CODE);
            dct.Add("YEAR", PERIOD.Substring(0, 4).Trim());

            string sql = "SELECT COUNT(*) FROM ALLOWNCE "
                + "WHERE ALLOW_CODE= " + DB.GetParamSyntax() + "ALLOW_CODE "
                + "AND YEAR= " + DB.GetParamSyntax() + "YEAR  AND IS_ACTIVE <> 'F'";
            // The return value only says whether the count query ran. Validity is the count
            // written into i, where 0 means no active allowance with that code exists for the
            // period's year.
            return DB.ExecuteScalar(sql, false, ref i, dct);
        }

        /// <summary>
        /// To Get Dropdownlist desc
        /// </summary>
        /// <param name="ddl1"></param>
        /// <param name="ddl2"></param>
        /// <param name="sResult"></param>
        public void GetDropdownListStringForm(DropDownList ddl1, DropDownList ddl2, ref string sResult)
        {
            // Builds a comma-separated list of ddl1 values. It starts at ddl1's selected item and
            // stops after the item whose value equals ddl2's selected value, including that item.
            // For items A, B, C, D with B selected in ddl1 and C in ddl2, the result is "B,C". If
            // no item matches, the list runs to the end of ddl1.
            int iIndex1 = -1;
            sResult = string.Empty;

            if (ddl1 != null && !string.IsNullOrEmpty(ddl1.SelectedValue))
                iIndex1 = ddl1.SelectedIndex;
            else
                iIndex1 = -1;
            try
            {
                // The iIndex1 > -1 test sits in the loop condition, so a null ddl1 or an empty
                // selection skips the loop before ddl1.Items is touched. In that case sResult
                // stays empty.
                for (int i = iIndex1; iIndex1 > -1 && i < ddl1.Items.Count; i++)
                {
                    sResult += ddl1.Items[i].Value.Trim() + ",";
                    if (ddl1.Items[i].Value.Trim() == ddl2.SelectedValue.Trim())
                    {
                        break;
                    }
                }
                sResult = !string.IsNullOrEmpty(sResult) ? sResult.Trim() : sResult;
                // Strips the single trailing comma added after the last value. An empty result is
                // left as it is.
                sResult = !string.IsNullOrEmpty(sResult) && sResult.Substring(sResult.Length - 1, 1) == "," ? sResult.Substring(0, sResult.Length - 1) : sResult;

            }
            catch (System.Exception e)
            {
                // Rethrows as a new System.Exception that carries only the original message. A
                // null ddl2 that reaches the comparison ends up here.
                throw new System.Exception(e.Message);
            }

        }
        /// <summary>
        /// To Get Dropdownlist desc with Aposthrophes
        /// </summary>
        /// <param name="ddl1"></param>
        /// <param name="ddl2"></param>
        /// <param name="sResult"></param>
        public void GetDropdownListStringFormAposed(DropDownList ddl1, DropDownList ddl2, ref string sResult)
        {
            // Walks the same range as GetDropdownListStringForm, but wraps each value in single
            // quotes with a leading space. For A to C the result is "'A', 'B', 'C'".
            int iIndex1 = -1;
            sResult = string.Empty;

            if (ddl1 != null && !string.IsNullOrEmpty(ddl1.SelectedValue))
                iIndex1 = ddl1.SelectedIndex;
            else
                iIndex1 = -1;
            try
            {
                for (int i = iIndex1; iIndex1 > -1 && i < ddl1.Items.Count; i++)
                {
                    sResult += " '" + ddl1.Items[i].Value.Trim() + "',";
                    if (ddl1.Items[i].Value.Trim() == ddl2.SelectedValue.Trim())
                    {
                        break;
                    }
                }
                sResult = !string.IsNullOrEmpty(sResult) ? sResult.Trim() : sResult;
                // After Trim, the trailing comma is removed only when the text is longer than
                // three characters. One quoted value such as "'A'," (four characters) loses it. An
                // empty item value gives "''," of exactly three characters, which keeps the comma.
                sResult = !string.IsNullOrEmpty(sResult) && sResult.Substring(sResult.Length - 1, 1) == "," ? sResult.Length > 3 ? sResult.Substring(0, sResult.Length - 1) : sResult : sResult;

            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }

        }

        /// <summary>
        /// To Get Get Amount EE From Code
        /// </summary>
        /// <param name="sPAYCODE"></param>
        /// <param name="sPERIOD"></param>
        /// <param name="sCYCLE"></param>
        /// <param name="sEMP_NO"></param>
        /// <param name="dAMOUNT"></param>
        /// <returns></returns>
        public bool GetAmountEEFromCode(string sPAYCODE, string sPERIOD, string sCYCLE, string sEMP_NO, ref double dAMOUNT)
        {
            bool boolResult = false;

            Dictionary<string, object> dct = new Dictionary<string, object>();
            // Each argument is trimmed before the try block, so a null argument throws to the
            // caller.
            dct.Add("PAYCODE", sPAYCODE.Trim());
            dct.Add("PERIOD", sPERIOD.Trim());
            dct.Add("CYCLE", sCYCLE.Trim());
            dct.Add("EMPCODE", sEMP_NO.Trim());

            try
            {
                // OpenDB(false) opens without a transaction. CloseDB below runs whether or not the
                // query threw, because the catch only records the message.
                OpenDB(false);
                // Query.Decrypt supplies the column expression for AMT_EE according to the
                // session's IsEncrypt setting. The alias keeps the result column named AMT_EE
                // either way. The source table comes from the tablename member, not from a
                // parameter. When the query throws, the method returns false.
                boolResult = DB.ExecuteScalar("SELECT " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE FROM " + tablename + " "
                                            + "WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE "
                                            + "AND PERIOD=" + DB.GetParamSyntax() + "PERIOD "
                                            + "AND CYCLE=" + DB.GetParamSyntax() + "CYCLE "
                                            + "AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", false, ref dAMOUNT, dct);
            }
            catch (System.Exception e)
            {
                string err = e.Message.ToString();
            }

            CloseDB();

            return boolResult;
        }

        /// <summary>
        /// To Get Get Amount ER From Code
        /// </summary>
        /// <param name="sPAYCODE"></param>
        /// <param name="sPERIOD"></param>
        /// <param name="sCYCLE"></param>
        /// <param name="sEMP_NO"></param>
        /// <param name="dAMOUNT"></param>
        /// <returns></returns>
        public bool GetAmountERFromCode(string sPAYCODE, string sPERIOD, string sCYCLE, string sEMP_NO, ref double dAMOUNT)
        {
            bool boolResult = false;

            Dictionary<string, object> dct = new Dictionary<string, object>();
            dct.Add("PAYCODE", sPAYCODE.Trim());
            dct.Add("PERIOD", sPERIOD.Trim());
            dct.Add("CYCLE", sCYCLE.Trim());
            dct.Add("EMPCODE", sEMP_NO.Trim());

            try
            {
                OpenDB(false);
                // Mirrors GetAmountEEFromCode with the AMT_ER column: the same trimmed keys, the
                // same open and close around the query, and the same false result when it throws.
                boolResult = DB.ExecuteScalar("SELECT " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER FROM " + tablename + " "
                                        + "WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE "
                                        + "AND PERIOD=" + DB.GetParamSyntax() + "PERIOD "
                                        + "AND CYCLE=" + DB.GetParamSyntax() + "CYCLE "
                                        + "AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", false, ref dAMOUNT, dct);
            }
            catch (System.Exception e)
            {
                string err = e.Message.ToString();
            }

            CloseDB();

            return boolResult;
        }


        public bool GetAuditNewHiredTable(string sTableName, string sFieldName, DateTime dStartDate, DateTime dEndDate, ref DataTable dtAudit)
        {
            // Lists employees whose audit rows for the given table and field are inserts stamped
            // within the date range. Each employee gets one row with the latest stamp, the name
            // ('-' if none) and the hire date. The count subquery keeps only employees that still
            // exist in EMPLOYEE.
            string sDateFormat = string.Empty;
            Dictionary<string, object> dct = new Dictionary<string, object>();
            dct.Add("TABLENAME", sTableName);
            dct.Add("FIELDNAME", sFieldName);
            // Range bounds are always sent as MM-dd-yyyy text, whatever display format is chosen
            // below.
            dct.Add("STARTDATE", dStartDate.ToString("MM-dd-yyyy"));
            dct.Add("ENDDATE", dEndDate.ToString("MM-dd-yyyy"));

            Library lib = new Library();
            // Library.DATEFORMAT decides only how dates are rendered in the output. When it equals
            // DD/MM/YYYY (after trimming, ignoring case), CONVERT style 103 gives dd/mm/yyyy;
            // otherwise style 101 gives mm/dd/yyyy. The two query texts are otherwise identical,
            // so a change to one must be copied to the other.
            if (lib != null && !string.IsNullOrEmpty(lib.DATEFORMAT) && lib.DATEFORMAT.Trim().ToUpper() == "DD/MM/YYYY")
                sDateFormat = "SELECT DISTINCT A.EMP_NO, "
                            + "CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 103) AS TRANSTAMP, "
                            + "COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, "
                            + "CONVERT(VARCHAR(20), (SELECT DISTINCT CAST(E.HIRED_DATE AS DATE) AS HIRED_DATE FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO), 103) AS HIRED_DATE "
                            + "FROM AUDITMAIN A "
                            + "WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME "
                            + "AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME "
                            + "AND CAST(A.TRANSTAMP AS DATE) BETWEEN " + DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE "
                            + "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL "
                            + "AND CAST(A.TRANSTAMP AS DATE) <> '01/01/1900' "
                            + "AND OP='INSERT' "
                            + "AND (SELECT COUNT(E.EMP_NAME) FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO) > 0 "
                            + "GROUP BY A.EMP_NO "
                            + "ORDER BY TRANSTAMP; ";

            else
                sDateFormat = "SELECT DISTINCT A.EMP_NO, "
                            + "CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 101) AS TRANSTAMP, "
                            + "COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, "
                            + "CONVERT(VARCHAR(20), (SELECT DISTINCT CAST(E.HIRED_DATE AS DATE) AS HIRED_DATE FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO), 101) AS HIRED_DATE "
                            + "FROM AUDITMAIN A "
                            + "WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME "
                            + "AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME "
                            + "AND CAST(A.TRANSTAMP AS DATE) BETWEEN " + DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE "
                            + "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL "
                            + "AND CAST(A.TRANSTAMP AS DATE) <> '01/01/1900' "
                            + "AND OP='INSERT' "
                            + "AND (SELECT COUNT(E.EMP_NAME) FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO) > 0 "
                            + "GROUP BY A.EMP_NO "
                            + "ORDER BY TRANSTAMP; ";
            return DB.FillTable(sDateFormat, false, ref dtAudit, dct);
        }
        /// <summary>
        /// Get from AuditMain
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sFieldName"></param>
        /// <param name="dStartDate"></param>
        /// <param name="dEndDate"></param>
        /// <param name="dtAudit"></param>
        /// <returns></returns>
        public bool GetAuditTable(string sTableName, string sFieldName, DateTime dStartDate, DateTime dEndDate, ref DataTable dtAudit) {
            // Returns every AUDITMAIN column for the table and field with a stamp in range. Unlike
            // the new-hire and termination queries, it has no grouping, operation filter or
            // employee subquery.
            Dictionary<string, object> dct = new Dictionary<string, object>();
            dct.Add("TABLENAME", sTableName);
            dct.Add("FIELDNAME", sFieldName);
            dct.Add("STARTDATE", dStartDate.ToString("MM-dd-yyyy"));
            dct.Add("ENDDATE", dEndDate.ToString("MM-dd-yyyy"));
            return DB.FillTable("SELECT * FROM AUDITMAIN "
                                + "WHERE TABLENAME= " + DB.GetParamSyntax() + "TABLENAME "
                                + "AND FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME "
                                + "AND CAST(TRANSTAMP AS DATE) BETWEEN " + DB.GetParamSyntax() + "STARTDATE "
                                + "AND " + DB.GetParamSyntax() + "ENDDATE ", false,
                                ref dtAudit, dct);
        }

        public bool GetAuditTerminatedTable(string sTableName, string sFieldName, DateTime dStartDate, DateTime dEndDate, ref DataTable dtAudit) {
            // Works like GetAuditNewHiredTable but keeps every operation other than UPDATE and
            // EDIT. Per employee it adds TERMINATION_DATE, the latest NEW_VALUE read as a date,
            // and the first description in CODE category TER for the employee's termination reason
            // code. It also skips stamps on or before a fixed early cutoff and does not require
            // the employee to exist in EMPLOYEE.
            string sDateFormat = string.Empty;
            Dictionary<string, object> dct = new Dictionary<string, object>();
            dct.Add("TABLENAME", sTableName);
            dct.Add("FIELDNAME", sFieldName);
            dct.Add("STARTDATE", dStartDate.ToString("MM-dd-yyyy"));
            dct.Add("ENDDATE", dEndDate.ToString("MM-dd-yyyy"));

            Library lib = new Library();
            // Uses the same date-style switch as the new-hire query: style 103 for DD/MM/YYYY and
            // 101 otherwise. The two query texts are duplicates that must be kept in step.
            if (lib != null && !string.IsNullOrEmpty(lib.DATEFORMAT) && lib.DATEFORMAT.Trim().ToUpper() == "DD/MM/YYYY")
                sDateFormat = "SELECT DISTINCT A.EMP_NO, "
                            + "CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 103) AS TRANSTAMP, "
                            + "COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, "
                            + "CONVERT(VARCHAR(20), COALESCE(MAX(CAST(NEW_VALUE AS DATE)), '-'), 103) AS TERMINATION_DATE, "
                            + "(SELECT TOP 1 [DESC] FROM TERMINATION INNER JOIN CODE ON (CATEGORY='TER' AND CODE.CODE=TERMINATION.REASON_TERMINATE_CODE) WHERE TERMINATION.EMP_NO=A.EMP_NO) REASON_TERMINATE "
                            + "FROM AUDITMAIN A "
                            + "WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME "
                            + "AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME "
                            + "AND CAST(A.TRANSTAMP AS DATE) BETWEEN " + DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE "
                            + "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL "
                            + "AND CAST(A.TRANSTAMP AS DATE) <> '1900-01-01' "
                            + "AND CAST(A.TRANSTAMP AS DATE) > '1901-01-01' "
                            + "AND OP <> 'UPDATE' "
                            + "AND OP <> 'EDIT' "
                            + "GROUP BY A.EMP_NO "
                            + "ORDER BY TRANSTAMP ";

            else
                sDateFormat = "SELECT DISTINCT A.EMP_NO, "
                            + "CONVERT(VARCHAR(20), MAX(CAST(A.TRANSTAMP AS DATE)), 101) AS TRANSTAMP, "
                            + "COALESCE((SELECT E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=A.EMP_NO),'-') AS EMP_NAME, "
                            + "CONVERT(VARCHAR(20), COALESCE(MAX(CAST(NEW_VALUE AS DATE)), '-'), 101) AS TERMINATION_DATE, "
                            + "(SELECT TOP 1 [DESC] FROM TERMINATION INNER JOIN CODE ON (CATEGORY='TER' AND CODE.CODE=TERMINATION.REASON_TERMINATE_CODE) WHERE TERMINATION.EMP_NO=A.EMP_NO) REASON_TERMINATE "
                            + "FROM AUDITMAIN A "
                            + "WHERE A.TABLENAME= " + DB.GetParamSyntax() + "TABLENAME "
                            + "AND A.FIELDNAME= " + DB.GetParamSyntax() + "FIELDNAME "
                            + "AND CAST(A.TRANSTAMP AS DATE) BETWEEN " + DB.GetParamSyntax() + "STARTDATE AND " + DB.GetParamSyntax() + "ENDDATE "
                            + "AND CAST(A.TRANSTAMP AS DATE) IS NOT NULL "
                            + "AND CAST(A.TRANSTAMP AS DATE) <> '1900-01-01' "
                            + "AND CAST(A.TRANSTAMP AS DATE) > '1901-01-01' "
                            + "AND OP <> 'UPDATE' "
                            + "AND OP <> 'EDIT' "
                            + "GROUP BY A.EMP_NO "
                            + "ORDER BY TRANSTAMP ";
            return DB.FillTable(sDateFormat, false, ref dtAudit, dct);
        }

        /// <summary>
        /// To Get Current Company's Details
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<string, object> GetCurrentCompanyDetails() {
            System.Collections.Generic.Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // Reads the company code from the session's EPayrollToken. A missing token makes the
            // property access throw before the connection is opened.
            string sCompanyCode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            // OpenDB runs before _COMPANIES is built from CONNECTIONS and TRANSACTIONS, and
            // CloseDB runs after it is released.
            OpenDB();

            // A blank code leaves the dictionary empty. A code that is not found still yields both
            // keys, filled with the sample code and name, so COMPANYCODE and COMPANYNAME are
            // present whenever a code was set.
            if (sCompanyCode != null && sCompanyCode.Trim() != "") {
                Lorrerex.PayrollCore.DataAccess._COMPANIES companies = new Lorrerex.PayrollCore.DataAccess._COMPANIES(CONNECTIONS, TRANSACTIONS);
                if (companies.LoadByKey(sCompanyCode)) {
                    dictionary.Add("COMPANYCODE", sCompanyCode);
                    dictionary.Add("COMPANYNAME", companies.CompanyName);
                } else {
                    dictionary.Add("COMPANYCODE", "SMPL");
                    dictionary.Add("COMPANYNAME", "SAMPLE COMPANY");
                }
                companies = null;
            }

            CloseDB();

            return dictionary;
        }
        /// <summary>
        /// To Get Current Company Name
        /// </summary>
        /// <returns></returns>
        public string GetCurrentCompanyName() {
            string sCompanyCode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            string sCompanyName = "";
            string sSql = "SELECT COMPANYNAME FROM COMPANIES WHERE COMPANYCODE=";

            // Unlike GetCurrentCompanyDetails, this method does not open or close the connection
            // itself. A blank company code returns an empty string, and a lookup that yields no
            // name returns SAMPLE COMPANY.
            if (sCompanyCode != null && sCompanyCode.Trim() != "") {
                Dictionary<string, object> dct = new Dictionary<string, object>();
                dct.Add("COMPANYCODE", sCompanyCode);
                DB.ExecuteScalar(sSql + DB.GetParamSyntax() + "COMPANYCODE ", false, ref sCompanyName, dct);

                if (string.IsNullOrEmpty(sCompanyName))
                    sCompanyName = "SAMPLE COMPANY";
            }

            return sCompanyName;
        }

        public bool GetCodeTableFromType(string sType, ref DataTable dtCodes)
        {
            Dictionary<string, object> dct = new Dictionary<string, object>();
            // sType is trimmed here, so a null type throws before any query runs.
            dct.Add(DB.GetParamSyntax() + "CATEGORY", sType.Trim());

            string strSql = "SELECT * FROM CODE WHERE CATEGORY=" + DB.GetParamSyntax() + "CATEGORY ";
            return DB.FillTable(strSql, false, ref dtCodes, dct);
        }

        /// <summary>
        /// Get payroll currency
        /// </summary>
        /// <param name="dtCurrency"></param>
        /// <returns></returns>
        public bool GetCurrency(ref DataTable dtCurrency)
        {
            // Currency codes are the CODE rows of category CUR. No parameters are needed because
            // the category is fixed.
            string strSql = "SELECT * FROM CODE WHERE CATEGORY='CUR'";
            return DB.FillTable(strSql, false, ref dtCurrency);
        }

        /// <summary>
        /// To Get Employee's Daily Rate & Hourly Rate
        /// </summary>
        /// <param name="sPeriod"></param>
        /// <param name="sCycle"></param>
        /// <param name="sEmpCode"></param>
        /// <param name="dDailyRate"></param>
        /// <param name="dHourlyRate"></param>
        /// <returns></returns>
        public bool GetDailyHourlyRate(string sPeriod, string sCycle, string sEmpCode, ref double dDailyRate, ref double dHourlyRate)
        {
            // Computes an employee's daily and hourly rates. It loads the employee's row, finds
            // the pay profile of the employee's company for the session country, and feeds both
            // into INITIALIZATIONS and COMPUTATIONS. It then applies the rate formulas to the
            // basic salary from career records. The return value is the result of the last
            // FillTable run, so when the profile lookup happens its result replaces the employee
            // query's.
            bool boolResult = true;

            double dBasicSalary = 0;
            string sHireTerminateProrate = string.Empty;
            string sProfileCode = string.Empty;
            DataRow dr = null;
            DataTable dt = new DataTable();

            // All three helpers share DB's connection and transaction and are keyed by employee,
            // period and cycle. COMPUTATIONS and INITIALIZATIONS take cycle before period, while
            // BASICSALARY takes period first.
            COMPUTATIONS com = new COMPUTATIONS(sEmpCode, sCycle, sPeriod, DB.CONNECTIONS, DB.TRANSACTIONS);
            BASICSALARY bas = new BASICSALARY(sEmpCode, sPeriod, sCycle, DB.CONNECTIONS, DB.TRANSACTIONS);
            INITIALIZATIONS ini = new INITIALIZATIONS(sEmpCode, sCycle, sPeriod, DB.CONNECTIONS, DB.TRANSACTIONS);

            System.Collections.Generic.Dictionary<string, object> dct = new Dictionary<string, object>();
            dct.Add("EMP_NO", sEmpCode);
            string sql = "SELECT COMPANYCODE, FCURR_CODE, PAY_TYPE, PAY_GROUP, FUND_INITIAL, DOB, "
                        + "HRS_WORK_PERYEAR, DAY_WORK_PERWEEK, NPLRATE_FMLR_CODE, IS_CP22A_OLD "
                        + "FROM EMPLOYEE "
                        + "WHERE EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ";
            boolResult = DB.FillTable(sql, false, ref dt, dct);
            // With no matching employee, dr stays null and every ini field below falls back to an
            // empty string, zero or a fixed default birth date.
            if (boolResult && dt.Rows.Count > 0) dr = dt.Rows[0];

            sHireTerminateProrate = "";
            sProfileCode = "";
            // The profile lookup needs a company code. Without one, the prorate setting and the
            // profile code both stay empty.
            if (dr != null && !string.IsNullOrEmpty(dr["COMPANYCODE"].ToString()))
            {
                DataTable dtProrate = new DataTable();
                // The dictionary is cleared and reused, so the EMP_NO key from the first query
                // does not carry over.
                dct.Clear();
                dct.Add("COMPANYCODE", dr["COMPANYCODE"].ToString().Trim());
                // The country comes from the session token, not from the employee row.
                dct.Add("COUNTRY", ((EPayrollToken)Session["EPayrollToken"]).Country);
                sql = "SELECT DISTINCT P.HIRE_TERMINATE_PRORATE, P.PROFILECODE "
                        + "FROM COMPANIES_COUNTRIES C "
                        + "INNER JOIN PAYPARA1 P ON P.PROFILECODE=C.PROFILECODE "
                        + "WHERE C.COMPANYCODE=" + DB.GetParamSyntax() + "COMPANYCODE "
                        + "AND C.COUNTRY=" + DB.GetParamSyntax() + "COUNTRY ";
                boolResult = DB.FillTable(sql, false, ref dtProrate, dct);
                if (dtProrate != null && dtProrate.Rows.Count > 0)
                {
                    // Only the first row is used when the company and country map to several
                    // distinct profile settings.
                    sHireTerminateProrate = dtProrate.Rows[0]["HIRE_TERMINATE_PRORATE"].ToString().Trim();
                    sProfileCode = dtProrate.Rows[0]["PROFILECODE"].ToString().Trim();
                }
            }

            com.HIRE_TERMINATE_PRORATE = !string.IsNullOrEmpty(sHireTerminateProrate) ? sHireTerminateProrate : "";
            com.PROFILECODE = sProfileCode;
            ini.PROFILECODE = sProfileCode;

            ini.FCURR_CODE = dr != null ? dr["FCURR_CODE"].ToString() : "";
            ini.PAY_TYPE = dr != null ? dr["PAY_TYPE"].ToString() : "";
            ini.PAY_GROUP = dr != null ? dr["PAY_GROUP"].ToString() : "";
            ini.FUND_INITIAL = dr != null ? dr["FUND_INITIAL"].ToString() : "";
            ini.DOB = dr != null ? Convert.ToDateTime(dr["DOB"].ToString()) : Convert.ToDateTime("01/01/1900");
            ini.HRS_WORK_PERYEAR = dr != null ? Convert.ToDouble(dr["HRS_WORK_PERYEAR"].ToString()) : 0;
            ini.DAY_WORK_PERWEEK = dr != null ? Convert.ToDouble(dr["DAY_WORK_PERWEEK"].ToString()) : 0;
            ini.NPLRATE_FMLR_CODE = dr != null ? dr["NPLRATE_FMLR_CODE"].ToString() : "";
            ini.IS_CP22A_OLD = dr != null ? dr["IS_CP22A_OLD"].ToString() : "";
            // ini is linked to com and given all employee fields before InitializeWorkDay and
            // InitializeWorkType run. Those two calls run before any ini values are read below for
            // the rate formulas.
            ini.Com = com;
            ini.InitializeWorkDay();
            ini.InitializeWorkType();

            // bas takes its period start, middle and end dates from com and the birth date from
            // ini. Only then is the basic salary read from career records with the NEW argument.
            bas.PERIODSTARTDATE = com.PERIODSTARTDATE;
            bas.PERIODMIDDATE = com.PERIODMIDDATE;
            bas.PERIODENDDATE = com.PERIODENDDATE;
            bas.DOB = ini.DOB;
            dBasicSalary = bas.GetBasicSalaryFromCareer("NEW");
            // Both rates start from the same basic salary. The daily rate also uses hours per day
            // and per year, days per week, month and half-month workday figures from ini. The
            // hourly rate uses the BASIC basis with months per year, hours per year and per day,
            // and the NPL allowance setting.
            dDailyRate = com.GetEmployeeDailyRate(dBasicSalary, ini.HRSWORKPERDAY, ini.WKDAYVALUE, ini.NWKMONTH, ini.WORKDAYFIRSTHALF, ini.WORKDAYSECONDHALF, ini.LASTMTHNDAYS, ini.DAYSWORKPERWEEK, ini.HRSWORKPERYEAR);
            dHourlyRate = com.GetEmployeeHourlyRate(dBasicSalary, "BASIC", (double)ini.MONTHPERYEAR, ini.HRSWORKPERYEAR, ini.HRSWORKPERDAY, ini.ALLOWANCESUBNPL);

            return boolResult;
        }

        /// <summary>
        /// To Get Payroll Setting for Round Decimal Places
        /// </summary>
        /// <param name="sEMP_NO"></param>
        /// <param name="sCOUNTRY"></param>
        /// <param name="bWithTrans"></param>
        /// <returns></returns>
        public string GetDecimalPlaces(string sEMP_NO, string sCOUNTRY, bool bWithTrans)
        {
            // Returns the rounding decimal places as text, taken from CODE6 of the pay profile
            // linked to the employee's company for the given country. "2" is the starting value
            // and is also returned whenever the read leaves the text empty.
            string sDecPlaces = "2";
            bool boolResult;

            Dictionary<string, object> dct = new Dictionary<string, object>();
            dct.Add("COUNTRY", sCOUNTRY);
            dct.Add("EMP_NO", sEMP_NO);
            string sql = "SELECT P.CODE6 "
                           + "FROM EMPLOYEE E, Companies_Countries C, PAYPARA1 P "
                           + "WHERE E.COMPANYCODE = C.CompanyCode "
                           + "AND C.Country = " + DB.GetParamSyntax() + "COUNTRY "
                           + "AND C.PROFILECODE = P.PROFILECODE "
                           + "AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ";
            // The comma joins need a match in all three tables. If the employee's company has
            // several country rows, only the row for the given country is used.
            boolResult = DB.ExecuteScalar(sql, bWithTrans, ref sDecPlaces, dct);

            if (!string.IsNullOrEmpty(sDecPlaces)) return sDecPlaces;
            else return "2";
        }
    }
}
