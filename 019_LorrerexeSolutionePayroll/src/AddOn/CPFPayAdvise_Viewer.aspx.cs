/*
 * Shows a workbook that an earlier page left in session under "CPFPayAdvice" in a FlexCel HTML
 * viewer, and lets the user download it as PDF or XLSX, download a text payload kept in session,
 * or go back to the referring page. On the first load, Page_Load copies the workbook to
 * Session["xls"] and stores the referrer URL in view state. The button handlers read those values
 * back, so they depend on that first load having run. Each download clears the response, writes
 * the file as an attachment and ends the response.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using System.IO;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public class CPFPayAdvise_Viewer : EPayrollBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Button btnExcel;
        protected Button btnPDF;
        protected Button btnBack;
        protected Button btnexport;
        protected FlexCelAspViewer FlexCelAspViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The referring URL is kept in view state so it survives postbacks and
                // btnBack_Click can still return to it later.
                ViewState["PreviousPage"] = Request.UrlReferrer.ToString();
                ExcelFile xls = (ExcelFile)Session["CPFPayAdvice"];               

                // Session["xls"] is the copy that ExportReport reads, so it always mirrors what
                // was found under "CPFPayAdvice" on the first load, including null.
                Session["xls"] = null;
                Session["xls"] = xls;

                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so the viewer opens on the first sheet.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = String.Empty;
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }

                // This runs only on the first load, so the client-side Export function is called
                // once and not again on later postbacks.
                ScriptManager.RegisterStartupScript(Page, GetType(), "com", "Export();", true);
            }
        }
        /// <summary>
        /// Sends Session["TextOutput"] as a UTF-8 plain-text attachment named by
        /// Session["FileName"]; an earlier page must have stored both values.
        /// </summary>
        protected void btnexport_Click(object sender, EventArgs e)
        {
            string OP = Session["TextOutput"].ToString();
            string FileName = Session["FileName"].ToString();

            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment;filename=" + FileName);
            Response.Write(OP);
            Response.End();
        }

        /// <summary>
        /// Uses the workbook from Session["xls"]; if it is missing, nothing is written and the page
        /// simply posts back. PDF is the only special case, and every other format falls through to
        /// XLSX.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = Session["xls"] as ExcelFile; 

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                // ExportSheet renders only the active sheet, so setting it here
                                // makes the PDF contain sheet 1 alone.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "CPF Payment Advice.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Ending the response stops page processing, so no page HTML is
                                // added after the file bytes.
                                Response.End();
                            }

                            break;
                        default:
                            // Row heights are recalculated across the whole workbook before
                            // saving, so the downloaded file can differ from what the viewer
                            // showed.
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));                            
                            
                            xls.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "CPF Payment Advice.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.ASCII;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Uses the referrer saved on the first load.
            Response.Redirect(ViewState["PreviousPage"].ToString());
        }
    }
}
