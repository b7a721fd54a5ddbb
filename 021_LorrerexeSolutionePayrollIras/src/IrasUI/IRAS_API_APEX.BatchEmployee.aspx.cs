/*
 * Generates one IRAS API submission run for the logged-in company and year from the page's batch
 * indicator and form checkboxes. GetBatchEmployeeForAPI loads employees through CommonAdapter,
 * sorts them by name and asks the API client to split them into pieces of 200. It then deletes the
 * previous batch and calls ProcessAPI once per piece. Employee lists reach ProcessAPI only through
 * the class-level item object and Api_* fields, and the per-form subtotals come back through ref
 * parameters. After the database is closed, the method picks a result message, may open a popup,
 * writes a duplicate or error log file, and stores the five totals in Session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// When ticked, the end of GetBatchEmployeeForAPI may open the zero-employee report popup;
        /// when unticked, it may open the message dialog popup instead.
        /// </summary>
        protected CheckBox chkGeneratePayZero;
        /// <summary>
        /// Its state is copied into item.IsExcludeIr21Emp before any employee query runs, so every
        /// CommonAdapter call that receives item sees it.
        /// </summary>
        protected CheckBox chkExclude21;



        /// <summary>
        /// Control runs in this order: validate the form checkboxes, load already-processed records
        /// for an O run, load employees, split them into pieces, delete the previous batch, call
        /// ProcessAPI per piece, then report. The employee lists for each piece are not ProcessAPI
        /// arguments, so they are written to item and the Api_* fields immediately before each
        /// call.
        /// </summary>
        protected void GetBatchEmployeeForAPI()
        {
            OpenDB();

            DbConn.Timeout = 0;

            // Both settings go on item, the shared parameter object passed to every CommonAdapter
            // query below.
            item.IsExcludeIr21Emp = chkExclude21.Checked ? true : false;
            // The batch indicator drives the method. A and J read amendment data, and only A also
            // loads A8B and IR8S. Any other value, such as O, reads all employees and skips those
            // already submitted.
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;

            // dtErrLog, dtERROR and dtBLSingBS are built once and reused for every piece: only
            // their rows are cleared before each ProcessAPI call, so their columns stay as defined
            // here.
            DataTable dtErrLog = new DataTable();

            /* Start - IRAS API Implementation */
            DataColumn colData = new DataColumn("DATA", typeof(string));
            DataColumn colCount = new DataColumn("TOTAL", typeof(int));
            DataColumn colName = new DataColumn("NAME", typeof(string));

            dtErrLog.Columns.Add(colData);
            dtErrLog.Columns.Add(colCount);
            dtErrLog.Columns.Add(colName);

            // Error rows carry an employee code and a DOCUMENTID, the same two keys used when
            // filtering dtSuccessData below.
            DataTable dtERROR = new DataTable();

            DataColumn colEmpNo = new DataColumn("EMPCODE", typeof(string));
            DataColumn colIdNo = new DataColumn("ID", typeof(string));
            DataColumn colActive = new DataColumn("ACTIVE", typeof(string));
            DataColumn colRecordId = new DataColumn("RECORDID", typeof(string));
            DataColumn colDocId = new DataColumn("DOCUMENTID", typeof(string));

            dtERROR.Columns.Add(colEmpNo);
            dtERROR.Columns.Add(colIdNo);
            dtERROR.Columns.Add(colActive);
            dtERROR.Columns.Add(colRecordId);
            dtERROR.Columns.Add(colDocId);

            // Run-wide totals per form; each piece's sub_total_* values are added in after its
            // ProcessAPI call.
            int total_A8A = 0;
            int total_IR8A = 0;
            int total_IR8S = 0;
            int total_A8B = 0;
            int total_SUPP = 0;

            // Per-piece subtotals, zeroed before every ProcessAPI call and passed by ref so that
            // call can set them.
            int sub_total_A8A = 0;
            int sub_total_IR8A = 0;
            int sub_total_IR8S = 0;
            int sub_total_A8B = 0;
            int sub_total_SUPP = 0;

            CommonAdapter commonData = new CommonAdapter();
            DataTable dtEmpData = new DataTable();
            DataTable dtApxData = new DataTable();
            DataTable dtFormA8BData = new DataTable();
            DataTable dtIR8SData = new DataTable();
            string strEmpNo = string.Empty;
            string strEmpNo_SP = string.Empty;
            // blEmpData ends true only when the 'already submitted' warning is to be shown. It
            // starts true, and it is forced false by the A/J branch, by any non-zero total, or
            // when no bl* flag was raised.
            bool blEmpData = true;
            bool blAmendData = false;
            // Each bl* flag records that at least one employee in an O run was skipped because
            // dtSuccessData already holds a row for that form; the A/J branch never sets them.
            bool blA8A = false;
            bool blIR8A = false;
            bool blIR8S = false;
            bool blA8B = false;
            bool blSUPP = false;
            IrasApiBALClient obj = new IrasApiBALClient();
            // irasDataTables holds the IR8A-adjustment pieces or the all-employee pieces; the
            // other three lists hold the A8A, A8B and IR8S pieces. An empty list means that form
            // gets no ProcessAPI call.
            List<DataTable> irasDataTables = new List<DataTable>();
            List<DataTable> irasDataTables_A8A = new List<DataTable>();
            List<DataTable> irasDataTables_A8B = new List<DataTable>();
            List<DataTable> irasDataTables_IR8S = new List<DataTable>();
            IrasApi itemparam = new IrasApi();
            // One token is fetched here and used for the DeleteBatchBeforeInsert call in whichever
            // branch runs.
            AccessToken Token = base.GetAccessToken();

            // The Session totals are reset to 0 first, so any early return below leaves zero
            // totals rather than those of an earlier run.
            Session["total_ir8a"] = "0";
            Session["total_a8a"] = "0";
            Session["total_8s"] = "0";
            Session["total_8asupp"] = "0";
            Session["total_8b"] = "0";

            //SB Record Submission
            Session["sb_residence_value"] = null;
            // The columns are typed (decimal amounts, an int RECORDID, DateTime hire and
            // termination dates), so any row added to this table must supply values of those
            // types.
            DataTable dtBLSingBS = new DataTable("dtSummary");
            DataColumn colIDTYPE = new DataColumn("IDTYPE", typeof(string));
            DataColumn colEMPNO = new DataColumn("EMP_NO", typeof(string));
            DataColumn colSALARY = new DataColumn("SALARY", typeof(Decimal));
            DataColumn colBONUS = new DataColumn("BONUS", typeof(Decimal));
            DataColumn colDIRECTORFEE = new DataColumn("DIRECTORFEE", typeof(Decimal));
            DataColumn colOTHERS = new DataColumn("OTHERS", typeof(Decimal));
            DataColumn colCPF = new DataColumn("CPF", typeof(Decimal));
            DataColumn colDONATION = new DataColumn("DONATION", typeof(Decimal));
            DataColumn colMBF = new DataColumn("MBF", typeof(Decimal));
            DataColumn colIR8S = new DataColumn("IR8S", typeof(string));
            DataColumn colA8A = new DataColumn("A8A", typeof(string));
            DataColumn colIR8B = new DataColumn("IR8B", typeof(string));
            DataColumn colRECORDID = new DataColumn("RECORDID", typeof(int));
            DataColumn colHIREDDATE = new DataColumn("HIRED_DATE", typeof(DateTime));
            DataColumn colTERMINATIONDATE = new DataColumn("TERMINATION_DATE", typeof(DateTime));
            DataColumn colPROFIT = new DataColumn("PROFIT", typeof(Decimal));
            DataColumn colOTHERS_COM = new DataColumn("OTHERS_COMMISSIONAMT", typeof(Decimal));
            DataColumn colOTHERS_PENSION = new DataColumn("OTHERS_PENSIONAMT", typeof(Decimal));
            DataColumn colOTHERS_TRANS = new DataColumn("OTHERS_ALWTRANSAMT", typeof(Decimal));
            DataColumn colOTHERS_MEALS = new DataColumn("OTHERS_ALWENTERAMT", typeof(Decimal));
            DataColumn colOTHERS_ALWO = new DataColumn("OTHERS_ALWOTHERAMT", typeof(Decimal));
            DataColumn colLSCL = new DataColumn("OTHERS_LUMPSUM", typeof(Decimal));
            DataColumn colGRATUITY = new DataColumn("OTHERS_GRATUITY", typeof(Decimal));
            DataColumn colCT = new DataColumn("OTHERS_COMPENSATION", typeof(Decimal));
            DataColumn colNP = new DataColumn("OTHERS_NOTICEPAY", typeof(Decimal));
            DataColumn colEG = new DataColumn("OTHERS_EXGRATIAAMT", typeof(Decimal));
            DataColumn colOTHERS_X = new DataColumn("OTHERS_OTHERSAMT", typeof(Decimal));
            DataColumn colACCRUED_TRAVELLING = new DataColumn("OTHERS_ACCRUED2", typeof(Decimal));
            DataColumn colFPE = new DataColumn("OTHERS_FUNDPAIDEMPLOYER", typeof(Decimal));
            DataColumn colEREXCESSVOL = new DataColumn("OTHERS_EREXCESSVOL", typeof(Decimal));
            DataColumn colOSO = new DataColumn("OTHERS_SHAREOPTION", typeof(Decimal));
            DataColumn colVALUEINKIND = new DataColumn("OTHERS_VALUEINKIND", typeof(Decimal));


            dtBLSingBS.Columns.Add(colIDTYPE);
            dtBLSingBS.Columns.Add(colEMPNO);
            dtBLSingBS.Columns.Add(colSALARY);
            dtBLSingBS.Columns.Add(colBONUS);
            dtBLSingBS.Columns.Add(colDIRECTORFEE);
            dtBLSingBS.Columns.Add(colOTHERS);
            dtBLSingBS.Columns.Add(colCPF);
            dtBLSingBS.Columns.Add(colDONATION);
            dtBLSingBS.Columns.Add(colMBF);
            dtBLSingBS.Columns.Add(colIR8S);
            dtBLSingBS.Columns.Add(colA8A);
            dtBLSingBS.Columns.Add(colIR8B);
            dtBLSingBS.Columns.Add(colRECORDID);
            dtBLSingBS.Columns.Add(colHIREDDATE);
            dtBLSingBS.Columns.Add(colTERMINATIONDATE);
            dtBLSingBS.Columns.Add(colPROFIT);
            dtBLSingBS.Columns.Add(colOTHERS_COM);
            dtBLSingBS.Columns.Add(colOTHERS_PENSION);
            dtBLSingBS.Columns.Add(colOTHERS_TRANS);
            dtBLSingBS.Columns.Add(colOTHERS_MEALS);
            dtBLSingBS.Columns.Add(colOTHERS_ALWO);
            dtBLSingBS.Columns.Add(colLSCL);
            dtBLSingBS.Columns.Add(colGRATUITY);
            dtBLSingBS.Columns.Add(colCT);
            dtBLSingBS.Columns.Add(colNP);
            dtBLSingBS.Columns.Add(colEG);
            dtBLSingBS.Columns.Add(colOTHERS_X);
            dtBLSingBS.Columns.Add(colACCRUED_TRAVELLING);
            dtBLSingBS.Columns.Add(colFPE);
            dtBLSingBS.Columns.Add(colEREXCESSVOL);
            dtBLSingBS.Columns.Add(colOSO);
            dtBLSingBS.Columns.Add(colVALUEINKIND);

            /* End - IRAS API Implementation */

            DataTable dtErrData = new DataTable();

            #region Validation
            // At least one of the five form checkboxes must be ticked; otherwise a warning is
            // shown before anything is queried or deleted.
            if (chkA8A.Checked == false && chkIR8A.Checked == false && chkIR8S.Checked == false && chkA8B.Checked == false && chkSupp.Checked == false)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning,
                    "Please select file type before generate.");

                return;
            }
            #endregion
            DataTable dtSuccessData = new DataTable();
            // Only an O run loads the processed-record list; the per-form loops below use it to
            // skip employees already submitted.
            if (ddlBatchIndi.SelectedValue == "O")
            {
                // A false return aborts the run with the connection's error message, before any
                // batch is deleted.
                if (!commonData.GetAPIProcessed(ref DbConn, false, item, ddlBatchIndi.SelectedValue, ref dtSuccessData))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }

            string TblName = string.Empty;
            // A and J both read IR8A adjustment employees and, when chkA8A is ticked, appendix A8A
            // employees. A8B and IR8S are read only for A, so under J their piece lists stay
            // empty.
            if (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J")
            {

                // sPARAM carries the indicator into the amendment queries; the other branch fixes
                // it to O.
                item.sPARAM = ddlBatchIndi.SelectedValue;
                if (chkA8A.Checked == true)
                {
                    blAmendData = commonData.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref dtApxData);
                    if (dtApxData != null && dtApxData.Rows.Count > 0)
                    {
                        // The name is saved before sorting and put back afterwards, because
                        // CopyToDataTable builds a new table; this way the sorted copy carries the
                        // adapter table's name.
                        TblName = dtApxData.TableName;
                        //sort table by employee name
                        dtApxData = dtApxData.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                        dtApxData.TableName = TblName;

                        // SplitTable is called with 200; each resulting piece later becomes one
                        // ProcessAPI call with its own piece number.
                        irasDataTables_A8A = obj.SplitTable(dtApxData, 200);
                    }
                }
                // IR8A adjustment data is loaded for A and J whether or not chkIR8A is ticked;
                // that checkbox only decides later whether the data is sent.
                blAmendData = commonData.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dtEmpData);
                if (dtEmpData != null && dtEmpData.Rows.Count > 0)
                {
                    TblName = dtEmpData.TableName;
                    //sort table by employee name
                    dtEmpData = dtEmpData.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                    dtEmpData.TableName = TblName;

                    irasDataTables = obj.SplitTable(dtEmpData, 200);
                }

                // The A8B load also requires indicator A, so a J run never loads A8B data even
                // when chkA8B is ticked.
                if (chkA8B.Checked == true && ddlBatchIndi.SelectedValue == "A")
                {
                    blAmendData = commonData.GetAppendix8BEmployees(ref DbConn, false, item, ref dtFormA8BData);
                    if (dtFormA8BData != null && dtFormA8BData.Rows.Count > 0)
                    {
                        TblName = dtFormA8BData.TableName;
                        //sort table by employee name
                        dtFormA8BData = dtFormA8BData.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                        dtFormA8BData.TableName = TblName;

                        irasDataTables_A8B = obj.SplitTable(dtFormA8BData, 200);
                    }
                }

                if (chkIR8S.Checked == true && ddlBatchIndi.SelectedValue == "A")
                {
                    blAmendData = commonData.GetIr8SEmployees(ref DbConn, false, item, ref dtIR8SData);
                    if (dtIR8SData != null && dtIR8SData.Rows.Count > 0)
                    {
                        TblName = dtIR8SData.TableName;
                        //sort table by employee name
                        dtIR8SData = dtIR8SData.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                        dtIR8SData.TableName = TblName;

                        irasDataTables_IR8S = obj.SplitTable(dtIR8SData, 200);
                    }
                }
            }
            else
            {
                // Any indicator other than A or J reads every employee, and that single piece list
                // serves all five forms.
                item.sPARAM = "O";
                blAmendData = commonData.GetAllEmployee(ref DbConn, false, item, ref dtEmpData);
                if (dtEmpData != null && dtEmpData.Rows.Count > 0)
                {
                    TblName = dtEmpData.TableName;
                    //sort table by employee name
                    dtEmpData = dtEmpData.AsEnumerable().OrderBy(c => c["EMP_NAME"]).CopyToDataTable();
                    dtEmpData.TableName = TblName;

                    irasDataTables = obj.SplitTable(dtEmpData, 200);
                }
            }
            // count numbers the pieces from 1 and is passed to ProcessAPI. In the A/J branch it
            // restarts at 0 before each form's piece list.
            int count = 0;
            // Builds whole-run lists before any piece is processed. For E1, E2, E3, strEmpNo
            // becomes E1','E2','E3 (the trailing three characters are cut) and strEmpNo_SP becomes
            // E1,E2,E3 (one trailing comma cut).
            if (dtEmpData != null && dtEmpData.Rows.Count > 0)
            {
                for (int i = 0; i < dtEmpData.Rows.Count; i++)
                {
                    strEmpNo += dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    strEmpNo_SP += dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                }
                if (strEmpNo != string.Empty) strEmpNo = strEmpNo.Substring(0, strEmpNo.Length - 3);
                if (strEmpNo_SP != string.Empty) strEmpNo_SP = strEmpNo_SP.Substring(0, strEmpNo_SP.Length - 1);

                // In the O path these whole-run lists stay on item for every piece; in the A/J
                // path they are cleared, and the IR8A loop replaces them per piece.
                item.sEmployeeList = strEmpNo;
                item.sEmp2 = strEmpNo;
                item.sEmpAll_SP = strEmpNo_SP;
            }

            if (ddlBatchIndi.SelectedValue == "O")
            {
                itemparam.COMPANY_CODE = item.sCompanyCode;
                itemparam.YEAR = LoginSession.Year;
                itemparam.USERID = PayrollSession.sUserId;
                itemparam.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
                // Called once with company, year, user and indicator before the piece loop, never
                // once per piece.
                obj.DeleteBatchBeforeInsert(itemparam, Token);
                if (irasDataTables != null && irasDataTables.Count() > 0)
                {
                    for (int m = 0; m < irasDataTables.Count(); m++)
                    {
                        count++;
                        // The working table is replaced by a copy of the current piece, so from
                        // here dtEmpData holds only that piece's rows.
                        dtEmpData.Clear();
                        dtEmpData = irasDataTables[m].Copy();
                        // The Api_* fields are class-level, so they are emptied for every piece.
                        // Each form gets a comma list (Api_X) and a quoted list (Api_X_All).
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

                        // Clearing rows rather than recreating the tables keeps the columns built
                        // above and drops the previous piece's rows.
                        dtErrLog.Rows.Clear();
                        dtERROR.Rows.Clear();
                        dtBLSingBS.Rows.Clear();
                        sub_total_A8A = 0;
                        sub_total_IR8A = 0;
                        sub_total_IR8S = 0;
                        sub_total_A8B = 0;
                        sub_total_SUPP = 0;

                        if (dtEmpData != null && dtEmpData.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtEmpData.Rows.Count; i++)
                            {

                                // Each of the five loops checks the piece against dtSuccessData
                                // for one DOCUMENTID. A match raises that form's flag and skips
                                // the employee for that form only, so an employee already
                                // submitted for A8A can still appear in the IR8A list.
                                if (dtSuccessData != null && dtSuccessData.Rows.Count > 0)
                                {
                                    DataRow[] foundRecordA8A;
                                    // Apostrophes are doubled because the value sits inside a
                                    // quoted DataTable.Select literal; an employee number AB'1
                                    // gives the filter EMPCODE = 'AB''1'.
                                    foundRecordA8A = dtSuccessData.Select("EMPCODE = '" + dtEmpData.Rows[i]["EMP_NO"].ToString().Replace("'", "''") + "' AND DOCUMENTID='A8A'");

                                    if (foundRecordA8A != null && foundRecordA8A.Length > 0)
                                    {
                                        blA8A = true;
                                        continue;
                                    }
                                }
                                // For two unsubmitted employees E1 and E2, Api_A8A grows to E1,E2,
                                // and Api_A8A_All grows to E1','E2',' before trimming.
                                Api_A8A = Api_A8A + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                Api_A8A_All = Api_A8A_All + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                            }
                            for (int i = 0; i < dtEmpData.Rows.Count; i++)
                            {

                                if (dtSuccessData != null && dtSuccessData.Rows.Count > 0)
                                {
                                    DataRow[] foundRecordA8B;
                                    foundRecordA8B = dtSuccessData.Select("EMPCODE = '" + dtEmpData.Rows[i]["EMP_NO"].ToString().Replace("'", "''") + "' AND DOCUMENTID='A8B'");

                                    if (foundRecordA8B != null && foundRecordA8B.Length > 0)
                                    {
                                        blA8B = true;
                                        continue;
                                    }
                                }
                                Api_A8B = Api_A8B + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                Api_A8B_All = Api_A8B_All + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                            }
                            for (int i = 0; i < dtEmpData.Rows.Count; i++)
                            {

                                if (dtSuccessData != null && dtSuccessData.Rows.Count > 0)
                                {
                                    DataRow[] foundRecordIR8A;
                                    foundRecordIR8A = dtSuccessData.Select("EMPCODE = '" + dtEmpData.Rows[i]["EMP_NO"].ToString().Replace("'", "''") + "' AND DOCUMENTID='IR8A'");

                                    if (foundRecordIR8A != null && foundRecordIR8A.Length > 0)
                                    {
                                        blIR8A = true;
                                        continue;
                                    }
                                }
                                Api_IR8A = Api_IR8A + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                Api_IR8A_All = Api_IR8A_All + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                            }
                            for (int i = 0; i < dtEmpData.Rows.Count; i++)
                            {
                                if (dtSuccessData != null && dtSuccessData.Rows.Count > 0)
                                {
                                    DataRow[] foundRecordIR8S;
                                    foundRecordIR8S = dtSuccessData.Select("EMPCODE = '" + dtEmpData.Rows[i]["EMP_NO"].ToString().Replace("'", "''") + "' AND DOCUMENTID='IR8S'");

                                    if (foundRecordIR8S != null && foundRecordIR8S.Length > 0)
                                    {
                                        blIR8S = true;
                                        continue;
                                    }
                                }
                                Api_IR8S = Api_IR8S + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                Api_IR8S_All = Api_IR8S_All + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                            }
                            for (int i = 0; i < dtEmpData.Rows.Count; i++)
                            {
                                if (dtSuccessData != null && dtSuccessData.Rows.Count > 0)
                                {
                                    DataRow[] foundRecordSUPP;
                                    foundRecordSUPP = dtSuccessData.Select("EMPCODE = '" + dtEmpData.Rows[i]["EMP_NO"].ToString().Replace("'", "''") + "' AND DOCUMENTID='SUPP'");

                                    if (foundRecordSUPP != null && foundRecordSUPP.Length > 0)
                                    {
                                        blSUPP = true;
                                        continue;
                                    }
                                }
                                Api_SUPP = Api_SUPP + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                Api_SUPP_All = Api_SUPP_All + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                            }
                        }

                        // The trailing separators are cut: one character from the comma lists and
                        // three from the quoted lists. A list stays empty when every employee in
                        // the piece was already submitted for that form.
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

                        // The quoted A8A and A8B lists are placed on item for this piece; the
                        // other forms' lists stay only on the Api_* fields.
                        if (ddlBatchIndi.SelectedValue == "O")
                        {
                            item.AppendixEmployee = Api_A8A_All;
                            item.ShareOptionEmployee = Api_A8B_All;
                        }
                        // This O call passes null as the last argument, where the A/J calls pass
                        // the form being processed.
                        ProcessAPI(dtBLSingBS, dtErrLog, dtERROR,
                        ref sub_total_A8A, ref sub_total_IR8A, ref sub_total_IR8S,
                        ref sub_total_A8B, ref sub_total_SUPP, count, null);
                        //Total Value
                        total_IR8A = total_IR8A + sub_total_IR8A;
                        // Subtotals are added after every call; for example, sub_total_IR8A of 150
                        // and then 40 over two pieces gives total_IR8A 190.
                        total_A8B = total_A8B + sub_total_A8B;
                        total_IR8S = total_IR8S + sub_total_IR8S;
                        total_A8A = total_A8A + sub_total_A8A;
                        total_SUPP = total_SUPP + sub_total_SUPP;
                    }
                }
            }
            else
            {
                // In the A/J path blEmpData starts false and no bl* flag is ever raised, so the
                // 'already submitted' warning cannot appear for these runs.
                blEmpData = false;

                itemparam.COMPANY_CODE = item.sCompanyCode;
                itemparam.YEAR = LoginSession.Year;
                itemparam.USERID = PayrollSession.sUserId;
                itemparam.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
                obj.DeleteBatchBeforeInsert(itemparam, Token);
                // Forms are processed in turn (A8A, A8B, IR8S, then IR8A). Each form has its own
                // count starting at 1 and passes its own document type to ProcessAPI.
                if (irasDataTables_A8A != null && irasDataTables_A8A.Count() > 0)
                {
                    count = 0;
                    // Cleared before the loop, so a J run, which does not fill the list below,
                    // passes an empty AppendixEmployee rather than one left over from an earlier
                    // step.
                    item.AppendixEmployee = string.Empty;
                    for (int m = 0; m < irasDataTables_A8A.Count(); m++)
                    {
                        count++;
                        dtApxData.Clear();
                        dtApxData = irasDataTables_A8A[m].Copy();

                        dtErrLog.Rows.Clear();
                        dtERROR.Rows.Clear();
                        dtBLSingBS.Rows.Clear();
                        sub_total_A8A = 0;
                        sub_total_IR8A = 0;
                        sub_total_IR8S = 0;
                        sub_total_A8B = 0;
                        sub_total_SUPP = 0;
                        // The A8A quoted list is rebuilt from this piece alone; for example, two
                        // rows give E1','E2.
                        string a8a_emplist = "";
                        if (chkA8A.Checked == true && ddlBatchIndi.SelectedValue == "A")
                        {
                            if (dtApxData != null && dtApxData.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtApxData.Rows.Count; i++)
                                {
                                    a8a_emplist = a8a_emplist + dtApxData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }

                                if (a8a_emplist != string.Empty) a8a_emplist = a8a_emplist.Substring(0, a8a_emplist.Length - 3);
                            }
                            item.AppendixEmployee = a8a_emplist;
                        }
                        ProcessAPI(dtBLSingBS, dtErrLog, dtERROR,
                        ref sub_total_A8A, ref sub_total_IR8A, ref sub_total_IR8S,
                        ref sub_total_A8B, ref sub_total_SUPP, count, "A8A");
                        //Total Value
                        total_IR8A = total_IR8A + sub_total_IR8A;
                        total_A8B = total_A8B + sub_total_A8B;
                        total_IR8S = total_IR8S + sub_total_IR8S;
                        total_A8A = total_A8A + sub_total_A8A;
                        total_SUPP = total_SUPP + sub_total_SUPP;
                    }
                }
                if (irasDataTables_A8B != null && irasDataTables_A8B.Count() > 0)
                {
                    count = 0;
                    // ShareOptionEmployee is reset before the A8B pieces and then replaced with
                    // each piece's quoted list.
                    item.ShareOptionEmployee = string.Empty;
                    for (int m = 0; m < irasDataTables_A8B.Count(); m++)
                    {
                        count++;
                        dtFormA8BData.Clear();
                        dtFormA8BData = irasDataTables_A8B[m].Copy();

                        dtErrLog.Rows.Clear();
                        dtERROR.Rows.Clear();
                        dtBLSingBS.Rows.Clear();
                        sub_total_A8A = 0;
                        sub_total_IR8A = 0;
                        sub_total_IR8S = 0;
                        sub_total_A8B = 0;
                        sub_total_SUPP = 0;
                        string shareOption_Emplist = "";
                        if (chkA8B.Checked == true && ddlBatchIndi.SelectedValue == "A")
                        {
                            if (dtFormA8BData != null && dtFormA8BData.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtFormA8BData.Rows.Count; i++)
                                {
                                    shareOption_Emplist = shareOption_Emplist + dtFormA8BData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }

                                if (shareOption_Emplist != string.Empty) shareOption_Emplist = shareOption_Emplist.Substring(0, shareOption_Emplist.Length - 3);
                            }
                            item.ShareOptionEmployee = shareOption_Emplist;
                        }
                        ProcessAPI(dtBLSingBS, dtErrLog, dtERROR,
                        ref sub_total_A8A, ref sub_total_IR8A, ref sub_total_IR8S,
                        ref sub_total_A8B, ref sub_total_SUPP, count, "A8B");
                        //Total Value
                        total_IR8A = total_IR8A + sub_total_IR8A;
                        total_A8B = total_A8B + sub_total_A8B;
                        total_IR8S = total_IR8S + sub_total_IR8S;
                        total_A8A = total_A8A + sub_total_A8A;
                        total_SUPP = total_SUPP + sub_total_SUPP;
                    }
                }
                if (irasDataTables_IR8S != null && irasDataTables_IR8S.Count() > 0)
                {
                    count = 0;
                    // Ir8sEmployee is reset before the IR8S pieces and then replaced with each
                    // piece's quoted list.
                    item.Ir8sEmployee = string.Empty;
                    for (int m = 0; m < irasDataTables_IR8S.Count(); m++)
                    {
                        count++;
                        dtIR8SData.Clear();
                        dtIR8SData = irasDataTables_IR8S[m].Copy();

                        dtErrLog.Rows.Clear();
                        dtERROR.Rows.Clear();
                        dtBLSingBS.Rows.Clear();
                        sub_total_A8A = 0;
                        sub_total_IR8A = 0;
                        sub_total_IR8S = 0;
                        sub_total_A8B = 0;
                        sub_total_SUPP = 0;
                        string ir8s_Emplist = "";
                        if (chkIR8S.Checked == true && ddlBatchIndi.SelectedValue == "A")
                        {
                            if (dtIR8SData != null && dtIR8SData.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtIR8SData.Rows.Count; i++)
                                {
                                    ir8s_Emplist = ir8s_Emplist + dtIR8SData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }

                                if (ir8s_Emplist != string.Empty) ir8s_Emplist = ir8s_Emplist.Substring(0, ir8s_Emplist.Length - 3);
                            }
                            item.Ir8sEmployee = ir8s_Emplist;
                        }
                        ProcessAPI(dtBLSingBS, dtErrLog, dtERROR,
                        ref sub_total_A8A, ref sub_total_IR8A, ref sub_total_IR8S,
                        ref sub_total_A8B, ref sub_total_SUPP, count, "IR8S");
                        //Total Value
                        total_IR8A = total_IR8A + sub_total_IR8A;
                        total_A8B = total_A8B + sub_total_A8B;
                        total_IR8S = total_IR8S + sub_total_IR8S;
                        total_A8A = total_A8A + sub_total_A8A;
                        total_SUPP = total_SUPP + sub_total_SUPP;
                    }
                }

                if (irasDataTables != null && irasDataTables.Count() > 0)
                {
                    // sEmployeeList is cleared whenever IR8A pieces exist, even if chkIR8A is
                    // unticked and no IR8A call follows.
                    item.sEmployeeList = string.Empty;
                    // IR8A pieces are sent only when chkIR8A is ticked, although the adjustment
                    // data was loaded regardless of it.
                    if (chkIR8A.Checked == true && (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J"))
                    {
                        count = 0;
                        for (int m = 0; m < irasDataTables.Count(); m++)
                        {
                            count++;
                            dtEmpData.Clear();
                            dtEmpData = irasDataTables[m].Copy();

                            dtErrLog.Rows.Clear();
                            dtERROR.Rows.Clear();
                            dtBLSingBS.Rows.Clear();
                            sub_total_A8A = 0;
                            sub_total_IR8A = 0;
                            sub_total_IR8S = 0;
                            sub_total_A8B = 0;
                            sub_total_SUPP = 0;

                            Api_IR8A = string.Empty;
                            Api_IR8A_All = string.Empty;
                            if (dtEmpData != null && dtEmpData.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtEmpData.Rows.Count; i++)
                                {
                                    Api_IR8A = Api_IR8A + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                    Api_IR8A_All = Api_IR8A_All + dtEmpData.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                                }
                            }

                            if (Api_IR8A != string.Empty) Api_IR8A = Api_IR8A.Substring(0, Api_IR8A.Length - 1);
                            if (Api_IR8A_All != string.Empty) Api_IR8A_All = Api_IR8A_All.Substring(0, Api_IR8A_All.Length - 3);

                            // Unlike the O path, the lists on item are per piece here:
                            // sEmployeeList and sEmp2 get the quoted list, and sEmpAll_SP gets the
                            // comma list.
                            item.sEmployeeList = Api_IR8A_All;
                            item.sEmp2 = Api_IR8A_All;
                            item.sEmpAll_SP = Api_IR8A;

                            ProcessAPI(dtBLSingBS, dtErrLog, dtERROR,
                        ref sub_total_A8A, ref sub_total_IR8A, ref sub_total_IR8S,
                        ref sub_total_A8B, ref sub_total_SUPP, count, "IR8A");
                            //Total Value
                            total_IR8A = total_IR8A + sub_total_IR8A;
                            total_A8B = total_A8B + sub_total_A8B;
                            total_IR8S = total_IR8S + sub_total_IR8S;
                            total_A8A = total_A8A + sub_total_A8A;
                            total_SUPP = total_SUPP + sub_total_SUPP;
                        }
                    }
                }
            }

            // Closed once, after every piece of every form; the reporting below uses in-memory
            // totals and flags plus DbConn.dbDataSet.
            CloseDB();

            // Each flagged form overwrites blEmpData, so when several flags are raised, the last
            // one checked (SUPP is last) decides before the total check below.
            int CheckError = 0;
            // Example: blA8A true, chkA8A ticked and total_A8A 0 set blEmpData true. If blIR8A is
            // also true and total_IR8A is 5, it then becomes false.
            if (blA8A == true)
            {
                if (chkA8A.Checked == true && total_A8A == 0)
                    blEmpData = true;
                else
                    blEmpData = false;

                CheckError = CheckError + total_A8A;
            }
            if (blIR8A == true)
            {
                if (chkIR8A.Checked == true && total_IR8A == 0)
                    blEmpData = true;
                else
                    blEmpData = false;

                CheckError = CheckError + total_IR8A;
            }
            if (blIR8S == true)
            {
                if (chkIR8S.Checked == true && total_IR8S == 0)
                    blEmpData = true;
                else
                    blEmpData = false;

                CheckError = CheckError + total_IR8S;
            }
            if (blA8B == true)
            {
                if (chkA8B.Checked == true && total_A8B == 0)
                    blEmpData = true;
                else
                    blEmpData = false;

                CheckError = CheckError + total_A8B;
            }
            if (blSUPP == true)
            {
                if (chkSupp.Checked == true && total_SUPP == 0)
                    blEmpData = true;
                else
                    blEmpData = false;

                CheckError = CheckError + total_SUPP;
            }
            // The value accumulated in the branches above is replaced by the sum of all five
            // totals. A sum above 0 means the run produced records, so the 'Completed!' message is
            // shown.
            CheckError = total_A8A + total_IR8A + total_IR8S + total_A8B + total_SUPP;
            if (CheckError > 0)
                blEmpData = false;

            // When no form was flagged as already submitted, the warning is never shown, whatever
            // the totals.
            if (blA8A == false && blIR8A == false && blIR8S == false && blA8B == false && blSUPP == false)
                blEmpData = false;

            // The warning path requires all totals at 0, some employees skipped as already
            // submitted, and the deciding flagged form's checkbox ticked.
            if (blEmpData == true)
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning,
                    "No new record generated." +
                    "<br>The employee(s) that you selected already submitted IRAS." +
                    "<br>Please check at API Submission > API Submission Details.", 500, false);
            else
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Completed!");

            //Zero Employees
            if (chkGeneratePayZero.Checked == true)
            {
                // iZeroCount is read from the class, and the zero-employee report opens only when
                // it is above 0.
                if (iZeroCount > 0)
                {
                    string _popupName = "ZeroEmployeeReport.aspx";
                    ShowDialogPopup(this.Page, _popupName, true, true, true, true, true, 1000, 600);
                }
            }
            else
            {
                // sb_residence_value was set to null at the start, so a value here was stored
                // after this method began. This check runs only when chkGeneratePayZero is
                // unticked.
                if (Session["sb_residence_value"] != null)
                {
                    string _popupName = "MessageDialog.aspx?";
                    ShowDialogPopup(this.Page, _popupName, true, true, true, true, true, 1000, 600);
                }
            }

            // Only when chkA8B is ticked are duplicate sub-records checked; they are read from the
            // dtStock_Duplicate_Record table in DbConn.dbDataSet.
            if (chkA8B.Checked)
            {
                if (DbConn.dbDataSet != null)
                {
                    // The indexer by name returns null when that table is absent, and the check is
                    // then skipped.
                    DataTable dtstock_duplicate_record = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
                    if (dtstock_duplicate_record != null && dtstock_duplicate_record.Rows.Count > 0)
                    {
                        StringBuilder sbCheckRecord = new StringBuilder();

                        sbCheckRecord.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                        sbCheckRecord.Append("\r\n--------------------------------------------------\r\n");
                        sbCheckRecord.Append("\r\n");
                        sbCheckRecord.Append("Employee Number       Section        RCB NO\r\n");
                        sbCheckRecord.Append("-----------------------------------------------\r\n");

                        for (int i = 0; i < dtstock_duplicate_record.Rows.Count; i++)
                        {
                            // Each line shows EMP_NO, the part of TYPE after the first underscore
                            // padded to 5 characters, and RCB_NO. TYPE must contain an underscore,
                            // or Split('_')[1] throws; for example, X_AB shows AB followed by
                            // three spaces.
                            sbCheckRecord.Append(dtstock_duplicate_record.Rows[i]["EMP_NO"].ToString().Trim() + "                  "
                                + dtstock_duplicate_record.Rows[i]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ').ToString() + "         "
                                + dtstock_duplicate_record.Rows[i]["RCB_NO"] + "");
                            sbCheckRecord.Append("\r\n");
                        }
                        // The report is written as ErrorLog.txt and the method returns. The
                        // sbErrLog check and the Session totals below are then skipped, so those
                        // totals stay at the 0 set at the start.
                        GenerateTextFile(sbCheckRecord.ToString(), "ErrorLog.txt");
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Duplicate sub-record exists. Please check records file.");
                        return;
                    }
                }
            }

            // sbErrLog is a class-level builder; any text in it triggers a prompt and a file with
            // the same ErrorLog.txt name used by the duplicate report.
            if (sbErrLog.Length > 0)
            {
                MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
                GenerateTextFile(sbErrLog.ToString(), "ErrorLog.txt");
            }

            // The totals are stored as strings and are reached only when the duplicate sub-record
            // return did not happen.
            Session["total_ir8a"] = total_IR8A.ToString();
            Session["total_a8a"] = total_A8A.ToString();
            Session["total_8s"] = total_IR8S.ToString();
            Session["total_8b"] = total_A8B.ToString();
            Session["total_8asupp"] = total_SUPP.ToString();
        }
    }
}
