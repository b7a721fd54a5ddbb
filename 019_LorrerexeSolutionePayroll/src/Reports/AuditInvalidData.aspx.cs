/*
 * Streams a FlexCel workbook, left in session state by an earlier request, back to the browser as
 * a PDF download on the first GET of this page. Page_Load checks two session keys in a fixed order
 * and takes the first workbook it finds. It clears that key so a reload does not send the file
 * again. It then picks the paper orientation and download file name from which key matched. When
 * neither key holds a workbook, nothing is written and the page renders normally.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter; 
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.Render;
using System.IO;
using FlexCel.Pdf;
using Lorrerex.DbUtil; 

namespace Lorrerex.eSolution.ePayroll.Reports
{ 
    public partial class AuditInvalidData : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected string strPeriod = string.Empty; 
        FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        protected bool bonusError = false;
        protected bool specialError = false;
        protected bool festError = false;

        protected void Page_Load(object sender, EventArgs e)
        {
           string reporttype = "";
            if (!Page.IsPostBack)
            {
                FlexCel.Core.ExcelFile xls;
                // The approval-report key is checked first, so if both keys are set only this one
                // is consumed and the other stays in session for a later request.
                if (Session["InvalidAuditProcessReport"] != null)
                {
                    xls = (FlexCel.Core.ExcelFile)Session["InvalidAuditProcessReport"];
                    reporttype = "A";
                    Session["InvalidAuditProcessReport"] = null;
                }
                else if (Session["send_email_result_001"] != null)
                {
                    xls = (FlexCel.Core.ExcelFile)Session["send_email_result_001"];
                    this.Page.Form.Name = "Change Password";
                    reporttype = "E";
                    Session["send_email_result_001"] = null;
                }
                else
                {
                    xls = null;
                }
                if (xls != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        FlexCel.Core.TPaperSize pageSize;
                       
                        // Approval reports are printed landscape on A4; the "E" case is printed
                        // portrait on A4.
                        if (reporttype == "A") pageSize = FlexCel.Core.TPaperSize.A4Rotated;
                        else pageSize = FlexCel.Core.TPaperSize.A4;
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.PageSize = new FlexCel.Core.TPaperDimensions(pageSize);
                            pdf.Workbook = xls;
                            // PrintToFit with zero vertical pages scales the sheet to the page
                            // width and lets the rows run onto as many pages as they need.
                            pdf.Workbook.PrintToFit = true;
                            pdf.Workbook.PrintNumberOfVerticalPages = 0;
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            xls.ActiveSheet = 1;
                            // Rewinding after the export is what lets Length and ToArray cover the
                            // whole PDF.
                            ms.Position = 0;
                            Response.Clear();
                            // reporttype is always "A" or "E" here, because xls is non-null only
                            // when one of the two keys matched, so exactly one of these headers is
                            // set.
                            if (reporttype == "A") Response.AddHeader("Content-Disposition", "attachment; filename=EmsApprovalReport.pdf");
                            else if (reporttype == "E") Response.AddHeader("Content-Disposition", "attachment; filename=SentEmailStatus.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Ending the response stops the rest of the page lifecycle, so no page
                            // markup is appended after the PDF bytes.
                            Response.End();
                        }
                    }
                }
            }
        }
    }
}
