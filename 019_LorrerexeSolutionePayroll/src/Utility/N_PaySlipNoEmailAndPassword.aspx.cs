/*
 * Builds a payslip exception report from an Excel template and shows it in a FlexCel viewer or
 * sends it as a PDF or Excel download. CreateEmptyReport opens the template and fills it with
 * LoadData's DataSet, which gets a copy of the table stored in Session under "dt_EmptyEmail". It
 * also fills the company name from GetCompanyName, today's date and the session user id. Page_Load
 * stores the access token that GetCompanyName later passes to the company service. Page_Load
 * builds the report only on the first request, and each export button rebuilds it before streaming
 * it.
 */
using Lorrerex.eSolution.ePayroll.AddOn;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxControlToolkit;
using Newtonsoft.Json.Linq;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_PaySlipNoEmailAndPassword : EPayrollBasePage
    {

        /// <summary>
        /// Set on every request by Page_Load, so GetCompanyName can use it on first loads and on
        /// postbacks.
        /// </summary>
        AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = base.GetAccessToken();

            // Postbacks come from the export buttons, which build their own report, so the viewer
            // is filled only on the first load.
            if (!Page.IsPostBack)
            {
                XlsFile reportXls = CreateEmptyReport();                
                if (reportXls != null)
                {
                    // FlexCel numbers sheets from 1, so this selects the first sheet.
                    reportXls.ActiveSheet = 1;
                    FlexCelAspViewer1.HtmlExport.Workbook = reportXls;
                }
            }


        }

        #region "Excel Function"
        /// <summary>
        /// Returns the filled workbook, or null after showing a message to the user if anything
        /// throws.
        /// </summary>
        private XlsFile CreateEmptyReport()
        {
            try
            {
                XlsFile Result = new XlsFile(true);

                string path = "../Utility/Template/PayslipNoPassNoEmail.xls";
                if (!String.IsNullOrEmpty(path))
                {
                    Result.Open(MapPath(path));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsProd = new DataSet();
                        dsProd = LoadData();
                        // Every table in the DataSet, including the copied session table, becomes
                        // a data source that the template can name.
                        fr.AddTable(dsProd);
                      
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("Date", DateTime.Now.ToShortDateString());
                        fr.SetValue("UserId", EPayrollSession.sUserId);
                        // Run expands the template's tags in place inside Result, which must
                        // already hold the opened template.
                        fr.Run(Result);
                    }

                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

                return Result;
            }
            catch (Exception ex)
            {
                // Detects an out-of-memory failure by searching the exception message text, then
                // asks the user for a shorter date range instead of showing the raw error.
                if (ex.Message.IndexOf("OutOfMemoryException") > -1)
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
        /// Sends a Company object with only its Code set, plus the stored access token, and returns
        /// the name the service gives back.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company company = new Company();
            company.Code = EPayrollSession.sCompanyCode;

            return companyBAL.LoadNamebyCode(company, accesstoken);
        }
       
        /// <summary>
        /// Returns DbConn.dbDataSet whether or not the session table exists, so with no session
        /// data the template gets only the tables already in that DataSet.
        /// </summary>
        private DataSet LoadData()
        {
            if (Session["dt_EmptyEmail"] != null)
            {
                DataTable dtblEmptyEmail = new DataTable();
                dtblEmptyEmail = (DataTable)Session["dt_EmptyEmail"];
                // A DataTable can belong to only one DataSet, so a copy is added, and the
                // session's own table is left unattached.
                DbConn.dbDataSet.Tables.Add(dtblEmptyEmail.Copy());
            }
            return DbConn.dbDataSet;
        }
        #endregion

        #region "FlexCel"
        /// <summary>
        /// Any format other than PDF falls through to the Excel branch.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            XlsFile reportXls = CreateEmptyReport();
          
            if (reportXls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF: //Page Setting for PDF
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    TPaperSize paperSize = TPaperSize.A4;
                                    pdf.PageSize = new TPaperDimensions(paperSize);

                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                    // The PDF exporter works from the active sheet, so this points
                                    // it at the first sheet.
                                    reportXls.ActiveSheet = 1;
                                    pdf.Workbook = reportXls;
                                    pdf.BeginExport(stream);
                                    
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                   
                                       // Refits row heights for the PDF layout, and the third
                                       // argument scales the fitted heights to 0.9.
                                       pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    // Rewinds the stream after the exporter has finished writing
                                    // to it.
                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.ContentType = "application/pdf";
                                    Response.AddHeader("Content-Disposition", "attachment; filename=EmptyEmailOrPassword.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    // Response.End stops further page processing, so only the file
                                    // reaches the client.
                                    Response.End();
                                }
                                break;
                            }
                        default: //Page Setting for Excel
                            {
                                // Uses a scale of 1 for Excel, compared with 0.9 for PDF, so rows
                                // keep their fitted height.
                                reportXls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                reportXls.Save(stream);
                                stream.Position = 0;
                                Response.Clear();
                                Response.ContentType = "application/ms-excel";
                                Response.AddHeader("Content-Disposition", "attachment; filename=EmptyEmailOrPassword.xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                            }
                    }
                }
            }
        }
        #endregion

        #region "btn Handler"
        /// <summary>
        /// Streams the report as an A4 PDF named EmptyEmailOrPassword.pdf.
        /// </summary>
        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Streams the report as an .xls workbook.
        /// </summary>
        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);           
        }
        #endregion
    }
}
