/*
 * Handles the page's return from an IRAS API validate or submit call and builds per-form employee
 * lists as PDF downloads. btnLoadCallBack_Click reads the session keys "submit_api",
 * "iras_statuscode_session" and "CheckList" together with the hidden field hidSubmitType. From
 * these it decides which message to show, whether to write IrasCheckingList.txt, and whether
 * LoadAPI resets the form checkboxes. Each view handler goes through the same chain: CreateReport
 * gets data from LoadData, which calls the API client with an access token, and fills an Excel
 * template. ExportToPDF then streams the result and ends the response.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using FlexCel.Core;
using FlexCel.Report;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using FlexCel.Render;
using System.Text;
using FlexCel.Pdf;
using Lorrerex.WebUtil;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        protected void btnLoadCallBack_Click(object sender, EventArgs e)
        {
            // The database is opened before any session value is read. OpenDB is called again as
            // the last step of a full pass, but the early return for status "0" skips that second
            // call.
            OpenDB();
            string iras_statuscode = string.Empty;
            // Storing an empty string here lets the next line call ToString without a null check.
            if (Session["submit_api"] == null)
                Session["submit_api"] = "";

            // A session value of "Y" marks this callback as following a submit. Copying it into
            // hidSubmitType means the branches below treat it as a submit even after the session
            // key is cleared.
            if (Session["submit_api"].ToString() == "Y")
            {
                hidSubmitType.Value = "Y";
            }

            // The status code is read from session only after this call has run.
            GetApiData();

            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                iras_statuscode = Session["iras_statuscode_session"].ToString().Trim();

                // Status "0" only reports a non-empty checking list and then returns. Because it
                // returns before "submit_api" is cleared, that flag stays in session for the next
                // callback, and no success or failure message is shown.
                if (iras_statuscode == "0")
                {
                    if (Session["CheckList"] != null)
                        CheckList = Session["CheckList"].ToString();

                    if (CheckList != string.Empty)
                    {
                        GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");

                        MsgBoxPayroll(Page, MessageIcon.Warning, "Completed!<br><br>" + "Some of employee(s) missing " + IsHasCheckingReport + " record." + "<br>" + "Please see IrasCheckingList.txt for detail.", 520, false);
                    }
                    return;
                }
            }

            // Clearing the flag here stops a later postback from inheriting submit mode from
            // session. hidSubmitType keeps whatever value it already holds.
            Session["submit_api"] = null;

            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                iras_statuscode = Session["iras_statuscode_session"].ToString().Trim();
                string SubmitStatus = string.Empty;

                // "V" maps to "validate" and "Y" maps to "submit". Any other hidden value leaves
                // SubmitStatus empty, so all messages are skipped, but execution still reaches the
                // reload check further down.
                if (hidSubmitType.Value == "V")
                    SubmitStatus = "validate";

                if (hidSubmitType.Value == "Y")
                    SubmitStatus = "submit";

                if (SubmitStatus != string.Empty)
                {
                    // Only "200" counts as success. For example, a code of "400" produces "Status:
                    // 400. Fail. Please check detail errors."
                    if (iras_statuscode == "200")
                    {
                        if (Session["CheckList"] != null)
                            CheckList = Session["CheckList"].ToString();

                        // A non-empty checking list replaces the success message with a warning
                        // and writes the list to IrasCheckingList.txt. The warning's text includes
                        // IsHasCheckingReport.
                        if (CheckList != string.Empty)
                        {
                            GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");

                            MsgBoxPayroll(Page, MessageIcon.Warning, "Completed!<br><br>" + "Some of employee(s) missing " + IsHasCheckingReport + " record." + "<br>" + "Please see IrasCheckingList.txt for detail.", 520, false);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, "API " + SubmitStatus + " successfully.");
                        }
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Status: " + iras_statuscode + ". Fail. Please check detail errors.");
                    }
                }

                if (SubmitStatus == "V" && iras_statuscode == "200")
                {
                    btnValidate.Enabled = false;
                    btnSubmit.Enabled = false;
                    btnGenerate.Enabled = false;
                }
            }

            // If the session held no status code, iras_statuscode is still empty at this point, so
            // a submit without a status never reloads the form.
            if (hidSubmitType.Value == "Y" && iras_statuscode == "200")
            {
                LoadAPI();
            }

            OpenDB();
        }

        /// <summary>
        /// Re-reads API data, then sets the five form checkboxes from item.sPARAM. When sPARAM is
        /// "Y", every checkbox is cleared and locked. Otherwise the checkboxes are enabled, keeping
        /// their checked state, and the detail button is relabelled. btnGenerate is enabled in both
        /// cases.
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

                if (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J")
                {
                }
                else
                {
                    chkIR8S.Enabled = true;
                    chkA8B.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Resets "iras_message_session" to "0" and builds the IR8A list. A non-null workbook is
        /// streamed as EmployeeListForIR8A.pdf. CreateReport also returns null after showing its
        /// own error prompt, so a failure can be followed by "Data not found." as well.
        /// </summary>
        protected void liViewIR8A_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("IR8A");
            string sName = "EmployeeListForIR8A";
            if (xls != null)
            {
                ExportToPDF(xls, sName);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
            }
        }

        /// <summary>
        /// Same flow as the IR8A handler, using document code IR8S.
        /// </summary>
        protected void liViewIR8S_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("IR8S");
            string sName = "EmployeeListForIR8S";
            if (xls != null)
            {
                ExportToPDF(xls, sName);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
            }
        }

        /// <summary>
        /// Same flow as the IR8A handler, using document code A8A.
        /// </summary>
        protected void liViewA8A_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("A8A");
            string sName = "EmployeeListForA8A";
            if (xls != null)
            {
                ExportToPDF(xls, sName);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
            }
        }

        /// <summary>
        /// Same flow as the IR8A handler, using document code A8B.
        /// </summary>
        protected void liViewA8B_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("A8B");
            string sName = "EmployeeListForA8B";
            if (xls != null)
            {
                ExportToPDF(xls, sName);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
            }
        }

        /// <summary>
        /// Same flow as the IR8A handler, using document code SUPP and the file name
        /// EmployeeListForSUPP.pdf.
        /// </summary>
        protected void liViewSupp_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";

            ExcelFile xls = CreateReport("SUPP");
            string sName = "EmployeeListForSUPP";
            if (xls != null)
            {
                ExportToPDF(xls, sName);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
            }
        }

        /// <summary>
        /// Returns an app-relative template path that CreateReport resolves with MapPath. The path
        /// is a non-empty constant, so CreateReport's empty-path branch is not reached through this
        /// method.
        /// </summary>
        private string GetExcessFile()
        {
            return "../IrasTemplate/ApiEmployeeDetailByDocumentID.xls";
        }

        /// <summary>
        /// Builds an IrasApi request from page state. The local variable item shadows the page
        /// field, so this.item is used for the page's values. When sPARAM is "Y", SUB_STATUS is "Y"
        /// and the batch comes from ddlSubmittedBatch. Otherwise SUB_STATUS is empty and the batch
        /// comes from ddlBatchIndi. The year comes from the login session.
        /// </summary>
        private DataSet LoadData(string DocID)
        {
            IrasApiBALClient IrasGWCaller = new IrasApiBALClient();
            AccessToken accessTok = GetAccessToken();
            IrasApi item = new IrasApi();

            item.SUB_STATUS = this.item.sPARAM == "Y" ? "Y" : "";
            item.USERID = PayrollSession.sUserId;
            item.COMPANY_CODE = this.item.sCompanyCode;
            item.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            item.DOCUMENTID = DocID;

            if (this.item.sPARAM == "Y")
                item.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            else
                item.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            // The client's DataSet is returned as is. If it is null, CreateReport returns null.
            DataSet data = IrasGWCaller.GetEmployeeDetailByDocumentID(item, accessTok);

            return data;
        }

        /// <summary>
        /// Opens the template into an in-memory workbook, adds every table of the fetched DataSet,
        /// sets header values and runs the report into that workbook. It returns null for a null
        /// DataSet, an empty template path or any exception. In the exception case an error prompt
        /// is shown first.
        /// </summary>
        private ExcelFile CreateReport(string DocID)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string sReportPath = GetExcessFile();

                if (!string.IsNullOrEmpty(sReportPath))
                {
                    xls.Open(MapPath(sReportPath));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet dset = new DataSet();
                        dset = LoadData(DocID);

                        if (dset != null)
                        {
                            report.AddTable(dset);
                            // The stamp uses a 24-hour clock in the form yyyy-MM-dd HH:mm:ss.
                            report.SetValue("dt_Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            // For example, an item with text "Alpha" and value "A01" gives "Alpha
                            // [ A01 ]", with two spaces before the bracket.
                            report.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                            report.SetValue("UserID", item.sUserID);
                            // An empty or null query code is shown as "ALL".
                            report.SetValue("QuerySelection", (!string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL"));
                            // The label follows the same sPARAM test as LoadData: "Y" shows
                            // Submitted, and anything else shows Pending for Submission.
                            report.SetValue("SubStatus", (item.sPARAM == "Y" ? "Submitted" : "Pending for Submission"));
                            report.SetValue("DocumentID", DocID);
                        }
                        else
                        {
                            return null;
                        }

                        report.Run(xls);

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
                // Memory failures are detected by searching the exception message text for the
                // type name. The collector is forced to run before the user is told to narrow the
                // range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Works like CreateReport, but takes the DataSet from the caller and uses the all-type
        /// template. Its date is the short date string only, and it sets neither SubStatus nor
        /// DocumentID.
        /// </summary>
        private ExcelFile CreateReportDetailAll(DataSet ds)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string sReportPath = "../IrasTemplate/ApiEmployeeDetailByAllType.xls";

                if (!string.IsNullOrEmpty(sReportPath))
                {
                    xls.Open(MapPath(sReportPath));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            report.AddTable(ds);
                            report.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                            report.SetValue("UserID", item.sUserID);
                            report.SetValue("QuerySelection", (!string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL"));
                            report.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");
                        }
                        else
                        {
                            return null;
                        }

                        report.Run(xls);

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
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Renders the first sheet to a PDF in memory and sends it as an attachment. A null
        /// workbook does nothing and leaves the response untouched.
        /// </summary>
        private void ExportToPDF(ExcelFile xls, string PdfFileName)
        {
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {
                        // ReplaceAllFonts tells FlexCel to substitute its own PDF fonts for the
                        // workbook's fonts.
                        pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                        // FlexCel numbers sheets from 1, so this selects the first sheet.
                        // ExportSheet exports the active sheet.
                        xls.ActiveSheet = 1;
                        pdf.Workbook = xls;
                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                        #region Background Scaling
                        // Fit-to-page with 0 vertical pages leaves the page count down the sheet
                        // open, so the scaling is set by the sheet's width.
                        pdf.Workbook.PrintToFit = true;
                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                        #endregion

                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();

                        ms.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".pdf");
                        // Content-Length is taken from the stream's length after EndExport, so it
                        // matches the bytes written by BinaryWrite.
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(ms.ToArray());
                        // The response clears the IsHasCheckingReport cookie and returns the
                        // hidden TokenValue value in the fileDownloadToken cookie.
                        Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        // Response.End ends the request. No code after ExportToPDF in the calling
                        // handler runs once a PDF is sent.
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the five output file-name boxes with the company-code prefix, a form tag and a
        /// minute-level timestamp. For example, code "C01" gives names like "C01IRAS_IR8A_"
        /// followed by yyyyMMddHHmm and ".txt". DateTime.Now is read separately for each name.
        /// </summary>
        protected void DefaultFileName()
        {
            txtIR8A.Text = sCompnayCode + "IRAS_IR8A_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtIR8S.Text = sCompnayCode + "IRAS_IR8S_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtAppendix8A.Text = sCompnayCode + "IRAS_App8A_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtAppendix8B.Text = sCompnayCode + "IRAS_APP8B_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            txtSupp.Text = sCompnayCode + "IRAS_SUPP_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
        }
    }
}
