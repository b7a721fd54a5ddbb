/*
 * Builds a user access-rights report for the users held in session, and either shows it in a
 * FlexCel viewer or sends it as an Excel or PDF download. Each request first loads one DataSet
 * from the user-access service. Then, under a lock shared by all requests, it rewrites the
 * template workbook on disk with Aspose so that the workbook holds FlexCel tags and named bands
 * for each table, and runs FlexCel over that same file to fill it. Failures are shown as message
 * prompts and end in a null workbook, which callers treat as nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO;

using FlexCel.Report;
using FlexCel.Render;
using Aspose.Cells;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using System.Drawing;
using System.Threading;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.UserAccessService;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserAccessFlexCel : Core.EPayrollBasePage
    {
        /// <summary>
        /// Service clients, each created fresh in the method that uses it and kept only for this
        /// page instance.
        /// </summary>
        CompanyBALClient companyBAL;
        UserAccessBALClient useraccessBAL;
        /// <summary>
        /// Static, so it is one lock for every page in the application, guarding the single
        /// template file that WriteToExcel saves and CreateReport then opens.
        /// </summary>
        private static readonly object templateLock = new object();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the viewer content; button postbacks go to the export
            // handlers, which rebuild the workbook themselves.
            if (!IsPostBack)
            {
                DataSet ds = LoadData();
                ExcelFile xls;
                // The rewrite and the fill must run as one step, since the fill reads the file the
                // rewrite has just saved; run apart, another request could replace the bands in
                // between.
                lock (templateLock)
                {
                    WriteToExcel(ds);
                    xls = CreateReport(ds);
                }
                if (xls == null) return;

                // FlexCel sheet indexes start at 1, so this shows the first sheet, the one
                // WriteToExcel lays out.
                xls.ActiveSheet = 1;

                // Points the viewer's image path at the images/Flexcel folder under the solution
                // name returned by PathUtil.
                FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        /// <summary>
        /// Opens the template prepared by WriteToExcel, binds the DataSet and header values, and
        /// runs the FlexCel report into the opened workbook, returning it filled; returns null when
        /// the DataSet is null or any step throws, after showing a prompt.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet)
        {
            try
            {
                XlsFile excelDocument = new XlsFile(true);

                string excelTemplateFile = "../Upload/UserProfileSetup/UserAccessRightTemplate.xls";

                if (excelTemplateFile != "")
                {
                    excelDocument.Open(MapPath(excelTemplateFile));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            companyBAL = new CompanyService.CompanyBALClient();
                            Lorrerex.eSolution.ePayroll.BO.Company aBO_Company = new Lorrerex.eSolution.ePayroll.BO.Company();

                            // The company code comes from the EPayrollToken in session with
                            // trailing blanks trimmed, and is the key for the name lookup below.
                            aBO_Company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

                            Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = this.GetAccessToken();

                            // Each table in the set becomes a data source under its own name,
                            // matching the <#table.field> tags and __table__ bands written into
                            // the template.
                            fr.AddTable(dataSet);

                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(aBO_Company, accessToken));
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", Session["UAREPORT_USERID"].ToString());
                            // The month number in the LoginToken becomes the current culture's
                            // month name in upper case, so 3 under an English culture gives MARCH.
                            fr.SetValue("MonthName", Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.ToInt()).ToUpper());
                            

                            // Run fills the tags in place, so the workbook returned is the filled
                            // one.
                            fr.Run(excelDocument);
                            return excelDocument;
                        }
                        else
                            return null;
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
                // Matches on the message text, not the exception type; both branches show a prompt
                // and return null, which makes the caller stop.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds one User per comma-separated entry in the session user list, all with the same
        /// profile code from session, and asks the user-access service for their access data as one
        /// DataSet. "A01,B02" gives two users; an empty list still splits into one empty entry, so
        /// one user is sent.
        /// </summary>
        private DataSet LoadData()
        {
            string[] strUserList = Session["UAREPORT_USER_LIST"].ToString().Split(',');
            List<User> aList = new List<User>();

            for (int i = 0; i < strUserList.Length; i++)
            {
                aList.Add(new User());
                aList[aList.Count - 1].UserID = strUserList[i].ToStringTrim();
                aList[aList.Count - 1].Profile.Code = Session["UAREPORT_PROFILEID"].ToString();
            }

            AccessToken accessToken = GetAccessToken();
            useraccessBAL = new UserAccessBALClient();

            DataSet ds = useraccessBAL.LoadUserAccessbyUser(aList.ToArray(), accessToken);

            return ds;
        }

        /// <summary>
        /// Both buttons go through ExportReport, which ends the response with the file.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// ExportReport treats every value other than PDF as Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Rebuilds the report the same way Page_Load does, writes it to memory as PDF or XLS and
        /// sends it as an attachment; Response.End stops the rest of the page from running, so
        /// nothing is rendered after the file.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            DataSet ds = LoadData();
            ExcelFile xls;
            lock (templateLock)
            {
                WriteToExcel(ds);
                xls = CreateReport(ds);
            }

            // A null workbook means CreateReport already showed a prompt, so the page renders
            // normally with no download.
            if (xls == null) return;

            using (MemoryStream outMem = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        {
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;

                                pdf.BeginExport(outMem);
                                // ExportSheet writes only the active sheet, set to the first one
                                // above, between BeginExport and EndExport on the memory stream.
                                pdf.ExportSheet();
                                pdf.EndExport();

                                outMem.Position = 0;
                                Response.Clear();
                                Response.ContentType = "application/pdf";
                                Response.AddHeader("Content-Disposition", "attachment; filename=UserAccessRightReport.pdf");
                                Response.AddHeader("Content-Length", outMem.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(outMem.ToArray()); // create the file  
                                Response.Flush(); // send it to the client to download  
                                Response.End();
                            }
                        }
                        break;
                    default:
                        {
                            // Row heights across the workbook are refitted to the filled text
                            // before saving, since the template rows were sized before the data
                            // went in.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(outMem); //Saves the tmp data 

                            outMem.Position = 0;
                            Response.Clear();
                            Response.ContentType = "application/ms-excel";
                            Response.AddHeader("Content-Disposition", "attachment; filename=UserAccessRightReport.xls");
                            Response.AddHeader("Content-Length", outMem.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.BinaryWrite(outMem.ToArray()); // create the file  
                            Response.Flush(); // send it to the client to download  
                            Response.End();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Rewrites the template workbook on disk with Aspose.Cells. It clears what earlier runs
        /// wrote, then for each table in the DataSet writes a block of labels and FlexCel tags and
        /// names the block __table__ so FlexCel repeats it per record. It saves back to the same
        /// file that CreateReport opens; if the template can't be opened it prompts and returns
        /// without saving.
        /// </summary>
        private void WriteToExcel(DataSet ds)
        {


            string xlsTemplate = Server.MapPath("../Upload/UserProfileSetup/UserAccessRightTemplate.xls");

            Workbook book = new Workbook();

            try
            {
                book.Open(xlsTemplate);
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, ex.Message);

                return;
            }

            Worksheets worksheets = book.Worksheets;
            Worksheet worksheet = worksheets[0];
            Cells cells = worksheet.Cells;

            // Clears the rows generated by earlier runs, from row 6 to the last used row, so blocks
            // from a previous data set do not remain.
            cells.DeleteRows(6, Math.Max(300, cells.MaxRow - 5), true);

            // headerIndex is the next free 0-based row, starting at 6; footerIndex is the row just
            // above it, where a menu table puts its column captions.
            int headerIndex = 6;
            int footerIndex = 0;

            string tableName = string.Empty;

            //headers
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                if (ds.Tables[i].TableName.Contains("dtUserRight"))
                {
                    tableName = ds.Tables[i].TableName.ToString();

                    // Labels go in column 0 and the matching tags in column 2, one field per row;
                    // row headerIndex + 9 is left empty.
                    cells[headerIndex, 0].PutValue("UserID");
                    cells[headerIndex + 1, 0].PutValue("User Role");
                    cells[headerIndex + 2, 0].PutValue("User Name");
                    cells[headerIndex + 3, 0].PutValue("Emp No Mapping");
                    cells[headerIndex + 4, 0].PutValue("Create Date");
                    cells[headerIndex + 5, 0].PutValue("Access Date");
                    cells[headerIndex + 6, 0].PutValue("Hide Wage");
                    cells[headerIndex + 7, 0].PutValue("Query Access");
                    cells[headerIndex + 8, 0].PutValue("Leave Admin");
                    cells[headerIndex + 10, 0].PutValue("Hide Wage Query");
                    cells[headerIndex + 11, 0].PutValue("Access Query");

                    cells[headerIndex, 2].PutValue("<#" + tableName + ".USERID>");
                    cells[headerIndex + 1, 2].PutValue("<#" + tableName + ".USER_ROLE>");
                    cells[headerIndex + 2, 2].PutValue("<#" + tableName + ".USER_NAME>");
                    cells[headerIndex + 3, 2].PutValue("<#" + tableName + ".EMP_NO>");
                    cells[headerIndex + 4, 2].PutValue("<#" + tableName + ".USER_CREATE_DATE>");
                    cells[headerIndex + 5, 2].PutValue("<#" + tableName + ".ACCESS_DATE>");
                    cells[headerIndex + 6, 2].PutValue("<#" + tableName + ".WAGE_QUERY>");
                    cells[headerIndex + 7, 2].PutValue("<#" + tableName + ".ACCESS_QUERY>");
                    cells[headerIndex + 8, 2].PutValue("<#" + tableName + ".IS_LEAVE_ADMIN>");
                    cells[headerIndex + 10, 2].PutValue("<#" + tableName + ".WAGE_QUERY_TEXT>");
                    cells[headerIndex + 11, 2].PutValue("<#" + tableName + ".ACCESS_QUERY_TEXT>");

                    cells.Merge(headerIndex, 0, 1, 2);
                    // Rows 16 and 17 are absolute, equal to headerIndex + 10 and + 11 only for a
                    // block at row 6; each is merged across columns 1 to 6.
                    cells.Merge(16, 1, 1, 6);
                    cells.Merge(17, 1, 1, 6);

                    // A second label and tag pair runs in columns 4 and 6 for the lock and
                    // password settings.
                    cells[headerIndex, 4].PutValue("Lock Access");
                    cells[headerIndex + 1, 4].PutValue("Restrict User's Record Access");
                    cells[headerIndex + 2, 4].PutValue("Lock Modify Basic Salary");
                    cells[headerIndex + 3, 4].PutValue("Enable Autoprompt");
                    cells[headerIndex + 4, 4].PutValue("Disable Update Salary in Career Record");
                    cells[headerIndex + 5, 4].PutValue("Password Effective Date");
                    cells[headerIndex + 6, 4].PutValue("Password Validity Month");
                    cells[headerIndex + 7, 4].PutValue("Password Expired Date");
                    cells[headerIndex + 8, 4].PutValue("Password Last Changed");

                    cells.Merge(headerIndex, 4, 1, 2);
                    cells[headerIndex, 6].PutValue("<#" + tableName + ".ISLOCK>");
                    cells[headerIndex + 1, 6].PutValue("<#" + tableName + ".IS_RESTRICT_USER>");
                    cells[headerIndex + 2, 6].PutValue("<#" + tableName + ".LOCK_BASIC>");
                    cells[headerIndex + 3, 6].PutValue("<#" + tableName + ".IS_AUTOPROMT_RPT>");
                    cells[headerIndex + 4, 6].PutValue("<#" + tableName + ".DISABLE_UPDATE_SALARY>");
                    cells[headerIndex + 5, 6].PutValue("<#" + tableName + ".PW_EFF_DATE>");
                    cells[headerIndex + 6, 6].PutValue("<#" + tableName + ".VALIDITY_MONTH>");
                    cells[headerIndex + 7, 6].PutValue("<#" + tableName + ".PW_EXPIRY_DATE>");
                    cells[headerIndex + 8, 6].PutValue("<#" + tableName + ".PW_LAST_CHANGE>");
                    cells[headerIndex + 6, 6].Style.HorizontalAlignment = TextAlignmentType.Left;

                    // The band covers 13 rows by 7 columns from headerIndex, so FlexCel repeats
                    // the whole user block once per record of the table.
                    Aspose.Cells.Range range = worksheet.Cells.CreateRange(headerIndex, 0, 13, 7);
                    range.Name = "__" + tableName + "__";

                    // The next block starts 14 rows on, one blank row after the band; from 6 this
                    // gives headerIndex 20 and footerIndex 19.
                    headerIndex += 14;
                    footerIndex = headerIndex - 1;
                }
                else if (ds.Tables[i].TableName.Contains("dtMenuRight"))
                {
                    tableName = ds.Tables[i].TableName.ToString();

                    // Captions go in row footerIndex and the per-record tags in row headerIndex
                    // below it; after a user block at 6 that is rows 19 and 20.
                    cells[footerIndex, 0].PutValue("ITEMS");
                    cells[footerIndex, 0].Style.Font.IsBold = true;

                    cells[headerIndex, 0].PutValue("<#" + tableName + ".SrNo>");

                    cells[footerIndex, 1].PutValue("DESCRIPTION");
                    cells[footerIndex, 1].Style.Font.IsBold = true;

                    cells[headerIndex, 1].PutValue("<#" + tableName + ".WORD>");

                    cells[footerIndex, 3].PutValue("ADD ACCESS");
                    cells[footerIndex, 3].Style.Font.IsBold = true;
                    cells[footerIndex, 3].Style.HorizontalAlignment = TextAlignmentType.Center;

                    cells[headerIndex, 3].PutValue("<#" + tableName + ".ALLOW_ADD>");
                    cells[headerIndex, 3].Style.HorizontalAlignment = TextAlignmentType.Center;

                    cells[footerIndex, 4].PutValue("EDIT ACCESS");
                    cells[footerIndex, 4].Style.Font.IsBold = true;
                    cells[footerIndex, 4].Style.HorizontalAlignment = TextAlignmentType.Center;

                    cells[headerIndex, 4].PutValue("<#" + tableName + ".ALLOW_EDIT>");
                    cells[headerIndex, 4].Style.HorizontalAlignment = TextAlignmentType.Center;

                    cells[footerIndex, 5].PutValue("VIEW ACCESS");
                    cells[footerIndex, 5].Style.Font.IsBold = true;
                    cells[footerIndex, 5].Style.HorizontalAlignment = TextAlignmentType.Center;

                    cells[headerIndex, 5].PutValue("<#" + tableName + ".ALLOW_VIEW>");
                    cells[headerIndex, 5].Style.HorizontalAlignment = TextAlignmentType.Center;

                    cells[footerIndex, 6].PutValue("DELETE ACCESS");
                    cells[footerIndex, 6].Style.Font.IsBold = true;
                    cells[footerIndex, 6].Style.HorizontalAlignment = TextAlignmentType.Center;

                    cells[headerIndex, 6].PutValue("<#" + tableName + ".ALLOW_DELETE>");
                    cells[headerIndex, 6].Style.HorizontalAlignment = TextAlignmentType.Center;

                    // The page-break tag sits in the row under the one-row band, so it lies
                    // outside the repeated rows and breaks the page once after the whole list.
                    cells[headerIndex + 1, 6].PutValue("<#page break>");



                    // A one-row band: FlexCel repeats only the tag row, once per menu record.
                    Aspose.Cells.Range range = worksheet.Cells.CreateRange(headerIndex, 0, 1, 7);
                    range.Name = "__" + tableName + "__";

                    // Skips the tag row, the page-break row and one more, so a following user
                    // block starts three rows down, e.g. 20 gives 23.
                    headerIndex += 3;
                }
            }

            // Saving over the template gives CreateReport the file it opens next, which is why
            // callers hold templateLock across both steps.
            book.Save(xlsTemplate);

        }
    }
}
