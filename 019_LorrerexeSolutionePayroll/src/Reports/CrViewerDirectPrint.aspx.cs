/*
 * Code-behind for a page that shows a Crystal report kept in session, prints it to the session's
 * printer, or sends it to the browser as a PDF download. Page_Load either binds the session
 * ReportDocument to the viewer, or clears the session keys when the hidden close flag is "T".
 * PrintCrystal reads the same session keys and sets the printer name, the portrait orientation
 * and, for paper size "4.0", a PAYSLIP paper. Both button handlers call it first, and the export
 * handler writes the PDF bytes along with a fileDownloadToken cookie.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports;
using CrystalDecisions.CrystalReports.Engine;
using System.Security.Cryptography.X509Certificates;
using Lorrerex.DbUtil;

using System.Windows.Forms;
    
namespace Lorrerex.eSolution.ePayroll.Reports
{
    public class CrViewerDirectPrint : EPayrollBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.Button btnPrint;
        protected System.Web.UI.WebControls.Button btnExportPDF;
        protected CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
        protected System.Web.UI.WebControls.HiddenField hfClosePage;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When the client sets hfClosePage to "T", both session entries are released and the
            // flag is reset, so the next postback loads normally.
            if (hfClosePage.Value == "T")
            {
                Session["crViewerParam_DirectPrint"] = null;
                Session["cr_direct_print_papersize"] = null;
                hfClosePage.Value = string.Empty;
            }
            else
            {
                if (Session["crViewerParam_DirectPrint"] != null)
                {
                    ReportDocument rd = (ReportDocument)Session["crViewerParam_DirectPrint"];

                    CrystalReportViewer1.ReportSource = rd;
                    CrystalReportViewer1.DisplayGroupTree = false;
                }
                else
                {
                    // With no report in session, both buttons are disabled, because PrintCrystal
                    // returns null in that case.
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No report data.", false, null);
                    btnExportPDF.Enabled = false;
                    btnPrint.Enabled = false;
                }

                JqueryConfirmDialog(85);
            }
        }

        /// <summary>
        /// Returns the session report with its print options set, or null when no report is in
        /// session. The paper size key is optional; unless it is "4.0", only the printer name and
        /// orientation change.
        /// </summary>
        protected CrystalDecisions.CrystalReports.Engine.ReportDocument PrintCrystal()
        {
            ReportDocument rd = null;
            string sPaperSize = string.Empty;

            if (Session["crViewerParam_DirectPrint"] != null)
            {
                rd = (ReportDocument)Session["crViewerParam_DirectPrint"];

                if (Session["cr_direct_print_papersize"] != null)
                {
                    sPaperSize = (string)Session["cr_direct_print_papersize"];
                }

                // This PrintDocument is used only to list the paper sizes of the named printer and
                // never prints.
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                pd.PrinterSettings.PrinterName = EPayrollSession.sPrinterName;

                int paperIndex = 0;
                int countPaper = pd.PrinterSettings.PaperSizes.Count;

                if (sPaperSize == "4.0")
                {
                    // Paper names are compared in upper case, so "Payslip" and "payslip" both
                    // match; if no entry matches, the report's paper size is left as it was.
                    for (int i = 0; i <= countPaper - 1; i++)
                    {
                        if (pd.PrinterSettings.PaperSizes[i].PaperName.ToString().ToUpper() == "PAYSLIP")
                        {
                            pd.PrinterSettings.DefaultPageSettings.Margins.Top = 0;
                            pd.PrinterSettings.DefaultPageSettings.Margins.Bottom = 0;
                            // Reflection reads the non-public kind field of the matching
                            // PaperSize, and that integer is cast straight to the Crystal
                            // PaperSize enum.
                            paperIndex = Convert.ToInt32(pd.PrinterSettings.PaperSizes[i].GetType().GetField("kind", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pd.PrinterSettings.PaperSizes[i]));
                            rd.PrintOptions.PaperSize = (CrystalDecisions.Shared.PaperSize)paperIndex;
                            break;
                        }
                    }
                }

                rd.PrintOptions.PrinterName = EPayrollSession.sPrinterName;
                rd.PrintOptions.PaperOrientation = CrystalDecisions.Shared.PaperOrientation.Portrait;
            }


            return rd;
        }

        protected void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints one uncollated copy; a start and end page of 0 and 0 asks Crystal for all
            // pages.
            PrintCrystal().PrintToPrinter(1, false, 0, 0);
        }

        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            // PrintCrystal runs first so the printer options are applied, though rd is reassigned
            // below.
            ReportDocument rd = PrintCrystal();

            string filename = "Payslip";

            if (Session["crViewerParam_DirectPrint"] == null)
            {
                // With no report in session, this empty document is never exported and nothing is
                // written to the response.
                rd = new ReportDocument();
            }
            else
            {
                // Month 3 pads to "03", giving "Payslip_03_" followed by the four-digit year.
                filename = filename + "_" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "_" + DateTime.Now.Year.ToString();
                
                try
                {
                    rd = (ReportDocument)Session["crViewerParam_DirectPrint"];

                    System.IO.Stream oStream = null;
                    byte[] byteArray = null;

                    oStream = rd.ExportToStream(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat);
                    byteArray = new byte[oStream.Length];
                    // The whole stream is read in one call sized by its Length.
                    oStream.Read(byteArray, 0, Convert.ToInt32(oStream.Length));

                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + filename + ".pdf");
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/pdf";

                    Response.BinaryWrite(byteArray);

                    byteArray = null;
                    oStream.Dispose();

                    // The token from the hidden field is echoed back as the fileDownloadToken
                    // cookie, here and in the error path.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken",TokenValue.Value));
                                        
                    HttpContext.Current.Response.Flush();
                    // Suppressing content and completing the request stop the page's normal HTML
                    // from following the PDF bytes.
                    HttpContext.Current.Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();

                    Response.Flush();
                    Response.Close();

                }
                catch (Exception ex)
                {
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    // Only the message of the original exception is kept in the rethrown one.
                    throw new Exception(ex.Message);
                }
            }
        }
    }
}
