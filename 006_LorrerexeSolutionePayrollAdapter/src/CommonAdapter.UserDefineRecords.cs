/*
 * Builds SQL text for the year-end tax form screens and runs it through DbConnect. It lists the
 * employees who have rows in a form table for a chosen record type, along with those already
 * accepted through the API. It also deletes form rows for a list of employees and returns a few
 * counts and single settings. Each method writes its statement into the shared sSQL field and runs
 * it with FillTable, ExecuteNonQuery or ExecuteScalar. On failure it copies DbConn.ErrMsg into
 * sErrMsg and returns false, zero or an empty string. Single values pass through QuoteSqlValue,
 * while list values such as sEmployeeList and sPARAM are inserted exactly as the caller supplies
 * them.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CommonAdapter
    {
        /// <summary>
        /// Get employees having records in the user defined record tables [IRDX8A], [IR8A_ADJ], [IR8S], [APPD8B],
        /// [FORMIR21], [APPD2X] or [APPD3X], together with the records already submitted through the API.
        /// </summary>
        public bool GetUserDefineRecord(ref DbConnect DbConn, bool bWithTrans, CommonClass item, 
            ref DataTable dt, ref DataTable dtApiSubmitted)
        {
            // The output table is replaced with a new empty one before any branch runs. A
            // UDRecordType that matches no branch therefore hands back an empty table rather than
            // the caller's old rows.
            dt = new DataTable();
            // A null sWquery becomes empty here, so the later ToString and comparison against
            // string.Empty on it cannot hit a null reference.
            if (item.sWquery == null) item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }
            // sWquery is cleared on every call, so a wage-hide filter from an earlier use of the
            // same item is not carried into this query. Only the session check below can set it
            // again.
            item.sWquery = String.Empty;
            // For the multi-company version, sUquery is cleared when PayrollSession.sIsQuery is
            // "N" and otherwise taken from PayrollSession.UQuery. For the other version, sUquery
            // keeps whatever the caller already put in item.
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N") item.sUquery = "";
                else item.sUquery = PayrollSession.UQuery;
            }

            // The wage-hide filter is only picked up when the session flag is "Q". Only the A8A
            // query below reads it, turning it into a NOT IN subquery that drops every employee it
            // matches.
            if (PayrollSession.sIsWageHIde == "Q") item.sWquery = PayrollSession.WQuery;

            // A8A lists employees with IRDX8A rows for sYear whose BATCH_IND is 'O'. Dates are
            // converted with SQL Server style 103, so they come back as dd/mm/yyyy text rather
            // than date values.
            if (item.UDRecordType == "A8A")
            {
                // The department column is a scalar subquery on CODE with category 'DEP', returned
                // under the alias DEPARTMET_CODE. Callers must read that alias as written. The
                // GROUP BY collapses several IRDX8A rows of one employee into a single row.
                sSQL = "SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, " +
                       " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE,IRDX8A " +
                       " WHERE EMP_NO = EMPCODE AND [YEAR]='" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery + " " +
                       (item.sWquery.ToString() != string.Empty
                           ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")"
                           : "");

                // The multi-company version filters on IRDX8A.COMPANYCODE. The other version
                // filters on COMPANY_CODE and appends item.sUquery once more before that
                // condition.
                if (item.IsMcoVersion)
                {
                    sSQL = sSQL+" AND IRDX8A.COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                else
                {
                    sSQL = sSQL + item.sUquery + " AND COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                sSQL += "" +
                        " AND BATCH_IND ='O' " +
                        " GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
                        " ORDER BY EMP_NO ";

                // On failure the error text is kept in sErrMsg and the method returns at once, so
                // no later branch or API lookup runs.
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // A8A_Amend runs the same IRDX8A listing with BATCH_IND 'A'. Unlike A8A, it applies no
            // wage-hide exclusion.
            if (item.UDRecordType == "A8A_Amend")
            {
                sSQL = "SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, " +
                       " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE,IRDX8A " +
                       " WHERE EMP_NO = EMPCODE AND [YEAR]='" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                {
                    sSQL = sSQL + " AND IRDX8A.COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                else
                {
                    sSQL = sSQL +  item.sUquery + " AND COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                sSQL += "" +
                        " AND BATCH_IND ='A' " +
                        " GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
                        " ORDER BY EMP_NO ";

                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            // A8A_Amend2 is the same listing again with BATCH_IND 'S'. It also has no wage-hide
            // exclusion.
            if (item.UDRecordType == "A8A_Amend2")
            {
                sSQL = "SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, " +
                       " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE,IRDX8A " +
                       " WHERE EMP_NO = EMPCODE AND [YEAR]='" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                {
                    sSQL = sSQL + " AND IRDX8A.COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                else
                {
                    sSQL = sSQL +  item.sUquery + " AND COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode)+ "'";
                }
                sSQL += "" +
                        " AND BATCH_IND ='S' " +
                        " GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
                        " ORDER BY EMP_NO ";

                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            // These five record types also load dtApiSubmitted, which the caller can compare with
            // dt to mark employees already sent. For any other type, dtApiSubmitted is left
            // exactly as the caller passed it in.
            if (item.UDRecordType == "A8A_Amend" || item.UDRecordType == "A8A" ||
                item.UDRecordType == "A8A_Amend2" || item.UDRecordType == "ADJ_O" ||
                item.UDRecordType == "ADJ_A")
            {
                string by = "";
                // by picks the DOCUMENT_IND value. ADJ_A gives by "A" and cc "IR8A", while A8A
                // gives by "O" and cc "A8A". A8A_Amend2 matches none of these assignments, so both
                // by and cc stay empty strings in the query.
                if (item.UDRecordType == "A8A_Amend" || item.UDRecordType == "ADJ_A") by = "A";
                if (item.UDRecordType == "A8A" || item.UDRecordType == "ADJ_O") by = "O";

                string cc = "";
                if (item.UDRecordType == "A8A_Amend" || item.UDRecordType == "A8A") cc = "A8A";
                if (item.UDRecordType == "ADJ_O" || item.UDRecordType == "ADJ_A") cc = "IR8A";

                //Get soft copy api submitted records
                sSQL = " SELECT EMPCODE FROM IRASAPI,IRASAPI_DTL " +
                       " WHERE[YEAR] = '" + QuoteSqlValue(item.sYear) + "' AND COMPANY_CODE = '" + QuoteSqlValue(item.sCompanyCode) + "' " +
                       "AND DOCUMENT_IND  IN ('" + by + "') AND DOCUMENTID = '" + cc + "' " +
                       " AND IRASAPI.RECORDID = IRASAPI_DTL.RECORDID " +
                       " AND ACTIVE = 'T'  AND IRAS_STATUSCODE = 200  AND IRASAPI.SUB_STATUS = 'Y'";

                // Only header rows joined to their detail rows on RECORDID count here, with ACTIVE
                // 'T', IRAS_STATUSCODE 200 and SUB_STATUS 'Y'. The result has one EMPCODE column
                // per matching detail row.
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtApiSubmitted);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            // ADJ_O reads IR8A_ADJ by IRYEAR with BATCH_IND 'O' and adds IR8A_ADJ.ID. With no
            // GROUP BY, an employee appears once per adjustment row. GetDeleteRecord matches these
            // ID values when deleting from IR8A_ADJ.
            if (item.UDRecordType == "ADJ_O")
            {
                sSQL = " SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE," +
                       "PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE,IR8A_ADJ.ID " +
                       " FROM EMPLOYEE,IR8A_ADJ" +
                       " WHERE EMP_NO = EMPCODE AND IRYEAR = '" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery;

                // The multi-company version filters on the adjustment table's own COMPANYCODE. The
                // other version uses the employee's COMPANY_CODE after appending item.sUquery
                // again.
                if (item.IsMcoVersion)
                    sSQL = sSQL + "AND IR8A_ADJ.COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                else
                {
                    sSQL = sSQL + item.sUquery + " AND EMPLOYEE.COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                sSQL += "" +
                        " AND BATCH_IND = 'O'" +
                        " ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // ADJ_A is the same adjustment listing for BATCH_IND 'A', one row per IR8A_ADJ.ID.
            if (item.UDRecordType == "ADJ_A")
            {
                sSQL = " SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE," +
                       "PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE,IR8A_ADJ.ID " +
                       " FROM EMPLOYEE,IR8A_ADJ" +
                       " WHERE EMP_NO = EMPCODE AND IRYEAR = '" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                    sSQL = sSQL + " AND IR8A_ADJ.COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                else
                {
                    sSQL = sSQL + item.sUquery +" AND EMPLOYEE.COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                sSQL += "" +
                        " AND BATCH_IND = 'A'" +
                        " ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // ADJ_A2 lists adjustment rows with BATCH_IND 'J'. It is not among the types that load
            // dtApiSubmitted.
            if (item.UDRecordType == "ADJ_A2")
            {
                sSQL = " SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE," +
                       "PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE,IR8A_ADJ.ID " +
                       " FROM EMPLOYEE,IR8A_ADJ" +
                       " WHERE EMP_NO = EMPCODE AND IRYEAR = '" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery + "";
                if (item.IsMcoVersion)
                    sSQL = sSQL + " AND IR8A_ADJ.COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                else
                {
                    sSQL = sSQL + item.sUquery +" AND EMPLOYEE.COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                sSQL += "" +
                        " AND BATCH_IND = 'J'" +
                        " ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // IR8S rows are chosen by PERIOD between sFromPeriod and sToPeriod rather than by
            // year. The company filter is always on COMPANY_CODE, whichever version is running.
            if (item.UDRecordType == "A8S" || item.UDRecordType == "A8S_A")
            {
                sSQL = " SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE," +
                       "PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE,IR8S" +
                       " WHERE EMP_NO = EMPCODE AND PERIOD BETWEEN '" + QuoteSqlValue(item.sFromPeriod) + "' AND '" + QuoteSqlValue(item.sToPeriod) + "'" + item.sXquery + item.sUquery + " AND COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                // A8S_A takes only REC_ID 'A'. A8S treats 'O', an empty string or NULL all as the
                // original record.
                if (item.UDRecordType == "A8S_A") sSQL += " AND IR8S.REC_ID='A'";
                else sSQL += " AND (IR8S.REC_ID='O' OR IR8S.REC_ID='' OR IR8S.REC_ID IS NULL)";

                sSQL += "" +
                        " GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE" +
                        " ORDER BY EMP_NO";

                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // APPD8B shares the EMP_NO column name with EMPLOYEE. The select, join, GROUP BY and
            // ORDER BY therefore qualify it with the EMPLOYEE table.
            if (item.UDRecordType == "A8B" || item.UDRecordType == "A8B_Amend")
            {
                sSQL = " SELECT EMPLOYEE.EMP_NO,EMP_NAME," +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE," +
                       "PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE,APPD8B" +
                       " WHERE EMPLOYEE.EMP_NO = APPD8B.EMP_NO AND [YEAR] = '" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                {
                    sSQL = sSQL + " AND APPD8B.COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                else
                {
                    sSQL = sSQL + item.sUquery + " AND EMPLOYEE.COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                }
                // A8B_Amend takes REC_ID 'A' only. A8B takes 'O', empty or NULL, the same split as
                // for IR8S.
                if (item.UDRecordType == "A8B_Amend") sSQL += " AND APPD8B.REC_ID='A'";
                else sSQL += " AND (APPD8B.REC_ID='O' OR APPD8B.REC_ID='' OR APPD8B.REC_ID IS NULL)";

                sSQL += "" +
                        " GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE" +
                        " ORDER BY EMPLOYEE.EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // These types list IRDX8A employees for sYear whose TERMINATION_DATE falls within
            // dFromDate to dToDate, inclusive. The dates are written as MM-dd-yyyy text.
            if (item.UDRecordType == "IR8A" || item.UDRecordType == "O" || item.UDRecordType == "A")
            {
                sSQL = "SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, " +
                       " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE,IRDX8A " +
                       " WHERE EMP_NO = EMPCODE AND [YEAR]='" + QuoteSqlValue(item.sYear) + "'" + item.sXquery + item.sUquery + " AND COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) +
                       "'" +
                       " AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + "'" +
                       " AND '" + item.dToDate.ToString("MM-dd-yyyy") + "'";
                // "O" and "A" restrict BATCH_IND to that letter. "IR8A" adds no batch condition,
                // so it returns every batch.
                if (item.UDRecordType == "O") sSQL += "" +
                                                      " AND BATCH_IND = 'O'";
                if (item.UDRecordType == "A") sSQL += "" +
                                                      " AND BATCH_IND = 'A'";
                sSQL += "" +
                        " GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
                        " ORDER BY EMP_NO ";

                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // IR21 joins FORMIR21 with no year, sXquery or sUquery condition. Only the company
            // code and the termination date range limit the rows.
            if (item.UDRecordType == "IR21")
            {
                sSQL = " SELECT EMP_NO,EMP_NAME, " +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE," +
                       "PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE,FORMIR21" +
                       " WHERE EMP_NO = EMPCODE AND EMPLOYEE.COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) + "'" +
                       " AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + "'" +
                       " AND '" + item.dToDate.ToString("MM-dd-yyyy") + "'" +
                       " GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE" +
                       " ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // APPDX2 aliases EMPLOYEE as A and APPD2X as B, filtering by YEAR, A.COMPANY_CODE and
            // the termination date range.
            if (item.UDRecordType == "APPDX2")
            {
                sSQL = " SELECT A.EMP_NO,EMP_NAME," +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, " +
                       " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE A,APPD2X B" +
                       " WHERE A.EMP_NO = B.EMP_NO AND [YEAR]='" + QuoteSqlValue(item.sYear) + "'AND A.COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) +
                       "'" +
                       " AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + "'" +
                       " AND '" + item.dToDate.ToString("MM-dd-yyyy") + "'" +
                       " GROUP BY A.EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
                       " ORDER BY EMP_NO ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // APPDX3 is the same query as APPDX2 but reads APPD3X.
            if (item.UDRecordType == "APPDX3")
            {
                sSQL = " SELECT A.EMP_NO,EMP_NAME," +
                       " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, " +
                       " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE," +
                       "CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
                       " FROM EMPLOYEE A,APPD3X B" +
                       " WHERE A.EMP_NO = B.EMP_NO AND [YEAR]='" + QuoteSqlValue(item.sYear) + "'AND A.COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) +
                       "'" +
                       " AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + "'" +
                       " AND '" + item.dToDate.ToString("MM-dd-yyyy") + "'" +
                       " GROUP BY A.EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
                       " ORDER BY EMP_NO ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // At this point every branch that ran has succeeded, since any failure has already
            // returned.
            return bResult;
        }

        /// <summary>
        /// Delete IRDX8A, APPD8B, APPD2X, APPD3X, FORMIR21, IR8S, IRREFUND, IR8A_ADJ records.
        /// </summary>
        public bool GetDeleteRecord(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // bResult is reset before the statement is chosen. Only the table names handled below
            // build a new statement in sSQL.
            bResult = true;

            // IR8S sends two DELETE statements in one batch, separated by a semicolon. They remove
            // IR8S rows in the period range and IRREFUND rows for sYear, both with the same
            // REC_ID. sEmployeeList sits inside IN ('...') unquoted, so the caller supplies
            // A001','A002 to get IN ('A001','A002').
            if (item.sTableName == "IR8S")
            {
                sSQL = "DELETE FROM " + item.sTableName +
                       " WHERE EMPCODE IN ('" + item.sEmployeeList + "') AND PERIOD BETWEEN '" + QuoteSqlValue(item.sFromPeriod) +
                       "' AND '" + QuoteSqlValue(item.sToPeriod) + "' AND REC_ID='" + QuoteSqlValue(item.sBatchIndicator) + "';";
                sSQL = sSQL +
                    "DELETE FROM IRREFUND" +
                       " WHERE EMPCODE IN ('" + item.sEmployeeList + "')" +
                       " AND YEAR1 ='" + QuoteSqlValue(item.sYear) + "' AND REC_ID='" + QuoteSqlValue(item.sBatchIndicator) + "'";
            }
            else if (item.sTableName == "IR8A_ADJ")
            {
                // IR8A_ADJ rows are matched on ID, not on employee code. The list must hold
                // IR8A_ADJ.ID values such as those returned by the ADJ_O and ADJ_A queries,
                // narrowed by IRYEAR and BATCH_IND.
                sSQL = "DELETE FROM " + item.sTableName +
                       " WHERE ID IN ('" + item.sEmployeeList + "') AND [IRYEAR]='" + QuoteSqlValue(item.sYear) + "' AND BATCH_IND='" +
                       QuoteSqlValue(item.sBatchIndicator) + "'";
                if (item.IsMcoVersion)
                    sSQL = sSQL + " AND COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
            }
            else if (item.sTableName == "APPD8B" || item.sTableName == "APPD2X" ||
                     item.sTableName == "APPD3X")
            {
                // APPD8B, APPD2X and APPD3X rows go by EMP_NO and YEAR. The multi-company version
                // also narrows by COMPANYCODE, and only APPD8B is further narrowed by REC_ID.
                sSQL = "DELETE FROM " + item.sTableName +
                       " WHERE EMP_NO IN ('" + item.sEmployeeList + "') AND [YEAR]='" + QuoteSqlValue(item.sYear) + "'";
                if (item.IsMcoVersion)
                    sSQL = sSQL + " AND COMPANYCODE='" + QuoteSqlValue(item.sCompanyCode) + "'";
                if (item.sTableName == "APPD8B") sSQL = sSQL + " AND REC_ID = '" + QuoteSqlValue(item.sBatchIndicator) + "'";
            }
            else if (item.sTableName == "IRDX8A")
            {
                // A null or empty batch indicator removes rows whose BATCH_IND is NULL or empty,
                // through ISNULL. Any other value removes only rows with that exact BATCH_IND.
                if (item.sBatchIndicator == string.Empty || item.sBatchIndicator == null)
                    sSQL = "DELETE FROM " + item.sTableName +
                           " WHERE EMPCODE IN ('" + item.sEmployeeList + "') AND [YEAR]='" + QuoteSqlValue(item.sYear) +
                           "' AND ISNULL(BATCH_IND,'')=''";
                else
                    sSQL = "DELETE FROM " + item.sTableName +
                           " WHERE EMPCODE IN ('" + item.sEmployeeList + "') AND [YEAR]='" + QuoteSqlValue(item.sYear) +
                           "' AND BATCH_IND='" + QuoteSqlValue(item.sBatchIndicator) + "'";
            }
            else if (item.sTableName == "FORMIR21")
            {
                // FORMIR21 rows for the listed employees are deleted with no year or company
                // condition.
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN ('" + item.sEmployeeList + "') ";
            }
            // A single ExecuteNonQuery call runs the chosen statement. For IR8S, both deletes go
            // through this one call with the same bWithTrans setting.
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                bResult = false;
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        /// <summary>
        /// Removes E_IRAS rows for the listed employees and types, limited to sYear, the user and
        /// the company. sEmployeeList and sPARAM both sit inside IN ('...') as given, so each must
        /// already carry the ',' separators between values.
        /// </summary>
        public bool DeleteERAS(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            //Delete E_IRAS
            sSQL = "DELETE FROM E_IRAS WHERE EMPNO IN ('" + item.sEmployeeList + "') " +
                   "AND TYPE IN ('" + item.sPARAM + "') " +
                   "AND YEAR = '" + QuoteSqlValue(item.sYear) + "' AND USERID='" + QuoteSqlValue(item.sUserID) + "' AND COMPANY_CODE='" + QuoteSqlValue(item.sCompanyCode) +
                   "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        /// <summary>
        /// Check whether the company has the requested employee.
        /// </summary>
        public int HasEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Counts employees in the company whose EMP_NO equals either sEmpNo or sEmp2. On a
            // query failure it returns 0, the same as no match, so callers tell the two apart by
            // checking sErrMsg.
            int iCount = 0;
            sSQL = "SELECT COUNT(ID) FROM EMPLOYEE WHERE (EMP_NO = '" + QuoteSqlValue(item.sEmpNo) + "' OR " +
                   " EMP_NO = '" + QuoteSqlValue(item.sEmp2) + "') AND " +
                   " COMPANY_CODE= '" + QuoteSqlValue(item.sCompanyCode) + "'";
            bool bOk = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);
            if (!bOk)
            {
                sErrMsg = DbConn.ErrMsg;
                return 0;
            }
            else
                return iCount;
        }

        /// <summary>
        /// To check whether CasualAllowance tax is borned by employer
        /// </summary>
        public string IsCasualEeBornByEr(ref DbConnect DbConn, bool bWithTrans)
        {
            // Only the first row of CASUALALLOWANCE is read. An error or an empty table both give
            // "", and a NULL column value also becomes "" through ToString on DBNull.
            DataTable dt = new DataTable();
            
            sSQL = "SELECT BORNED_BY_EMP FROM CASUALALLOWANCE";
            bool bOk = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bOk)
            {
                sErrMsg = DbConn.ErrMsg;
                return "";
            }
            else if (dt!= null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["BORNED_BY_EMP"].ToString();
            }
            return "";
        }

        public bool GetAPIProcessed(ref DbConnect DbConn, bool bWithTrans, CommonClass item, string BatchInd, ref DataTable dt)
        {
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N") item.sUquery = "";
                else item.sUquery = PayrollSession.UQuery;
            }

            // Returns EMPCODE and DOCUMENTID for active detail rows of submitted API headers with
            // the given DOCUMENT_IND. Unlike the lookup in GetUserDefineRecord, there is no status
            // code or document id condition, so every document type for the company and year is
            // included.
            dt = new DataTable();
            sSQL = "SELECT D.EMPCODE,H.DOCUMENTID FROM IRASAPI H, IRASAPI_DTL D " +
            " WHERE COMPANY_CODE = '" + QuoteSqlValue(item.sCompanyCode) + "' AND [YEAR]='" + QuoteSqlValue(item.sYear) + "' " +
            " AND H.RECORDID = D.RECORDID AND H.SUB_STATUS = 'Y' AND H.DOCUMENT_IND='" + QuoteSqlValue(BatchInd) + "' " +
            " AND D.ACTIVE = 'T'";

            bool bOk = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bOk)
            {
                sErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
                return bOk;
        }
        
        public bool GetIr21CountOnly(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref int ir21Count)
        {
            // These lines change item itself. Any non-empty UDRecordType clears IsExcludeIr21Emp,
            // and any SORTBY other than EMP_NAME becomes EMP_NO.
            if (item.UDRecordType != "") item.IsExcludeIr21Emp = false;
            if (item.SORTBY != "EMP_NAME")
                item.SORTBY = "EMP_NO";

            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N") item.sUquery = "";
                else item.sUquery = PayrollSession.UQuery;
            }
            DataTable dt = new DataTable();
            // Counts employees with EMPMISC.IR21 set to '1' whose LAST_PAYMENT_DATE is on or after
            // dFromDate, NULL, or equal to the fixed 1900 value named in the query.
            sSQL = " SELECT COUNT(EMPLOYEE.EMP_NO) " +
                   " FROM EMPLOYEE,EMPMISC " +
                   " WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery + 
                   " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'" +
                   " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))" +
                   " AND EMPMISC.IR21 = '1'";


            // The hire bound is the first of January of the year after sYear, so hires during
            // sYear still count. Convert.ToInt32 throws if sYear is not numeric. The multi-company
            // version also requires an EMPSERV row for the company in the period range.
            sSQL = sSQL +
                   " AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01'" +
                   " " + (item.IsMcoVersion
                       ? " AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" +
                         QuoteSqlValue(item.sCompanyCode) + "' AND PERIOD BETWEEN '" + QuoteSqlValue(item.sFromPeriod) + "' AND '" +
                         QuoteSqlValue(item.sToPeriod) + "')"
                       : "");

            // ExecuteScalar writes the count into ir21Count, and the return value only reports
            // whether the query ran.
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref ir21Count);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }
        
        public bool GetPayHistoryZeroEmployeeCount(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref int payhisZeroEmpCount)
        {
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N") item.sUquery = "";
                else item.sUquery = PayrollSession.UQuery;
            }
            DataTable dt = new DataTable();
            // Counts distinct employees that have a zero AMT_EE row for BASIC, GROSS_WAGE or
            // NETT_WAGE in the period. Anyone with a positive AMT_EE for those codes in the same
            // period is excluded.
            sSQL = " SELECT COUNT(DISTINCT EMPLOYEE.EMP_NO) " +
                   " FROM EMPLOYEE,P_HTRX " +
                   " WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery +
                   " AND EMPLOYEE.EMP_NO = P_HTRX.EMPCODE" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'" +
                   " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            // Here sEmployeeList sits inside plain parentheses with no surrounding quotes. Each
            // code must carry its own quotes, as in 'A001','A002', which is a different form from
            // the one GetDeleteRecord expects.
            sSQL = sSQL +
                   " AND PERIOD BETWEEN '" + QuoteSqlValue(item.sFromPeriod) + "' AND '" + QuoteSqlValue(item.sToPeriod) + "'" +
                   " AND PAYCODE in ('BASIC','GROSS_WAGE','NETT_WAGE') AND AMT_EE=0 " +
                   " AND P_HTRX.EMPCODE IN (" + item.sEmployeeList + ")" +
                   " AND EMPCODE NOT IN (SELECT DISTINCT EMPCODE FROM P_HTRX WHERE " +
                   " PERIOD BETWEEN '" + QuoteSqlValue(item.sFromPeriod) + "' AND '" + QuoteSqlValue(item.sToPeriod) + "'" +
                   " AND PAYCODE in ('BASIC','GROSS_WAGE','NETT_WAGE') AND AMT_EE>0 " +
                   "  AND P_HTRX.EMPCODE IN (" + item.sEmployeeList + "))";
            // The hire-year bound and the multi-company EMPSERV condition match the ones used in
            // GetIr21CountOnly.
            sSQL = sSQL +
                   " AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01'" +
                   " " + (item.IsMcoVersion
                       ? " AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" +
                         QuoteSqlValue(item.sCompanyCode) + "' AND PERIOD BETWEEN '" + QuoteSqlValue(item.sFromPeriod) + "' AND '" +
                         QuoteSqlValue(item.sToPeriod) + "')"
                       : "");
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref payhisZeroEmpCount);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        /// <summary>
        /// Delete Volunteer Hours by employee number and period range
        /// </summary>
        public bool DeleteVolByEmpNoAndPeriodRage(ref DbConnect DbConn, bool bWithTrans, string EmpNo, string FromPeriod, string ToPeriod)
        {
            // Deletes every EMPVOL row of one employee whose PERIOD lies between FromPeriod and
            // ToPeriod, inclusive at both ends.
            sSQL = "DELETE FROM EMPVOL WHERE EMP_NO ='" + QuoteSqlValue(EmpNo) + "' AND PERIOD BETWEEN '" + QuoteSqlValue(FromPeriod) + "' AND '" + QuoteSqlValue(ToPeriod) + "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, turning it's
        /// into it''s. A null input stays null, and C# string concatenation then adds nothing to
        /// the statement for it.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
