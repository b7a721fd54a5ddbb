/*
 * Builds a payroll report workbook, picks a page size, and streams it to the browser as a PDF or
 * XLSX download. When generation fails with a constraint or network error, it runs database
 * queries on the chosen group-by fields to name the employees or codes behind the failure.
 * GetGenerateFilename maps session settings, country and the two group-by selections to a template
 * path. PutPaging uses the same path to find a fixed cell, writes a paging tag into it, saves the
 * template back to disk, and then calls KillProcess. Session["ReportFormat"],
 * Session["ReportType"], strGroupBy1 and strGroupBy2 are shared across these steps.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using Aspose.Cells;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayRollIndex : EPayrollBasePage
    {

        #region Export

        /// <summary>
        /// Creates the workbook, writes it to a memory stream in the requested format, and sends it
        /// as an attachment. If Session["ReportFormat"] is missing, ToString throws inside the try,
        /// and the catch below reports that error like any other.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            try
            {
                // A null workbook sends nothing and shows no message.
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        string filename = GetGenerateFilename();
                        TPaperSize paper = TPaperSize.A4;
                        // "L" and "L2" always print landscape. Any other format prints portrait
                        // only for Singapore and landscape everywhere else. For example, "P" with
                        // Country "INDONESIA" gives A4Rotated.
                        if (Session["ReportFormat"].ToString() == "L" || Session["ReportFormat"].ToString() == "L2")
                            paper = TPaperSize.A4Rotated;
                        else if (EPayrollSession.Country == "SINGAPORE")
                            paper = TPaperSize.A4;
                        else
                            paper = TPaperSize.A4Rotated;

                        // The footer style goes onto the workbook before the switch, so PDF and
                        // XLSX output both carry it.
                        GetFooterMessageStyle(xls);

                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new TPaperDimensions(paper);
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                    // FlexCel numbers sheets from 1, so this selects the first
                                    // sheet. ExportSheet renders only the active sheet, so other
                                    // sheets never reach the PDF.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    ms.Position = 0;
                                    // Clearing discards any page markup already buffered, so the
                                    // response body holds only the file bytes.
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    // The cookie returns the page's TokenValue with the file, so
                                    // the client side can match the response to its request.
                                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                    HttpContext.Current.Response.Flush();
                                    // Once the file has been flushed, suppressing content stops
                                    // the page's own rendered HTML from being appended after the
                                    // binary data.
                                    HttpContext.Current.Response.SuppressContent = true;

                                    //Directs the thread to finish, bypassing additional processing
                                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                                }
                                break;
                            // Any format other than PDF falls through here and is saved as XLSX.
                            // The rest of the response handling mirrors the PDF branch.
                            default:
                                xls.Save(ms, TFileFormats.Xlsx);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.xlsx");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                HttpContext.Current.Response.Flush();
                                HttpContext.Current.Response.SuppressContent = true;

                                //Directs the thread to finish, bypassing additional processing
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is recognised only by text in the exception message. A matching
                // failure gets a prompt to narrow the employee range, with no further discrepancy
                // checks.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the employee(s) range!", false, null);
                }
                else
                {
                    // The data checks run only when the message or stack trace mentions failed
                    // constraints or a network-related error. Every other failure goes straight to
                    // the generic message below.
                    if (ex.Message.Contains("Failed to enable constraints") || ex.Message.Contains("network-related") || ex.StackTrace.Contains("network-related") || ex.StackTrace.ToLower().Contains("constraint"))
                    {
                        // Only these four group-by values are checked. Any other selection becomes
                        // an empty string, which both check methods treat as "nothing to check"
                        // and answer false.
                        string discrepancyField1 = new string[] { "DEPARTMENT", "COSTCENTER", "CATEGORY", "COMPANY" }.Contains(ddlGroupby1.SelectedValue) ? ddlGroupby1.SelectedValue : "";
                        string discrepancyField2 = new string[] { "DEPARTMENT", "COSTCENTER", "CATEGORY", "COMPANY" }.Contains(ddlGroupby2.SelectedValue) ? ddlGroupby2.SelectedValue : "";

                        //Check : P_HTRX vs EMPSERV Discrepancy
                        if (CheckEMPSERVP_HTRXDiscrepancy(discrepancyField1, ex)) return;
                        // Order matters: both EMPSERV comparisons run before the code-setup
                        // checks. The first check that finds rows shows its message and ends the
                        // method, so the user sees only one diagnosis.
                        if (CheckEMPSERVP_HTRXDiscrepancy(discrepancyField2, ex)) return;

                        //Check : P_HTRX codes vs Code
                        if (CheckCodeExistOrNot(discrepancyField1, ex)) return;
                        if (CheckCodeExistOrNot(discrepancyField2, ex)) return;
                    }


                    // This is reached when no check found rows or none applied. A database error
                    // message, when present, is shown instead of the exception text.
                    MsgBoxPayroll(Page, MessageIcon.Error, !string.IsNullOrEmpty(DbConn.ErrMsg) ? DbConn.ErrMsg : ex.Message, true, ex);
                }
            }
        }

        /// <summary>
        /// Returns true after showing a message when some employees in the selected period have a
        /// different value for this field in P_HTRX than in EMPSERV. Returns false for an empty
        /// field or when no rows differ.
        /// </summary>
        private bool CheckEMPSERVP_HTRXDiscrepancy(string discrepancyField, Exception ex)
        {
            if (string.IsNullOrEmpty(discrepancyField))
                return false;

            // EMPSERV names its cost centre column differently. With "COSTCENTER", the query
            // compares P_HTRX.COSTCENTER with EMPSERV.COST_CENTRE; every other field uses the same
            // column name on both sides.
            var COSTCENTERDiscrepancy = discrepancyField == "COSTCENTER" ? "COST_CENTRE" : discrepancyField;

            // The inner join keeps only employees present in both tables for the period, and then
            // only those whose field values differ. DISTINCT can still return an employee more
            // than once if they have several different values in P_HTRX.
            var sqlHTRXvsEMPSERVDiscrepancy = @"SELECT T_P_HTRX.EMPCODE FROM 
                        (SELECT DISTINCT EMPCODE, {0} FROM P_HTRX WHERE period = @PERIOD) T_P_HTRX inner join
                        (SELECT EMP_NO, {1} FROM EMPSERV WHERE period = @PERIOD) T_EMPSERV
                        ON T_P_HTRX.EMPCODE = T_EMPSERV.EMP_NO AND T_P_HTRX.{0} <> T_EMPSERV.{1}";

            // Column names cannot be SQL parameters, so they are formatted into the text. From
            // ExportReport, only the four listed group-by names or an empty string reach this
            // point.
            var sql = string.Format(sqlHTRXvsEMPSERVDiscrepancy, discrepancyField, COSTCENTERDiscrepancy);

            // The same @PERIOD value filters both subqueries.
            var param = new Dictionary<string, object> { { "@PERIOD", ddlPeriod.SelectedItem.Value.ToString() } };

            var dt = new DataTable("dtErrorEmployee");
            // The connection is opened before every query, because this runs from the catch block
            // after a failed report.
            OpenDB();
            DbConn.OpenTable(sql, dt, param);

            if (dt.Rows.Count != 0)
            {
                // Employee codes are trimmed and joined with commas, followed by a message naming
                // the field. For example, two mismatched employees give "E1,E2" and then the
                // explanation.
                var error = string.Join(",", dt.AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim())) +
                    string.Format("\nOpps! Employee(s) above appear to have discrepancy on {0} field in payroll data and serving employee data.\nPlease contact support for more help.", discrepancyField);
                // A pending database error takes priority over the built message.
                MsgBoxPayroll(Page, MessageIcon.Error, string.IsNullOrEmpty(DbConn.ErrMsg) ? error : DbConn.ErrMsg, true, ex);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true after showing a message when P_HTRX, for the selected period, holds values
        /// of this field that are missing from the matching setup table. Returns false for an empty
        /// field or when every value is found.
        /// </summary>
        private bool CheckCodeExistOrNot(string discrepancyField, Exception ex)
        {
            if (string.IsNullOrEmpty(discrepancyField))
                return false;

            var sqlCODEPayvsCode = "";
            // Company values are checked against Companies.CompanyCode. Every other field is
            // checked against the CODE table, filtered by a category code.
            if (discrepancyField == "COMPANY")
                sqlCODEPayvsCode = @"SELECT DISTINCT {0} FROM P_HTRX WHERE PERIOD = @PERIOD
                                        EXCEPT
                                        SELECT CompanyCode FROM Companies";
            else sqlCODEPayvsCode = @"SELECT DISTINCT {0} FROM P_HTRX WHERE PERIOD = @PERIOD
                                        EXCEPT
                                        SELECT DISTINCT CODE FROM CODE WHERE CATEGORY = @CODE";

            var CATEGORYCode = "";
            // Maps the field to its CODE category, e.g. "DEPARTMENT" becomes "DEP". "COMPANY" and
            // any unlisted field keep an empty category. The SECTION and DIVISION cases are never
            // reached from ExportReport, whose list omits them.
            switch (discrepancyField)
            {
                case "DEPARTMENT":
                    CATEGORYCode = "DEP"; break;
                case "COSTCENTER":
                    CATEGORYCode = "CST"; break;
                case "CATEGORY":
                    CATEGORYCode = "CAT"; break;
                case "SECTION":
                    CATEGORYCode = "SEC"; break;
                case "DIVISION":
                    CATEGORYCode = "DIV"; break;
            }

            // Only {0} appears in either query, so the field name fills the SELECT and the result
            // column takes the same name.
            var sql = string.Format(sqlCODEPayvsCode, discrepancyField);

            // @CODE is always passed, even for the COMPANY query, which does not reference it.
            var param = new Dictionary<string, object> { { "@PERIOD", ddlPeriod.SelectedItem.Value.ToString() }, { "@CODE", CATEGORYCode } };

            var dt = new DataTable("dtErrorCode");
            OpenDB();
            DbConn.OpenTable(sql, dt, param);

            if (dt.Rows.Count != 0)
            {
                // The result column is named after the field, because the query selects {0}
                // directly. EXCEPT has already removed duplicates.
                var error = string.Join(",", dt.AsEnumerable().Select(e => e.Field<string>(discrepancyField).Trim())) +
                    string.Format("\nOpps! {0} code(s) above appear in payroll data but can't found in Code Setup.\nPlease add it in Code Setup page and try again.", discrepancyField);
                MsgBoxPayroll(Page, MessageIcon.Error, string.IsNullOrEmpty(DbConn.ErrMsg) ? error : DbConn.ErrMsg, true, ex);
                return true;
            }
            return false;
        }
        #endregion

        #region GenerateFilename
        /// <summary>
        /// Returns the template path for the current report settings. An empty string means
        /// portrait reports with no grouping.
        /// </summary>
        private string GetGenerateFilename()
        {
            string Version = "_5_5_0";
            string Version1 = "_5_1_0";
            // The FlexCel.AspNet DLL version string is converted to an integer. A value of 55 or
            // more selects templates with the "_5_5_0" suffix; anything lower, or no version at
            // all, selects "_5_1_0".
            int flexVersion = !String.IsNullOrEmpty(Lorrerex.eSolution.ePayroll.Adapters.UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(Lorrerex.eSolution.ePayroll.Adapters.UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;
            // Only "L" takes the landscape branch here. "L2", which ExportReport prints landscape,
            // falls into the portrait branch below.
            if (Session["ReportFormat"].ToString() == "L")
            {
                if (Session["ReportType"].ToString() == "D")
                {
                    // A single grouping in either dropdown uses the BY1 template, and both
                    // groupings use BY2. For example, with version 55, Country "INDONESIA", type
                    // "D" and only strGroupBy2 set, the result is
                    // "Template/PayrollReport_BY1_INDO_5_5_0.xls".
                    if (strGroupBy1 == "" && strGroupBy2 == "")
                        // Landscape Report
                        return "Template/PayrollReport" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupBy1 != "" && strGroupBy2 == "")
                        // Landscape Report BY1
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupBy1 == "" && strGroupBy2 != "")
                        // Landscape Report BY2 ComboBox1 = DEPARTMENT
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else
                        // Landscape Report BY2
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
                else
                {
                    // Landscape summary templates have no version suffix and no Indonesian
                    // variant.
                    if (strGroupBy1 == "" && strGroupBy2 == "")
                        // Landscape Summary Report
                        return "Template/PayrollReportSummary.xls";
                    else if (strGroupBy1 != "" && strGroupBy2 == "")
                        // Landscaome Summary Report BY1
                        return "Template/PayrollReportSummary_BY1.xls";
                    else if (strGroupBy1 == "" && strGroupBy2 != "")
                        // Landscape Summary Report BY2 ComboBox1 = DEPARTMENT
                        return "Template/PayrollReportSummary_BY1.xls";
                    else if (strGroupBy1 != "" && strGroupBy2 != "")
                        // Landscape Summary Report BY2
                        return "Template/PayrollReportSummary_BY2.xls";
                    else
                        // Landscape Report BY2
                        return "Template/PayrollReport_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
            }
            else
            {
                // Portrait summaries ("S") and every other report type use separate families of
                // template names, each with its own Indonesian variant.
                if (Session["ReportType"].ToString() == "S")
                {
                    if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupBy1 == string.Empty && strGroupBy2 == string.Empty)
                    {
                        // With no grouping, no portrait template is returned.
                        return string.Empty;
                    }
                    else
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
                else
                {
                    if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollDetailReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollDetailReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupBy1 == string.Empty && strGroupBy2 == string.Empty)
                        return string.Empty;
                    else
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollDetailReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollDetailReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
            }
        }
        #endregion


        /// <summary>
        /// Writes a page-break rule into a fixed cell of the chosen template, based on the two
        /// page-break flags, and saves the template file in place. Later reports built from that
        /// file pick up the rule.
        /// </summary>
        private void PutPaging(string ReportFormat, string sExcelPath, string sGroupPageBreak, string sCompanyPageBreak)
        {
            int rowGB = 0;
            int colGB = 0;

            string Version = "_5_5_0";
            string Version1 = "_5_1_0";

            // The version check must match GetGenerateFilename, or none of the path comparisons
            // below will succeed.
            int flexVersion = !String.IsNullOrEmpty(Lorrerex.eSolution.ePayroll.Adapters.UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(Lorrerex.eSolution.ePayroll.Adapters.UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;

            // Each recognised template has its own tag row in column 0. Aspose.Cells indexes from
            // zero, so rowGB 21 addresses spreadsheet row 22, column A.
            if (sExcelPath.ToString() == "Template/PayrollReport" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 21;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 24;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 25;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReportSummary" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 11;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReportSummary_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 19;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReportSummary_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 20;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 16;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 20;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls" ||
                     sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 21;
                colGB = 0;
            }

            // A template no branch names (the landscape summaries, named without a version) gets no marker.
            if (rowGB == 0)
                return;

            //Open an existing workbook with at least one worksheet
            Workbook workBook = new Workbook();
            // The path is relative to the site, so MapPath resolves it to the physical template
            // file that is later overwritten.
            workBook.Open(MapPath(sExcelPath));
            Worksheets worksheets = workBook.Worksheets;
            // Only the first worksheet receives the tag.
            Worksheet workSheet = worksheets[0];
            Cells cell = workSheet.Cells;

            // Without grouping, only the company flag matters. "0" writes a plain "." (no break),
            // and any other value writes an unconditional page break tag.
            if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                if (sCompanyPageBreak.Trim().ToString() == "0")
                {
                    cell[rowGB, colGB].PutValue(".", true);
                }
                else
                {
                    cell[rowGB, colGB].PutValue("<#page break>", true);
                }
            }
            else
            {
                // Both flags are compared as trimmed "0" or "1" strings.
                if (sGroupPageBreak.Trim().ToString() == "0" && sCompanyPageBreak.Trim().ToString() == "0")
                {
                    cell[rowGB, colGB].PutValue(".", true);
                }
                else if (sGroupPageBreak.Trim().ToString() == "0" && sCompanyPageBreak.Trim().ToString() == "1")
                {
                    // With the company flag only, a break is inserted when the last group equals
                    // the current group value. Landscape templates read the group from GB1TABLE
                    // and portrait templates from Main.
                    if (ReportFormat == "L")
                        cell[rowGB, colGB].PutValue("<#if(<#LastGroup> = <#GB1TABLE.GB1>;<#page break>;)>", true);
                    else
                        cell[rowGB, colGB].PutValue("<#if(<#LastGroup> = <#Main.GB1>;<#page break>;)>", true);
                }
                else if (sGroupPageBreak.Trim().ToString() == "1" && sCompanyPageBreak.Trim().ToString() == "0")
                {
                    // With the group flag only, the tag writes "." when the group is unchanged and
                    // Paging trims to "P"; otherwise it breaks.
                    if (ReportFormat == "L")
                        cell[rowGB, colGB].PutValue("<#if(AND(<#LastGroup> = <#GB1TABLE.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
                    else
                        cell[rowGB, colGB].PutValue("<#if(AND(<#LastGroup> = <#Main.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
                }
                else if (sGroupPageBreak.Trim().ToString() == "1" && sCompanyPageBreak.Trim().ToString() == "1")
                {
                    // With both flags set, the tag breaks whenever Paging is not blank.
                    cell[rowGB, colGB].PutValue("<#if(trim(<#Paging>)=\"\";\".\";<#page break>)>", true);
                }
                else
                {
                    // Flag values other than "0" and "1" get the no-break marker.
                    cell[rowGB, colGB].PutValue(".", true);
                }
            }

            // Saving over the template makes the change persist on disk, so it is shared by every
            // request that uses this template.
            workBook.Save(MapPath(sExcelPath));

            // Runs after saving, to close Excel processes on the server.
            KillProcess("Excel");

        }

        /// <summary>
        /// Closes every process on the machine with this name, not only ones started by this page.
        /// Errors are swallowed, and because the try wraps the whole loop, one failure skips the
        /// remaining processes.
        /// </summary>
        public void KillProcess(string processName)
        {
            System.Diagnostics.Process myProc = new System.Diagnostics.Process();

            try
            {
                foreach (System.Diagnostics.Process thisProc in System.Diagnostics.Process.GetProcessesByName(processName))
                {
                    // A polite close request is tried first. Kill is used when CloseMainWindow
                    // returns false, for example when the process has no main window.
                    if (!thisProc.CloseMainWindow())
                    {
                        thisProc.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }

        }


    }
}
