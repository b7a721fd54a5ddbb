/*
 * Builds a query report into an Excel workbook from a template, shows it in an in-page HTML
 * viewer, and can stream the same report as an .xls or PDF download. The report id and a parameter
 * text come from the session keys ReportId and QueryParam. Page_Load loads the query condition,
 * then CreateReport opens the template, fills DbConn's dataset through LoadData and lets
 * FlexCelReport merge that data and header values into the workbook. ExportReport builds the
 * workbook again and writes it to the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
using System.IO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.DataUtil;


namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserQueryReport : EPayrollBasePage
    {
        protected int iReportId;
        /// <summary>
        /// Picks the branch in ExportReport: PDF takes the PDF path, and any other value saves as
        /// xls.
        /// </summary>
        public  enum ReportFormat
	    {
	        Excel=1,PDF=2
	    }
        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sQueryParam = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both session keys must be set before this page is requested: a missing key throws on
            // ToString, and a non-numeric ReportId throws in int.Parse.
            this.iReportId = int.Parse(Session["ReportId"].ToString());
            sQueryParam = Session["QueryParam"].ToString();            
            ReportWriterProfileItem itm = new ReportWriterProfileItem();
            itm.ReportId = iReportId;
            itm.Selection = "QUERY";
            OpenDB();


            // Loads the report's query condition into DbConn before the data query runs.
            adpReportWriter.GetQueryCondition(ref DbConn, false, itm);

            // Runs on every load, including the ddlExportTo postback, so an export builds the
            // report once here and again in ExportReport.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                // FlexCel sheet indexes start at 1, so the viewer shows the first sheet.
                xls.ActiveSheet = 1;

                // Images the viewer extracts are served from images/Flexcel under the solution's
                // virtual root.
                FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }


        /// <summary>
        /// Opens the connection and returns the trimmed COMPANY of the first company-profile row;
        /// it returns an empty string when the adapter reports failure and throws when the table
        /// has no rows.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();

            string CompanyName = string.Empty;

            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            else
            {
                CompanyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
                CloseDB();
                return CompanyName;
            }

        }

        private string GetGenerateFilename()
        {

            // The path is relative to this page and resolved with MapPath in CreateReport.
            return "../ReportFlex/Template/ReportQuery.xls";
        }

        private ExcelFile CreateReport()
        {

            try
            {
                XlsFile xls = new XlsFile(true);
                string filename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(filename))
                {
                    xls.Open(MapPath(filename));


                    using (FlexCelReport FR = new FlexCelReport())
                    {
                        DataSet dsGet = new DataSet();
                        dsGet = LoadData();

                        if (dsGet != null)
                        {
                            // Every table in the dataset, including QueryTable, becomes a named
                            // data source for the template.
                            FR.AddTable(dsGet);

                            FR.SetValue("CompanyName", GetCompanyName());
                            // Date parts are passed without padding; on the 5th of March, Days is
                            // "5" and Months is "3".
                            FR.SetValue("Days", DateTime.Now.Day.ToString());
                            FR.SetValue("Months", DateTime.Now.Month.ToString());
                            FR.SetValue("Years", DateTime.Now.Year.ToString());
                            FR.SetValue("Time", DateTime.Now.ToLongTimeString());
                            FR.SetValue("QueryParameter", sQueryParam);
                            // EmpCount is the number of rows LoadData put into QueryTable.
                            FR.SetValue("EmpCount", DbConn.dbDataSet.Tables["QueryTable"].Rows.Count);

                            FR.Run(xls);
                            return xls;
                        }
                        else
                        {
                            return null;
                        }

                    }
                }

                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;

            }
            catch (Exception ex)
            {
                // Out-of-memory is detected from the message text; GC.Collect frees memory before
                // the user is asked to narrow the date range.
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
        /// Runs the report query with Selection XQUERY into the QueryTable table of DbConn's
        /// dataset and returns the whole dataset. It returns null with a browser alert when the
        /// adapter throws or reports failure, and the connection stays open for CreateReport.
        /// </summary>
        private DataSet LoadData()
        {
            bool ok = false;

            OpenDB();

            ReportWriterProfileItem itm = new ReportWriterProfileItem();
            itm.ReportId = int.Parse(Session["ReportId"].ToString());
            itm.Selection = "XQUERY";
            try
            {
                ok = adpReportWriter.OpenQueryReport(ref DbConn, false, itm, "QueryTable");
            }
            catch (Exception)
            {
                // Both failure paths register the same script key, so the page emits at most one
                // alert.
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");                
                return null;
            }

            if (ok == false)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Invalid Parameters!')</script>");                
                return null;
            }

            return DbConn.dbDataSet;

        }

        /// <summary>
        /// Builds the workbook again and sends it as a download; Response.End stops page processing
        /// so no page HTML follows the file bytes.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string filename = GetGenerateFilename();
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {

                            xls.ActiveSheet = 1;

                            // Pages are A4 landscape, and standard fonts are mapped to the PDF
                            // built-in fonts.
                            pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                            
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;                     
                            pdf.Workbook = xls;

                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            // Rewinds the stream after writing; ToArray copies the whole buffer
                            // regardless of position.
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else
                    {
                        // Autofits row heights on every sheet before saving, with an adjustment
                        // factor of 1 that keeps the measured heights.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(ms);
                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Value "E" exports Excel; any other selection exports PDF.
        /// </summary>
        protected void ddlExportTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlExportTo.SelectedValue == "E")
            {
                ExportReport(ReportFormat.Excel);
            }
            else
            {
                ExportReport(ReportFormat.PDF);
            }
        }
    }
}
