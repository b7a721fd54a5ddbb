/*
 * Builds IRAS electronic submission batches for the payroll forms A8A, IR8A, IR8S, A8B and SUPP,
 * and serves related reports and CorpPass token polling on this page. ProcessAPI sets pay codes
 * and flags on the shared `item`, has the Get*2015 methods fill dtIrasData for each chosen form,
 * and collects checking-report text into page fields and the session. It then hands off to
 * CreateBatchString, which turns each data row into an IrasApi record and sends the records with
 * the employee summary through the service client. The event handlers open the shared DbConn,
 * reload API data and close it again. RefreshApiTokenChecker is a static page method that counts
 * down a session counter while it polls for a token, and CreateReport fills a FlexCel template
 * from the dataset fetched by DownloadSummaryReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using System.IO;
using System.Data;
using System.Net.Sockets;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.eSolution.ePayroll.BO;

using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.Services;
using CustomDropDown;
using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        #region ProcessAPI
        /// <summary>
        /// Gathers data for every chosen form and queues it as one batch. The ref counters keep
        /// growing across calls, and CreateBatchString adds each row's TOTAL to them. Any early
        /// return skips CreateBatchString and leaves the session checklist as it was.
        /// </summary>
        protected void ProcessAPI(DataTable dtSummary, DataTable dtIrasData, DataTable dtIrasDataEmpNo, ref int A8A, ref int IR8A, ref int IR8S, ref int IR8B, ref int SUPP, int BatchID, string Amendment = null)
        {
            // Cleared first so rows left from an earlier call are not sent again by
            // CreateBatchString.
            dtIrasData.Rows.Clear();

            CommonAdapter adapter = new CommonAdapter();
            bool resultA = false;

            // DbConn is shared by the page, so it is opened only if it is not already open. A
            // connection the caller already holds is reused.
            if (DbConn.dbConn == null)
                OpenDB();

            // If employee numbers are invalid, the run stops before any data is read and the ref
            // counters stay unchanged.
            if (!CheckInvalidEmpNo())
            {
                CloseDB();
                return;
            }

            if (chkIR8A.Checked)
            {
                // Duplicate IR8A adjustments are written to InvalidData.txt for download, and the
                // run stops with a warning.
                StringBuilder sb = adapter.CheckDuplicateAdjustment(item, ref DbConn);

                if (sb.Length > 0)
                {
                    GenerateTextFile(sb.ToString(), "InvalidData.txt");
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "IR8A Adjustment duplicate found!");
                    return;
                }
            }


            // The settings below are written only when BatchID is 1. Later calls reuse whatever
            // `item` already holds.
            if (BatchID == 1)
            {
                // A batch indicator of "O" forces negative conversion off and locks the checkbox
                // before the flag is read below.
                if (ddlBatchIndi.SelectedValue == "O")
                {
                    chkIsNegative.Checked = false;
                    chkIsNegative.Enabled = false;
                }
                else
                {
                    chkIsNegative.Enabled = true;
                }

                #region 设置变量
                // The same flag goes to both itemIR8 and item so that both data builders treat
                // negative amounts alike.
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
                #endregion

                if (PayrollSession.CasualLabourSystem == "1")
                {
                    // The adapter signals true with "T". Any other value, including an empty one,
                    // gives false.
                    item.CASUAL_EE_BORN_BY_ER = (adapter.IsCasualEeBornByEr(ref DbConn, true) == "T" ? true : false);
                }

                item.FORMAT = sFormat;
                item.sPayCodeGrossWage = GetGrossPayCode();
                item.sBatchIndicator = ddlBatchIndi.SelectedValue;
                item.IsESubmission = true;

                if (chkA8A.Checked || chkIR8A.Checked)
                {
                    // Allowances are loaded only for A8A or IR8A. On failure the database error is
                    // shown and nothing is queued.
                    bResult = adapter.GetAllAllownace(ref DbConn, true, item);
                    if (!bResult)
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                }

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


            // Employee lists are reset on each call so that lists from an earlier form do not
            // reach GenerateCheckList.
            item.sEmployeeList = string.Empty;
            item.sEmp2 = string.Empty;
            item.sEmpAll_SP = string.Empty;

            // For batch "O", the appendix, share option and IR8S employee lists come from the
            // page's Api_*_All values.
            if (ddlBatchIndi.SelectedValue == "O")
            {
                item.AppendixEmployee = Api_A8A_All;
                item.ShareOptionEmployee = Api_A8B_All;
                item.Ir8sEmployee = Api_IR8S_All;
            }


            // A non-null Amendment of "A8A", "IR8A" or "IR8S" runs just that form and no check
            // lists. Any other value, including null, runs every checked form in the order A8A,
            // IR8A, IR8S, A8B, SUPP.
            if (Amendment == "A8A")
            {
                if (chkA8A.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    // Each Get method adds rows to dtIrasData and returns false to stop the whole
                    // run.
                    resultA = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;
                }
            }
            else if (Amendment == "IR8A")
            {
                if (chkIR8A.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    resultA = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;

                }
            }
            else if (Amendment == "IR8S")
            {
                if (chkIR8A.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    resultA = GetIR8S2015(item, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;

                }
            }
            else
            {
                if (chkA8A.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    resultA = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;


                    #region Checking Report -coding again
                    // Generate Checking Report 
                    IRAS_REPORT irasApi = new IRAS_REPORT();

                    // The A8A check list reads the dt_APPENDIX8A table that GetAppendix2015 leaves
                    // in DbConn.dbDataSet.
                    DataTable dt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

                    item.sEmployeeList = item.AppendixEmployee;

                    // A non-empty return means the check conditions are set up wrongly. Flagged
                    // employees come back through the ref CheckListAppendix8A. Returning here
                    // skips CreateBatchString and the session update.
                    string checkingResult = irasApi.GenerateCheckList(item, dt, "A8A", ref CheckListAppendix8A, DbConn);

                    if (checkingResult != string.Empty)
                    {
                        return;            // Invalid Conditon Setup
                    }

                    // IsHasCheckingReport grows as a comma-separated list, for example "Appendix
                    // 8A, Appendix 8B".
                    if (CheckListAppendix8A != string.Empty)
                    {
                        if (IsHasCheckingReport != string.Empty)
                            IsHasCheckingReport += ", Appendix 8A";
                        else
                            IsHasCheckingReport = "Appendix 8A";
                    }

                    #endregion
                }

                if (chkIR8A.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    resultA = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;


                    // When IR8A runs without A8A, the A8A check still runs on the A8A employee
                    // list. It passes an empty table, so no rows from this page feed the check.
                    if (!chkA8A.Checked)  // not select A8A
                    {
                        #region Checking Report -coding again
                        // Generate Checking Report 
                        DataTable dt = new DataTable();
                        IRAS_REPORT irasApi = new IRAS_REPORT();

                        item.sEmployeeList = item.AppendixEmployee;

                        string checkingResult = irasApi.GenerateCheckList(item, dt, "A8A", ref CheckListAppendix8A, DbConn);

                        if (checkingResult != string.Empty)
                        {
                            return;            // Invalid Conditon Setup
                        }

                        if (CheckListAppendix8A != string.Empty)
                        {
                            if (IsHasCheckingReport != string.Empty)
                                IsHasCheckingReport += ", Appendix 8A";
                            else
                                IsHasCheckingReport = "Appendix 8A";
                        }

                        #endregion
                    }

                    // The same applies to A8B when it is not chosen: the share option employee
                    // list is checked against an empty table.
                    if (!chkA8B.Checked) // not select A8B
                    {
                        #region Checking Report -coding again
                        // Generate Checking Report 
                        DataTable dt = new DataTable();
                        IRAS_REPORT irasApi = new IRAS_REPORT();

                        item.sEmployeeList = item.ShareOptionEmployee;
                        string checkingResult = irasApi.GenerateCheckList(item, dt, "A8B", ref CheckListAppendix8B, DbConn);

                        if (checkingResult != string.Empty)
                        {
                            return;            // Invalid Conditon Setup
                        }

                        if (CheckListAppendix8B != string.Empty)
                        {
                            if (IsHasCheckingReport != string.Empty)
                                IsHasCheckingReport += ", Appendix 8B";
                            else
                                IsHasCheckingReport = "Appendix 8B";
                        }

                        #endregion
                    }
                }

                if (chkIR8S.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    resultA = GetIR8S2015(item, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;
                }

                if (chkA8B.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    resultA = GetAppendix8BE2015(item, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;

                    #region Checking Report -coding again
                    // Generate Checking Report 
                    IRAS_REPORT irasApi = new IRAS_REPORT();

                    // The A8B check list reads the dt_Main table filled by GetAppendix8BE2015.
                    DataTable dt = DbConn.dbDataSet.Tables["dt_Main"];

                    string checkingResult = irasApi.GenerateCheckList(item, dt, "A8B", ref CheckListAppendix8B, DbConn);

                    if (checkingResult != string.Empty)
                    {
                        return;            // Invalid Conditon Setup
                    }

                    if (CheckListAppendix8B != string.Empty)
                    {
                        if (IsHasCheckingReport != string.Empty)
                            IsHasCheckingReport += ", Appendix 8B";
                        else
                            IsHasCheckingReport = "Appendix 8B";
                    }

                    #endregion
                }

                if (chkSupp.Checked)
                {
                    if (DbConn.dbConn == null)
                        OpenDB();

                    resultA = GetIR8ASupplimentary2015(item, dtIrasData, dtIrasDataEmpNo);

                    if (!resultA) return;
                }
            }

            #region Checking Report - coding again
            // The note pointing to Pay Items is added once, after all forms have run. For example,
            // "Appendix 8A" becomes "Appendix 8A, indicated from Pay Items > Statutory
            // Requirement".
            if (IsHasCheckingReport.Contains("Appendix 8B") || IsHasCheckingReport.Contains("Appendix 8A"))
            {
                IsHasCheckingReport += ", indicated from Pay Items > Statutory Requirement";
            }

            // The three lists are joined with CRLF even when some are empty. For example, only
            // CheckList8A having text gives "\r\n\r\n" plus that text. The Trim calls below treat
            // that as content, not as blank.
            CheckList = CheckListAppendix8A + "\r\n" + CheckListAppendix8B + "\r\n" + CheckList8A;

            // The CPF text is added with a leading space and no comma. It is added whenever
            // CheckList8A has text, even if no appendix was flagged.
            if (CheckList8A.Trim() != string.Empty)
            {
                if (IsHasCheckingReport != string.Empty)
                    IsHasCheckingReport += " CPF Excess/Short record from Variance Report";
                else
                    IsHasCheckingReport = " CPF Excess/Short record from Variance Report";
            }
            else  if (CheckList.Trim() == string.Empty)
            {
                IsHasCheckingReport = ""; // reset
            }
            
            // These three are cleared after use so the next call starts empty. CheckList itself is
            // rebuilt from them on every call.
            CheckList8A = ""; // reset
            CheckListAppendix8A = ""; // reset
            CheckListAppendix8B = ""; // reset
          

            // The column header is added only when there is something to list.
            if (CheckList.Trim() != string.Empty)
            {
                CheckList = "Report Type        Emp Number              Emp Name\r\n" +
                            "---------------------------------------------------------------\r\n" +
                             CheckList;
            }

            // Both values are stored in the session for later requests, not only for this page.
            Session["CheckList"] = CheckList.Trim();
            Session["IsHasCheckingReport"] = IsHasCheckingReport;         
            #endregion 

            // resultA is true here only if at least one Get method ran and succeeded, because
            // every failure has already returned. With no form chosen, no batch is created.
            if (resultA)
                CreateBatchString(dtSummary, dtIrasData, dtIrasDataEmpNo, ref A8A, ref IR8A, ref IR8S, ref IR8B, ref SUPP, BatchID);
        }

        #endregion


        /// <summary>
        /// Each dtData row whose NAME code is known and whose TOTAL is positive becomes one IrasApi
        /// record, and all records go to the service in a single call. A record's TOTAL is the
        /// running counter, not that row's own count. For example, A8A starting at 0 with A rows of
        /// TOTAL 3 and 2 gives records with 3 and 5, and A8A ends at 5.
        /// </summary>
        protected void CreateBatchString(DataTable dtSummary, DataTable dtData, DataTable dtIrasDataEmpNo ,ref int A8A, ref int IR8A, ref int IR8S, ref int IR8B, ref int SUPP, int batchId)
        {
            // The token and client are created before the row check, so they are created even when
            // nothing is sent.
            AccessToken token = GetAccessToken();
            IrasApiBALClient Service = new IrasApiBALClient();

            List<IrasApi> listIrasApi = new List<IrasApi>();
            var bodyA8A = string.Empty;
            var documentIdx = string.Empty;
            var batchNo = ddlBatchIndi.SelectedValue;
            var RecordTotal = 0;

            // With no data rows, neither the records nor the employee summary are sent.
            if (dtData != null && dtData.Rows.Count > 0)
            {
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    // Reset for each row so that a row matching no code stays empty and is skipped
                    // below.
                    documentIdx = string.Empty;
                    // The NAME codes map to documents as follows: "A" is A8A, "8" is IR8A, "S" is
                    // IR8S, "B" is A8B and "P" is SUPP. Rows whose TOTAL is zero or less, or whose
                    // NAME matches no code, add no record.
                    if (dtData.Rows[i]["NAME"].ToString() == "A" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        // The row's DATA string becomes the document body, whichever form the row
                        // belongs to.
                        bodyA8A = dtData.Rows[i]["DATA"].ToString();
                        A8A = A8A + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentIdx = "A8A";
                        RecordTotal = A8A;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "8" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        bodyA8A = dtData.Rows[i]["DATA"].ToString();
                        IR8A = IR8A + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentIdx = "IR8A";
                        RecordTotal = IR8A;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "S" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        bodyA8A = dtData.Rows[i]["DATA"].ToString();
                        IR8S = IR8S + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentIdx = "IR8S";
                        RecordTotal = IR8S;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "B" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        bodyA8A = dtData.Rows[i]["DATA"].ToString();
                        IR8B = IR8B + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentIdx = "A8B";
                        RecordTotal = IR8B;
                    }
                    if (dtData.Rows[i]["NAME"].ToString() == "P" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                    {
                        bodyA8A = dtData.Rows[i]["DATA"].ToString();
                        SUPP = SUPP + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                        documentIdx = "SUPP";
                        RecordTotal = SUPP;
                    }


                    if (documentIdx == string.Empty)
                        continue;

                    IrasApi irasApi = new IrasApi();

                    #region 设置对象变量
                    irasApi.COMPANY_CODE = item.sCompanyCode;
                    irasApi.YEAR = LoginSession.Year;
                    // The batch id is padded to four digits, for example 7 becomes "0007".
                    irasApi.BATCH = batchId.ToString().PadLeft(4, '0');

                    irasApi.DOCUMENT_IND = batchNo;
                    irasApi.DOCUMENTID = documentIdx;
                    irasApi.DOCUMENTDATA = bodyA8A;
                    // New records start with an empty status and message, status code "0" and the
                    // current time.
                    irasApi.SUB_STATUS = "";
                    irasApi.IRAS_STATUSCODE = "0";
                    irasApi.IRAS_MESSAGE = "";
                    irasApi.SUB_DATE = DateTime.Now;
                    irasApi.TOTAL = RecordTotal;
                    irasApi.USERID = PayrollSession.sUserId;
                    #endregion
                    listIrasApi.Add(irasApi);
                }

                // The employee-number table is mapped by column into IrasApiDetail objects and
                // sent along with every record and dtSummary.
                var irasSummary = (List<IrasApiDetail>)BO.CollectionHelper.ConvertTo<IrasApiDetail>(dtIrasDataEmpNo);
                Service.InsertBatchDataAndSummary(listIrasApi, irasSummary, dtSummary, token);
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
        /// Adds one line with the employee code and sSN, for example "X : msg! Empcode: E01! S1"
        /// followed by CRLF.
        /// </summary>
        protected void ErrorLog(ErrorModule m, string sMsg, string sEmpCode, string sSN)
        {
            sbErrLog.Append(m.ToString() + " : " + sMsg + "! Empcode: " + sEmpCode + "! " + sSN);
            sbErrLog.Append("\r\n");
        }


        #region Event
        
        /// <summary>
        /// The chosen company goes into item, the session and sCompnayCode. For example, " abc "
        /// becomes "ABC_". API data is then reloaded while the connection is open.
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


        #endregion

        /// <summary>
        /// Called from client script to poll for the CorpPass token. The first call sets the
        /// counter from CorpPassTokenTimeSpan, or to 90 if that is not set, and returns it
        /// unchanged. Each later call lowers it by one, so the calls return 90, 89 and so on. The
        /// method returns the count as a string, "0" after a reset, or "success".
        /// </summary>
        [WebMethod]
        public static string RefreshApiTokenChecker(Dictionary<string, Object> param)
        {
            string strToken = string.Empty;
            int intCount = 0;
            if (HttpContext.Current.Session["attempt_fail_Count"] != null)
            {
                intCount = (int)HttpContext.Current.Session["attempt_fail_Count"];
                HttpContext.Current.Session["attempt_fail_Count"] = intCount - 1;
            }
            else
            {
                if (System.Configuration.ConfigurationManager.AppSettings["CorpPassTokenTimeSpan"] != null && System.Configuration.ConfigurationManager.AppSettings["CorpPassTokenTimeSpan"].ToString() != "")
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["CorpPassTokenTimeSpan"].ToString());

                }
                else
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = 90;
                }    

                
            }
            intCount = (int)HttpContext.Current.Session["attempt_fail_Count"];

            string guid = "";

            // With no stored guid, no token is requested and only the current count is returned.
            if (HttpContext.Current.Session["guid_corpPass_token"] != null)
                guid = HttpContext.Current.Session["guid_corpPass_token"].ToString();
            else
            {
                return intCount.ToString();
            }

            var obj = new corppass_dist.Corppass();
            // byTaxAgent must be present in param. "T" marks a tax agent submission, and any other
            // value marks an ordinary one.
            obj.IsTaxAgentSubmit = param["byTaxAgent"].ToString() == "T" ? true : false;
            strToken = obj.GetToken(guid);

            if (strToken == null || strToken == "")
            {
                // When the count has run down to zero without a token, the counter and guid are
                // cleared. The next call then starts a new countdown, and this call returns "0".
                if ((int)HttpContext.Current.Session["attempt_fail_Count"] == 0)
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;
                    HttpContext.Current.Session["guid_corpPass_token"] = null;
                    return "0" ; //reset 
                }

                return intCount.ToString();
            }
            else
            {
                // On success the counter is dropped and the current time is stored as the start of
                // the token timer.
                HttpContext.Current.Session["attempt_fail_Count"] = null;
                HttpContext.Current.Session["start_counting_timer"] = DateTime.Now;
                return "success";
            }
        }

        /// <summary>
        /// Maps a column name to its display label, ignoring case and outer spaces. For example, "
        /// postal " gives "Postal Code". Unknown names give an empty string.
        /// </summary>
        private string ColumnNameCheckingForUniCode(string Column)
        {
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
            else
                return "";
        }

        /// <summary>
        /// Fetches the messages stored for submitted records of the chosen batch and writes them to
        /// one text file. Messages are trimmed and separated by a line of # characters. No file is
        /// produced when no rows come back.
        /// </summary>
        protected void btnSubmittedIrasReport_Click(object sender, EventArgs e)
        {
            IrasApiBALClient Service = new IrasApiBALClient();
            IrasApi irasApi = new IrasApi();
            AccessToken token = GetAccessToken();
            // set IrasApi
            irasApi.USERID = PayrollSession.sUserId;
            irasApi.COMPANY_CODE = item.sCompanyCode;
            irasApi.YEAR = LoginSession.Year;
            irasApi.USER_IC = txtUserIC.Text;
            irasApi.SUB_STATUS = "SubmittedIrasMessage";
            irasApi.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            var ds = Service.GetEmployeeDetailPivot(irasApi, token);

            if (ds != null)
            {
                if (ds.Tables.Count > 0) 
                {
                    if (ds.Tables[0].Rows.Count>0){
                        var dt = ds.Tables[0];
                        var messageData = string.Empty;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i > 0)
                            {
                                messageData+= "\r\n" +"\r\n" + "################################################################################################" + "\r\n" + "\r\n";
                            }
                            messageData+= dt.Rows[i]["IRAS_MESSAGE"].ToString().Trim();
                        }
                        GenerateTextFile(messageData, "IRAS_API_SubmittedMessage.txt");
                    }
                }
            }
        }

        /// <summary>
        /// hidSubmitType is "Y" only while the submitted employee report is built and exported, and
        /// it is cleared afterwards. A null workbook shows "Data not found." instead of a PDF.
        /// </summary>
        protected void btnSubmittedReportSummary_Click(object sender, EventArgs e)
        {
            IrasApiBALClient Service = new IrasApiBALClient();
            IrasApi irasApi = new IrasApi();
            AccessToken token = GetAccessToken();
            // set IrasApi
            irasApi.USERID = PayrollSession.sUserId;
            irasApi.COMPANY_CODE = item.sCompanyCode;
            irasApi.YEAR = LoginSession.Year;
            irasApi.USER_IC = txtUserIC.Text;
            hidSubmitType.Value = "Y";
            irasApi.SUB_STATUS = "Y";
            irasApi.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            var ds = Service.GetEmployeeDetailPivot( irasApi, token);

            ExcelFile xls = CreateReportDetailAll(ds);

            var Path = "SubmittedEmployeeListingAPI";
            if (xls != null)
                ExportToPDF(xls, Path);
            else
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Data not found.");
            hidSubmitType.Value = string.Empty;
        }

        /// <summary>
        /// After reloading, a production site ("P") keeps Submit disabled up to and including a
        /// fixed cutoff day in item.iIrasYear. The round trip through a date string drops the time
        /// of day before the comparison.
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

            if (hidIsProduction.Value == "P")
            {
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                {
                    btnSubmit.Enabled = false;
                }
            }

            CloseDB();
        }
        /// <summary>
        /// Like the batch handler above, but batch "O" here also unticks negative conversion, not
        /// just disables it.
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
        /// The batch indicator comes from the submitted-batch list when item.sPARAM is already "Y".
        /// Setting sPARAM from hidSubmitType happens after that choice, so it only affects the
        /// session flag below and later requests.
        /// </summary>
        protected void liViewIR8ASummary_Click(object sender, EventArgs e)
        {
            var urlCheckListIndex = "IRAS_IR8ASummary.aspx?";
            if (item.sPARAM == "Y")
                Session["dt_summary_batchInd"] = ddlSubmittedBatch.SelectedValue;
            else
                Session["dt_summary_batchInd"] = ddlBatchIndi.SelectedValue;

            Session["dt_summary_companycode"] = ddlCompanyCodeByRcbNo.SelectedValue;

            if( hidSubmitType.Value == "Y")
                item.sPARAM = "Y";
            Session["param_is_submitted"] = item.sPARAM == "Y" ? "S" : "";

            ShowDialogPopup(Page, urlCheckListIndex, true);
        }
        /// <summary>
        /// Returns true only for "1", "3", "4" and "5". Every other value, including null, gives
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
        //Corp Pass Authentication Start
        protected void btnCorPass_Click(object sender, EventArgs e)
        {
            // Clearing the polling state first makes RefreshApiTokenChecker start a fresh
            // countdown for this sign-in.
            Session["attempt_fail_Count"] = null;
            Session["start_counting_timer"] = null;
            Session["guid_corpPass_token"] = null;
            CorpPass();
            btnCorPass.Enabled = false;
            hidApiRefresh.Value = "1";
        }
        //Corp Pass Authentication End

        private DataSet DownloadSummaryReport()
        {
            // The summary query is fixed to IR8A for the chosen company, year and batch. The
            // result is also kept in the session under iras_summary_ds.
            string year = LoginSession.Year;
            string documentId = "IR8A";
            string userId = PayrollSession.sUserId;
            string batchIndicator = ddlBatchIndi.SelectedValue;
            string companyCode = ddlCompanyCodeByRcbNo.SelectedValue;

            IrasApiBALClient Service = new IrasApiBALClient();
            IrasApi irasApi = new IrasApi();
            irasApi.YEAR = year;
            irasApi.DOCUMENTID = documentId;
            irasApi.DOCUMENT_IND = batchIndicator;
            irasApi.COMPANY_CODE = companyCode;
            irasApi.USERID = userId;

            AccessToken token = GetAccessToken();
            Service.Open();
            DataSet ds = Service.GetSummaryByUserIDAndYear(irasApi, token);
            Service.Close();

            Session["iras_summary_ds"] = ds;
            return ds;
        }

        /// <summary>
        /// Fills the IR8A summary template with the downloaded dataset and totals. It returns null
        /// after showing a message when data is missing or an error occurs.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);

            try
            {
                string templatePath = "../IrasTemplate/FormIR8A_Summary.xls";
                string year = LoginSession.Year;
                string batchIndicator = ddlBatchIndi.SelectedValue;

                if (string.IsNullOrEmpty(templatePath))
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

                xls.Open(MapPath(templatePath));

                using (FlexCelReport report = new FlexCelReport())
                {
                    DataSet ds = DownloadSummaryReport();

                    if (ds == null || ds.Tables.Count == 0)
                        return null;

                    // Table 0 holds detail rows and table 1 holds company details. Table 1 needs
                    // at least one row, or reading Rows[0] throws and the catch below shows the
                    // error.
                    DataTable dtCompany = ds.Tables[1];
                    DataTable dtDetail = ds.Tables[0];

                    string companyName = dtCompany.Rows[0]["COMPANYNAME"].ToString().Trim();
                    string registrationNo = dtCompany.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
                    string totalCount = dtDetail.Rows.Count.ToString();

                    // The sums are long so that large company totals fit, and each column is
                    // converted with Convert.ToInt64.
                    long totalSalary = 0;
                    long totalBonus = 0;
                    long totalDirectorFee = 0;
                    long totalOthers = 0;
                    long totalCpf = 0;
                    long totalDonation = 0;
                    long totalMbf = 0;
                    long totalProfit = 0;

                    foreach (DataRow row in dtDetail.Rows)
                    {
                        totalSalary += Convert.ToInt64(row["SALARY"]);
                        totalBonus += Convert.ToInt64(row["BONUS"]);
                        totalDirectorFee += Convert.ToInt64(row["DIRECTORFEE"]);
                        totalOthers += Convert.ToInt64(row["OTHERS"]);
                        totalCpf += Convert.ToInt64(row["CPF"]);
                        totalDonation += Convert.ToInt64(row["DONATION"]);
                        totalMbf += Convert.ToInt64(row["MBF"]);
                        totalProfit += Convert.ToInt64(row["PROFIT"]);
                    }

                    // The "#,#" format prints nothing for zero, so zero is written as "0"
                    // explicitly. For example, 1234567 gives "$ 1,234,567" with the current
                    // culture's group separator.
                    string sSalary = "$ " + (totalSalary == 0 ? "0" : totalSalary.ToString("#,#"));
                    string sBonus = "$ " + (totalBonus == 0 ? "0" : totalBonus.ToString("#,#"));
                    string sDirectorFee = "$ " + (totalDirectorFee == 0 ? "0" : totalDirectorFee.ToString("#,#"));
                    string sOthers = "$ " + (totalOthers == 0 ? "0" : totalOthers.ToString("#,#"));
                    string sCpf = "$ " + (totalCpf == 0 ? "0" : totalCpf.ToString("#,#"));
                    string sDonation = "$ " + (totalDonation == 0 ? "0" : totalDonation.ToString("#,#"));
                    string sMbf = "$ " + (totalMbf == 0 ? "0" : totalMbf.ToString("#,#"));
                    string sProfit = "$ " + (totalProfit == 0 ? "0" : totalProfit.ToString("#,#"));

                    report.AddTable(ds);
                    report.SetValue("ReportTitle", "IR8A Summary");
                    // The company label is built from the dropdown's text and value. The
                    // registration number from the dataset goes to OID instead.
                    report.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                    report.SetValue("Days", DateTime.Now.Day.ToString());
                    report.SetValue("Months", DateTime.Now.Month.ToString());
                    report.SetValue("Years", DateTime.Now.Year.ToString());
                    report.SetValue("Time", DateTime.Now.ToLongTimeString());
                    report.SetValue("UserId", PayrollSession.sUserId);
                    report.SetValue("TotalCount", totalCount);
                    report.SetValue("OID", registrationNo);
                    report.SetValue("BYear", year);
                    report.SetValue("BInc", batchIndicator);
                    report.SetValue("TSalary", sSalary);
                    report.SetValue("TBonus", sBonus);
                    report.SetValue("TDicFee", sDirectorFee);
                    report.SetValue("TOthers", sOthers);
                    report.SetValue("TDonation", sDonation);
                    report.SetValue("TMBF", sMbf);
                    report.SetValue("TProfit", sProfit);
                    report.SetValue("TCpf", sCpf);
                    report.Run(xls);
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory errors are detected by their message text. Memory is then
                // collected and the user is asked for a shorter range, while any other error just
                // shows its message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }

            return xls;
        }
    }
}
