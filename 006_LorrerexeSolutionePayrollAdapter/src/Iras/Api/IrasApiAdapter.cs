/*
 * Reads and maintains the database records behind IRAS API submissions. These are header rows in
 * IRASAPI, per-employee rows in IRASAPI_DTL, summary rows in API_SUMMARY_DTL, a run log in
 * IRASAPI_LOG, and the employee lists that feed a submission. Each method builds SQL text and runs
 * it on the DbConnect passed in, inside its current transaction dbTrans. A non-empty dbconn.ErrMsg
 * counts as failure, and methods then throw, return an empty or null table, or return false with
 * ErrMsg copied. GetAllEmployee and GetAmendmentEmployeeIr8AAdjustment both merge rows from
 * GetMultiCompanyEmployee into their lists. Cancelling a submission marks each detail row inactive
 * and then resets the three form tables, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Api
{
    /// <summary>
    /// Adapter whose list-building methods work through the shared sSQL, bResult and ErrMsg members
    /// and the HaveRevisionQuery helper; the bool-returning methods report failure through ErrMsg
    /// rather than by throwing.
    /// </summary>
    public class IrasApiAdapter : AbstractAdapter
    {
        /// <summary>
        /// Parameter set for the query in progress; every method that uses it assigns a new
        /// dictionary before its query runs, and several reset it to null in finally, so values do
        /// not carry over between calls on the same instance.
        /// </summary>
        private Dictionary<string, object> param = null;
        /// <summary>
        /// Table names for this adapter; the SQL in the methods below writes the same names as
        /// literals, so renaming a table means changing both places.
        /// </summary>
        public const string tablename_header = "IRASAPI";
        public const string tablename_detail = "IRASAPI_DTL";
        public const string tablename_setup = "IRASAPI_SETUP";
        public const string tablename_apisummary = "API_SUMMARY_DTL";
        public const string tablename_irasApiLog = "IRASAPI_LOG";

        /// <summary>
        /// Removes every unsubmitted header (SUB_STATUS other than 'Y') for the given user, year,
        /// RCB_NO, document indicator and revision, together with its IRASAPI_DTL and
        /// API_SUMMARY_DTL rows. Submitted headers are left untouched. All statements run on
        /// dbconn.dbTrans, so committing or rolling back is up to the caller.
        /// </summary>
        public void DeleteAllIfNotSubmitted(IrasApi obj, DbConnect dbconn)
        {
            // The RECORDIDs are read before the header delete because the child tables are matched
            // by RECORDID, and once the headers are gone those ids can no longer be found.
            string query = "SELECT RECORDID FROM IRASAPI WHERE " +
                  "[USERID] = @USERID " +
                 "AND YEAR=@YEAR " +
               "AND RCB_NO=@RCB_NO " +
                    "AND SUB_STATUS <> 'Y' " +
                    "AND DOCUMENT_IND=@DOCUMENT_IND " +
                     "AND REVISION=@REVISION";
            DataTable dt = new DataTable();

            try
            {


                // Every '@' in the text is replaced with the connection's parameter prefix, and
                // the dictionary keys are built with the same prefix, so the names line up for any
                // prefix; with prefix ':' the text holds :YEAR and the key is :YEAR.
                query = query.Replace("@", dbconn.ParamSyntax);
                // This one dictionary is passed to the select, the header delete and both child
                // deletes; the child deletes reference none of its names.
                this.param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "RCB_NO", obj.RCB_NO },
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND },
                    { dbconn.ParamSyntax + "BATCH", obj.BATCH },
                    { dbconn.ParamSyntax + "REVISION", obj.REVISION },

                };


                dbconn.FillTable(query, dbconn.dbTrans, ref dt, this.param);


                // Failure is detected by the ErrMsg text rather than a return value, and it
                // becomes an exception before any delete runs.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Delete IRASAPI
                query = "DELETE " +
                            "FROM IRASAPI " +
                            "WHERE [USERID] = @USERID " +
                                "AND YEAR=@YEAR " +
                                "AND RCB_NO=@RCB_NO " +
                                "AND SUB_STATUS <> 'Y' " +
                                 "AND DOCUMENT_IND=@DOCUMENT_IND " +
                                 "AND REVISION=@REVISION";
                // Deletes the same header rows the select found, using identical conditions.
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Joins the collected ids into a comma list for the IN clauses; rows with RECORDID
                // 12 and 15 give "12,15". RECORDID is read as int.
                string recordid = string.Join(",", dt.AsEnumerable().Select(x => x.Field<int>("RECORDID").ToString().Trim()).ToArray());

                // With no unsubmitted headers the list is empty and both child deletes are
                // skipped, since "IN ()" would not be valid SQL.
                if (recordid != string.Empty)
                {

                    // Delete IRASAPI_DTL

                    query = "DELETE FROM IRASAPI_DTL WHERE RECORDID IN (" + recordid + ")";
                    // Removes the per-employee detail rows that belonged to the deleted headers.
                    dbconn.ExecuteNonQuery(query, dbconn.dbTrans, this.param);

                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }

                    // Delete API_SUMMARY_DTL

                    query = "DELETE " +
                            "FROM API_SUMMARY_DTL " +
                            "WHERE RECORDID IN (" + recordid + ")";
                    // Removes the summary rows that belonged to the deleted headers.
                    dbconn.ExecuteNonQuery(query, dbconn.dbTrans, this.param);

                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }

                dt.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the shared parameter set whether the method finished or threw.
                this.param = null;
            }
        }

        /// <summary>
        /// Lists employees with more than one IR8A_ADJ row of TYPE 'C' for the given year, batch
        /// indicator, revision filter and company. With none it returns an empty builder; otherwise
        /// it returns a heading followed by one "Employee No:" line per duplicated employee, each
        /// ending in CRLF.
        /// </summary>
        public StringBuilder CheckDuplicateAdjustment(CommonClass item, ref DbConnect dbconn)
        {
            // sEmployeeList sits inside a single pair of quotes in IN('...'), so one code E1 gives
            // IN('E1'), and several codes match only when the list already carries the separators,
            // as in E1','E2. HaveRevisionQuery supplies the revision condition text for the batch
            // indicator.
            string sql = $"SELECT EMPCODE,  COUNT(EMPCODE) AS NOOFREC " +
                        $"\r\n FROM IR8A_ADJ " +
                        $"\r\n WHERE[TYPE] = 'C' " +
                        $"\r\n AND IRYEAR = '{item.sYear}' " +
                        $"\r\n AND BATCH_IND = '{item.sBatchIndicator}' " +
                        $"\r\n {HaveRevisionQuery(item.sBatchIndicator, item.iRevision)}" +
                        $"\r\n AND EMPCODE IN('{item.sEmployeeList}') " +
                        $"\r\n AND COMPANYCODE = '{item.sCompanyCode}'";

            // Grouping by employee with HAVING COUNT(*) > 1 keeps only employees that appear at
            // least twice under these filters.
            sql += $"\r\n GROUP BY EMPCODE " +
                   "\r\n HAVING COUNT(*) > 1 ";


            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            StringBuilder returnString = new StringBuilder();

            // Each returned row is one duplicated employee; the NOOFREC count is not used in the
            // message.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    returnString.Append("Employee No: " + dr["EMPCODE"].ToString().Trim() + "\r\n");
                }
            }

            // The heading is added only after at least one employee line was written, so a result
            // with no duplicates stays an empty builder that callers can test by Length.
            if (returnString.Length > 0)
                returnString.Insert(0, "Duplicate Records found in IR8A Adjustment\r\n------------------------------------\r\n");

            return returnString;
        }

        /// <summary>
        /// Builds the employee list for a form in dt, with columns ROWNO, EMP_NO and EMP_NAME, and
        /// returns false with ErrMsg set when a query fails. It combines three sources: employees
        /// serving the company in the period range, employees from IRAS_HIRED for the year that the
        /// first query missed, and, for new lists in batch O, ADJ or A8B mode, employees from
        /// GetMultiCompanyEmployee. The item is changed in place: sUquery, sWquery,
        /// IsExcludeIr21Emp and SORTBY are rewritten before querying.
        /// </summary>
        public bool GetAllEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {

            // sUquery takes the session query unless sIsQuery is "N". sWquery is filled only when
            // sIsWageHIde is "Q", and then drives the NOT IN sub-selects that drop those
            // employees.
            item.sUquery = PayrollSession.UQuery;
            item.sWquery = string.Empty;
            item.sUquery = PayrollSession.sIsQuery == "N" ? "" : PayrollSession.UQuery;
            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            // Any record type turns off IR21 exclusion, so the IR21 filters here and in
            // GetMultiCompanyEmployee apply only when UDRecordType is empty.
            if (item.UDRecordType != "") item.IsExcludeIr21Emp = false;
            // SORTBY ends as either EMP_NAME or EMP_NO; any other value becomes EMP_NO, and it
            // decides the final sort after the multi-company merge.
            if (item.SORTBY != "EMP_NAME") item.SORTBY = "EMP_NO";

            string sCompanyQuery = string.Empty;

            // The session filter is written against EMPLOYEE company columns, but the main query
            // takes the company from EMPSERV, so those column names are swapped to
            // EMPSERV.COMPANY.
            if (!string.IsNullOrEmpty(item.sUquery))
                sCompanyQuery = item.sUquery.Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY").Replace("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY");

            dt = new DataTable();
            // Main query: employees with EMPSERV rows for the company between sFromPeriod and
            // sToPeriod whose LAST_PAYMENT_DATE is on or after dFromDate, null, or the fixed
            // literal date in the text. ROWNO is ROW_NUMBER()-1, so numbering starts at 0. For A8B
            // in batch A or R, APPD8B is added to the FROM list.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME" +
                $"\r\n FROM EMPLOYEE,EMPMISC,EMPSERV {((item.UDRecordType == "A8B" && (item.sBatchIndicator == "A" || item.sBatchIndicator == "R")) ? ",APPD8B" : "")}" +

                $"\r\n WHERE EMPLOYEE.EMP_NO<>'' {item.sXquery} " +
                $" {sCompanyQuery} " +
                $"\r\n {(item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "")}" +
                $"\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO " +
                $"and EMPSERV.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}' AND EMPSERV.COMPANY = '{item.sCompanyCode}'" +
                $"\r\n AND ((LAST_PAYMENT_DATE >= '{item.dFromDate.ToString("MM-dd-yyyy")}'" +
                $"\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            // Drops employees marked in EMPMISC.IR21; a value of '0', null or empty counts as not
            // marked.
            if (item.IsExcludeIr21Emp)
            {
                sSQL += $"\r\n AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }

            // HIRED_DATE must fall before 1 January of the next year: sYear Y is parsed with
            // Convert.ToInt32 and written as (Y+1)-01-01, so a non-numeric sYear throws here. The
            // record type chooses an extra filter. A8A excludes employees already in IRDX8A for
            // the year, batch and company. ADJ in batch A or O excludes those already in IR8A_ADJ,
            // while other ADJ batches keep only employees with some IR8A_ADJ row for the year. A8B
            // excludes those already in APPD8B for the batch and revision. In each exclusion
            // UDEditEmpNo is exempt.
            sSQL +=
                  $"\r\n AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01'" +
                  $"\r\n {(item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ")}" +

                  $"\r\n  AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY='{item.sCompanyCode}' AND EMPSERV.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}')" +
                   (item.UDRecordType == "A8A" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE   EMPCODE NOT IN ('" + item.UDEditEmpNo + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : item.UDRecordType == "ADJ" ?
                   ((item.sBatchIndicator == "A" || item.sBatchIndicator == "O") ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE   EMPCODE NOT IN ('" + item.UDEditEmpNo + "') AND [IRYEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : " AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM IR8A_ADJ WHERE [IRYEAR]='" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "' GROUP BY EMPCODE HAVING COUNT(DISTINCT BATCH_IND)>=1)") : "") +
                   $"\r\n" + (item.UDRecordType == "A8B" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD8B WHERE EMP_NO NOT IN  ('" + item.UDEditEmpNo + "') AND [YEAR] = '" + item.sYear + "' AND REC_ID='" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")" : "");
            // When editing (IsAddNew false) with an employee given, the list narrows to that one
            // employee.
            if (item.IsAddNew == false)
                sSQL += (item.UDEditEmpNo != String.Empty ? " AND EMPLOYEE.EMP_NO = '" + item.UDEditEmpNo + "'" : "");
            // In A8B batch A mode, APPD8B is joined on employee and year and limited to REC_ID 'O'
            // or empty, so only employees with such an APPD8B row remain.
            sSQL += (item.UDRecordType == "A8B" && item.sBatchIndicator == "A" ? "  AND APPD8B.EMP_NO= EMPLOYEE.EMP_NO AND APPD8B.YEAR=  '" + item.sYear + "' AND (APPD8B.REC_ID = 'O' OR ISNULL(APPD8B.REC_ID,'')='')" : "");
            // Grouping collapses the one-row-per-EMPSERV-period join into a single row per
            // employee.
            sSQL += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME" +
                $"\r\n ORDER BY EMPLOYEE.EMP_NO";
            // OpenTable stores the result in DbConn.dbDataSet under "ucTempEmp". dt takes that
            // table only when it has rows, so dt then refers to the DataSet's own table and the
            // edits below also change it.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp");

            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["ucTempEmp"] != null && DbConn.dbDataSet.Tables["ucTempEmp"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["ucTempEmp"];
            }

            DataTable dt1 = new DataTable();

            // Second query: employees recorded in IRAS_HIRED for the year who serve the company in
            // the period range, are not IR21-marked and are not hidden by sWquery. Unlike the main
            // query, it applies no last-payment or hire-date filter in SQL and uses sUquery
            // without the column swap.
            sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME" +
              $"\r\n FROM IRAS_HIRED I, EMPLOYEE, EMPMISC, EMPSERV  WHERE I.IRYEAR =  '" + item.sYear + "' " +
                $" AND I.EMP_NO = EMPLOYEE.EMP_NO" +
              $"\r\n AND EMPLOYEE.EMP_NO <> ''" + item.sXquery + item.sUquery + "" +
               $"\r\n AND EMPSERV.COMPANY ='{item.sCompanyCode}'" +
              $"\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO" +
              $"\r\n AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO" +
              $"\r\n AND EMPSERV.PERIOD BETWEEN '{item.sFromPeriod}' and '{item.sToPeriod}'" +
              $"\r\n AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')" +
               $"\r\n {(item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "")}" +
              $"\r\n GROUP BY I.EMP_NO,I.HIRED_DATE,EMPLOYEE.EMP_NAME ";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt1);

            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // count starts at the number of rows found. Those rows are numbered from 0, so the
            // first appended row gets count+1: with 3 rows (0 to 2) the next ROWNO is 4. The
            // renumbering further down closes that gap.
            int count = dt.Rows.Count;

            // When the main query returned nothing, dt is still the blank table created above with
            // no columns, so the three expected columns are added before rows can be appended.
            if (dt == null || dt.Rows.Count == 0)
            {
                DataColumn dcRowNo = new DataColumn("ROWNO", typeof(System.Int64));
                DataColumn dcEmpNo = new DataColumn("EMP_NO", typeof(System.String));
                DataColumn dcEmpName = new DataColumn("EMP_NAME", typeof(System.String));
                dt.Columns.Add(dcRowNo);
                dt.Columns.Add(dcEmpNo);
                dt.Columns.Add(dcEmpName);

            }

            if (dt1 != null && dt1.Rows.Count > 0)
            {
                bool isHasRows = false;
                foreach (DataRow dr in dt1.Rows)
                {
                    // If dt already has rows, an IRAS_HIRED employee is appended only when its
                    // EMP_NO is not yet listed; otherwise every qualifying row is appended.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow[] foundRow = dt.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim() + "'");

                        //      EMP_NO(s) that does not found in the temp list            
                        if (foundRow == null || foundRow.Length == 0)
                        {
                            //      check if the year of HIRED_DATE is greater than sYear
                            if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()) && !(Convert.ToDateTime(dr["HIRED_DATE"]).Year > Convert.ToInt32(item.sYear)))
                            {
                                // Reached only for a non-empty HIRED_DATE whose year is not later
                                // than sYear; a hire in year Y+1 is skipped for sYear Y. The new
                                // row takes the next count value as a temporary ROWNO.
                                DataRow EmpRow = dt.NewRow();
                                count += 1;

                                EmpRow["ROWNO"] = count;
                                EmpRow["EMP_NO"] = dr["EMP_NO"];
                                EmpRow["EMP_NAME"] = dr["EMP_NAME"];

                                dt.Rows.Add(EmpRow);
                                isHasRows = true;
                            }
                        }
                    }
                    else
                    {
                        // Same hire-year check as above, for the case where the main list is
                        // empty.
                        if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()) && !(Convert.ToDateTime(dr["HIRED_DATE"]).Year > Convert.ToInt32(item.sYear)))
                        {
                            DataRow EmpRow = dt.NewRow();
                            count += 1;

                            EmpRow["ROWNO"] = count;
                            EmpRow["EMP_NO"] = dr["EMP_NO"];
                            EmpRow["EMP_NAME"] = dr["EMP_NAME"];

                            dt.Rows.Add(EmpRow);
                            isHasRows = true;
                        }
                    }

                }

                // Only when something was appended is the list re-sorted by EMP_NO and ROWNO
                // rewritten as 0, 1, 2, ... with no gaps. ToTable yields a new table, so dt no
                // longer refers to the DataSet's ucTempEmp table.
                if (dt != null && dt.Rows.Count > 0 && isHasRows)
                {
                    dt.DefaultView.Sort = "EMP_NO ASC";
                    dt = dt.DefaultView.ToTable();

                    int no = -1;
                    foreach (DataRow dr in dt.Rows)
                    {
                        no += 1;
                        dr["ROWNO"] = no;
                    }
                }
            }

            // Multi-company employees are merged only into a new list (no UDEditEmpNo), and only
            // in batch O, ADJ or A8B mode.
            if (((item.UDEditEmpNo == string.Empty && item.sBatchIndicator == "O") || (item.UDEditEmpNo == string.Empty && item.UDRecordType == "ADJ")
                || (item.UDEditEmpNo == string.Empty && item.UDRecordType == "A8B")))
            {
                DataTable dt3 = new DataTable();

                // If GetMultiCompanyEmployee returns false, the connection's ErrMsg is copied and
                // false is returned.
                bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dt3);

                if (bResult == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                if (dt3 != null && dt3.Rows.Count > 0)
                {
                    // Each multi-company employee replaces any existing row with the same EMP_NO:
                    // the old row is deleted and accepted, and a new row is appended at the end.
                    for (int i = 0; i < dt3.Rows.Count; i++)
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (dt.Select("EMP_NO='" + dt3.Rows[i]["EMP_NO"]?.ToString() + "'").Length > 0)
                            {
                                dt.Select("EMP_NO='" + dt3.Rows[i]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                dt.AcceptChanges();
                            }
                        }

                        // If the list is empty at this point, dt takes dt3's schema, so the result
                        // also carries dt3's department and cost-centre columns, left empty for
                        // these rows.
                        if (dt.Rows.Count == 0)
                        {
                            dt = dt3.Clone();
                        }
                        DataRow EmpRow = dt.NewRow();
                        EmpRow["EMP_NO"] = dt3.Rows[i]["EMP_NO"];
                        EmpRow["EMP_NAME"] = dt3.Rows[i]["EMP_NAME"];
                        // An empty list starts at ROWNO 1; otherwise the new row takes the last
                        // row's ROWNO plus one, so a last ROWNO of 7 gives 8.
                        if (dt.Rows.Count == 0)
                        {
                            EmpRow["ROWNO"] = 1;
                        }
                        else
                        {
                            EmpRow["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                        }
                        dt.Rows.Add(EmpRow);
                    }

                    // The final order follows SORTBY. ROWNO is not rewritten here, so after this
                    // sort it keeps the values assigned while appending.
                    dt.DefaultView.Sort = (item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC");
                    dt = dt.DefaultView.ToTable();
                }
            }
            return bResult;
        }
        /// <summary>
        /// Loads employees with P_HTRX transactions for the company in the period range into dt,
        /// with department and cost-centre codes and descriptions. It also stores the table in
        /// DbConn.dbDataSet as "dt_mco_version", and returns false with ErrMsg set when a query
        /// fails.
        /// </summary>
        private bool GetMultiCompanyEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();
            dt.TableName = "dt_mco_version";
            DataTable dtIre21 = new DataTable();
            // Descriptions come from CODE rows with CATEGORY 'DEP' and 'CST'; EMP_NO and names are
            // right-trimmed, and ROWNO starts at 0.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO,RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME," +
                $"DEPARTMENT_CODE,COST_CENTRE_CODE,\r\n (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY ='DEP')DEPARTMENT_DESC, \r\n " +
                $"(SELECT  RTRIM([DESC]) FROM CODE " +
                $"WHERE CODE = EMPLOYEE.COST_CENTRE_CODE AND CATEGORY ='CST')COSTCTR_DESC \r\n " +
                $" FROM EMPLOYEE WHERE EMP_NO IN ( \r\n " +
                $" SELECT DISTINCT EMPCODE \r\n " +
                $" FROM P_HTRX \r\n " +
                $" WHERE PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' \r\n " +
                $" AND COMPANY = '" + item.sCompanyCode + "' )\r\n " +
                $" AND EMP_NO<>'' " + item.sXquery + item.sUquery;
            // The record-type exclusions follow GetAllEmployee, with UDEditEmpNo exempt. The A8B
            // exclusion here has no REC_ID or revision condition, and only ADJ applies the sWquery
            // exclusion.
            if (item.UDRecordType == "A8A")
                sSQL += " AND EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE  EMPCODE NOT IN ('" + item.UDEditEmpNo + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')";
            if (item.UDRecordType == "ADJ")
            {
                sSQL += " AND EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE  EMPCODE NOT IN ('" + item.UDEditEmpNo + "') AND [IRYEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')";
                sSQL += (item.sWquery.ToString() != string.Empty ? " AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
            }
            if (item.UDRecordType == "A8B")
                sSQL += " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD8B WHERE EMP_NO NOT IN  ('" + item.UDEditEmpNo + "') AND [YEAR] = '" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "')";
            // IsVolOnly keeps only employees with a non-zero employee or employer voluntary fund
            // value.
            sSQL += $"{(item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ")}";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                // IR21 exclusion runs in memory. IsExcludeIr21Emp is still true here only when
                // UDRecordType is empty, since both callers clear it otherwise.
                if (item.IsExcludeIr21Emp)
                {
                    // Every EMPMISC row with IR21 '1' is fetched, across all employees, and
                    // matched against the list by EMP_NO.
                    string sqlIre21 = "SELECT EMP_NO FROM EMPMISC WHERE EMPMISC.IR21 = '1'";

                    bResult = DbConn.FillTable(sqlIre21, bWithTrans, ref dtIre21);

                    if (bResult == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }

                    if (dtIre21 != null && dtIre21.Rows.Count > 0)
                    {
                        // Matching rows are gathered first and removed afterwards, and ROWNO is
                        // then rewritten as 0, 1, 2, ... over the remaining rows.
                        List<DataRow> rows = new List<DataRow>();

                        for (int i = 0; i < dtIre21.Rows.Count; i++)
                        {
                            DataRow[] empListrow = dt.Select("EMP_NO='" + dtIre21.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                            if (empListrow.Length > 0)
                            {
                                for (int j = 0; j < empListrow.Length; j++)
                                {
                                    rows.Add(empListrow[j]);
                                }
                            }
                        }

                        if (rows.Count > 0)
                        {
                            foreach (DataRow dr in rows)
                            {
                                dt.Rows.Remove(dr);
                            }
                            dt.AcceptChanges();
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {


                                dt.Rows[i]["ROWNO"] = i;
                            }
                        }
                    }
                }
            }

            // The table is added to the DataSet on first use. Later calls merge into the stored
            // table instead, so rows from earlier calls remain there, while dt itself holds only
            // this call's rows.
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
        /// <summary>
        /// Builds, for an amendment, the list of employees who already have IR8A_ADJ rows for the
        /// year, batch indicator, revision and company. It returns false with ErrMsg set on a query
        /// failure, and in batch O it also folds in GetMultiCompanyEmployee.
        /// </summary>
        public bool GetAmendmentEmployeeIr8AAdjustment(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();
            // Same item adjustments as GetAllEmployee, except that sWquery is not touched and
            // SORTBY is used as given.
            if (item.UDRecordType != "") item.IsExcludeIr21Emp = false;
            if (PayrollSession.sIsQuery == "N")
                item.sUquery = "";
            else
                item.sUquery = PayrollSession.UQuery;

            // The last-payment and IR21 filters match GetAllEmployee; ROWNO starts at 0, and
            // grouping gives one row per employee.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME FROM EMPLOYEE, IR8A_ADJ, EMPMISC" +
                $"\r\n WHERE IR8A_ADJ.IRYEAR='" + item.sYear + "' " +
                         $" AND BATCH_IND = '" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) +
                         $" AND EMPLOYEE.EMP_NO = EMPCODE " +
                         $" AND EMPLOYEE.EMP_NO<>''  " + item.sXquery + item.sUquery + "" +
                        $"\r\n AND IR8A_ADJ.COMPANYCODE = '{item.sCompanyCode}'" +
                        $"\r\n AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO" +
                        $"\r\n AND ((LAST_PAYMENT_DATE >= '{item.dFromDate.ToString("MM-dd-yyyy")}'" +
                        $"\r\n OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            if (item.IsExcludeIr21Emp)
            {
                sSQL += $"\r\n AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }

            sSQL += $"\r\n GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME" +
                $"\r\n ORDER BY EMPLOYEE.EMP_NO";
            // The result is stored under "ucTempAmendEmp". dt refers to that DataSet table only
            // when it has rows; otherwise it stays a blank table with no columns.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempAmendEmp");
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["ucTempAmendEmp"] != null && DbConn.dbDataSet.Tables["ucTempAmendEmp"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["ucTempAmendEmp"];
            }
            if (item.sBatchIndicator == "O")
            {
                DataTable dt1 = new DataTable();

                bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dt1);

                if (bResult == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        // Same replace-and-append merge as in GetAllEmployee.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (dt.Select("EMP_NO='" + dt1.Rows[i]["EMP_NO"]?.ToString() + "'").Length > 0)
                            {
                                dt.Select("EMP_NO='" + dt1.Rows[i]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                dt.AcceptChanges();
                            }
                        }
                        // The schema is cloned only when dt has no columns, which happens when the
                        // amendment query returned nothing; a list emptied by deletions keeps its
                        // own columns.
                        if (dt.Columns.Count == 0)
                        {
                            dt = dt1.Clone();
                        }
                        DataRow EmpRow = dt.NewRow();
                        EmpRow["EMP_NO"] = dt1.Rows[i]["EMP_NO"];
                        EmpRow["EMP_NAME"] = dt1.Rows[i]["EMP_NAME"];
                        // The first row gets ROWNO 1; each later row gets the last ROWNO plus one.
                        if (dt.Rows.Count == 0)
                        {
                            EmpRow["ROWNO"] = 1;
                        }
                        else
                        {
                            EmpRow["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                        }
                        dt.Rows.Add(EmpRow);
                    }
                }
                // Only DefaultView is sorted. The rows of dt keep their order, so callers see the
                // SORTBY order only through dt.DefaultView.
                dt.DefaultView.Sort = (item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC");
            }
            return bResult;
        }

        /// <summary>
        /// Returns EMPCODE and DOCUMENTID for every active ('T') detail row under submitted ('Y')
        /// headers of the company, year, document indicator BatchInd and revision. Revision is
        /// parsed with Convert.ToInt16 before the query runs, so non-numeric text throws. Rows set
        /// to 'N' by CancelSubmittedData drop out of this result.
        /// </summary>
        public bool GetAPIProcessed(ref DbConnect DbConn, bool bWithTrans, CommonClass item, string BatchInd, string Revision, ref DataTable dt)
        {
            if (PayrollSession.sIsQuery == "N")
                item.sUquery = "";
            else
                item.sUquery = PayrollSession.UQuery;
            dt = new DataTable();
            sSQL = "SELECT D.EMPCODE,H.DOCUMENTID FROM IRASAPI H, IRASAPI_DTL D " +
                " WHERE COMPANY_CODE = '" + item.sCompanyCode + "' AND [YEAR]='" + item.sYear + "'" +
                " AND H.RECORDID = D.RECORDID AND H.SUB_STATUS = 'Y' AND H.DOCUMENT_IND='" + BatchInd + "'" + HaveRevisionQuery(BatchInd, Convert.ToInt16(Revision)) + "" +
                " AND D.ACTIVE = 'T'";
            bool re = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (re == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return re;
        }
        /// <summary>
        /// Returns every row of IRASAPI_SETUP, throwing when the connection reports an error.
        /// </summary>
        public DataTable GetAipParameter(DbConnect dbconn)
        {
            string sql = "SELECT * FROM IRASAPI_SETUP";

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);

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
        /// Returns CompanyCode and COMPANYNAME of companies with the given registration number that
        /// are linked to the country SINGAPORE. On a reported error it returns a new empty table
        /// and leaves the message in ErrMsg. On an exception it stores the message in ErrMsg and
        /// returns whatever was filled, so callers should check ErrMsg in both cases.
        /// </summary>
        public DataTable GetCompanyNameAndCode(string registrationNumber, ref DbConnect dbconn)
        {
            string query = "SELECT C.CompanyCode, C.COMPANYNAME FROM COMPANIES C,COMPANIES_COUNTRIES CC "
                + " WHERE C.RegistrationNumber=@RegistrationNumber AND C.CompanyCode=CC.CompanyCode AND CC.Country='SINGAPORE'";

            DataTable dt = new DataTable("dtcompany");

            try
            {
                query = query.Replace("@", dbconn.ParamSyntax);


                this.param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "RegistrationNumber", registrationNumber }
                };

                dbconn.FillTable(query, dbconn.dbTrans, ref dt, this.param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    return new DataTable();
                }
            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
            }

            return dt;

        }
        /// <summary>
        /// Returns header rows for the year, RCB_NO, revision and user whose DOCUMENT_IND and
        /// SUB_STATUS equal the obj values. Those two are placed as text inside IN ('...'), while
        /// the other values are bound as parameters. A reported error returns an empty table; an
        /// exception sets ErrMsg and returns the table as filled.
        /// </summary>
        public DataTable GetIrasData2026(IrasApi obj, ref DbConnect dbconn)
        {
            string query = "SELECT * FROM IRASAPI " +
                " \r\n WHERE " +
                " \r\n IRASAPI.YEAR = @Year " +
                " \r\n AND RCB_NO = @RcbNo " +
                " \r\n AND DOCUMENT_IND IN ('" + obj.DOCUMENT_IND + "')" +
                " \r\n AND REVISION = @Revision " +
                " \r\n AND USERID = @UserId" +
                " \r\n AND SUB_STATUS IN ('" + obj.SUB_STATUS + "')";
            query = query.Replace("@", dbconn.ParamSyntax);
            this.param = new Dictionary<string, object>() {

                    { dbconn.ParamSyntax + "RcbNo", obj.RCB_NO },
                    { dbconn.ParamSyntax + "Year", obj.YEAR },
                    { dbconn.ParamSyntax + "UserId", obj.USERID },
                    { dbconn.ParamSyntax + "Revision", obj.REVISION }
                };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, ref dt, this.param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    return new DataTable();
                }
            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
            }

            return dt;
        }
        /// <summary>
        /// Sums the total column of unsubmitted headers for the year, indicator, revision, RCB_NO
        /// and user into a single TOTAL_COUNT row. SQL SUM over no rows gives NULL, so TOTAL_COUNT
        /// is DBNull when nothing matches. Errors return an empty table or set ErrMsg.
        /// </summary>
        public DataTable GetEmpCount2026(IrasApi obj, ref DbConnect dbconn)
        {
            string query = @"SELECT sum(total) AS TOTAL_COUNT FROM IRASAPI where [YEAR] = @YEAR 
                            and DOCUMENT_IND = @DOCUMENT_IND and REVISION = @REVISION 
                            and RCB_NO = @RCB_NO AND USERID = @USERID AND SUB_STATUS <> 'Y'
                        ";

            DataTable dt = new DataTable();
            try
            {
                query = query.Replace("@", dbconn.ParamSyntax);
                this.param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "REVISION", obj.REVISION },
                    { dbconn.ParamSyntax + "RCB_NO", obj.RCB_NO},
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    {dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND},
                };

                dbconn.FillTable(query, dbconn.dbTrans, ref dt, this.param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    return new DataTable();
                }
            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
            }

            return dt;
        }
        /// <summary>
        /// Returns EMP_NO and HIRED_DATE of every employee whose NEW_IC equals Nric, so more than
        /// one row can come back. The local param hides the field, so the shared parameter set is
        /// not touched.
        /// </summary>
        public DataTable GetEmpNoHiredDateByIC(string Nric, ref DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {


                String sql = "SELECT EMP_NO, HIRED_DATE FROM EMPLOYEE WHERE NEW_IC =@NEW_IC";
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax+"NEW_IC",Nric }
                    };
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    return new DataTable();
                }


            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
            }
            finally { param = null; }
            return dt;

        }
        /// <summary>
        /// Returns DEPARTMENT_CODE for EmpNo, with the same error handling and local parameter set
        /// as GetEmpNoHiredDateByIC.
        /// </summary>
        public DataTable GetDepartmentCodeByEmpNo(string EmpNo, ref DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {


                String sql = "SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO =@EMP_NO";
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object> {
                    {dbconn.ParamSyntax+"EMP_NO",EmpNo }
                    };
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    return new DataTable();
                }


            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
            }
            finally { param = null; }
            return dt;

        }
        /// <summary>
        /// Returns submitted ('Y') headers with DOCUMENTID 'IRAS' for the year and user whose
        /// DOCUMENT_IND equals obj.DOCUMENT_IND, placed as text inside IN ('...'). No RCB_NO or
        /// revision condition applies. Throws on a reported error.
        /// </summary>
        public DataTable GetSubmittedData(IrasApi obj, DbConnect dbconn)
        {
            string query = "SELECT * FROM IRASAPI " +
                " \r\n WHERE " +
                " \r\n IRASAPI.YEAR = @Year " +
                " \r\n AND DOCUMENT_IND IN ('" + obj.DOCUMENT_IND + "')" +
                " \r\n AND DOCUMENTID = 'IRAS'" +
                " \r\n AND USERID = @UserId" +
                " \r\n AND SUB_STATUS = 'Y'";
            query = query.Replace("@", dbconn.ParamSyntax);
            this.param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "CompanyCode", obj.COMPANY_CODE},
                    { dbconn.ParamSyntax + "Year", obj.YEAR },
                    { dbconn.ParamSyntax + "UserId", obj.USERID }
                };

            DataTable dt = new DataTable();
            try
            {

                dbconn.FillTable(query, dbconn.dbTrans, ref dt, this.param);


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
        /// Returns the header whose RECORDID equals ID. The id is an int written into the text, so
        /// no parameters are bound. A reported error returns null rather than an empty table, while
        /// an exception sets ErrMsg and returns the empty table.
        /// </summary>
        public DataTable GetIrasApiById(int ID, ref DbConnect dbconn)
        {
            string query = "SELECT * FROM " +
                " \r\n IRASAPI WHERE" +
                " \r\n RECORDID IN(" + ID.ToString() + ")";
            query = query.Replace("@", dbconn.ParamSyntax);
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, ref dt);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
            }

            return dt;
        }
        /// <summary>
        /// Inserts one IRASAPI_LOG row built from obj.apiLog and obj.USERID and returns its new
        /// identity. SCOPE_IDENTITY in the same batch yields the identity from this insert, cast to
        /// int and written into logId by ExecuteScalar; logId stays 0 if nothing is written. Throws
        /// on a reported error and clears param afterwards.
        /// </summary>
        public int InsertApiLog(IrasApi obj, DbConnect dbconn)
        {
            int logId = 0;

            string query = "INSERT INTO IRASAPI_LOG" +
        "\r\n ([STATUS]" +
        "\r\n,[USER_ID]" +
        "\r\n,[ARGUMENT]" +
        "\r\n,[RUN_DATETIME]" +
        "\r\n,[COMPLETE_DATETIME]" +
        "\r\n,[MSG]" +
        "\r\n) " +
        "\r\n  VALUES" +
        "\r\n (@STATUS" +
        "\r\n,@USER_ID" +
        "\r\n,@ARGUMENT" +
        "\r\n,@RUN_DATETIME" +
        "\r\n,@COMPLETE_DATETIME" +
        "\r\n,@MSG" +
        "\r\n); " +
        "\r\n SELECT CAST(scope_identity() AS int);";

            query = query.Replace("@", dbconn.ParamSyntax);

            this.param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "STATUS", obj.apiLog.STATUS },
                { dbconn.ParamSyntax + "USER_ID", obj.USERID },
                { dbconn.ParamSyntax + "ARGUMENT", obj.apiLog.ARGUMENT },
                { dbconn.ParamSyntax + "RUN_DATETIME", obj.apiLog.RUN_DATETIME },
                { dbconn.ParamSyntax + "COMPLETE_DATETIME", obj.apiLog.COMPLETE_DATETIME },
                { dbconn.ParamSyntax + "MSG", obj.apiLog.MSG }
                };
            try
            {
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref logId, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { this.param = null; }

            return logId;
        }
        /// <summary>
        /// Cancels submitted employees; each tuple carries a RECORDID and an EMP_NO. Company codes
        /// sharing obj.RCB_NO as registration number are looked up once. Then, for each employee,
        /// the detail row is set inactive and the IRDX8A, IR8A_ADJ and APPD8B rows are released. A
        /// null or empty list does nothing, and any failure throws, leaving earlier updates to the
        /// caller's transaction.
        /// </summary>
        public void CancelSubmittedData(List<Tuple<int, string>> tuples, IrasApi obj, DbConnect dbconn)
        {
            try
            {
                if (tuples != null && tuples.Count > 0)
                {
                    DataTable dt = GetCompanyNameAndCode(obj.RCB_NO, ref dbconn);
                    // Company codes are read before ErrMsg is checked. On a reported error the
                    // lookup returns an empty table, so the list is empty when the check throws.
                    List<string> companyCodeList = dt.AsEnumerable().Select(r => r["CompanyCode"].ToString().Trim()).ToList();
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }

                    for (int i = 0; i < tuples.Count; i++)
                    {
                        // Calls the two-argument overload, which marks the IRASAPI_DTL row
                        // inactive.
                        CancelSubmittedData(tuples[i].Item1, tuples[i].Item2, dbconn);
                        ResetIrdx8aFormStatus(tuples[i].Item2, obj, companyCodeList, dbconn);
                        ResetIr8aAdjFormStatus(tuples[i].Item2, obj, companyCodeList, dbconn);
                        ResetAppd8bFormStatus(tuples[i].Item2, obj, dbconn);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Clears RECORDID and SUB_DATE on the employee's IRDX8A rows for the document indicator
        /// (stored as BATCH_IND), revision and year, once per company code. An empty company list
        /// updates nothing.
        /// </summary>
        public void ResetIrdx8aFormStatus(string empNo, IrasApi obj, List<string> companyCodeList, DbConnect dbconn)
        {
            string query = string.Empty;
            this.param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "EMPCODE", empNo },
                    { dbconn.ParamSyntax + "BATCH_IND", obj.DOCUMENT_IND },
                     { dbconn.ParamSyntax + "REVISION", obj.REVISION },
                      { dbconn.ParamSyntax + "YEAR", obj.YEAR }
                };

            query = "\r\n UPDATE IRDX8A " +
                        "\r\n SET " +
                            " [RECORDID]= NULL " +
                            ", [SUB_DATE] = NULL " +
                        "\r\n WHERE EMPCODE=@EMPCODE AND BATCH_IND=@BATCH_IND AND REVISION=@REVISION AND [YEAR]=@YEAR AND COMPANYCODE=@COMPANYCODE";

            query = query.Replace("@", dbconn.ParamSyntax);

            try
            {
                foreach (string companyCode in companyCodeList)
                {
                    // The COMPANYCODE entry is overwritten on each pass, so one dictionary serves
                    // every company.
                    this.param[dbconn.ParamSyntax + "COMPANYCODE"] = companyCode;
                    dbconn.ExecuteNonQuery(query, dbconn.dbTrans, this.param);

                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { this.param = null; }
        }

        /// <summary>
        /// Same release as ResetIrdx8aFormStatus, applied to IR8A_ADJ, whose year column is IRYEAR.
        /// </summary>
        public void ResetIr8aAdjFormStatus(string empNo, IrasApi obj, List<string> companyCodeList, DbConnect dbconn)
        {
            string query = string.Empty;
            this.param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "EMPCODE", empNo },
                    { dbconn.ParamSyntax + "BATCH_IND", obj.DOCUMENT_IND },
                     { dbconn.ParamSyntax + "REVISION", obj.REVISION },
                      { dbconn.ParamSyntax + "YEAR", obj.YEAR }
                };

            query = "\r\n UPDATE IR8A_ADJ " +
                        "\r\n SET " +
                            " [RECORDID]= NULL " +
                            ", [SUB_DATE] = NULL " +
                        "\r\n WHERE EMPCODE=@EMPCODE AND BATCH_IND=@BATCH_IND AND REVISION=@REVISION AND [IRYEAR]=@YEAR AND COMPANYCODE=@COMPANYCODE";

            query = query.Replace("@", dbconn.ParamSyntax);

            try
            {
                foreach (string companyCode in companyCodeList)
                {
                    this.param[dbconn.ParamSyntax + "COMPANYCODE"] = companyCode;
                    dbconn.ExecuteNonQuery(query, dbconn.dbTrans, this.param);

                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { this.param = null; }
        }
        /// <summary>
        /// Clears RECORDID and SUB_DATE on the employee's APPD8B rows. The document indicator is
        /// matched against REC_ID, and rows are selected by RCB_NO rather than company code, so one
        /// statement covers the employee.
        /// </summary>
        public void ResetAppd8bFormStatus(string empNo, IrasApi obj, DbConnect dbconn)
        {
            string query = string.Empty;
            this.param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "EMPCODE", empNo },
                    { dbconn.ParamSyntax + "BATCH_IND", obj.DOCUMENT_IND },
                     { dbconn.ParamSyntax + "REVISION", obj.REVISION },
                      { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                      { dbconn.ParamSyntax + "RCB_NO", obj.RCB_NO }
                };

            query = "\r\n UPDATE APPD8B " +
                        "\r\n SET " +
                            " [RECORDID]= NULL " +
                            ", [SUB_DATE] = NULL " +
                        "\r\n WHERE EMP_NO=@EMPCODE AND REC_ID=@BATCH_IND AND REVISION=@REVISION AND [YEAR]=@YEAR AND RCB_NO=@RCB_NO";

            query = query.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { this.param = null; }
        }
        /// <summary>
        /// Sets ACTIVE to 'N' on the IRASAPI_DTL row for EmpNo under RecordID, which removes it
        /// from GetAPIProcessed results; throws on a reported error.
        /// </summary>
        public void CancelSubmittedData(int RecordID, string EmpNo, DbConnect dbconn)
        {
            string query = "\r\n UPDATE IRASAPI_DTL" +
                        "\r\n SET " +
                            " [ACTIVE]='N'" +
                        "\r\n WHERE " +
                            " [RECORDID] = @RecordID AND EMPCODE=@EMPCODE";

            query = query.Replace("@", dbconn.ParamSyntax);
            this.param = new Dictionary<string, object>() {
                     { dbconn.ParamSyntax + "EMPCODE", EmpNo },
                    { dbconn.ParamSyntax + "RECORDID", RecordID }
                };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, this.param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { this.param = null; }
        }
        /// <summary>
        /// Returns every IRASAPI_DTL row for RECORDID. Reported errors are not turned into an empty
        /// table or an exception here, so callers must read dbconn.ErrMsg to tell a failure from an
        /// empty result.
        /// </summary>
        public DataTable GetSubmittedDetailsByRecordID(int RECORDID, ref DbConnect dbconn)
        {
            string query = "\r\n SELECT * " +
                    "\r\n FROM   IRASAPI_DTL " +
                    "\r\n WHERE  RECORDID = @RECORDID ";
            query = query.Replace("@", dbconn.ParamSyntax);
            this.param = new Dictionary<string, object>() {
                     { dbconn.ParamSyntax + "RECORDID",RECORDID }                };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, ref dt, this.param);

            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
            }

            return dt;
        }
    }
}
