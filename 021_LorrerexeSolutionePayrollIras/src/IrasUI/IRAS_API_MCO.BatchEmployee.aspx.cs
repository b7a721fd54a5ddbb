/*
 * Builds the employee lists for a tax-year submission through the IrasApiService proxy, grouped by
 * document type (IR8A, A8A, A8B, IR8S, SUPP) and cut into batches, and calls ProcessAPI once per
 * batch. The batch indicator in ddlBatchIndi picks the path. "A" and "J" read amendment data per
 * document type. Every other value reads all employees and drops those whose company record
 * differs from the selected company; with "O", employees already recorded for a document type are
 * also skipped. Before each ProcessAPI call the shared work tables and per-batch counters are
 * cleared and employee lists are written into item and the page's Api_* fields. The counters come
 * back by ref and are summed into running totals. At the end the database is closed, a success or
 * "already submitted" message is chosen, follow-up dialogs or text files may be produced, and the
 * totals are stored in Session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing.Printing;
using System.Text;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        #region "Employee List For API Submission"
        /// <summary>
        /// Runs the whole generate step for the page. It opens the database itself and closes it
        /// only on the path that reaches the end of the processing block. Every failing adapter
        /// call shows DbConn.ErrMsg and returns at once, leaving the Session totals at the "0" set
        /// near the top.
        /// </summary>
        protected void GetBatchEmployeeForAPI()
        {
            // Open Database Connection
            OpenDB();
            // To set the default Command Timeout to zero instead at 30 seconds
            DbConn.Timeout = 0;
            // The checkbox and the batch indicator are copied into item before any adapter call,
            // because each adapter call below receives item and reads its filters from it.
            item.IsExcludeIr21Emp = (chkExclude21.Checked) ? true : false;
            // The same selected value is read again later to choose the mode, so
            // item.sBatchIndicator and the branches below always agree for one request.
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;

            // Work tables passed to ProcessAPI on every batch. They are created once here and
            // emptied with Rows.Clear before each call, so the column layout is fixed for the
            // whole run.
            DataTable tblWriteFile = new DataTable();
            DataColumn _tblCol1 = new DataColumn("DATA", typeof(string));
            DataColumn _tblCol2 = new DataColumn("TOTAL", typeof(int));
            DataColumn _tblCol3 = new DataColumn("NAME", typeof(string));
            tblWriteFile.Columns.Add(_tblCol1);
            tblWriteFile.Columns.Add(_tblCol2);
            tblWriteFile.Columns.Add(_tblCol3);

            // Batching work table with EMPCODE and DOCUMENTID columns. It has the same column
            // names that the Append mode check below queries in tblBatchingCheck.
            DataTable _tblBatching = new DataTable();
            DataColumn _dataCol0 = new DataColumn("EMPCODE", typeof(string));
            DataColumn _dataCol1 = new DataColumn("ID", typeof(string));
            DataColumn _dataCol2 = new DataColumn("ACTIVE", typeof(string));
            DataColumn _dataCol3 = new DataColumn("RECORDID", typeof(string));
            DataColumn _dataCol4 = new DataColumn("DOCUMENTID", typeof(string));
            _tblBatching.Columns.Add(_dataCol0);
            _tblBatching.Columns.Add(_dataCol1);
            _tblBatching.Columns.Add(_dataCol2);
            _tblBatching.Columns.Add(_dataCol3);
            _tblBatching.Columns.Add(_dataCol4);

            // Per-batch counts, passed by ref to ProcessAPI and reset to zero before every call.
            int iTotalRecordEmailForIR8A = 0;
            int iTotalRecordEmailForA8A = 0;
            int iTotalRecordEmailForIR8S = 0;
            int iTotalRecordEmailForA8B = 0;
            int iTotalRecordEmailForSupp = 0;

            // Running totals across all batches and document types. Each one is the sum of the
            // matching per-batch count after every ProcessAPI call, and they feed the final
            // message and the Session values.
            int iTotalRecordEmailForIR8ABack = 0;
            int iTotalRecordEmailForA8ABack = 0;
            int iTotalRecordEmailForIR8SBack = 0;
            int iTotalRecordEmailForA8BBack = 0;
            int iTotalRecordEmailForSuppBack = 0;

            // Result tables, one per source query. tblEmail is reused: it holds the full IR8A or
            // all-employee list first, and is later replaced by each batch copy.
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable tblEmail = new DataTable();
            DataTable tblEmailApp = new DataTable();
            DataTable tblEmailAppAdj = new DataTable();
            DataTable tblEmail8b = new DataTable();
            DataTable tblEmail8s = new DataTable();

            string msg = string.Empty;
            string eno = string.Empty;

            // Success flags of the adapter reads. Each one is checked straight after its call, and
            // a false value ends the method.
            bool bRecordA8A = false;
            bool bRecordIR8A = false;
            bool bRecordIR8S = false;
            bool bRecordA8B = false;
            bool bRecordSupp = false;

            // Set to true when an employee is skipped in Append mode because a row already exists
            // for that document type. They are never reset between batches, so one skip anywhere
            // in the run leaves the flag on.
            bool IsexistsEmpNoA8A = false;
            bool IsexistsEmpNoA8B = false;
            bool IsexistsEmpNoIR8A = false;
            bool IsexistsEmpNoIR8S = false;
            bool IsexistsEmpNoSupp = false;

            // One proxy instance serves both the table splitting and the batch deletion calls
            // below.
            IrasApiService.IrasApiBALClient proxyAPI = new IrasApiService.IrasApiBALClient();
            List<DataTable> listEmailIR8ARecord = new List<DataTable>();
            List<DataTable> listEmailA8ARecord = new List<DataTable>();
            List<DataTable> listEmailIR8SRecord = new List<DataTable>();
            List<DataTable> listEmailA8BRecord = new List<DataTable>();
            // Carries company, year, user and indicator for DeleteBatchBeforeInsert. It is filled
            // just before that call in either mode.
            IrasApi irasAPI = new IrasApi();
            // The token is fetched once and reused for every proxy call in this run.
            AccessToken accessToken = GetAccessToken();

            // Totals are reset at the start, so any early return leaves "0" rather than figures
            // from an earlier run in the same session.
            Session["total_ir8a"] = "0";
            Session["total_a8a"] = "0";
            Session["total_8s"] = "0";
            Session["total_8asupp"] = "0";
            Session["total_8b"] = "0";
            // Cleared so that the MessageDialog popup near the end opens only if this run sets the
            // value again.
            Session["sb_residence_value"] = null;

            // Summary table handed to ProcessAPI. Its columns are typed (decimal amounts, int
            // RECORDID, DateTime dates), so rows added to it must match these types.
            DataTable tblSummary = new DataTable("dtSummary");
            DataColumn IDTYPE = new DataColumn("IDTYPE", typeof(string));
            DataColumn EMP_NO = new DataColumn("EMP_NO", typeof(string)); ;
            DataColumn SALARY = new DataColumn("SALARY", typeof(decimal)); ;
            DataColumn BONUS = new DataColumn("BONUS", typeof(decimal)); ;
            DataColumn DIRECTORFEE = new DataColumn("DIRECTORFEE", typeof(decimal)); ;
            DataColumn OTHERS = new DataColumn("OTHERS", typeof(decimal));
            DataColumn CPF = new DataColumn("CPF", typeof(decimal));
            DataColumn DONATION = new DataColumn("DONATION", typeof(decimal));
            DataColumn MBF = new DataColumn("MBF", typeof(decimal));
            DataColumn IR8S = new DataColumn("IR8S", typeof(string));
            DataColumn A8A = new DataColumn("A8A", typeof(string));
            DataColumn IR8B = new DataColumn("IR8B", typeof(string));
            DataColumn RECORDID = new DataColumn("RECORDID", typeof(int));
            DataColumn HIRED_DATE = new DataColumn("HIRED_DATE", typeof(DateTime));
            DataColumn TERMINATION_DATE = new DataColumn("TERMINATION_DATE", typeof(DateTime));
            DataColumn PROFIT = new DataColumn("PROFIT", typeof(decimal));
            DataColumn OTHERS_ITEM_1 = new DataColumn("OTHERS_ITEM_1", typeof(decimal));
            DataColumn OTHERS_ITEM_2 = new DataColumn("OTHERS_ITEM_2", typeof(decimal));
            DataColumn OTHERS_ITEM_3 = new DataColumn("OTHERS_ITEM_3", typeof(decimal));
            DataColumn OTHERS_ITEM_4 = new DataColumn("OTHERS_ITEM_4", typeof(decimal));
            DataColumn OTHERS_ITEM_5 = new DataColumn("OTHERS_ITEM_5", typeof(decimal));
            DataColumn OTHERS_ITEM_6 = new DataColumn("OTHERS_ITEM_6", typeof(decimal));
            DataColumn OTHERS_ITEM_7 = new DataColumn("OTHERS_ITEM_7", typeof(decimal));
            DataColumn OTHERS_ITEM_8 = new DataColumn("OTHERS_ITEM_8", typeof(decimal));
            DataColumn OTHERS_ITEM_9 = new DataColumn("OTHERS_ITEM_9", typeof(decimal));

            tblSummary.Columns.Add(IDTYPE);
            tblSummary.Columns.Add(EMP_NO);
            tblSummary.Columns.Add(SALARY);
            tblSummary.Columns.Add(BONUS);
            tblSummary.Columns.Add(DIRECTORFEE);
            tblSummary.Columns.Add(OTHERS);
            tblSummary.Columns.Add(CPF);
            tblSummary.Columns.Add(DONATION);
            tblSummary.Columns.Add(MBF);
            tblSummary.Columns.Add(IR8S);
            tblSummary.Columns.Add(A8A);
            tblSummary.Columns.Add(IR8B);
            tblSummary.Columns.Add(RECORDID);
            tblSummary.Columns.Add(HIRED_DATE);
            tblSummary.Columns.Add(TERMINATION_DATE);
            tblSummary.Columns.Add(PROFIT);
            tblSummary.Columns.Add(OTHERS_ITEM_1);
            tblSummary.Columns.Add(OTHERS_ITEM_2);
            tblSummary.Columns.Add(OTHERS_ITEM_3);
            tblSummary.Columns.Add(OTHERS_ITEM_4);
            tblSummary.Columns.Add(OTHERS_ITEM_5);
            tblSummary.Columns.Add(OTHERS_ITEM_6);
            tblSummary.Columns.Add(OTHERS_ITEM_7);
            tblSummary.Columns.Add(OTHERS_ITEM_8);
            tblSummary.Columns.Add(OTHERS_ITEM_9);

            // initializes the table to store employees
            DataTable tblEmployee = new DataTable();
            // In Append mode the method starts with bRedirect true. Amend mode sets it to false,
            // and the final checks decide between the warning and "Completed!".
            bool bRedirect = true;

            // With no document type checked, only a warning is shown and nothing is read or sent.
            if (chkA8A.Checked == false && chkIR8A.Checked == false && chkIR8S.Checked == false && chkA8B.Checked == false && chkSupp.Checked == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select file type before generate.");
            }
            else
            {
                // tblBatchingCheck is filled only in Append mode. In every other mode it stays
                // empty, so the skip checks below never match.
                DataTable tblBatchingCheck = new DataTable();
                // Append mode reads the rows already processed for this company and year so that
                // employees already handled for a document type are left out.
                if (ddlBatchIndi.SelectedValue == "O") // Append
                {
                    // If batch indicator is Append do not remove existing record for particular document type
                    if (commonAdapter.GetAPIProcessed(ref DbConn, false, item, ddlBatchIndi.SelectedValue, ref tblBatchingCheck) == false)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        return;
                    }
                }

                // Step 1 : Get all the eligible employees
                string sTableName = string.Empty;
                // tblEmployee holds the eligible employees with their COMPANY_CODE. It is read
                // again only in the all-record branch to drop rows for other companies.
                if (commonAdapter.GetEmployeeNoByCompanyCode(ref tblEmployee, item.sCompanyCode, item.sXquery, item.sWquery, item.dFromDate, item.sYear, false, ref DbConn) == false)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;

                }
                // "A" and "J" both take the amendment path. A8B and IR8S are read only for "A",
                // while A8A depends only on its checkbox.
                if (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J") // Amended
                {
                    // sPARAM carries the indicator into the adapter queries. The all-record path
                    // sets it to "O" instead.
                    item.sPARAM = ddlBatchIndi.SelectedValue;

                    // Reads the A8A amendment list only when the A8A checkbox is set. Otherwise
                    // listEmailA8ARecord stays empty and the A8A section in Amend mode is skipped.
                    if (chkA8A.Checked == true)
                    {
                        // A false return ends the method after showing DbConn.ErrMsg. An empty
                        // result is not an error and leaves the list empty.
                        bRecordA8A = commonAdapter.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref tblEmailApp);
                        if (bRecordA8A == false) { MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg); return; }

                        if (tblEmailApp != null && tblEmailApp.Rows.Count > 0)
                        {
                            sTableName = tblEmailApp.TableName;
                            // Rows are sorted by EMP_NAME so that batches come out in name order.
                            // CopyToDataTable throws on an empty sequence, which the row count
                            // check above prevents. It also creates a new table without the old
                            // name, so the name is saved before the sort and put back after it.
                            tblEmailApp = tblEmailApp.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                            tblEmailApp.TableName = sTableName;
                            // SplitTable is given the sorted table and 200, and each table in the
                            // returned list is handled as one ProcessAPI batch below.
                            listEmailA8ARecord = proxyAPI.SplitTable(tblEmailApp, 200);
                        }
                    }

                    // The IR8A adjustment list is read in both amendment modes whether or not
                    // chkIR8A is set. It also supplies the employee list built after this branch.
                    bRecordIR8A = commonAdapter.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref tblEmail);
                    if (bRecordIR8A == false) { MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg); return; }
                    if (tblEmail != null && tblEmail.Rows.Count > 0)
                    {
                        sTableName = tblEmail.TableName;
                        tblEmail = tblEmail.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                        tblEmail.TableName = sTableName;
                        listEmailIR8ARecord = proxyAPI.SplitTable(tblEmail, 200);
                    }
                    // A8B amendment data is read only for indicator "A", even when the box is
                    // checked with "J".
                    if (chkA8B.Checked == true && ddlBatchIndi.SelectedValue == "A")
                    {
                        bRecordA8B = commonAdapter.GetAppendix8BEmployees(ref DbConn, false, item, ref tblEmail8b);
                        if (bRecordA8B == false) { MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg); return; }
                        if (tblEmail8b != null && tblEmail8b.Rows.Count > 0)
                        {
                            sTableName = tblEmail8b.TableName;
                            tblEmail8b = tblEmail8b.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                            tblEmail8b.TableName = sTableName;
                            listEmailA8BRecord = proxyAPI.SplitTable(tblEmail8b, 200);
                        }
                    }

                    // IR8S follows the same rule as A8B: checkbox set and indicator "A".
                    if (chkIR8S.Checked == true && ddlBatchIndi.SelectedValue == "A")
                    {
                        bRecordIR8S = commonAdapter.GetIr8SEmployees(ref DbConn, false, item, ref tblEmail8s);
                        if (bRecordIR8S == false) { MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg); return; }
                        if (tblEmail8s != null && tblEmail8s.Rows.Count > 0)
                        {
                            sTableName = tblEmail8s.TableName;
                            tblEmail8s = tblEmail8s.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                            tblEmail8s.TableName = sTableName;
                            listEmailIR8SRecord = proxyAPI.SplitTable(tblEmail8s, 200);
                        }
                    }

                }
                else // All Record
                {
                    // The all-record path covers "O" and any other indicator that is not "A" or
                    // "J".
                    item.sPARAM = "O";
                    bRecordIR8A = commonAdapter.GetAllEmployee(ref DbConn, false, item, ref tblEmail);
                    if (bRecordIR8A == false) { MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg); return; }
                    if (tblEmail != null && tblEmail.Rows.Count > 0)
                    {
                        // Rows are collected first and removed after the loop, because removing
                        // rows from tblEmail while indexing it would shift the indexes and skip
                        // rows.
                        List<DataRow> dr8aList = new List<DataRow>();
                        for (int i = 0; i < tblEmail.Rows.Count; i++)
                        {
                            // If tblEmployee is empty, every row is collected and so all rows are
                            // removed. With no eligible employees, nothing is sent.
                            if (tblEmployee != null && tblEmployee.Rows.Count > 0)
                            {
                                DataRow[] dr8a = tblEmployee.Select("EMP_NO='" + tblEmail.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                                if (dr8a != null && dr8a.Length > 0)
                                {
                                    // A row is dropped only when its employee is found in
                                    // tblEmployee with a different company code (compared trimmed
                                    // and case-insensitively). For example, with selected company
                                    // "c01", an employee listed under "C01 " is kept and one under
                                    // "C02" is removed. An employee missing from tblEmployee is
                                    // kept.
                                    if (dr8a[0]["COMPANY_CODE"].ToString().Trim().ToLower() != item.sCompanyCode.Trim().ToLower())
                                    {
                                        dr8aList.Add(tblEmail.Rows[i]);
                                    }
                                }
                            }
                            else
                            {
                                // Empty eligible-employee table: the row is queued for removal.
                                dr8aList.Add(tblEmail.Rows[i]);
                            }
                        }
                        // Only rows collected above are removed. Rows for the selected company
                        // stay in place.
                        if (dr8aList.Count > 0)
                        {
                            // Remove the record for the employee company detail is not belong to selected company.
                            foreach (DataRow dr in dr8aList)
                            {
                                tblEmail.Rows.Remove(dr);
                            }
                        }
                        // AcceptChanges commits the removals so the table has only current rows
                        // before it is sorted and split.
                        tblEmail.AcceptChanges();
                    }

                    // After filtering the table may be empty. The count check keeps
                    // CopyToDataTable from running on no rows, and leaves listEmailIR8ARecord
                    // empty.
                    if (tblEmail != null && tblEmail.Rows.Count > 0)
                    {
                        sTableName = tblEmail.TableName;
                        tblEmail = tblEmail.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                        tblEmail.TableName = sTableName;
                        listEmailIR8ARecord = proxyAPI.SplitTable(tblEmail, 200);
                    }
                }
                // iCounter numbers the batches passed to ProcessAPI, starting at 1. Amend mode
                // restarts it for each document type.
                int iCounter = 0;
                if (tblEmail != null && tblEmail.Rows.Count > 0)
                {
                    for (int i = 0; i < tblEmail.Rows.Count; i++)
                    {
                        // msg collects codes joined by "','" and eno by ",". For E1 and E2 this
                        // gives "E1','E2','" and "E1,E2," before trimming.
                        msg = msg + tblEmail.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                        eno = eno + tblEmail.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                    }
                    // The trims remove exactly the trailing separator, three characters for msg
                    // and one for eno, so E1 and E2 give "E1','E2" and "E1,E2". The checks keep
                    // Substring from running on empty strings.
                    if (msg != string.Empty) msg = msg.Substring(0, (msg.ToString().Length - 3));
                    if (eno != string.Empty) eno = eno.Substring(0, (eno.ToString().Length - 1));

                    // The same full list is written to several item properties. Append mode keeps
                    // them for every batch. Amend mode later clears or replaces some of them per
                    // document type.
                    item.sEmployeeList = msg;
                    item.sEmp2 = msg;
                    item.sEmpAll_SP = eno;
                    item.ShareOptionEmployee = msg;
                    item.Ir8sEmployee = msg;

                }
                // Append mode: each IR8A batch is processed once, with all five document lists
                // built for that batch.
                if (ddlBatchIndi.SelectedValue == "O") //IR8A
                {
                    #region "Append Mode"

                    irasAPI.COMPANY_CODE = item.sCompanyCode;
                    irasAPI.YEAR = LoginSession.Year;
                    irasAPI.USERID = PayrollSession.sUserId;
                    irasAPI.DOCUMENT_IND = ddlBatchIndi.SelectedValue.ToString();
                    // The proxy is asked to delete batch data for this company, year, user and
                    // indicator before any new batch is processed. Amend mode makes the same call.
                    proxyAPI.DeleteBatchBeforeInsert(irasAPI, accessToken);

                    // No batches, for example when all rows were filtered out, means ProcessAPI is
                    // never called and all totals stay zero.
                    if (listEmailIR8ARecord != null && listEmailIR8ARecord.Count() > 0)
                    {
                        for (int i = 0; i < listEmailIR8ARecord.Count(); i++)
                        {
                            // tblEmail is cleared and then replaced with a copy of the current
                            // batch, so changes made to tblEmail while processing do not alter the
                            // stored split tables.
                            iCounter = iCounter + 1;
                            tblEmail.Clear();
                            tblEmail = listEmailIR8ARecord[i].Copy();


                            // The Api_* lists are fields on the page. They are emptied before each
                            // batch so that codes from the previous batch are not carried into
                            // this one.
                            Api_A8A = string.Empty;
                            Api_A8A_All = string.Empty;
                            Api_A8B = string.Empty;
                            Api_A8B_All = string.Empty;
                            Api_IR8A = string.Empty;
                            Api_IR8A_All = string.Empty;
                            Api_IR8S = string.Empty;
                            Api_IR8S_All = string.Empty;
                            Api_SUPP = string.Empty;
                            Api_SUPP_All = string.Empty;
                            // Rows are cleared but columns kept, so ProcessAPI gets the same table
                            // objects empty for each batch.
                            tblWriteFile.Rows.Clear();
                            _tblBatching.Rows.Clear();
                            tblSummary.Rows.Clear();
                            // Counters are zeroed because ProcessAPI adds to them by ref and the
                            // totals below add them after each call.
                            iTotalRecordEmailForIR8A = 0;
                            iTotalRecordEmailForA8A = 0;
                            iTotalRecordEmailForIR8S = 0;
                            iTotalRecordEmailForA8B = 0;
                            iTotalRecordEmailForSupp = 0;
                            if (tblEmail != null && tblEmail.Rows.Count > 0)
                            {
                                // Each of the five loops builds one document type's lists for this
                                // batch. An employee that already has a tblBatchingCheck row with
                                // that DOCUMENTID is skipped and the matching IsexistsEmpNo flag
                                // is set. Skips are separate per type, so an employee can be left
                                // out of A8A and still appear in IR8A.
                                for (int k = 0; k < tblEmail.Rows.Count; k++)
                                {
                                    // Do not consider employee for Appendix, it is submitted. 
                                    if (tblBatchingCheck != null && tblBatchingCheck.Rows.Count > 0)
                                    {
                                        // The filter string is built by concatenating EMP_NO
                                        // between single quotes. The DOCUMENTID value must match
                                        // exactly what GetAPIProcessed returned.
                                        DataRow[] a8aCheck = tblBatchingCheck.Select("EMPCODE = '" + tblEmail.Rows[k]["EMP_NO"].ToString() + "' AND DOCUMENTID='A8A'");
                                        if (a8aCheck != null && a8aCheck.Length > 0)
                                        {
                                            IsexistsEmpNoA8A = true;
                                            continue;
                                        }
                                    }
                                    // Two forms are kept: a comma list (E1,E2) and a
                                    // quote-separated list (E1','E2) after trimming.
                                    Api_A8A = Api_A8A + (tblEmail.Rows[k]["EMP_NO"].ToString().Trim()) + ",";
                                    Api_A8A_All = Api_A8A_All + (tblEmail.Rows[k]["EMP_NO"].ToString().Trim()) + "','";
                                }
                                // Same skip rule for A8B rows already in tblBatchingCheck.
                                for (int j = 0; j < tblEmail.Rows.Count; j++)
                                {
                                    // Do not consider employee for Appendix, it is submitted. 
                                    if (tblBatchingCheck != null && tblBatchingCheck.Rows.Count > 0)
                                    {
                                        DataRow[] a8bCheck = tblBatchingCheck.Select("EMPCODE = '" + tblEmail.Rows[j]["EMP_NO"].ToString() + "' AND DOCUMENTID='A8B'");
                                        if (a8bCheck != null && a8bCheck.Length > 0)
                                        {
                                            IsexistsEmpNoA8B = true;
                                            continue;
                                        }
                                    }
                                    Api_A8B = Api_A8B + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + ",";
                                    Api_A8B_All = Api_A8B_All + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + "','";
                                }
                                // Same skip rule for IR8A. An employee skipped here is left out of
                                // Api_IR8A but still sits in tblEmail for this batch.
                                for (int k = 0; k < tblEmail.Rows.Count; k++)
                                {
                                    // Do not consider employee for Appendix, it is submitted. 
                                    if (tblBatchingCheck != null && tblBatchingCheck.Rows.Count > 0)
                                    {
                                        DataRow[] ir8aCheck = tblBatchingCheck.Select("EMPCODE = '" + tblEmail.Rows[k]["EMP_NO"].ToString() + "' AND DOCUMENTID='IR8A'");
                                        if (ir8aCheck != null && ir8aCheck.Length > 0)
                                        {
                                            IsexistsEmpNoIR8A = true;
                                            continue;
                                        }
                                    }
                                    Api_IR8A = Api_IR8A + (tblEmail.Rows[k]["EMP_NO"].ToString().Trim()) + ",";
                                    Api_IR8A_All = Api_IR8A_All + (tblEmail.Rows[k]["EMP_NO"].ToString().Trim()) + "','";
                                }

                                // Same skip rule for IR8S.
                                for (int j = 0; j < tblEmail.Rows.Count; j++)
                                {
                                    // Do not consider employee for Appendix, it is submitted. 
                                    if (tblBatchingCheck != null && tblBatchingCheck.Rows.Count > 0)
                                    {
                                        DataRow[] ir8sCheck = tblBatchingCheck.Select("EMPCODE = '" + tblEmail.Rows[j]["EMP_NO"].ToString() + "' AND DOCUMENTID='IR8S'");
                                        if (ir8sCheck != null && ir8sCheck.Length > 0)
                                        {
                                            IsexistsEmpNoIR8S = true;
                                            continue;
                                        }
                                    }
                                    Api_IR8S = Api_IR8S + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + ",";
                                    Api_IR8S_All = Api_IR8S_All + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + "','";
                                }
                                // Same skip rule for SUPP, which has no separate source list and
                                // uses the IR8A batch rows.
                                for (int j = 0; j < tblEmail.Rows.Count; j++)
                                {
                                    // Do not consider employee for Appendix, it is submitted. 
                                    if (tblBatchingCheck != null && tblBatchingCheck.Rows.Count > 0)
                                    {
                                        DataRow[] rSupp = tblBatchingCheck.Select("EMPCODE = '" + tblEmail.Rows[j]["EMP_NO"].ToString() + "' AND DOCUMENTID='SUPP'");
                                        if (rSupp != null && rSupp.Length > 0)
                                        {
                                            IsexistsEmpNoSupp = true;
                                            continue;
                                        }
                                    }
                                    Api_SUPP = Api_SUPP + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + ",";
                                    Api_SUPP_All = Api_SUPP_All + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + "','";
                                }
                            }
                            // Each trim removes the separator left by the last append: one
                            // character for comma lists and three for "','" lists. An empty list,
                            // meaning every employee was skipped, stays empty.
                            if (Api_A8A != string.Empty) Api_A8A = Api_A8A.Substring(0, (Api_A8A.ToString().Length - 1));
                            if (Api_A8A_All != string.Empty) Api_A8A_All = Api_A8A_All.Substring(0, (Api_A8A_All.ToString().Length - 3));
                            if (Api_A8B != string.Empty) Api_A8B = Api_A8B.Substring(0, (Api_A8B.ToString().Length - 1));
                            if (Api_A8B_All != string.Empty) Api_A8B_All = Api_A8B_All.Substring(0, (Api_A8B_All.ToString().Length - 3));
                            if (Api_IR8A != string.Empty) Api_IR8A = Api_IR8A.Substring(0, (Api_IR8A.ToString().Length - 1));
                            if (Api_IR8A_All != string.Empty) Api_IR8A_All = Api_IR8A_All.Substring(0, (Api_IR8A_All.ToString().Length - 3));
                            if (Api_IR8S != string.Empty) Api_IR8S = Api_IR8S.Substring(0, (Api_IR8S.ToString().Length - 1));
                            if (Api_IR8S_All != string.Empty) Api_IR8S_All = Api_IR8S_All.Substring(0, (Api_IR8S_All.ToString().Length - 3));
                            if (Api_SUPP != string.Empty) Api_SUPP = Api_SUPP.Substring(0, (Api_SUPP.ToString().Length - 1));
                            if (Api_SUPP_All != string.Empty) Api_SUPP_All = Api_SUPP_All.Substring(0, (Api_SUPP_All.ToString().Length - 3));

                            // Only the A8A quote-separated list is copied into item here. The
                            // other Api_* lists stay in their page fields for this batch.
                            if (ddlBatchIndi.SelectedValue == "O")
                            {
                                item.AppendixEmployee = Api_A8A_All;
                            }


                            // No document type string is passed in Append mode, unlike the Amend
                            // mode calls that pass "A8A", "A8B", "IR8S" or "IR8A". The batch
                            // number is the 1-based iCounter.
                            ProcessAPI(tblSummary, tblWriteFile, _tblBatching, ref iTotalRecordEmailForA8A, ref iTotalRecordEmailForIR8A, ref iTotalRecordEmailForIR8S, ref iTotalRecordEmailForA8B, ref iTotalRecordEmailForSupp, iCounter);
                            // Per-batch counts are added to the running totals right after each
                            // call. The next batch zeroes the counters again.
                            iTotalRecordEmailForIR8ABack += iTotalRecordEmailForIR8A;
                            iTotalRecordEmailForIR8SBack += iTotalRecordEmailForIR8S;
                            iTotalRecordEmailForA8BBack += iTotalRecordEmailForA8B;
                            iTotalRecordEmailForA8ABack += iTotalRecordEmailForA8A;
                            iTotalRecordEmailForSuppBack += iTotalRecordEmailForSupp;
                        }
                    }
                    #endregion
                }
                else
                {
                    #region "Amend Mode"
                    // Amend mode starts with bRedirect false. The IsexistsEmpNo flags are set only
                    // in the Append loops, so this path always ends with "Completed!".
                    bRedirect = false;
                    irasAPI.COMPANY_CODE = item.sCompanyCode;
                    irasAPI.YEAR = LoginSession.Year;
                    irasAPI.USERID = PayrollSession.sUserId;
                    irasAPI.DOCUMENT_IND = ddlBatchIndi.SelectedValue.ToString();
                    // The same deletion call as Append mode, made once before the four sections
                    // below.
                    proxyAPI.DeleteBatchBeforeInsert(irasAPI, accessToken);
                    // Step 1 : Employee IR8A Appendix - Start
                    if (listEmailA8ARecord != null && listEmailA8ARecord.Count() > 0)
                    {
                        // Each document type numbers its batches from 1 again.
                        // item.AppendixEmployee is emptied so that with "J" the A8A batches run
                        // with an empty list.
                        iCounter = 0;
                        // The A8A section runs when listEmailA8ARecord has batches, which only
                        // happens if chkA8A was set.
                        item.AppendixEmployee = string.Empty;
                        for (int i = 0; i < listEmailA8ARecord.Count(); i++)
                        {
                            iCounter = iCounter + 1;
                            tblEmail.Clear();
                            tblEmail = listEmailA8ARecord[i].Copy();
                            tblWriteFile.Rows.Clear();
                            _tblBatching.Rows.Clear();
                            tblSummary.Rows.Clear();
                            iTotalRecordEmailForIR8A = 0;
                            iTotalRecordEmailForA8A = 0;
                            iTotalRecordEmailForIR8S = 0;
                            iTotalRecordEmailForA8B = 0;
                            iTotalRecordEmailForSupp = 0;

                            // Enhancement 11333
                            string sA8A = "";
                            // The list is built only for indicator "A". With "J"
                            // item.AppendixEmployee stays empty for every A8A batch.
                            if (chkA8A.Checked == true && ddlBatchIndi.SelectedValue == "A")
                            {
                                if (tblEmail != null && tblEmail.Rows.Count > 0)
                                {
                                    for (int i1 = 0; i1 < tblEmail.Rows.Count; i1++)
                                    {
                                        sA8A = sA8A + tblEmail.Rows[i1]["EMP_NO"].ToString().Trim() + "','";
                                    }
                                    if (sA8A != string.Empty) sA8A = sA8A.Substring(0, (sA8A.ToString().Length - 3));
                                }
                                // Each batch overwrites item.AppendixEmployee, so ProcessAPI sees
                                // only the current batch's codes, for example "E1','E2".
                                item.AppendixEmployee = sA8A;
                            }

                            // "A8A" marks this call as the appendix pass. Totals are summed the
                            // same way as in Append mode.
                            ProcessAPI(tblSummary, tblWriteFile, _tblBatching, ref iTotalRecordEmailForA8A, ref iTotalRecordEmailForIR8A, ref iTotalRecordEmailForIR8S, ref iTotalRecordEmailForA8B, ref iTotalRecordEmailForSupp, iCounter, "A8A");
                            iTotalRecordEmailForIR8ABack += iTotalRecordEmailForIR8A;
                            iTotalRecordEmailForIR8SBack += iTotalRecordEmailForIR8S;
                            iTotalRecordEmailForA8BBack += iTotalRecordEmailForA8B;
                            iTotalRecordEmailForA8ABack += iTotalRecordEmailForA8A;
                            iTotalRecordEmailForSuppBack += iTotalRecordEmailForSupp;

                        }
                    }
                    // Step 1 : Employee IR8A Appendix - End


                    // Step 1 : Employee Appendix 8B - Start
                    if (listEmailA8BRecord != null && listEmailA8BRecord.Count() > 0)
                    {
                        // A8B batches use tblEmail8b and item.ShareOptionEmployee instead of
                        // tblEmail and item.AppendixEmployee. The list is emptied first so it
                        // holds only the current batch.
                        iCounter = 0;
                        item.ShareOptionEmployee = string.Empty;
                        for (int i = 0; i < listEmailA8BRecord.Count(); i++)
                        {
                            iCounter = iCounter + 1;
                            tblEmail8b.Clear();
                            tblEmail8b = listEmailA8BRecord[i].Copy();
                            tblWriteFile.Rows.Clear();
                            _tblBatching.Rows.Clear();
                            tblSummary.Rows.Clear();
                            iTotalRecordEmailForIR8A = 0;
                            iTotalRecordEmailForA8A = 0;
                            iTotalRecordEmailForIR8S = 0;
                            iTotalRecordEmailForA8B = 0;
                            iTotalRecordEmailForSupp = 0;

                            // Enhancement 11333
                            string sA8B = "";
                            // The A8B lists can only hold data for "A", and the check here repeats
                            // that rule.
                            if (chkA8B.Checked == true && ddlBatchIndi.SelectedValue == "A")
                            {
                                if (tblEmail8b != null && tblEmail8b.Rows.Count > 0)
                                {
                                    for (int i1 = 0; i1 < tblEmail8b.Rows.Count; i1++)
                                    {
                                        sA8B = sA8B + tblEmail8b.Rows[i1]["EMP_NO"].ToString().Trim() + "','";
                                    }
                                    if (sA8B != string.Empty) sA8B = sA8B.Substring(0, (sA8B.ToString().Length - 3));
                                }
                                item.ShareOptionEmployee = sA8B;
                            }

                            // Processed with document type "A8B". The IR8A-related item properties
                            // still hold the full list built before the mode branch.
                            ProcessAPI(tblSummary, tblWriteFile, _tblBatching, ref iTotalRecordEmailForA8A, ref iTotalRecordEmailForIR8A, ref iTotalRecordEmailForIR8S, ref iTotalRecordEmailForA8B, ref iTotalRecordEmailForSupp, iCounter, "A8B");
                            iTotalRecordEmailForIR8ABack += iTotalRecordEmailForIR8A;
                            iTotalRecordEmailForIR8SBack += iTotalRecordEmailForIR8S;
                            iTotalRecordEmailForA8BBack += iTotalRecordEmailForA8B;
                            iTotalRecordEmailForA8ABack += iTotalRecordEmailForA8A;
                            iTotalRecordEmailForSuppBack += iTotalRecordEmailForSupp;
                        }
                    }
                    // Step 1 : Employee Appendix 8B - End

                    // Step 1 : Employee Appendix IR8S - Start
                    if (listEmailIR8SRecord != null && listEmailIR8SRecord.Count() > 0)
                    {
                        // IR8S batches use tblEmail8s and item.Ir8sEmployee, emptied here before
                        // the first batch.
                        iCounter = 0;
                        item.Ir8sEmployee = string.Empty;
                        for (int i = 0; i < listEmailIR8SRecord.Count(); i++)
                        {
                            iCounter = iCounter + 1;
                            tblEmail8s.Clear();
                            tblEmail8s = listEmailIR8SRecord[i].Copy();
                            tblWriteFile.Rows.Clear();
                            _tblBatching.Rows.Clear();
                            tblSummary.Rows.Clear();
                            iTotalRecordEmailForIR8A = 0;
                            iTotalRecordEmailForA8A = 0;
                            iTotalRecordEmailForIR8S = 0;
                            iTotalRecordEmailForA8B = 0;
                            iTotalRecordEmailForSupp = 0;

                            string sIR8S = "";
                            // Same rule as A8B: the checkbox and indicator "A" are both needed for
                            // the list to be filled.
                            if (chkIR8S.Checked == true && ddlBatchIndi.SelectedValue == "A")
                            {
                                if (tblEmail8s != null && tblEmail8s.Rows.Count > 0)
                                {
                                    for (int i1 = 0; i1 < tblEmail8s.Rows.Count; i1++)
                                    {
                                        sIR8S = sIR8S + tblEmail8s.Rows[i1]["EMP_NO"].ToString().Trim() + "','";
                                    }
                                    if (sIR8S != string.Empty) sIR8S = sIR8S.Substring(0, (sIR8S.ToString().Length - 3));
                                }
                                item.Ir8sEmployee = sIR8S;
                            }

                            // Processed with document type "IR8S".
                            ProcessAPI(tblSummary, tblWriteFile, _tblBatching, ref iTotalRecordEmailForA8A, ref iTotalRecordEmailForIR8A, ref iTotalRecordEmailForIR8S, ref iTotalRecordEmailForA8B, ref iTotalRecordEmailForSupp, iCounter, "IR8S");
                            iTotalRecordEmailForIR8ABack += iTotalRecordEmailForIR8A;
                            iTotalRecordEmailForIR8SBack += iTotalRecordEmailForIR8S;
                            iTotalRecordEmailForA8BBack += iTotalRecordEmailForA8B;
                            iTotalRecordEmailForA8ABack += iTotalRecordEmailForA8A;
                            iTotalRecordEmailForSuppBack += iTotalRecordEmailForSupp;
                        }
                    }
                    // Step 1 : Employee Appendix IR8S - End

                    // Step 2 : Employee IR8A Record - Start
                    if (listEmailIR8ARecord != null && listEmailIR8ARecord.Count() > 0)
                    {
                        // item.sEmployeeList is cleared even when chkIR8A is not set. In that case
                        // no IR8A batch runs and the list stays empty.
                        item.sEmployeeList = string.Empty;
                        // IR8A batches are sent only when its checkbox is set. The adjustment data
                        // read earlier still feeds the employee list built before the mode branch.
                        if (chkIR8A.Checked == true && (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J")) // Amended
                        {
                            // Numbering restarts at 1 for the IR8A section.
                            iCounter = 0;

                            for (int i = 0; i < listEmailIR8ARecord.Count(); i++)
                            {
                                iCounter = iCounter + 1;
                                tblEmail.Clear();
                                tblEmail = listEmailIR8ARecord[i].Copy();
                                tblWriteFile.Rows.Clear();
                                _tblBatching.Rows.Clear();
                                tblSummary.Rows.Clear();
                                iTotalRecordEmailForIR8A = 0;
                                iTotalRecordEmailForA8A = 0;
                                iTotalRecordEmailForIR8S = 0;
                                iTotalRecordEmailForA8B = 0;
                                iTotalRecordEmailForSupp = 0;
                                Api_IR8A = string.Empty;
                                Api_IR8A_All = string.Empty;

                                if (tblEmail != null && tblEmail.Rows.Count > 0)
                                {
                                    for (int j = 0; j < tblEmail.Rows.Count; j++)
                                    {
                                        Api_IR8A = Api_IR8A + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + ",";
                                        Api_IR8A_All = Api_IR8A_All + (tblEmail.Rows[j]["EMP_NO"].ToString().Trim()) + "','";
                                    }
                                }
                                if (Api_IR8A != string.Empty) Api_IR8A = Api_IR8A.Substring(0, (Api_IR8A.ToString().Length - 1));
                                if (Api_IR8A_All != string.Empty) Api_IR8A_All = Api_IR8A_All.Substring(0, (Api_IR8A_All.ToString().Length - 3));

                                // The batch lists replace the full lists set before the branch:
                                // the quote-separated form goes to sEmployeeList and sEmp2, and
                                // the comma form to sEmpAll_SP.
                                item.sEmployeeList = Api_IR8A_All;
                                item.sEmp2 = Api_IR8A_All;
                                item.sEmpAll_SP = Api_IR8A;
                                // Processed with document type "IR8A". IR8A is the last of the
                                // four Amend mode sections.
                                ProcessAPI(tblSummary, tblWriteFile, _tblBatching, ref iTotalRecordEmailForA8A, ref iTotalRecordEmailForIR8A, ref iTotalRecordEmailForIR8S, ref iTotalRecordEmailForA8B, ref iTotalRecordEmailForSupp, iCounter, "IR8A");
                                iTotalRecordEmailForIR8ABack += iTotalRecordEmailForIR8A;
                                iTotalRecordEmailForIR8SBack += iTotalRecordEmailForIR8S;
                                iTotalRecordEmailForA8BBack += iTotalRecordEmailForA8B;
                                iTotalRecordEmailForA8ABack += iTotalRecordEmailForA8A;
                                iTotalRecordEmailForSuppBack += iTotalRecordEmailForSupp;
                            }
                        }
                    }
                    // Step 2 : Employee IR8A Record - End
                    #endregion
                }

                // Close Database Connection
                CloseDB();

                // iCheckTotal adds the totals of only those document types that had a skipped
                // employee.
                int iCheckTotal = 0;
                // Each flag block sets bRedirect on its own, so the last flagged type decides
                // unless a later rule overrides it. For example, with A8A and IR8A both flagged,
                // chkA8A unset and chkIR8A set with zero IR8A records, the A8A block sets false,
                // then the IR8A block sets true.
                if (IsexistsEmpNoA8A == true)
                {
                    if (chkA8A.Checked && iTotalRecordEmailForA8ABack == 0) bRedirect = true;
                    else bRedirect = false;

                    iCheckTotal += iTotalRecordEmailForA8ABack;
                }
                if (IsexistsEmpNoIR8A == true)
                {
                    if (chkIR8A.Checked && iTotalRecordEmailForIR8ABack == 0) bRedirect = true;
                    else bRedirect = false;
                    iCheckTotal += iTotalRecordEmailForIR8ABack;
                }
                if (IsexistsEmpNoIR8S == true)
                {
                    if (chkIR8S.Checked && iTotalRecordEmailForIR8SBack == 0) bRedirect = true;
                    else bRedirect = false;
                    iCheckTotal += iTotalRecordEmailForIR8SBack;
                }
                if (IsexistsEmpNoA8B == true)
                {
                    if (chkA8B.Checked && iTotalRecordEmailForA8BBack == 0) bRedirect = true;
                    else bRedirect = false;
                    iCheckTotal += iTotalRecordEmailForA8BBack;
                }
                if (IsexistsEmpNoSupp == true)
                {
                    if (chkSupp.Checked && iTotalRecordEmailForSuppBack == 0) bRedirect = true;
                    else bRedirect = false;
                    iCheckTotal += iTotalRecordEmailForSuppBack;
                }
                // Any record produced for a flagged type cancels the warning. In the example
                // above, 3 A8A records would make iCheckTotal 3 and bRedirect false.
                if (iCheckTotal > 0) bRedirect = false;
                // With no skips at all there is nothing "already submitted" to report, so
                // "Completed!" is shown even if the totals are zero.
                if (IsexistsEmpNoA8A == false && IsexistsEmpNoIR8A == false && IsexistsEmpNoIR8S == false && IsexistsEmpNoA8B == false && IsexistsEmpNoSupp == false) bRedirect = false;

                // The warning appears only when skips happened and the flagged types produced no
                // records. Otherwise "Completed!" is shown.
                if (bRedirect == true) MsgBoxPayroll(Page, MessageIcon.Warning, "No new record generated.<br>The employee(s) that you selected already submitted IRAS.<br>Please check at API Submission > API Submission Details.", 500, false);
                else MsgBoxPayroll(Page, MessageIcon.Success, "Completed!");



                // iZeroCount is a page field not set in this method. The zero-employee report
                // opens only when the box is checked and the count is above zero.
                if (chkGeneratePayZero.Checked)
                {
                    if (iZeroCount > 0)
                    {
                        string sPopUpURL = "ZeroEmployeeReport.aspx";
                        ShowDialogPopup(Page, sPopUpURL, true, true, true, true, true, 1000, 600);
                    }
                }
                else
                {
                    // Reached only when chkGeneratePayZero is unchecked. The value was reset to
                    // null at the start, so the dialog appears only if it was set during this run.
                    if (Session["sb_residence_value"] != null)
                    {
                        string url = "MessageDialog.aspx?";
                        ShowDialogPopup(Page, url, true, true, true, true, true, 1000, 600);
                    }
                }


                // Check duplicate record
                if (chkA8B.Checked)
                {
                    // The duplicate check runs only when A8B is checked and reads a table named
                    // "dtStock_Duplicate_Record" from DbConn.dbDataSet.
                    if (DbConn.dbDataSet != null)
                    {
                        // A missing table or one with no rows skips the report.
                        DataTable tblDup = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                        if (tblDup != null && tblDup.Rows.Count > 0)
                        {
                            StringBuilder sbDuprecord = new StringBuilder();
                            sbDuprecord.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                            sbDuprecord.Append("\r\n--------------------------------------------------\r\n\r\n");
                            sbDuprecord.Append("Employee Number       Section        RCB NO\r\n");
                            sbDuprecord.Append("-----------------------------------------------\r\n");
                            for (int i = 0; i < tblDup.Rows.Count; i++)
                            {
                                // TYPE must contain an underscore, or indexing [1] throws. The
                                // part after the first underscore is padded to five characters, so
                                // "X_AB" gives "AB   ". RCB_NO uses ?. and may print as empty.
                                sbDuprecord.Append(tblDup.Rows[i]["EMP_NO"].ToString().Trim() + "                  " + tblDup.Rows[i]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ').ToString() + "         " + tblDup.Rows[i]["RCB_NO"]?.ToString());
                                sbDuprecord.Append("\r\n");
                            }
                            // The report is written as ErrorLog.txt, the same file name used for
                            // the error log below.
                            GenerateTextFile(sbDuprecord.ToString(), "ErrorLog.txt");
                            MsgBoxPayroll(Page, MessageIcon.Error, "Duplicate sub-record exists. Please check records file.");
                            // Returning here skips the error log and the Session totals, which
                            // keep the "0" values set at the start.
                            return;
                        }
                    }
                }
                // Export Error Log
                if (sbErrLog.Length > 0)
                {
                    // sbErrLog is a page field. When it has content, the prompt is shown and its
                    // text is written as ErrorLog.txt.
                    MsgBox.MsgPrompt(Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                    GenerateTextFile(sbErrLog.ToString(), "ErrorLog.txt");
                }

                // Totals are stored as strings under fixed Session keys. They reflect the sum over
                // all batches and, in Amend mode, over all document type sections.
                Session["total_ir8a"] = iTotalRecordEmailForIR8ABack.ToString();
                Session["total_a8a"] = iTotalRecordEmailForA8ABack.ToString();
                Session["total_8s"] = iTotalRecordEmailForIR8SBack.ToString();
                Session["total_8b"] = iTotalRecordEmailForA8BBack.ToString();
                Session["total_8asupp"] = iTotalRecordEmailForSuppBack.ToString();
            }
        }
        #endregion
    }
}
