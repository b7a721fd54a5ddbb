/*
 * Builds a per-request Excel template whose columns follow the field list the search page left in
 * session, fills it with employee data for a date range, and shows it in a FlexCel viewer or
 * streams it as PDF or Excel. Page_Load runs on every request, including the export-button
 * postbacks. It writes the heading row and the row of `<#EMPLOYEETABLE.x>` tags into a uniquely
 * named copy of the template. CreateReport then opens that copy, loads data through LoadData, and
 * runs the FlexCel report over it. OnUnload deletes the copy, so it must be created before any
 * handler and is gone once the request ends.
 */
using System;
using System.Data;
using Aspose.Cells;
using System.IO;
using System.Data.SqlClient;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using ePayrollSVR = Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.CompanyService;

using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Core;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class QuickSearchByDatesReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        private CompanyBALClient companyBAL;
        private Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL;
        /// <summary>
        /// Full path of the template copy written in Page_Load. CreateReport reads it through
        /// GetGenerateFilename, and OnUnload deletes it.
        /// </summary>
        private string generatedFilePath;


        protected void Page_Load(object sender, EventArgs e)
        {
            #region 文件生成
            // The search page must have stored Option, DT, TypeText, TypeDate, DateFrom, DateTo
            // and UserId in session before this page loads. If a key is missing, its ToString or
            // cast here or later fails.
            string option = Session["Option"].ToString();
            // Aspose.Cells opens the template only to rewrite its heading and tag rows. The data
            // itself is filled later by FlexCel.
            string strFilePath = Server.MapPath("../ReportFlex/Template/QuickSearchbyDates.xls");
            Aspose.Cells.Workbook wkbook = new Aspose.Cells.Workbook();
            wkbook.Open(strFilePath);
            Aspose.Cells.Worksheets wkSheets = wkbook.Worksheets;
            Aspose.Cells.Worksheet wksheet = wkSheets[0];
            Aspose.Cells.Cells wkCells = wksheet.Cells;
            // These are zero-based row indexes. Row 3 gets the bold column headings, and row 4
            // gets one FlexCel tag per column, which the report expands into one line per
            // employee.
            int iIncoHeaderNo = 3;
            int iIncoFieldNo = 4;
            int j = 0;

            // Columns 0 to 49 of both rows are blanked and lose their bottom border. That way
            // nothing from the template remains beside the columns written below.
            for (int at = 0; at < 50; at++)
            {
                wkCells[iIncoHeaderNo, at].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                wkCells[iIncoHeaderNo, at].PutValue("", true);
                wkCells[iIncoFieldNo, at].PutValue("", true);
            }

            // Each DT row describes one output field through its ID, WIDTH, HEADING and CODE
            // columns. Select with an empty filter and sort "ID" returns every row ordered by ID.
            // Importing them into an empty clone lays the sheet columns out in that order.
            DataTable dt = (DataTable)Session["DT"];
            DataRow[] dsrow = dt.Select("", "ID");
            DataTable dt2 = new DataTable();
            dt2 = dt.Clone();
            dt2.Rows.Clear();
            foreach (DataRow r in dsrow) dt2.ImportRow(r);

            // j is the next free column. Example: rows ID 1 (EMPNO, width 10) and ID 2 (NAME,
            // width 30) put EMPNO in column 0 and NAME in column 1, leaving j at 2.
            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                DataRow dtrow = dt2.Rows[i];
                // WIDTH must hold an integer, or int.Parse throws.
                int iWidth = int.Parse(dtrow["WIDTH"].ToString().Trim());
                wksheet.Cells.SetColumnWidth(j, iWidth);
                wkCells[iIncoHeaderNo, j].PutValue(dtrow["HEADING"].ToString().Trim());
                wkCells[iIncoHeaderNo, j].Style.Font.IsBold = true;
                wkCells[iIncoHeaderNo, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                // A CODE of EMPNO becomes the tag `<#EMPLOYEETABLE.EMPNO>`. The table prefix must
                // match the name CreateReport gives the first data table, and CODE must match a
                // column of that table.
                wkCells[iIncoFieldNo, j].PutValue("<#EMPLOYEETABLE." + dtrow["CODE"].ToString().Trim() + ">");
                j++;
            }
            // When Option is "1", one extra column is appended at index j, after the last field.
            // Its heading is TypeText, its width is 22, its tag names the TypeDate column, and it
            // uses Aspose number style 15. With two fields it lands in column 2.
            if (option == "1")
            {
                wkCells[iIncoHeaderNo, j].PutValue(Session["TypeText"].ToString().Trim());
                wkCells[iIncoHeaderNo, j].Style.Font.IsBold = true;
                wkCells[iIncoHeaderNo, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                wkCells.SetColumnWidth(j, 22.0);
                wkCells[iIncoFieldNo, j].PutValue("<#EMPLOYEETABLE." + Session["TypeDate"].ToString().Trim() + ">");
                wkCells[iIncoFieldNo, j].Style.Number = 15;
            }
            ////保存文件
            generatedFilePath = Server.MapPath("../ReportFlex/Template/QuickSearchbyDates_" + Guid.NewGuid().ToString("N") + ".xls");
            // The GUID in "N" format gives a name unique to this request, so concurrent requests
            // do not overwrite each other's copy. The template folder must be writable by the web
            // process.
            wkbook.Save(generatedFilePath);
            #endregion



            // Only the first load renders into the viewer. Postbacks still rebuild the file above,
            // because the export handlers call CreateReport, which reads it.
            if (!Page.IsPostBack)
            {
                ExcelFile xlsFile = CreateReport();
                if (xlsFile != null)
                {
                    // FlexCel sheet indexes start at 1, so this selects the first sheet.
                    xlsFile.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");

                    FlexCelAspViewer1.HtmlExport.Workbook = xlsFile;
                }
            }
        }

        private string GetGenerateFilename()
        {
            return generatedFilePath;
        }

        /// <summary>
        /// Runs after the page and any handler have used the file. The existence check skips the
        /// delete when the file is absent.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            if (!string.IsNullOrEmpty(generatedFilePath) && File.Exists(generatedFilePath))
                File.Delete(generatedFilePath);
        }

        /// <summary>
        /// Returns the filled workbook, or null after telling the user why. That happens for an
        /// empty file path, a null data set, or any exception. Callers skip rendering on null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string name = GetGenerateFilename();
                if (!string.IsNullOrEmpty(name))
                {
                    xls.Open(name);
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        System.Data.DataSet Dt = new System.Data.DataSet();
                        Dt = LoadData();
                        if (Dt == null)
                        {
                            // A null data set from LoadData is reported as a date format problem
                            // through a startup alert. The viewer stays empty.
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Invalid Date Format!')</script>");
                            return null;
                        }
                        if (Dt != null)
                        {
                            companyBAL = new CompanyBALClient();
                            Company company = new Company();
                            // The company code comes from the session EPayrollToken with trailing
                            // spaces trimmed, and the company service resolves it to the name.
                            company.Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
                            AccessToken accToken = GetAccessToken();

                            // The table must be renamed before AddTable so the
                            // `<#EMPLOYEETABLE.x>` tags written in Page_Load resolve.
                            Dt.Tables[0].TableName = "EMPLOYEETABLE";
                            fr.AddTable(Dt);
                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(company, accToken));
                            // The print date and time parts come from the server clock when the
                            // report runs.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("ReportType", Session["TypeText"].ToString());
                            fr.SetValue("DateFrom", ((DateTime)Session["DateFrom"]).ToShortDateString());
                            fr.SetValue("DateTo", ((DateTime)Session["DateTo"]).ToShortDateString());
                            fr.SetValue("UserId", Session["UserId"].ToString());
                            // The employee count is the number of rows in the data table.
                            fr.SetValue("EmpCount", Dt.Tables[0].Rows.Count.ToString());
                            fr.Run(xls);
                            return xls;
                        }
                        return null;
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

            }
            catch (Exception ex)
            {
                // An exception whose message contains "OutOfMemoryException" triggers a forced
                // garbage collection and a request to narrow the date range. Any other message is
                // shown to the user as is. Both paths return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
            
        }

        /// <summary>
        /// Builds the employee-service request from session. It passes the DateFrom–DateTo range,
        /// TypeDate as the search type, the field codes from DT, and the query strings and company
        /// code from EPayrollToken. A null result is passed straight back to CreateReport.
        /// </summary>
        private DataSet LoadData()
        {
            AccessToken accesstoken = GetAccessToken();

            Lorrerex.eSolution.ePayroll.BO.Search searchObj = new Lorrerex.eSolution.ePayroll.BO.Search();
            Lorrerex.eSolution.ePayroll.BO.DateRange daterangeObj = new Lorrerex.eSolution.ePayroll.BO.DateRange();
            Lorrerex.eSolution.ePayroll.BO.Company companyobj = new Lorrerex.eSolution.ePayroll.BO.Company();
            employeeBAL = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            daterangeObj.Start = (DateTime)Session["DateFrom"];
            daterangeObj.End = (DateTime)Session["DateTo"];
            searchObj.SearchType = Session["TypeDate"].ToString();
            DataTable dtTemp = (DataTable)Session["DT"];
            List<Lorrerex.eSolution.ePayroll.BO.Code> FieldCodeslst = new List<Lorrerex.eSolution.ePayroll.BO.Code>();
            // One Code is added per DT row in the table's own order, each carrying that row's
            // trimmed CODE.
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow dr = dtTemp.Rows[i];
                FieldCodeslst.Add(new Lorrerex.eSolution.ePayroll.BO.Code());
                FieldCodeslst[FieldCodeslst.Count - 1].Value = dr["CODE"].ToString().Trim();
            }

            Lorrerex.eSolution.ePayroll.BO.Query query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query.UQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            query.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            companyobj.Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            DataSet DtTemp = employeeBAL.LoadFieldandDateFieldbyCompanyandDateRangeandQuery(FieldCodeslst, companyobj, searchObj, daterangeObj, query, accesstoken);
            return DtTemp;

        }


        /// <summary>
        /// PDF follows Excel and so takes the value 2.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        /// <summary>
        /// Rebuilds the report through CreateReport and writes it to the response as a download. If
        /// CreateReport returned null, nothing is sent and the page renders normally with the
        /// prompt already registered.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    string name = GetGenerateFilename();
                    switch (reportFormat)
                    {

                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {

                                    // The PDF uses landscape A4, replaces standard fonts, and
                                    // exports only the first sheet.
                                    pdf.PageSize = new TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;

                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();


                                    ms.Position = 0;
                                    // Clearing the response keeps page markup out of the file.
                                    // Content-Length is taken from the stream, and Response.End
                                    // stops the rest of the page from rendering.
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=QuickSearchByDate.pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                            }
                            break;
                        case ReportFormat.Excel:
                            {
                                //ensure whole image is captured & fitted in exported excel
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(ms);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=QuickSearchByDate.xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Page_Load has already rebuilt the template copy by the time this handler runs.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Returns to the search page; the session values are left in place.
            Response.Redirect("QuickSearchByDatesIndex.aspx");
        }
        
    }
}
