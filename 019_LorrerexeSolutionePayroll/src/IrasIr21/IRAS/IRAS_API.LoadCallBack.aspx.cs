/*
 * Validates and submits payroll tax forms through a web service client, refreshes the page after
 * the service's callback, and streams FlexCel employee-list reports to the browser as PDF.
 * Validation sends the company, year, user IC and batch indicator to the service, gathers the
 * returned messages in session and downloads them as a text file. The load-callback handler reads
 * the session keys "submit_api" and "iras_statuscode_session", reports success only for status
 * "200", and after a successful submission resets the form through LoadAPI. The session key
 * "iras_message_session" is shared: validation appends to it, the detail-message button downloads
 * it, and each report link overwrites it with "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Security;


using IO = System.IO;

using Lorrerex.WebUtil;

using Lorrerex.PayrollCore.Message;

using Lorrerex.eSolution.ePayroll.IrasApiService;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.PayslipService;
using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.eSolution.InterfaceReport;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    /// <summary>
    /// For IRAS API submission.
    /// </summary>
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Sends the current selection to the service as a validation request and turns the reply
        /// into a downloadable message file, or an error box when every reply entry carries the
        /// "000000" code.
        /// </summary>
        protected void btnValidate_Click(object sender, EventArgs e)
        {
            IrasApiBALClient serviceClient = new IrasApiBALClient();
            BO.IrasApi irasapi = new BO.IrasApi();
            BO.AccessToken access_token = GetAccessToken();
            irasapi.USERID = EPayrollSession.sUserId;
            irasapi.COMPANY_CODE = item.sCompanyCode;
            irasapi.YEAR = LoginSession.Year;
            irasapi.USER_IC = txtUserIC.Text;
            irasapi.ISMCO = EPayrollSession.IsMcoVersion == "1" ? true : false;
            // Marks the request as a validation so that btnLoadCallBack_Click later labels the
            // outcome "validate".
            hidSubmitType.Value = "V";
            irasapi.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            try
            {
                List<string> message = new List<string>();

                irasapi.SUB_STATUS = "V";
                // Round-tripping through ToShortDateString drops the time of day, so a request
                // made at 14:30 is stamped with midnight of the same day.
                irasapi.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                // Each inner list is read as a pair: element 0 is a code and element 1 is a
                // message text.
                List<List<string>> res = serviceClient.SendToIras(irasapi, access_token);
                string sResultMessage = string.Empty;
                if (res.Count() > 0)
                {
                    for (int i = 0; i < res.Count; i++)
                    {
                        message = res[i];
                        // A "000000" entry is skipped; if it is also the last entry, the page
                        // shows an IC error and returns before any file is written or any session
                        // value is stored.
                        if (message[0].ToString().Trim() == "000000")
                        {
                            sResultMessage = "Invalid User IC or ID number. Please check again";
                            if (i == res.Count() - 1)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, sResultMessage, false, null);
                                txtUserIC.Focus();
                                return;
                            }
                            continue;
                        }

                        // Concatenating onto a null session value yields just the new text, so the
                        // first entry starts the log and each later entry adds one CRLF-terminated
                        // line.
                        Session["iras_message_session"] = Session["iras_message_session"] + message[0].ToString() + "\r\n";
                        // Appends the entry's text only when it is non-empty; otherwise
                        // nothing is appended.
                        sResultMessage += message[1].ToString() != string.Empty ? message[1].ToString() : string.Empty;
                    }
                }

                Session["iras_api_submission_ic"] = txtUserIC.Text;
                // The file name carries the code of the last entry the loop read.
                GenerateTextFile(sResultMessage, "IrasApiMessage_StatusCode(" + message[0].ToString() + ").txt");
            }
            catch (Exception ex)
            {
                // Any failure, including one from the service call, is shown to the user as the
                // exception message and nothing is downloaded.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// The database is opened before the batch employees are fetched and the data reloaded, and
        /// is closed only after both steps; the four form checkboxes are cleared in between.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            OpenDB();

            GetBatchEmployeeForAPI();

            chkA8A.Checked = false;
            chkA8B.Checked = false;
            chkIR8A.Checked = false;
            chkIR8S.Checked = false;
            GetApiData();
            CloseDB();



        }

        protected void btnDetailMessage_Click(object sender, System.EventArgs e)
        {
            // Downloads nothing when no validation messages have been collected or the collected
            // text is blank.
            if (Session["iras_message_session"] != null && Session["iras_message_session"].ToString().Trim() != string.Empty)
            {
                string strText = Session["iras_message_session"].ToString();
                string StatusCode = Session["iras_statuscode_session"].ToString().Trim();
                GenerateTextFile(strText, "IrasApiMessage_StatusCode(" + StatusCode + ").txt");
            }
        }

        /// <summary>
        /// Runs after the service reports back; restores the submit type from session, refreshes
        /// the data and shows the outcome based on the stored status code.
        /// </summary>
        protected void btnLoadCallBack_Click(object sender, System.EventArgs e)
        {
            string StatusCode = string.Empty;
            // Seeds the flag with an empty string so the ToString call below cannot fail on a
            // first visit.
            if (Session["submit_api"] == null)
            {
                Session["submit_api"] = "";
            }
            if (Session["submit_api"].ToString() == "Y")
            {
                hidSubmitType.Value = "Y";
            }
            // The data is refreshed before the status is checked, so it reloads even when the
            // method returns early.
            GetApiData();
            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                StatusCode = Session["iras_statuscode_session"].ToString().Trim();
                // Status "0" ends the handler here, before "submit_api" is cleared, so the submit
                // flag is kept for the next callback.
                if (StatusCode == "0")
                {
                    return;
                }
            }
            // Clears the submit flag so a later callback is not treated as a submission.
            Session["submit_api"] = null;

            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                StatusCode = Session["iras_statuscode_session"].ToString().Trim();

                string strMsg = string.Empty;

                if (hidSubmitType.Value == "V")
                {
                    strMsg = "validate";
                }

                if (hidSubmitType.Value == "Y")
                {
                    strMsg = "submit";
                }

                // When the hidden field holds neither "V" nor "Y", no outcome message is shown.
                if (strMsg != string.Empty)
                {
                    if (StatusCode == "200")
                    {

                        MsgBoxPayroll(this.Page, MessageIcon.Success, "API " + strMsg + " successfully.", false, null);
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "Status: " + StatusCode + ". Fail. Please check detail errors.", false, null);
                    }
                }
                if (strMsg == "V" && StatusCode == "200")
                {
                    btnValidate.Enabled = false;
                    btnSubmit.Enabled = false;
                    btnGenerate.Enabled = false;
                }
            }
            // Only a successful submission ("Y" with status "200") resets the form; a successful
            // validation does not.
            if (hidSubmitType.Value == "Y" && StatusCode == "200")
            {
                LoadAPI();
            }
        }

        /// <summary>
        /// Reloads the data and sets which form checkboxes may be ticked: all four are cleared
        /// first, then enabled according to mode and batch indicator.
        /// </summary>
        protected void LoadAPI()
        {
            chkA8A.Checked = false;
            chkA8B.Checked = false;
            chkIR8A.Checked = false;
            chkIR8S.Checked = false;
            GetApiData();
            btnGenerate.Enabled = true;

            // With sPARAM "Y" all four checkboxes stay cleared and disabled, and the
            // detail-message button text is left unchanged.
            if (item.sPARAM == "Y")
            {
                chkA8A.Checked = false;
                chkA8B.Checked = false;
                chkIR8A.Checked = false;
                chkIR8S.Checked = false;
                chkA8B.Enabled = false;
                chkA8A.Enabled = false;
                chkIR8A.Enabled = false;
                chkIR8S.Enabled = false;
                return;
            }
            btnDetailMessage.Text = "Download Detail Message";

            chkA8B.Enabled = true;
            chkA8A.Enabled = true;
            chkIR8A.Enabled = true;
            chkIR8S.Enabled = true;
            // Batch indicator "A" allows only A8A and IR8A; IR8S and A8B are cleared and disabled.
            // Any other indicator leaves all four enabled.
            if (ddlBatchIndi.SelectedValue == "A")
            {
                chkIR8S.Checked = false;
                chkIR8S.Enabled = false;

                chkA8B.Checked = false;
                chkA8B.Enabled = false;
                return;
            }
            chkIR8S.Enabled = true;
            chkA8B.Enabled = true;
        }

        //------- Report  ---//
        protected void liViewIR8A_Click(object sender, EventArgs e)
        {
            // Overwrites the collected validation messages with "0", so a later detail-message
            // download contains only that value.
            Session["iras_message_session"] = "0";
            FlexCel.Core.ExcelFile xls = CreateReport("IR8A");
            string PdfFileName = "EmployeeListForIR8A";
            if (xls != null)
            {
                // ExportToPDF ends the response, so nothing after the download runs.
                ExportToPDF(xls, PdfFileName);
            }
            else
            {
                // CreateReport also returns null after it has shown its own error prompt, so this
                // message can follow that prompt.
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.", false, null);
            }
        }

        /// <summary>
        /// Same flow as the IR8A report, with the IR8S document ID.
        /// </summary>
        protected void liViewIR8S_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            FlexCel.Core.ExcelFile xls = CreateReport("IR8S");
            string PdfFileName = "EmployeeListForIR8S";
            if (xls != null)
            {
                ExportToPDF(xls, PdfFileName);
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.", false, null);
            }
        }

        /// <summary>
        /// Same flow as the IR8A report, with the A8A document ID.
        /// </summary>
        protected void liViewA8A_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            FlexCel.Core.ExcelFile xls = CreateReport("A8A");
            string PdfFileName = "EmployeeListForA8A";
            if (xls != null)
            {
                ExportToPDF(xls, PdfFileName);
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.", false, null);
            }
        }

        /// <summary>
        /// Same flow as the IR8A report, with the A8B document ID.
        /// </summary>
        protected void liViewA8B_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            FlexCel.Core.ExcelFile xls = CreateReport("A8B");
            string PdfFileName = "EmployeeListForA8B";
            if (xls != null)
            {
                ExportToPDF(xls, PdfFileName);
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.", false, null);
            }
        }

        //-------------//

        private string GetExcessFile()
        {
            // The relative path is resolved with Page.MapPath in CreateReport.
            return "../../IrasIr21/IRAS_Template/ApiEmployeeDetailByDocumentID.xls";
        }
        /// <summary>
        /// Fetches the report rows for one document ID. With sPARAM "Y" it asks for status "Y" and
        /// reads the batch from the submitted-batch list; otherwise the status is empty and the
        /// batch comes from the pending-batch list.
        /// </summary>
        private DataSet LoadData(string DocID)
        {
            IrasApiBALClient serviceClient = new IrasApiBALClient();
            BO.AccessToken access_token = GetAccessToken();
            BO.IrasApi irasapi = new BO.IrasApi();
            irasapi.SUB_STATUS = item.sPARAM == "Y" ? "Y" : "";
            irasapi.USERID = EPayrollSession.sUserId;
            irasapi.COMPANY_CODE = item.sCompanyCode;
            irasapi.YEAR = LoginSession.Year;
            irasapi.DOCUMENTID = DocID;

            if (item.sPARAM == "Y")
            {
                irasapi.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            }
            else
            {
                irasapi.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            }

            return serviceClient.GetEmployeeDetailByDocumentID(irasapi, access_token);
        }
        /// <summary>
        /// Fills the document-ID template with the fetched tables and header values, and returns
        /// the filled workbook. It returns null when no dataset comes back or on any exception.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(string DocID)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string pathTemplate = GetExcessFile();
                if (!string.IsNullOrEmpty(pathTemplate))
                {
                    xls.Open(Page.MapPath(pathTemplate));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport()
                    {
                    })
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData(DocID);
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            //--- Add value for below column
                            fr.SetValue("dt_Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            // Shows the selected company as its text, two spaces and its value in
                            // brackets, e.g. "Name  [ C1 ]".
                            fr.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                            fr.SetValue("UserID", item.sUserID);
                            // An empty query code is shown as "ALL".
                            fr.SetValue("QuerySelection", string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode);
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
                    return null;
                }


            }
            catch (Exception ex)
            {
                // Recognises memory exhaustion only by the exception message text; it forces a
                // collection and asks the user to narrow the data.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Works like CreateReport but takes an already loaded dataset, uses the all-type template,
        /// prints a short date and sets no SubStatus or DocumentID.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportDetailAll(DataSet ds)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string pathTemplate = "../../IrasIr21/IRAS_Template/ApiEmployeeDetailByAllType.xls";
                if (!string.IsNullOrEmpty(pathTemplate))
                {
                    xls.Open(Page.MapPath(pathTemplate));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport()
                    {
                    })
                    {
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            //--- Add value for below column
                            fr.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("UserID", item.sUserID);
                            fr.SetValue("QuerySelection", string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode);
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
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }


            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Renders the first sheet to an A4 PDF in memory and writes it to the response as a file
        /// attachment; a null workbook writes nothing.
        /// </summary>
        private void ExportToPDF(FlexCel.Core.ExcelFile xls, string PdfFileName)
        {
            if (xls != null)
            {
                //Export PDF file
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                    {
                        // Swaps the standard PDF fonts so they are rendered by the system fonts
                        // that stand in for them.
                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                        xls.ActiveSheet = 1;
                        pdf.Workbook = xls;
                        pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                        // Row heights are refitted to their content before the page layout is
                        // worked out.
                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        pdf.Workbook.PrintToFit = true;
                        // Fit-to-page printing with 0 vertical pages places no limit on the number
                        // of pages down, so long lists flow across pages instead of shrinking onto
                        // one.
                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                        // Export workboot to pdf file which is assigned to Memory Stream                  
                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();

                        ms.Position = 0;



                        // Let the browser know how to open the PDF document, attach the PDF doc bytes to be delivered by Response.
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".pdf");
                        // The length comes from the finished stream, so it matches the bytes
                        // written next.
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(ms.ToArray());


                        // cookie for file download tracking
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        // Flush the Response.
                        Response.Flush();
                        // Response.End stops page processing here, so no code after the export
                        // runs for this request.
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Builds default output names from the company code, the form name and a minute-precision
        /// stamp, e.g. sCompnayCode + "IRAS_IR8A_" + 12 digits of yyyyMMddHHmm + ".txt".
        /// </summary>
        protected void DefaultFileName()
        {
            txtIR8A.Text = sCompnayCode + "IRAS_IR8A_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtIR8S.Text = sCompnayCode + "IRAS_IR8S_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtAppendix8A.Text = sCompnayCode + "IRAS_App8A_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtAppendix8B.Text = sCompnayCode + "IRAS_APP8B_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
        }

    }
}
