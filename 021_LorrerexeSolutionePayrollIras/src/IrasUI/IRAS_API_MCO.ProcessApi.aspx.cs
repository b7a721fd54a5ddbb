/*
 * Builds year-end tax form data for a company, sends it through IrasApiBALClient, and serves the
 * related downloads and token polling for the page. ProcessAPI checks the employees and copies
 * page settings into the shared item object. It then calls the per-form builders that fill
 * dtIrasData and dtIrasDataEmpNo, gathers their check lists into session, and passes the rows to
 * CreateBatchString. CreateBatchString turns each filled form row into an IrasApi record and sends
 * all records together with the employee detail rows and the summary table under one access token.
 * Other handlers reload data when the company or batch changes, export submitted messages and
 * listings, and fill an IR8A summary workbook with FlexCel. RefreshApiTokenChecker keeps a
 * countdown in session while it waits for a CorpPass token.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Iras;
using RestSharp;
using System.Web.Services;
using Lorrerex.WebUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        #region #1 Irasdata

        /// <summary>
        /// Builds the data for one batch and sends it only if the last builder that ran succeeded.
        /// The ref counters A8A, IR8A, IR8S, IR8B and SUPP are passed on to CreateBatchString,
        /// which adds to them. If Amendment is "A8A" or "IR8A", only that builder runs, and only
        /// when its checkbox is ticked. Any other value, including the null default, runs every
        /// ticked form in this order: A8A, IR8A, IR8S, A8B, Supplementary.
        /// </summary>
        protected void ProcessAPI(DataTable dtSummary, DataTable dtIrasData, DataTable dtIrasDataEmpNo, ref int A8A, ref int IR8A, ref int IR8S, ref int IR8B, ref int SUPP, int BatchID, string Amendment = null)
        {
            // Rows from an earlier run in the same table are cleared first, so they are not sent a
            // second time.
            dtIrasData.Rows.Clear();
            CommonAdapter cAdap = new CommonAdapter();
            bool res = false;
            // The connection is opened only when none exists. The same check is repeated before
            // each builder call below.
            if (DbConn.dbConn == null) OpenDB();

            // When CheckInvalidEmpNo returns false, the connection is closed and nothing is built
            // or sent.
            if (!CheckInvalidEmpNo())
            { CloseDB(); return; }

            if (chkIR8A.Checked)
            {
                // Any duplicate adjustment records are written to InvalidData.txt, and the run
                // stops before any form data is built.
                StringBuilder sbdraw = cAdap.CheckDuplicateAdjustment(item, ref DbConn);
                if (sbdraw.Length > 0)
                {
                    GenerateTextFile(sbdraw.ToString(), "InvalidData.txt");
                    this.MsgBoxPayroll(Page, MessageIcon.Warning, "IR8A Adjustment duplicate found!");
                    return;
                }
            }

            // The settings on item and itemIR8 are set only for batch id 1. For any other batch id
            // they keep whatever values item already holds.
            if (BatchID == 1)
            {
                // Batch indicator "O" unticks and locks the negative-conversion checkbox, so
                // item.IsNegative is false for that indicator.
                if (ddlBatchIndi.SelectedValue == "O")
                {
                    chkIsNegative.Checked = false;
                    chkIsNegative.Enabled = false;
                }
                else
                {
                    chkIsNegative.Enabled = true;
                }

                if (chkIsNegative.Checked)
                {
                    itemIR8.IS_CONV_NEGATIVE = true;
                    item.IsNegative = true;
                }
                else
                {
                    itemIR8.IS_CONV_NEGATIVE = false;
                    item.IsNegative = false;
                }
                // This runs only when the casual labour setting is "1". An adapter result of "T"
                // becomes true and any other result becomes false.
                if (PayrollSession.CasualLabourSystem == "1")
                {
                    item.CASUAL_EE_BORN_BY_ER = cAdap.IsCasualEeBornByEr(ref DbConn, true) == "T" ? true : false;
                }

                item.FORMAT = sFormat;
                item.sPayCodeGrossWage = GetGrossPayCode();
                item.sBatchIndicator = ddlBatchIndi.SelectedValue;
                item.IsESubmission = true;

                // Allowance data is loaded only when A8A or IR8A is ticked. If the load fails,
                // DbConn.ErrMsg is shown and the run ends without sending.
                if (chkA8A.Checked || chkIR8A.Checked)
                {
                    bResult = cAdap.GetAllAllownace(ref DbConn, true, item);
                    if (!bResult)
                    { MsgBox.ErrPrompt(Page, DbConn.ErrMsg); return; }
                }

                // The pay code groups for the IR8A fields are resolved only when IR8A is ticked.
                // The benefit-in-kind codes below are also needed for A8A.
                if (chkIR8A.Checked)
                {
                    item.sPayCodeBonus = GetBonusPayCode();
                    item.sPayCodeDirectorFees = GetDirectorPayCode();
                    item.sPayCodeGrossCommision = GetCommissionPayCode();
                    item.sPayCodePension = GetPensionPayCode();
                    item.sPayCodeTransPort = GetTransportPayCode();
                    item.sPayCOdeEntertainment = GetEntertainmentPayCode();
                    item.sPayCodeOther = GetOtherAllowPayCode();

                    item.sPayCodeGratuity = GetGratuityPayCode();
                    item.sPayCodeCompensation = GetCompensationPayCode();
                    item.sPayCodeNoticePay = GetNoticePayPayCode();
                    item.sPayCodeExGratia = GetExGratiaPayCode();
                    item.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode();
                    item.sPayCodeOtherFundContribution = GetOtherFundContribution();
                    item.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction();
                }
                if (chkA8A.Checked || chkIR8A.Checked)
                {
                    item.sPayCodeBenefitInKind = GetBenefitInKind();
                }
            }

            // The employee list strings are reset before any builder runs, so no list from an
            // earlier call carries over.
            item.sEmployeeList = string.Empty;
            item.sEmp2 = string.Empty;
            item.sEmpAll_SP = string.Empty;

            // The amendment paths run a single builder and generate no check list.
            if (Amendment == "A8A")
            {
                if (chkA8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    res = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!res) { return; }
                }
            }
            else if (Amendment == "IR8A")
            {
                if (chkIR8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    res = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);
                    if (!res) { return; }
                }
            }
            else
            {
                if (chkA8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    res = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!res) { return; }
                    // After A8A data is built, its check list is generated from dt_APPENDIX8A in
                    // the shared DataSet. A non-empty return from GenerateCheckList ends the run
                    // without sending. Entries written into CheckListAppendix8A only add "Appendix
                    // 8A" to the IsHasCheckingReport label.
                    IRAS_REPORT cRpt = new IRAS_REPORT();
                    DataTable dtA8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                    // The check list for A8A covers the employees that the A8A builder left in
                    // item.AppendixEmployee.
                    item.sEmployeeList = item.AppendixEmployee;
                    string ActionChkList = cRpt.GenerateCheckList(item, dtA8A, "A8A", ref CheckListAppendix8A, DbConn);
                    if (ActionChkList != string.Empty)
                    {
                        return;
                    }

                    if (CheckListAppendix8A != string.Empty)
                    {
                        if (IsHasCheckingReport != string.Empty)
                            IsHasCheckingReport += ", Appendix 8A";
                        else
                            IsHasCheckingReport = "Appendix 8A";
                    }
                }

                if (chkIR8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    res = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);
                    if (!res) { return; }

                    // When A8A is not ticked, its check list is still generated here from an empty
                    // table. An IR8A-only run therefore still collects Appendix 8A entries and can
                    // still be stopped by them.
                    if (!chkA8A.Checked)
                    {
                        DataTable dtIR = new DataTable();
                        IRAS_REPORT cRpt = new IRAS_REPORT();
                        item.sEmployeeList = item.sEmployeeList;
                        string ActionChkList = cRpt.GenerateCheckList(item, dtIR, "A8A", ref CheckListAppendix8A, DbConn);
                        if (ActionChkList != string.Empty)
                        {
                            return;
                        }

                        if (CheckListAppendix8A != string.Empty)
                        {
                            if (IsHasCheckingReport != string.Empty)
                                IsHasCheckingReport += ", Appendix 8A";
                            else
                                IsHasCheckingReport = "Appendix 8A";
                        }
                    }

                    // The same applies to Appendix 8B when A8B is not ticked, using
                    // CheckListAppendix8B.
                    if (!chkA8B.Checked)
                    {
                        DataTable dtIR = new DataTable();
                        IRAS_REPORT cRpt = new IRAS_REPORT();
                        item.sEmployeeList = item.sEmployeeList;
                        string ActionChkList = cRpt.GenerateCheckList(item, dtIR, "A8B", ref CheckListAppendix8B, DbConn);
                        if (ActionChkList != string.Empty)
                        {
                            return;
                        }

                        if (CheckListAppendix8B != string.Empty)
                        {
                            if (IsHasCheckingReport != string.Empty)
                                IsHasCheckingReport += ", Appendix 8B";
                            else
                                IsHasCheckingReport = "Appendix 8B";
                        }
                    }
                }

                // The IR8S builder has no check list step, and only its boolean result affects the
                // run.
                if (chkIR8S.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    res = GetIR8S2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!res) { return; }
                }

                // The A8B check list is generated from dt_Main in the shared DataSet after
                // GetAppendix8BE2015 fills it.
                if (chkA8B.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    res = GetAppendix8BE2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!res) { return; }
                    IRAS_REPORT cRpt = new IRAS_REPORT();
                    DataTable dtA8B = DbConn.dbDataSet.Tables["dt_Main"];
                    string ActionChkList = cRpt.GenerateCheckList(item, dtA8B, "A8B", ref CheckListAppendix8B, DbConn);
                    if (ActionChkList != string.Empty)
                    {
                        return;
                    }

                    if (CheckListAppendix8B != string.Empty)
                    {
                        if (IsHasCheckingReport != string.Empty)
                            IsHasCheckingReport += ", Appendix 8B";
                        else
                            IsHasCheckingReport = "Appendix 8B";
                    }
                }

                // The supplementary builder runs last, so when it is ticked its result decides
                // whether the batch is sent.
                if (chkSupp.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    res = GetIR8ASupplimentary2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!res) { return; }
                }
            }

            // The pay items hint is appended once when either appendix label is present.
            if (IsHasCheckingReport.Contains("Appendix 8B") || IsHasCheckingReport.Contains("Appendix 8A"))
            {
                IsHasCheckingReport += ", indicated from Pay Items > Statutory Requirement";
            }

            // The three lists are joined with CRLF even when some are empty, so the Trim checks
            // below decide whether anything is there. For example, if only CheckList8A has text,
            // the CPF label is appended. If all three are empty, CheckList is just whitespace and
            // the label is cleared.
            CheckList = CheckListAppendix8A + "\r\n" + CheckListAppendix8B + "\r\n" + CheckList8A;
            if (CheckList8A.Trim() != string.Empty)
            {
                if (IsHasCheckingReport != string.Empty)
                    IsHasCheckingReport += " CPF Excess/Short record from Variance Report";
                else
                    IsHasCheckingReport = " CPF Excess/Short record from Variance Report";
            }
            else if (CheckList.Trim() == string.Empty)
            {
                IsHasCheckingReport = "";
            }
            // The partial lists are reset so the next call starts without the entries collected
            // here.
            CheckList8A = "";
            CheckListAppendix8A = "";
            CheckListAppendix8B = "";

            if (CheckList.Trim() != string.Empty)
            {
                // The column header is added only when there is at least one entry, so an empty
                // check list stays empty.
                CheckList = "Report Type        Emp Number              Emp Name\r\n---------------------------------------------------------------\r\n" + CheckList;
            }

            // The list is trimmed before it is saved, so a run with no entries stores an empty
            // string.
            Session["CheckList"] = CheckList.Trim();
            Session["IsHasCheckingReport"] = IsHasCheckingReport;

            // res holds only the result of the last builder that ran. It stays false when no
            // builder ran, for example when nothing is ticked or an amendment's form is unticked,
            // and then nothing is sent.
            if (res)
                CreateBatchString(dtSummary, dtIrasData, dtIrasDataEmpNo, ref A8A, ref IR8A, ref IR8S, ref IR8B, ref SUPP, BatchID);
        }
        /// <summary>
        /// Builds one IrasApi record per form row with a positive TOTAL and sends all records in a
        /// single InsertBatchDataAndSummary call, along with the employee detail rows and
        /// dtSummary. The access token is fetched before anything else. When dtData is null or has
        /// no rows, nothing is sent. Each record's TOTAL is its counter after the row is added. For
        /// example, with IR8A starting at 0, rows with totals 3 and 2 produce records with TOTAL 3
        /// and then 5.
        /// </summary>
        protected void CreateBatchString(DataTable dtSummary, DataTable dtData, DataTable dtIrasDataEmpNo, ref int A8A, ref int IR8A, ref int IR8S, ref int IR8B, ref int SUPP, int batchId)
        {
            AccessToken t = GetAccessToken();
            IrasApiBALClient client = new IrasApiBALClient();
            List<IrasApi> ialist = new List<IrasApi>();
            string text = string.Empty;
            string named = string.Empty;
            string selectedValue = ddlBatchIndi.SelectedValue;
            int total = 0;

            if (dtData != null && dtData.Rows.Count > 0)
            {

                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    // NAME codes map to document ids: "A"→A8A, "8"→IR8A, "S"→IR8S, "B"→A8B,
                    // "P"→SUPP. Rows whose TOTAL is 0 or whose code is unknown are skipped.
                    named = string.Empty;
                    if (dtData.Rows[i]["NAME"].ToString() == "A" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        text = dtData.Rows[i]["DATA"].ToString();
                        A8A += Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        named = "A8A";
                        total = A8A;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "8" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        text = dtData.Rows[i]["DATA"].ToString();
                        IR8A += Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        named = "IR8A";
                        total = IR8A;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "S" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        text = dtData.Rows[i]["DATA"].ToString();
                        IR8S += Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        named = "IR8S";
                        total = IR8S;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "B" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        text = dtData.Rows[i]["DATA"].ToString();
                        IR8B += Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        named = "A8B";
                        total = IR8B;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "P" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        text = dtData.Rows[i]["DATA"].ToString();
                        SUPP += Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        named = "SUPP";
                        total = SUPP;
                    }
                    if (named == string.Empty)
                        continue;
                    IrasApi ia = new IrasApi();
                    ia.COMPANY_CODE = item.sCompanyCode;
                    ia.YEAR = LoginSession.Year;
                    // The batch id is zero-padded to four digits, so 1 becomes "0001".
                    ia.BATCH = batchId.ToString().PadLeft(4, '0');
                    ia.DOCUMENT_IND = selectedValue;
                    ia.DOCUMENTID = named;
                    ia.DOCUMENTDATA = text;
                    ia.SUB_STATUS = "";
                    // New records start with an empty submission status, status code "0" and an
                    // empty message. The submission time is the server's local time.
                    ia.IRAS_STATUSCODE = "0";
                    ia.IRAS_MESSAGE = "";
                    ia.SUB_DATE = DateTime.Now;
                    ia.TOTAL = total;
                    ia.USERID = PayrollSession.sUserId;
                    ialist.Add(ia);
                }
                // The employee detail rows are converted from dtIrasDataEmpNo into IrasApiDetail
                // objects and sent in the same call as the records.
                List<IrasApiDetail> dlist = CollectionHelper.ConvertTo<IrasApiDetail>(dtIrasDataEmpNo).ToList();
                client.InsertBatchDataAndSummary(ialist, dlist, dtSummary, t);
            }

        }

        #endregion

        #region #2 ErrorLog

        /// <summary>
        /// Adds one line for an error that belongs to no employee, for example "X : msg" followed by CRLF.
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg)
        {
            sbErrLog.Append(m.ToString() + " : " + sMsg);
            sbErrLog.Append("\r\n");
        }

        /// <summary>
        /// Adds one line for an error tied to an employee, such as "X : msg! Empcode: E1! sn"
        /// followed by CRLF. Both overloads write to the same sbErrLog builder.
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg, string sEmpCode, string sSN)
        {
            sbErrLog.Append(m.ToString() + " : " + sMsg + "! Empcode: " + sEmpCode + "! " + sSN);
            sbErrLog.Append("\r\n");
        }

        #endregion

        #region Process Event

        /// <summary>
        /// Stores the chosen company in item and in session. It also builds the prefix sCompnayCode
        /// from the upper-cased, trimmed code plus "_", so " ab1 " becomes "AB1_". GetApiData then
        /// reloads the data while the connection is open.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

            sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";
            GetApiData();
            CloseDB();
        }

        /// <summary>
        /// Collects the stored messages of submitted records for the chosen batch and downloads
        /// them as one text file. Entries are separated by a line of # characters, so a single row
        /// produces no separator. Nothing is downloaded when no rows come back.
        /// </summary>
        protected void btnSubmittedIrasReport_Click(object sender, EventArgs e)
        {
            IrasApiBALClient v_objIrasApiBALClient = new IrasApiBALClient();
            IrasApi item = new IrasApi();

            AccessToken token = GetAccessToken();

            item.USERID = PayrollSession.sUserId;
            // The local item hides the page field, so this.item has to be named to read the
            // selected company code.
            item.COMPANY_CODE = this.item.sCompanyCode;
            item.YEAR = LoginSession.Year;
            item.USER_IC = txtUserIC.Text;
            item.SUB_STATUS = "SubmittedIrasMessage";
            item.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            DataSet ds = v_objIrasApiBALClient.GetEmployeeDetailPivot(item, token);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                string stlog = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i > 0)
                    {
                        stlog += "\r\n\r\n################################################################################################\r\n\r\n";
                    }
                    stlog += dt.Rows[i]["IRAS_MESSAGE"].ToString().Trim();
                }
                GenerateTextFile(stlog, "IRAS_API_SubmittedMessage.txt");
            }
        }
        /// <summary>
        /// Builds the submitted-employee listing as a PDF, or shows a not-found message when the
        /// workbook is null. hidSubmitType holds "Y" only while the report is built and exported.
        /// </summary>
        protected void btnSubmittedReportSummary_Click(object sender, EventArgs e)
        {
            IrasApiBALClient v_objIrasApiBALClient = new IrasApiBALClient();
            IrasApi item = new IrasApi();

            AccessToken token = GetAccessToken();

            item.USERID = PayrollSession.sUserId;
            item.COMPANY_CODE = this.item.sCompanyCode;
            item.YEAR = LoginSession.Year;
            item.USER_IC = txtUserIC.Text;

            hidSubmitType.Value = "Y";
            item.SUB_STATUS = "Y";
            item.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            DataSet ds = v_objIrasApiBALClient.GetEmployeeDetailPivot(item, token);

            ExcelFile xls = CreateReportDetailAll(ds);
            string FileName = "SubmittedEmployeeListingAPI";

            if ((object)xls != null)
                ExportToPDF(xls, FileName);
            else
                this.MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");

            hidSubmitType.Value = string.Empty;
        }
        /// <summary>
        /// Changing the batch indicator locks the negative checkbox for "O" and unlocks it
        /// otherwise. Unlike ddlSubmittedBatch, it does not untick the box.
        /// </summary>
        protected void ddlBatchIndi_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (ddlBatchIndi.SelectedValue == "O")
            {
                chkIsNegative.Enabled = false;
            }
            else
            {
                chkIsNegative.Enabled = true;
            }
            LoadAPI();
            // In mode "P", the submit button is disabled while today's date, with the time
            // stripped, is on or before the day formed from item.iIrasYear and "-01-05".
            if (hidIsProduction.Value == "P")
            {
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime((item.iIrasYear) + "-01-05"))
                {
                    btnSubmit.Enabled = false;
                }
            }
            CloseDB();
        }
        /// <summary>
        /// For the submitted-batch dropdown, "O" both unticks and locks the negative option before
        /// the data is reloaded.
        /// </summary>
        protected void ddlSubmittedBatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (ddlSubmittedBatch.SelectedValue == "O")
            {
                chkIsNegative.Checked = false;
                chkIsNegative.Enabled = false;
            }
            else
            {
                chkIsNegative.Enabled = true;
            }
            LoadAPI();
            CloseDB();
        }
        /// <summary>
        /// Passes the batch indicator and company to the summary popup through session. When sPARAM
        /// is "Y", the submitted-batch dropdown is used and param_is_submitted is set to "S".
        /// Otherwise the working batch dropdown is used and param_is_submitted is empty.
        /// </summary>
        protected void liViewIR8ASummary_Click(object sender, EventArgs e)
        {
            string url = "IRAS_IR8ASummary.aspx?";
            if (item.sPARAM == "Y")
                Session["dt_summary_batchInd"] = ddlSubmittedBatch.SelectedValue;
            else
                Session["dt_summary_batchInd"] = ddlBatchIndi.SelectedValue;
            Session["dt_summary_companycode"] = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["param_is_submitted"] = item.sPARAM == "Y" ? "S" : "";
            this.ShowDialogPopup(Page, url, true);
        }
        /// <summary>
        /// Returns true only for "1", "3", "4" and "5". Every other value, including null, returns
        /// false.
        /// </summary>
        private bool IsExampTrue(string value)
        {
            if (value == "1")
                return true;
            else if (value == "3")
                return true;
            else if (value == "4")
                return true;
            else if (value == "5")
                return true;
            else if (value == "6")
                return false;
            else if (value == "7")
                return false;
            else
                return false;
        }

        #endregion

        /// <summary>
        /// Clears the countdown, timer and token session keys so the next poll of
        /// RefreshApiTokenChecker starts a fresh count. It then calls CorpPass, disables the button
        /// and sets hidApiRefresh to "1".
        /// </summary>
        protected void btnCorPass_Click(object sender, EventArgs e)
        {
            HttpContext.Current.Session["attempt_fail_Count"] = null;
            HttpContext.Current.Session["start_counting_timer"] = null;
            Session["guid_corpPass_token"] = null;
            CorpPass();
            btnCorPass.Enabled = false;
            hidApiRefresh.Value = "1";
        }
        /// <summary>
        /// Called once per poll. The first call stores the starting count, and each later call
        /// lowers it by one. While no token is ready it returns the remaining count. When a token
        /// arrives it clears the count, records start_counting_timer and returns "success". For
        /// example, with the setting at 3 and no token, successive calls return "3", "2" and "1".
        /// The next call reaches 0, clears both keys and returns "0".
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string RefreshApiTokenChecker(Dictionary<string, object> param)
        {
            string Ostatus = string.Empty;
            int number = 0;
            if (HttpContext.Current.Session["attempt_fail_Count"] != null)
            {
                number = (int)HttpContext.Current.Session["attempt_fail_Count"];
                HttpContext.Current.Session["attempt_fail_Count"] = number -1;
            }
            else
            {
                // The countdown length comes from CorpPassTokenTimeSpan only when that key exists
                // and is non-empty. Otherwise the count starts at 90 polls.
                if ((ConfigurationManager.AppSettings["CorpPassTokenTimeSpan"] != null && ConfigurationManager.AppSettings["CorpPassTokenTimeSpan"].ToString() != ""))
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = Convert.ToInt32(ConfigurationManager.AppSettings["CorpPassTokenTimeSpan"].ToString());
                }
                else
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = 90;
                }
            }
            // The count is read again so it reflects either the decrement or the newly stored
            // starting value.
            number = (int)HttpContext.Current.Session["attempt_fail_Count"];

            string ret_sessionId = "";
            if (HttpContext.Current.Session["guid_corpPass_token"] != null)
                ret_sessionId = HttpContext.Current.Session["guid_corpPass_token"].ToString();
            else
            {
                // Without a token session id, no token request is made, but the count has already
                // been lowered for this poll.
                return number.ToString();
            }

            corppass_dist.Corppass v_corp = new corppass_dist.Corppass();
            // A byTaxAgent value of "T" marks the request as made by a tax agent. The Dictionary
            // indexer throws if the key is missing from param.
            v_corp.IsTaxAgentSubmit = param["byTaxAgent"].ToString() == "T" ? true : false;
            Ostatus = v_corp.GetToken(ret_sessionId);

            // A null or empty token counts as not ready. The session id is cleared only when the
            // count has reached exactly 0.
            if (Ostatus == null || Ostatus == "")
            {
                if ((int)HttpContext.Current.Session["attempt_fail_Count"] == 0)
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;
                    HttpContext.Current.Session["guid_corpPass_token"] = null;
                    return "0";
                }
                else
                    return number.ToString();
            }
            else
            {
                HttpContext.Current.Session["attempt_fail_Count"] = null;
                HttpContext.Current.Session["start_counting_timer"] = DateTime.Now;
                return "success";
            }
        }
        /// <summary>
        /// Maps a column name, compared after upper-casing and trimming, to a display label. For
        /// example, " postal " gives "Postal Code", and an unknown name gives an empty string.
        /// </summary>
        private string ColumnNameCheckingForUniCode(string Column)
        {
            if (Column.ToUpper().Trim() == "OCCUPATION")
            {
                return "Occupation";
            }
            else if (Column.ToUpper().Trim() == "IRAS_COUNTRY_CODE")
            {
                return "Iras Country Code";
            }
            else if (Column.ToUpper().Trim() == "POSTAL")
            {
                return "Postal Code";
            }
            else if (Column.ToUpper().Trim() == "ADDRESS1")
            {
                return "Address 1";
            }
            else if (Column.ToUpper().Trim() == "ADDRESS2")
            {
                return "Address 2";
            }
            else if (Column.ToUpper().Trim() == "ADDRESS3")
            {
                return "Address 3";
            }
            else if (Column.ToUpper().Trim() == "EMP_NAME")
            {
                return "Employee Name";
            }
            else if (Column.ToUpper().Trim() == "PASSPORT_NO")
            {
                return "Passport Number";
            }
            else if (Column.ToUpper().Trim() == "EMP_PASS_AC_NO")
            {
                return "Employee Pass account Number";
            }
            else if (Column.ToUpper().Trim() == "NEW_IC")
            {
                return "Ic";
            }
            else if (Column.ToUpper().Trim() == "BLOCKNO")
            {
                return "Block Number";
            }
            else if (Column.ToUpper().Trim() == "STREETNAME")
            {
                return "Street Name";
            }
            else if (Column.ToUpper().Trim() == "LEVEL")
            {
                return "Floor Level";
            }
            else if (Column.ToUpper().Trim() == "UNIT")
            {
                return "Unit Number";
            }
            else if (Column.ToUpper().Trim() == "FUND_DESC")
            {
                return "Fund Description";
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Fetches the IR8A summary data for the selected company, batch indicator, login year and
        /// user. The data set is also stored in session under iras_summary_ds before it is
        /// returned. The client is opened and closed around the single call.
        /// </summary>
        private DataSet DownloadSummaryReport()
        {
            string year = LoginSession.Year;
            string documentID = "IR8A";
            string user = PayrollSession.sUserId;
            string selectItem = ddlBatchIndi.SelectedValue;
            string CompCode = ddlCompanyCodeByRcbNo.SelectedValue;
            IrasApiBALClient v_client = new IrasApiBALClient();
            IrasApi item = new IrasApi();
            item.YEAR = year;
            item.DOCUMENTID = documentID;
            item.DOCUMENT_IND = selectItem;
            item.COMPANY_CODE = CompCode;
            item.USERID = user;
            AccessToken token = this.GetAccessToken();
            v_client.Open();
            DataSet dsAPI = v_client.GetSummaryByUserIDAndYear(item, token);
            v_client.Close();
            Session["iras_summary_ds"] = dsAPI;
            return dsAPI;
        }
        /// <summary>
        /// Fills the IR8A summary template with FlexCel. Table 0 of the summary data supplies the
        /// rows that are counted and totalled, and the first row of table 1 supplies the company
        /// name and registration number. Returns the filled workbook, or null when no data set
        /// comes back or when an error has been shown to the user.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            try
            {
                string reportTemplate = "../IrasTemplate/FormIR8A_Summary.xls";
                string documentID = LoginSession.Year;
                string selectItem = ddlBatchIndi.SelectedValue;
                if (!string.IsNullOrEmpty(reportTemplate))
                {
                    xls.Open(Page.MapPath(reportTemplate));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = DownloadSummaryReport();
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            // Table 1 needs at least one row. An exception from a missing table or
                            // row is caught below and shown as an error message.
                            DataTable dt = ds.Tables[1];
                            DataTable dtH = ds.Tables[0];
                            string COMPANYNAME = dt.Rows[0]["COMPANYNAME"].ToString().Trim();
                            string REGISTRATIONNUMBER = dt.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
                            string BatchID = selectItem;
                            string BatchPeriod = documentID;
                            string r_Count = dtH.Rows.Count.ToString();
                            long r_Salary = 0;
                            long r_Bonus = 0;
                            long r_DirFee = 0;
                            long r_Others = 0;
                            long r_Cpf = 0;
                            long r_Donation = 0;
                            long r_MBF = 0;
                            long r_Profit = 0;

                            // Each amount column is summed as a whole number with Convert.ToInt64.
                            // The count shown on the report is the number of rows in table 0.
                            for (int i = 0; i < dtH.Rows.Count; i++)
                            {
                                r_Salary = r_Salary + Convert.ToInt64(dtH.Rows[i]["SALARY"]);
                                r_Bonus = r_Bonus + Convert.ToInt64(dtH.Rows[i]["BONUS"]);
                                r_DirFee = r_DirFee + Convert.ToInt64(dtH.Rows[i]["DIRECTORFEE"]);
                                r_Others = r_Others + Convert.ToInt64(dtH.Rows[i]["OTHERS"]);
                                r_Cpf = r_Cpf + Convert.ToInt64(dtH.Rows[i]["CPF"]);
                                r_Donation = r_Donation + Convert.ToInt64(dtH.Rows[i]["DONATION"]);
                                r_MBF = r_MBF + Convert.ToInt64(dtH.Rows[i]["MBF"]);
                                r_Profit = r_Profit + Convert.ToInt64(dtH.Rows[i]["PROFIT"]);
                            }
                            // Format "#,#" adds thousands separators, so 1234567 gives "$
                            // 1,234,567".
                            string TotalSlry = "$ " + r_Salary.ToString("#,#");
                            // Format "#,#" prints nothing for zero, so these totals put "0" in its
                            // place.
                            string TotalBNS = "$ " + (r_Bonus == 0 ? "0" : r_Bonus.ToString("#,#"));
                            string TotalDIR = "$ " + (r_DirFee == 0 ? "0" : r_DirFee.ToString("#,#"));
                            string TotalOthers = "$ " + (r_Others == 0 ? "0" : r_Others.ToString("#,#"));
                            string TotalCpf = "$ " + (r_Cpf == 0 ? "0" : r_Cpf.ToString("#,#"));
                            string TotalDonation = "$ " + (r_Donation == 0 ? "0" : r_Donation.ToString("#,#"));
                            string TotalMBF = "$ " + (r_MBF == 0 ? "0" : r_MBF.ToString("#,#"));
                            string TotalProfit = "$ " + (r_Profit == 0 ? "0" : r_Profit.ToString("#,#"));

                            if (ds != null)
                            {
                                // The whole data set is registered so the template's table ranges
                                // can read its tables. Each SetValue name must match a tag name in
                                // the template.
                                fr.AddTable(ds);
                                fr.SetValue("ReportTitle", "IR8A Summary");
                                fr.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", PayrollSession.sUserId);

                                fr.SetValue("TotalCount", r_Count);
                                fr.SetValue("OID", REGISTRATIONNUMBER);
                                fr.SetValue("BYear", BatchPeriod);
                                fr.SetValue("BInc", BatchID);

                                fr.SetValue("TSalary", TotalSlry);
                                fr.SetValue("TBonus", TotalBNS);
                                fr.SetValue("TDicFee", TotalDIR);
                                fr.SetValue("TOthers", TotalOthers);
                                fr.SetValue("TDonation", TotalDonation);
                                fr.SetValue("TMBF", TotalMBF);
                                fr.SetValue("TProfit", TotalProfit);
                                fr.SetValue("TCpf", TotalCpf);

                                fr.Run(xls);
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory message triggers a garbage collection and a prompt to shorten
                // the range. Any other error shows its own message. Both cases return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
            return xls;
        }

    }
}
