/*
 * Builds a pay history workbook, writes it as a PDF or XLSX file in a temporary upload folder, and
 * later streams that file back to the browser. ProgressBar1_RunTask clears this user's session
 * slots and runs report generation while reporting progress from 0 to 100. GenerateReportToFolder
 * stores the written file's path under "payHistory_" plus sUserId, and an error text may sit under
 * "payHistory_Msg_" plus sUserId. btnHiddenLoadReport_Click is meant to run after the task: it
 * reads both slots, then either raises the stored error, shows "No Data.", or sends the file and
 * deletes it from disk.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using System.Web.UI;
using System.Linq;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Chooses the branch in GenerateReportToFolder; any value other than PDF falls through to
        /// the Excel branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompany = new CompanynameAdapter();
        /// <summary>
        /// Its ErrMsg is the error text shown when no workbook is produced.
        /// </summary>
        PayhistoryAdapter adpPayhis = new PayhistoryAdapter();
        EmployeeAdapter adpEmp = new EmployeeAdapter();
        FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        PayhisProfileItem itemPayhis = new PayhisProfileItem();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        Core.BaseAdapter Base_Obj = new Core.BaseAdapter();
        string Method = string.Empty;

        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strYear = string.Empty;
        protected string strMonth = string.Empty;
        protected string strOrderby = string.Empty;
        protected string strGroupby1 = string.Empty;
        protected string strGroupby2 = string.Empty;

        protected string strPageFlag = string.Empty;
        /// <summary>
        /// Part of every session key used here, so each user id gets its own result and message
        /// slots.
        /// </summary>
        protected string sUserId = string.Empty;
        protected int Difference = 0;

        protected string sPageFlag = string.Empty;
        protected string sExportFlag = "0";

        protected bool isNonPivot = false;

        protected bool isUsingSqlTempEmp = false;
        protected bool isNewPayHist = false;

        protected string sqlTempEmp = string.Empty;

        protected bool isPrintAllOption = false;

        protected bool isFilterCompany = false;

        int intVal = 0;
        string userid = string.Empty;
        string epayrollUserID = string.Empty;
        string sPrintby = "";
        string sPrintByValue = "";
        HttpCookie mycookie = new HttpCookie("PayHistoryCookies");


        #region Report Generation

        #region Physical

        /// <summary>
        /// Writes the report to a uniquely named file and records its path in session; a null
        /// workbook only shows a message and leaves the path slot untouched.
        /// </summary>
        public void GenerateReportToFolder(ReportFormat reportFormat)
        {
            Method = "Export";
            FlexCel.Core.ExcelFile xls = null;

            // A setup value of exactly "1" selects the customised workbook builder; any other
            // value uses the standard one.
            if (this.Base_Obj.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                xls = CreateReport_Customize();
            else
                xls = CreateReport();


            if (xls != null)
            {
                // The GUID keeps simultaneous exports apart, e.g. payHistory_<guid>.pdf for PDF
                // and payHistory_<guid>.xlsx otherwise.
                string fileGuid = Guid.NewGuid().ToString();
                string sGenFileName = "payHistory_" + fileGuid;
                string sGenPath = Server.MapPath(@"~/ePayroll/Upload/ReportFlex/TempPayHistory/");
                sGenFileName = reportFormat == ReportFormat.PDF ? sGenFileName + ".pdf" : sGenFileName + ".xlsx";
                string filePath = Path.Combine(sGenPath, sGenFileName);
                // The folder is created on first use, and any file already at the same path is
                // removed before writing.
                if (!Directory.Exists(sGenPath))
                    Directory.CreateDirectory(sGenPath);
                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // "P" gives A4 portrait; every other dropdown value gives rotated
                                // (landscape) A4.
                                TPaperSize paperSize = ddlReportFormat.SelectedValue == "P" ? TPaperSize.A4 : TPaperSize.A4_Rotated;
                                pdf.PageSize = new TPaperDimensions(paperSize);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                // Only the first sheet becomes active and is exported to the PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(memoryStream); //The export information is saved to a stream instead of a file
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // Write the PDF contents from the MemoryStream to the file
                                memoryStream.Position = 0;
                                File.WriteAllBytes(filePath, memoryStream.ToArray());
                            }
                            break;

                        case ReportFormat.Excel:
                        default:
                            // Row heights across the workbook are autofitted with an adjustment
                            // factor of 1 before saving as XLSX.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(memoryStream, TFileFormats.Xlsx);
                            // Write the Excel contents from the MemoryStream to the file
                            memoryStream.Position = 0;
                            File.WriteAllBytes(filePath, memoryStream.ToArray());
                            break;
                    }
                }

                // Set only when a file was written, so after the reset in ProgressBar1_RunTask a
                // run with no data leaves this slot null.
                Session["payHistory_" + sUserId] = filePath;
            }
            else
            {
                // The adapter's error text takes priority over the plain "No Data." notice.
                if (!string.IsNullOrEmpty(adpPayhis.ErrMsg))
                    MsgBoxPayroll(Page, MessageIcon.Error, adpPayhis.ErrMsg, false, null);
                else
                    MsgBoxPayroll(Page, MessageIcon.Info, "No Data.", false, null);
            }
        }

        /// <summary>
        /// Clearing both session slots first stops a path or message from an earlier run being
        /// served after this one.
        /// </summary>
        protected void ProgressBar1_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            try
            {
                Session["payHistory_" + sUserId] = null;
                Session["payHistory_Msg_" + sUserId] = null;

                // This flag uses its own key, separate from the path and message slots.
                Session["payHistory_Msg_Log" + sUserId] = "TRUE";

                // eo holds the task arguments only for the duration of generation and is cleared
                // once it returns.
                eo = e;
                e.UpdateProgress(0);

                GeneratePayHisotryReport();


                eo = null;
                e.UpdateProgress(100);
            }
            catch (Exception exc)
            {
                // Failures are shown in a message box rather than rethrown out of the task.
                MsgBoxPayroll(Page, MessageIcon.Error, exc.Message, false, null);
            }
        }

        /// <summary>
        /// Serves the result left in session by the progress task, preferring a stored error over
        /// any file.
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            if (Session["payHistory_Msg_" + sUserId] != null)
            {
                string err = Session["payHistory_Msg_" + sUserId].ToString();
                // The stored message is raised as an exception, so no file is sent in that case.
                throw new Exception(err);
            }
            string sFullFilename = "";
            if (Session["payHistory_" + sUserId] != null)
                sFullFilename = Session["payHistory_" + sUserId].ToString();
            if (string.IsNullOrEmpty(sFullFilename))
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "No Data.", false, null);
                return;
            }

            // The whole file is read into memory before it is deleted, so the temporary file does
            // not outlive the download.
            var bytes = File.ReadAllBytes(sFullFilename);
            File.Delete(sFullFilename);

            // The file extension alone decides the download name and content type.
            if (sFullFilename.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                // The value of TokenValue is returned to the browser as a cookie named
                // fileDownloadToken alongside the file.
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.pdf");
                Response.AddHeader("Content-Length", bytes.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/pdf";

                Response.BinaryWrite(bytes.ToArray());
                Response.Flush();
                // Response.End stops further page processing once the bytes are flushed.
                Response.End();
            }
            else if (sFullFilename.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                Response.ContentType = "application/zip";
                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.zip");
                Response.Buffer = true;

                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                Response.BinaryWrite(bytes.ToArray());
                Response.Flush();
                Response.End();
            }
            else
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.xlsx");
                Response.AddHeader("Content-Length", bytes.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/ms-excel";

                Response.BinaryWrite(bytes.ToArray());
                Response.Flush();
                Response.End();
            }
        }

        #endregion

        #endregion





    }
}
