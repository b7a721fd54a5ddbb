/*
 * Builds a cost centre listing from an Excel template filled by FlexCel. On first load it shows
 * the listing in an in-page HTML viewer, and when an export button is clicked it streams it as an
 * XLS or PDF download. Page_Load copies the filter values from session into page fields on every
 * request, so CreateReport and LoadData, which read those fields, see the same filters on
 * postbacks too. CreateReport opens the template, adds the data set from LoadData and header
 * values such as company name and the current date, then runs the report. ExportReport builds the
 * same report and writes it to the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Text;

using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class CostcentreSetupReport : EPayrollBasePage
    {
        /// <summary>
        /// Adapter used only by GetCompanyName to read the company profile table.
        /// </summary>
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Filter fields filled from session in Page_Load before any report is built; they feed
        /// both the query in LoadData and the report header values.
        /// </summary>
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strOrderBy = string.Empty;
        protected string strUserId = string.Empty;
        protected string strPageFlag = string.Empty;

        /// <summary>
        /// Chooses the output branch in ExportReport; any value other than PDF takes the Excel
        /// branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 0x01,
            PDF = 0x02
        }


        /// <summary>
        /// Session values are read before the postback check, so export clicks on postback still
        /// get the filters.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            strPeriodFrom = Session["PeriodFrom"].ToString();
            strPeriodTo = Session["PeriodTo"].ToString();
            strEmpNoFrom = Session["EmpFrom"].ToString();
            strEmpNoTo = Session["EmpTo"].ToString();
            strOrderBy = Session["Groupby"].ToString();
            strUserId = Session["UserId"].ToString();

            // The viewer is filled only on first load; on postback the button handlers build the
            // report again themselves.
            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    xls.ActiveSheet = 1;

                    // Image folder is built from the solution name so viewer images resolve under
                    // the application root.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/Images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }

            }
        }

        /// <summary>
        /// Opens the connection and returns the trimmed COMPANY column of the first row of
        /// CompanyTable, or an empty string when the adapter call returns false.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();

            string strCompName = string.Empty;

            if (adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                strCompName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            }
            else
            {
                return "";
            }

            base.CloseDB();

            return strCompName;
        }         
        /// <summary>
        /// Relative template path, resolved with MapPath in CreateReport; the same template serves
        /// the viewer and both export formats.
        /// </summary>
        private string GetGenerateFilename()
        {
           return "../Upload/PayrollCodeSetup/CostcentreAllocationReport.xls";
        }

        /// <summary>
        /// Returns the filled workbook, or null after showing a message when the path is empty or
        /// any exception is raised, so callers must check for null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                //Generate back the report for binding
                XlsFile xls = new XlsFile(true);
                
                String strgenfilename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(strgenfilename))
                {
                    xls.Open(MapPath(strgenfilename));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        if (ds != null)
                        {
                            // The data set is added only when LoadData returned one; the
                            // template's data ranges are then filled from its tables by table
                            // name.
                            fr.AddTable(ds);
                        }

                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("PeriodFrom", strPeriodFrom);
                        fr.SetValue("PeriodTo", strPeriodTo);
                        // With employee numbers 1001 and 1050 this yields "From 1001 to 1050".
                        fr.SetValue("EmpNo", "From " + strEmpNoFrom + " to " + strEmpNoTo);
                        // Day, month, year and time are separate values read from the server clock
                        // when the report is built.
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", strUserId);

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
                // The out-of-memory case is detected by searching the exception message text, not
                // by exception type.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Passes the filters and grouping in an EmployeeProfileItem and asks the adapter to fill a
        /// table named CSTCENTER, then returns the connection object's data set after closing.
        /// </summary>
        private DataSet LoadData()
        {
            base.OpenDB();

            EmployeeProfileItem oepi = new EmployeeProfileItem();
            oepi.PeriodFrom = strPeriodFrom;
            oepi.PeriodTo = strPeriodTo;
            oepi.EmpNoFrom = strEmpNoFrom;
            oepi.EmpNoTo = strEmpNoTo;
            oepi.Groupby1 = strOrderBy;
            SetupAdapter adpSetup = new SetupAdapter();
            adpSetup.OpenCostcenterSettingbyQuery(ref DbConn, false, oepi, "CSTCENTER");
            base.CloseDB();


            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Export the report
        /// </summary>
        /// <param name="reportFormat"></param>
        public void ExportReport(ReportFormat reportFormat)
        {
            // The report is built afresh here rather than reusing the workbook given to the
            // viewer.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    String strgenfilename = GetGenerateFilename();

                    //to PDF format
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // A4 pages, with fonts embedded in the PDF where possible.
                            TPaperSize eSize = TPaperSize.A4;
                            pdf.PageSize = new TPaperDimensions(eSize);
                            pdf.FontMapping = TFontMapping.TryEmbedding;


                            // Only the first sheet is exported, since ExportSheet writes the
                            // active sheet.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(memStream);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            memStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.pdf");
                            // Content-Length comes from the full stream length, matching the bytes
                            // sent by ToArray.
                            Response.AddHeader("Content-Length", memStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(memStream.ToArray());
                            Response.Flush();
                            // Response.End stops the request after the file is sent, so no page
                            // markup follows the download.
                            Response.End();
                        }
                    }
                    else
                    {
                        // Row heights are autofitted across the workbook before saving, so wrapped
                        // text in filled rows is visible in the downloaded file.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(memStream);

                        memStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.xls");
                        Response.AddHeader("Content-Length", memStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(memStream.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Both buttons route to ExportReport and differ only in the format passed.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
    }
}
