/*
 * Shows a FlexCel workbook kept in session under PAYSUMMARYRPT in an HTML viewer, streams it to
 * the browser as a PDF or XLS download, or saves it as a named report profile. Every handler reads
 * the workbook from session again rather than holding it in a field. Saving gets a new report ID
 * and then writes the workbook in two separate OpenDB/CloseDB rounds that share the base page's
 * DbConn.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.DbUtil;


using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class psummaryviewer : EPayrollBasePage
    {
        #region protected&private param

        /// <summary>
        /// Filled on every load, postbacks included, so the save dialog can use it to build a
        /// default report name.
        /// </summary>
        protected String strPeriod = String.Empty;

        Lorrerex.eSolution.ePayroll.Adapter.FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        #endregion

        #region file type define
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }
        #endregion


        protected void Page_Load(object sender, EventArgs e)
        {
            // Requires the session to hold strPeriod; calling ToString on a missing entry throws
            // before any other work runs.
            strPeriod = Session["strPeriod"].ToString().Trim();             

            if (!Page.IsPostBack)
            {

                    // Casting a missing session entry gives null rather than throwing, which the
                    // null check below handles.
                    ExcelFile xls = (ExcelFile)Session["PAYSUMMARYRPT"];

                    if (xls != null)
                    {
                        Session["xls"] = null;
                        Session["xls"] = xls;
                        // FlexCel numbers sheets from 1, so this selects the first sheet for the
                        // viewer.
                        xls.ActiveSheet = 1;
                        
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                        
                    }
                    else
                    {
                        ExportReport(ReportFormat.PDF);
                    }      
            }
            
        }

        /// <summary>
        /// Writes the whole response itself and ends it, so nothing from the page's normal
        /// rendering follows the file bytes.
        /// </summary>
        void ExportReport(ReportFormat reportFormat)
        {
            //call xls fire here - START
            ExcelFile xls = (ExcelFile)Session["PAYSUMMARYRPT"];

            // When no workbook is in session, nothing is written and the page renders normally.
            if (xls != null)
            {
                
                using (MemoryStream outstream = new MemoryStream())
                {
                    TPaperSize papersize = TPaperSize.A4;

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new TPaperDimensions(papersize);
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(outstream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    // Rewinds the stream after export so Length and ToArray see
                                    // the full PDF; Content-Length is set from this value.
                                    outstream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Paydetail.pdf");
                                    Response.AddHeader("Content-Length", outstream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(outstream.ToArray());
                                    Response.Flush();
                                    // Response.End stops the request by throwing
                                    // ThreadAbortException, so the using block disposes the
                                    // exporter during that unwind.
                                    Response.End();
                                }
                            }
                            break;
                        case ReportFormat.Excel:
                            {
                                // Resizes rows on every sheet to fit their content before saving;
                                // float.Parse("1") yields 1.0f.
                                xls.AutofitRowsOnWorkbook(true,true, float.Parse("1"));
                                xls.Save(outstream);
                                outstream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Paydetail.xls");
                                Response.AddHeader("Content-Length", outstream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                // The same stream is sent, labelled with an Excel content type and
                                // a .xls file name.
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(outstream.ToArray());


                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
            //call xls fire here - END                       
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
         ExportReport(ReportFormat.Excel);
        }     

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
          
            ExportReport(ReportFormat.PDF);
        }

        protected void btnSaveReport_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderRptList.Show();
            // Sets the default name after the popup is shown, for example "PayDETAIL Report as At
            // " followed by the trimmed period text.
            txtName.Text = "PayDETAIL Report as At " + strPeriod;           
        }

    
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("paydetail.aspx");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            

            ExcelFile xls = (ExcelFile)Session["PAYSUMMARYRPT"];            

            FlexReportProfileItem item = new FlexReportProfileItem();

            // The connection is opened only for the ID lookup and closed before the item is filled
            // in.
            OpenDB();
            item.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
            CloseDB();

            // Single quotes are doubled, so O'Neil is stored as O''Neil; the description and
            // remark get the same treatment.
            item.ReportName = txtName.Text.ToString().Trim().Replace("'", "''");
            item.ReportDescr = txtDescr.Text.ToString().Trim().Replace("'", "''");
            item.ReportFormat = ddlFormat.SelectedValue.ToString().Trim();
            // The saved paper size is fixed at A4Rotated, whatever the A4 setting used for PDF
            // export.
            item.PaperSizes = "A4Rotated";
            item.Remarks = txtRemark.Text.ToString().Trim().Replace("'", "''");
            // Requires an EPayrollToken in session; the user ID is stored in upper case.
            item.AddUser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // DateTime.Now.ToString() uses the server's current culture, so the stored text format
            // depends on that setting.
            item.AddDate = DateTime.Now.ToString();
            item.IsShare = "0";
            
            OpenDB();
            try
            {
                // CloseDB in finally runs even if saving throws; the result is kept in a local and
                // not checked.
                bool flag = adpFlexReport.SaveReportToFile(ref DbConn,false, xls, item);
            }
            finally
            {
                CloseDB();
            }
        }
    }
}
