/*
 * Builds IRAS e-submission batches and related reports for the selected company and year.
 * ProcessAPI checks the employee numbers and the IR8A adjustments, loads the pay-code settings
 * into the shared `item`, and runs the extraction for each ticked form into dtIrasData. It then
 * builds a checklist text, stores it in Session, and hands off to CreateBatchString, which turns
 * the data rows into BO.IrasApi records and sends them with the employee summary through
 * IrasApiBALClient. The other handlers read back submitted messages and summaries, keep the
 * negative-conversion checkbox in step with the batch indicator, and open the IR8A summary popup.
 * RefreshApiTokenChecker is a page web method that counts down polling attempts in Session until a
 * CorpPass token arrives, and CreateReport fills an Excel template with totals using FlexCel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using Lorrerex.WebUtil;
using System.Web.UI.HtmlControls;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.Adapters;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using System.Net.Security;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using System.Security.Cryptography;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Runs one submission pass and may return early at any check; an early return leaves the
        /// ref counters untouched and creates no batch. BatchID 1 copies the UI options and pay
        /// codes onto `item`. Amendment "A8A" or "IR8A" runs only that form's extraction. Any other
        /// Amendment, including null, extracts every ticked form and also builds the checklists.
        /// Only when the end is reached is the checklist written to Session and CreateBatchString
        /// called.
        /// </summary>
        protected void ProcessAPI(DataTable dtSummary, DataTable dtIrasData, DataTable dtIrasDataEmpNo, ref int A8A, ref int IR8A, ref int IR8S, ref int IR8B, ref int SUPP, int BatchID, string Amendment = null)
        {
            // The table is emptied so that only rows produced by this call reach
            // CreateBatchString.
            dtIrasData.Rows.Clear();

            CommonAdapter ca = new CommonAdapter();
            bool bDataIsExist = false;

            // A connection is opened only when none exists; the same check is repeated before each
            // extraction below.
            if (DbConn.dbConn == null) OpenDB();

            // If any employee number is invalid, the connection is closed and no form is
            // processed.
            if (!CheckInvalidEmpNo())
            {
                CloseDB();
                return;
            }

            if (chkIR8A.Checked)
            {
                // Any duplicate IR8A adjustment text is written to InvalidData.txt and stops the
                // pass before extraction.
                StringBuilder sbDuplicateAdjustment60 = ca.CheckDuplicateAdjustment(item, ref DbConn);
                if (sbDuplicateAdjustment60.Length > 0)
                {
                    GenerateTextFile(sbDuplicateAdjustment60.ToString(), "InvalidData.txt");
                    MsgBoxPayroll(Page, MessageIcon.Error, "IR8A Adjustment duplicate found!");
                    return;
                }
            }

            // These options are set only for batch 1; for any other batch ID, `item` keeps the
            // values it already holds.
            if (BatchID == 1)
            {
                // Indicator "O" forces the negative-conversion option off and locks it; any other
                // indicator only re-enables the box and keeps the user's choice.
                if (ddlBatchIndi.SelectedValue == "O")
                {
                    chkIsNegative.Checked = false;
                    chkIsNegative.Enabled = false;
                }
                else
                {
                    chkIsNegative.Enabled = true;
                }

                // The same flag is set on both itemIR8 and item so that both carry one setting for
                // the pass.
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

                // Applies only when the casual labour system flag is "1"; the option is true only
                // when the adapter returns "T".
                if (PayrollSession.CasualLabourSystem == "1")
                {
                    item.CASUAL_EE_BORN_BY_ER = (ca.IsCasualEeBornByEr(ref DbConn, true) == "T" ? true : false);
                }

                item.FORMAT = sFormat;
                item.sPayCodeGrossWage = GetGrossPayCode();
                item.sBatchIndicator = ddlBatchIndi.SelectedValue;
                item.IsESubmission = true;

                // Allowances are needed by both A8A and IR8A; if loading fails, the database error
                // is shown and the pass stops.
                if (chkA8A.Checked || chkIR8A.Checked)
                {
                    bResult = ca.GetAllAllownace(ref DbConn, true, item);
                    if (!bResult)
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                }

                // These pay codes are loaded only when IR8A is ticked.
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
            // allow multiple choise - start 
            item.sEmployeeList = string.Empty;
            // The employee-list fields are cleared on each call; sEmployeeList is set again before
            // each checklist, from either AppendixEmployee or ShareOptionEmployee.
            item.sEmp2 = string.Empty;
            item.sEmpAll_SP = string.Empty;


            // Only for indicator "O" are the all-employee API selections copied in; for other
            // indicators these fields keep their earlier values.
            if (ddlBatchIndi.SelectedValue == "O")
            {
                item.AppendixEmployee = Api_A8A_All;
                item.ShareOptionEmployee = Api_A8B_All;
                item.Ir8sEmployee = Api_IR8S_All;
            }

            // Amendment runs extract a single form without any checklist, so IsHasCheckingReport
            // gets no appendix labels in this branch.
            if (Amendment == "A8A")
            {
                if (chkA8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    // A false result means there is no data, and the method returns before Session
                    // is updated or a batch is built.
                    bDataIsExist = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!bDataIsExist) return;
                }
            }
            else if (Amendment == "IR8A")
            {
                if (chkIR8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    bDataIsExist = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);
                    if (!bDataIsExist) return;
                }
            }
            else
            {
                // Allow to Checking -- Start >>
                // Allow to Checking the Blank / Duplicated / invalid data before submit
                if (chkA8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    bDataIsExist = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!bDataIsExist) return;

                    // The checklist for submitted A8A rows reads table dt_APPENDIX8A from
                    // DbConn.dbDataSet. A non-empty return stops the pass; otherwise any findings
                    // go into CheckListAppendix8A.
                    IRAS_REPORT irasReport = new IRAS_REPORT();
                    DataTable dtAppendix8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                    item.sEmployeeList = item.AppendixEmployee;
                    string isError10 = irasReport.GenerateCheckList(item, dtAppendix8A, "A8A", ref CheckListAppendix8A, DbConn);

                    if (isError10 != string.Empty)
                    {
                        return;
                    }

                    if (CheckListAppendix8A != string.Empty)
                    {
                        // Labels build up in order; for example, A8A findings followed by A8B
                        // findings give "Appendix 8A, Appendix 8B".
                        if (IsHasCheckingReport != string.Empty)
                            IsHasCheckingReport += ", Appendix 8A";
                        else
                            IsHasCheckingReport = "Appendix 8A";
                    }

                }
                if (chkIR8A.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    bDataIsExist = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);
                    if (!bDataIsExist) return;

                    // When A8A itself is not being submitted, the A8A check still runs against an
                    // empty table using the appendix employee list. This flags employees who
                    // need an Appendix 8A entry.
                    if (!chkA8A.Checked) // 防止 同一个 employee 重复出现
                    {
                        DataTable emptyDt = new DataTable();
                        IRAS_REPORT irasReport = new IRAS_REPORT();
                        item.sEmployeeList = item.AppendixEmployee;
                        string isError10 = irasReport.GenerateCheckList(item, emptyDt, "A8A", ref CheckListAppendix8A, DbConn); // share option 是否exist at Appendix

                        if (isError10 != string.Empty)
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

                    // This mirrors the A8A check, but for Appendix 8B using ShareOptionEmployee.
                    // When A8B is itself ticked, the A8B branch below runs its own check instead.
                    if (!chkA8B.Checked) // 防止 同一个 employee 重复出现
                    {
                        DataTable emptyDt = new DataTable();
                        IRAS_REPORT irasReport = new IRAS_REPORT();
                        item.sEmployeeList = item.ShareOptionEmployee;
                        string isError10 = irasReport.GenerateCheckList(item, emptyDt, "A8B", ref CheckListAppendix8B, DbConn); // 是否exist at Appendix 8B
                        if (isError10 != string.Empty)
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
                // IR8S and the supplementary form are extracted only; no checklist is built for
                // them.
                if (chkIR8S.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    bDataIsExist = GetIR8S2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!bDataIsExist) return;
                }
                if (chkA8B.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    bDataIsExist = GetAppendix8BE2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!bDataIsExist) return;

                    IRAS_REPORT irasReport = new IRAS_REPORT();
                    // The Appendix 8B checklist reads table dt_Main from the shared dataset rather
                    // than a table named after the form.
                    DataTable dtAppendix8B = DbConn.dbDataSet.Tables["dt_Main"];
                    string isError10 = irasReport.GenerateCheckList(item, dtAppendix8B, "A8B", ref CheckListAppendix8B, DbConn);

                    if (isError10 != string.Empty)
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

                if (chkSupp.Checked)
                {
                    if (DbConn.dbConn == null) OpenDB();
                    bDataIsExist = GetIR8ASupplimentary2015(item, dtIrasData, dtIrasDataEmpNo);
                    if (!bDataIsExist) return;
                }

            }
            // allow multiple choice - end              

            if (IsHasCheckingReport.Contains("Appendix 8B") || IsHasCheckingReport.Contains("Appendix 8A"))
            {
                // The suffix is added once when either appendix label is present; it points the
                // user to the screen where that setting is kept.
                IsHasCheckingReport += ", indicated from Pay Items > Statutory Requirement";
            }


            // The three parts are joined with CRLF. When all three are empty the result is just
            // two CRLFs, which Trim turns into an empty string in the checks below.
            CheckList = CheckListAppendix8A + "\r\n" + CheckListAppendix8B + "\r\n" + CheckList8A;

            // CPF findings add a label that starts with a space and has no comma, so for example
            // "Appendix 8A" becomes "Appendix 8A CPF Excess/Short record from Variance Report"
            // once the pay-item suffix is included. With no findings of any kind, the label is
            // cleared.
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

            // The parts are reset so that the next pass starts empty; CheckList itself is rebuilt
            // from them on each call.
            CheckList8A = "";// reset;
            CheckListAppendix8A = "";
            CheckListAppendix8B = "";

            if (CheckList.Trim() != string.Empty)
            {
                // The column header is added only when there is at least one finding.
                CheckList =
                        "Report Type        Emp Number              Emp Name\r\n" +
                        "---------------------------------------------------------------\r\n" + CheckList;
            }

            // The trimmed checklist and its label are left in Session for display after this
            // request.
            Session["CheckList"] = CheckList.Trim();
            Session["IsHasCheckingReport"] = IsHasCheckingReport;

            // bDataIsExist is still false if no form box was ticked for the chosen path, and in
            // that case no batch is sent.
            if (bDataIsExist)
                CreateBatchString(dtSummary, dtIrasData, dtIrasDataEmpNo, ref A8A, ref IR8A, ref IR8S, ref IR8B, ref SUPP, BatchID);
        }

        /// <summary>
        /// Maps each data row's NAME code to a document ID: "A" to A8A, "8" to IR8A, "S" to IR8S,
        /// "B" to A8B and "P" to SUPP. It adds each row's TOTAL to the matching ref counter and
        /// sends all the records together with the employee summary in one
        /// InsertBatchDataAndSummary call. A null or empty dtData sends nothing.
        /// </summary>
        protected void CreateBatchString(DataTable dtSummary, DataTable dtData, DataTable dtIrasDataEmpNo, ref int A8A, ref int IR8A, ref int IR8S, ref int IR8B, ref int SUPP, int batchId)
        {
            string strData = string.Empty;
            string documentID = string.Empty;

            AccessToken token = GetAccessToken();
            IrasApiBALClient irasApiBALClient = new IrasApiBALClient();
            List<BO.IrasApi> lstIrasApi = new List<BO.IrasApi>();
            string batchIndi = ddlBatchIndi.SelectedValue;
            int total = 0;



            if (dtData != null && dtData.Rows.Count > 0)
            {
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    documentID = string.Empty;
                    // Each record stores the running counter, not the row's own TOTAL. For
                    // example, with A8A at 0, two "A" rows with TOTAL 3 and 5 produce records with
                    // TOTAL 3 and then 8.
                    if (dtData.Rows[i]["NAME"].ToString() == "A" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        strData = dtData.Rows[i]["DATA"].ToString();
                        A8A = A8A + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentID = "A8A";
                        total = A8A;
                    }

                    if (dtData.Rows[i]["NAME"].ToString() == "8" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        strData = dtData.Rows[i]["DATA"].ToString();
                        IR8A = IR8A + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentID = "IR8A";
                        total = IR8A;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "S" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        strData = dtData.Rows[i]["DATA"].ToString();
                        IR8S = IR8S + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentID = "IR8S";
                        total = IR8S;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "B" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        strData = dtData.Rows[i]["DATA"].ToString();
                        IR8B = IR8B + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentID = "A8B";
                        total = IR8B;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "P" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        strData = dtData.Rows[i]["DATA"].ToString();
                        SUPP = SUPP + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentID = "SUPP";
                        total = SUPP;
                    }

                    // A record is added only for a row that matched a NAME code with TOTAL above
                    // zero. Other rows are skipped.
                    if (documentID == string.Empty) continue;
                    BO.IrasApi irasApi = new BO.IrasApi();
                    irasApi.COMPANY_CODE = item.sCompanyCode;
                    irasApi.YEAR = LoginSession.Year;
                    // The batch number is zero-padded to four characters; for example, batch 1
                    // becomes "0001".
                    irasApi.BATCH = batchId.ToString().PadLeft(4, '0');
                    irasApi.DOCUMENT_IND = batchIndi;
                    irasApi.DOCUMENTID = documentID;
                    irasApi.DOCUMENTDATA = strData;
                    irasApi.SUB_STATUS = "";
                    // New records start with status code "0" and an empty submission status and
                    // message.
                    irasApi.IRAS_STATUSCODE = "0";
                    irasApi.IRAS_MESSAGE = "";
                    irasApi.SUB_DATE = DateTime.Now;
                    irasApi.TOTAL = total;
                    irasApi.USERID = PayrollSession.sUserId;

                    lstIrasApi.Add(irasApi);
                }
                // Each row of the employee-number table becomes an IrasApiDetail. The call runs
                // whenever dtData has rows, even if none of them matched a document code.
                List<BO.IrasApiDetail> empSummaryList = (List<BO.IrasApiDetail>)CollectionHelper.ConvertTo<BO.IrasApiDetail>(dtIrasDataEmpNo);
                irasApiBALClient.InsertBatchDataAndSummary(lstIrasApi, empSummaryList, dtSummary, token);
            }
        }

        /// <summary>
        /// Adds one line for an error that belongs to no employee, for example "X : msg" followed by CRLF.
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg)
        {
            sbErrLog.Append(m.ToString() + " : " + sMsg);
            sbErrLog.Append("\r\n");
        }

        /// <summary>
        /// Adds one line for an employee-level error; for example "X : msg! Empcode: E1! abc"
        /// followed by CRLF.
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg, string sEmpCode, string sSN)
        {
            sbErrLog.Append(m.ToString() + " : " + sMsg + "! Empcode: " + sEmpCode + "! " + sSN);
            sbErrLog.Append("\r\n");
        }

        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen company is kept in Session, and its upper-cased, trimmed code plus "_"
            // becomes the prefix (" abc " gives "ABC_") before the API data is reloaded.
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";
            GetApiData();
        }

        protected void btnSubmittedIrasReport_Click(object sender, EventArgs e)
        {
            // Fetches the stored IRAS replies for the submitted batch and writes them into one
            // text file. If no rows come back, nothing is written and no message is shown.
            IrasApiBALClient irasApiBALClient = new IrasApiBALClient();

            BO.IrasApi irasApi = new BO.IrasApi();
            AccessToken token = GetAccessToken();

            irasApi.USERID = PayrollSession.sUserId;
            irasApi.COMPANY_CODE = item.sCompanyCode;
            irasApi.YEAR = LoginSession.Year;
            irasApi.USER_IC = txtUserIC.Text;
            irasApi.SUB_STATUS = "SubmittedIrasMessage";
            irasApi.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;

            DataSet dsData = irasApiBALClient.GetEmployeeDetailPivot(irasApi, token);

            if (dsData != null && dsData.Tables.Count > 0 &&
                        dsData.Tables[0].Rows.Count > 0)
            {
                DataTable dt = dsData.Tables[0];
                string sIrasMessage = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The separator goes only between replies, so a single row gives just its own
                    // trimmed message.
                    if (i > 0)
                    {
                        sIrasMessage += "\r\n" + "\r\n" + "################################################################################################" + "\r\n" + "\r\n";
                    }
                    sIrasMessage += dt.Rows[i]["IRAS_MESSAGE"].ToString().Trim();
                }
                GenerateTextFile(sIrasMessage, "IRAS_API_SubmittedMessage.txt");

            }
        }

        protected void btnSubmittedReportSummary_Click(object sender, EventArgs e)
        {
            IrasApiBALClient irasApiBALClient = new IrasApiBALClient();

            BO.IrasApi irasApi = new BO.IrasApi();
            AccessToken token = GetAccessToken();

            irasApi.USERID = PayrollSession.sUserId;
            irasApi.COMPANY_CODE = item.sCompanyCode;
            irasApi.YEAR = LoginSession.Year;
            irasApi.USER_IC = txtUserIC.Text;
            // The submit type is "Y" only while this handler runs and is cleared at the end.
            hidSubmitType.Value = "Y";
            irasApi.SUB_STATUS = "Y";
            irasApi.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;

            DataSet dsData = irasApiBALClient.GetEmployeeDetailPivot(irasApi, token);

            // A null workbook means there is no data, and the user is told so instead of receiving
            // a PDF.
            ExcelFile xls = CreateReportDetailAll(dsData);
            string filename = "SubmittedEmployeeListingAPI";
            if (xls != null)
                ExportToPDF(xls, filename);
            else
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");

            hidSubmitType.Value = string.Empty;
        }

        protected void ddlBatchIndi_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike the submitted-batch handler, this only locks or unlocks the box and leaves
            // its checked state as it is.
            if (ddlBatchIndi.SelectedValue == "O")
            {

                chkIsNegative.Enabled = false;
            }
            else
            {
                chkIsNegative.Enabled = true;
            }



            LoadAPI();

            // In production mode ("P"), submission is disabled on or before the "-01-05" cutoff in
            // item.iIrasYear; formatting Now as yyyy-MM-dd drops the time part so the comparison
            // is by date. Nothing here re-enables the button after the cutoff.
            if (hidIsProduction.Value == "P")
            {
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                {
                    btnSubmit.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Indicator "O" both unchecks and locks negative conversion; any other value only unlocks
        /// it.
        /// </summary>
        protected void ddlSubmittedBatch_SelectedIndexChanged(object sender, EventArgs e)
        {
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
        }

        protected void liViewIR8ASummary_Click(object sender, EventArgs e)
        {
            // When sPARAM is "Y", the batch indicator comes from the submitted list; otherwise it
            // comes from the new-batch list. The hidSubmitType check runs after this choice, so it
            // only affects param_is_submitted, which is "S" when sPARAM is "Y".
            string sTarget = "IRAS_IR8ASummary.aspx?";
            if (item.sPARAM == "Y")
                Session["dt_summary_batchInd"] = ddlSubmittedBatch.SelectedValue;
            else
                Session["dt_summary_batchInd"] = ddlBatchIndi.SelectedValue;

            Session["dt_summary_companycode"] = ddlCompanyCodeByRcbNo.SelectedValue;

            if (hidSubmitType.Value == "Y")
                item.sPARAM = "Y";

            Session["param_is_submitted"] = item.sPARAM == "Y" ? "S" : "";
            ShowDialogPopup(Page, sTarget, true);
        }

        private bool IsExampTrue(string value)
        {
            // Returns true only for "1", "3", "4" and "5"; "6", "7", any other value and null all
            // give false.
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

            return false;
        }


        protected void btnCorPass_Click(object sender, EventArgs e)
        {
            // Clears the polling counter, timer and token before ApexApi runs, so that
            // RefreshApiTokenChecker starts a fresh countdown. The button is then disabled and
            // hidApiRefresh is set to "1".
            Session["attempt_fail_Count"] = null;
            Session["start_counting_timer"] = null;

            Session["guid_corpPass_apex_token"] = null;
            ApexApi();

            btnCorPass.Enabled = false;
            hidApiRefresh.Value = "1";
        }

        [System.Web.Services.WebMethod]
        public static string RefreshApiTokenChecker(Dictionary<string, object> param)
        {
            string message = string.Empty;
            try
            {
                // The window flag starts at 1 on the first poll; a value of 0 ends the wait on
                // later polls.
                if (HttpContext.Current.Session["corpPass_window_closed"] == null)
                    HttpContext.Current.Session["corpPass_window_closed"] = 1;

                if (HttpContext.Current.Session["attempt_fail_Count"] != null)
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = (int)HttpContext.Current.Session["attempt_fail_Count"] - 1;
                }
                else
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = 90;
                }

                string guid;
                int att_count = (int)HttpContext.Current.Session["attempt_fail_Count"];
                // Token lookup starts only once guid_corpPass_apex_token holds a value; until then
                // each poll just returns the count, or "0" if the window flag is 0.
                if (HttpContext.Current.Session["guid_corpPass_apex_token"] != null)
                    guid = HttpContext.Current.Session["guid_corpPass_apex_token"].ToString();
                else
                {
                    if ((int)HttpContext.Current.Session["corpPass_window_closed"] == 0)
                    {
                        HttpContext.Current.Session["attempt_fail_Count"] = null;
                        HttpContext.Current.Session["corpPass_window_closed"] = null;
                        return "0";
                    }

                    return att_count.ToString();
                }

                // ApiDllParam is called before _apexApiInterface is used for the token request.
                ApiDllParam();

                if (!_apexApiInterface.GetCorPassToken(ref message, "APEX_CORPPASS_TOKEN_URL", guid))
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;
                    return "Error - " + message;
                }

                // An empty message means no token yet. The wait ends with "0" when the counter
                // reaches 0 or the window flag is 0; otherwise the remaining count is returned.
                if (message == null || message == "")
                {
                    if ((int)HttpContext.Current.Session["attempt_fail_Count"] == 0 ||
                        (int)HttpContext.Current.Session["corpPass_window_closed"] == 0)
                    {
                        HttpContext.Current.Session["attempt_fail_Count"] = null;
                        HttpContext.Current.Session["corpPass_window_closed"] = null;
                        return "0";
                    }
                    return att_count.ToString();
                }

                // On success, the returned token replaces the value under
                // guid_corpPass_apex_token, the counter is cleared, and the time is saved in
                // start_counting_timer.
                HttpContext.Current.Session["guid_corpPass_apex_token"] = message;
                HttpContext.Current.Session["attempt_fail_Count"] = null;
                HttpContext.Current.Session["start_counting_timer"] = DateTime.Now;
                return "success";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private string ColumnNameCheckingForUniCode(string Column)
        {
            // Compares the column name case-insensitively after trimming; for example " emp_name"
            // gives "Employee Name". An unknown name returns an empty string.
            if (Column.ToUpper().Trim() == "OCCUPATION")
                return "Occupation";
            else if (Column.ToUpper().Trim() == "IRAS_COUNTRY_CODE")
                return "Iras Country Code";
            else if (Column.ToUpper().Trim() == "POSTAL")
                return "Postal Code";
            else if (Column.ToUpper().Trim() == "ADDRESS1")
                return "Address 1";
            else if (Column.ToUpper().Trim() == "ADDRESS2")
                return "Address 2";
            else if (Column.ToUpper().Trim() == "ADDRESS3")
                return "Address 3";
            else if (Column.ToUpper().Trim() == "EMP_NAME")
                return "Employee Name";
            else if (Column.ToUpper().Trim() == "PASSPORT_NO")
                return "Passport Number";
            else if (Column.ToUpper().Trim() == "EMP_PASS_AC_NO")
                return "Employee Pass account Number";
            else if (Column.ToUpper().Trim() == "NEW_IC")
                return "Ic";
            else if (Column.ToUpper().Trim() == "BLOCKNO")
                return "Block Number";
            else if (Column.ToUpper().Trim() == "STREETNAME")
                return "Street Name";
            else if (Column.ToUpper().Trim() == "LEVEL")
                return "Floor Level";
            else if (Column.ToUpper().Trim() == "UNIT")
                return "Unit Number";
            else if (Column.ToUpper().Trim() == "FUND_DESC")
                return "Fund Description";

            else return "";
        }


        private DataSet DownloadSummaryReport()
        {
            // Requests the IR8A summary for the current user, year, batch indicator and company.
            // The client is opened and closed around the single call, and the result is also kept
            // in Session under iras_summary_ds.
            String sYear = LoginSession.Year;
            String sDocID = "IR8A";
            String sUserID = PayrollSession.sUserId;
            String sBatchIndicator = ddlBatchIndi.SelectedValue;
            String sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;

            IrasApiBALClient irasApiBALClient = new IrasApiBALClient();
            BO.IrasApi irasApi = new BO.IrasApi();
            irasApi.YEAR = sYear;
            irasApi.DOCUMENTID = sDocID;
            irasApi.DOCUMENT_IND = sBatchIndicator;
            irasApi.COMPANY_CODE = sCompanyCode;
            irasApi.USERID = sUserID;

            AccessToken token = GetAccessToken();

            irasApiBALClient.Open();
            DataSet dsSummary = irasApiBALClient.GetSummaryByUserIDAndYear(irasApi, token);
            irasApiBALClient.Close();

            Session["iras_summary_ds"] = dsSummary;

            return dsSummary;
        }

        private ExcelFile CreateReport()
        {
            // Fills the FlexCel template FormIR8A_Summary.xls using the summary dataset. Table 0
            // holds one row per employee and table 1 holds the company details. Returns null when
            // no dataset comes back or when any exception is caught.
            XlsFile xls = new XlsFile(true);
            try
            {
                string strLocalTemplate = "../IrasTemplate/FormIR8A_Summary.xls";
                string sYear = LoginSession.Year;
                string sBatchID = ddlBatchIndi.SelectedValue;


                if (!String.IsNullOrEmpty(strLocalTemplate))
                {
                    xls.Open(MapPath(strLocalTemplate));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsSummary = DownloadSummaryReport();
                        if (dsSummary != null && dsSummary.Tables.Count > 0)
                        {
                            DataTable dtSummary = dsSummary.Tables[1];
                            DataTable dt = dsSummary.Tables[0];

                            // The registration number is read from the first row of table 1, so
                            // that table needs at least one row.
                            string CompanyName = dtSummary.Rows[0]["COMPANYNAME"].ToString().Trim();
                            string OID = dtSummary.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
                            string BInc = sBatchID;
                            string BYear = sYear;
                            string TotalCount = dt.Rows.Count.ToString();
                            long TotalSalary = 0;
                            long TotalBonus = 0;
                            long TotalDicFee = 0;
                            long TotalOthers = 0;
                            long TotalCpf = 0;
                            long TotalDonation = 0;
                            long TotalMBF = 0;
                            long TotalProfit = 0;

                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // Each amount column is converted to Int64 and summed over all
                                // employee rows; TotalCount is simply the row count.
                                TotalSalary += Convert.ToInt64(dt.Rows[i]["SALARY"]);
                                TotalBonus += Convert.ToInt64(dt.Rows[i]["BONUS"]);
                                TotalDicFee += Convert.ToInt64(dt.Rows[i]["DIRECTORFEE"]);
                                TotalOthers += Convert.ToInt64(dt.Rows[i]["OTHERS"]);
                                TotalCpf += Convert.ToInt64(dt.Rows[i]["CPF"]);
                                TotalDonation += Convert.ToInt64(dt.Rows[i]["DONATION"]);
                                TotalMBF += Convert.ToInt64(dt.Rows[i]["MBF"]);
                                TotalProfit += Convert.ToInt64(dt.Rows[i]["PROFIT"]);
                            }
                            // The "#,#" format prints nothing for zero, so zero is written as "0"
                            // explicitly; for example 1234567 becomes "$ 1,234,567" under a
                            // culture that uses commas.
                            String strTotalSalary = "$ " + (TotalSalary == 0 ? "0" : TotalSalary.ToString("#,#"));
                            String strTotalBonus = "$ " + (TotalBonus == 0 ? "0" : TotalBonus.ToString("#,#"));
                            String strTotalDicFee = "$ " + (TotalDicFee == 0 ? "0" : TotalDicFee.ToString("#,#"));
                            String strTotalOthers = "$ " + (TotalOthers == 0 ? "0" : TotalOthers.ToString("#,#"));
                            String strTotalCpf = "$ " + (TotalCpf == 0 ? "0" : TotalCpf.ToString("#,#"));
                            String strTotalDonation = "$ " + (TotalDonation == 0 ? "0" : TotalDonation.ToString("#,#"));
                            String strTotalMBF = "$ " + (TotalMBF == 0 ? "0" : TotalMBF.ToString("#,#"));
                            String strTotalProfit = "$ " + (TotalProfit == 0 ? "0" : TotalProfit.ToString("#,#"));

                            if (dsSummary != null)
                            {
                                // The whole dataset is added so that the template can bind to its
                                // tables, and the single values are set before Run fills the
                                // workbook.
                                fr.AddTable(dsSummary);

                                fr.SetValue("ReportTitle", "IR8A Summary");
                                // The company label combines the dropdown's text and value, for
                                // example "Name  [ C1 ]".
                                fr.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", PayrollSession.sUserId);
                                fr.SetValue("TotalCount", TotalCount);
                                fr.SetValue("OID", OID);
                                fr.SetValue("BYear", BYear);
                                fr.SetValue("BInc", BInc);

                                fr.SetValue("TSalary", strTotalSalary);
                                fr.SetValue("TBonus", strTotalBonus);
                                fr.SetValue("TDicFee", strTotalDicFee);
                                fr.SetValue("TOthers", strTotalOthers);
                                fr.SetValue("TDonation", strTotalDonation);
                                fr.SetValue("TMBF", strTotalMBF);
                                fr.SetValue("TProfit", strTotalProfit);
                                fr.SetValue("TCpf", strTotalCpf);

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
                // A message containing "OutOfMemoryException" triggers GC.Collect and a size
                // warning; any other error shows its own message. Both cases return null.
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
