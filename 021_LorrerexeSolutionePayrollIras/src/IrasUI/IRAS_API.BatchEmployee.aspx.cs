/*
 * Gathers the employees for the selected batch indicator, sorts them by EMP_NAME, splits them into
 * tables of 200 rows and calls ProcessAPI once per table, reusing shared summary tables whose rows
 * are cleared before each call. With indicator "O", every employee comes from GetAllEmployee, and
 * an employee who already has a dt_Processed row for a document is left out of that document's
 * list. With "A" or "J", separate amendment lists for A8A, A8B, IR8S and IR8A are each run in
 * their own loop. DeleteBatchBeforeInsert is called once before any chunk is processed. At the end
 * the per-document totals choose between a "no new record" error and "Completed!", popups and
 * error log files may be produced, and the totals are saved in Session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Reads its inputs from the page controls (chkA8A, chkIR8A, chkIR8S, chkA8B, chkSupp,
        /// chkExclude21, ddlBatchIndi, chkGeneratePayZero) and from the shared item object. Before
        /// each ProcessAPI call it writes that chunk's employee lists into item and the Api_*
        /// fields, so those values must be in place before the call is made.
        /// </summary>
        protected void GetBatchEmployeeForAPI()
        {
            // The connection opened here stays open for every adapter query and every ProcessAPI
            // chunk below. CloseDB is called only after the last chunk has been processed.
            this.OpenDB();
            DbConn.Timeout = 0;

            // These two item fields are set before any adapter call, so every query and chunk in
            // this run sees the same exclusion flag and batch indicator.
            item.IsExcludeIr21Emp = chkExclude21.Checked ? true : false;
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;
            // dt_Summary, dtSMS and dt_AD are built once and shared by all ProcessAPI calls. Only
            // their rows are cleared between chunks, so their column layouts must stay as defined
            // here.
            DataTable dt_Summary = new DataTable();
            DataColumn dcData = new DataColumn("DATA", typeof(string));
            DataColumn dcTotal = new DataColumn("TOTAL", typeof(int));
            DataColumn dcName = new DataColumn("NAME", typeof(string));
            dt_Summary.Columns.Add(dcData);
            dt_Summary.Columns.Add(dcTotal);
            dt_Summary.Columns.Add(dcName);

            // dtSMS has five string columns (EMPCODE, ID, ACTIVE, RECORDID, DOCUMENTID). It is
            // handed empty to every ProcessAPI call.
            DataTable dtSMS = new DataTable();
            DataColumn dcEmpCode = new DataColumn("EMPCODE", typeof(string));
            DataColumn dcId = new DataColumn("ID", typeof(string));
            DataColumn dcActive = new DataColumn("ACTIVE", typeof(string));
            DataColumn dcRecordID = new DataColumn("RECORDID", typeof(string));
            DataColumn dcDocumentID = new DataColumn("DOCUMENTID", typeof(string));
            dtSMS.Columns.Add(dcEmpCode);
            dtSMS.Columns.Add(dcId);
            dtSMS.Columns.Add(dcActive);
            dtSMS.Columns.Add(dcRecordID);
            dtSMS.Columns.Add(dcDocumentID);

            // Per-chunk counters. They are reset to 0 before each chunk and filled by ProcessAPI
            // through ref.
            int ir8aCount = 0;
            int ir8sCount = 0;
            int a8aCount = 0;
            int a8bCount = 0;
            int suppCount = 0;
            // Run totals that are summed across all chunks and loops. They are written to Session
            // at the end and also drive the final success or error message.
            int ir8a_hasProcessed = 0;
            int ir8s_hasProcessed = 0;
            int a8a_hasProcessed = 0;
            int a8b_hasProcessed = 0;
            int supp_hasProcessed = 0;
            Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter adapter = new Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter();
            System.Data.DataTable dt_IR8A_AD = new DataTable();
            DataTable dt_AmendAppendices = new DataTable();
            DataTable dt_AmendAppendix_8B = new DataTable();
            DataTable dt_IR8S = new DataTable();

            // IR8A_list collects employee numbers joined by "','" so the result can sit inside a
            // quoted list, while AmendEmpNo joins them with plain commas.
            string IR8A_list = string.Empty;
            string AmendEmpNo = string.Empty;
            // Each of the five document flags below becomes true only when an employee is skipped
            // because dt_Processed already holds a row for that document. That can happen only
            // with indicator "O", because only that path loads dt_Processed.
            bool IsAmendSuccess = false;
            bool IsA8ASuccess = false;
            bool IsIR8ASuccess = false;
            bool IsIR8SSuccess = false;
            bool IsAmendSuccess_8B = false;
            bool IsSuppSuccess = false;

            Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient IrasApi = new Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient();
            List<DataTable> ListIR8A = new List<DataTable>();
            List<DataTable> ListAmend = new List<DataTable>();
            List<DataTable> ListAmend_8B = new List<DataTable>();
            List<DataTable> List_IR8S = new List<DataTable>();
            Lorrerex.eSolution.ePayroll.BO.IrasApi body_IrasApi = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
            // A single access token is fetched up front and used for the DeleteBatchBeforeInsert
            // call, whichever branch runs.
            Lorrerex.eSolution.ePayroll.BO.AccessToken _AccessToken = GetAccessToken();
            // The totals are reset to "0" before any check. Because of this, the no-type-selected
            // message, the early return on a failed processed query, and the early return on
            // duplicates all leave zeros here instead of the previous run's totals.
            Session["total_ir8a"] = "0";
            Session["total_a8a"] = "0";
            Session["total_8s"] = "0";
            Session["total_8asupp"] = "0";
            Session["total_8b"] = "0";
            // Cleared so that the popup check near the end reacts only to a value stored after
            // this point in the current request.
            Session["sb_residence_value"] = null;

            // dt_AD holds the per-employee amount schema (IDTYPE, EMP_NO, the decimal amount
            // columns, flags, RECORDID and dates). Each ProcessAPI call receives it with no rows.
            DataTable dt_AD = new DataTable("dtSummary");

            DataColumn dcid = new DataColumn("IDTYPE", typeof(string));
            DataColumn dcemp_no = new DataColumn("EMP_NO", typeof(string));
            DataColumn dcsalary = new DataColumn("SALARY", typeof(decimal));
            DataColumn dcbonus = new DataColumn("BONUS", typeof(decimal));
            DataColumn dcfee = new DataColumn("DIRECTORFEE", typeof(decimal));
            DataColumn dcothers = new DataColumn("OTHERS", typeof(decimal));
            DataColumn dccpf = new DataColumn("CPF", typeof(decimal));
            DataColumn dcdonation = new DataColumn("DONATION", typeof(decimal));
            DataColumn dcmbf = new DataColumn("MBF", typeof(decimal));
            DataColumn dcir8s = new DataColumn("IR8S", typeof(string));
            DataColumn dca8a = new DataColumn("A8A", typeof(string));
            DataColumn dcir8b = new DataColumn("IR8B", typeof(string));
            DataColumn dcrecordid = new DataColumn("RECORDID", typeof(int));
            DataColumn dchired = new DataColumn("HIRED_DATE", typeof(DateTime));
            DataColumn dctermination = new DataColumn("TERMINATION_DATE", typeof(DateTime));
            DataColumn dcprofit = new DataColumn("PROFIT", typeof(decimal));
            DataColumn dc_others_commissionamt = new DataColumn("OTHERS_COMMISSIONAMT", typeof(decimal));
            DataColumn dc_others_pensionamt = new DataColumn("OTHERS_PENSIONAMT", typeof(decimal));
            DataColumn dc_others_alwtransamt = new DataColumn("OTHERS_ALWTRANSAMT", typeof(decimal));
            DataColumn dc_others_alwenteramt = new DataColumn("OTHERS_ALWENTERAMT", typeof(decimal));
            DataColumn dc_others_alwotheramt = new DataColumn("OTHERS_ALWOTHERAMT", typeof(decimal));
            DataColumn dc_others_lumpsum = new DataColumn("OTHERS_LUMPSUM", typeof(decimal));
            DataColumn dc_others_gratuity = new DataColumn("OTHERS_GRATUITY", typeof(decimal));
            DataColumn dc_others_compensation = new DataColumn("OTHERS_COMPENSATION", typeof(decimal));
            DataColumn dc_others_noticepay = new DataColumn("OTHERS_NOTICEPAY", typeof(decimal));
            DataColumn dc_others_exgratiaamt = new DataColumn("OTHERS_EXGRATIAAMT", typeof(decimal));
            DataColumn dc_others_othersamt = new DataColumn("OTHERS_OTHERSAMT", typeof(decimal));
            DataColumn dc_others_accrued2 = new DataColumn("OTHERS_ACCRUED2", typeof(decimal));
            DataColumn dc_others_fundpaidemployer = new DataColumn("OTHERS_FUNDPAIDEMPLOYER", typeof(decimal));
            DataColumn dc_others_exexcessvol = new DataColumn("OTHERS_EREXCESSVOL", typeof(decimal));
            DataColumn dc_others_shareoption = new DataColumn("OTHERS_SHAREOPTION", typeof(decimal));
            DataColumn dc_others_valueinkind = new DataColumn("OTHERS_VALUEINKIND", typeof(decimal));

            dt_AD.Columns.Add(dcid);
            dt_AD.Columns.Add(dcemp_no);
            dt_AD.Columns.Add(dcsalary);
            dt_AD.Columns.Add(dcbonus);
            dt_AD.Columns.Add(dcfee);
            dt_AD.Columns.Add(dcothers);
            dt_AD.Columns.Add(dccpf);
            dt_AD.Columns.Add(dcdonation);
            dt_AD.Columns.Add(dcmbf);
            dt_AD.Columns.Add(dcir8s);
            dt_AD.Columns.Add(dca8a);
            dt_AD.Columns.Add(dcir8b);
            dt_AD.Columns.Add(dcrecordid);
            dt_AD.Columns.Add(dchired);
            dt_AD.Columns.Add(dctermination);
            dt_AD.Columns.Add(dcprofit);
            dt_AD.Columns.Add(dc_others_commissionamt);
            dt_AD.Columns.Add(dc_others_pensionamt);
            dt_AD.Columns.Add(dc_others_alwtransamt);
            dt_AD.Columns.Add(dc_others_alwenteramt);
            dt_AD.Columns.Add(dc_others_alwotheramt);
            dt_AD.Columns.Add(dc_others_lumpsum);
            dt_AD.Columns.Add(dc_others_gratuity);
            dt_AD.Columns.Add(dc_others_compensation);
            dt_AD.Columns.Add(dc_others_noticepay);
            dt_AD.Columns.Add(dc_others_exgratiaamt);
            dt_AD.Columns.Add(dc_others_othersamt);
            dt_AD.Columns.Add(dc_others_accrued2);
            dt_AD.Columns.Add(dc_others_fundpaidemployer);
            dt_AD.Columns.Add(dc_others_exexcessvol);
            dt_AD.Columns.Add(dc_others_shareoption);
            dt_AD.Columns.Add(dc_others_valueinkind);

            DataTable dtDuplicateApi = new DataTable();
            // Starts true. The "O" path leaves it true until the final checks, and the amendment
            // path sets it to false before processing.
            bool _dt_has_rows_ = true;
            // At least one document type must be ticked. If none is, only the error message is
            // shown and no database or API work is done.
            if (!chkA8A.Checked && !chkIR8A.Checked && !chkIR8S.Checked && !chkA8B.Checked && !chkSupp.Checked)
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, "Please select file type before generate.");
            }
            else
            {
                //getting processed API
                DataTable dt_Processed = new DataTable();
                // The list of already-processed records is loaded only for "O". For "A" and "J",
                // dt_Processed remains an empty table, so none of the skip checks below ever fire.
                if (ddlBatchIndi.SelectedValue == "O")
                {
                    // If the query fails, the adapter's error text is shown as an info message and
                    // the method returns before any chunk is sent.
                    if (!adapter.GetAPIProcessed(ref DbConn, false, item, ddlBatchIndi.SelectedValue, ref dt_Processed))
                    {
                        this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Info, DbConn.ErrMsg);
                        return;
                    }
                }

                //get amended employees
                string tableName = string.Empty;
                // Amendment mode. item.sPARAM carries the indicator into each adapter query, and
                // each document list is fetched only when its rule below allows it.
                if (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J")
                {
                    item.sPARAM = ddlBatchIndi.SelectedValue;
                    if (chkA8A.Checked)
                    {
                        // A8A amendments are fetched only when chkA8A is ticked. As a result,
                        // ListAmend stays empty, and its loop later does nothing, when the box is
                        // clear.
                        IsAmendSuccess = adapter.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref dt_AmendAppendices);
                        if (dt_AmendAppendices != null && dt_AmendAppendices.Rows.Count > 0)
                        {
                            // CopyToDataTable returns a new table that does not keep the source
                            // name, so the name is saved here and restored after sorting.
                            // CopyToDataTable throws on an empty sequence, which is why the
                            // Rows.Count check comes first. The sorted table is handed to
                            // SplitTable with a chunk size of 200.
                            tableName = dt_AmendAppendices.TableName;
                            //sorting...
                            dt_AmendAppendices = dt_AmendAppendices.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                            dt_AmendAppendices.TableName = tableName;
                            ListAmend = IrasApi.SplitTable(dt_AmendAppendices, 200);
                        }
                    }
                    // The IR8A adjustment list is fetched in both "A" and "J" whatever chkIR8A
                    // says. chkIR8A is checked only later, when the IR8A chunks are about to be
                    // processed.
                    IsAmendSuccess = adapter.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dt_IR8A_AD);
                    if (dt_IR8A_AD != null && dt_IR8A_AD.Rows.Count > 0)
                    {
                        tableName = dt_IR8A_AD.TableName;
                        //sorting...
                        dt_IR8A_AD = dt_IR8A_AD.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                        dt_IR8A_AD.TableName = tableName;
                        ListIR8A = IrasApi.SplitTable(dt_IR8A_AD, 200);
                    }

                    // A8B employees are fetched only for "A", not "J", and only when chkA8B is
                    // ticked.
                    if (chkA8B.Checked && ddlBatchIndi.SelectedValue == "A")
                    {
                        IsAmendSuccess = adapter.GetAppendix8BEmployees(ref DbConn, false, item, ref dt_AmendAppendix_8B);
                        if (dt_AmendAppendix_8B != null && dt_AmendAppendix_8B.Rows.Count > 0)
                        {
                            tableName = dt_AmendAppendix_8B.TableName;
                            //sorting...
                            dt_AmendAppendix_8B = dt_AmendAppendix_8B.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                            dt_AmendAppendix_8B.TableName = tableName;
                            ListAmend_8B = IrasApi.SplitTable(dt_AmendAppendix_8B, 200);
                        }
                    }
                    // IR8S employees are fetched under the same rule as A8B: only for "A" with
                    // chkIR8S ticked.
                    if (chkIR8S.Checked && ddlBatchIndi.SelectedValue == "A")
                    {
                        IsAmendSuccess = adapter.GetIr8SEmployees(ref DbConn, false, item, ref dt_IR8S);
                        if (dt_IR8S != null && dt_IR8S.Rows.Count > 0)
                        {
                            tableName = dt_IR8S.TableName;
                            //sorting...
                            dt_IR8S = dt_IR8S.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                            dt_IR8S.TableName = tableName;
                            List_IR8S = IrasApi.SplitTable(dt_IR8S, 200);
                        }
                    }
                }
                else
                {
                    // Any indicator other than "A" or "J" takes this path. Here sPARAM is forced
                    // to "O" and the full employee list replaces the amendment lists.
                    item.sPARAM = "O";
                    IsAmendSuccess = adapter.GetAllEmployee(ref DbConn, false, item, ref dt_IR8A_AD);
                    if (dt_IR8A_AD != null && dt_IR8A_AD.Rows.Count > 0)
                    {
                        tableName = dt_IR8A_AD.TableName;
                        //sorting...
                        dt_IR8A_AD = dt_IR8A_AD.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                        dt_IR8A_AD.TableName = tableName;
                        ListIR8A = IrasApi.SplitTable(dt_IR8A_AD, 200);
                    }
                }
                // xTab is the 1-based chunk number passed to ProcessAPI. The amendment loops reset
                // it to 0 before each document, so numbering restarts for every document.
                int xTab = 0;
                // These lists are built from the whole sorted table, not from one chunk. Example:
                // EMP_NO values " E1", "E2" produce "E1','E2','", which is trimmed by 3 to
                // "E1','E2", and "E1,E2,", which is trimmed by 1 to "E1,E2". In the amendment path
                // they are replaced per chunk before IR8A processing.
                if (dt_IR8A_AD != null && dt_IR8A_AD.Rows.Count > 0)
                {
                    for (int inc = 0; inc < dt_IR8A_AD.Rows.Count; inc++)
                    {
                        IR8A_list = IR8A_list + dt_IR8A_AD.Rows[inc]["EMP_NO"].ToString().Trim() + "','";
                        AmendEmpNo = AmendEmpNo + dt_IR8A_AD.Rows[inc]["EMP_NO"].ToString().Trim() + ",";
                    }
                    if (IR8A_list != string.Empty) IR8A_list = IR8A_list.Substring(0, IR8A_list.Length - 3);
                    if (AmendEmpNo != string.Empty) AmendEmpNo = AmendEmpNo.Substring(0, AmendEmpNo.Length - 1);
                    item.sEmployeeList = IR8A_list;
                    item.sEmp2 = IR8A_list;
                    item.sEmpAll_SP = AmendEmpNo;
                }

                // Original-batch path. It deletes the batch on the API side once and then
                // processes every chunk of the full employee list.
                if (ddlBatchIndi.SelectedValue == "O")
                {
                    body_IrasApi.COMPANY_CODE = item.sCompanyCode;
                    body_IrasApi.YEAR = LoginSession.Year;
                    body_IrasApi.USERID = PayrollSession.sUserId;
                    body_IrasApi.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

                    // Called once before the chunk loop, using company, year, user and indicator,
                    // so that the inserts made through the chunks that follow start from an empty
                    // batch.
                    IrasApi.DeleteBatchBeforeInsert(body_IrasApi, _AccessToken);

                    if (ListIR8A != null && ListIR8A.Count() > 0)
                    {
                        for (int j = 0; j < ListIR8A.Count(); j++)
                        {
                            xTab++;
                            // dt_IR8A_AD now holds only the current chunk. From here on, the
                            // per-document lists below cover at most that chunk's employees.
                            dt_IR8A_AD.Clear();

                            dt_IR8A_AD = ListIR8A[j].Copy();
                            // The Api_* fields are emptied for every chunk so that employees from
                            // the previous chunk are not carried into this one.
                            Api_A8A = string.Empty;
                            Api_A8A_All = string.Empty;
                            Api_A8B = string.Empty;
                            Api_A8B_All = string.Empty;
                            Api_IR8A = string.Empty;
                            Api_IR8A_All = string.Empty;
                            Api_IR8S = string.Empty;
                            Api_IR8S_All = string.Empty;
                            Api_SUPP = String.Empty;
                            Api_SUPP_All = string.Empty;

                            // Rows and counters are reset so ProcessAPI starts each chunk with
                            // empty shared tables and zero counts.
                            dt_Summary.Rows.Clear();
                            dtSMS.Rows.Clear();
                            dt_AD.Rows.Clear();
                            ir8aCount = 0;
                            a8aCount = 0;
                            ir8sCount = 0;
                            a8bCount = 0;
                            suppCount = 0;
                            if (dt_IR8A_AD != null && dt_IR8A_AD.Rows.Count > 0)
                            {
                                // Five passes follow, one for each document id (A8A, A8B, IR8A,
                                // IR8S, SUPP), each with the same shape. A row whose EMP_NO
                                // already appears in dt_Processed under that DOCUMENTID is
                                // skipped, and that document's flag is set. Example: chunk E1, E2,
                                // E3 with a processed (E2, A8A) row gives Api_A8A "E1,E3,",
                                // Api_A8A_All "E1','E3','" and IsA8ASuccess true.
                                for (int i = 0; i < dt_IR8A_AD.Rows.Count; i++)
                                {
                                    if (dt_Processed != null && dt_Processed.Rows.Count > 0)
                                    {
                                        DataRow[] _dataRow_processedA8A = dt_Processed.Select("EMPCODE = '" + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='A8A'");
                                        if (_dataRow_processedA8A != null && _dataRow_processedA8A.Length > 0)
                                        {
                                            IsA8ASuccess = true;
                                            continue;
                                        }
                                    }
                                    Api_A8A = Api_A8A + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                    Api_A8A_All = Api_A8A_All + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }
                                // A8B pass. It filters against DOCUMENTID 'A8B' and sets
                                // IsAmendSuccess_8B when it skips an employee.
                                for (int i = 0; i < dt_IR8A_AD.Rows.Count; i++)
                                {
                                    if (dt_Processed != null && dt_Processed.Rows.Count > 0)
                                    {
                                        DataRow[] _dataRow_processedA8B = dt_Processed.Select("EMPCODE = '" + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='A8B'");
                                        if (_dataRow_processedA8B != null && _dataRow_processedA8B.Length > 0)
                                        {
                                            IsAmendSuccess_8B = true;
                                            continue;
                                        }
                                    }
                                    Api_A8B = Api_A8B + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                    Api_A8B_All = Api_A8B_All + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }
                                // IR8A pass. It filters against DOCUMENTID 'IR8A'.
                                for (int i = 0; i < dt_IR8A_AD.Rows.Count; i++)
                                {
                                    if (dt_Processed != null && dt_Processed.Rows.Count > 0)
                                    {
                                        DataRow[] _dataRow_processedIR8A = dt_Processed.Select("EMPCODE = '" + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='IR8A'");
                                        if (_dataRow_processedIR8A != null && _dataRow_processedIR8A.Length > 0)
                                        {
                                            IsIR8ASuccess = true;
                                            continue;
                                        }
                                    }
                                    Api_IR8A = Api_IR8A + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                    Api_IR8A_All = Api_IR8A_All + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }
                                // IR8S pass. It filters against DOCUMENTID 'IR8S'.
                                for (int i = 0; i < dt_IR8A_AD.Rows.Count; i++)
                                {
                                    if (dt_Processed != null && dt_Processed.Rows.Count > 0)
                                    {
                                        DataRow[] _dataRow_processedIR8S = dt_Processed.Select("EMPCODE = '" + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='IR8S'");
                                        if (_dataRow_processedIR8S != null && _dataRow_processedIR8S.Length > 0)
                                        {
                                            IsIR8SSuccess = true;
                                            continue;
                                        }
                                    }
                                    Api_IR8S = Api_IR8S + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                    Api_IR8S_All = Api_IR8S_All + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }
                                // SUPP pass. It filters against DOCUMENTID 'SUPP'.
                                for (int i = 0; i < dt_IR8A_AD.Rows.Count; i++)
                                {
                                    if (dt_Processed != null && dt_Processed.Rows.Count > 0)
                                    {
                                        DataRow[] _dataRow_processedSupp = dt_Processed.Select("EMPCODE = '" + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='SUPP'");
                                        if (_dataRow_processedSupp != null && _dataRow_processedSupp.Length > 0)
                                        {
                                            IsSuppSuccess = true;
                                            continue;
                                        }
                                    }
                                    Api_SUPP = Api_SUPP + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                    Api_SUPP_All = Api_SUPP_All + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }
                            }
                            // These lines remove the trailing separator: one character from the
                            // comma lists and three from the "','" lists. An empty list, for
                            // example when every employee was skipped, is left as it is.
                            if (Api_A8A != string.Empty) Api_A8A = Api_A8A.Substring(0, Api_A8A.Length - 1);
                            if (Api_A8A_All != string.Empty) Api_A8A_All = Api_A8A_All.Substring(0, Api_A8A_All.Length - 3);
                            if (Api_A8B != string.Empty) Api_A8B = Api_A8B.Substring(0, Api_A8B.Length - 1);
                            if (Api_A8B_All != string.Empty) Api_A8B_All = Api_A8B_All.Substring(0, Api_A8B_All.Length - 3);
                            if (Api_IR8A != string.Empty) Api_IR8A = Api_IR8A.Substring(0, Api_IR8A.Length - 1);
                            if (Api_IR8A_All != string.Empty) Api_IR8A_All = Api_IR8A_All.Substring(0, Api_IR8A_All.Length - 3);
                            if (Api_IR8S != string.Empty) Api_IR8S = Api_IR8S.Substring(0, Api_IR8S.Length - 1);
                            if (Api_IR8S_All != string.Empty) Api_IR8S_All = Api_IR8S_All.Substring(0, Api_IR8S_All.Length - 3);
                            if (Api_SUPP != string.Empty) Api_SUPP = Api_SUPP.Substring(0, Api_SUPP.Length - 1);
                            if (Api_SUPP_All != string.Empty) Api_SUPP_All = Api_SUPP_All.Substring(0, Api_SUPP_All.Length - 3);
                            if (ddlBatchIndi.SelectedValue == "O")
                            {
                                // Inside this branch the condition always holds. item's A8A and
                                // A8B employee lists receive this chunk's filtered quote-separated
                                // lists.
                                item.AppendixEmployee = Api_A8A_All;
                                item.ShareOptionEmployee = Api_A8B_All;
                            }
                            // In the "O" path no document name is passed. The chunk's lists set
                            // above are the only per-document input prepared here.
                            ProcessAPI(dt_AD, dt_Summary, dtSMS, ref ir8aCount, ref a8aCount, ref ir8sCount, ref a8bCount, ref suppCount, xTab, null);
                            ir8a_hasProcessed += a8aCount;
                            a8a_hasProcessed += ir8aCount;
                            ir8s_hasProcessed += ir8sCount;
                            a8b_hasProcessed += a8bCount;
                            supp_hasProcessed += suppCount;
                        }
                    }
                }
                else
                {
                    // Amendment path. It runs one loop per document in the order A8A, A8B, IR8S,
                    // IR8A, after a single DeleteBatchBeforeInsert call.
                    _dt_has_rows_ = false;
                    body_IrasApi.COMPANY_CODE = item.sCompanyCode;
                    body_IrasApi.YEAR = LoginSession.Year;
                    body_IrasApi.USERID = PayrollSession.sUserId;
                    body_IrasApi.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

                    IrasApi.DeleteBatchBeforeInsert(body_IrasApi, _AccessToken);

                    if (ListAmend != null && ListAmend.Count() > 0)
                    {
                        xTab = 0;
                        // The appendix list is emptied before the loop, so a run without A8A
                        // chunks leaves no list from an earlier run in item.
                        item.AppendixEmployee = string.Empty;
                        for (int t = 0; t < ListAmend.Count(); t++)
                        {
                            xTab++;
                            dt_AmendAppendices.Clear();
                            dt_AmendAppendices = ListAmend[t].Copy();
                            dt_Summary.Rows.Clear();
                            dtSMS.Rows.Clear();
                            dt_AD.Rows.Clear();
                            ir8aCount = 0;
                            a8aCount = 0;
                            ir8sCount = 0;
                            a8bCount = 0;
                            suppCount = 0;
                            string listOfAnx = "";
                            // In modes "A" and "J", the appendix list is built from this batch's
                            // employees before ProcessAPI runs.
                            if (chkA8A.Checked && (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J"))
                            {
                                if (dt_AmendAppendices != null && dt_AmendAppendices.Rows.Count > 0)
                                {
                                    // The list is built with the same "','" join and 3-character
                                    // trim as above, but only from this chunk's amendment rows.
                                    for (int inc = 0; inc < dt_AmendAppendices.Rows.Count; inc++)
                                    {
                                        listOfAnx = listOfAnx + dt_AmendAppendices.Rows[inc]["EMP_NO"].ToString().Trim() + "','";
                                    }
                                    if (listOfAnx != string.Empty) listOfAnx = listOfAnx.Substring(0, listOfAnx.Length - 3);
                                }
                                item.AppendixEmployee = listOfAnx;
                            }
                            // The "A8A" tag identifies the document that this chunk belongs to.
                            ProcessAPI(dt_AD, dt_Summary, dtSMS, ref ir8aCount, ref a8aCount, ref ir8sCount, ref a8bCount, ref suppCount, xTab, "A8A");
                            ir8a_hasProcessed += a8aCount;
                            a8a_hasProcessed += ir8aCount;
                            ir8s_hasProcessed += ir8sCount;
                            a8b_hasProcessed += a8bCount;
                            supp_hasProcessed += suppCount;

                        }
                    }

                    //share option
                    if (ListAmend_8B != null && ListAmend_8B.Count() > 0)
                    {
                        xTab = 0;
                        // A8B chunks exist only for indicator "A" with chkA8B ticked, so the
                        // condition inside the loop holds whenever the loop runs.
                        item.ShareOptionEmployee = string.Empty;
                        for (int tt = 0; tt < ListAmend_8B.Count(); tt++)
                        {
                            xTab++;
                            dt_AmendAppendix_8B.Clear();
                            dt_AmendAppendix_8B = ListAmend_8B[tt].Copy();
                            dt_Summary.Rows.Clear();
                            dtSMS.Rows.Clear();
                            dt_AD.Rows.Clear();
                            ir8aCount = 0;
                            a8aCount = 0;
                            ir8sCount = 0;
                            a8bCount = 0;
                            suppCount = 0;
                            string listOfAnx = "";
                            if (chkA8B.Checked && ddlBatchIndi.SelectedValue == "A")
                            {
                                if (dt_AmendAppendix_8B != null && dt_AmendAppendix_8B.Rows.Count > 0)
                                {
                                    for (int inc = 0; inc < dt_AmendAppendix_8B.Rows.Count; inc++)
                                    {
                                        listOfAnx = listOfAnx + dt_AmendAppendix_8B.Rows[inc]["EMP_NO"].ToString().Trim() + "','";
                                    }
                                    if (listOfAnx != string.Empty) listOfAnx = listOfAnx.Substring(0, listOfAnx.Length - 3);
                                }
                                item.ShareOptionEmployee = listOfAnx;
                            }
                            // The "A8B" tag identifies the document that this chunk belongs to.
                            ProcessAPI(dt_AD, dt_Summary, dtSMS, ref ir8aCount, ref a8aCount, ref ir8sCount, ref a8bCount, ref suppCount, xTab, "A8B");
                            ir8a_hasProcessed += a8aCount;
                            a8a_hasProcessed += ir8aCount;
                            ir8s_hasProcessed += ir8sCount;
                            a8b_hasProcessed += a8bCount;
                            supp_hasProcessed += suppCount;
                        }
                    }

                    //IR8S
                    if (List_IR8S != null && List_IR8S.Count() > 0)
                    {
                        xTab = 0;
                        // IR8S chunks are handled the same way. The joined list is also copied
                        // into Api_IR8S_All, not only into item.Ir8sEmployee.
                        item.Ir8sEmployee = string.Empty;
                        for (int tt = 0; tt < List_IR8S.Count(); tt++)
                        {
                            xTab++;
                            dt_IR8S.Clear();
                            dt_IR8S = List_IR8S[tt].Copy();
                            dt_Summary.Rows.Clear();
                            dtSMS.Rows.Clear();
                            dt_AD.Rows.Clear();
                            ir8aCount = 0;
                            a8aCount = 0;
                            ir8sCount = 0;
                            a8bCount = 0;
                            suppCount = 0;
                            string listOfAnx = "";
                            if (chkIR8S.Checked && ddlBatchIndi.SelectedValue == "A")
                            {
                                if (dt_IR8S != null && dt_IR8S.Rows.Count > 0)
                                {
                                    for (int inc = 0; inc < dt_IR8S.Rows.Count; inc++)
                                    {
                                        listOfAnx = listOfAnx + dt_IR8S.Rows[inc]["EMP_NO"].ToString().Trim() + "','";
                                    }
                                    if (listOfAnx != string.Empty) listOfAnx = listOfAnx.Substring(0, listOfAnx.Length - 3);
                                }
                                Api_IR8S_All = listOfAnx;
                                item.Ir8sEmployee = listOfAnx;
                            }
                            // The "IR8S" tag identifies the document that this chunk belongs to.
                            ProcessAPI(dt_AD, dt_Summary, dtSMS, ref ir8aCount, ref a8aCount, ref ir8sCount, ref a8bCount, ref suppCount, xTab, "IR8S");
                            ir8a_hasProcessed += a8aCount;
                            a8a_hasProcessed += ir8aCount;
                            ir8s_hasProcessed += ir8sCount;
                            a8b_hasProcessed += a8bCount;
                            supp_hasProcessed += suppCount;
                        }
                    }
                    if (ListIR8A != null && ListIR8A.Count() > 0)
                    {
                        // sEmployeeList is emptied first. If chkIR8A is clear, it stays empty and
                        // no IR8A chunk is processed, even though the adjustment list was fetched.
                        item.sEmployeeList = string.Empty;
                        if (chkIR8A.Checked && (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J"))
                        {
                            xTab = 0;
                            for (int t = 0; t < ListIR8A.Count(); t++)
                            {
                                xTab++;
                                dt_IR8A_AD.Clear();
                                dt_IR8A_AD = ListIR8A[t].Copy();
                                dt_Summary.Rows.Clear();
                                dtSMS.Rows.Clear();
                                dt_AD.Rows.Clear();
                                ir8aCount = 0;
                                a8aCount = 0;
                                ir8sCount = 0;
                                a8bCount = 0;
                                suppCount = 0;
                                Api_IR8A = string.Empty;
                                Api_IR8A_All = string.Empty;
                                // This rebuilds both IR8A lists from the current chunk only,
                                // replacing the whole-list values set before splitting.
                                if (dt_IR8A_AD != null && dt_IR8A_AD.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt_IR8A_AD.Rows.Count; i++)
                                    {
                                        Api_IR8A = Api_IR8A + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                        Api_IR8A_All = Api_IR8A_All + dt_IR8A_AD.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                    }
                                }
                                if (Api_IR8A != string.Empty) Api_IR8A = Api_IR8A.Substring(0, Api_IR8A.Length - 1);
                                if (Api_IR8A_All != string.Empty) Api_IR8A_All = Api_IR8A_All.Substring(0, Api_IR8A_All.Length - 3);
                                // Three item fields receive the chunk's employees: two get the
                                // quote-separated form and sEmpAll_SP gets the comma-separated
                                // form.
                                item.sEmployeeList = Api_IR8A_All;
                                item.sEmp2 = Api_IR8A_All;
                                item.sEmpAll_SP = Api_IR8A;
                                ProcessAPI(dt_AD, dt_Summary, dtSMS, ref ir8aCount, ref a8aCount, ref ir8sCount, ref a8bCount, ref suppCount, xTab, "IR8A");
                                ir8a_hasProcessed += a8aCount;
                                a8a_hasProcessed += ir8aCount;
                                ir8s_hasProcessed += ir8sCount;
                                a8b_hasProcessed += a8bCount;
                                supp_hasProcessed += suppCount;
                            }
                        }
                    }
                }
                // The connection is closed once, after the last chunk of whichever path ran.
                this.CloseDB();
                // This decides which message to show. Each flagged document overwrites
                // _dt_has_rows_, so the last flagged document's checkbox and zero total win. _has_
                // sums the totals of the flagged documents, and any positive sum forces success.
                // Example: only A8A skipped, chkA8A ticked and an A8A total of 0 gives the error,
                // while a total of 3 gives "Completed!".
                int _has_ = 0;
                if (IsA8ASuccess)
                {
                    if ((chkA8A.Checked && a8a_hasProcessed == 0)) _dt_has_rows_ = true;
                    else _dt_has_rows_ = false;
                    _has_ = _has_ + a8a_hasProcessed;
                }
                if (IsIR8ASuccess)
                {
                    if ((chkIR8A.Checked && ir8a_hasProcessed == 0)) _dt_has_rows_ = true;
                    else _dt_has_rows_ = false;
                    _has_ = _has_ + ir8a_hasProcessed;
                }
                if (IsIR8SSuccess)
                {
                    if ((chkIR8S.Checked && ir8s_hasProcessed == 0)) _dt_has_rows_ = true;
                    else _dt_has_rows_ = false;
                    _has_ = _has_ + ir8s_hasProcessed;
                }
                if (IsAmendSuccess_8B)
                {
                    if ((chkA8B.Checked && a8b_hasProcessed == 0)) _dt_has_rows_ = true;
                    else _dt_has_rows_ = false;
                    _has_ = _has_ + a8b_hasProcessed;
                }
                if (IsSuppSuccess)
                {
                    if ((chkSupp.Checked && supp_hasProcessed == 0)) _dt_has_rows_ = true;
                    else _dt_has_rows_ = false;
                    _has_ = _has_ + supp_hasProcessed;
                }

                if (_has_ > 0)
                    _dt_has_rows_ = false;

                // When no employee was skipped, including every "A" or "J" run, the result is
                // always "Completed!".
                if (!IsA8ASuccess && !IsIR8ASuccess && !IsIR8SSuccess && !IsAmendSuccess_8B && !IsSuppSuccess)
                    _dt_has_rows_ = false;

                if (_dt_has_rows_)
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, "No new record generated.<br>The employee(s) that you selected already submitted IRAS.<br>Please check at API Submission > API Submission Details.", 500, false);
                else
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, "Completed!");


                // The zero-pay report popup opens only when its box is ticked and iZeroCount, a
                // page field, is above 0. Otherwise the residence popup opens only if
                // sb_residence_value was set during this run.
                if (chkGeneratePayZero.Checked)
                {
                    if (iZeroCount > 0)
                    {
                        string popSrc = "ZeroEmployeeReport.aspx";
                        this.ShowDialogPopup(this.Page, popSrc, true, true, true, true, true, 1000, 600);
                    }
                }
                else
                {
                    if (Session["sb_residence_value"] != null)
                    {
                        string popSrc2 = "MessageDialog.aspx?";
                        this.ShowDialogPopup(this.Page, popSrc2, true, true, true, true, true, 1000, 600);
                    }
                }

                #region Duplicate Records
                // Duplicate A8B sub-records are read from DbConn's dataset after CloseDB. When any
                // are found, a report is written and the method returns, which skips the error log
                // and leaves the Session totals at "0".
                if (chkA8B.Checked)
                {
                    if (DbConn.dbDataSet != null)
                    {
                        DataTable dt_duplicate = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                        if (dt_duplicate != null && dt_duplicate.Rows.Count > 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                            sb.Append("\r\n--------------------------------------------------\r\n\r\n");
                            sb.Append("Employee Number       Section        RCB NO\r\n");
                            sb.Append("-----------------------------------------------\r\n");
                            for (int inc = 0; inc < dt_duplicate.Rows.Count; inc++)
                            {
                                // TYPE must contain an underscore, because only the part after the
                                // first one is printed, padded to 5 characters. Example: "X_AB"
                                // prints "AB   ".
                                sb.Append(dt_duplicate.Rows[inc]["EMP_NO"].ToString().Trim() + "                  " + dt_duplicate.Rows[inc]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ') + "         " + dt_duplicate.Rows[inc]["RCB_NO"]?.ToString());
                                sb.Append("\r\n");
                            }
                            // This report uses the same ErrorLog.txt file name as the error log
                            // written below.
                            GenerateTextFile(sb.ToString(), "ErrorLog.txt");
                            this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Duplicate sub-record exists. Please check records file.");

                            return;
                        }
                    }
                }
                #endregion

                #region Error Log
                // sbErrLog is a page field that this method does not write to. Anything already in
                // it is offered as ErrorLog.txt after the messages above.
                if (sbErrLog.Length > 0)
                {
                    MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                    GenerateTextFile(sbErrLog.ToString(), "ErrorLog.txt");
                }
                #endregion

                // The run totals are stored last, so they are set only when the method gets past
                // the duplicate check.
                Session["total_ir8a"] = ir8a_hasProcessed.ToString();
                Session["total_a8a"] = a8a_hasProcessed.ToString();
                Session["total_8s"] = ir8s_hasProcessed.ToString();

                Session["total_8b"] = a8b_hasProcessed.ToString();
                Session["total_8asupp"] = supp_hasProcessed.ToString();
            }
        }

    }
}
