/*
 * Builds the pay history report for this page and sends it to the browser as an Excel or PDF
 * download. ExportReport chooses between two builders by the PAYHIST_DYN_COL setup parameter.
 * CreateReport_Customize has WriteToExcel produce the workbook at FilePath. CreateReport picks a
 * fixed template with GetGenerateFilename and edits that file on disk with Aspose.Cells. In both
 * cases FlexCel then opens the template and runs a FlexCelReport over the DataSet and named values
 * taken from the page controls and EPayrollSession. Helper methods fill the employee range lists,
 * preselect the pay cycles and map month numbers to short names.
 */
#region "Imports"
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;
using FlexCel.Report;

using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.Core;

using System.IO;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using Lorrerex.eSolution.Class;

#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Makes the same country and print-by label and number-format edits as CreateReport,
        /// without the header and User ID changes. It then saves the result over the template at
        /// fileName, so the edits stay in that file for later requests.
        /// </summary>
        private void NormalExcel(string fileName)
        {
            // fileName is a virtual path such as "../Upload/ReportFlex/...". Server.MapPath turns
            // it into the physical file that is opened here and written again at the end.
            Aspose.Cells.Workbook AsposeWorkBook = new Aspose.Cells.Workbook();
            AsposeWorkBook.Open(Server.MapPath(fileName));
            Aspose.Cells.Worksheets Sheets = AsposeWorkBook.Worksheets;
            Aspose.Cells.Worksheet WorkSheet1 = Sheets[0];
            Aspose.Cells.Cells allCells = WorkSheet1.Cells;
            // B1 (row 0, column 1) and C1 (row 0, column 2) act as sample cells. Their number
            // formats are copied onto the amount rows below, depending on the NoDecimal setting.
            Aspose.Cells.Style style2 = allCells[0, 1].GetStyle();
            Aspose.Cells.Style style3 = allCells[0, 2].GetStyle();

            // With only NumberFormat set in the flag, ApplyStyle copies just the number format
            // from the sample style. Fonts, borders and fills on the target rows are left alone.
            Aspose.Cells.StyleFlag flag = new Aspose.Cells.StyleFlag();
            flag.NumberFormat = true;

            // Malaysian templates are left as they are. The label and format edits apply to every
            // other country.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                // Print-by codes E, DD and CD use the employee-style layout, with its label in C11
                // and amount rows at indexes 12 and 15. Every other code uses the B6 label and
                // rows 7 and 10.
                if (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD")
                {

                    if (EPayrollSession.Country == "INDONESIA")  allCells["C11"].PutValue("JST");
                    else allCells["C11"].PutValue("TAX");

                    // Aspose row indexes start at 0, so Rows[12] and Rows[15] are spreadsheet rows
                    // 13 and 16. When NoDecimal is "F" they get B1's number format; otherwise they
                    // get C1's.
                    Aspose.Cells.Row row2 = Sheets[0].Cells.Rows[12];
                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                    row2 = Sheets[0].Cells.Rows[15];
                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                }
                else
                {

                    // Non-employee layouts carry the label in B6. It becomes "JST" for Indonesia
                    // and "CPF" for the other non-Malaysian countries.
                    if (EPayrollSession.Country == "INDONESIA") allCells["B6"].PutValue("JST");
                    else allCells["B6"].PutValue("CPF");

                    // Rows[7] and Rows[10] are spreadsheet rows 8 and 11 in this layout, and they
                    // take the same B1 or C1 number format choice.
                    Aspose.Cells.Row row2 = Sheets[0].Cells.Rows[7];
                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                    row2 = Sheets[0].Cells.Rows[10];
                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                }
            }

            // Writes the edited workbook back to the same physical path it was opened from.
            AsposeWorkBook.Save(Server.MapPath(fileName));

        }


        /// <summary>
        /// Prepares a template for ds and returns its virtual path. With PAYHIST_DYN_COL set to
        /// "1", WriteToExcel is relied on to produce the file at FilePath. Otherwise the fixed
        /// template is found by print-by code and adjusted by NormalExcel.
        /// </summary>
        private string CustomizeTemplate(DataSet ds)
        {
            string generatedFilePath = "";
            if (Base_Obj.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
            {
                generatedFilePath = FilePath;
                WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());
            }
            else
            {
                // Characters 4 and 5 of the "from" period text are read as a month. For example,
                // "202403" gives Substring(4, 2) = "03", which parses to 3. Shorter text, or text
                // with non-digits there, makes this line throw.
                int iMonth = int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2));
                generatedFilePath = GetGenerateFilename(iMonth, sPrintby);

                NormalExcel(generatedFilePath);
            }
            return generatedFilePath;
        }

        protected void btnBrilliantExcel_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Sets the period filters to cover everything: Full Month is ticked and every item in both
        /// cycle lists is selected.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            //Full month 
            ckbFullMonth.Checked = true;

            //Cycle 1
            for (int pos = 0; pos < ckbCycle1.Items.Count; pos++)
                ckbCycle1.Items[pos].Selected = true;

            //Cycle 2
            for (int pos = 0; pos < ckbCycle2.Items.Count; pos++)
                ckbCycle2.Items[pos].Selected = true;

            // Both cycle lists are disabled after the select-all, so the user cannot untick single
            // cycles while this mode is in effect.
            ckbCycle1.Enabled = false;
            ckbCycle2.Enabled = false;

        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Maps a print-by code (trimmed and upper-cased) to a fixed template path, with separate
        /// folders for Malaysia and, for code E only, Indonesia. Codes other than E, D, C and Y,
        /// including DD and CD, return an empty string. CreateReport treats that as an invalid
        /// template path. iPeriod does not affect the result.
        /// </summary>
        private string GetGenerateFilename(int iPeriod, string sPrintby)
        {
            string sFileName = string.Empty;

            // The Malaysian and Indonesian paths start with "../Upload/ReportFlex", while the
            // default paths are written in lower case.
            if (sPrintby.Trim().ToUpper() == "E")
                sFileName = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP.xls" : (EPayrollSession.Country == "INDONESIA" ? "../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP.xls" : "../upload/reportflex/PayHistoryReport_EMP.xls");
            else if (sPrintby.Trim().ToUpper() == "D")
                sFileName = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_DEP.xls" : "../upload/reportflex/PayHistoryReport_DEP.xls";
            else if (sPrintby.Trim().ToUpper() == "C")
                sFileName = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CST.xls" : "../upload/reportflex/PayHistoryReport_CST.xls";
            else if (sPrintby.Trim().ToUpper() == "Y")
                sFileName = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CMY.xls" : "../upload/reportflex/PayHistoryReport_CMY.xls";
            
            return sFileName;
        }

        /// <summary>
        /// Builds the report with one of the two builders and streams it as Payhistory.pdf when
        /// reportFormat is PDF. Any other format is sent as Payhistory.xlsx. A null workbook
        /// produces a message box instead of a download.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            // Records "Export" in the page's Method member before the report is built.
            Method = "Export";
            ExcelFile xlsFile = null;

            // The same setup parameter is checked in CustomizeTemplate. "1" selects the
            // dynamic-column builder; any other value selects the fixed-template builder.
            if (Base_Obj.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                xlsFile = CreateReport_Customize();
            else
                xlsFile = CreateReport();

            // Both builders return null when there is nothing to export. CreateReport also returns
            // null when no template path matches the print-by code.
            if (xlsFile != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {

                    // The whole file is built in memory first. Its byte length can then be sent in
                    // Content-Length before the body is written.
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {

                                //Define PageSize
                                TPaperSize tPageSize = ddlReportFormat.SelectedValue == "P" ? TPaperSize.A4 : TPaperSize.A4_Rotated;
                                // When ddlReportFormat is "P" the PDF uses portrait A4; any other
                                // value gives A4 rotated to landscape.
                                pdf.PageSize = new TPaperDimensions(tPageSize);

                                // ReplaceAllFonts makes the PDF exporter substitute its own fonts
                                // for the workbook fonts, instead of embedding the spreadsheet
                                // fonts.
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                // FlexCel numbers sheets from 1, so this selects the first sheet.
                                // ExportSheet then renders only that active sheet.
                                xlsFile.ActiveSheet = 1;
                                pdf.Workbook = xlsFile;

                                // BeginExport, ExportSheet and EndExport must run in this order on
                                // the same stream. The stream holds the complete PDF only after
                                // EndExport.
                                pdf.BeginExport(stream);

                                pdf.ExportSheet();
                                pdf.EndExport();

                                // The stream is rewound after writing. ToArray returns the whole
                                // buffer either way, but Length is read from the stream that was
                                // just written.
                                stream.Position = 0;
                                Response.Clear();

                                // The fileDownloadToken cookie returns the TokenValue field's
                                // value to the browser together with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());

                                Response.Flush();
                                // Response.End ends the request by aborting the current thread.
                                // The page life cycle does not continue after the download has
                                // been sent.
                                Response.End();
                            }
                            break;

                        default:

                            // Row heights across the workbook are autofitted with an adjustment
                            // factor of 1 before saving, so filled cells are not clipped in the
                            // xlsx.
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            //save the file to disk
                            xlsFile.Save(stream, TFileFormats.Xlsx);

                            // Rewinds the stream after Save. From here the sequence matches the
                            // PDF branch, with only the filename and content type changed.
                            stream.Position = 0;
                            Response.Clear();

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());

                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {
                // When there is no workbook, the adapter's ErrMsg is shown if it has text.
                // Otherwise the user sees "No Data.".
                if (!string.IsNullOrEmpty(adpPayhis.ErrMsg))
                    MsgBoxPayroll(Page, MessageIcon.Error, adpPayhis.ErrMsg, false);
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "No Data.", false);
                }
            }
        }

        /// <summary>
        /// Finds the fixed template for sPrintby and loads the data. It rewrites labels, the header
        /// line, User ID placement and number formats in the template file with Aspose.Cells, then
        /// reopens that file in FlexCel and fills it. The Aspose save must finish before the
        /// FlexCel Open, or FlexCel would read the unedited template.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xlsFile = new XlsFile(true);

            // An empty query code from the session token is replaced with "ALL".
            string sqlQueryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;

            sqlQueryCode = sqlQueryCode == "" ? "ALL" : sqlQueryCode;

            // Parsed in the same way as in CustomizeTemplate: text "202403" gives 3. Text that is
            // too short or not numeric throws before any data is loaded.
            int iMonth = int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2));

            string sFileName = GetGenerateFilename(iMonth, sPrintby);

            #region "Dataset"
            DataSet ds = null;

            ds = new DataSet();

            // LoadData supplies the report data. When it returns null, the template edits below
            // still run and are saved, but the method returns null later on.
            ds = LoadData(false);


            #endregion

            #region "Aspose"
            // The template is edited only when GetGenerateFilename found a path. An empty path
            // skips straight to the "Invalid file path" message below.
            if (!string.IsNullOrEmpty(sFileName))
            {
            Aspose.Cells.Workbook AsposeWorkBook = new Aspose.Cells.Workbook();
            AsposeWorkBook.Open(Server.MapPath(sFileName));

            Aspose.Cells.Worksheets Sheets = AsposeWorkBook.Worksheets;
            Aspose.Cells.Worksheet WorkSheet1 = Sheets[0];
            Aspose.Cells.Cells allCells = WorkSheet1.Cells;
            // As in NormalExcel, B1 and C1 supply the two number formats chosen by NoDecimal.
            Aspose.Cells.Style style2 = allCells[0, 1].GetStyle();
            Aspose.Cells.Style style3 = allCells[0, 2].GetStyle();

            Aspose.Cells.StyleFlag flag = new Aspose.Cells.StyleFlag();
            flag.NumberFormat = true;

            // Header and label edits are made for non-Malaysian templates only. Malaysian
            // templates are reopened unchanged.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                if (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD")
                {

                    // A1 gets a FlexCel tag, so FlexCelReport.Run fills in the company name from
                    // the COMPANYNAME column of EMPTABLE.
                    allCells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");

                    // Builds the second header line from the two checkboxes. With both ticked it
                    // becomes "Company Reg. No: <#STATUTORY.COM_REGNO>" followed by two spaces and
                    // "CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>". With only the CPF box ticked, the
                    // CPF part starts the line on its own.
                    string strLine2 = string.Empty;
                    if (chkIncRCB.Checked) { strLine2 += "Company Reg. No: <#STATUTORY.COM_REGNO>"; }
                    if (chkIncErCPFAcc.Checked) { strLine2 += !string.IsNullOrEmpty(strLine2) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>"; }

                    allCells[1, 0].PutValue(strLine2);

                    // With neither box ticked, row index 1 (spreadsheet row 2) is hidden. The User
                    // ID label and <#UserId> tag therefore move to M3/N3 to stay visible, and
                    // M2/N2 are blanked.
                    if (!chkIncErCPFAcc.Checked && !chkIncRCB.Checked)
                    {
                        allCells.HideRow(1);
                        allCells["M3"].PutValue("User ID:");
                        allCells["N3"].PutValue("<#UserId>");

                        allCells["M2"].PutValue("");
                        allCells["N2"].PutValue("");
                    }
                    else
                    {
                        // Row 2 is shown again using row 1's height, and the User ID pair goes
                        // back to M2/N2. M3/N3 are cleared, because an earlier run may have left
                        // them filled in the saved template.
                        allCells.UnhideRow(1, allCells.GetRowHeight(0));
                        allCells["M3"].PutValue("");
                        allCells["N3"].PutValue("");

                        allCells["M2"].PutValue("User ID:");
                        allCells["N2"].PutValue("<#UserId>");
                    }




                    // C11 gets "JST" for Indonesia and "TAX" for other non-Malaysian countries in
                    // the E, DD and CD layouts.
                    if (EPayrollSession.Country == "INDONESIA")
                        allCells["C11"].PutValue("JST");
                    else
                        allCells["C11"].PutValue("TAX");

                    // Spreadsheet rows 13 and 16 take B1's number format when NoDecimal is "F" and
                    // C1's otherwise.
                    Aspose.Cells.Row row2 = Sheets[0].Cells.Rows[12];
                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                    row2 = Sheets[0].Cells.Rows[15];
                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                }
                else
                {
                    if (EPayrollSession.Country == "INDONESIA")
                        allCells["B6"].PutValue("JST");
                    else
                        allCells["B6"].PutValue("CPF");
                    // Other print-by layouts format spreadsheet rows 8 and 11 instead.
                    Aspose.Cells.Row row2 = Sheets[0].Cells.Rows[7];

                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                    row2 = Sheets[0].Cells.Rows[10];
                    row2.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style2 : style3, flag);
                }
            }


            // The edited template is saved over the original file, so these header choices stay in
            // it until the next run rewrites them.
            AsposeWorkBook.Save(Server.MapPath(sFileName));
            }
            #endregion

            // The XlsFile opens the template that was just saved, including the tags written
            // above.
            if (!string.IsNullOrEmpty(sFileName))
            {
                ((ExcelFile)xlsFile).Open(Server.MapPath(sFileName));

                using (FlexCelReport fcr = new FlexCelReport())
                {

                    // A null DataSet returns null without running the report. ExportReport then
                    // shows the adapter error or "No Data.".
                    if (ds != null)
                    {
                        // The query label reads as "CODE (Description)" only when both code and
                        // description are set. If only a code is set, the label is an empty
                        // string. With no code the label is "ALL".
                        string sFullQuery = string.Empty;
                        if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                            sFullQuery = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                        // Each table in ds becomes a FlexCel data source. Template tags such as
                        // <#EMPTABLE.COMPANYNAME> refer to the names of these tables.
                        fcr.AddTable(ds);

                        fcr.SetValue("CompanyName", GetCompanyName());
                        fcr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sFullQuery : "ALL");
                        // The print date is passed as separate day, month and year values without
                        // padding, for example 5, 3 and the year. The time uses the server's long
                        // time format.
                        fcr.SetValue("Days", DateTime.Now.Day.ToString());
                        fcr.SetValue("Months", DateTime.Now.Month.ToString());
                        fcr.SetValue("Years", DateTime.Now.Year.ToString());
                        fcr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fcr.SetValue("UserId", sUserId);

                        // The period text starts with a space, as in " From Period 202401 To
                        // Period 202403".
                        fcr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                        fcr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                        fcr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                        fcr.SetValue("printByValue", sPrintByValue);
                        fcr.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                        fcr.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                        fcr.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                        fcr.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                        fcr.SetValue("Month", strMonth.Trim());
                        // MultiCurrency carries the selected currency only when isMultiCurrency is
                        // true. Otherwise it is an empty string, so the template tag is always
                        // given a value.
                        if (isMultiCurrency) { fcr.SetValue("MultiCurrency", ddlCurrency.SelectedValue.ToString().Trim()); }
                        else { fcr.SetValue("MultiCurrency", ""); }

                        // A page flag of "0" passes an empty Paging value to the template; any
                        // other flag passes "P".
                        if (sPageFlag == "0")
                        {
                            fcr.SetValue("Paging", "");
                        }
                        else
                        {
                            fcr.SetValue("Paging", "P");
                        }

                        // Run fills the tags in xlsFile in memory. The template on disk is not
                        // changed by this step.
                        fcr.Run(xlsFile);
                        return xlsFile;
                    }
                    else
                        return null;
                }
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Invalid file path for template!", false);
                return null;
            }
        }

        /// <summary>
        /// Builds the dynamic-column report. WriteToExcel is called with the data, print-by code
        /// and period range, and then the file at FilePath is opened. The code therefore expects
        /// WriteToExcel to have left a workbook at that path.
        /// </summary>
        private ExcelFile CreateReport_Customize()
        {
            DataSet ds = LoadData(false);
            // Returns null before any file is written when LoadData gives no data.
            if (ds == null) return null;

            XlsFile xlsFile = new XlsFile(true);

            // This runs before the Open below. Both steps use FilePath, so whatever WriteToExcel
            // leaves at that path is what FlexCel loads.
            WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());

            ((ExcelFile)xlsFile).Open(Server.MapPath(FilePath));
            // The named values match the ones CreateReport sets, so the dynamic and fixed
            // templates can use the same tag names.
            using (FlexCelReport fcr = new FlexCelReport())
            {
                string sFullQuery = string.Empty;
                if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                    sFullQuery = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                fcr.AddTable(ds);

                fcr.SetValue("CompanyName", GetCompanyName());
                fcr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sFullQuery : "ALL");
                fcr.SetValue("Days", DateTime.Now.Day.ToString());
                fcr.SetValue("Months", DateTime.Now.Month.ToString());
                fcr.SetValue("Years", DateTime.Now.Year.ToString());
                fcr.SetValue("Time", DateTime.Now.ToLongTimeString());
                fcr.SetValue("UserId", sUserId);

                fcr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                fcr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                fcr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                fcr.SetValue("printByValue", sPrintByValue);
                fcr.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                fcr.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                fcr.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                fcr.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                fcr.SetValue("Month", strMonth.Trim());
                if (isMultiCurrency) { fcr.SetValue("MultiCurrency", ddlCurrency.SelectedValue.ToString().Trim()); }
                else fcr.SetValue("MultiCurrency", "");

                if (sPageFlag == "0")
                {
                    fcr.SetValue("Paging", "");
                }
                else
                {
                    fcr.SetValue("Paging", "P");
                }

                fcr.Run(xlsFile);
                return xlsFile;
            }
        }

        /// <summary>
        /// Works like the parameterless overload but uses a DataSet supplied by the caller instead
        /// of calling LoadData. A null ds returns null.
        /// </summary>
        private ExcelFile CreateReport_Customize(DataSet ds)
        {
            if (ds == null) return null;

            XlsFile xlsFile = new XlsFile(true);

            // As in the other overload, WriteToExcel must run first because FilePath is opened
            // right after it.
            WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());

            ((ExcelFile)xlsFile).Open(Server.MapPath(FilePath));
            using (FlexCelReport fcr = new FlexCelReport())
            {
                string sFullQuery = string.Empty;
                if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                    sFullQuery = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                fcr.AddTable(ds);

                fcr.SetValue("CompanyName", GetCompanyName());
                fcr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sFullQuery : "ALL");
                fcr.SetValue("Days", DateTime.Now.Day.ToString());
                fcr.SetValue("Months", DateTime.Now.Month.ToString());
                fcr.SetValue("Years", DateTime.Now.Year.ToString());
                fcr.SetValue("Time", DateTime.Now.ToLongTimeString());
                fcr.SetValue("UserId", sUserId);

                fcr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                fcr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                fcr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                fcr.SetValue("printByValue", sPrintByValue);
                fcr.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                fcr.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                fcr.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                fcr.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                fcr.SetValue("Month", strMonth.Trim());

                if (sPageFlag == "0")
                {
                    fcr.SetValue("Paging", "");
                }
                else
                {
                    fcr.SetValue("Paging", "P");
                }

                fcr.Run(xlsFile);
                return xlsFile;
            }
        }

        /// <summary>
        /// Chooses the dynamic or non-pivot template path from sPrintby, isNonPivot, country,
        /// report format, font size and Difference. Codes not listed give an empty string.
        /// </summary>
        private string FilePath
        {
            get
            {
                string sFileName = string.Empty;
                // For example, take code "E", isNonPivot false, a country of "SINGAPORE", report
                // format "P", FontSize "1" and Difference 7. Because 7 > 5, the result is
                // PayHistoryReport_EMP_Dynamic_Portrait_FontSize_Partial.xls. With Difference 5 it
                // would be ..._Portrait_FontSize.xls. DD and CD ignore the portrait and font-size
                // choices.
                if (sPrintby.Trim().ToUpper() == "E")
                    sFileName = isNonPivot ? @"../Upload/ReportFlex/PayHistoryReport_EMP_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? @"../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP_Dynamic.xls" : EPayrollSession.Country == "INDONESIA" ? @"../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP_Dynamic.xls" : (ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? @"../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic_Portrait_FontSize_Partial.xls" : @"../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic_Portrait_FontSize.xls") : @"../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic_Portrait.xls") : @"../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls"));
                else if (sPrintby.Trim().ToUpper() == "D")
                    sFileName = isNonPivot ? @"../Upload/ReportFlex/PayHistoryReport_DEP_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? @"../Upload/ReportFlex/Malaysia/PayHistoryReport_DEP_Dynamic.xls" : (ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? @"../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic_Portrait_FontSize_Partial.xls" : @"../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic_Portrait_FontSize.xls") : @"../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic_Portrait.xls") : @"../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic.xls"));
                else if (sPrintby.Trim().ToUpper() == "DD")
                    sFileName = isNonPivot ? @"../Upload/ReportFlex/PayHistoryReport_EMP_DEPDetail_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? @"../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP_Dynamic.xls" : EPayrollSession.Country == "INDONESIA" ? @"../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP_Dynamic.xls" : @"../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls");
                else if (sPrintby.Trim().ToUpper() == "C")
                    sFileName = isNonPivot ? @"../Upload/ReportFlex/PayHistoryReport_CST_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? @"../Upload/ReportFlex/Malaysia/PayHistoryReport_CST_Dynamic.xls" : (ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? @"../Upload/ReportFlex/PayHistoryReport_CST_Dynamic_Portrait_FontSize_Partial.xls" : @"../Upload/ReportFlex/PayHistoryReport_CST_Dynamic_Portrait_FontSize.xls") : @"../Upload/ReportFlex/PayHistoryReport_CST_Dynamic_Portrait.xls") : @"../Upload/ReportFlex/PayHistoryReport_CST_Dynamic.xls")); 
                else if (sPrintby.Trim().ToUpper() == "CD")
                    sFileName = isNonPivot ? @"../Upload/ReportFlex/PayHistoryReport_EMP_CSTDetail_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? @"../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP_Dynamic.xls" : EPayrollSession.Country == "INDONESIA" ? @"../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP_Dynamic.xls" : @"../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls");
                else if (sPrintby.Trim().ToUpper() == "Y")
                    sFileName = isNonPivot ? @"../Upload/ReportFlex/PayHistoryReport_CMY_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? @"../Upload/ReportFlex/Malaysia/PayHistoryReport_CMY_Dynamic.xls" : (ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? @"../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic_Portrait_FontSize_Partial.xls" : @"../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic_Portrait_FontSize.xls") : @"../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic_Portrait.xls") : @"../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic.xls"));  

                return sFileName;
            }
        }

        /// <summary>
        /// Converts 1 to 12 into the three-letter English month names. Any other value, such as 0
        /// or 13, returns an empty string.
        /// </summary>
        private string GetMonthName(int Value)
        {
            switch (Value)
            {

                case 1: return "Jan";
                case 2: return "Feb";
                case 3: return "Mar";
                case 4: return "Apr";
                case 5: return "May";
                case 6: return "Jun";
                case 7: return "Jul";
                case 8: return "Aug";
                case 9: return "Sep";
                case 10: return "Oct";
                case 11: return "Nov";
                case 12: return "Dec";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Loads the employees visible for the selected period range and fills both employee lists
        /// with "number [name]" text and the employee number as the value. It then selects the
        /// first employee in From and the last in To, so the default range covers every loaded
        /// employee.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal db = new EMSGlobal();
            Query query = new Query();

            // UQuery is built from a mapping of two employee company-code column names to
            // EMPSERV.COMPANY.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>
                                            {
                                                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                                                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
                                            });

            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.IsHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.WageQuery = ReportEngine.HideWage();

            // PeriodIn comes from the selected "from" and "to" period values, while Period holds
            // the "to" value by itself.
            query.PeriodIn = ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(), ddlPeriodTo.SelectedValue.ToString().Trim());

            query.Period = ddlPeriodTo.SelectedValue.Trim();
            // The company filter is applied only when the IS_FILTER_COMPANY setup parameter is
            // "1". Otherwise CompanyCode is not set.
            if(Base_Obj.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                query.CompanyCode = ddlCompany.SelectedValue.Trim();
            }
            EmployeeService.EmployeeBALClient eb = new EmployeeService.EmployeeBALClient();
            EmpServService.EmpServBALClient _empserv = new EmpServService.EmpServBALClient();

            AccessToken token = GetAccessToken();
            DataTable dt = new DataTable();
            // The service result is turned into a DataTable. The code below reads the first column
            // as the employee number and the second as the name.
            dt = _empserv.LoadEmployeeForDropdownList(query, token).ToTable();

            if (dt.Rows.Count > 0)
            {
                // The first two columns are renamed by position, so the service must return the
                // number first and the name second.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";
                // The sort is applied to DefaultView, while the loop below reads dt.Rows in the
                // order the service returned them.
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                List<ListItem> listSource = new List<ListItem>();
                List<ListItem> listToSource = new List<ListItem>();
                List<ListItem> listValue = new List<ListItem>();
                List<ListItem> listToValue = new List<ListItem>();

                foreach (DataRow dr in dt.Rows)
                {
                    // Each list gets its own ListItem objects, so selecting an item in the From
                    // list does not select the same object in the To list.
                    listSource.Add(new ListItem(dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]"));
                    listToSource.Add(new ListItem(dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]"));
                    listValue.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    listToValue.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();

                // Each display item takes the plain employee number from the matching position in
                // the value list. For example, "E001 [Tan]" gets the value "E001".
                for (int i = 0; i < listSource.Count; i++)
                {
                    ListItem l = listSource[i];
                    l.Value = listValue[i].Text;
                    ddlFromEmployee.Items.Add(l);
                }

                for (int i = 0; i < listToSource.Count; i++)
                {
                    ListItem l = listToSource[i];
                    l.Value = listToValue[i].Text;
                    ddlToEmployee.Items.Add(l);
                }

                // The session keeps the list of number-only items for later use elsewhere on the
                // page.
                if (listSource.Count > 0)
                    Session["PayHisEmployeeList"] = listValue;
            }

            // When items exist, the range defaults from the first entry to the last, which covers
            // the whole loaded list.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // When the lists are empty, one blank item is added to each so that neither list
                // has zero entries.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }
    }

}
