/*
 * Builds and runs SQL for Singapore IRAS tax forms: it lists employees eligible for IR8A, Appendix
 * 8A/8B, adjustment, refund and IR21 records, reads and writes saved form rows, and checks
 * submission status in the IRAS API tables. Most methods write their query into the inherited sSQL
 * field, keep the DbConnect outcome in bResult and, on failure, copy DbConn.ErrMsg into ErrMsg, so
 * callers read ErrMsg after a false return. GetAllEmployee builds its list from a main query, a
 * supplement from IRAS_HIRED and, in some cases, the result of GetMultiCompanyEmployee. Session
 * filters from PayrollSession are spliced in as raw SQL text, while list values are either
 * quote-doubled by EscapeSqlList or bound as parameters by AddListParameters. IRDX8A inserts and
 * updates encrypt selected amount columns inline and compare table checksums before and after the
 * write to decide whether to call _ProcessIsDirtyIndicator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Complying to IRAS 8A, Appendices for Financial Year 2011-2012
    /// </summary>
    public class FormsAdapter : AbstractAdapter
    {

        /// <summary>
        /// Select employees based on Year Of Assessment (i.e. Year) and the company selected by login user.
        /// </summary>        
        /// <param name="DbConn">Database Connection Object</param>
        /// <param name="bWithTrans">With Transaction if set to True, Without if set to False</param>
        /// <param name="item">Inherit from CommonClass</param>
        /// <param name="dt">DataTable to fill</param>
        /// <returns></returns>
        public bool GetAllEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            item.sUquery = PayrollSession.UQuery;
            // The wage hide filter is cleared first, then reloaded only when the session's
            // sIsWageHIde flag is "Q". The user query is kept only when sIsQuery is not "N". Both
            // values are written back onto the caller's item, so the caller sees them after the
            // call.
            item.sWquery = string.Empty;
            item.sUquery = PayrollSession.sIsQuery == "N" ? "" : PayrollSession.UQuery;
            if (PayrollSession.sIsWageHIde == "Q") item.sWquery = PayrollSession.WQuery;
            // Any record type other than the empty string turns off the IR21 exclusion that
            // GetMultiCompanyEmployee would apply. Because item is the caller's object, the flag
            // stays false after this method returns.
            if (item.UDRecordType != "") //IR8A or IR8S
            {
                item.IsExcludeIr21Emp = false;
            }
            // Sort By
            if (item.SORTBY != "EMP_NAME") item.SORTBY = "EMP_NO";

            //User query filter
            string str = string.Empty;
            // The session user query is written against EMPLOYEE's company column. Both spellings
            // are rewritten to EMPSERV.COMPANY so the main query filters on the company of the
            // service record. Only the local copy is rewritten; the IRAS_HIRED query further down
            // uses item.sUquery as it stands.
            if (!string.IsNullOrEmpty(item.sUquery)) str = item.sUquery.Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY").Replace("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY");

            //Wage hide filter
            string strWHIDE = string.Empty;
            // The wage hide query selects the employees to hide, and they are excluded through a
            // NOT IN subquery. The session text is appended after EMP_NO <> '', so it must begin
            // with a connector such as AND to form valid SQL.
            if (!string.IsNullOrEmpty(item.sWquery)) strWHIDE = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")";

            //Process if volOnly
            string sIsVolOnly = string.Empty;
            // Keeps only employees with a nonzero employee or employer voluntary fund amount.
            if (item.IsVolOnly) sIsVolOnly = "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) ";

            // Apostrophes are doubled in each element because these values are spliced into quoted
            // literals. UDEditEmpNo may carry several numbers already joined with "','"; wrapped
            // in ('...') it becomes a quoted IN list. For example, A1','B2 becomes ('A1','B2').
            string sCompany = EscapeSqlList(item.sCompanyCode);
            string sEditEmpNo = EscapeSqlList(item.UDEditEmpNo);

            // dt is replaced at once, so the caller never gets back the table it passed in. If the
            // main query returns no rows, dt stays this column-less table until the columns are
            // added below.
            dt = new DataTable();
            // Selects employees that have EMPMISC and EMPSERV rows for the company in the period
            // range, whose last payment date is on or after dFromDate, null or 01/01/1900, and who
            // were hired before 1 January of the following year. For example, sYear "2024" gives
            // HIRED_DATE < '2025-01-01'. ROWNO is zero-based. For A8A, ADJ, A8B and A8S, employees
            // already saved in the matching table for the year, batch, company and revision are
            // excluded, except those in sEditEmpNo. When not adding new, a given edit number
            // narrows the list to that employee. GROUP BY collapses the per-period EMPSERV rows
            // into one row per employee.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME\r\n" +
" FROM EMPLOYEE,EMPMISC,EMPSERV " +
(((item.UDRecordType == "A8B") && ((item.sBatchIndicator == "A") || (item.sBatchIndicator == "R"))) ? ",APPD8B" : "") +

"\r\n WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + " " + str + "\r\n " + strWHIDE + "\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and EMPSERV.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' AND EMPSERV.COMPANY = '" + sCompany + "'\r\n AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))" +
"\r\n AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1) + "-01-01'\r\n " + sIsVolOnly + "\r\n" +
" " +
"  AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" + sCompany + "' AND EMPSERV.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "')" +

((item.UDRecordType == "A8A") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE   EMPCODE NOT IN ('" + sEditEmpNo + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + sCompany + "'" + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")" : "") +

 ((item.UDRecordType == "ADJ") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE   EMPCODE NOT IN ('" + sEditEmpNo + "') AND [IRYEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "'" + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND COMPANYCODE='" + sCompany + "')" : "") + "\r\n" +

((item.UDRecordType == "A8B") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD8B WHERE EMP_NO NOT IN  ('" + sEditEmpNo + "') AND [YEAR] = '" + item.sYear + "' AND REC_ID='" + item.sBatchIndicator + "' AND COMPANYCODE='" + sCompany + "'" + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")" : "") + "\r\n" +

((item.UDRecordType == "A8S") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IRREFUND WHERE EMPCODE NOT IN  ('" + sEditEmpNo + "') AND [YEAR1] = '" + item.sYear + "' AND REC_ID='" + item.sBatchIndicator + "' AND COMPANYCODE='" + sCompany + "'" + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")" : "") +

" " +
((!item.IsAddNew) ? (item.UDEditEmpNo != string.Empty ? " AND EMPLOYEE.EMP_NO = '" + sEditEmpNo + "'" : "") : "") + (((item.UDRecordType == "A8B")) && (item.sBatchIndicator == "A") ? "  AND APPD8B.EMP_NO= EMPLOYEE.EMP_NO AND APPD8B.YEAR=  '" + item.sYear + "' AND (APPD8B.REC_ID = 'O' OR ISNULL(APPD8B.REC_ID,'')='')" : "") + @"
" +
" GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME\r\n" +
" ORDER BY EMPLOYEE.EMP_NO";
            // OpenTable stores the result in DbConn.dbDataSet under "ucTempEmp". dt is pointed at
            // that table only when it has rows, so later row additions change the data set's table
            // until the re-sort below makes a detached copy.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp");
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            else
            {
                if ((DbConn.dbDataSet.Tables["ucTempEmp"] != null) && (DbConn.dbDataSet.Tables["ucTempEmp"].Rows.Count > 0))
                {
                    dt = DbConn.dbDataSet.Tables["ucTempEmp"];
                }

                // Holds the IRAS_HIRED supplement, so employees recorded there for the year can be
                // added even when the main query missed them.
                DataTable temp = new DataTable();

                // Lists IRAS_HIRED employees for sYear at the company with service in the period
                // range and no IR21 flag ('0', null or empty), minus wage-hidden employees. It
                // uses the hire date stored in IRAS_HIRED, not EMPLOYEE's hire date. The
                // unmodified item.sUquery and item.sCompanyCode are used here rather than the
                // rewritten and escaped copies.
                sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME \r\n" +
                    " FROM IRAS_HIRED I, EMPLOYEE, EMPMISC, EMPSERV " +
                    " WHERE I.IRYEAR =  '" + item.sYear + "'" +
                    " AND I.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                    " AND EMPLOYEE.EMP_NO <> ''" + item.sXquery + " " + item.sUquery + "\r\n" +
                    " AND EMPSERV.COMPANY ='" + item.sCompanyCode + "'\r\n" +
                    " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n" +
                    " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                    " AND EMPSERV.PERIOD BETWEEN '" + item.sFromPeriod + "' and '" + item.sToPeriod + "' \r\n" +
                    " AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') \r\n" +
                    " " + ((item.sWquery.ToString() != string.Empty) ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") +
                    "\r\n GROUP BY I.EMP_NO,I.HIRED_DATE,EMPLOYEE.EMP_NAME ";

                // If this query fails, ErrMsg is set, the supplement and multi-company steps are
                // skipped, and dt still holds the main result while the method returns false.
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref temp);
                if (bResult == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
                else
                {
                    #region "Record do not exist in EMPLOYEE Table"
                    // Supplement rows are numbered from the current row count plus one. For
                    // example, with three main rows (ROWNO 0 to 2) the first added row gets 4.
                    // Whenever any row is added, the re-sort below renumbers everything from 0.
                    int iRunNumber = dt.Rows.Count;

                    //Add Column if Datatable has no column
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        // These columns are needed only when the main query returned nothing. In
                        // that case dt is the bare table created earlier and has no schema to
                        // accept the supplement rows.
                        DataColumn dcROWNO = new DataColumn("ROWNO", typeof(System.Int64));
                        DataColumn dcEMPNO = new DataColumn("EMP_NO", typeof(System.String));
                        DataColumn dcEMP_NAME = new DataColumn("EMP_NAME", typeof(System.String));
                        dt.Columns.Add(dcROWNO);
                        dt.Columns.Add(dcEMPNO);
                        dt.Columns.Add(dcEMP_NAME);
                    }

                    if (temp != null && temp.Rows.Count > 0)
                    {
                        //Get Record that do not exist in dt
                        bool blnSortAgain = false;
                        // A supplement row is added only if its trimmed EMP_NO is not already in
                        // dt, its hire date is not empty, and its hire year is not later than
                        // sYear. For example, with sYear 2024 a hire date of 2024-12-31 is kept
                        // and 2025-02-01 is skipped. Convert.ToInt32 throws if sYear is not
                        // numeric.
                        foreach (DataRow dr in temp.Rows)
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DataRow[] drFind = dt.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim() + "'");
                                if (drFind == null || drFind.Length == 0)
                                {
                                    if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                                    {
                                        if (!((Convert.ToDateTime(dr["HIRED_DATE"]).Year) > (Convert.ToInt32(item.sYear))))
                                        {

                                            DataRow newRow = dt.NewRow();
                                            iRunNumber = iRunNumber + 1;
                                            newRow["ROWNO"] = iRunNumber;
                                            newRow["EMP_NO"] = dr["EMP_NO"];
                                            newRow["EMP_NAME"] = dr["EMP_NAME"];
                                            dt.Rows.Add(newRow);
                                            blnSortAgain = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // This branch handles only the first addition into an empty dt.
                                // After that, dt has rows and later iterations take the
                                // duplicate-checking branch above.
                                if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                                {
                                    if (!((Convert.ToDateTime(dr["HIRED_DATE"]).Year) > (Convert.ToInt32(item.sYear))))
                                    {
                                        DataRow newRow = dt.NewRow();
                                        iRunNumber = iRunNumber + 1;
                                        newRow["ROWNO"] = iRunNumber;
                                        newRow["EMP_NO"] = dr["EMP_NO"];
                                        newRow["EMP_NAME"] = dr["EMP_NAME"];
                                        dt.Rows.Add(newRow);
                                        blnSortAgain = true;
                                    }
                                }
                            }
                        }

                        //Sort Again 
                        if (dt != null && dt.Rows.Count > 0 && blnSortAgain)
                        {
                            // Sorts by EMP_NO and renumbers ROWNO from 0 in the sorted order.
                            // DefaultView.ToTable returns a new table, so dt no longer refers to
                            // the "ucTempEmp" table in the data set.
                            dt.DefaultView.Sort = "EMP_NO ASC";
                            dt = dt.DefaultView.ToTable();
                            int iCounter = -1;
                            foreach (DataRow dr in dt.Rows)
                            {
                                iCounter = iCounter + 1;
                                dr["ROWNO"] = iCounter;
                            }
                        }

                    }
                    #endregion

                    // Multi-company employees are merged in only when no employee is being edited
                    // and the batch indicator is "O" or the record type is ADJ or A8B.
                    if ((item.UDEditEmpNo == string.Empty && item.sBatchIndicator == "O") ||
                        (item.UDEditEmpNo == string.Empty && item.UDRecordType == "ADJ") ||
                        (item.UDEditEmpNo == string.Empty && item.UDRecordType == "A8B"))
                    {
                        DataTable dtTemp = new DataTable();
                        // A failure here returns false at once, leaving dt as built so far.
                        bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtTemp);
                        if (bResult == false)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        // Each multi-company employee replaces any existing row with the same
                        // EMP_NO, so it appears once and carries the name from dtTemp.
                        if ((dtTemp != null) && (dtTemp.Rows.Count > 0))
                        {
                            for (int j = 0; j < dtTemp.Rows.Count; j++)
                            {
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    if (dt.Select("EMP_NO='" + dtTemp.Rows[j]["EMP_NO"]?.ToString() + "'").Length != 0)
                                    {
                                        // The matching row is deleted and AcceptChanges is called
                                        // right away so the row is removed for real. Rows.Count
                                        // and the last row's ROWNO, read just below, then no
                                        // longer include it.
                                        dt.Select("EMP_NO='" + dtTemp.Rows[j]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                        dt.AcceptChanges();
                                    }
                                }
                                if (dt.Rows.Count == 0)
                                {
                                    // If dt is empty, either from the start or after deletions, it
                                    // takes dtTemp's schema. That schema adds department and
                                    // cost-centre columns, which stay empty on rows copied here.
                                    dt = dtTemp.Clone();
                                }
                                // Only EMP_NO, EMP_NAME and ROWNO are copied from dtTemp.
                                DataRow dr = dt.NewRow();
                                dr["EMP_NO"] = dtTemp.Rows[j]["EMP_NO"];
                                dr["EMP_NAME"] = dtTemp.Rows[j]["EMP_NAME"];
                                if (dt.Rows.Count == 0)
                                {
                                    // The first row in an empty table is numbered 1.
                                    dr["ROWNO"] = 1;
                                }
                                else
                                {
                                    // Later rows continue from the last row's ROWNO. For example,
                                    // a last ROWNO of 5 gives 6.
                                    dr["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                                }
                                dt.Rows.Add(dr);
                            }
                            // SORTBY was reduced to EMP_NO or EMP_NAME earlier, so this picks one
                            // of the two. The sort runs only when dtTemp returned rows.
                            dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";

                            dt = dt.DefaultView.ToTable();
                        }
                    }
                }
            }
            // Returns the outcome of the last database call made on the path taken.
            return bResult;
        }

        /// <summary>
        /// Check If the Employee data has been successfully submitted to IRAS
        /// so ePayroll provide acknowledgement if the data has been successfully
        /// submitted to IRAS
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="batchInd">Batch Indicator</param>
        /// <param name="RCBNo">RCB Number</param>
        /// <param name="empCode">Employee Code</param>
        /// <param name="DbConn">Database Connection object</param>
        /// <param name="bWithTrans">With Transaction if set to True, Without if set to False</param>
        /// <param name="revision"></param>
        /// <returns></returns>
        public bool GetSubmittedEmployeeByCompanyAndYearAndBatch(string year, string batchInd, string RCBNo, string empCode, ref DbConnect DbConn, bool bWithTrans, int? revision = null)
        {
            // The revision condition is added only for revisions above 1. A null revision or a
            // revision of 1 or less adds no condition, so rows of any revision match.
            string revisionQuery = string.Empty;
            if (revision != null && revision > 1)
            {
                revisionQuery = string.Format(" AND REVISION = {0} ", revision);
            }


            // Stays 0 unless the scalar query finds a matching row and writes 1.
            int iIsSubmitted = 0;
            // Returns the constant 1 when an active IRAS detail row exists for the year, RCB
            // number, employee and document indicator, with status code 20 and SUB_STATUS 'Y'.
            sSQL = " SELECT 1 FROM IRASAPI,IRASAPI_DTL \r\n" +
                   " WHERE[YEAR] = '" + year + "' AND RCB_NO= '" + RCBNo + "' AND IRASAPI_DTL.EMPCODE= '" + empCode + "' AND DOCUMENT_IND = '" + batchInd + "' " + revisionQuery +
                   @" AND DOCUMENTID = 'IRAS' 
                      AND IRASAPI.RECORDID = IRASAPI_DTL.RECORDID 
                      AND ACTIVE = 'Y'  AND IRAS_STATUSCODE = 20  AND IRASAPI.SUB_STATUS = 'Y'";
            // A query failure sets ErrMsg, but the return value is still taken from iIsSubmitted.
            // Callers can tell a failure from "not submitted" only through ErrMsg.
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iIsSubmitted);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return iIsSubmitted == 1;
        }

        /// <summary>
        /// Get multi-company employees
        /// </summary>
        /// <param name="DbConn">Database Connections</param>
        /// <param name="bWithTrans">Check if Changes need to commit in the DB</param>
        /// <param name="item">CommonClass</param>
        /// <param name="dt"></param>
        /// <returns>DataTable</returns>
        public bool GetMultiCompanyEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            #region "get Multi-cpmpany employee's record
            // A fresh table is used on every call. Its name, dt_mco_version, is the key under
            // which it is stored in the connection's data set at the end.
            dt = new DataTable();

            dt.TableName = "dt_mco_version";
            DataTable dtEmpConn = new DataTable();

            // Null item values become empty strings. Keys carry the ParamSyntax prefix, while the
            // SQL text refers to these parameters as @NAME.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "FROM_PERIOD", item.sFromPeriod ?? string.Empty},
                {DbConn.ParamSyntax + "TO_PERIOD", item.sToPeriod ?? string.Empty},
                {DbConn.ParamSyntax + "COMPANY_CODE", item.sCompanyCode ?? string.Empty},
                {DbConn.ParamSyntax + "YEAR", item.sYear ?? string.Empty},
                {DbConn.ParamSyntax + "BATCH_IND", item.sBatchIndicator ?? string.Empty}
            };
            // Expands the edit employee list into numbered parameters. For example, A1','B2
            // becomes @EDIT_EMP0,@EDIT_EMP1. An empty list gives one empty-string parameter, so
            // NOT IN ('') excludes no real employee number.
            string editEmpParams = AddListParameters(DbConn, parameters, "EDIT_EMP", item.UDEditEmpNo);

            // Selects employees with any P_HTRX transaction for the company in the period range,
            // plus department and cost-centre descriptions looked up in CODE under categories DEP
            // and CST. ROWNO is zero-based. sXquery and sUquery are appended as raw SQL.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO,RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,DEPARTMENT_CODE,COST_CENTRE_CODE,\r\n" +
" (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY ='DEP')DEPARTMENT_DESC,\r\n" +
" (SELECT  RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.COST_CENTRE_CODE AND CATEGORY ='CST')COSTCTR_DESC \r\n" +
" " +
" FROM EMPLOYEE WHERE EMP_NO IN ( " +
" " +
" SELECT DISTINCT EMPCODE " +
" FROM P_HTRX " +
" WHERE PERIOD BETWEEN @FROM_PERIOD AND @TO_PERIOD " +
" AND COMPANY = @COMPANY_CODE )" +
" " +
" \r\n" +
" " +
" AND EMP_NO<>'' " + item.sXquery + " " + item.sUquery;

            // For A8A, ADJ and A8B, employees already saved in the matching table for the year and
            // company are excluded, except the edited ones. The A8B exclusion does not filter on
            // the batch indicator. Only ADJ also applies the wage hide query here.
            if (item.UDRecordType == "A8A")
                sSQL = sSQL + " AND EMP_NO NOT IN (SELECT EMPCODE" +
                    " FROM IRDX8A" +
                    " WHERE  EMPCODE NOT IN (" + editEmpParams + ") AND [YEAR] = @YEAR AND BATCH_IND = @BATCH_IND AND COMPANYCODE=@COMPANY_CODE)";
            if (item.UDRecordType == "ADJ")
            {
                sSQL = sSQL + " AND EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE  EMPCODE NOT IN (" + editEmpParams + ") AND [IRYEAR] = @YEAR AND BATCH_IND = @BATCH_IND AND COMPANYCODE=@COMPANY_CODE)";
                sSQL = sSQL + ((item.sWquery.ToString() != string.Empty) ? " AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
            }
            if (item.UDRecordType == "A8B")
                sSQL = sSQL + " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD8B WHERE EMP_NO NOT IN  (" + editEmpParams + ") AND [YEAR] = @YEAR AND COMPANYCODE=@COMPANY_CODE)";

            //Process if IsVolOnly
            sSQL = sSQL + ((item.IsVolOnly) ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ");

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt, parameters);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                #region"if IsExcludeIr21Emp"
                // The IR21 removal runs only when rows came back and IsExcludeIr21Emp is set.
                // GetAllEmployee clears that flag for any non-empty record type.
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    if (item.IsExcludeIr21Emp)
                    {
                        // Reads every employee flagged IR21 = '1', across all companies.
                        string sSqlIr21 = "SELECT EMP_NO FROM EMPMISC WHERE EMPMISC.IR21 = '1'";
                        bResult = DbConn.FillTable(sSqlIr21, bWithTrans, ref dtEmpConn);
                        if (bResult == false)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        if ((dtEmpConn != null) && (dtEmpConn.Rows.Count > 0))
                        {
                            // Matching rows are collected first and removed afterwards, so the
                            // table is not changed while it is being searched.
                            List<DataRow> lstDrTtoRemove = new List<DataRow>();
                            for (int j = 0; j < dtEmpConn.Rows.Count; j++)
                            {
                                DataRow[] dr = dt.Select("EMP_NO='" + dtEmpConn.Rows[j]["EMP_NO"].ToString().Trim() + "'");
                                if (dr.Length != 0)
                                {
                                    for (int k = 0; k < dr.Length; k++)
                                    {
                                        lstDrTtoRemove.Add(dr[k]);
                                    }
                                }
                            }
                            if (lstDrTtoRemove.Count > 0)
                            {
                                foreach (DataRow dr in lstDrTtoRemove)
                                {
                                    // Rows.Remove takes the row out of the table outright, so
                                    // ROWNO can be renumbered at once.
                                    dt.Rows.Remove(dr);
                                }
                                dt.AcceptChanges();
                                for (int j = 0; j < dt.Rows.Count; j++)
                                {
                                    // Renumbers the remaining rows from 0. For example, removing
                                    // the middle row of 0,1,2 leaves 0,1.
                                    dt.Rows[j]["ROWNO"] = j;
                                }
                            }
                        }

                    }
                }
                #endregion

                // The first call adds dt itself to the connection's data set. Later calls merge
                // their rows into the table already stored under dt_mco_version.
                if (!DbConn.dbDataSet.Tables.Contains("dt_mco_version"))
                {
                    DbConn.dbDataSet.Tables.Add(dt);
                }
                else
                {
                    DbConn.dbDataSet.Tables["dt_mco_version"].Merge(dt);
                }
                return bResult;
            }
            #endregion
        }

        /// <summary>
        /// Get Data that From Employee that will be automated geneated in Employee Combo Box
        /// </summary>
        /// <param name="DbConn">Database Connections</param>
        /// <param name="sTableName">TableName</param>
        /// <param name="EMP_NO">Employee Number</param>
        /// <param name="SearchBy">Search By Search By</param>
        /// <param name="SortBy">Sort By Sort By</param>
        /// <returns>Boolean</returns>
        public bool Employee_GetByEMP_NO(ref DbConnect DbConn, string sTableName, string EMP_NO, string SearchBy, string SortBy)
        {
            // The employee number has its apostrophes doubled. SearchBy and SortBy are appended
            // unchanged, so they must already be complete SQL clauses.
            string sql = "SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME FROM EMPLOYEE WHERE EMP_NO = '" + (EMP_NO ?? string.Empty).Replace("'", "''") + "' " + SearchBy + SortBy;

            // On success, the rows are available only through DbConn.dbDataSet under sTableName.
            if (!DbConn.OpenTable(sql, sTableName))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Generic Query to Get User Defined Record
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="bWithTrans">Check if Changes need to commit in the DB</param>
        /// <param name="item">CommonClass</param>
        /// <param name="dt">DataTable that receive the Query Results</param>
        /// <returns>Boolean</returns>
        public bool GetUserDefineRecord(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt,ref DataTable dtApiSubmitted)
        {
            // dt is replaced up front, so the caller's table is never reused.
            dt = new DataTable();
            if (item.sWquery == null) item.sWquery = string.Empty;

            // The null guard just above is superseded here: the wage hide query is always reset to
            // empty before the session flag is checked.
            item.sWquery = string.Empty;

            //User query filter
            if (PayrollSession.sIsQuery == "N") item.sUquery = "";
            else item.sUquery = PayrollSession.UQuery;

            // Same session filter rules as GetAllEmployee: the user query is dropped when sIsQuery
            // is "N", and the wage hide query loads only when sIsWageHIde is "Q".
            if (PayrollSession.sIsWageHIde == "Q") item.sWquery = PayrollSession.WQuery;

            if (item.UDRecordType == "A8A")
            {

                // A8A lists employees with IRDX8A rows for the year, company, batch and revision,
                // applying the wage hide filter. Dates are converted with style 103 (dd/mm/yyyy).
                // The DEPARTMET_CODE column holds the department description, not the code.
                sSQL = "SELECT EMP_NO,EMP_NAME, \r\n" +
"(SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, \r\n" +
" PAY_GROUP," +
" CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE \r\n" +
" " +
"FROM EMPLOYEE,IRDX8A \r\n" +
"WHERE EMP_NO = EMPCODE AND [YEAR]='" + item.sYear + "'" + item.sXquery + " " + item.sUquery + "\r\n" +
" " + ((item.sWquery.ToString() != string.Empty) ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + "\r\n" +
" AND IRDX8A.COMPANYCODE='" + item.sCompanyCode + "'\r\n" +
" AND BATCH_IND ='" + item.sBatchIndicator + "' \r\n" +
" " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
" " +
" GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
" ORDER BY EMP_NO ";
            }


            else if (item.UDRecordType == "ADJ")
            {
                // ADJ also returns IR8A_ADJ.ID and has no GROUP BY, so an employee appears once
                // per adjustment row. DeleteRecord removes IR8A_ADJ rows by these IDs. No wage
                // hide filter is applied here.
                sSQL = " SELECT EMP_NO,EMP_NAME, \r\n" +
"(SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,\r\n" +
" PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE,IR8A_ADJ.ID " +
" " +
"FROM EMPLOYEE,IR8A_ADJ\r\n" +
"WHERE EMP_NO = EMPCODE AND IRYEAR = '" + item.sYear + "'" + item.sXquery + " " + item.sUquery + "AND IR8A_ADJ.COMPANYCODE='" + item.sCompanyCode + "'\r\n" +
" AND BATCH_IND = '" + item.sBatchIndicator + "'\r\n" +
" " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
" ORDER BY EMP_NO";
            }
            else if (item.UDRecordType == "A8B")
            {
                // A8B matches the batch indicator against APPD8B.REC_ID rather than a BATCH_IND
                // column.
                sSQL = " SELECT EMPLOYEE.EMP_NO,EMP_NAME,\r\n" +
" (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,\r\n" +
" PAY_GROUP," +
" CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE " +
" " +
"FROM EMPLOYEE,APPD8B\r\n" +
"WHERE EMPLOYEE.EMP_NO = APPD8B.EMP_NO AND [YEAR] = '" + item.sYear + "'" + item.sXquery + " " + item.sUquery + "\r\n" +
" AND APPD8B.COMPANYCODE='" + item.sCompanyCode + "'\r\n" +
" AND APPD8B.REC_ID='" + item.sBatchIndicator + "'\r\n" +
" " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
" " +
"GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE\r\n" +
"ORDER BY EMPLOYEE.EMP_NO";
            }


            //Fill the employee combo box
            else if (item.UDRecordType == "IR8A")
            {

                // IR8A also reads IRDX8A, but it filters on EMPLOYEE's COMPANY_CODE and on a
                // termination date between dFromDate and dToDate, both written as MM-dd-yyyy.
                sSQL = "SELECT EMP_NO,EMP_NAME, \r\n" +
"(SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, \r\n" +
" PAY_GROUP," +
" CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE \r\n" +
" " +
"FROM EMPLOYEE,IRDX8A \r\n" +
"WHERE EMP_NO = EMPCODE AND [YEAR]='" + item.sYear + "'" + item.sXquery + " " + item.sUquery + " AND COMPANY_CODE='" + item.sCompanyCode + "'\r\n" +
" AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") +"'\r\n"+
" AND '" + item.dToDate.ToString("MM-dd-yyyy") +"'\r\n"+
" AND BATCH_IND = '" + item.sBatchIndicator + "'\r\n" +
" " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
" " +
" GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE " +
" ORDER BY EMP_NO ";
            }
            else if (item.UDRecordType == "IRREFUND")
            {

                // IRREFUND uses DISTINCT and matches the year against YEAR1 and the batch
                // indicator against REC_ID.
                sSQL = " SELECT DISTINCT EMP_NO,EMP_NAME, \r\n" +
                "(SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,\r\n" +
                " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE \r\n" +
                "FROM EMPLOYEE,IRREFUND\r\n" +
                "WHERE EMP_NO = EMPCODE AND YEAR1 = '" + item.sYear + "'" + item.sXquery + " " + item.sUquery + "AND IRREFUND.COMPANYCODE='" + item.sCompanyCode + "'\r\n" +
                " AND REC_ID = '" + item.sBatchIndicator + "'\r\n" +
                " " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
                " ORDER BY EMP_NO";
            }
            // A failure returns false before the submission lookup, leaving dtApiSubmitted
            // untouched.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // For A8A, ADJ, A8B and IRREFUND, dtApiSubmitted is filled with the employee codes
                // that have active status-20 API records with SUB_STATUS 'Y' for this year, RCB
                // number, batch and revision. For IR8A, the table is left as passed in.
                if (item.UDRecordType == "A8A" || item.UDRecordType == "ADJ" || item.UDRecordType == "A8B" || item.UDRecordType == "IRREFUND")
                {
                    sSQL = " SELECT EMPCODE FROM IRASAPI,IRASAPI_DTL \r\n" +
                           " WHERE[YEAR] = '" + item.sYear + "' AND RCB_NO= '" + item.sRCBNo + "' AND DOCUMENT_IND  IN ('"+ item.sBatchIndicator +"') AND DOCUMENTID = 'IRAS' \r\n" +
                           " AND IRASAPI.RECORDID = IRASAPI_DTL.RECORDID \r\n" +
                           " " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
                           " AND ACTIVE = 'Y'  AND IRAS_STATUSCODE = 20  AND IRASAPI.SUB_STATUS = 'Y'";

                    bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtApiSubmitted);
                    if (bResult == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// Delete Record based on Employee List
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="bWithTrans">Check if Changes need to commit in the DB</param>
        /// <param name="item">CommonClass</param>
        /// <returns>Boolean</returns>
        public bool DeleteRecord(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Starts from success so that a missing statement does not leave an earlier failure in
            // bResult.
            bResult = true;

            // Null values are bound as empty strings. The employee list is bound one parameter per
            // element below.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "YEAR", item.sYear ?? string.Empty},
                {DbConn.ParamSyntax + "BATCH_IND", item.sBatchIndicator ?? string.Empty},
                {DbConn.ParamSyntax + "COMPANY_CODE", item.sCompanyCode ?? string.Empty}
            };
            // sEmployeeList is a "','"-joined list. For IR8A_ADJ it holds row IDs rather than
            // employee numbers.
            string employeeParams = AddListParameters(DbConn, parameters, "EMP_LIST", item.sEmployeeList);

            // Each of the four known tables has its own key and batch columns. IR8A_ADJ deletes by
            // ID and IRYEAR, APPD8B and IRREFUND keep the batch in REC_ID, and IRREFUND keeps the
            // year in YEAR1.
            if (item.sTableName == "IR8A_ADJ")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE ID IN (" + employeeParams + ") AND [IRYEAR]=@YEAR AND BATCH_IND=@BATCH_IND AND COMPANYCODE=@COMPANY_CODE";
            }
            else if (item.sTableName == "APPD8B")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMP_NO IN (" + employeeParams + ") AND [YEAR]=@YEAR AND COMPANYCODE=@COMPANY_CODE AND REC_ID = @BATCH_IND";
            }
            else if (item.sTableName == "IRDX8A")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN (" + employeeParams + ") AND [YEAR]=@YEAR AND BATCH_IND=@BATCH_IND AND COMPANYCODE=@COMPANY_CODE";
            }
            else if(item.sTableName == "IRREFUND")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN (" + employeeParams + ") AND YEAR1=@YEAR AND REC_ID=@BATCH_IND AND COMPANYCODE=@COMPANY_CODE";

            }
            // The revision condition is appended for every table.
            sSQL += this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision);

            // Executes with the bound year, batch, company and list parameters. On failure ErrMsg
            // is set and false is returned.
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, parameters);
            if (bResult == false)
            {
                bResult = false;
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Adds one parameter per value of a list joined with "','" and returns the parameter names for an IN clause
        /// </summary>
        private string AddListParameters(DbConnect DbConn, Dictionary<string, object> parameters, string prefix, string list)
        {
            // Splits on the "','" separator that callers use to join quoted lists and binds each
            // piece as prefix0, prefix1 and so on. For example, E01','E02 with prefix EMP_LIST
            // returns "@EMP_LIST0,@EMP_LIST1". A null or empty list yields one empty-string
            // parameter. Pieces are not trimmed.
            string[] values = (list ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                string name = prefix + i;
                // The dictionary indexer overwrites an existing key of the same name, so reusing a
                // prefix on one dictionary replaces earlier values.
                parameters[DbConn.ParamSyntax + name] = values[i];
                names.Add("@" + name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Doubles quotes in each value of a list joined with "','" so it can sit inside a quoted SQL literal
        /// </summary>
        private static string EscapeSqlList(string list)
        {
            // Uses the same separator as AddListParameters. A null list becomes an empty string.
            string[] values = (list ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < values.Length; i++)
            {
                // Only the apostrophes inside each element are doubled, and the elements are
                // rejoined with the separator unchanged. For example, O'Neil','E02 becomes
                // O''Neil','E02.
                values[i] = values[i].Replace("'", "''");
            }
            return string.Join("','", values);
        }
        /// <summary>
        /// Bonus Declared Date Executive Query
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="bWithTrans">Check if Changes need to commit in the DB</param>
        /// <param name="item">CommonClass</param>
        /// <param name="dt">DataTable that receive the Query Results</param>
        /// <returns>Boolean</returns>
        public bool GetBonusDeclaredDate(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            // Null RCB number and year bind as empty strings.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "CO_REG", item.sRCBNo ?? string.Empty},
                {DbConn.ParamSyntax + "YEAR", item.sYear ?? string.Empty}
            };
            // Reads the [1998_BONUS_DECLARED] column of IR8APARA for the company registration
            // number and year.
            sSQL = "SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [CO_REG]=@CO_REG AND [YEAR]=@YEAR";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt, parameters);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// Templated Ado.NET insert query to Handle Schema changes
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="insertItems">Table name</param>
        /// <param name="dataTable">Previous Datatable </param>
        /// <param name="WithTrans">With transaction or Not </param>
        /// <returns></returns>
        public bool IRDX8A_Insert(ref DbConnect DbConn, Dictionary<string, object> insertItems, DataTable dataTable, bool WithTrans, string CompanyCode = "", string Year = "", string EmpNo = "", string BatchIndicator = "", int Revision = 0)
        {
            // DbConn builds a parameterized INSERT from the dictionary's keys.
            string sql = DbConn.PrepareInsertStatement("IRDX8A", insertItems);

            //Encryption            
            if (insertItems.ContainsKey("DIRECTOR_FEE")) { sql = sql.Replace(DbConn.ParamSyntax + "DIRECTOR_FEE", BO.Query.Encrypt(insertItems["DIRECTOR_FEE"].ToString(), PayrollSession.IsEncrypt)); }
            if (insertItems.ContainsKey("SUPP_EE")) { sql = sql.Replace(DbConn.ParamSyntax + "SUPP_EE", BO.Query.Encrypt(insertItems["SUPP_EE"].ToString(), PayrollSession.IsEncrypt)); }
            if (insertItems.ContainsKey("VOL_EE")) { sql = sql.Replace(DbConn.ParamSyntax + "VOL_EE", BO.Query.Encrypt(insertItems["VOL_EE"].ToString(), PayrollSession.IsEncrypt)); }
            if (insertItems.ContainsKey("SUPP_ER")) { sql = sql.Replace(DbConn.ParamSyntax + "SUPP_ER", BO.Query.Encrypt(insertItems["SUPP_ER"].ToString(), PayrollSession.IsEncrypt)); }
            if (insertItems.ContainsKey("VOL_ER")) { sql = sql.Replace(DbConn.ParamSyntax + "VOL_ER", BO.Query.Encrypt(insertItems["VOL_ER"].ToString(), PayrollSession.IsEncrypt)); }
            if (insertItems.ContainsKey("EXEMPT_INCOME")) { sql = sql.Replace(DbConn.ParamSyntax + "EXEMPT_INCOME", BO.Query.Encrypt(insertItems["EXEMPT_INCOME"].ToString(), PayrollSession.IsEncrypt)); }

            // Builds the bound-parameter dictionary from the insert items.
            Dictionary<string, object> items = DbConn.GetParamDictionary(insertItems);

            Int64 bigIntBefore = 0;
            Int64 bigIntAfter = 0;

            DataTable dt = new DataTable();

            // The checksum covers the whole IRDX8A table, read WITH (NOLOCK). It is taken only
            // when a company code is given. A null aggregate, as from an empty table, is read as
            // 0.
            string sql_chksum = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";
            if (CompanyCode != string.Empty && DbConn.FillTable(sql_chksum, WithTrans, ref dt))
            {
                if (dt.Rows[0][0].ToString() == "") bigIntBefore = 0; else bigIntBefore = Convert.ToInt64(dt.Rows[0][0]);
            }

            // A failed insert returns false before any dirty marking.
            if (!DbConn.ExecuteNonQuery(sql, WithTrans, items))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // When the table checksum after the insert differs from the one before,
            // _ProcessIsDirtyIndicator is called with the company, year, employee, batch and
            // revision. If the checksum query fails, its value stays 0.
            if (CompanyCode != string.Empty)
            {
                sql_chksum = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";
                if (DbConn.FillTable(sql_chksum, WithTrans, ref dt))
                {
                    if (dt.Rows[0][0].ToString() == "") bigIntAfter = 0; else bigIntAfter = Convert.ToInt64(dt.Rows[0][0]);
                }

                if (bigIntBefore != bigIntAfter)
                {
                    _ProcessIsDirtyIndicator(CompanyCode, Year, EmpNo, BatchIndicator, Revision, WithTrans, DbConn);
                }
            }
            return true;
        }


        /// <summary>
        /// Templated Ado.NET update query to Handle Schema changes
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="parameter">Table name</param>
        /// <param name="parameter">Previous Datatable </param>
        /// <param name="WithTrans">With transaction or Not </param>        
        /// <returns></returns>
        public bool IRDX8A_Update(ref DbConnect DbConn, Dictionary<string, object> parameter, Dictionary<string, object> condition, bool WithTrans, string CompanyCode = "", string Year = "", string EmpNo = "", string BatchIndicator = "", int Revision = 0)
        {
            // Builds the UPDATE from the set values and the condition dictionary. Encryption and
            // checksum handling follow the insert method.
            string sql = DbConn.PrepareUpdateStatement("IRDX8A", parameter, condition);

            //Encryption            
            if (parameter.ContainsKey("DIRECTOR_FEE")) { sql = sql.Replace(DbConn.ParamSyntax + "DIRECTOR_FEE", BO.Query.Encrypt(parameter["DIRECTOR_FEE"].ToString(), PayrollSession.IsEncrypt)); }
            if (parameter.ContainsKey("SUPP_EE")) { sql = sql.Replace(DbConn.ParamSyntax + "SUPP_EE", BO.Query.Encrypt(parameter["SUPP_EE"].ToString(), PayrollSession.IsEncrypt)); }
            if (parameter.ContainsKey("VOL_EE")) { sql = sql.Replace(DbConn.ParamSyntax + "VOL_EE", BO.Query.Encrypt(parameter["VOL_EE"].ToString(), PayrollSession.IsEncrypt)); }
            if (parameter.ContainsKey("SUPP_ER")) { sql = sql.Replace(DbConn.ParamSyntax + "SUPP_ER", BO.Query.Encrypt(parameter["SUPP_ER"].ToString(), PayrollSession.IsEncrypt)); }
            if (parameter.ContainsKey("VOL_ER")) { sql = sql.Replace(DbConn.ParamSyntax + "VOL_ER", BO.Query.Encrypt(parameter["VOL_ER"].ToString(), PayrollSession.IsEncrypt)); }
            if (parameter.ContainsKey("EXEMPT_INCOME")) { sql = sql.Replace(DbConn.ParamSyntax + "EXEMPT_INCOME", BO.Query.Encrypt(parameter["EXEMPT_INCOME"].ToString(), PayrollSession.IsEncrypt)); }

            // The condition values are passed separately with DbConn.ConditionText, so they can be
            // bound under names distinct from the SET parameters.
            Dictionary<string, object> items = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);

            Int64 bigIntBefore = 0;
            Int64 bigIntAfter = 0;

            DataTable dt = new DataTable();

            // Same whole-table checksum as the insert: taken only with a company code, with null
            // read as 0.
            string sql_chksum = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";
            if (CompanyCode != string.Empty && DbConn.FillTable(sql_chksum, WithTrans, ref dt))
            {
                if (dt.Rows[0][0].ToString() == "") bigIntBefore = 0; else bigIntBefore = Convert.ToInt64(dt.Rows[0][0]);
            }

            // A failed update returns false before the dirty check.
            if (!DbConn.ExecuteNonQuery(sql, WithTrans, items))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (CompanyCode != string.Empty)
            {
                sql_chksum = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";
                if (DbConn.FillTable(sql_chksum, WithTrans, ref dt))
                {
                    if (dt.Rows[0][0].ToString() == "") bigIntAfter = 0; else bigIntAfter = Convert.ToInt64(dt.Rows[0][0]);
                }

                // A checksum change after the update marks the record dirty through
                // _ProcessIsDirtyIndicator.
                if (bigIntBefore != bigIntAfter)
                {
                    _ProcessIsDirtyIndicator(CompanyCode, Year, EmpNo, BatchIndicator, Revision, WithTrans, DbConn);
                }
            }
            return true;
        }
        /// <summary>
        /// Templated Ado.NET delete query to Handle Schema changes
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="parameter">Table name</param>
        /// <param name="parameter">Previous Datatable </param>
        /// <param name="WithTrans">With transaction or Not </param>        
        /// <returns></returns>
        public bool IRDX8A_Delete(ref DbConnect DbConn, Dictionary<string, object> parameter, bool WithTrans)
        {
            // The dictionary serves as the WHERE condition. Unlike insert and update, there is no
            // checksum comparison and no dirty marking here.
            string sql = DbConn.PrepareDeleteStatement("IRDX8A", parameter);
            Dictionary<string, object> items = DbConn.GetParamDictionary(parameter, DbConn.ConditionText);

            if (!DbConn.ExecuteNonQuery(sql, WithTrans, items))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// TO Get the Employee 
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="sTableName">Table name</param>
        /// <param name="EMP_NO">Employee No</param>
        /// <param name="Year">Year</param>
        /// <param name="SearchBy">Search By</param>
        /// <param name="SortBy">Sort By</param>
        /// <param name="AddType"> Add Type</param>
        /// <param name="BatchInd">Batch Indicator</param>
        /// <param name="CompanyCode">Company Codr</param>
        /// <param name="Revision">Revision</param>
        /// <returns></returns>
        public bool IRDX8A_GetByEMP_NO(ref DbConnect DbConn, string sTableName, string EMP_NO, string Year, string SearchBy,
                                               string SortBy, string AddType, string BatchInd, string CompanyCode, int Revision)
        {
            // Reads one employee's IRDX8A rows for the year, batch, company, revision and REC_ID =
            // AddType. SUPP_EE, SUPP_ER, VOL_EE, VOL_ER, EXEMPT_INCOME and DIRECTOR_FEE go through
            // BO.Query.Decrypt and are aliased back to their column names. SearchBy and SortBy are
            // appended unchanged.
            string sql = "SELECT ID,\r\n" +
" EMPCODE,YEAR,REC_ID,ID_TYPE,ID_NOS,NAME1,NAME2,RESIDENCE_VALUE,\r\n" +
" ADDR1,ADDR2,ADDR3,POSTAL,FROM_DIRECTOR,TO_DIRECTOR,DIRECTOR_APPROVAL,\r\n" +
" FUND_DESC,DATEPAYMENT,ACCRUED_1,IS_CAPPING,OVERSEA_CONT_EE,OVERSEA_CONT_ER,\r\n" +
" OVERSEA_CONTRIBUTE,EXCESS_EMPLOYER,OCCP_FROM,OCCP_TO,OCCP_DAY,\r\n" +
" OTHER_CPFEE,OTHER_CPFER,OTHER_CONTRIBUTE,AV_RENT_EMPLOYER,AV_RENT_EMPLOYEE,\r\n" +
" VALUE_OF_FURNITURE1,NO_OF_DAY,[8A6D3_DAY],VALUE_SWIMMING,UNIT_SWIMMING,DAY_SWIMMING,\r\n" +
" PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA,SERVANT,DRIVER,UPKEEP,\r\n" +
" OTHER_BENEFIT1,\r\n" +
" TOTAL_ACCUM,\r\n" +
" PERSONSELF,DAYSELF,\r\n" +
" VALUESELF, PERSON8TO20YEAROLD, DAY8TO20YEAROLD,\r\n" +
" VALUE8TO20YEAROLD, PERSON3TO7YEAROLD,\r\n" +
" DAY3TO7YEAROLD,\r\n" +
"  VALUE3TO7YEAROLD,\r\n" +
" PERSONL3YEAROLD,DAYL3YEAROLD,\r\n" +
" VALUEL3YEAROLD,\r\n" +
" SecPctBASE_SALARY,\r\n" +
" COST_OF_HOME,\r\n" +
" HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,\r\n" +
" INTEREST_PAYMENT,\r\n" +
" LIFE_INSURANCE, \r\n" +
" FREE_HOLIDAY, \r\n" +
" EDUCATIOANL_EXPENSE,\r\n" +
"  NON_MONETORY_AWARD, \r\n" +
" CLUD_FEE,\r\n" +
" ASSET_GAIN,\r\n" +
" VEHICLE_COST,\r\n" +
" CAR_BENEFIT1,TOTAL_BENEFIT,\r\n" +
" REMARK,RECORD_INDICATOR,FILLER_2,S45,GRATUITY_REMARK,DETAIL_SHARE,\r\n" +
" RETIRE_NAME,OVERSEA_FROM,OVERSEA_TO,"
+ BO.Query.Decrypt("SUPP_EE", PayrollSession.IsEncrypt) + " SUPP_EE," + BO.Query.Decrypt("SUPP_ER", PayrollSession.IsEncrypt) + " SUPP_ER,VARIANCE_ER,\r\n"
+ BO.Query.Decrypt("VOL_EE", PayrollSession.IsEncrypt) + " VOL_EE," + BO.Query.Decrypt("VOL_ER", PayrollSession.IsEncrypt) + " VOL_ER,BENEFIT_REMARK,\r\n" +
" TAX_REMARK,LUMPSUM_DESC1,LUMPSUM_DESC2,PR_CONT_STATUS,RENOUNCEMENT_SPR,EXEMPT_IND," + BO.Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + " EXEMPT_INCOME,\r\n" +
" INC_BORNE_EE,INC_BORNE_ER,RETRENCH_APPR_DATE,RETRENCH_APPROVED,CESSATION_PROVISIONS,NO_OF_EMP_SHARE,\r\n" +
" INCOME_TAX,id,\r\n" +
" "
+ BO.Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + " DIRECTOR_FEE,\r\n" +
" ACCRUED_2, FUND_PAID_EMPLOYER, PROFIT, VALUE_OF_FURNITURE, TOTAL_OF_FURNITURE,\r\n" +
" FURNITURE_RENT, FURNITURE_VALUE, FURNITURE_INDICATOR,\r\n" +
" HOTEL_ACCOMMODATION, HOTEL_AMT,IS_MANDATORY,IS_CHARGED,OVERSEAPOSTING,[1998_BONUS_DECLARED]\r\n" +
" " +
" FROM IRDX8A WHERE [YEAR] = '" + Year + "' AND EMPCODE = '" + (EMP_NO ?? string.Empty).Replace("'", "''") + "' AND BATCH_IND='" + BatchInd + "' AND COMPANYCODE='" + CompanyCode + "'" + this.HaveRevisionQuery(BatchInd, Revision) + "\r\n" +
" AND REC_ID= '" + AddType + "' " + SearchBy + SortBy;

            // On success, the rows are placed in the connection's data set under sTableName.
            if (!DbConn.OpenTable(sql, sTableName))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Return Payroll Benefit In Kind during generalize xml
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="EmpNo">Employee No</param>
        /// <param name="Year">Year</param>
        /// <param name="CompanyCode">Company Code</param>
        /// <param name="dtBifPayroll">Datatble variable to store the return values</param>
        /// <returns></returns>
        public bool GetPayrollBenefitInKind(ref DbConnect DbConn, string EmpNo, string Year, string CompanyCode, ref DataTable dtBifPayroll)
        {

            CommonAdapter commonAdapter = new CommonAdapter();

            string sPayCode = string.Empty;
            string sBField = string.Empty;
            DataTable tempBase = new DataTable();


            // Fills sPayCode with the allowance codes flagged in the tax setup for the year, as a
            // "','"-joined list.
            bResult = GetBenefitInKindTax(ref DbConn, Year, ref sPayCode, ref sBField);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;

            }

            // Left empty, so the select expression reduces to ISNULL((SUM(...)),0).
            string sCumSum = string.Empty;

            // Covers the calendar year by period. For example, Year "2024" gives 202401 to 202412.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "FROM_PERIOD", Year + "01"},
                {DbConn.ParamSyntax + "TO_PERIOD", Year + "12"},
                {DbConn.ParamSyntax + "COMPANY_CODE", CompanyCode ?? string.Empty},
                {DbConn.ParamSyntax + "YEAR", Year ?? string.Empty}
            };
            // EmpNo may hold several "','"-joined employee numbers, each bound as its own
            // parameter.
            string empParams = AddListParameters(DbConn, parameters, "EMP_LIST", EmpNo);

            #region "Get Benifit in Kind"
            // Sums the decrypted AMT_EE per employee and BFIELD for ALLOW transactions of the
            // tax-setup codes at the company in the year, skipping trial-run rows marked 'T'. When
            // no codes are set up, sPayCode is empty and IN ('') matches nothing.
            sSQL = " SELECT P.EMPCODE EMP_NO, ISNULL(" + sCumSum + "(SUM(" + BO.Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ")),0)BENEFIT_IN_KIND,A.BFIELD \r\n" +
                    " FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN (" + empParams + ") \r\n" +
                    " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n" +
                    " AND P.PERIOD BETWEEN @FROM_PERIOD AND @TO_PERIOD\r\n" +
                    " AND P.TRANSTYPE IN('ALLOW') \r\n" +
                    " AND P.PAYCODE IN ('" + sPayCode + "') \r\n" +
                    " AND P.PAYCODE = A.ALLOW_CODE \r\n" +
                    " AND P.COMPANY = @COMPANY_CODE\r\n" +
                    " AND A.[YEAR]=@YEAR" +
                    " GROUP BY EMPCODE,A.BFIELD " +
                    " ORDER BY EMP_NO";

            // Runs without a transaction whatever the caller uses elsewhere.
            bResult = DbConn.FillTable(sSQL, false, ref dtBifPayroll, parameters);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            #endregion
            return bResult;
        }


        /// <summary>
        /// Benfit In Kind Tax
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="Year">Year</param>
        /// <param name="sPayCode">Payment Code</param>
        /// <param name="sBField">Bunus FIeld Header</param>
        /// <returns></returns>
        private bool GetBenefitInKindTax(ref DbConnect DbConn, string Year, ref string sPayCode, ref string sBField)
        {
            DataTable dtTaxSetup = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "YEAR", Year ?? string.Empty}
            };
            // Selects the year's allowance codes with IS_TAX = '12' and their BFIELD values,
            // trimmed.
            sSQL = "SELECT RTRIM(ALLOW_CODE)ALLOWNCE,RTRIM(BFIELD)BFIELD FROM ALLOWNCE WHERE [YEAR]=@YEAR AND IS_TAX='12' ";
            bResult = true;

            bResult = DbConn.FillTable(sSQL, false, ref dtTaxSetup, parameters);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if ((dtTaxSetup != null) && (dtTaxSetup.Rows.Count > 0))
            {
                for (int i = 0; i < dtTaxSetup.Rows.Count; i++)
                {
                    // Each value is followed by "','", and the trailing three characters are cut
                    // afterwards. For example, codes A and B give A','B','' and then A','B. Only
                    // the codes have apostrophes doubled. Values are appended to whatever the ref
                    // strings already held.
                    sPayCode = sPayCode + dtTaxSetup.Rows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    sBField = sBField + dtTaxSetup.Rows[i]["BFIELD"].ToString().Trim() + "','";
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            if (sBField != string.Empty) sBField = sBField.Substring(0, sBField.Length - 3);
            return bResult;
        }




        /// <summary>
        /// Templated Ado.NET delete query to Handle Schema changes
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="parameter">Table name</param>
        /// <param name="parameter">Previous Datatable </param>
        /// <param name="WithTrans">With transaction or Not </param>        
        /// <returns></returns>
        public bool IR8AREC_Delete(ref DbConnect DbConn, Dictionary<string, object> parameter, bool WithTrans)
        {
            // Same as IRDX8A_Delete, but against the IR8AREC table.
            string sql = DbConn.PrepareDeleteStatement("IR8AREC", parameter);
            Dictionary<string, object> items = DbConn.GetParamDictionary(parameter, DbConn.ConditionText);

            if (!DbConn.ExecuteNonQuery(sql, WithTrans, items))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// To Return the Select Statement from employee address
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="dt">DataTable Dt</param>
        /// <param name="empno">Employee No</param>
        /// <returns></returns>
        public bool GetAddressByEmpNo(ref DbConnect DbConn, ref DataTable dt, string empno)
        {
            // Returns the address lines, postal code and termination date for one employee, with
            // the number quote-doubled.
            sSQL = "SELECT E.ADDR1,E.ADDR2,E.ADDR3,E.POSTAL_CODE,E.TERMINATION_DATE  FROM EMPLOYEE E WHERE E.EMP_NO='" + (empno ?? string.Empty).Replace("'", "''") + "'";
            dt = new DataTable();
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// Retrieve IR8A_ADJ.GetByEMP_NO
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sTableName">tableName</param>
        /// <param name="EMP_NO">Employee Number</param>
        /// <param name="Year">Year</param>
        /// <param name="BatchInd">BatchInd</param>
        /// <param name="Revision">Revision</param>
        /// <param name="YearType">YearType</param>
        /// <param name="CompanyCode">CompanyCode</param>
        /// <param name="SearchBy">SearchBy</param>
        /// <param name="SortBy">SortBy</param>
        /// <returns>Boolean</returns>
        public bool IR8A_ADJ_GetByEMP_NO(ref DbConnect DbConn, string sTableName, string EMP_NO, string Year,
                                                 string BatchInd, int Revision, string YearType, string CompanyCode,
                                                 string SearchBy, string SortBy)
        {
            // The amount columns of IR8A_ADJ come from SetColumnsEncryptionSql and follow the
            // plain columns in the select list.
            string columnsEncryptionSql = SetColumnsEncryptionSql(new string[] { "BONUS", "GROSSWAGE", "ENTERAMT", "TRANSAMT", "OTHERAMT", "FUNDAMT", "NSPAMT",
                "GRATUITYAMT", "RETIREAMT", "PENSIONAMT", "COMMISSIONAMT", "TOTAL", "VALUEINKIND", "DIRECTORFEE", "VARIANCE", "CPFEE", "FOOD", "PAYMENT_IN_LIEU",
                "LEAVEPAY", "VOLEMPEE", "VOLEMPER", "PROFIT", "MOSQ", "GRATUITY1", "GRATUITY2", "GRATUITY3", "GRATUITY4", "GRATUITY5", "OTHER_FUND",
                "PROFIT_BEFORE_2003", "PROFIT_AFTER_2003", "LIPD" });

            // srno numbers rows by descending EMPCODE. Since every row is for the same employee,
            // the order among them is not fixed. The year kind in YearType is matched against the
            // [TYPE] column.
            string sql = "SELECT ROW_NUMBER() OVER(ORDER BY EMPCODE DESC) AS 'srno', \r\n" +
"IRYEAR, EMPCODE, TYPE, BATCH_IND, ISSINDA, ISCDAC, ISMOSQ, ISEUCF, ISCOMC, PAIDCPF, ID, COMPANYCODE,\r\n" +
" " + columnsEncryptionSql + "\r\n" +
" FROM  IR8A_ADJ WHERE [IRYEAR] = '" + Year + "' AND EMPCODE = '" + (EMP_NO ?? string.Empty).Replace("'", "''") + "' AND BATCH_IND='" + BatchInd + "' AND [TYPE]='" + YearType + "' AND COMPANYCODE='" + CompanyCode + "'" + this.HaveRevisionQuery(BatchInd, Revision) + SearchBy + SortBy;

            if (!DbConn.OpenTable(sql, sTableName))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }





        /// <summary>
        /// Retrieve employees for form IR21, for company.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="bWithTrans">With Transaction if set to True, Without if set to False</param>
        /// <param name="item">Common Class</param>
        /// <param name="dt">Datatable to fill</param>
        /// <returns>Boolean</returns>
        public bool GetAllEmployee_IR21(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            // dt is replaced up front and stays empty when the query finds no rows.
            dt = new DataTable();
            // Lists employees with P_HTRX rows in the period range whose termination date falls
            // between dFromDate and dToDate (yyyy-MM-dd) at EMPLOYEE's company. Together the two
            // nationality tests keep every code except 'SING', and rows with a null code drop out.
            // Here ROWNO starts at 1.
            sSQL = "\r\n" +
" SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO) ROWNO, RTRIM(EMP_NO) EMP_NO, EMP_NAME\r\n" +
"FROM EMPLOYEE,P_HTRX \r\n" +
"WHERE EMP_NO<>'' " + item.sXquery + " " + item.sUquery + "\r\n" +
" AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE\r\n" +
" AND (EMPLOYEE.NATIONAL_CODE<>'SING' OR EMPLOYEE.NATIONAL_CODE = 'SPR')\r\n" +
" AND EMPLOYEE.TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("yyyy-MM-dd") + "'\r\n" +
" AND '" + item.dToDate.ToString("yyyy-MM-dd") + "'\r\n" +
" AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
"AND EMPLOYEE.COMPANY_CODE='" + item.sCompanyCode + "'";

            // When editing, the list narrows to the edited employee.
            if (!item.IsAddNew)
                sSQL = sSQL + ((item.UDEditEmpNo != string.Empty) ? "\r\n AND EMP_NO='" + EscapeSqlList(item.UDEditEmpNo) + "'" : "");

            // A8A, S2 and S3 exclude employees already saved in IRDX8A, APPD2X or APPD3X, except
            // the edited ones. The S2 and S3 exclusions ignore the batch indicator.
            sSQL = sSQL + ((item.UDRecordType == "A8A") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE EMPCODE NOT IN ('" + EscapeSqlList(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");

            sSQL = sSQL + ((item.UDRecordType == "S2") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD2X WHERE EMP_NO NOT IN  ('" + EscapeSqlList(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");

            sSQL = sSQL + ((item.UDRecordType == "S3") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD3X WHERE EMP_NO NOT IN  ('" + EscapeSqlList(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");

            sSQL += "\r\n GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME ORDER BY EMP_NO";

            // The result goes into the data set as "ucTempEmp21", and dt refers to that table only
            // when it has rows.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp21");
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if ((DbConn.dbDataSet.Tables["ucTempEmp21"] != null) && (DbConn.dbDataSet.Tables["ucTempEmp21"].Rows.Count > 0))
                {
                    dt = DbConn.dbDataSet.Tables["ucTempEmp21"];
                }
                return bResult;
            }
        }
        /// <summary>
        /// Check if the record exists in the IRDX8A
        /// </summary>
        /// <param name="DbConn">DbConnect object</param>
        /// <param name="bWithTrans">With transaction or Not </param>
        /// <param name="employeeNoList">Employee List</param>
        /// <param name="year">Year</param>
        /// <param name="batchInd">Batch Indicator</param>
        /// <param name="revision">Revision</param>
        /// <param name="company">Company Code</param>
        /// <param name="dt">Datatable</param>
        /// <returns></returns>
        public bool CheckIfQueryRecordExists(ref DbConnect DbConn, bool bWithTrans, string employeeNoList, string year, string batchInd, int revision, string company, ref DataTable dt)
        {
            // The revision is bound and compared exactly, not through HaveRevisionQuery, so it
            // must equal the stored REVISION.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "YEAR",year},
                {DbConn.ParamSyntax + "BATCH_IND",batchInd},
                {DbConn.ParamSyntax + "REVISION",revision},
                {DbConn.ParamSyntax + "COMPANY_CODE",company}
            };
            // Each employee in the list becomes its own parameter, and the same names are reused
            // in all three CTEs.
            string employeeParams = AddListParameters(DbConn, parameters, "EMP_LIST", employeeNoList);
            // Returns one row per listed employee that has a record in APPD8B, IR8A_ADJ or IRDX8A
            // for the year, batch, revision and company, with a 1/0 flag for each table. For
            // example, an employee found only in IRDX8A gives 0, 0, 1. Employees found in none of
            // the tables are absent. The leading semicolon ends any earlier statement before WITH.
            sSQL = @"
            ;
            WITH T1 AS (
                SELECT DISTINCT EMP_NO 
                FROM APPD8B 
                WHERE APPD8B.[YEAR] = @YEAR 
                    AND APPD8B.REC_ID = @BATCH_IND 
                    AND APPD8B.REVISION = @REVISION 
                    AND EMP_NO IN ("+ employeeParams+@") 
                    AND COMPANYCODE = @COMPANY_CODE
            ),
            T2 AS (
                SELECT DISTINCT EMPCODE AS EMP_NO 
                from IR8A_ADJ 
                where IR8A_ADJ.BATCH_IND = @BATCH_IND 
                    and IR8A_ADJ.REVISION = @REVISION 
                    and IR8A_ADJ.IRYEAR = @YEAR 
                    AND EMPCODE IN (" + employeeParams + @") 
                    AND COMPANYCODE = @COMPANY_CODE
            ),
            T3 AS (
                SELECT DISTINCT EMPCODE AS EMP_NO 
                from IRDX8A 
                where IRDX8A.BATCH_IND = @BATCH_IND 
                    and IRDX8A.REVISION = @REVISION 
                    and IRDX8A.[YEAR] = @YEAR 
                    AND EMPCODE IN (" + employeeParams + @") 
                    AND COMPANYCODE = @COMPANY_CODE
            ),
            AllIds AS (
                SELECT EMP_NO FROM T1
                UNION
                SELECT EMP_NO FROM T2
                UNION
                SELECT EMP_NO FROM T3
            )
            SELECT a.EMP_NO,
                   CASE WHEN t1.EMP_NO IS NOT NULL THEN 1 ELSE 0 END AS Appendix8b,
                   CASE WHEN t2.EMP_NO IS NOT NULL THEN 1 ELSE 0 END AS Ir8a,
                   CASE WHEN t3.EMP_NO IS NOT NULL THEN 1 ELSE 0 END AS Appendix8a
            FROM AllIds a
            LEFT JOIN T1 t1 ON a.EMP_NO = t1.EMP_NO
            LEFT JOIN T2 t2 ON a.EMP_NO = t2.EMP_NO
            LEFT JOIN T3 t3 ON a.EMP_NO = t3.EMP_NO
            ORDER BY a.EMP_NO;";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt, parameters);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }


        /// <summary>
        /// Get refund records of the employee
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="dt"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool GetIRRefund2026(ref DbConnect DbConn, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            // Selects every IRREFUND column for one employee, year and REC_ID, with each value
            // quote-doubled, plus the revision condition.
            sSQL = "SELECT * FROM IRREFUND WHERE EMPCODE='" + (item.sEmpNo ?? string.Empty).Replace("'", "''") + "' AND YEAR1='" + (item.sYear ?? string.Empty).Replace("'", "''") + "' AND REC_ID='" + (item.sBatchIndicator ?? string.Empty).Replace("'", "''") + "'\r\n" +
                " " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision);
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Deletes one employee's IRREFUND rows for the year and REC_ID, with the values bound as
        /// parameters and the revision condition appended. It runs outside any transaction and sets
        /// ErrMsg on failure.
        /// </summary>
        public bool DeleteIRRefund2026(ref DbConnect DbConn, CommonClass item)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "EMPCODE", item.sEmpNo ?? string.Empty},
                {DbConn.ParamSyntax + "YEAR1", item.sYear ?? string.Empty},
                {DbConn.ParamSyntax + "REC_ID", item.sBatchIndicator ?? string.Empty}
            };
            sSQL = "DELETE FROM IRREFUND WHERE EMPCODE=@EMPCODE AND YEAR1=@YEAR1 AND REC_ID=@REC_ID\r\n" +
               " " + this.HaveRevisionQuery(item.sBatchIndicator, item.iRevision);
            bResult = DbConn.ExecuteNonQuery(sSQL, false, parameters);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }


        /// <summary>
        /// Get YTD data for Cluster 3 CPF fields
        /// Used for OWCPF and CPF AW Wages (Cluster 3) auto-population
        /// </summary>
        public bool GetYTDEMPByEmpNo(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            // Sums decrypted YTDEMPL amounts per period for one employee. Ordinary-wage CPF is
            // total CPF minus AW CPF in absolute terms; for example, EMPLOYERCPF -1200 and
            // AWCPFEMPER -200 give OWCPFEMPER 1000. CPFAWWAGE takes the larger of the actual AW
            // paid and the CPF AW wage, so 5000 against 4000 gives 5000. AW_USED reports the
            // actual AW paid.
            sSQL = "\r\n" +
                " SELECT PERIOD,EMP_CODE EMPCODE,\r\n" +
                " COALESCE((SUM(" + BO.Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + ")),0)CPFOWWAGE,\r\n" +
                " ABS(COALESCE((SUM(" + BO.Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + ")),0)) - ABS(COALESCE((SUM(" + BO.Query.Decrypt("AWCPFEMPER", PayrollSession.IsEncrypt) + ")),0)) OWCPFEMPER,\r\n" +
                " ABS(COALESCE((SUM(" + BO.Query.Decrypt("EMPLOYEECPF", PayrollSession.IsEncrypt) + ")),0)) - ABS(COALESCE((SUM(" + BO.Query.Decrypt("AWCPFEMPEE", PayrollSession.IsEncrypt) + ")),0)) OWCPFEMPEE,\r\n" +
                " 'CPFAWWAGE' = CASE WHEN COALESCE((SUM(" + BO.Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")),0)> COALESCE((SUM(" + BO.Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + " )),0)\r\n" +
                "               THEN COALESCE((SUM(" + BO.Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")),0)\r\n" +
                "               ELSE COALESCE((SUM(" + BO.Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ")),0) END,\r\n" +
                " ABS(COALESCE((SUM(" + BO.Query.Decrypt("AWCPFEMPER", PayrollSession.IsEncrypt) + ")),0))AWCPFEMPER,\r\n" +
                " ABS(COALESCE((SUM(" + BO.Query.Decrypt("AWCPFEMPEE", PayrollSession.IsEncrypt) + ")),0))AWCPFEMPEE,\r\n" +
                " COALESCE((SUM(" + BO.Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")),0)AW_USED\r\n" +
                " FROM YTDEMPL WHERE EMP_CODE = '" + item.sEmpNo + "' AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                " GROUP BY PERIOD,EMP_CODE";

            // The result goes into the data set as "temp", and dt refers to it only when it has
            // rows. Otherwise dt stays the empty table created above.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "temp");
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if ((DbConn.dbDataSet.Tables["temp"] != null) && (DbConn.dbDataSet.Tables["temp"].Rows.Count > 0))
                {
                    dt = DbConn.dbDataSet.Tables["temp"];
                }
                return bResult;
            }
        }
    }
}
