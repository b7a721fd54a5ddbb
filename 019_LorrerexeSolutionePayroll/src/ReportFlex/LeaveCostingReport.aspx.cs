/*
 * Builds the leave costing report from the report options, cycle, company, department, code and
 * leave cost that earlier pages put in session, and shows it as an HTML preview or sends it as an
 * Excel or PDF download. Page_Load reads the session state and, on first load, branches on
 * ReportUtil.ViewType. CreateReport picks a template with GetGenerateFilename and has WriteExcel
 * write the subtotal row into that template on disk. It then loads data through the leave cost
 * service and runs FlexCel over the template. ExportReport reuses the workbook cached in
 * Session["xls"] when there is one, and otherwise builds a new one.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data;
using System.Data.OleDb;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Text;

using System.IO.Compression;
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class LeaveCostingReport : EPayrollBasePage
    {
        //Initialise all declaration here
         private Company company;
         private Cycle cycle;
         private Department Department;
         private Code Code;
         private LeaveCost LeaveCost;
         private ReportUtility ReportUtil;
         AccessToken accesstoken;
         private Query query;
         private Period period;
         private eSolution.ePayroll.LeaveCostService.LeaveCostBALClient LeaveCostBAL;
         /// <summary>
         /// Static, so one lock is shared by every request in the process; it guards the rewrite
         /// and reopen of the shared template files on disk.
         /// </summary>
         private static readonly object templateLock = new object();

        protected void Page_Load(object sender, EventArgs e)
        {
            company = new Company();
            Department = new Department();
            Code = new Code();
            LeaveCost = new LeaveCost();
            ReportUtil = new ReportUtility();
            accesstoken = GetAccessToken();
            query = new Query();
            // The engine queries have every "P_HTRX" replaced by "P" before they go to the service
            // in LoadData.
            query.XQuery = ReportEngine.XQuery().Replace("P_HTRX", "P");
            query.UQuery = ReportEngine.UQuery().Replace("P_HTRX", "P");
            query.WageQuery = ReportEngine.HideWage().Replace("P_HTRX", "P");
            period = new Period();
            // The period comes from the session LoginToken; a missing token throws here before any
            // report work starts.
            period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

            //Get the session object customise here
            cycle = (Cycle)Session["Cycle"];
            // These session values replace the fresh instances created above, so the report uses
            // whatever an earlier page stored; a missing ReportUtil makes the ViewType check below
            // throw.
            company = (Company)Session["Company"];
            Department = (Department)Session["Department"];
            Code = (Code)Session["Code"];
            LeaveCost = (LeaveCost)Session["LeaveCost"];
            ReportUtil = (ReportUtility)Session["ReportUtil"];

            // Reports are built only on the first request; button postbacks reach ExportReport
            // through the click handlers instead.
            if (!Page.IsPostBack)
            {
                // ViewType is trimmed and upper-cased, so "preview report " also matches.
                if (ReportUtil.ViewType.Trim().ToUpper() == "PREVIEW REPORT")                           
                {
                    ExcelFile xls = CreateReport();
                    if (xls != null)
                    {
                        // The preview workbook is cached so the export buttons can reuse it
                        // without querying again.
                        Session["xls"] = null;
                        Session["xls"] = xls;
                        // FlexCel sheet indexes start at 1, so this is the first sheet.
                        xls.ActiveSheet = 1;

                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                } else if (ReportUtil.ViewType.Trim().ToUpper() == "GENERATE EXCEL") 
                {
                    // Clearing the cache makes ExportReport build a fresh workbook rather than
                    // reuse an earlier preview.
                    Session["xls"] = null;
                    ExportReport(ReportFormat.Excel);
                } 
                else if (ReportUtil.ViewType.Trim().ToUpper() == "GENERATE PDF") 
                {
                    Session["xls"] = null;
                    ExportReport(ReportFormat.PDF);
                }
                else
                {
                    // Any other ViewType, including an empty one, falls here.
                    MsgBox.MsgPrompt(this, "No data found.");
                }
            }
        }

        private string GetGenerateFilename()
        {
            // The suffix picks the template built for the installed FlexCel.AspNet version; a
            // reported version of 55 or more takes "_5_5_0", and anything lower, or an empty
            // version read as 0, takes "_5_1_0".
            string suffix = "_5_5_0";
            string suffix_prev = "_5_1_0";
            int resultdllversion = !String.IsNullOrEmpty(UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;


            // ReportType "D" or "S", ReportFormat "1" or "2", and whether GroupBy2 is set choose
            // among eight templates; GroupBy1 must be set in every case. For example, "S", "2",
            // GroupBy1 "Dept", empty GroupBy2 and version 55 give
            // "Template/LeaveCosting_Summary_2_BY1_5_5_0.xls". Any other combination returns null.
            if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Detail_1_BY1" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && !string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Detail_1_BY2" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Summary_1_BY1" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && !string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Summary_1_BY2" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "2" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Summary_2_BY1" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "2" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && !string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Summary_2_BY2" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "2" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Detail_2_BY1" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "2" && (!string.IsNullOrEmpty(ReportUtil.GroupBy1) && !string.IsNullOrEmpty(ReportUtil.GroupBy2)))
                return "Template/LeaveCosting_Detail_2_BY2" + (resultdllversion >= 55 ? suffix : suffix_prev) + ".xls";
            
            else
                return null;
        }


        private ExcelFile CreateReport()
        {
            try
            {
                // The workbook is replaced by the opened template below when data loads.
                XlsFile flexCelXls = new XlsFile(true);//Initializing FlexCel
                string reportfile = GetGenerateFilename();

                // A null template name shows a message and yields no workbook.
                if (!string.IsNullOrEmpty(reportfile))
                {
                    using (FlexCelReport fr = new FlexCelReport())//Initializing the report
                    {
                        DataSet result = new DataSet();
                        result = LoadData();

                        if (result != null)
                        {
                            // WriteExcel saves into the same template file that is opened next, so
                            // both run under one lock; without it, another request could rewrite
                            // the subtotal row between the save and the open.
                            lock (templateLock)
                            {
                                this.WriteExcel(reportfile, ReportUtil, result);
                                flexCelXls.Open(MapPath(reportfile));
                            }
                            // The report tags read from the dataset's tables, including the
                            // "LeaveCosting" table that WriteExcel built its tags from.
                            fr.AddTable(result);
                        }

                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserId", Session["sUserId"].ToString());

                        // Paging is "P" unless GroupFlag reads "false" in any case.
                        if (ReportUtil.GroupFlag.ToString().Trim().ToString().ToUpper() == "FALSE")
                        {
                            fr.SetValue("Paging", "");
                        }
                        else {
                            fr.SetValue("Paging", "P");
                        }

                        fr.SetValue("MonthAndYear", period.Year + period.Month);
                        fr.SetValue("Leave", LeaveCost.LeaveType);

                        // Fills the tags in the opened template in memory; the file on disk keeps
                        // the tags for the next request.
                        fr.Run(flexCelXls);

                        return flexCelXls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                // The check is made on the message text, and any other failure shows its message;
                // either way the caller gets null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null; }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Function to write the subtotal row and its borders into the template
        /// </summary>
        /// <param name="sExcelPath"></param>
        /// <param name="reportutil"></param>
        /// <param name="dsResult"></param>
        private void WriteExcel(string sExcelPath, ReportUtility reportutil, DataSet dsResult)
        {
            int i = 0;
            int resultdllversion = !String.IsNullOrEmpty(UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;

            // Aspose cell indexes start at zero, so row 10 is the eleventh sheet row, where the
            // subtotal row sits in these templates.
            i = 10;

            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            workbook.Open(MapPath(sExcelPath));
            Aspose.Cells.Worksheets workSheets = workbook.Worksheets;
            Aspose.Cells.Worksheet workSheet1 = workSheets[0];
            Aspose.Cells.Cells cells = workSheet1.Cells;

            // Walks the columns of the "LeaveCosting" table, so that table must be in the dataset,
            // and cell k lines up with column k.
            for (int k = 0; k < dsResult.Tables["LeaveCosting"].Columns.Count; k++)
            {
                // The template is rewritten on every run, so a request without subtotals clears
                // what an earlier request wrote.
                if (ReportUtil.SubTotalFlag.ToString().Trim().ToString().ToUpper() == "TRUE")
                {
                    // Grouping columns get no top border.
                    if (dsResult.Tables["LeaveCosting"].Columns[k].ColumnName == "GB1" || dsResult.Tables["LeaveCosting"].Columns[k].ColumnName == "GB2")
                    {
                        // Do Nothing - Remain Empty
                    }
                    else
                        cells[i, k].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                    // The label goes into the first cell; if the first column is not a string, the
                    // sum tag written next replaces it.
                    if (k == 0)//to include first column to show subtotal(count) - because colX = 0,this is the first column
                        cells[i, k].PutValue("Sub Total: <#SubCount.EMPCOUNT>", true);

                    // Every non-string column gets a sum over the "Sub" range; for a decimal
                    // column AMOUNT the cell becomes "<#Aggregate(sum;Sub.AMOUNT)>".
                    if (dsResult.Tables["LeaveCosting"].Columns[k].DataType != typeof(string))
                        cells[i, k].PutValue("<#Aggregate(sum;Sub." + dsResult.Tables["LeaveCosting"].Columns[k].ColumnName + ")>", true);
                }
                else
                {
                    // Without subtotals the row is emptied and its border removed.
                    cells[i, k].PutValue("", true);
                    cells[i, k].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                }
            }

            // Saves over the template itself, so the change stays for later requests and for the
            // other entry points that open it.
            workbook.Save(MapPath(sExcelPath));
        }

        protected string GetCompanyName()
        {

            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient BAL = new eSolution.ePayroll.CompanyService.CompanyBALClient();
            Company company = new Company();
            // The company code comes from the session EPayrollToken, upper-cased, not from the
            // Company field read in Page_Load; the local variable hides that field.
            company.Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            // The name is looked up through the company service with the page's access token.
            return BAL.LoadNamebyCode(company, accesstoken);

        }

        private DataSet LoadData()
        {
            this.LeaveCostBAL = new eSolution.ePayroll.LeaveCostService.LeaveCostBALClient();
            DataSet result;

            // All filters come from the fields Page_Load set, so this must run after Page_Load.
            result = this.LeaveCostBAL.LoadData(this.company, this.cycle, this.LeaveCost, this.Department, this.Code, this.ReportUtil, this.query, this.period, accesstoken);

            return result;
        }

        /// <summary>
        /// Any value other than PDF goes to the Excel branch of ExportReport.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 }

        /// <summary>
        /// Export the report by giving the specified format.
        /// </summary>
        /// <param name="reportFormat"></param>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = null;
            // A preview on this session supplies the workbook; otherwise the report is built
            // again, and a null result sends nothing.
            if (Session["xls"] != null)
                xls = Session["xls"] as ExcelFile;
            else
                xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string reportfile = GetGenerateFilename();

                    //Save as PDF
                    TPaperSize paper = TPaperSize.A4_Rotated;
                    // Both branches write the file into a memory stream first so Content-Length
                    // can be set from its length.
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Pages are A4 landscape, with fonts replaced when rendered.
                                pdf.PageSize = new TPaperDimensions(paper);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // Only the first sheet is exported, chosen by ActiveSheet just
                                // above.
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // The stream is rewound, though ToArray copies the whole buffer
                                // whatever the position.
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCosting.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Ends the response, so nothing of the page is rendered after the
                                // download.
                                Response.End();
                            }

                            break;

                        default:

                            //XLS
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            // Row heights are autofitted before saving.
                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCosting.xls");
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

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Returns to the index page without clearing the session state.
            Response.Redirect("LeaveCostingIndex.aspx");
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // On a postback after a preview this exports the cached workbook.
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        #region btnSaveReport_Click
        protected void btnSaveReport_Click(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
