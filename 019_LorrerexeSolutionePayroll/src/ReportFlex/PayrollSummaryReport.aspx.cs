/*
 * Builds a payroll summary export and also maintains that report's setup data. The export buttons
 * call GetValue to copy the page's filter controls into shared fields (periodObj, cycleObj,
 * reportUtilObj, queryObj, strMonth, strQueryString) and into the Cookies_P cookie, then Check,
 * then ExportReport. ExportReport calls CreateReport, which picks a template by grouping, rewrites
 * its bands and tags with Aspose.Cells in WriteExcel, fills it with FlexCel from the report
 * service's DataSet, and streams it as XLS or PDF. The setup grids save report titles (GVTitle)
 * and per-allowance-code header assignments (GVDetails) through the report main and detail
 * services. Page_Load rebuilds the period, query and report-type objects on every request, and
 * binds the filter controls only on first load.
 */
#region Namespaces

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.Generic;
using ServiceReference = Lorrerex.eSolution.ePayroll.CompanyService;

using System.IO;
using System.Text;
using Aspose.Cells;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using Lorrerex.eSolution.ePayroll.ReportDetailService;
using Lorrerex.WebUtil;
using AjaxControlToolkit;

#endregion Namespaces

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollSummaryReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Return Report
        #region Create Report

        /// <summary>
        /// Static, so one lock object serves every request and page instance in the application
        /// domain. This matters because each of the three template files on disk is shared by all
        /// users who export with the same grouping.
        /// </summary>
        private static readonly object TemplateLock = new object();

        /// <summary>
        /// Call all the function and create excel
        /// </summary>
        /// <returns></returns>
        private ExcelFile CreateReport()
        {
            try
            {
                // The FlexCel workbook stays empty until it is opened from the rewritten template
                // inside the lock below. CreateReport returns it after the report runs.
                XlsFile xls = new XlsFile(true);
                // Reads reportUtilObj.GroupBy1 and GroupBy2, so GetValue has to run before
                // CreateReport. The result is a relative path that MapPath resolves later, once
                // when WriteExcel saves the file and once when FlexCel opens it.
                string filename = GetGenerateFilename();

                // Guards against an empty template path. In that case a prompt is shown and the
                // caller gets null, so nothing is streamed.
                if (!string.IsNullOrEmpty(filename))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // Gets every table the template bands refer to (Header, Result, GTotal,
                        // GB1ALW, GTotalAlw, Bank and the band tables), using the filters that
                        // GetValue stored in the shared fields.
                        ds = LoadData();
                        // Runs before xls.Open below so FlexCel reads the template with the tags
                        // and named ranges just written by Aspose. Reversing the two steps would
                        // run the report against the previous layout.
                        // The template file is shared, so writing and reading it happen together
                        // under one lock. The path is the same one WriteExcel saved to, so the
                        // template opened here already holds the bands built for this request's
                        // grouping and format.
                        lock (TemplateLock)
                        {
                            WriteExcel(filename, ds);

                            // Opens the file only when the service returned data. The file is
                            // opened while the lock is still held, so another request cannot
                            // overwrite it between the write and the read.
                            if (ds != null)
                                xls.Open(MapPath(filename));
                        }

                        if (ds != null)
                        {

                            companyBAL = new CompanyBALClient();

                            // Adds every DataTable of the set to the report under its own name.
                            // Tags such as <#Sub.EMP_NO> and named ranges such as __Sub__ find
                            // their data through these names, so the service's table names must
                            // match the ones WriteExcel writes.
                            fr.AddTable(ds);
                            // These values fill single-value tags in the template. The template's
                            // top rows (Excel rows 1 to 5) are kept by WriteExcel and can hold
                            // such tags.
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("MonthAndYear", periodObj.MonthName + " " + periodObj.Year);
                            // The print date is passed as separate unpadded numbers. For example,
                            // the 5th of March gives Days "5" and Months "3".
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            // Groupby1 is always set from the dropdown's display text, which may
                            // be blank. Groupby2 is set only when the second dropdown's text is
                            // not blank.
                            fr.SetValue("Groupby1", ddlGroupby1.SelectedItem.Text.ToString().Trim());
                            if (ddlGroupby2.SelectedItem.Text.ToString().Trim() != "")
                                fr.SetValue("Groupby2", ddlGroupby2.SelectedItem.Text.ToString().Trim());
                            fr.SetValue("QueryString", strQueryString);
                            // An empty session query code is shown as "ALL".
                            fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode : "ALL");
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            fr.SetValue("Month", strMonth);
                            // "P" here is the second condition of the page-break expression that
                            // WriteExcel writes when the GB1 page-break box is ticked.
                            fr.SetValue("PagingGB1", (chkGB1PageBrake.Checked) ? "P" : "");

                            // With no result rows, LastGroup is blank and no last-row lookup is
                            // tried.
                            if (ds.Tables["Result"].Rows.Count > 0)
                            {
                                // Sorts the Result view by GB1 and takes the last row's GB1 as the
                                // final group. The page-break expression leaves out the break for
                                // that group. For example, groups ADMIN, HR and SALES give
                                // LastGroup "SALES".
                                ds.Tables["Result"].DefaultView.Sort = "GB1";
                                fr.SetValue("LastGroup", ds.Tables["Result"].DefaultView[ds.Tables["Result"].Rows.Count - 1]["GB1"].ToString());
                            }
                            else
                                fr.SetValue("LastGroup", "");

                            // Fills the workbook in memory from the template tags. The file on
                            // disk keeps the raw tags for the next run.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            // A null DataSet from the service is reported with the base page's
                            // last database error message.
                            MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                            return null;
                        }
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
                // Out-of-memory is recognised only when the message text contains that type name.
                // Any other exception shows its own message. Every catch path returns null, so
                // ExportReport sends nothing.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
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

        #endregion Create Report

        #region File Format

        /// <summary>
        /// Specify the format of file
        /// </summary>
        public enum ReportFormat
        {
            /// <summary>
            /// The numeric values only pick a branch in ExportReport's switch.
            /// </summary>
            Excel = 1,
            PDF = 2
        }

        #endregion File Format

        #region Export Report

        /// <summary>
        /// Export report in pdf or excel format
        /// </summary>
        /// <param name="reportFormat">ReportFormat</param>
        private void ExportReport(ReportFormat reportFormat)
        {
            // A null result means CreateReport has already put a prompt on the page. The response
            // is then rendered normally instead of being replaced by a file.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Re-fits the height of every row on every sheet after the report has
                            // expanded the bands. The last argument is 1.0.
                            xls.AutofitRowsOnWorkbook(true, true, (float)double.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=PayrollSummaryReport.xls");
                            // The length comes from the finished stream, so it matches the bytes
                            // written by BinaryWrite below.
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            // Sends the value posted in the TokenValue hidden field back as a
                            // fileDownloadToken cookie on the same response as the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End stops the page lifecycle at this point. The client gets
                            // only the file bytes and none of the page markup.
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // PDF pages are A3 in landscape orientation.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A3_Rotated);
                                // Font mapping is set to replace all workbook fonts during PDF
                                // rendering.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // FlexCel sheet indexes start at 1, so this is the first sheet.
                                // ExportSheet below writes only the active sheet.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=PayrollSummaryReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        #endregion Export Report

        #region Load Data

        private DataSet LoadData()
        {
            // A new service client is created for each call. The shared objects passed to it come
            // from GetValue, and the access token comes from Page_Load.
            ReportBALClient BAL = new ReportBALClient();
            DataSet ds = new DataSet();

            ds = BAL.LoadTMSPayrollReport(periodObj, cycleObj, reportUtilObj, queryObj, accesstoken);

            return ds;
        }

        #endregion Load Data

        #region Get Company Name

        /// <summary>
        /// Reads the company name from the CompanyTable that the adapter fills on the base page's
        /// connection. Only the first row's COMPANY value is used, trimmed.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string sCoyName = string.Empty;

            Adapters.CompanynameAdapter AD = new Adapters.CompanynameAdapter();
            bool bRec = AD.OpenTableCompanyProfile(ref base.DbConn, false, "CompanyTable");

            // When the adapter reports no record, the method returns an empty string at once.
            if (bRec == false)
            {
                return "";
            }
            else
            {
                DataRow rowx = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCoyName = rowx["COMPANY"].ToString().Trim();
            }

            base.CloseDB();

            return sCoyName;
        }

        #endregion Get Company Name

        #region Check If Check Box Is Checked

        /// <summary>
        /// Check everything that to be display in Excel
        /// </summary>
        private void GetValue()
        {
            // Stores every choice as a string ("True" or "False" for checkboxes). Page_Load reads
            // the values back on a later first load and compares them upper-cased with "TRUE". The
            // keys here must match the ones Page_Load reads.
            mycookie.Values["ddlGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlOrderBy"] = ddlOrderBy.SelectedItem.Value.ToString().Trim();
            mycookie.Values["GB1NewPage"] = chkGB1PageBrake.Checked.ToString();
            mycookie.Values["GB1Total"] = chkGB1SubTotal.Checked.ToString();
            mycookie.Values["GB2NewPage"] = chkGB2PageBrake.Checked.ToString();
            mycookie.Values["GB2Total"] = chkGB2SubTotal.Checked.ToString();
            mycookie.Values["chkExcludeZero"] = chkExcludeZero.Checked.ToString();

            // The cookie is marked Secure only when forms authentication requires SSL and this
            // request arrived over HTTPS.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);

            //--- Period ---

            periodObj.Value = ddlPeriod.SelectedItem.Text;

            //--- Cycle  ---

            cycleObj = new Cycle();
            // GetCycle appends to the strCycle field. A new page instance serves each request, so
            // the field starts empty on each export click.
            cycleObj.sCycle = GetCycle();

            //---------------
            reportUtilObj = new ReportUtility();

            // An empty selection calls ClickOnCheckAll(true) before Value is read, so the filter
            // reflects the control's state after that call.
            if (mtsddlCompany.Value.Trim() == "") mtsddlCompany.ClickOnCheckAll(true);
            if (mtsddlDepartment.Value.Trim() == "") mtsddlDepartment.ClickOnCheckAll(true);
            if (mtsddlEmployee.Value.Trim() == "") mtsddlEmployee.ClickOnCheckAll(true);

            // Each selection goes through ToQuotedList. For example, "ALL,C1,C2" becomes
            // "C1','C2".
            reportUtilObj.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtilObj.DepFrom = ToQuotedList(mtsddlDepartment.Value);
            reportUtilObj.EmpFrom = ToQuotedList(mtsddlEmployee.Value);
            // Strips every quote, splits on commas and keeps the first and last entries. For
            // example, "E001','E002','E009" gives "From E001 To E009", and a single E001 gives
            // "From E001 To E001".
            string[] split = reportUtilObj.EmpFrom.ToString().Replace("'", "").Split(new Char[] { ',' });
            strQueryString = "From " + split[0] + " To " + split[(split.Length - 1)];

            reportUtilObj.GroupBy1 = ddlGroupby1.SelectedValue;
            reportUtilObj.GroupBy2 = ddlGroupby2.SelectedValue;

            // When only the second group-by is chosen, it moves to GroupBy1 and GroupBy2 is
            // cleared. As a result, GetGenerateFilename and WriteExcel see a one-level grouping.
            // For example, "" and "DEPT" become "DEPT" and "".
            if (reportUtilObj.GroupBy1.Trim() == "" && reportUtilObj.GroupBy2.Trim() != "")
            {
                reportUtilObj.GroupBy1 = ddlGroupby2.SelectedValue;
                reportUtilObj.GroupBy2 = string.Empty;
            }

            reportUtilObj.OrderBy = ddlOrderBy.SelectedItem.Value.ToString().Trim();
            // "TMS_P" is the same report type used by Page_Load and by the setup saves, so exports
            // and setup refer to the same stored report.
            reportUtilObj.ReportType = "TMS_P";
            // WriteExcel compares this with "D" to choose the two-row-per-employee layout. Any
            // other value gives the one-row layout.
            reportUtilObj.ReportFormat = ddlReportType.SelectedValue.Trim();
            reportUtilObj.PrintZeroPayEmployee = chkExcludeZero.Checked;

            // Rebuilt with the same session sources as in Page_Load. LoadData reads it after this
            // method returns.
            queryObj = new Query();
            queryObj.UQuery = Adapters.EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;

            // Joins the display text of every ticked cycle with "/". For example, two ticked items
            // "End Month" and "Mid Month" give "End Month/Mid Month/" before the trailing slash is
            // cut off below.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }

            // Cuts off only the final slash. With nothing ticked, strMonth stays empty.
            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }

            // Full month replaces whatever was ticked with the fixed list of period names.
            if (ckbFullMonth.Checked == true)
                strMonth = "End Month/Mid Month/Special Period/Bonus Period/Period 1/Period 2/Period 3/Period 4/Period 5";
        }

        #endregion Check If Check Box Is Checked

        /// <summary>
        /// Join the selected values into a quoted list, doubling any quote inside a value
        /// </summary>
        private static string ToQuotedList(string value)
        {
            // Only "ALL," with its trailing comma is removed, and quotes inside a value are
            // doubled. For example, "ALL,C1,O'K" gives "C1','O''K". An empty value gives an empty
            // string, and a lone "ALL" stays as "ALL".
            return string.Join("','", value.Replace("ALL,", "").Split(',').Select(v => v.Replace("'", "''")));
        }

        #region Get Generate File Name

        /// <summary>
        /// Return the file name based on filter(group by)
        /// </summary>
        /// <returns>Return the excel file create</returns>
        private string GetGenerateFilename()
        {
            // Both group-bys set give the two-level template, and only GroupBy1 set gives the
            // one-level template. Anything else, including both blank, gives the ungrouped
            // template. Because of GetValue's promotion, GroupBy2 alone never reaches this point.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                return "../Upload/ReportFlex/PayrollReport_GB2_TMS.xls";
            else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                return "../Upload/ReportFlex/PayrollReport_GB1_TMS.xls";
            else
                return "../Upload/ReportFlex/PayrollReport_TMS.xls";
        }

        #endregion Get Generate File Name

        #region Write Excel

        /// <summary>
        /// Write the data table to excel based on check box that is checked
        /// </summary>
        /// <param name="fileName">Represent the file name</param>
        /// <param name="ds">Represent dataset</param>
        private void WriteExcel(string fileName, DataSet ds)
        {
            //starting row, for the heading
            int row_start = 5;
            //starting row, for the header
            int row_header = 6;
            // Height in rows of the __Main__ band, the block repeated once per GB1 group. It stays
            // 0 when there is no grouping, and then no __Main__ band is created.
            int row_initialize = 0;

            // The __Mid__ band (one copy per GB2 group) always starts at zero-based row 7,
            // directly under the GB1 label row at row_header.
            int row_initialize_Mid = 7;
            // Zero-based first row of the __Sub__ detail band. It is 8, 7 or 6 for two, one or no
            // grouping levels.
            int row_initialize_Sub = 0;
            // Height of the __Sub__ band: 2 rows for format "D" (identity row plus amounts row),
            // otherwise 1.
            int row_initialize_SubCount = 0;

            // Next free column for the Header tags and for the amount columns. col_sub moves only
            // for Result columns other than EMP_NO, EMP_NAME, GB1 and GB2.
            int col_header = 0;
            int col_sub = 0;

            // Zero-based rows of the subtotal, count, grand-total, allowance and bank sections.
            // AssignRows below fills them for the current grouping, subtotal choices and format.
            int row_initialize_SubTotal = 0;
            int row_initialize_GB2Total = 0;
            int row_initialize_GB1Total = 0;

            int row_initialize_GB2Count = 0;
            int row_initialize_GB1Count = 0;

            int row_initialize_GTotal = 0;

            int row_initialize_GB1ALWTitle = 0;

            int row_initialize_GTotalAlwTitle = 0;

            int row_initialize_Bank = 0;

            // Row that receives the page-break tag. It is the last row of the __Main__ band, so
            // the break comes after each group.
            int row_pb = 0;

            // A1-style addresses used in the delete-range tags that remove an allowance summary
            // when its table has no rows.
            string copy_rangeGB1Alw = string.Empty;
            string copy_titleGB1Alw = string.Empty;
            string copy_rangeTotal = string.Empty;
            string copy_titleTotal = string.Empty;

            Workbook workbook = new Workbook();

            // Opens the shared template on disk. This method always runs under TemplateLock from
            // CreateReport, and it saves the changed workbook back to the same path at its end.
            workbook.Open(MapPath(fileName));
            Worksheets sheets = workbook.Worksheets;
            Worksheet sheet1 = sheets[0];
            Cells cells = sheet1.Cells;

            // Deletes zero-based rows 5 to 504 (Excel rows 6 to 505), which removes every band
            // written by earlier runs. The first five Excel rows (the title area) are kept.
            cells.DeleteRows(5, 500, true);

            Aspose.Cells.Range _range;

            #region AssignRows

            // Row layout for two grouping levels. Format "D" adds one row to each position because
            // the detail band has two rows. For example, with both subtotals in format "D": Main
            // covers rows 6 to 18, Mid 7 to 11, Sub 8 to 9, GB2 total 10, GB2 count 11, GB1 total
            // 12, GB1 count 13, allowance title 15, page break 18, grand total 19, grand allowance
            // 22 and bank 26.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                if (chkGB1SubTotal.Checked && chkGB2SubTotal.Checked)
                {
                    row_initialize = (reportUtilObj.ReportFormat == "D") ? 13 : 12;
                    row_initialize_SubTotal = (reportUtilObj.ReportFormat == "D") ? 5 : 4;

                    row_initialize_GB2Total = (reportUtilObj.ReportFormat == "D") ? 10 : 9;
                    row_initialize_GB2Count = (reportUtilObj.ReportFormat == "D") ? 11 : 10;
                    row_initialize_GB1Total = (reportUtilObj.ReportFormat == "D") ? 12 : 11;
                    row_initialize_GB1Count = (reportUtilObj.ReportFormat == "D") ? 13 : 12;

                    row_initialize_GB1ALWTitle = (reportUtilObj.ReportFormat == "D") ? 15 : 14;

                    row_pb = (reportUtilObj.ReportFormat == "D") ? 18 : 17;
                }
                else if (chkGB1SubTotal.Checked || chkGB2SubTotal.Checked)
                {
                    row_initialize = (reportUtilObj.ReportFormat == "D") ? 12 : 11;

                    if (chkGB2SubTotal.Checked)
                    {
                        row_initialize_SubTotal = (reportUtilObj.ReportFormat == "D") ? 5 : 4;
                        row_initialize_GB2Total = (reportUtilObj.ReportFormat == "D") ? 10 : 9;
                        row_initialize_GB2Count = (reportUtilObj.ReportFormat == "D") ? 11 : 10;
                        row_initialize_GB1Total = (reportUtilObj.ReportFormat == "D") ? 12 : 11;
                        row_initialize_GB1Count = (reportUtilObj.ReportFormat == "D") ? 13 : 12;
                    }
                    else
                    {
                        row_initialize_SubTotal = (reportUtilObj.ReportFormat == "D") ? 4 : 3;
                        row_initialize_GB2Count = (reportUtilObj.ReportFormat == "D") ? 10 : 9;
                        row_initialize_GB1Total = (reportUtilObj.ReportFormat == "D") ? 11 : 10;
                        row_initialize_GB1Count = (reportUtilObj.ReportFormat == "D") ? 12 : 11;
                    }

                    row_initialize_GB1ALWTitle = (reportUtilObj.ReportFormat == "D") ? 15 : 14;

                    row_pb = (reportUtilObj.ReportFormat == "D") ? 17 : 16;
                }
                else
                {
                    // With neither subtotal ticked, Main is 11 or 10 rows. Every section row below
                    // the Mid band is one lower than in the GB2-subtotal case.
                    row_initialize = (reportUtilObj.ReportFormat == "D") ? 11 : 10;

                    row_initialize_SubTotal = (reportUtilObj.ReportFormat == "D") ? 4 : 3;

                    row_initialize_GB2Count = (reportUtilObj.ReportFormat == "D") ? 10 : 9;
                    row_initialize_GB1Total = (reportUtilObj.ReportFormat == "D") ? 11 : 10;
                    row_initialize_GB1Count = (reportUtilObj.ReportFormat == "D") ? 12 : 11;
                    row_initialize_GB1ALWTitle = (reportUtilObj.ReportFormat == "D") ? 14 : 13;

                    row_pb = (reportUtilObj.ReportFormat == "D") ? 16 : 15;
                }

                // The detail band starts under the GB2 label row (row 7), and the grand sections
                // follow the Main band.
                row_initialize_Sub = 8;
                row_initialize_SubCount = (reportUtilObj.ReportFormat == "D") ? 2 : 1;

                row_initialize_GTotal = (reportUtilObj.ReportFormat == "D") ? 19 : 18;

                row_initialize_GTotalAlwTitle = (reportUtilObj.ReportFormat == "D") ? 22 : 21;

                row_initialize_Bank = (reportUtilObj.ReportFormat == "D") ? 26 : 25;

                copy_rangeGB1Alw = "A15";
                copy_titleGB1Alw = "D18";
                copy_rangeTotal = "A22";
                copy_titleTotal = "D25";
            }
            else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                // One-level grouping: Main covers rows 6 to 15 in format "D" (6 to 14 otherwise),
                // with the detail at row 7 right under the GB1 label. There is no Mid band and no
                // GB2 rows.
                row_initialize = (reportUtilObj.ReportFormat == "D") ? 10 : 9;

                row_initialize_Sub = 7;
                row_initialize_SubCount = (reportUtilObj.ReportFormat == "D") ? 2 : 1;

                row_initialize_GB1Total = (reportUtilObj.ReportFormat == "D") ? 9 : 8;
                row_initialize_GB1Count = (reportUtilObj.ReportFormat == "D") ? 10 : 9;

                row_initialize_GB1ALWTitle = (reportUtilObj.ReportFormat == "D") ? 12 : 11;

                row_initialize_GTotal = (reportUtilObj.ReportFormat == "D") ? 16 : 15;

                row_initialize_GTotalAlwTitle = (reportUtilObj.ReportFormat == "D") ? 19 : 18;

                row_initialize_Bank = (reportUtilObj.ReportFormat == "D") ? 23 : 22;

                copy_rangeGB1Alw = "A12";
                copy_titleGB1Alw = "D15";
                copy_rangeTotal = "A19";
                copy_titleTotal = "D22";

                row_pb = (reportUtilObj.ReportFormat == "D") ? 15 : 14;
            }
            else
            {
                // No grouping: no Main or Mid band, so the detail band starts at row 6 and the
                // totals, allowance and bank sections follow directly. The GB1 allowance addresses
                // stay empty because that section is not written.
                row_initialize_Sub = 6;
                row_initialize_SubCount = (reportUtilObj.ReportFormat == "D") ? 2 : 1;

                row_initialize_GB1Total = (reportUtilObj.ReportFormat == "D") ? 8 : 7;
                row_initialize_GB1Count = (reportUtilObj.ReportFormat == "D") ? 9 : 8;

                row_initialize_GTotal = (reportUtilObj.ReportFormat == "D") ? 11 : 10;
                row_initialize_GTotalAlwTitle = (reportUtilObj.ReportFormat == "D") ? 14 : 13;
                row_initialize_Bank = (reportUtilObj.ReportFormat == "D") ? 18 : 17;

                copy_rangeTotal = "A14";
                copy_titleTotal = "D17";
            }

            #endregion AssignRows

            // Repeats Excel rows 1 to 6 (the title area plus the column-heading row written below)
            // at the top of every printed page.
            sheet1.PageSetup.PrintTitleRows = "$1:$6";

            // The template's J1 style is copied once and applied to every amount cell below, so
            // the look of numbers is set in the template, not in this code.
            Aspose.Cells.Style sty = cells["J1"].GetStyle();

            #region Title

            // This is one row starting at column 0, and FlexCel repeats it once per Header column.
            // Index 5 is the sixth Excel row, the same row given height 28 below.
            _range = sheet1.Cells.CreateRange(row_start, 0, 1, ds.Tables["Header"].Columns.Count);
            _range.Name = "__Header__";

            // Writes one <#Header.column> tag per Header column, left to right from column 0, so
            // the Header table's column order decides the heading layout.
            for (int c = 0; c < ds.Tables["Header"].Columns.Count; c++)
            {
                cells[row_start, col_header].PutValue("<#Header." + ds.Tables["Header"].Columns[c].ToString().Trim() + ">", true);
                cells[row_start, col_header].Style.HorizontalAlignment = TextAlignmentType.Right;
                cells[row_start, col_header].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                cells[row_start, col_header].Style.IsTextWrapped = true;
                cells[row_start, col_header].Style.Font.IsBold = true;
                // Sets the heading row to 28 points. The call repeats on each pass with the same
                // value.
                sheet1.Cells.SetRowHeight(5, 28);
                col_header++;
            }

            #endregion Title

            #region Header
            // The __Main__ band is created only when there is at least one grouping level. It
            // spans the full Result width and row_initialize rows from row 6.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) || !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                _range = sheet1.Cells.CreateRange(row_header, 0, row_initialize, ds.Tables["Result"].Columns.Count);
                _range.Name = "__Main__";
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                // The GB1 group label sits in column A of the band's first row and comes from the
                // Main table.
                cells[row_header, 0].PutValue("<#Main.GB1>", true);
                cells[row_header, 0].Style.Font.IsBold = true;
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                // The GB2 label sits one row lower, on the first row of the Mid band.
                cells[row_header + 1, 0].PutValue("<#Mid.GB2>", true);
                cells[row_header + 1, 0].Style.Font.IsBold = true;
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                // Nested inside __Main__, so FlexCel repeats it for each GB2 group within each GB1
                // group. Its height is row_initialize_SubTotal.
                _range = sheet1.Cells.CreateRange(row_initialize_Mid, 0, row_initialize_SubTotal, ds.Tables["Result"].Columns.Count);
                _range.Name = "__Mid__";
            }

            // The detail band is always created. FlexCel repeats its one or two rows for each Sub
            // row inside the enclosing band.
            _range = sheet1.Cells.CreateRange(row_initialize_Sub, 0, row_initialize_SubCount, ds.Tables["Result"].Columns.Count);
            _range.Name = "__Sub__";
            #endregion Header

            // Every Result column except the four key columns gets one output column in order. For
            // example, columns EMP_NO, EMP_NAME, GB1, GB2, BASIC, OTAMT put BASIC at column 0 and
            // OTAMT at column 1.
            for (int j = 0; j < ds.Tables["Result"].Columns.Count; j++)
            {
                if (ds.Tables["Result"].Columns[j].ToString().Trim() == "EMP_NO" ||
                    ds.Tables["Result"].Columns[j].ToString().Trim() == "EMP_NAME" ||
                    ds.Tables["Result"].Columns[j].ToString().Trim() == "GB1" ||
                    ds.Tables["Result"].Columns[j].ToString().Trim() == "GB2")
                {
                    continue;
                }
                else
                {
                    // In format "D", employee number and name go on the band's first row and the
                    // amounts on the second row. The identity cells are rewritten with the same
                    // tags on each pass.
                    if (reportUtilObj.ReportFormat == "D")
                    {
                        cells[row_initialize_Sub, 0].PutValue("<#Sub.EMP_NO>", true);
                        cells[row_initialize_Sub, 1].PutValue("<#Sub.EMP_NAME>", true);
                        cells[row_initialize_Sub + 1, col_sub].PutValue("<#Sub." + ds.Tables["Result"].Columns[j].ToString().Trim() + ">", true);
                        cells[row_initialize_Sub + 1, col_sub].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[row_initialize_Sub + 1, col_sub].SetStyle(sty);
                    }
                    else
                    {
                        // In the one-row layout, only the amount tags are written, on the band's
                        // single row.
                        cells[row_initialize_Sub, col_sub].PutValue("<#Sub." + ds.Tables["Result"].Columns[j].ToString().Trim() + ">", true);
                        cells[row_initialize_Sub, col_sub].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[row_initialize_Sub, col_sub].SetStyle(sty);
                    }

                    // With both levels and the GB2 subtotal, the GB2 total row sums the Sub values
                    // of each Mid copy. The GB1 total row then takes ready values from the
                    // separate GB1Total table through its own one-row band.
                    if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2) && (chkGB2SubTotal.Checked && !string.IsNullOrEmpty(reportUtilObj.GroupBy2)))
                    {
                        // Aggregate sums the named Sub column over the Sub rows of the enclosing
                        // band, giving one total per group.
                        cells[row_initialize_GB2Total, col_sub].PutValue("<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[j].ToString().Trim() + ")>", true);
                        cells[row_initialize_GB2Total, col_sub].SetStyle(sty);
                        cells[row_initialize_GB2Total, col_sub].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[row_initialize_GB2Total, col_sub].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

                        _range = sheet1.Cells.CreateRange(row_initialize_GB1Total, 0, 1, ds.Tables["Result"].Columns.Count);
                        _range.Name = "__GB1Total__";

                        cells[row_initialize_GB1Total, col_sub].PutValue("<#GB1Total." + ds.Tables["Result"].Columns[j].ToString().Trim() + ">", true);
                        cells[row_initialize_GB1Total, col_sub].SetStyle(sty);
                        cells[row_initialize_GB1Total, col_sub].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[row_initialize_GB1Total, col_sub].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    }
                    else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && chkGB1SubTotal.Checked)
                    {
                        cells[row_initialize_GB1Total, col_sub].PutValue("<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[j].ToString().Trim() + ")>", true);
                        cells[row_initialize_GB1Total, col_sub].SetStyle(sty);
                        cells[row_initialize_GB1Total, col_sub].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[row_initialize_GB1Total, col_sub].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    }

                    // With no grouping, the GB1 subtotal box puts a single sum of each column over
                    // all Sub rows at row_initialize_GB1Total.
                    if (string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2) && chkGB1SubTotal.Checked)
                    {
                        cells[row_initialize_GB1Total, col_sub].PutValue("<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[j].ToString().Trim() + ")>", true);
                        cells[row_initialize_GB1Total, col_sub].SetStyle(sty);
                        cells[row_initialize_GB1Total, col_sub].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[row_initialize_GB1Total, col_sub].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    }

                    if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                    {
                        // One-cell band filled from the GB2Count table, giving the employee count
                        // per GB2 group.
                        _range = sheet1.Cells.CreateRange(row_initialize_GB2Count, 0, 1, 1);
                        _range.Name = "__GB2Count__";

                        cells[row_initialize_GB2Count, 0].PutValue("Total Employee : <#GB2Count.Total>", true);
                        cells[row_initialize_GB2Count, 0].Style.Font.IsBold = true;
                    }

                    if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
                    {
                        // One-cell band filled from the GB1Count table, giving the employee count
                        // per GB1 group.
                        _range = sheet1.Cells.CreateRange(row_initialize_GB1Count, 0, 1, 1);
                        _range.Name = "__GB1Count__";

                        cells[row_initialize_GB1Count, 0].PutValue("Total Employee : <#GB1Count.Total>", true);
                        cells[row_initialize_GB1Count, 0].Style.Font.IsBold = true;
                    }

                    if (string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                    {
                        // Without grouping there is no count table, so the count comes from the
                        // number of rows in Sub.
                        cells[row_initialize_GB1Count, 0].PutValue("Total Employee : <#Sub.#RowCount>", true);
                        cells[row_initialize_GB1Count, 0].Style.Font.IsBold = true;
                    }

                    // The grand-total band is one row wide across the GTotal table's columns. Each
                    // amount is placed in the same column as its detail value, so the totals line
                    // up under the details.
                    _range = sheet1.Cells.CreateRange(row_initialize_GTotal, 0, 1, ds.Tables["GTotal"].Columns.Count);
                    _range.Name = "__GTotal__";

                    cells[row_initialize_GTotal, col_sub].PutValue("<#GTotal." + ds.Tables["Result"].Columns[j].ToString().Trim() + ">", true);
                    cells[row_initialize_GTotal, col_sub].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells[row_initialize_GTotal, col_sub].SetStyle(sty);
                    cells[row_initialize_GTotal, col_sub].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    // Thin top border and double bottom border mark the grand-total row.
                    cells[row_initialize_GTotal, col_sub].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;

                    //Total Employee
                    _range = sheet1.Cells.CreateRange(row_initialize_GTotal + 1, 0, 1, 1);
                    // The total employee count from the TotalEmp table goes in column A on the row
                    // after the grand total.
                    _range.Name = "__TotalEmp__";

                    cells[row_initialize_GTotal + 1, 0].PutValue("Total Employee : <#TotalEmp.Total>", true);
                    cells[row_initialize_GTotal + 1, 0].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cells[row_initialize_GTotal + 1, 0].Style.Font.IsBold = true;

                    col_sub++;
                }
            }

            // Per-group allowance summary: a 3-row title band (title, detail, sum) holding a 1-row
            // __GB1ALW__ band. The detail band repeats per GB1ALW row, with PAYCODE in column A
            // and Total in column D.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                _range = sheet1.Cells.CreateRange(row_initialize_GB1ALWTitle, 0, 3, ds.Tables["GB1ALW"].Columns.Count);
                _range.Name = "__GB1ALWTitle__";

                _range = sheet1.Cells.CreateRange(row_initialize_GB1ALWTitle + 1, 0, 1, ds.Tables["GB1ALW"].Columns.Count);
                _range.Name = "__GB1ALW__";

                cells[row_initialize_GB1ALWTitle, 0].PutValue("<#GB1ALWTitle.Title>", true);
                cells[row_initialize_GB1ALWTitle, 0].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                cells[row_initialize_GB1ALWTitle, 0].Style.Font.IsBold = true;
                cells[row_initialize_GB1ALWTitle + 1, 0].PutValue("<#GB1ALW.PAYCODE>", true);
                cells[row_initialize_GB1ALWTitle + 1, 3].PutValue("<#GB1ALW.Total>", true);
                cells[row_initialize_GB1ALWTitle + 1, 3].SetStyle(sty);

                // Sums the group's allowance totals under the list in column D.
                cells[row_initialize_GB1ALWTitle + 2, 3].PutValue("<#Aggregate(sum;GB1ALW.Total)>", true);
                cells[row_initialize_GB1ALWTitle + 2, 3].SetStyle(sty);
                cells[row_initialize_GB1ALWTitle + 2, 3].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

                // When the group has no GB1ALW rows, this tag deletes the cells between the two
                // stored addresses, so no empty summary block is left behind.
                cells[row_initialize_GB1ALWTitle + 2, 1].PutValue("<#if(<#GB1ALW.#RowCount> = 0;<#delete range(" + copy_rangeGB1Alw + ":" + copy_titleGB1Alw + ";__)>;)>", true);
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) || !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                // Written only when the GB1 page-break box is ticked. It outputs a blank for the
                // group equal to LastGroup and a page break for all others. For example, with
                // ADMIN, HR and SALES, breaks follow ADMIN and HR only. When unticked, the cell
                // gets an empty string and no break tag.
                cells[row_pb, 0].PutValue(chkGB1PageBrake.Checked ? "<#if(AND(trim(<#LastGroup>) = trim(<#Main.GB1>),trim(<#PagingGB1>)=\"P\");\" \";<#page break>;)>" : "", true);
            }

            // Grand allowance summary over all employees: a 3-row title band with a 1-row detail
            // band, two columns wider than the GTotalAlw table. Its totals sit in column E.
            _range = sheet1.Cells.CreateRange(row_initialize_GTotalAlwTitle, 0, 3, ds.Tables["GTotalAlw"].Columns.Count + 2);
            _range.Name = "__GTotalAlwTitle__";

            _range = sheet1.Cells.CreateRange(row_initialize_GTotalAlwTitle + 1, 0, 1, ds.Tables["GTotalAlw"].Columns.Count + 2);
            _range.Name = "__GTotalAlw__";

            cells[row_initialize_GTotalAlwTitle, 0].PutValue("<#GTotalAlwTitle.Title>", true);
            cells[row_initialize_GTotalAlwTitle, 0].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            cells[row_initialize_GTotalAlwTitle, 0].Style.Font.IsBold = true;
            cells[row_initialize_GTotalAlwTitle + 1, 0].PutValue("<#GTotalAlw.PAYCODE>", true);
            cells[row_initialize_GTotalAlwTitle + 1, 4].PutValue("<#GTotalAlw.Total>", true);
            cells[row_initialize_GTotalAlwTitle + 1, 4].SetStyle(sty);

            cells[row_initialize_GTotalAlwTitle + 2, 4].PutValue("<#Aggregate(sum;GTotalAlw.Total)>", true);
            cells[row_initialize_GTotalAlwTitle + 2, 4].SetStyle(sty);
            cells[row_initialize_GTotalAlwTitle + 2, 4].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

            // Removes the grand allowance block when GTotalAlw has no rows, in the same way as the
            // per-group block above.
            cells[row_initialize_GTotalAlwTitle + 2, 1].PutValue("<#if(<#GTotalAlw.#RowCount> = 0;<#delete range(" + copy_rangeTotal + ":" + copy_titleTotal + ";__)>;)>", true);

            // Three fixed rows: labels in column A and the Bank table's Positive, Negative and
            // Total values in column E.
            _range = sheet1.Cells.CreateRange(row_initialize_Bank, 0, 3, ds.Tables["Bank"].Columns.Count + 1);
            _range.Name = "__Bank__";

            cells[row_initialize_Bank, 0].PutValue("Payment By Bank/Cheque/Cash", true);
            cells[row_initialize_Bank + 1, 0].PutValue("Negative Payment", true);
            cells[row_initialize_Bank + 2, 0].PutValue("Total Payment", true);

            cells[row_initialize_Bank, 4].PutValue("<#Bank.Positive>", true);
            cells[row_initialize_Bank, 4].SetStyle(sty);
            cells[row_initialize_Bank + 1, 4].PutValue("<#Bank.Negative>", true);
            cells[row_initialize_Bank + 1, 4].SetStyle(sty);
            cells[row_initialize_Bank + 2, 4].PutValue("<#Bank.Total>", true);
            cells[row_initialize_Bank + 2, 4].SetStyle(sty);
            cells[row_initialize_Bank + 2, 4].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

            cells[row_initialize_Bank, 0].Style.Font.IsBold = true;
            cells[row_initialize_Bank + 1, 0].Style.Font.IsBold = true;
            cells[row_initialize_Bank + 2, 0].Style.Font.IsBold = true;

            //-------------

            workbook.Save(MapPath(fileName));
        }

        #endregion Write Excel
        #endregion Return Report

        #region Retreive Data

        #region Bind Period

        /// <summary>
        /// Fills the period dropdown from the service using periodObj, so Page_Load must have
        /// created periodObj first.
        /// </summary>
        protected void BindPeriod()
        {
            DataSet ds = new DataSet();

            periodBAL = new PeriodBALClient();
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);

            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            // Selects the login period after binding. The login period has to be one of the bound
            // PERIOD values for the selection to apply.
            ddlPeriod.SelectedValue = LoginSession.Period;
        }

        #endregion Bind Period

        #region Bind Company

        /// <summary>
        /// Binds the company multi-select for the session's country and profile. With no rows
        /// returned, the control is left unbound.
        /// </summary>
        private void BindCompany()
        {
            profileObj = new Profile();
            profileObj.Country.Name = EPayrollSession.Country;
            profileObj.Code = EPayrollSession.sProfileID;

            companyBAL = new CompanyBALClient();
            DataTable dt = companyBAL.LoadCompanyCodeAndNameByCountryAndProfileCode(profileObj, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Adds a computed column "description [code]" from the first two columns. For
                // example, "Head Office" and "HQ" give "Head Office [HQ]".
                DataColumn expr = dt.Columns.Add("DESC_CODE");
                expr.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                // Sorts the view by description so the list reads alphabetically.
                dt.DefaultView.Sort = (dt.Columns[1].ColumnName) + " ASC";

                // The selection is cleared before binding, so on first load no company is ticked
                // until the user chooses or GetValue calls ClickOnCheckAll(true).
                mtsddlCompany.ClickOnCheckAll(false);
                mtsddlCompany.TextFieldName = "DESC_CODE";
                mtsddlCompany.ValueFieldName = "COMPANYCODE";
                mtsddlCompany.DataBind(dt);
            }
        }

        #endregion Bind Company

        #region Bind Department

        /// <summary>
        /// Binds only active codes of category "DEP", with the same "description [code]" display
        /// column and the same description sort as companies.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new CodeBALClient();
            DataTable dt = new DataTable();

            codeObj = new Code();
            codeObj.IsActive = 1;
            codeObj.Category.Code = "DEP";

            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(codeObj, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn expr = dt.Columns.Add("DESC_CODE");
                expr.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                dt.DefaultView.Sort = (dt.Columns[1].ColumnName) + " ASC";

                mtsddlDepartment.ClickOnCheckAll(false);
                mtsddlDepartment.TextFieldName = "DESC_CODE";
                mtsddlDepartment.ValueFieldName = "CODE";
                mtsddlDepartment.DataBind(dt);
            }
        }

        #endregion Bind Department

        #region Bind Employee

        /// <summary>
        /// Loads employees through queryObj and periodObj, so Page_Load must set both first. Text
        /// is "name [EMP_NO]" and the value is EMP_NO.
        /// </summary>
        private void BindEmployee()
        {
            Employee obj = new Employee();
            EmployeeService.EmployeeBALClient empBAL = new EmployeeService.EmployeeBALClient();
            DataSet ds = new DataSet();

            Employee criteriaObj = new Employee();

            criteriaObj.colval = "EMP_NO";
            criteriaObj.coltext = "EMP_NO";

            DataTable dt = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, periodObj, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn expr = dt.Columns.Add("NAME_CODE");
                expr.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                dt.DefaultView.Sort = (dt.Columns[1].ColumnName) + " ASC";

                mtsddlEmployee.ClickOnCheckAll(false);
                mtsddlEmployee.TextFieldName = "NAME_CODE";
                mtsddlEmployee.ValueFieldName = "EMP_NO";
                mtsddlEmployee.DataBind(dt);
            }
        }

        #endregion Bind Employee

        #region Bind Group By

        /// <summary>
        /// Insert data into dropdown Group By 1 & Group By 2
        /// </summary>
        private void BindGroupby()
        {
            // Both group-by dropdowns are bound to the same service table of Desc and Value pairs.
            ReportBAL = new ReportBALClient();
            DataSet dsReport = new DataSet();

            dsReport = ReportBAL.LoadGroupType(accesstoken);

            ddlGroupby1.DataTextField = "Desc";
            ddlGroupby1.DataValueField = "Value";
            ddlGroupby1.DataSource = dsReport.Tables[0];
            // The indexes are applied to the service rows during DataBind, before the blank
            // entries are inserted at the top.
            ddlGroupby1.SelectedIndex = 4;
            ddlGroupby1.DataBind();

            ddlGroupby2.DataTextField = "Desc";
            ddlGroupby2.DataValueField = "Value";
            ddlGroupby2.DataSource = dsReport.Tables[0];
            ddlGroupby2.SelectedIndex = 0;
            ddlGroupby2.DataBind();

            // The blank entry has the value "", which GetValue and GetGenerateFilename treat as no
            // grouping at that level.
            ddlGroupby1.Items.Insert(0, new ListItem("", ""));
            ddlGroupby2.Items.Insert(0, new ListItem("", ""));
        }

        #endregion Bind Group By

        #region Check the user cycle automatically

        /// <summary>
        /// Method to select user period
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string strCycle;

            // Reads the login cycle from the LoginToken in session. This runs only on first load.
            strCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                // Ticks each item whose value equals the login cycle. Its text, and the text of
                // any item already ticked, is added to strMonth for display.
                if (ckbCycle1.Items[i].Value == strCycle) ckbCycle1.Items[i].Selected = true;
                if (ckbCycle1.Items[i].Selected) strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == strCycle) ckbCycle2.Items[i].Selected = true;
                if (ckbCycle2.Items[i].Selected) strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
            }

            // Cuts off the trailing slash, as GetValue does.
            if (strMonth.Length > 0) strMonth = strMonth.Substring(0, strMonth.Length - 1);

            if (ckbFullMonth.Checked == true)
                strMonth = "End Month/Mid Month/Special Period/Bonus Period/Period 1/Period 2/Period 3/Period 4/Period 5";
        }

        #endregion Check the user cycle automatically

        #region Check the user cycle

        /// <summary>
        /// Display the code that after check the checkbox
        /// </summary>
        /// <returns>Return code of the selected item</returns>
        private string GetCycle()
        {
            // Builds the quoted cycle list from every ticked item in both lists. For example,
            // values E and M give "E','M','", and cutting the last three characters leaves
            // "E','M".
            string sCode = "";

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCode = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += sCode;
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sCode = ckbCycle2.Items[i].Value.ToString() + "','";
                    strCycle += sCode;
                }
            }

            // Only cuts when longer than the 3-character separator. With nothing ticked, the
            // result stays "".
            if (strCycle.Length > 3)
                strCycle = strCycle.Substring(0, strCycle.Length - 3);

            // Full month replaces the result with the fixed list of all cycle codes, matching the
            // fixed period names that GetValue puts in strMonth.
            if (ckbFullMonth.Checked == true)
                strCycle = "E','M','S','B','1','2','3','4','5";

            return strCycle;
        }

        #endregion Check the user cycle

        #endregion Retreive Data

        #region Check Box Full Month

        /// <summary>
        /// Full month ticks every item in both lists and disables them; unticking clears every item
        /// and enables them again. GetCycle and GetValue also check ckbFullMonth, so the fixed
        /// lists win even if the items were changed some other way.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked == true)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++) ckbCycle1.Items[i].Selected = true;
                for (int i = 0; i < ckbCycle2.Items.Count; i++) ckbCycle2.Items[i].Selected = true;
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++) ckbCycle1.Items[i].Selected = false;
                for (int i = 0; i < ckbCycle2.Items.Count; i++) ckbCycle2.Items[i].Selected = false;
                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        #endregion Check Box Full Month

        #region Exception

        /// <summary>
        /// Check that the two group by fields are not the same
        /// </summary>
        /// <returns>False if both group by fields are the same</returns>
        private bool Check()
        {
            // Runs after GetValue, so the comparison sees trimmed values after the second group-by
            // may have been moved to the first. In that case GroupBy2 is empty and this check
            // passes.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2) && reportUtilObj.GroupBy1.ToString().Trim() == reportUtilObj.GroupBy2.ToString().Trim())
            {
                // Registers a client alert and returns false, so the export handler streams
                // nothing.
                Page.ClientScript.RegisterStartupScript(GetType(), "Script",
                                    "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                return false;
            }

            return true;
        }

        #endregion Exception

        #region Button

        #region Export to PDF

        /// <summary>
        /// Export button function to PDF
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            // GetValue must come before Check and ExportReport because both read the reportUtilObj
            // it fills.
            GetValue();

            if (Check()) ExportReport(ReportFormat.PDF);
        }

        #endregion Export to PDF

        #region Export to Excel

        /// <summary>
        /// Export button function to Excel
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            GetValue();

            if (Check()) ExportReport(ReportFormat.Excel);
        }

        #endregion Export to Excel

        /// <summary>
        /// Service clients created with each page instance and used by the setup grid methods.
        /// </summary>
        private ReportMainBALClient rmBAL = new ReportMainBALClient();
        private ReportDetailBALClient rdBAL = new ReportDetailBALClient();
        /// <summary>
        /// listObj collects heading rows in SaveHeaderButton. listObj2 collects detail rows in
        /// LoadRecord and SaveRecord. listObj3 holds the headings loaded in every Page_Load, and
        /// its first entry supplies REPORTID when details are generated.
        /// </summary>
        private List<ReportCodeM> listObj = new List<ReportCodeM>();
        private List<ReportCodeM> listObj2 = new List<ReportCodeM>();
        private List<ReportCodeM> listObj3 = new List<ReportCodeM>();
        /// <summary>
        /// Scratch row reused by the save loops. Each loop assigns a new instance before filling
        /// it.
        /// </summary>
        private ReportCodeM obj = new ReportCodeM();
        /// <summary>
        /// Filled by GetValue and passed to the report as the QueryString and Month values.
        /// </summary>
        private string strQueryString = string.Empty;
        private string strMonth = string.Empty;
        /// <summary>
        /// Accumulated by GetCycle within one request and returned as the cycle filter.
        /// </summary>
        protected string strCycle = string.Empty;
        /// <summary>
        /// The name "Cookies_P" must match the name Page_Load reads when restoring choices.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("Cookies_P");

        #region Component

        /// <summary>
        /// Set for each request in Page_Load (access token, period, query, report utility) or in
        /// the bind and export methods. None of them keep values across postbacks.
        /// </summary>
        private AccessToken accesstoken;
        private Code codeObj;
        private PeriodBALClient periodBAL;
        private Period periodObj;
        private Profile profileObj;
        private CompanyBALClient companyBAL;
        private CodeBALClient codeBAL;
        private Query queryObj;
        private ReportBALClient ReportBAL;
        private ReportUtility reportUtilObj;
        private Cycle cycleObj;
        private AllowanceBALClient allowanceBAL;

        /// <summary>
        /// Hold the last heading and detail data loaded from the services. BindGVTitle, AddNewRow
        /// and LoadTitleDDL set LoadHeader; Filter, SaveRecord, BindGVDetails and the row-bound
        /// handler set LoadGeneral.
        /// </summary>
        public DataSet LoadHeader;
        public DataSet LoadGeneral;

        #endregion

        #region Page

        /// <summary>
        /// Runs on every request, postbacks included, before the click handlers, so the token,
        /// periodObj, queryObj, reportUtilObj and listObj3 are always ready for them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            // Clears the tab classes. Page_PreRender then marks one tab as pressed based on
            // hidselect.
            f.Attributes.Add("class", "");
            u.Attributes.Add("class", "");
            ub.Attributes.Add("class", "");

            periodObj = new Period();
            queryObj = new Query();
            periodObj.Value = LoginSession.Period;
            queryObj.UQuery = Adapters.EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;
            reportUtilObj = new ReportUtility();
            reportUtilObj.ReportType = "TMS_P";          
            // Loaded on every request because LoadRecord and BindGVDetails use listObj3, including
            // on postbacks.
            listObj3 = rmBAL.LoadHeading(accesstoken, reportUtilObj);
            if (!IsPostBack)
            {
                 // First-load order matters: the dropdowns and lists are bound before the cookie
                 // restore below sets their SelectedValue. BindGVTitle fills LoadHeader before its
                 // row count is checked.
                 LoadTitleDDL();
                 CheckBoxList_AutoSelect();
                 // "f" makes PreRender highlight the first tab on first load.
                 hidselect.Value = "f";
                 BindPeriod();
                 BindCompany();
                 BindDepartment();
                 BindEmployee();
                 BindGroupby();
                 BindGVTitle();
                 // Keeps the loaded title table in ViewState. AddNewRow overwrites it with the
                 // table that includes the new blank rows.
                 ViewState["dt"] = LoadHeader.Tables[0];
                 // Details are bound only when at least one title exists. Otherwise the user is
                 // asked to enter a title first.
                 if (LoadHeader.Tables[0].Rows.Count > 0)
                 {
                                    BindGVDetails();                                   
                 }
                 else
                 {
                     JqueryMsgBox(Page, false, "Please input content in Title tab.", "Payroll Summary Report Setup", false);                                
                 }
                 // Restores the choices saved by GetValue. Every key is read, so the cookie has to
                 // hold all of them, and each saved value has to exist in its freshly bound
                 // dropdown.
                 if (Request.Cookies["Cookies_P"] != null)
                 {
                     ddlGroupby1.SelectedValue = Request.Cookies["Cookies_P"].Values["ddlGroupby1"];
                     ddlGroupby2.SelectedValue = Request.Cookies["Cookies_P"].Values["ddlGroupby2"];
                     ddlOrderBy.SelectedValue = Request.Cookies["Cookies_P"].Values["ddlOrderBy"];
                     chkGB1PageBrake.Checked = Request.Cookies["Cookies_P"].Values["GB1NewPage"].ToString().ToUpper() == "TRUE" ? true : false;
                     chkGB1SubTotal.Checked = Request.Cookies["Cookies_P"].Values["GB1Total"].ToString().ToUpper() == "TRUE" ? true : false;
                     chkGB2PageBrake.Checked = Request.Cookies["Cookies_P"].Values["GB2NewPage"].ToString().ToUpper() == "TRUE" ? true : false;
                     chkGB2SubTotal.Checked = Request.Cookies["Cookies_P"].Values["GB2Total"].ToString().ToUpper() == "TRUE" ? true : false;
                     chkExcludeZero.Checked = Request.Cookies["Cookies_P"].Values["chkExcludeZero"].ToString().ToUpper() == "TRUE" ? true : false;
                 }
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
         {
            // Runs after the click handlers have rebound the grids, so the access rules apply to
            // the rows that are actually rendered.
            UserAccess();
               
             // Values "f", "u" and "ub" each give the matching anchor the "pressed" class and
             // remove the class from the other two. Any other value leaves all three with the
             // empty class set in Page_Load.
             if (hidselect.Value == "f")
             {
                 hidselect.Value = "f";
                 f.Attributes.Add("class", "pressed");
                 u.Attributes.Remove("class");
                 ub.Attributes.Remove("class");
             }
             else if (hidselect.Value == "u")
             {
                 hidselect.Value = "u";
                 u.Attributes.Add("class", "pressed");
                 f.Attributes.Remove("class");
                 ub.Attributes.Remove("class");
             }
             else if (hidselect.Value == "ub")
             {
                 hidselect.Value = "ub";
                 ub.Attributes.Add("class", "pressed");
                 f.Attributes.Remove("class");
                 u.Attributes.Remove("class");
             }      
        }

        /// <summary>
        /// Sets button and grid-cell enabling from the user's access row for one node of the
        /// session's access table. When no such row exists, or neither right is "T", the controls
        /// keep their markup state.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dvm = new DataView(dt);
                dvm.RowFilter = "NODE_ID = '18030'";
                
                if (dvm != null && dvm.Count > 0)
                {
                    // Both add and delete rights enable every setup button and columns 0 and 2 of
                    // both grids.
                    if (dvm[0]["ALLOW_ADD"].ToString() == "T" && dvm[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnNewQuery.Enabled = true;
                        btnSaveQuery.Enabled = true;
                        btnSaveGeneral.Enabled = true;
                        btnGenerateCode.Enabled = true;
                        btnCancel.Enabled = true;
                        btnDelete.Enabled = true;

                        if (GVDetails.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVDetails.Rows.Count; i++)
                            {
                                GVDetails.Rows[i].Cells[2].Enabled = true;

                                GVDetails.Rows[i].Cells[0].Enabled = true;
                                                               
                            }
                        }

                        if (GVTitle.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVTitle.Rows.Count; i++)
                            {
                                GVTitle.Rows[i].Cells[2].Enabled = true;

                                GVTitle.Rows[i].Cells[0].Enabled = true;
                            }
                        }
                    }
                    else if (dvm[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnNewQuery.Enabled = true;
                        btnSaveQuery.Enabled = true;
                        btnSaveGeneral.Enabled = true;
                        btnGenerateCode.Enabled = true;
                        btnCancel.Enabled = true;

                        btnDelete.Enabled = false;

                        if (GVDetails.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVDetails.Rows.Count; i++)
                            {
                                GVDetails.Rows[i].Cells[2].Enabled = false;
                            }
                        }

                        if (GVTitle.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVTitle.Rows.Count; i++)
                            {
                                GVTitle.Rows[i].Cells[0].Enabled = false;
                            }
                        }
                    }
                    else if (dvm[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnNewQuery.Enabled = false;
                        btnSaveQuery.Enabled = false;
                        btnSaveGeneral.Enabled = false;
                        btnGenerateCode.Enabled = false;
                        btnCancel.Enabled = true;

                        btnDelete.Enabled = true;

                        if (GVDetails.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVDetails.Rows.Count; i++)
                            {
                                GVDetails.Rows[i].Cells[2].Enabled = true;
                            }
                        }

                        if (GVTitle.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVTitle.Rows.Count; i++)
                            {
                                GVTitle.Rows[i].Cells[0].Enabled = true;
                            }
                        }
                    }                    
                }
            }
        }

        #endregion Page

        #region Bind
        /// <summary>
        /// Reloads the titles for report type TMS_P (set in Page_Load) and binds them to GVTitle.
        /// LoadHeader holds the result for callers that check its rows.
        /// </summary>
        private void BindGVTitle()
        {
            LoadHeader = rmBAL.LoadHeadingData(accesstoken, reportUtilObj);
            GVTitle.DataSource = LoadHeader;
            GVTitle.DataBind();
        }

        #endregion

        #region Master
        /// <summary>
        /// Returns the heading text of every ticked title row. A row without the CheckID control
        /// adds a message instead of a title. Used by the delete button and by SaveRecord.
        /// </summary>
        private List<string> getHeading()
        {
            List<string> title = new List<string>();

            foreach (GridViewRow gvrow in GVTitle.Rows)
            {
                CheckBox chb = gvrow.FindControl("CheckID") as CheckBox;
                TextBox tx = gvrow.FindControl("txtHeading") as TextBox;

                if (chb != null)
                {
                    if (chb.Checked)
                    {
                        title.Add(tx.Text);
                    }
                }
                else
                    JqueryMsgBox(Page, false, "Please tick checkbox to remove the record.", "Payroll Summary Report Setup", false);
            }

            return title;
        }

        /// <summary>
        /// Static, so the counter is shared by every user and request in the application domain.
        /// The add button increments it, and save and cancel reset it to 1.
        /// </summary>
        public static int a = 1;

        /// <summary>
        /// Reloads the saved titles and appends a blank rows, so the n-th add click in a row shows
        /// n blank rows. Each new row gets the next SEQUENCE. For example, 3 saved titles and a = 2
        /// give sequences 4 and 5.
        /// </summary>
        private void AddNewRow(int a)
        {
            LoadHeader = rmBAL.LoadHeadingData(accesstoken, reportUtilObj);
            DataTable dtCurrentTable = LoadHeader.Tables[0];

            for (int i = 0; i < a; i++)
            {
                DataRow drCurrentRow = dtCurrentTable.NewRow();
                drCurrentRow["SEQUENCE"] = dtCurrentTable.Rows.Count + 1;
                dtCurrentTable.Rows.Add(drCurrentRow);
            }

            GVTitle.DataSource = dtCurrentTable;
            GVTitle.DataBind();

            // The grid with the blank rows is also kept in ViewState under "dt".
            ViewState["dt"] = dtCurrentTable;
        }
        /// <summary>
        /// Saves every grid title row that has both a sequence and a heading text. Rows are
        /// renumbered 1, 2, 3 in grid order, so the order of GVTitle's rows at this call decides
        /// the stored sequence.
        /// </summary>
        private void SaveHeaderButton()
        {
            try
            {
                int intTitle = 1;
               
                listObj2 = rmBAL.LoadHeading(accesstoken, reportUtilObj);                

                foreach (GridViewRow gvrow in GVTitle.Rows)
                {                 
                    TextBox txtHeading = gvrow.FindControl("txtHeading") as TextBox;
                    Label lblSequence = gvrow.FindControl("lblSequence") as Label;
                    HiddenField hfFieldValue = gvrow.FindControl("hfFieldValue") as HiddenField;

                    obj = new ReportCodeM();

                    if (lblSequence.Text.Trim() != string.Empty && txtHeading.Text.Trim() != string.Empty)
                    {
                        // Reuses the report id of the first stored heading. With no stored
                        // headings the id is 0.
                        if (listObj2.Count > 0)
                        {
                            obj.REPORTID = listObj2[0].REPORTID;
                        }
                        else
                        {
                            obj.REPORTID = 0;
                        }
                       
                        obj.REPORTNAME = "Payroll";
                        obj.REPORTDESCR = "Payroll Summary Report";
                        obj.REPORTYTPE = "TMS_P";
                        obj.USERID = EPayrollSession.sUserId;
                        obj.QUERYSTRING = txtHeading.Text;
                        obj.SEQUENCE = intTitle;
                        intTitle++;
                        listObj.Add(obj);
                    }
                    else
                    {
                        continue;
                    }
                }

                // Compares every pair of collected rows and stops with a message at the first
                // equal SEQUENCE, before anything is inserted.
                for (int i = 0; i < listObj.Count; i++)
                {
                    for (int j = 0; j < listObj.Count; j++)
                    {
                        if (j == i)
                        {
                            continue;
                        }
                        else if (listObj[i].SEQUENCE.Equals(listObj[j].SEQUENCE))
                        {
                            JqueryMsgBox(Page, false, "Duplicate Sequence Number is not allow.", "Payroll Summary Report Setup", false);
                            return;
                        }
                    }
                }

                // Sends every collected title for report type TMS_P in one call.
                rmBAL.InsertHeaderReport(listObj, accesstoken, reportUtilObj);               

                this.btnNewQuery.CommandArgument = "";
                this.hfAddNew.Value = "";
                if (Page.IsValid)
                {
                    this.btnNewQuery.CommandArgument = "";
                    this.hfAddNew.Value = "";
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(Page, false, ex.Message, "Payroll Summary Report", false);
            }
        }
        /// <summary>
        /// Returns an empty table with the title grid's columns. btnSaveQuery_Click fills only
        /// SEQUENCE and QUERYSTRING.
        /// </summary>
        private DataTable CreateEmptyRow()
        {
            DataTable dtCurrentTable = new DataTable();

            dtCurrentTable.Columns.Add("SEQUENCE", typeof(int));
            dtCurrentTable.Columns.Add("QUERYSTRING", typeof(string));
            dtCurrentTable.Columns.Add("OPERATEFLAG", typeof(string));
            dtCurrentTable.Columns.Add("RELTYPE", typeof(string));

            return dtCurrentTable;
        }
        /// <summary>
        /// Deletes each ticked title through the service, matched by its trimmed heading text, then
        /// rebinds the grid and the title dropdown. The success message shows even when nothing was
        /// ticked.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ReportCodeM objX = new ReportCodeM();
            List<string> title = new List<string>();
            title = getHeading();

            for (int i = 0; i < title.Count; i++)
            {
                objX.QUERYSTRING = title[i].ToString().Trim();

                rmBAL.DeleteTitle(objX, accesstoken, reportUtilObj);
            }  
          
            BindGVTitle();
            JqueryMsgBox(Page, false, "Delete Successfully.", "Payroll Summary Report Setup", false);
            LoadTitleDDL();
        }
        /// <summary>
        /// Adds a blank rows, then increments the shared counter, so the next click adds one more.
        /// </summary>
        protected void btnNewQuery2_Click(object sender, EventArgs e)
        {
            AddNewRow(a);
            a++;
        }

        protected void btnSaveQuery_Click(object sender, EventArgs e)
        {
            // Holds the row order sent by Reorder from the client, or null when no reordering
            // happened since the last save.
            string[] sortedIDs = Session["sortedIDs"] as string[];

            DataTable dtCurrentTable = CreateEmptyRow();

            // Copies the current grid rows. Each row's sequence label has to parse as an integer.
            foreach (GridViewRow gvrow in GVTitle.Rows)
            {
                TextBox txtHeading = gvrow.FindControl("txtHeading") as TextBox;
                Label lblSequence = gvrow.FindControl("lblSequence") as Label;

                DataRow drCurrentRow = dtCurrentTable.NewRow();
                drCurrentRow["SEQUENCE"] = Convert.ToInt32(lblSequence.Text);
                drCurrentRow["QUERYSTRING"] = txtHeading.Text.Trim();
                dtCurrentTable.Rows.Add(drCurrentRow);
            }
            DataTable dtNewTable = new DataTable();

            // A reorder is applied only when at least two rows exist. Rows are taken in sortedIDs
            // order by matching SEQUENCE. For example, ["3","1","2"] gives the rows with sequence
            // 3, 1 and 2 in that order.
            if (sortedIDs != null && GVTitle.Rows.Count > 1)
            {
                dtNewTable = dtCurrentTable.Clone();
 
                for (int i = 0; i < sortedIDs.Length; i++)
                {
                    // Each id is placed into a filter expression, so every id has to be numeric
                    // for Select to parse it.
                    DataRow[] selectedRows = dtCurrentTable.Select("SEQUENCE = " + sortedIDs[i]);
                    foreach (DataRow row in selectedRows)
                    {
                        DataRow drCurrentRow = dtNewTable.NewRow();
                        
                        drCurrentRow["SEQUENCE"] = Convert.ToInt32(sortedIDs[i]);
                        drCurrentRow["QUERYSTRING"] = row["QUERYSTRING"];
                        dtNewTable.Rows.Add(drCurrentRow);
                    }
                }
                GVTitle.DataSource = dtNewTable;
            }
            else
                GVTitle.DataSource = dtCurrentTable;

            dvTitle.DataBind();

            // Saves the titles, resets the add counter and the stored order, rebinds the titles,
            // saves the detail header assignments through SaveRecord, and reloads the title
            // dropdown.
            SaveHeaderButton();
            JqueryMsgBox(Page, false, "Save Successfully.", "Payroll Summary Report Setup", false);
            a = 1;
            Session["sortedIDs"] = null;
            BindGVTitle();
            SaveRecord();
            LoadTitleDDL();          
            
        }
        /// <summary>
        /// Drops unsaved blank rows by resetting the counter and rebinding from the service.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            a = 1;
            BindGVTitle();
        }
        /// <summary>
        /// Page method called from client script after rows are dragged. It stores only the new
        /// order in session, for the next save postback.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static void Reorder(string[] sortedIDs, string[] autoid, string[] reportid)
        {
            // Store the new indexes in Session. Values are postbacked along with the form    
            HttpContext.Current.Session["sortedIDs"] = sortedIDs; ;
        }
        protected void GVTitleEmpRowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItemIndex is -1 for header and footer rows, so only data rows get the hover
            // highlight.
            if (e.Row.DataItemIndex != -1)
            {
                e.Row.Attributes.Add("onmouseover", "currentcolor=style.backgroundColor;style.backgroundColor='#fffbd3'");
                e.Row.Attributes.Add("onmouseout", "style.backgroundColor=currentcolor");


            }
        }
        #endregion Master

        #region Detail

        /// <summary>
        /// Binds the title dropdown with a computed Title column that joins table columns 6 and 5
        /// with a hyphen. It also appends a placeholder row whose first column is 0, then sorts the
        /// view by that first column.
        /// </summary>
        private void LoadTitleDDL()
        {
            LoadHeader = rmBAL.LoadHeadingData(accesstoken, reportUtilObj);
            DataColumn expr = LoadHeader.Tables[0].Columns.Add("Title");
            expr.Expression = LoadHeader.Tables[0].Columns[6].ColumnName + "+'-'+" + LoadHeader.Tables[0].Columns[5].ColumnName;

            DataRow row = LoadHeader.Tables[0].Rows.Add(0, "", "", "", "", "", 0, "");         
          
            LoadHeader.Tables[0].DefaultView.Sort = LoadHeader.Tables[0].Columns[0].ColumnName;

            ddlTitle2.DataSource = LoadHeader.Tables[0];
            ddlTitle2.DataBind();
        }

        /// <summary>
        /// Works out which allowance codes are missing from the saved detail setup. It returns that
        /// count, 0 when nothing is saved yet, or -1 when every code is already saved. The code
        /// tables go to ViewState for LoadRecord.
        /// </summary>
        private int Filter()
        {
            int count = 0;

            allowanceBAL = new AllowanceBALClient();
            Allowance BAObj = new Allowance();


            BAObj = new Allowance();
            BAObj.Period.Year = LoginSession.Year;

            DataTable dt = new DataTable();
            // Allowance codes for the login year, one row per code.
            dt = allowanceBAL.LoadUniqueAllowanceCodeByYear(BAObj, accesstoken).Tables[0];

            List<string> listCode = new List<string>();

            listCode = paycode();

            DataTable dtAllow = dt.Clone();

            // Keeps the year's codes that are not in the fixed pay-code list, then appends each
            // fixed code with an empty DESC, so every fixed code appears once.
            foreach (DataRow dr in dt.Rows)
                if (!listCode.Contains(dr["ALLOW_CODE"].ToString().Trim()))
                    dtAllow.ImportRow(dr);

            for (int i = 0; i < listCode.Count; i++)
            {
                DataRow drMySQLTable = dtAllow.NewRow();
                drMySQLTable["ALLOW_CODE"] = listCode[i].ToString().Trim();
                drMySQLTable["DESC"] = "";
                dtAllow.Rows.Add(drMySQLTable);
            }
          
            ViewState["dtAllowCode"] = dtAllow;           

            List<ReportCodeM> title = new List<ReportCodeM>();

            title = rmBAL.LoadHeading(accesstoken, reportUtilObj);              
            LoadGeneral = rdBAL.LoadGeneralData(accesstoken, title);

            DataTable dtCode = new DataTable();

            DataColumn exp = dtCode.Columns.Add("ALLOW_CODE");

            dt.DefaultView.Sort = dtAllow.Columns[0].ColumnName;

            LoadGeneral.Tables[0].DefaultView.Sort = LoadGeneral.Tables[0].Columns[0].ColumnName;

            // With no saved details, count stays 0 and LoadRecord inserts every code in
            // dtAllowCode.
            if (LoadGeneral.Tables[0].Rows.Count > 0)
            {
                // Set difference of codes: for example, dtAllow codes BASIC, OTAMT, ALW1, ALW2
                // against saved BASIC, OTAMT, ALW1 leave ALW2, so count is 1 and only ALW2 goes to
                // dtFilter.
                var queriesAPI = dtAllow.AsEnumerable().Select(r => r.Field<string>("ALLOW_CODE"))
                                 .Except(from dtPeople1 in LoadGeneral.Tables[0].AsEnumerable().Select(r => r.Field<string>("ALLOW_CODE"))
                                         select dtPeople1);

                string[] strAry = queriesAPI.ToArray();

                if (strAry.Length != 0)
                {
                    var resultx1 = from row in dtAllow.AsEnumerable()
                                   join ALLOW_CODE in strAry
                                   on row.Field<string>("ALLOW_CODE")
                                       equals ALLOW_CODE
                                   select row;

                    DataTable tbl1 = resultx1.CopyToDataTable();

                    count = tbl1.Rows.Count;

                    ViewState["dtFilter"] = tbl1;
                }

                else
                {
                    // Nothing is missing, so dtAllowCode becomes the saved detail table and -1
                    // tells LoadRecord to insert nothing.
                    ViewState["dtAllowCode"] = LoadGeneral.Tables[0];
                    count = -1;
                }
            }

            return count;
        }

        /// <summary>
        /// Fixed pay codes listed in every setup: BASIC plus either the MALAYSIA set or, for any
        /// other country, the other set, followed by the shared codes.
        /// </summary>
        private List<string> paycode()
        {
            List<string> code = new List<string>();

            code.Add("BASIC");

            if (EPayrollSession.Country == "MALAYSIA")
            {
                code.Add("EPFEE");
                code.Add("EPFER");
                code.Add("HRD");
            }
            else
            {
                code.Add("CPFEE");
                code.Add("CPFER");
                code.Add("FWL");
                code.Add("SDF");
                code.Add("MSO");
            }

            code.Add("OTAMT");
            code.Add("SHIFTAMT");
            code.Add("ABSENT_AMT");
            code.Add("TOTAL_NPL");
            code.Add("RESTAMT");
            code.Add("GROSS WAGE");
            code.Add("NETT WAGE");
            code.Add("NEW_SALARY");

            return code;
        }

        /// <summary>
        /// Inserts detail rows according to Filter's count: only the missing codes when positive,
        /// every code when 0, nothing when -1. REPORTID comes from the first heading in listObj3,
        /// so at least one heading has to exist.
        /// </summary>
        private void LoadRecord()
        {
            DataTable dt = new DataTable();
            DataTable dtAC = new DataTable();

            int count = Filter();

            dt = (DataTable)ViewState["dtFilter"];
            dtAC = (DataTable)ViewState["dtAllowCode"];

            try
            {
                ReportCodeM obj;

                if (count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        obj = new ReportCodeM();
                        obj.COLUMNNAME = dr["ALLOW_CODE"].ToString().Trim();
                        obj.REPORTYTPE = reportUtilObj.ReportType;
                        obj.FIELDID = "";
                        obj.USERID = EPayrollSession.sUserId;
                        obj.HEADER = "";
                        obj.REPORTID = listObj3[0].REPORTID;
                        listObj2.Add(obj);
                    }
                }
                else if (count == 0)
                {                   
                    foreach (DataRow dr in dtAC.Rows)
                    {
                        obj = new ReportCodeM();
                        obj.COLUMNNAME = dr["ALLOW_CODE"].ToString().Trim();
                        obj.REPORTYTPE = reportUtilObj.ReportType;
                        obj.REPORTID = listObj3[0].REPORTID;
                        obj.USERID = EPayrollSession.sUserId;

                        // Copies FieldId and HEADER only when the table has more than three
                        // columns, which is the shape of the saved detail table. The
                        // allowance-code table gets blanks.
                        if (dtAC.Columns.Count > 3)
                        {
                            obj.FIELDID = dr["FieldId"].ToString().Trim();
                            obj.HEADER = dr["HEADER"].ToString().Trim();
                        }
                        else
                        {
                            obj.FIELDID = "";
                            obj.HEADER = "";
                        }
                        listObj2.Add(obj);
                    }             
                }

                if (count != -1)
                    rdBAL.InsertGeneralReport(listObj2, accesstoken);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Binds the saved detail rows for the headings in listObj3, sorted by FieldId, and shows
        /// the bound row count. For example, 12 rows show "Total Record(s) Count: 12".
        /// </summary>
        private void BindGVDetails()
        {
            LoadGeneral = rdBAL.LoadGeneralData(accesstoken, listObj3);

            DataView dvm = LoadGeneral.Tables[0].DefaultView;
            dvm.Sort = "FieldId";
            DataTable newTable = dvm.ToTable();

            GVDetails.DataSource = newTable;
            GVDetails.DataBind();

            lblTotalCount.Text = "Total Record(s) Count: " + GVDetails.Rows.Count.ToString();
        }

        /// <summary>
        /// Builds one detail row per grid row that has an allowance code, working out FIELDID and
        /// HEADER from the header text box. It stops on duplicate code and header pairs, otherwise
        /// inserts all rows in one call. Any exception shows the single message in the catch.
        /// </summary>
        private void SaveRecord()
        {
            try
            {
                List<ReportCodeM> Title = new List<ReportCodeM>();
                listObj2 = new List<ReportCodeM>();

                foreach (GridViewRow gvrow in GVDetails.Rows)
                {
                    TextBox txtHeader = gvrow.FindControl("txtHeader") as TextBox;
                    Label lblAllowCode = gvrow.FindControl("lblAllowCode") as Label;
                 
                    obj = new ReportCodeM();

                    if (lblAllowCode.Text.Trim() != string.Empty)
                    {
                        obj.USERID = EPayrollSession.sUserId;
                        obj.COLUMNNAME = lblAllowCode.Text.Trim();

                        string combine;

                        List<string> getTitle = new List<string>();
                        // Ticked title texts and stored headings are loaded again for each grid
                        // row.
                        getTitle = getHeading();                        

                        Title = rmBAL.LoadHeading(accesstoken,reportUtilObj);
                        bool match = false;
                        bool matchAll = false;
                        string[] splitH = new string[2];
                        // The text is expected in the FIELDID-HEADER form that
                        // GVDetailsEmpRowDataBound writes.
                        splitH = txtHeader.Text.Split(new Char[] { '-' });

                        for (int i = 0; i < Title.Count; i++)
                        {
                            // Clears HEADER when a heading's HEADER equals a ticked title. A later
                            // match in the same loop can set it again.
                            if (getTitle.Count > 0)
                            {
                                for (int j = 0; j < getTitle.Count; j++)
                                {
                                    if (Title[i].HEADER == getTitle[j])
                                    {
                                        obj.HEADER = "";
                                    }
                                }
                            }

                            combine = Title[i].FIELDID + "-" + Title[i].HEADER;

                            if (txtHeader.Text.Trim() != "")
                            {
                                // An exact FIELDID-HEADER match wins. Otherwise a match on the
                                // header part alone is taken. For example, with heading 2 and
                                // "Allowance", "2-Allowance" matches exactly and "9-Allowance"
                                // matches by header.
                                if (txtHeader.Text.Trim() == combine)
                                {
                                    obj.FIELDID = Title[i].FIELDID;
                                    obj.HEADER = Title[i].HEADER;
                                    match = true;
                                }
                                else if (splitH[1] == Title[i].HEADER)
                                {
                                    obj.FIELDID = Title[i].FIELDID;
                                    obj.HEADER = Title[i].HEADER;
                                    matchAll = true;
                                }
                            }
                        }

                        // With no header match, falls back to the part before the hyphen equalling
                        // a FIELDID. For example, "2-Other" takes heading 2.
                        if (!match && !matchAll)
                        {
                            for (int j = 0; j < Title.Count; j++)
                            {
                                if (txtHeader.Text.Trim() != "")
                                {
                                    if (splitH[0] == Title[j].FIELDID)
                                    {
                                        obj.FIELDID = Title[j].FIELDID;
                                        obj.HEADER = Title[j].HEADER;
                                    }
                                }
                            }
                        }

                        // Takes the report id from the first title, so saving needs at least one
                        // title. With none, the index throws and the catch shows its message.
                        obj.REPORTID = Title[0].REPORTID;
                        listObj2.Add(obj);
                    }
                }

                // A duplicate is a pair of rows with the same code and header. In that case the
                // headings and details are reloaded and the method returns before inserting
                // anything.
                for (int i = 0; i < listObj2.Count; i++)
                {
                    for (int j = 0; j < listObj2.Count; j++)
                    {
                        if (j == i)
                        {
                            continue;
                        }
                        else if (listObj2[i].COLUMNNAME.Equals(listObj2[j].COLUMNNAME) && listObj2[i].HEADER.Equals(listObj2[j].HEADER))
                        {
                            JqueryMsgBox(Page, false, "Duplicate record is not allowed. ", "Payroll Summary Report", false);

                            listObj = rmBAL.LoadHeading(accesstoken, reportUtilObj);

                            LoadGeneral = rdBAL.LoadGeneralData(accesstoken, listObj);

                            return;
                        }
                    }
                }

                rdBAL.InsertGeneralReport(listObj2, accesstoken);


                this.btnNewQuery.CommandArgument = "";
                this.hfAddNew.Value = "";
                if (Page.IsValid)
                {
                    this.btnNewQuery.CommandArgument = "";
                    this.hfAddNew.Value = "";
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(Page, false, "Record cannot be empty!", "Payroll Summary Report Setup", false);
            }
        }

        /// <summary>
        /// Inserts the missing or initial allowance-code rows, then rebinds the detail grid.
        /// </summary>
        protected void btnGenerateCode_Click(object sender, EventArgs e)
        {
            LoadRecord();
            BindGVDetails();
            JqueryMsgBox(Page, false, "Generate Successfully.", "Payroll Summary Report", false);
        }

        /// <summary>
        /// Saves the edited header assignments, rebinds the grid, and shows the success message
        /// after SaveRecord returns.
        /// </summary>
        protected void btnSaveGeneral_Click(object sender, EventArgs e)
        {
            SaveRecord();
            BindGVDetails();
            JqueryMsgBox(Page, false, "Save Successfully.", "Payroll Summary Report", false);
        }
        
        protected void GVDetailsEmpRowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows are filled. Each one reloads the headings and details from the
            // services and finds its detail record by the row's ID data key.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataTable dt = new DataTable();

                TextBox tb = ((TextBox)e.Row.FindControl("txtHeader"));
                GridViewRow row = (System.Web.UI.WebControls.GridViewRow)tb.NamingContainer;
                int rowIndex = Convert.ToInt32(GVDetails.DataKeys[row.RowIndex].Values["ID"].ToString());
                if (tb != null)
                {
                    listObj = rmBAL.LoadHeading(accesstoken, reportUtilObj);
                    LoadGeneral = rdBAL.LoadGeneralData(accesstoken, listObj);

                    foreach (DataRow drrow in LoadGeneral.Tables[0].Rows)
                    {
                        if (rowIndex == Convert.ToInt32(drrow["ID"]))
                        {
                            // A blank stored header leaves the text box empty. Otherwise the text
                            // box shows "FIELDID-HEADER" of the heading whose HEADER matches,
                            // which is the form SaveRecord parses.
                            if (drrow["Header"].ToString().Trim() != "")
                            {
                                string value = drrow["Header"].ToString().Trim();

                                for (int i = 0; i < listObj.Count; i++)
                                {
                                    if (value == listObj[i].HEADER)
                                    {
                                        tb.Text = listObj[i].FIELDID + "-" + listObj[i].HEADER;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                                tb.Text = "";
                        }                       
                    }               
                }
            }
        }

        /// <summary>
        /// Deletes the detail record whose ID is the clicked row's data key, then rebinds the grid.
        /// </summary>
        protected void imgDelete_Click2(object sender, EventArgs e)
        {
            ReportCode rptCode = new ReportCode();
            Button ib = sender as Button;
 
            GridViewRow row = (GridViewRow)ib.NamingContainer;
            int rowIndex = Convert.ToInt32(GVDetails.DataKeys[row.RowIndex].Values["ID"].ToString());

            rdBAL.DeleteGeneral(rowIndex, accesstoken);
            BindGVDetails();
            JqueryMsgBox(Page, false, "Delete Successfully.", "Payroll Summary Report", false);
        }
        #endregion Detail
    }
        #endregion
}
