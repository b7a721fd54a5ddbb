/*
 * Handles the IRAS API page's button and link events: validating a batch through the APEX service,
 * generating batch data, handling the API callback, and downloading employee lists as PDF.
 * btnValidate_Click may first exchange a CorpPass value held in session for an access token. It
 * then sends the request and writes the returned status codes and messages to session and to a
 * downloadable text file. btnLoadCallBack_Click reads the status code and submit flag left in
 * session and turns them into a message and button states, then calls LoadAPI after a successful
 * submit. The link handlers build a FlexCel report from a template through CreateReport and
 * LoadData, and ExportToPDF streams it to the browser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil.DbClient;
using IEpayroll;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.Solution.Model;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        #region PageEvents

        /// <summary>
        /// Builds a BO.IrasApi request from the session, login and form values and marks it as a
        /// validation run ("V" in both hidSubmitType and SUB_STATUS). When ApiType is "C" it needs
        /// a usable CorpPass token before calling SendToIrasApex; any failure on that path resets
        /// the CorpPass state and returns without calling the service.
        /// </summary>
        protected void btnValidate_Click(object sender, EventArgs e)
        {
            IrasApiBALClient IrasAPILoad = new IrasApiBALClient();

            BO.IrasApi Obj = new BO.IrasApi();
            BO.AccessToken objToken = GetAccessToken();

            Obj.USERID = PayrollSession.sUserId;
            Obj.COMPANY_CODE = item.sCompanyCode;
            Obj.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            Obj.USER_IC = txtUserIC.Text;
            // Only the session value "1" turns on ISMCO; any other value, null included, leaves it
            // false.
            Obj.ISMCO = PayrollSession.IsMcoVersion == "1" ? true : false;

            hidSubmitType.Value = "V";
            Obj.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            Obj.ProxyDomain = txtProxyDomain.Text.Trim();
            Obj.ProxyPassword = txtProxyPassword.Text.Trim();
            Obj.ProxyUser = txtProxyUser.Text;

            try
            {
                List<string> lstStatusCode = new List<string>();

                Obj.SUB_STATUS = "V";
                // Formatting the current time as a short date string and parsing it back leaves
                // today's date with the time at midnight.
                Obj.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                Obj.ApiType = ApiType;
                // ByPass defaults to "true"; only a hidden value of "F" turns it off, and "T" or
                // any other value leaves it "true".
                Obj.ByPass = "true";
                if (hidByPass.Value == "F") Obj.ByPass = "false";
                if (hidByPass.Value == "T") Obj.ByPass = "true";

                string corPassToken = "";
                string guid_corpPass_apex_token = "";
                if (ApiType == "C")
                {
                    if (Session["guid_corpPass_apex_token"] != null)
                    {
                        guid_corpPass_apex_token = Session["guid_corpPass_apex_token"].ToString();

                        if (!string.IsNullOrEmpty(guid_corpPass_apex_token))
                        {
                            Guid guidResult;

                            // A session value that parses as a Guid is exchanged for the real
                            // token through GetCorPassToken, after ApiDllParam has prepared
                            // _apexApiInterface. A non-Guid value is taken to be the token itself
                            // and is used as it stands.
                            if (Guid.TryParse(guid_corpPass_apex_token, out guidResult))
                            {
                                ApiDllParam();

                                if (!_apexApiInterface.GetCorPassToken(ref corPassToken, "APEX_CORPPASS_TOKEN_URL", guid_corpPass_apex_token))
                                {
                                    ResetCorpasCall();
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "GetApiData Error - " + guid_corpPass_apex_token);
                                    return;
                                }

                                if (string.IsNullOrEmpty(corPassToken))
                                {
                                    ResetCorpasCall();
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Corpass Get Token Return Empty Token - " + guid_corpPass_apex_token);
                                    return;
                                }
                            }
                            else
                            {
                                corPassToken = guid_corpPass_apex_token;
                            }
                        }
                    }
                    else
                    {
                        ResetCorpasCall();
                        return;
                    }

                    // The session timestamp "start_counting_timer" bounds the token's use to 20
                    // minutes. For example, a timer started 21 minutes ago gives 21 > 20, so the
                    // token is treated as expired and the user must log in to CorpPass again. With
                    // no timestamp in session, no age check is made.
                    if (HttpContext.Current.Session["start_counting_timer"] != null)
                    {
                        DateTime dtStart = (DateTime)HttpContext.Current.Session["start_counting_timer"];

                        if ((DateTime.Now - dtStart).TotalMinutes > 20)
                        {
                            ResetCorpasCall();
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "CorpPass token is expired, Please login to CorpPass again.");
                            return;
                        }
                    }

                    Obj.CorpassAccessToken = corPassToken;
                }

                // Each inner list from the service holds a status code at index 0 and a message at
                // index 1.
                List<List<string>> Item = IrasAPILoad.SendToIrasApex(Obj, objToken);
                string strMessage = string.Empty;

                if (Item.Count() > 0)
                {
                    for (int i = 0; i < Item.Count; i++)
                    {
                        lstStatusCode = Item[i];

                        // A code of "000000" sets the invalid NRIC/FIN message. It only stops the
                        // handler when that entry is the last one in the list, and then focus
                        // returns to the IC box.
                        if (lstStatusCode[0].ToString().Trim() == "000000")
                        {
                            strMessage = "Invalid or blank NRIC/FIN of Submitting Personnel." + "<br>" + "Please check again.";

                            if (i == Item.Count() - 1)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, strMessage);
                                txtUserIC.Focus();
                                return;
                            }
                        }
                        else
                        {
                            // Other codes are appended to the session message log, one per line.
                            // btnDetailMessage_Click later downloads this accumulated text.
                            Session["iras_message_session"] = Session["iras_message_session"]?.ToString() + lstStatusCode[0].ToString() + "\r\n";
                            // A non-empty message at index 1 is appended to strMessage; when it is
                            // empty, strMessage is appended to itself.
                            strMessage += (lstStatusCode[1].ToString() != string.Empty) ? lstStatusCode[1].ToString() : strMessage;
                        }
                    }
                }

                // The IC used for this run is kept in session for later requests.
                Session["iras_api_submission_ic"] = txtUserIC.Text;

                // The downloaded file is named after the status code of the last entry processed
                // in the loop.
                GenerateTextFile(strMessage, "IrasApiMessage_StatusCode(" + lstStatusCode[0].ToString() + ").txt");
            }
            catch (Exception ex)
            {
                Log("btnValidate Process", ex);
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                // After any exception both CorpPass and Submit are disabled, so the user must
                // validate again successfully before continuing.
                this.btnCorPass.Enabled = false;
                this.btnSubmit.Enabled = false;
            }
        }

        /// <summary>
        /// Runs the batch employee and API data loading between OpenDB and CloseDB, with all five
        /// form checkboxes cleared in between.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            OpenDB();

            GetBatchEmployeeForAPI();

            chkA8A.Checked = false;
            chkA8B.Checked = false;
            chkIR8A.Checked = false;
            chkIR8S.Checked = false;
            chkSupp.Checked = false;

            GetApiData();
            CloseDB();

            // A CheckList left in session by the loading steps is consumed here. The session copy
            // is cleared before the checking list is downloaded and the user is told which
            // appendix records are missing.
            if (Session["CheckList"] != null) CheckList = Session["CheckList"].ToString();

            if (CheckList != string.Empty)
            {
                Session["CheckList"] = null;
                GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Completed!<br><br>Some of employee(s) missing Appendix " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520);
            }
        }

        #endregion

        #region "Detail Message"
        /// <summary>
        /// Downloads the message log built up by btnValidate_Click, but only when it holds
        /// non-blank text.
        /// </summary>
        protected void btnDetailMessage_Click(object sender, EventArgs e)
        {
            if (Session["iras_message_session"] != null && Session["iras_message_session"].ToString().Trim() != string.Empty)
            {
                string strMessage = Session["iras_message_session"].ToString();
                // When "iras_statuscode_session" is absent, the status code in the file name is
                // left empty.
                string statusCode = (Session["iras_statuscode_session"]?.ToString() ?? string.Empty).Trim();

                GenerateTextFile(strMessage, "IrasApiMessage_StatusCode(" + statusCode + ").txt");
            }

        }
        #endregion

        #region "Load API Call Back"
        /// <summary>
        /// Handles the return from the API call. The session flag "submit_api" decides whether this
        /// was a submit ("Y") or a validation, and "iras_statuscode_session" holds the resulting
        /// status.
        /// </summary>
        protected void btnLoadCallBack_Click(object sender, EventArgs e)
        {
            string op = string.Empty;

            // Initialising the flag to "" lets the ToString comparison below run when no flag was
            // stored.
            if (Session["submit_api"] == null)
                Session["submit_api"] = "";

            if (Session["submit_api"].ToString() == "Y")
            {
                hidSubmitType.Value = "Y";
            }

            GetApiData();

            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                op = Session["iras_statuscode_session"].ToString().Trim();

                // Status "0" only reports a pending checking list and returns early. In that case
                // "submit_api" stays in session for the next callback.
                if (op == "0")
                {
                    if (Session["CheckList"] != null) CheckList = Session["CheckList"].ToString();
                    if (CheckList != string.Empty)
                    {
                        GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "Completed!<br><br>Some of employee(s) missing " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520);
                    }

                    return;
                }
            }

            // For any status other than "0", the submit flag is cleared so the next callback is
            // not treated as a submit.
            Session["submit_api"] = null;

            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                op = Session["iras_statuscode_session"].ToString().Trim();

                string s = string.Empty;

                // The submit type is mapped to a verb for the messages; for any other hidden value
                // s stays empty and no message is shown.
                if (hidSubmitType.Value == "V") s = "validate";
                if (hidSubmitType.Value == "Y") s = "submit";

                if (s != string.Empty)
                {
                    // Status "200" counts as success; it still reports missing appendix records
                    // when a checking list is present. Any other code gives a warning that shows
                    // the raw status.
                    if (op == "200")
                    {
                        if (Session["CheckList"] != null) CheckList = Session["CheckList"].ToString();
                        if (CheckList != string.Empty)
                        {
                            GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                            MsgBoxPayroll(this.Page, MessageIcon.Info, "Completed!<br><br>Some of employee(s) missing " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520);
                        }
                        else
                            MsgBoxPayroll(this.Page, MessageIcon.Success, "API " + s + " successfully.");
                    }
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Status: " + op + ". Fail. Please check detail errors.");
                }

                if (s == "V" && op == "200")
                {
                    btnValidate.Enabled = false;
                    btnSubmit.Enabled = false;
                    btnGenerate.Enabled = false;
                }
            }

            // For example, with "submit_api" at "Y" and a status of "200", the user sees "API
            // submit successfully." (or the checking list notice) and the page is then reloaded
            // through LoadAPI.
            if (hidSubmitType.Value == "Y" && op == "200")
            {
                LoadAPI();
            }
        }
        #endregion

        #region "Button"
        /// <summary>
        /// Reloads API data and sets the document checkboxes. When item.sPARAM is "Y" (the
        /// submitted view, matching LoadData and the "Submitted" label in CreateReport), all five
        /// are cleared and locked. Otherwise they are enabled.
        /// </summary>
        protected void LoadAPI()
        {
            GetApiData();

            btnGenerate.Enabled = true;

            if (item.sPARAM == "Y")
            {
                chkA8A.Checked = false;
                chkA8B.Checked = false;
                chkIR8A.Checked = false;
                chkIR8S.Checked = false;
                chkSupp.Checked = false;

                chkA8B.Enabled = false;
                chkA8A.Enabled = false;
                chkIR8A.Enabled = false;
                chkIR8S.Enabled = false;
                chkSupp.Enabled = false;
            }
            else
            {
                btnDetailMessage.Text = "Download Detail Message";

                chkA8B.Enabled = true;
                chkA8A.Enabled = true;
                chkIR8A.Enabled = true;
                chkIR8S.Enabled = true;
                chkSupp.Enabled = true;

                // For batch indicator "A" or "J", IR8S and Appendix 8B are unchecked and disabled;
                // for any other indicator both are enabled again.
                if (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J")
                {
                    chkIR8S.Checked = false;
                    chkIR8S.Enabled = false;
                    chkA8B.Checked = false;
                    chkA8B.Enabled = false;
                }
                else
                {
                    chkIR8S.Enabled = true;
                    chkA8B.Enabled = true;
                }
            }
        }
        #endregion

        #region "Link Button"
        /// <summary>
        /// Each link handler replaces the session message log with "0", so a later detail download
        /// writes "0". It then builds the list for its document type and streams it as a PDF, or
        /// shows "Data not found." when CreateReport returns null.
        /// </summary>
        protected void liViewIR8A_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("IR8A");
            string sFileName = "EmployeeListForIR8A";

            if (xls != null)
                ExportToPDF(xls, sFileName);
            else
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
        }

        protected void liViewIR8S_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("IR8S");
            string sFileName = "EmployeeListForIR8S";

            if (xls != null)
                ExportToPDF(xls, sFileName);
            else
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
        }

        protected void liViewA8A_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("A8A");
            string sFileName = "EmployeeListForA8A";

            if (xls != null)
                ExportToPDF(xls, sFileName);
            else
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
        }

        protected void liViewA8B_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("A8B");
            string sFileName = "EmployeeListForA8B";

            if (xls != null)
                ExportToPDF(xls, sFileName);
            else
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
        }

        protected void liViewSupp_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("SUPP");
            string sFileName = "EmployeeListForSupp";

            if (xls != null)
                ExportToPDF(xls, sFileName);
            else
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.");
        }

        #endregion

        #region "Functions"
        /// <summary>
        /// Returns the template path relative to the page; CreateReport resolves it with MapPath.
        /// </summary>
        private string GetExcessFile()
        {
            return "../IrasTemplate/ApiEmployeeDetailByDocumentID.xls";
        }

        /// <summary>
        /// Fetches employee detail for one document type. The submitted view (item.sPARAM "Y")
        /// sends SUB_STATUS "Y" and takes the batch from ddlSubmittedBatch. Otherwise SUB_STATUS is
        /// empty and the batch comes from ddlBatchIndi.
        /// </summary>
        private DataSet LoadData(string DocID)
        {
            IrasApiBALClient IrasAPILoad = new IrasApiBALClient();

            BO.AccessToken objToken = GetAccessToken();
            BO.IrasApi Obj = new BO.IrasApi();

            Obj.SUB_STATUS = item.sPARAM == "Y" ? "Y" : "";

            Obj.USERID = PayrollSession.sUserId;
            Obj.COMPANY_CODE = item.sCompanyCode;
            Obj.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            Obj.DOCUMENTID = DocID;

            if (item.sPARAM == "Y")
                Obj.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            else
                Obj.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            DataSet ds = IrasAPILoad.GetEmployeeDetailByDocumentID(Obj, objToken);
            
            return ds;
        }

        /// <summary>
        /// Fills the per-document template with the data from LoadData plus header values
        /// (timestamp, company, user, query selection, status, document id). It returns the filled
        /// workbook, or null when there is no data, when the template path is empty, or when an
        /// exception occurs.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(string DocID)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string strExcpFile = GetExcessFile();

                if (!string.IsNullOrEmpty(strExcpFile))
                {
                    xls.Open(MapPath(strExcpFile));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        ds = LoadData(DocID);

                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            // The timestamp has a fixed "yyyy-MM-dd HH:mm:ss" layout. The company
                            // appears as its display text followed by its code in square brackets.
                            fr.SetValue("dt_Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            fr.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                            fr.SetValue("UserID", item.sUserID);
                            // An empty or null QueryCode is shown as "ALL".
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL");
                            fr.SetValue("SubStatus", item.sPARAM == "Y" ? "Submitted" : "Pending for Submission");
                            fr.SetValue("DocumentID", DocID);
                        }
                        else
                        {
                            return null;
                        }

                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                }

                return null;
            }
            catch (System.Exception ex)
            {
                // Out-of-memory failures are recognised by a substring of the exception message.
                // They trigger a garbage collection and a prompt to shorten the date range; any
                // other message is shown as it is.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                }

                return null;
            }
        }

        /// <summary>
        /// Works like CreateReport but takes an already loaded DataSet and uses the all-types
        /// template. It sets no SubStatus or DocumentID, and the date is in the short date format
        /// with no time.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportDetailAll(DataSet ds)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string strExcpFile = "../IrasTemplate/ApiEmployeeDetailByAllType.xls";

                if (!string.IsNullOrEmpty(strExcpFile))
                {
                    xls.Open(MapPath(strExcpFile));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("UserID", item.sUserID);
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL");
                            fr.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                        }
                        else
                        {
                            return null;
                        }

                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this,"Invalid file path for template!");
                }

                return null;
            }
            catch (System.Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                }

                return null;
            }
        }

        /// <summary>
        /// Renders the workbook's first sheet to an A4 PDF in memory and sends it to the browser as
        /// an attachment named PdfFileName.pdf. Response.End stops all further page processing, so
        /// no code after a call to this method runs for that request.
        /// </summary>
        private void ExportToPDF(ExcelFile xls, string PdfFileName)
        {
            if (xls != null)
            {
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                    {
                        pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                        xls.ActiveSheet = 1;
                        pdfExport.Workbook = xls;
                        pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4);

                        // Rows are autofitted before export. PrintToFit with zero vertical pages
                        // fits the sheet to the page width and lets it run over as many pages as
                        // needed vertically.
                        pdfExport.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        pdfExport.Workbook.PrintToFit = true;
                        pdfExport.Workbook.PrintNumberOfVerticalPages = 0;
                        pdfExport.BeginExport(memoryStream);
                        pdfExport.ExportSheet();
                        pdfExport.EndExport();
                        memoryStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".pdf");
                        // Content-Length is taken from the finished stream, so all export calls
                        // must complete before the headers are written.
                        Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";

                        Response.BinaryWrite(memoryStream.ToArray());

                        // The response clears the "IsHasCheckingReport" cookie and returns the
                        // page's TokenValue in a "fileDownloadToken" cookie.
                        Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));

                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Sets default output file names as the company code, an "IRAS_&lt;type&gt;_" prefix, a
        /// yyyyMMddHHmm timestamp and ".txt". For example, code "C01" gives "C01IRAS_IR8A_"
        /// followed by twelve digits. Each name reads the clock on its own, so names made across a
        /// minute boundary can differ in their last digits.
        /// </summary>
        protected void DefaultFileName()
        {
            txtIR8A.Text = sCompnayCode + "IRAS_IR8A_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtIR8S.Text = sCompnayCode + "IRAS_IR8S_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtAppendix8A.Text = sCompnayCode + "IRAS_App8A_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtAppendix8B.Text = sCompnayCode + "IRAS_APP8B_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtSupp.Text = sCompnayCode + "IRAS_SUPP_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
        }
        #endregion
    }
}
