/*
 * Code-behind for an ASP.NET page that works with the IRAS API: it builds employee batches per
 * company, reports the result of a validate or submit call, and exports per-document employee
 * lists as PDF. Generating calls GetBatchEmployeeForAPI for one company, or for each real company
 * when "ALL" is chosen, then GetApiData. The callback handler reads the status code and message
 * that other code leaves in Session, shows the outcome and may refresh the page through LoadAPI.
 * The report links fill an Excel template with FlexCel, using data from IrasApiBALClient, and
 * stream it as a PDF. The handlers share the item object, several Session keys and OpenDB/CloseDB
 * pairs that wrap the data calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Text;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.OleDb;
using Lorrerex.Solution.Common;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Newtonsoft.Json.Linq;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        /// <summary>
        /// Builds batch data for the chosen company or companies. temp only records whether any
        /// checking-list text came back; the downloaded file itself is written from the CheckList
        /// member.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {

            item.IsMcoVersion = false;
            string temp = "";
            OpenDB();

            if (ddlCompanyCodeByRcbNo.SelectedValue == "ALL")
            {
                // The "ALL" entry is skipped and item.sCompanyCode is set for each other entry.
                // For items ALL, C1 and C2 there are two calls, first for C1 and then for C2.
                for (int i = 0; i < ddlCompanyCodeByRcbNo.Items.Count; i++)
                {
                    if (ddlCompanyCodeByRcbNo.Items[i].Value == "ALL")
                    {
                        continue;
                    }
                    else
                    {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.Items[i].Value;
                        GetBatchEmployeeForAPI();

                        // Session CheckList is read after each company's call and appended to
                        // temp.
                        if (Session["CheckList"] != null)
                            temp += Session["CheckList"].ToString();
                    }
                }
            }
            else
            {
                // In the single-company case item.sCompanyCode is used as it stands; it is not set
                // before this call.
                GetBatchEmployeeForAPI();

                if (Session["CheckList"] != null)
                    temp += Session["CheckList"].ToString();
            }

            // Clears the four document checkboxes after generating. chkSupp is disabled here, not
            // unchecked.
            chkA8A.Checked = false;
            chkA8B.Checked = false;
            chkIR8A.Checked = false;
            chkIR8S.Checked = false;
            chkSupp.Enabled = false;

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            // The loop left item.sCompanyCode on the last company, so it is reset to the dropdown
            // value ("ALL" in the multi-company case) before GetApiData.
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            GetApiData();
            
            CloseDB();

            // Clears Session CheckList so a later callback does not report the same list again.
            if (temp != string.Empty)
            {
                Session["CheckList"] = null;
                GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                MsgBoxPayroll(base.Page, MessageIcon.Warning, "Completed!<br><br>Some of employee(s) missing Appendix " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520);
            }               
        }

        /// <summary>
        /// Downloads the last API message kept in Session, with the status code in the file name.
        /// For status 200 the file is "IrasApiMessage_StatusCode(200).txt". Nothing happens when
        /// the message is missing or blank.
        /// </summary>
        protected void btnDetailMessage_Click(object sender, EventArgs e)
        {
            if (Session["iras_message_session"] != null && Session["iras_message_session"].ToString().Trim() != string.Empty)
            {
                string statusMsg = Session["iras_message_session"].ToString();


                string status_session = Convert.ToString(Session["iras_statuscode_session"]).Trim();
                GenerateTextFile(statusMsg, "IrasApiMessage_StatusCode(" + status_session + ").txt");
            }
        }

        /// <summary>
        /// Handles the postback that follows a validate or submit call. It reads the status code
        /// from Session and shows a result message. After a successful submit it reloads the page
        /// state through LoadAPI.
        /// </summary>
        protected void btnLoadCallBack_Click(object sender, EventArgs e)
        {
            OpenDB();
            string status = string.Empty;
            // A missing value becomes "" so the ToString call on the next line cannot fail on
            // null.
            if (Session["submit_api"] == null)
                Session["submit_api"] = "";

            // A pending submit marks hidSubmitType as "Y", so the submit wording and the LoadAPI
            // step below apply.
            if (Session["submit_api"].ToString() == "Y")
            {
                hidSubmitType.Value = "Y";
            }
            GetApiData();

            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                status = Session["iras_statuscode_session"].ToString().Trim();
                if (status == "0")
                {
                    // If Session holds no list, CheckList keeps whatever value it already had.
                    if (Session["CheckList"] != null)
                        CheckList = Session["CheckList"].ToString();

                
                        if(CheckList != string.Empty)
                        {
                            GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                            MsgBoxPayroll(base.Page, MessageIcon.Warning, "Completed!<br><br>Some of employee(s) missing " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520);
                        }

                    CloseDB();
                    return;
                }
            }


            // Clears the submit flag before reporting so a later callback does not take the submit
            // path again.
            Session["submit_api"] = null;
            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                status = Session["iras_statuscode_session"].ToString().Trim();

                string text = string.Empty;
                // hidSubmitType "V" maps to "validate" and "Y" to "submit". Any other value leaves
                // text empty, so no message is shown.
                if (hidSubmitType.Value == "V")
                    text = "validate";
                if (hidSubmitType.Value == "Y")
                    text = "submit";

                if (text != string.Empty)
                {
                    // Status "200" counts as success. Any other code shows the failure prompt,
                    // whose details can be downloaded through btnDetailMessage_Click.
                    if (status == "200")
                    {
                        if (Session["CheckList"] != null)
                            CheckList = Session["CheckList"].ToString();

                        if (CheckList != string.Empty)
                        {
                            GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                            MsgBoxPayroll(base.Page, MessageIcon.Warning, "Completed!<br><br>Some of employee(s) missing " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520);
                        }
                        else
                            MsgBoxPayroll(base.Page, MessageIcon.Info, "API " + text + " successfully.");
                    }
                    else
                        MsgBoxPayroll(base.Page, MessageIcon.Info, "Status: " + status + ". Fail. Please check detail errors.");
                }

                if (text == "V" && status == "200")
                {

                    btnValidate.Enabled = false;
                    btnSubmit.Enabled = false;
                    btnGenerate.Enabled = false;
                }

            }

            // Runs only after a successful submit. status stays empty when no status code was
            // found, so LoadAPI is skipped then.
            if (hidSubmitType.Value == "Y" && status == "200")
            {
                LoadAPI();
            }

            CloseDB();
        }

        /// <summary>
        /// Refreshes the API data and enables Generate. When item.sPARAM is "Y", all five document
        /// checkboxes are unchecked and disabled. Otherwise they are enabled and the detail button
        /// is relabelled.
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

        #region LiveReport
        /// <summary>
        /// Each report link sets the Session message to "0" and builds the report for its document
        /// id. It then either streams the PDF or says no data was found. CreateReport also returns
        /// null after showing an error, so that prompt can follow an error prompt.
        /// </summary>
        protected void liViewIR8A_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            ExcelFile xls = CreateReport("IR8A");
            string name = "EmployeeListForIR8A";

            if (xls != null)
                ExportToPDF(xls, name);
            else
                MsgBoxPayroll(base.Page, MessageIcon.Info, "Data not found.");
        }

        protected void liViewIR8S_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            ExcelFile xls = CreateReport("IR8S");
            string name = "EmployeeListForIR8S";

            if (xls != null)
                ExportToPDF(xls, name);
            else
                MsgBoxPayroll(base.Page, MessageIcon.Info, "Data not found.");
        }

        protected void liViewA8A_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            ExcelFile xls = CreateReport("A8A");
            string name = "EmployeeListForA8A";

            if (xls != null)
                ExportToPDF(xls, name);
            else
                MsgBoxPayroll(base.Page, MessageIcon.Info, "Data not found.");
        }

        protected void liViewA8B_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            ExcelFile xls = CreateReport("A8B");
            string name = "EmployeeListForA8B";

            if (xls != null)
                ExportToPDF(xls, name);
            else
                MsgBoxPayroll(base.Page, MessageIcon.Info, "Data not found.");
        }

        protected void liViewSupp_Click(object sender, EventArgs e)
        {
            Session["iras_message_session"] = "0";
            // The supplementary list uses document id "SUPP" and the same template as the other
            // four links.
            ExcelFile xls = CreateReport("SUPP");
            string name = "EmployeeListForSUPP";

            if (xls != null)
                ExportToPDF(xls, name);
            else
                MsgBoxPayroll(base.Page, MessageIcon.Info, "Data not found.");
        }

        private string GetExcessFile()
        {
            // The path is relative to the page and is resolved with MapPath in CreateReport.
            return "../IrasTemplate/ApiEmployeeDetailByDocumentID.xls";
        }

        /// <summary>
        /// Queries employee details for one document id. SUB_STATUS is "Y" only when item.sPARAM is
        /// "Y", and then the document indicator comes from the submitted-batch dropdown instead of
        /// the batch indicator. The result may be null in the single-company case, because the
        /// service's DataSet is returned as is.
        /// </summary>
        private DataSet LoadData(string DocID)
        {
            IrasApiBALClient service = new IrasApiBALClient();
            AccessToken mToken = base.GetAccessToken();
            IrasApi param = new IrasApi();

            param.SUB_STATUS = item.sPARAM == "Y" ? "Y" : "";
            param.USERID = PayrollSession.sUserId;
            param.COMPANY_CODE = item.sCompanyCode;
            param.YEAR = LoginSession.Year;
            param.DOCUMENTID = DocID;

            if (item.sPARAM == "Y")
                param.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            else
                param.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            DataSet ds = new DataSet();

            // In the "ALL" case the report sees a single table named "dtEmp". In the
            // single-company case the table names come from the service.
            DataTable dtTemp = new DataTable("dtEmp");

            if (ddlCompanyCodeByRcbNo.SelectedValue == "ALL")
            {
                for (int i = 0; i < ddlCompanyCodeByRcbNo.Items.Count; i++)
                {
                    if (ddlCompanyCodeByRcbNo.Items[i].Value == "ALL")
                    {
                        continue;
                    }
                    else
                    {
                        // The same param object is reused for every company, and only COMPANY_CODE
                        // changes. It stays on the last company after the loop.
                        param.COMPANY_CODE = ddlCompanyCodeByRcbNo.Items[i].Value;
                        DataSet dsGetEmployeeDetailByDocumentIDMultipleComp = service.GetEmployeeDetailByDocumentID(param, mToken);

                        if (dsGetEmployeeDetailByDocumentIDMultipleComp != null)
                        {
                            if (dsGetEmployeeDetailByDocumentIDMultipleComp.Tables.Count > 0)
                            {
                                // Only the first table of each result is merged. The first merge
                                // into the empty table brings in its columns, and by default Merge
                                // adds any new columns found in later tables.
                                dtTemp.Merge(dsGetEmployeeDetailByDocumentIDMultipleComp.Tables[0]);
                            }
                        }
                    }
                }

                // Marks the merged rows as unchanged. An "ALL" run always returns a DataSet,
                // possibly with an empty table, never null.
                dtTemp.AcceptChanges();
                ds.Tables.Add(dtTemp);
            }
            else
                ds = service.GetEmployeeDetailByDocumentID(param, mToken);           
                        
          return  ds;
        }

        /// <summary>
        /// Opens the template, adds the data and header values, runs the FlexCel report and returns
        /// the filled workbook. It returns null when LoadData gives null, when the template path is
        /// empty, or after any exception has been shown to the user.
        /// </summary>
        private ExcelFile CreateReport(string DocID)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string filePath = GetExcessFile();

                if (!string.IsNullOrEmpty(filePath))
                {
                    xls.Open(MapPath(filePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData(DocID);

                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("dt_Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            
                            // With item text "Main" and value "C1" this gives "Main  [ C1 ]". In
                            // the "ALL" case the value shown is "ALL".
                            fr.SetValue("CompanyName", ddlCompanyCodeByRcbNo.SelectedItem.Text + "  [ " + ddlCompanyCodeByRcbNo.SelectedValue + " ]");

                            fr.SetValue("UserID", item.sUserID);

                            // A missing or empty query code is printed as "ALL".
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL");

                            // item.sPARAM "Y" labels the list as submitted; any other value labels
                            // it as pending.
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
                // Out-of-memory is detected by searching the exception message text. The user is
                // asked to narrow the range instead of seeing the raw error.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(base.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(base.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Works like CreateReport, but takes a ready DataSet and uses the all-types template. It
        /// prints only a short date and omits SubStatus and DocumentID.
        /// </summary>
        private ExcelFile CreateReportDetailAll(DataSet ds)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string filePath = "../IrasTemplate/ApiEmployeeDetailByAllType.xls";

                if (!string.IsNullOrEmpty(filePath))
                {

                    xls.Open(MapPath(filePath));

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
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(base.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(base.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Renders the first sheet to an A4 PDF in memory and sends it as an attachment.
        /// Response.End ends the request here, so code after a call to this method in the same
        /// request does not run. A null workbook writes nothing.
        /// </summary>
        private void ExportToPDF(ExcelFile xls, string PdfFileName)
        {
            if (xls != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {
                        // ReplaceAllFonts makes the PDF use replacement fonts in place of the
                        // workbook's fonts.
                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                        xls.ActiveSheet = 1;
                        pdf.Workbook = xls;
                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                        // Rows are autofitted before export so that wrapped cell text is not
                        // clipped in the PDF.
                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        pdf.Workbook.PrintToFit = true;
                        // With PrintToFit on, 0 vertical pages fits the width to the page and lets
                        // the height run over as many pages as needed.
                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                        pdf.BeginExport(memoryStream);
                        pdf.ExportSheet();
                        pdf.EndExport();
                        // The stream is rewound after writing. Its full content is then sent
                        // through ToArray, with Content-Length set to the stream's length.
                        memoryStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".pdf");
                        Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(memoryStream.ToArray());

                        Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));
                        // Returns the page's TokenValue value in a fileDownloadToken cookie
                        // alongside the file and clears the IsHasCheckingReport cookie.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills the five output file name boxes. Each name is the company code, "IRAS_", the
        /// document tag, a yyyyMMddHHmm timestamp and ".txt". For code C1 the IR8A name has the
        /// form "C1IRAS_IR8A_yyyyMMddHHmm.txt", so names made within the same minute are identical.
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
