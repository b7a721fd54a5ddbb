using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CommonAdapter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null input gives null back, which string concatenation renders
        /// as no text at all.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Expects several values already joined by the three-character separator ',' but without
        /// the outer quotes, which the caller's IN('...') supplies. It splits on that separator,
        /// quotes each piece and rejoins them, so "A1','B'2" becomes "A1','B''2".
        /// StringSplitOptions.None keeps empty pieces, so the number of values never changes.
        /// </summary>
        private static string SqlQuoteList(string list)
        {
            if (list == null)
                return null;
            return string.Join("','", list.Split(new[] { "','" }, StringSplitOptions.None).Select(SqlQuote).ToArray());
        }

        /// <summary>
        /// Sets ISDIRTY to '0' and stamps USERID on the IR8A2022 rows matching the company, the
        /// year and the employees in item.sEmpNo. sEmpNo must be in the ','-joined form that
        /// SqlQuoteList expects. The statement runs under dbconn.dbTrans, so it commits or rolls
        /// back with the caller's transaction.
        /// </summary>
        public void UpdateIsDirtyByEmpNoAndYear(CommonClass item,ref DbConnect dbconn)
        {
            string sSQL = "UPDATE IR8A2022 SET ISDIRTY='0', USERID= '" + SqlQuote(item.sUserID) + "' WHERE IRYEAR= '" + SqlQuote(item.sYear) + "' AND EMP_NO IN ('" + SqlQuoteList(item.sEmpNo) + "') AND COMPANYCODE='" + SqlQuote(item.sCompanyCode) + "'";
            DataTable dtEmpNo = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);
                // Failures are detected through the text left in ErrMsg rather than through a
                // return value, so a non-empty message is raised as an exception here.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the EMP_NO of each employee in the company whose EMPMISC.IR21 is '0', NULL or
        /// empty. QueryAll is appended after the last condition without quoting, so it must be
        /// empty or valid SQL that continues the WHERE clause, such as text starting with AND.
        /// </summary>
        private DataTable GetEmpNoByQueryAll(string QueryAll,string CompanyCode, DbConnect dbconn)
        {
            string sSQL = "SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE,EMPMISC WHERE EMPLOYEE.EMP_NO<>'' \r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')\r\n AND EMPLOYEE.COMPANY_CODE='" + SqlQuote(CompanyCode) + "'" + QueryAll;
            DataTable dtEmpNo = new DataTable();
            try
            {
                // Fills the table inside dbconn.dbTrans so the read sees uncommitted changes made
                // earlier in the same transaction.
                dbconn.FillTable(sSQL, dbconn.dbTrans, ref dtEmpNo);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtEmpNo;
        }

        /// <summary>
        /// Returns the candidate employees that have no IR8A2022 row for item.sYear. Candidates
        /// come from item.sEmployeeList when sSubQuery is null or empty; otherwise they come from
        /// running GetEmpNoByQueryAll with sSubQuery as the extra filter.
        /// </summary>
        public DataTable GetUnprocessedEmployees(CommonClass item,ref DbConnect dbconn)
        {
            string sEmpNo = "";
            DataTable dtEmpNo = new DataTable();
            if (item.sSubQuery == null || item.sSubQuery.ToString() == string.Empty)
                sEmpNo = SqlQuoteList(item.sEmployeeList);
            else
            {
                dtEmpNo = GetEmpNoByQueryAll(item.sSubQuery, item.sCompanyCode, dbconn);
                // Each EMP_NO is trimmed, quoted and joined with ','. Rows "E1 " and "E2" give
                // E1','E2, which the IN('...') below wraps into ('E1','E2'). With no rows the text
                // is empty and the filter becomes IN('').
                sEmpNo = string.Join("','", dtEmpNo.AsEnumerable().Select(x => SqlQuote(x.Field<string>("EMP_NO").ToString().Trim())).ToArray());
            }
            // The batch copies into the table variable @TEMP only those listed numbers that exist
            // in EMPLOYEE, so unknown numbers drop out. It then keeps the ones lacking an IR8A2022
            // row for the quoted year. The NVARCHAR(12) column cannot hold employee numbers longer
            // than 12 characters.
            string sSQL = " DECLARE @TEMP AS TABLE \r\n ( \r\n    EMP_NO NVARCHAR(12) NOT NULL \r\n ) \r\n INSERT INTO @TEMP \r\n (EMP_NO) \r\n SELECT EMP_NO \r\n FROM EMPLOYEE \r\n WHERE EMP_NO IN('"+ sEmpNo + "') \r\n SELECT D.EMP_NO \r\n FROM   @TEMP D \r\n WHERE NOT EXISTS(SELECT EMP_NO \r\n                   FROM   IR8A2022 P \r\n                   WHERE  P.EMP_NO = D.EMP_NO \r\n                   AND IRYEAR = '"+SqlQuote(item.sYear)+"')";
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Sets IS_DIRTY to '1' on the IRASAPI rows for the company and year whose SUB_STATUS is
        /// not 'Y'. The values go in as named parameters rather than as text joined into the SQL.
        /// bWithDraw is passed straight through as the second argument of ExecuteNonQuery.
        /// </summary>
        public void ProcessIsDirtyIndicator(string CompanyCode, string Year,string EmpNo,string BatchInd, Boolean bWithDraw, DbConnect dbconn)
        {
            Dictionary<string, object> dicParameter = new Dictionary<string, object>();
            string strSQL = "UPDATE IRASAPI SET IS_DIRTY='1' WHERE COMPANY_CODE = @CompanyCode AND [YEAR] = @Year AND DOCUMENT_IND=@DocumentInd AND SUB_STATUS <> 'Y'";
            // Only an exact empty string drops the DOCUMENT_IND condition; a null BatchInd keeps
            // the first statement.
            if (BatchInd =="")
            {
                strSQL = "UPDATE IRASAPI SET IS_DIRTY='1' WHERE COMPANY_CODE = @CompanyCode AND [YEAR] = @Year AND SUB_STATUS <> 'Y'";
            }
            dicParameter.Add("CompanyCode", CompanyCode);
            dicParameter.Add("Year", Year);
            dicParameter.Add("DocumentInd", BatchInd);
            dicParameter.Add("EmpCode", EmpNo);

            DataTable dt = new DataTable();
            try
            {
                dbconn.ExecuteNonQuery(strSQL, bWithDraw, dicParameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a pick list of the company's employees, numbered from 0 in EMP_NO order. xQuery
        /// is appended as an extra condition, and a non-empty sWquery removes its matches through a
        /// NOT IN subquery. An employee is kept when LAST_PAYMENT_DATE is on or after dFromDate, is
        /// NULL, or is 01/01/1900. The rows land in the DataSet table "ucTempEmp" and are copied to
        /// dt only when there is at least one.
        /// </summary>
        public bool GetEmployeeNoByCompanyCode(ref DataTable dt, string sCompanyCode, string xQuery, string sWquery, DateTime dFromDate, string sYear, bool bWithTrans, ref DbConnect DbConn)
            {
                if (sWquery == null)
                    sWquery = "";
                // ROW_NUMBER()-1 makes ROWNO zero-based, and the date is written as
                // month-day-year, so 5 March 2023 becomes '03-05-2023'.
                sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME,EMPLOYEE.COMPANY_CODE\r\n FROM EMPLOYEE,EMPMISC \r\n WHERE EMPLOYEE.EMP_NO<>'' " + xQuery + "\r\n " + (sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + sWquery + ")" : "") + "\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO\r\n AND EMPLOYEE.COMPANY_CODE = '" + SqlQuote(sCompanyCode) + "'\r\n AND ((LAST_PAYMENT_DATE >= '" + dFromDate.ToString("MM-dd-yyyy") + "'\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
                // Cuts off at the first day of the next year: sYear "2023" gives HIRED_DATE <
                // '2024-01-01', which keeps hires up to 31 December 2023. Convert.ToInt32 throws
                // FormatException on a non-numeric year.
                sSQL += "\r\n AND HIRED_DATE < '" + (Convert.ToInt32(sYear) + 1).ToString() + "-01-01'";
                // GROUP BY collapses the duplicates the EMPMISC join can produce, and ORDER BY
                // matches the ROW_NUMBER ordering, so ROWNO runs 0, 1, 2 down the rows.
                sSQL += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME,EMPLOYEE.COMPANY_CODE\r\n ORDER BY EMPLOYEE.EMP_NO";

                bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp");

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    // With no rows, the caller's dt is left as it was passed in.
                    if (DbConn.dbDataSet.Tables["ucTempEmp"] != null && DbConn.dbDataSet.Tables["ucTempEmp"].Rows.Count > 0)
                    {
                        dt = DbConn.dbDataSet.Tables["ucTempEmp"];
                    }
                }
                return bResult;
            }

        /// <summary>
        /// Builds the APPD8B employee pick list and changes item along the way: sUquery, sWquery,
        /// IsExcludeIr21Emp and SORTBY can all be rewritten. The main query is merged with
        /// employees from IRAS_HIRED for the year, and the rows are renumbered from 0 in EMP_NO
        /// order. In the multi-company case, rows from GetMultiCompanyEmployee then replace or
        /// extend the list, which is re-sorted by SORTBY.
        /// </summary>
        public bool GetAppendix8BEmployees(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }
            // sWquery is reset on each call so a value from an earlier call on the same item
            // cannot carry over. It is set again only when sIsWageHIde is "Q".
            item.sWquery = string.Empty;
            // Net effect for the multi-company version: sUquery is empty when sIsQuery is "N" and
            // PayrollSession.UQuery otherwise. For other versions the caller's sUquery is kept.
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }
            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            // Any UDRecordType other than "" (null included) turns off the IR21 condition in the
            // main query. The IRAS_HIRED query further down always applies it.
            if (item.UDRecordType != "")
                item.IsExcludeIr21Emp = false;
            // Normalises SORTBY to EMP_NAME or EMP_NO, which only the final multi-company sort
            // reads.
            if (item.SORTBY != "EMP_NAME")
                item.SORTBY = "EMP_NO";
            // If the main query returns no rows, dt stays this empty table with no columns, and
            // the code further down adds the schema.
            dt = new DataTable();
            // This query has no company condition of its own, so any company restriction comes
            // only from the sXquery or sUquery text.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME\r\n FROM EMPLOYEE,EMPMISC,APPD8B \r\n WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery + "\r\n " + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + "\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO\r\n AND EMPLOYEE.EMP_NO=APPD8B.EMP_NO\r\n AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            if (item.IsExcludeIr21Emp)
            {
                sSQL += "\r\n AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }

            // Batch indicator "O" keeps rows whose REC_ID is 'O', NULL or empty; any other
            // indicator requires REC_ID 'A'. IsVolOnly additionally requires a non-zero employee
            // or employer voluntary fund.
            sSQL += "\r\n AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01'\r\n " + (item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ") + "\r\n " + (item.sBatchIndicator == "O" ? " AND ISNULL(REC_ID, '') IN('O', '')" : " AND REC_ID='A'");
            sSQL += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME\r\n ORDER BY EMPLOYEE.EMP_NO";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["ucTempEmp"] != null && DbConn.dbDataSet.Tables["ucTempEmp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["ucTempEmp"];
                }
            }
            // Collects hired employees for the year, applying the same X, U and W filters and
            // always excluding IR21-flagged employees. The multi-company variant filters on
            // EMPSERV.COMPANY and the sFromPeriod to sToPeriod range instead of COMPANY_CODE. It
            // groups its rows because one employee can have several EMPSERV rows in that range.
            DataTable dtHiredEmp = new DataTable();
            sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME \r\n FROM IRAS_HIRED I,EMPLOYEE,EMPMISC  WHERE I.IRYEAR = '" + SqlQuote(item.sYear) + "'  AND I.EMP_NO = EMPLOYEE.EMP_NO \r\n AND EMPLOYEE.EMP_NO<>''" + item.sXquery + item.sUquery + "\r\n AND COMPANY_CODE='" + SqlQuote(item.sCompanyCode) + "'\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')\r\n " + (item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
            if (item.IsMcoVersion)
            {
                sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME \r\n FROM IRAS_HIRED I, EMPLOYEE, EMPMISC, EMPSERV  WHERE I.IRYEAR =  '" + SqlQuote(item.sYear) + "'  AND I.EMP_NO = EMPLOYEE.EMP_NO \r\n AND EMPLOYEE.EMP_NO <> ''" + item.sXquery + item.sUquery + "\r\n AND EMPSERV.COMPANY ='" + SqlQuote(item.sCompanyCode) + "'\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n AND EMPSERV.PERIOD BETWEEN '" + SqlQuote(item.sFromPeriod) + "' and '" + SqlQuote(item.sToPeriod) + "' \r\n AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') \r\n " + (item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + "\r\n GROUP BY I.EMP_NO,I.HIRED_DATE,EMPLOYEE.EMP_NAME ";
            }

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtHiredEmp);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Appended rows take ROWNO values starting at count + 1; with main rows 0, 1 and
                // 2, the first appended row gets 4. These values are temporary until the
                // renumbering below.
                int nRowNo = dt.Rows.Count;
                // An empty result left dt without columns, so ROWNO, EMP_NO and EMP_NAME are added
                // before any hired employee can be appended.
                if (dt == null || dt.Rows.Count == 0)
                {

                    DataColumn rowNo = new DataColumn("ROWNO", typeof(long));
                    DataColumn empNo = new DataColumn("EMP_NO", typeof(string));
                    DataColumn empName = new DataColumn("EMP_NAME", typeof(string));
                    dt.Columns.Add(rowNo);
                    dt.Columns.Add(empNo);
                    dt.Columns.Add(empName);
                }


                if (dtHiredEmp != null && dtHiredEmp.Rows.Count > 0)
                {
                    bool bIsChange = false;

                    foreach (DataRow dr in dtHiredEmp.Rows)
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // A hired employee already present in the main list, matched on the
                            // trimmed EMP_NO, is not added again.
                            DataRow[] dtRowCheck = dt.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim() + "'");
                            if (dtRowCheck == null || dtRowCheck.Length == 0)
                            {
                                // Rows with an empty HIRED_DATE are skipped, as are rows hired
                                // after item.sYear. With sYear 2023, a hire on 2023-12-31 is added
                                // and a hire on 2024-02-01 is not.
                                if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                                {
                                    if (!(Convert.ToDateTime(dr["HIRED_DATE"]).Year > Convert.ToInt32(item.sYear)))
                                    {
                                        DataRow newRow = dt.NewRow();
                                        nRowNo = nRowNo + 1;
                                        newRow["ROWNO"] = nRowNo;
                                        newRow["EMP_NO"] = dr["EMP_NO"];
                                        newRow["EMP_NAME"] = dr["EMP_NAME"];
                                        dt.Rows.Add(newRow);
                                        bIsChange = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This branch runs only while dt is still empty. Once the first row is
                            // added, later hired rows go through the duplicate check above.
                            if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                            {
                                if (!(Convert.ToDateTime(dr["HIRED_DATE"]).Year > Convert.ToInt32(item.sYear)))
                                {
                                    DataRow newRow = dt.NewRow();
                                    nRowNo = nRowNo + 1;
                                    newRow["ROWNO"] = nRowNo;
                                    newRow["EMP_NO"] = dr["EMP_NO"];
                                    newRow["EMP_NAME"] = dr["EMP_NAME"];
                                    dt.Rows.Add(newRow);
                                    bIsChange = true;
                                }
                            }
                        }
                    }

                    // Re-sorts by EMP_NO and renumbers ROWNO from 0, so E1(0), E3(1), E2(4)
                    // becomes E1 0, E2 1, E3 2. ToTable returns a new table, so dt no longer
                    // refers to the "ucTempEmp" table in DbConn's DataSet.
                    if ((dt != null && dt.Rows.Count > 0) && bIsChange)
                    {
                        dt.DefaultView.Sort = "EMP_NO ASC";
                        dt = dt.DefaultView.ToTable();

                        int i = -1;
                        foreach (DataRow drTemp in dt.Rows)
                        {
                            i = i + 1;
                            drTemp["ROWNO"] = i;
                        }
                    }
                }
            }
            // The merge runs only for the multi-company version with an empty UDEditEmpNo, and
            // only when the batch is "O" or the record type is ADJ or A8B.
            if ((item.IsMcoVersion) &&
                (item.UDEditEmpNo == string.Empty) &&
                ((item.sBatchIndicator == "O") ||
                (item.UDRecordType == "ADJ") ||
                (item.UDRecordType == "A8B")))
            {
                DataTable dtPreEmployee = new DataTable();
                // On failure the method stops with sErrMsg taken from DbConn.ErrMsg, leaving dt as
                // it was built so far.
                bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtPreEmployee);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                if (dtPreEmployee != null && dtPreEmployee.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPreEmployee.Rows.Count; i++)
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // A row with the same EMP_NO is removed first, so the incoming row
                            // replaces it. AcceptChanges commits the deletion so that Rows.Count
                            // and the last-row lookup below ignore it.
                            if (dt.Select("EMP_NO='" + dtPreEmployee.Rows[i]["EMP_NO"]?.ToString() + "'").Length > 0)
                            {
                                dt.Select("EMP_NO='" + dtPreEmployee.Rows[i]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                dt.AcceptChanges();
                            }
                        }
                        if (dt.Rows.Count == 0)
                        {
                            // When dt has no rows left, it takes dtPreEmployee's columns through
                            // Clone, which copies the schema without the rows.
                            dt = dtPreEmployee.Clone();
                        }
                        DataRow newRow = dt.NewRow();
                        newRow["EMP_NO"] = dtPreEmployee.Rows[i]["EMP_NO"];
                        newRow["EMP_NAME"] = dtPreEmployee.Rows[i]["EMP_NAME"];
                        // ROWNO is 1 for a row added to an empty table and otherwise the last
                        // row's ROWNO plus 1, so a last ROWNO of 5 gives 6. The sort below does
                        // not renumber.
                        if (dt.Rows.Count == 0)
                            newRow["ROWNO"] = 1;
                        else
                            newRow["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                        dt.Rows.Add(newRow);

                    }
                    // This is the only place SORTBY takes effect: EMP_NO gives an ascending number
                    // order and anything else an ascending name order.
                    dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                    dt = dt.DefaultView.ToTable();
                }
            }
            return bResult;
        }

        /// <summary>
        /// Follows the same steps and item changes as GetAppendix8BEmployees, except that the main
        /// query joins IR8S, matching EMPLOYEE.EMP_NO to IR8S.EMPCODE.
        /// </summary>
        public bool GetIr8SEmployees(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }
            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }
            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            if (item.UDRecordType != "")
                item.IsExcludeIr21Emp = false;
            if (item.SORTBY != "EMP_NAME")
                item.SORTBY = "EMP_NO";
            dt = new DataTable();
            // The list is numbered from 0 and has no company condition of its own; X, U and W
            // filters, the last-payment rule and the optional IR21 condition are applied as in the
            // APPD8B list.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME\r\n FROM EMPLOYEE,EMPMISC,IR8S \r\n WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery + "\r\n " + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + "\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO\r\n AND EMPLOYEE.EMP_NO=IR8S.EMPCODE\r\n AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            if (item.IsExcludeIr21Emp)
            {
                sSQL += "\r\n AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }

            // Same cutoff as elsewhere: sYear "2023" keeps hires before '2024-01-01'. The batch
            // indicator chooses REC_ID 'O' or empty versus 'A', and IsVolOnly requires a non-zero
            // voluntary fund.
            sSQL += "\r\n AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01'\r\n " + (item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ") + "\r\n " + (item.sBatchIndicator == "O" ? " AND ISNULL(REC_ID, '') IN('O', '')" : " AND REC_ID='A'");
            sSQL += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME\r\n ORDER BY EMPLOYEE.EMP_NO";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["ucTempEmp"] != null && DbConn.dbDataSet.Tables["ucTempEmp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["ucTempEmp"];
                }
            }
            DataTable dtHiredEmp = new DataTable();
            // The hired-employee query here is the same one GetAppendix8BEmployees runs, including
            // the multi-company variant that filters on EMPSERV and the period range.
            sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME \r\n FROM IRAS_HIRED I,EMPLOYEE,EMPMISC  WHERE I.IRYEAR = '" + SqlQuote(item.sYear) + "'  AND I.EMP_NO = EMPLOYEE.EMP_NO \r\n AND EMPLOYEE.EMP_NO<>''" + item.sXquery + item.sUquery + "\r\n AND COMPANY_CODE='" + SqlQuote(item.sCompanyCode) + "'\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')\r\n " + (item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
            if (item.IsMcoVersion)
            {
                sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME \r\n FROM IRAS_HIRED I, EMPLOYEE, EMPMISC, EMPSERV  WHERE I.IRYEAR =  '" + SqlQuote(item.sYear) + "'  AND I.EMP_NO = EMPLOYEE.EMP_NO \r\n AND EMPLOYEE.EMP_NO <> ''" + item.sXquery + item.sUquery + "\r\n AND EMPSERV.COMPANY ='" + SqlQuote(item.sCompanyCode) + "'\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n AND EMPSERV.PERIOD BETWEEN '" + SqlQuote(item.sFromPeriod) + "' and '" + SqlQuote(item.sToPeriod) + "' \r\n AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') \r\n " + (item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + "\r\n GROUP BY I.EMP_NO,I.HIRED_DATE,EMPLOYEE.EMP_NAME ";
            }

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtHiredEmp);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Appended rows are numbered from count + 1 until the renumbering below resets
                // them to 0 through n-1.
                int nRowNo = dt.Rows.Count;
                if (dt == null || dt.Rows.Count == 0)
                {

                    DataColumn rowNo = new DataColumn("ROWNO", typeof(long));
                    DataColumn empNo = new DataColumn("EMP_NO", typeof(string));
                    DataColumn empName = new DataColumn("EMP_NAME", typeof(string));
                    dt.Columns.Add(rowNo);
                    dt.Columns.Add(empNo);
                    dt.Columns.Add(empName);
                }


                if (dtHiredEmp != null && dtHiredEmp.Rows.Count > 0)
                {
                    bool bIsChange = false;

                    foreach (DataRow dr in dtHiredEmp.Rows)
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Matches on the trimmed EMP_NO; the main query's RTRIM makes the
                            // stored numbers comparable.
                            DataRow[] dtRowCheck = dt.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim() + "'");
                            if (dtRowCheck == null || dtRowCheck.Length == 0)
                            {
                                if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                                {
                                    // A hired year later than item.sYear is skipped; the same year
                                    // or earlier is added.
                                    if (!(Convert.ToDateTime(dr["HIRED_DATE"]).Year > Convert.ToInt32(item.sYear)))
                                    {
                                        DataRow newRow = dt.NewRow();
                                        nRowNo = nRowNo + 1;
                                        newRow["ROWNO"] = nRowNo;
                                        newRow["EMP_NO"] = dr["EMP_NO"];
                                        newRow["EMP_NAME"] = dr["EMP_NAME"];
                                        dt.Rows.Add(newRow);
                                        bIsChange = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                            {
                                if (!(Convert.ToDateTime(dr["HIRED_DATE"]).Year > Convert.ToInt32(item.sYear)))
                                {
                                    DataRow newRow = dt.NewRow();
                                    nRowNo = nRowNo + 1;
                                    newRow["ROWNO"] = nRowNo;
                                    newRow["EMP_NO"] = dr["EMP_NO"];
                                    newRow["EMP_NAME"] = dr["EMP_NAME"];
                                    dt.Rows.Add(newRow);
                                    bIsChange = true;
                                }
                            }
                        }
                    }

                    // Renumbers only when a hired row was actually added, so an unchanged list
                    // keeps the ROWNO values from ROW_NUMBER.
                    if ((dt != null && dt.Rows.Count > 0) && bIsChange)
                    {
                        dt.DefaultView.Sort = "EMP_NO ASC";
                        dt = dt.DefaultView.ToTable();

                        int i = -1;
                        foreach (DataRow drTemp in dt.Rows)
                        {
                            i = i + 1;
                            drTemp["ROWNO"] = i;
                        }
                    }
                }
            }
            // The same gate as in GetAppendix8BEmployees controls whether multi-company rows are
            // merged.
            if ((item.IsMcoVersion) &&
                (item.UDEditEmpNo == string.Empty) &&
                ((item.sBatchIndicator == "O") ||
                (item.UDRecordType == "ADJ") ||
                (item.UDRecordType == "A8B")))
            {
                DataTable dtPreEmployee = new DataTable();
                bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtPreEmployee);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                if (dtPreEmployee != null && dtPreEmployee.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPreEmployee.Rows.Count; i++)
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // An existing row with the incoming EMP_NO is deleted and committed,
                            // so the incoming row replaces it.
                            if (dt.Select("EMP_NO='" + dtPreEmployee.Rows[i]["EMP_NO"]?.ToString() + "'").Length > 0)
                            {
                                dt.Select("EMP_NO='" + dtPreEmployee.Rows[i]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                dt.AcceptChanges();
                            }
                        }
                        if (dt.Rows.Count == 0)
                        {
                            dt = dtPreEmployee.Clone();
                        }
                        DataRow newRow = dt.NewRow();
                        newRow["EMP_NO"] = dtPreEmployee.Rows[i]["EMP_NO"];
                        newRow["EMP_NAME"] = dtPreEmployee.Rows[i]["EMP_NAME"];
                        // New rows continue from the last row's ROWNO, or start at 1 in an empty
                        // table.
                        if (dt.Rows.Count == 0)
                            newRow["ROWNO"] = 1;
                        else
                            newRow["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                        dt.Rows.Add(newRow);

                    }
                    // The final order follows SORTBY, and ROWNO keeps the values assigned during
                    // the merge.
                    dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                    dt = dt.DefaultView.ToTable();
                }
            }
            return bResult;
        }
        /// <summary>
        /// Builds a SELECT column list: each name becomes Query.Decrypt's text for it followed by
        /// the name itself as an alias. For example, ("EMP_NAME", "NRIC") yields "&lt;expr&gt;
        /// EMP_NAME,&lt;expr&gt; NRIC", so readers of the result still find the columns under their
        /// original names.
        /// </summary>
        public static string SetColumnsEncryptionSql(params string[] columns)
        {
            return string.Join(",", columns.Select(column => Query.Decrypt(column, PayrollSession.IsEncrypt) + " " + column).ToArray());
        }
        
    }
    /// <summary>
    /// Plain property holder for an employee number and name with no logic of its own.
    /// </summary>
    public class EMPCODELIST
    {
        private string _EMPNO;
        private string _EMPNAME;
        public string EMPNO
        {
            get { return _EMPNO; }
            set { _EMPNO = value; }
        }
        public string EMPNAME
        {
            get { return _EMPNAME; }
            set { _EMPNAME = value; }
        }
        // whether the employee is the one the page had selected (the PCB history page's list)
        public bool isSelected { get; set; }
    } 
}
