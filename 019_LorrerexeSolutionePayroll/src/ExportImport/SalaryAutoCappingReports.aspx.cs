using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using System;
using System.IO;
using System.Text;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class SalaryAutoCappingReports : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Filled from session on first load only; it becomes the suggested name of the PDF in the
        /// Content-Disposition header.
        /// </summary>
        string fileName = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Both session values are set by the earlier import step; if the workbook is
                // missing, nothing is written and the page renders its own empty markup.
                ExcelFile xls = (ExcelFile)Session["xls_auto_capping_import"];
                fileName = (string)Session["xls_auto_capping_import_fileName"];
                //need to clear this so that clicking the browser's back button will not result this page back again
                Session["xls_auto_capping_import"] = null;
                Session["xls_auto_capping_import_fileName"] = null;

                // On a repeat visit the session values were already cleared, so xls is null and no
                // PDF is sent.
                if (xls != null)
                {
                    using (MemoryStream sm = new MemoryStream())
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.FontMapping = (TFontMapping)1;//set font mapping to custom fonts or font replacements
                            xls.ActiveSheet = 1;//select which worksheet to export
                            pdf.Workbook = xls;//Set the workbook to export

                            // The page size and font mapping are given as raw enum values; keep
                            // them in step with the FlexCel enums if the library changes.
                            pdf.PageSize = new TPaperDimensions((TPaperSize)77);

                            // Row heights are recalculated before export so wrapped text is not
                            // cut off in the PDF.
                            pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float)(1));

                            pdf.Workbook.PrintToFit = true;
                            // Zero vertical pages with PrintToFit set means only the width is
                            // fitted to the page, and the sheet may run over as many pages as it
                            // needs.
                            pdf.Workbook.PrintNumberOfVerticalPages = 0;

                            //Export the active sheet.
                            pdf.BeginExport(sm);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            //Send the PDF to the web client.
                            sm.Position = 0;

                            Response.Clear();
                            // fileName is put into the header as is; a null name gives just
                            // ".pdf".
                            Response.AddHeader("Content-Disposition", "inline; filename=" + fileName + ".pdf");
                            Response.AddHeader("Content-Length", sm.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(sm.ToArray());

                            Response.Flush();
                            // Response.End stops the page so no HTML is appended after the PDF
                            // bytes; in Web Forms it does this by raising a ThreadAbortException.
                            Response.End();
                        }
                    }
                }
            }
        }
    }
}
