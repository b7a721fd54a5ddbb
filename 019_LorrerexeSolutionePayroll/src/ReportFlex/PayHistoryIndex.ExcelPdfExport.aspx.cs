/*
 * Builds the pay history report and sends it to the browser as an Excel or PDF download. Each
 * button handler first rejects the detailed department and cost centre options, then runs Check
 * and GetPageValue, and for Singapore and Malaysia stops unless the PPARA_RD table has data. The
 * setup parameter PAYHIST_DYN_COL picks the template. When it is "1", WriteToExcel writes a
 * dynamic template at the path given by FilePath. Otherwise a fixed .xls from GetGenerateFilename
 * is adjusted with Aspose.Cells. FlexCelReport then fills the template from the loaded DataSet and
 * named values, and ExportReport streams the result with a fileDownloadToken cookie.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web;


using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;

using Lorrerex.WebUtil;

using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Core;
using FlexCel.Report;

using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Linq;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : EPayrollBasePage
    {
        #region "   Private methods"
        /// <summary>
        /// Opens the fixed template at the given virtual path with Aspose.Cells. It relabels one
        /// column header and copies a number format onto two rows, then saves the workbook back
        /// over the same file. For Malaysia the workbook is opened and saved with no changes.
        /// </summary>
        private void NormalExcel(string fileName)
        {
            Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();
            
                Aspose.Cells.Cells osCells;
                Aspose.Cells.Row row = null;
                wb.Open(MapPath(fileName));
                Aspose.Cells.Worksheets ress = wb.Worksheets;
                Aspose.Cells.Worksheet sheet = ress[0];
                osCells = sheet.Cells;
                //--set style for rates
                Aspose.Cells.Style style1 = osCells[0, 1].GetStyle();
                // Cells B1 (style1, read just above) and C1 (style2) serve as number-format
                // samples for the rate rows below.
                Aspose.Cells.Style style2 = osCells[0, 2].GetStyle();
                // Only NumberFormat is set in the flag, so ApplyStyle below copies just the number
                // format. Fonts, borders and fills of the target rows stay as they are.
                Aspose.Cells.StyleFlag stylflag = new Aspose.Cells.StyleFlag();
                stylflag.NumberFormat = true;

                // Malaysia templates are kept in their own folder and are left unchanged here.
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    // The codes E, DD and CD use a layout with the header in C11 and rate rows at
                    // zero-based indexes 12 and 15, which are Excel rows 13 and 16. Every other
                    // code uses B6 with rows 7 and 10, which are Excel rows 8 and 11. The code is
                    // trimmed and upper-cased before comparison, so " e" matches "E".
                    if (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD"
                         || sPrintby.Trim().ToUpper() == "CD")
                    {
                        if (EPayrollSession.Country == "INDONESIA")
                            osCells["C11"].PutValue("JST");
                        else
                            osCells["C11"].PutValue("TAX");

                        // NoDecimal "F" applies the format taken from B1. Any other value,
                        // including empty, applies the format from C1.
                        row = wb.Worksheets[0].Cells.Rows[12];
                        row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);

                        row = wb.Worksheets[0].Cells.Rows[15];
                        row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);
                    }
                    else
                    {
                        //--CPF (Singapore)/JST (Indonesia)
                        if (EPayrollSession.Country == "INDONESIA")
                            osCells["B6"].PutValue("JST");
                        else
                            osCells["B6"].PutValue("CPF");

                        // This is the same rule as in the employee-level branch, applied to the
                        // rows that sit under the B6 header.
                        row = wb.Worksheets[0].Cells.Rows[7];
                        row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);

                        row = wb.Worksheets[0].Cells.Rows[10];
                        row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);
                    }
                }

                //save and close
                wb.Save(MapPath(fileName));
        }

        /// <summary>
        /// Prepares the template for the Excel button and returns its virtual path. When
        /// PAYHIST_DYN_COL is "1", WriteToExcel builds the dynamic template at FilePath from the
        /// data set and the period range. Otherwise the fixed template from GetGenerateFilename is
        /// patched in place by NormalExcel. An empty return means no template matched sPrintby, and
        /// the caller reports it as an invalid path.
        /// </summary>
        private string CustomizeTemplate(DataSet ds)
        {
            string reportPath = "";

            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ad = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();

            // This reads the same setup parameter as ExportReport, so the Excel and PDF buttons
            // choose between the dynamic and fixed layouts in the same way.
            if (ad.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
            {
                reportPath = FilePath;
                WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());
            }
            else
            {
                // The month is taken from characters at positions 4 and 5 of the period text:
                // "202403" gives 3. Text shorter than six characters throws
                // ArgumentOutOfRangeException, and non-digits throw FormatException. The button
                // handler's catch block shows either one as an error.
                reportPath = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), sPrintby);
                NormalExcel(reportPath);
            }

            return reportPath;
        }

        /// <summary>
        /// Handles the Excel button. After the gating checks it loads the data, prepares the
        /// template through CustomizeTemplate and picks the tables that match the chosen grouping.
        /// Everything is then passed to GenerateReport together with the report variables and the
        /// download token. Any exception thrown on the way is shown as an error dialog.
        /// </summary>
        protected void btnBrilliantExcel_Click(object sender, EventArgs e)
        {
            if (this.RadioBtnDepartmentDetailed.Checked == true)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by Department (Detailed) only support in Excel Format.", false, null);
            }
            else if (this.RadioBtnCostCentreDetailed.Checked == true)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by CostCentre (Detailed) only support in Excel Format.", false, null);
            }
            else
            {
                try
                {
                    // When Check returns false the handler does nothing more.
                    if (Check())
                    {
                        GetPageValue();
                                                
                        List<VariableClass> vars = listVariable();
                        // The token comes from the hidden field and is passed to GenerateReport.
                        // ExportReport sends the same value back in the fileDownloadToken cookie.
                        string TokenID = TokenValue.Value;

                        // 20200821 #9124 add checking to avoid error when sp call to generate report table          
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                        {
                            // The dictionary lists the tables that must exist and hold rows. When
                            // the check fails, tableNameWhichNoData is filled by the call and
                            // shown to the user as the warning text.
                            Dictionary<string, string> tableNameDic = new Dictionary<string, string>();

                            tableNameDic.Add("PPARA_RD", "PPARA_RD");
                            string tableNameWhichNoData = string.Empty;

                            // OpenDB runs first so that DbConn is open when it is passed by
                            // reference to the check.
                            OpenDB();
                            bool hasPpara = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(tableNameDic, ref tableNameWhichNoData, ref DbConn);
                            if (!hasPpara)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, tableNameWhichNoData.ToString(), false, null);
                                return;
                            }
                        }

                        DataSet ds = new DataSet();
                        // The empty DataSet created above is replaced at once by the result of
                        // LoadData. A null result ends the request with "Empty DataSet."
                        ds = LoadData(false);
                        if (ds == null)
                        {
                            MsgBox.MsgPrompt(this, "Empty DataSet.");
                            return;
                        }

                        // This must run after LoadData, because the dynamic branch passes ds to
                        // WriteToExcel.
                        string reportPath = CustomizeTemplate(ds);

                        if (string.IsNullOrEmpty(reportPath))
                        {
                            MsgBox.MsgPrompt(this, "Invalid file path for template!");
                            return;
                        }

                        string excelTypeModule = "PAYHISTORY";

                        List<DataTable> dtMapping = new List<DataTable>();
                        string groupingChoice = "";

                        // The grouping key and the mapping tables come from the checked radio
                        // button. Employee uses EMPTABLE alone. Department, cost centre, company
                        // and print-all each use PAYTABLE and PAYTABLE2. If none of these is
                        // checked, groupingChoice stays empty and the mapping list has no tables.
                        if (RadioBtnEmployee.Checked)
                        {
                            groupingChoice = "EMP_NO";
                            dtMapping.Add(ds.Tables["EMPTABLE"]);
                        }
                        else if (RadioBtnDepartment.Checked)
                        {
                            groupingChoice = "DEPARTMENT";
                            dtMapping.Add(ds.Tables["PAYTABLE"]);
                            dtMapping.Add(ds.Tables["PAYTABLE2"]);
                        }
                        else if (RadioBtnCostCentre.Checked)
                        {
                            groupingChoice = "COSTCENTER";
                            dtMapping.Add(ds.Tables["PAYTABLE"]);
                            dtMapping.Add(ds.Tables["PAYTABLE2"]);
                        }
                        else if (RadioBtnCompany.Checked || this.RadioButtonPrintAll.Checked)
                        {
                            groupingChoice = "COMPANY";
                            dtMapping.Add(ds.Tables["PAYTABLE"]);
                            dtMapping.Add(ds.Tables["PAYTABLE2"]);
                        }

                        // The remaining flags and the zero are passed as fixed values for the
                        // PAYHISTORY module.
                        GenerateReport(ds, dtMapping, groupingChoice, reportPath,
                           vars, excelTypeModule, TokenID, false, 0, false, true);
                    }
                }
                catch (Exception ex)
                {
                    // Every failure from the steps above ends here, including a bad period text,
                    // shown in a 450 by 200 error dialog.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), 450, 200, false);
                }
            }
        }

        /// <summary>
        /// Ticks the full-month box and selects every item in both cycle lists. It then disables
        /// both lists so the selection stays as set.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            this.ckbFullMonth.Checked = true;

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
                ckbCycle1.Items[i].Selected = true;

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
                ckbCycle2.Items[i].Selected = true;

            this.ckbCycle1.Enabled = false;
            this.ckbCycle2.Enabled = false;
        }

        /// <summary>
        /// Handles the PDF button with the same gating as the Excel button. Data loading and
        /// template selection happen inside ExportReport, which renders the result as PDF.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            if (this.RadioBtnDepartmentDetailed.Checked == true)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by Department (Detailed) only support in Excel Format.", false, null);
            }
            else if (this.RadioBtnCostCentreDetailed.Checked == true)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by CostCentre (Detailed) only support in Excel Format.", false, null);
            }
            else
            {
                try
                {
                    if (Check())
                    {
                        GetPageValue();

                        //  20200821  #9148 add checking to avoid error when sp call to generate report table
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                        {
                            Dictionary<string, string> tableNameDic = new Dictionary<string, string>();

                            tableNameDic.Add("PPARA_RD", "PPARA_RD");
                            string tableNameWhichNoData = string.Empty;

                            // As in the Excel handler, the connection is opened before DbConn is
                            // passed by reference.
                            OpenDB();
                            bool hasPpara = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(tableNameDic, ref tableNameWhichNoData, ref DbConn);
                            if (!hasPpara)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, tableNameWhichNoData.ToString(), false, null);
                                return;
                            }
                        }

                        // ExportReport writes the file and calls Response.End. In ASP.NET that
                        // raises ThreadAbortException, so nothing after the download runs in this
                        // request.
                        ExportReport(ReportFormat.PDF);
                    }
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), 450, 200, false);
                }
            }
        }

        /// <summary>
        /// Maps the print-by code to a fixed template path. E, D, C and Y give the EMP, DEP, CST
        /// and CMY files. Malaysia uses its own folder for all four codes, and Indonesia has its
        /// own folder only for E. Any other code, including DD and CD, returns an empty string.
        /// </summary>
        private string GetGenerateFilename(int iPeriod, string sPrintby)
        {
            string sFilename = string.Empty;

            if (sPrintby.Trim().ToUpper() == "E")
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP.xls" : EPayrollSession.Country == "INDONESIA" ? "../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP.xls" : "../upload/reportflex/PayHistoryReport_EMP.xls";
            else if (sPrintby.Trim().ToUpper() == "D")
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_DEP.xls" : "../upload/reportflex/PayHistoryReport_DEP.xls";
            else if (sPrintby.Trim().ToUpper() == "C")
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CST.xls" : "../upload/reportflex/PayHistoryReport_CST.xls";
            else if (sPrintby.Trim().ToUpper() == "Y")
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CMY.xls" : "../upload/reportflex/PayHistoryReport_CMY.xls";

            return sFilename;
        }

        /// <summary>
        /// Export Report
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            Method = "Export";
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ad = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            ExcelFile excel = null;

            // A value of "1" builds the report from the dynamic template. Any other value,
            // including a missing one, uses the fixed template through CreateReport.
            if (ad.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
            {
                excel = CreateReport_Customize();
            }

            else
            {
                excel = CreateReport();
            }

            // A null workbook comes from an invalid template path or a null data set. The else
            // branch shows adpPayhis.ErrMsg when it is set, and otherwise shows "No Data."
            if (excel != null)
            {
                // The whole file is built in memory and sent as one byte array, so Content-Length
                // matches the body exactly.
                using (MemoryStream file = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport PDFGen = new FlexCelPdfExport())
                            {
                                // A ddlReportFormat value of "P" gives portrait A4, and any other
                                // value gives landscape (A4Rotated). The same value also selects
                                // the portrait templates in FilePath.
                                TPaperSize PaperSize = ddlReportFormat.SelectedValue == "P" ? TPaperSize.A4 : TPaperSize.A4Rotated;
                                PDFGen.PageSize = new TPaperDimensions(PaperSize);
                                PDFGen.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel numbers sheets from 1, so this makes the first sheet
                                // active. ExportSheet then exports only that sheet.
                                excel.ActiveSheet = 1;
                                PDFGen.Workbook = excel;
                                PDFGen.BeginExport(file);
                                PDFGen.ExportSheet();
                                PDFGen.EndExport();
                                file.Position = 0;

                                Response.Clear();

                                // The cookie sends the token from TokenValue back to the browser
                                // together with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.pdf");
                                Response.AddHeader("Content-Length", file.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;

                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(file.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        // Every format other than PDF is sent as xlsx. Rows are autofitted first
                        // with an adjustment factor of 1.
                        default:
                            excel.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            excel.Save(file, TFileFormats.Xlsx);

                            file.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.xlsx");
                            Response.AddHeader("Content-Length", file.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;

                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(file.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(adpPayhis.ErrMsg))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, adpPayhis.ErrMsg, false, null);
                else
                {
                    MsgBox.MsgPrompt(this.Page, "No Data.");
                }
            }
        }

        /// <summary>
        /// Builds the report from the fixed template. It loads the data and opens the template with
        /// Aspose.Cells. For countries other than Malaysia it writes header placeholders and
        /// labels. It then saves to a temporary file, loads that file into a FlexCel XlsFile and
        /// runs FlexCelReport over it. It returns null when the template path is empty or the data
        /// set is null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile Result = new XlsFile(true);
            string filename = ((EPayrollToken)Session["EPayrollToken"]).QueryCode;
            filename = filename == "" ? "ALL" : filename;
            // An empty path results when sPrintby matches none of E, D, C or Y.
            string filepath = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), sPrintby);
            DataSet ds = null;
            ds = new DataSet();
            ds = LoadData(false);
            if (string.IsNullOrEmpty(filepath))
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }

            Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();

            Aspose.Cells.Cells osCells;
            Aspose.Cells.Row row = null;
            wb.Open(MapPath(filepath));
            Aspose.Cells.Worksheets ress = wb.Worksheets;
            Aspose.Cells.Worksheet sheet = ress[0];
            osCells = sheet.Cells;
            //--set style for rates
            Aspose.Cells.Style style1 = osCells[0, 1].GetStyle();
            Aspose.Cells.Style style2 = osCells[0, 2].GetStyle();
            Aspose.Cells.StyleFlag stylflag = new Aspose.Cells.StyleFlag();
            stylflag.NumberFormat = true;

            if (EPayrollSession.Country != "MALAYSIA")
            {
                if (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD"
                     || sPrintby.Trim().ToUpper() == "CD")
                {
                    // Text of the form <#TABLE.FIELD> is a FlexCel report tag. A1 receives the
                    // company name from EMPTABLE when the report runs.
                    osCells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");

                    // With both boxes ticked this yields "Company Reg. No: <#STATUTORY.COM_REGNO>
                    // CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>". With only the CPF box ticked it
                    // yields "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>" with no leading spaces. With
                    // neither ticked it stays empty.
                    string compRegAcc = string.Empty;

                    if (chkIncRCB.Checked)
                        compRegAcc += "Company Reg. No: <#STATUTORY.COM_REGNO>";
                    if (chkIncErCPFAcc.Checked)
                        compRegAcc += (!string.IsNullOrEmpty(compRegAcc)) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>";

                    osCells[1, 0].PutValue(compRegAcc);

                    // When neither line is wanted, Excel row 2 (index 1) is hidden and the user ID
                    // label moves up to M3 and N3. Otherwise the label sits in M2 and N2. Each
                    // branch clears the other pair, so only one copy appears.
                    if (!chkIncErCPFAcc.Checked && !chkIncRCB.Checked)
                    {
                        osCells.HideRow(1);
                        osCells["M3"].PutValue("User ID:");
                        osCells["N3"].PutValue("<#UserId>");
                        osCells["M2"].PutValue("");
                        osCells["N2"].PutValue("");
                    }
                    else
                    {
                        // The restored row takes the height of row 1.
                        osCells.UnhideRow(1, osCells.GetRowHeight(0));
                        osCells["M3"].PutValue("");
                        osCells["N3"].PutValue("");
                        osCells["M2"].PutValue("User ID:");
                        osCells["N2"].PutValue("<#UserId>");
                    }

                    // Only the C11 header text depends on the country: "JST" for Indonesia, "TAX"
                    // for every other country that reaches this branch.
                    if (EPayrollSession.Country == "INDONESIA")
                        osCells["C11"].PutValue("JST");
                    else
                        osCells["C11"].PutValue("TAX");

                    row = wb.Worksheets[0].Cells.Rows[12];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);

                    row = wb.Worksheets[0].Cells.Rows[15];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);
                }
                else
                {
                    //--CPF (Singapore)/JST (Indonesia)
                    if (EPayrollSession.Country == "INDONESIA")
                        osCells["B6"].PutValue("JST");
                    else
                        osCells["B6"].PutValue("CPF");

                    row = wb.Worksheets[0].Cells.Rows[7];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);

                    row = wb.Worksheets[0].Cells.Rows[10];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F") ? style1 : style2, stylflag);
                }
            }

            //save and close
            string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            // The patched copy is saved under a GUID-named temporary file, so the template on disk
            // is not changed and concurrent requests each get their own copy.
            wb.Save(tempPath);

            // The template was already opened above with this path, so this check only
            // guards the FlexCel step.
            if (!string.IsNullOrEmpty(filepath))
            {
                // The finally block deletes the temporary file whether Open succeeds or throws.
                // After Open, XlsFile holds the workbook in memory.
                try
                {
                    Result.Open(tempPath);
                }
                finally
                {
                    File.Delete(tempPath);
                }
                // AddTable registers every table in the data set by name, which lets tags such as
                // <#EMPTABLE.COMPANYNAME> resolve. SetValue supplies the single-value tags, such
                // as <#UserId> written into the header above.
                using (FlexCelReport report = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        report.AddTable(ds);
                        report.SetValue("CompanyName", GetCompanyName());
                        report.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                        // The date parts come from the server clock at run time. Time uses the
                        // long time format of the current culture.
                        report.SetValue("Days", System.DateTime.Now.Day.ToString());
                        report.SetValue("Months", System.DateTime.Now.Month.ToString());
                        report.SetValue("Years", System.DateTime.Now.Year.ToString());
                        report.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                        report.SetValue("UserId", sUserId);
                        report.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                        report.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                        report.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                        report.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                        report.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                        report.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                        report.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                        report.SetValue("Month", strMonth.Trim());
                        //default result no paging
                        if (sPageFlag == "0")
                        {
                            report.SetValue("Paging", "");
                        }
                        else
                        {
                            report.SetValue("Paging", "P");
                        }
                        report.Run(Result);
                        return Result;
                    }
                    // A null data set yields null, which ExportReport reports through
                    // adpPayhis.ErrMsg or as "No Data."
                    return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Customize create report template
        /// </summary>                
        /// <returns></returns>
        private ExcelFile CreateReport_Customize()
        {
            // This overload loads its own data. A null data set returns before any template is
            // written.
            DataSet ds = null;
            ds = LoadData(false);
            if (ds == null)
                return null;            
            else
            {
                XlsFile Result = new XlsFile(true);
                                                                                
                // WriteToExcel writes the dynamic template at FilePath, and Result.Open reads it
                // back. Both run under a static lock held on PayHistoryReports, so no other
                // request can rewrite the file between the write and the read.
                lock (PayHistoryReports.DynamicTemplateLock)
                {
                    WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());

                    Result.Open(MapPath(FilePath));
                }

                // From here on the report is filled from the in-memory copy, so the lock is no
                // longer needed.
                using (FlexCelReport report = new FlexCelReport())
                {
                    report.AddTable(ds);
                    report.SetValue("CompanyName", GetCompanyName());
                    report.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                    report.SetValue("Days", System.DateTime.Now.Day.ToString());
                    report.SetValue("Months", System.DateTime.Now.Month.ToString());
                    report.SetValue("Years", System.DateTime.Now.Year.ToString());
                    report.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                    report.SetValue("UserId", sUserId);
                    report.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                    report.SetValue("EmpNoFrom", ddlFromEmployee.SelectedItem.Text.ToString().Trim());
                    report.SetValue("EmpNoTo", ddlToEmployee.SelectedItem.Value.Trim());
                    report.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                    report.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                    report.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                    report.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                    report.SetValue("Month", strMonth.Trim());
                    //default result no paging
                    if (sPageFlag == "0")
                    {
                        report.SetValue("Paging", "");
                    }
                    else
                    {
                        report.SetValue("Paging", "P");
                    }
                    // Run fills the in-memory workbook, and that workbook is returned for export.
                    report.Run(Result);
                    return Result;
                }
            }
        }

        /// <summary>
        /// Customize create report template
        /// </summary>                
        /// <returns></returns>
        private ExcelFile CreateReport_Customize(DataSet ds)
        {
            // This overload takes the data set from its caller and otherwise follows the same
            // steps as the one above: write and reopen the template under the lock, then fill it.
            if (ds == null)
                return null;
            else
            {
                XlsFile Result = new XlsFile(true);

                lock (PayHistoryReports.DynamicTemplateLock)
                {
                    WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());

                    Result.Open(MapPath(FilePath));
                }

                using (FlexCelReport report = new FlexCelReport())
                {
                    report.AddTable(ds);
                    report.SetValue("CompanyName", GetCompanyName());
                    report.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                    report.SetValue("Days", System.DateTime.Now.Day.ToString());
                    report.SetValue("Months", System.DateTime.Now.Month.ToString());
                    report.SetValue("Years", System.DateTime.Now.Year.ToString());
                    report.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                    report.SetValue("UserId", sUserId);
                    report.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                    report.SetValue("EmpNoFrom", ddlFromEmployee.SelectedItem.Text.ToString().Trim());
                    report.SetValue("EmpNoTo", ddlToEmployee.SelectedItem.Value.Trim());
                    report.SetValue("DepFrom", ddlDepFrom.SelectedItem.Value.Trim());
                    report.SetValue("DepTo", ddlDepTo.SelectedItem.Value.Trim());
                    report.SetValue("CenterFrom", ddlCostcentreFrom.SelectedItem.Value.Trim());
                    report.SetValue("CenterTo", ddlCostcentreTo.SelectedItem.Value.Trim());
                    report.SetValue("Month", strMonth.Trim());
                    //default result no paging
                    if (sPageFlag == "0")
                    {
                        report.SetValue("Paging", "");
                    }
                    else
                    {
                        report.SetValue("Paging", "P");
                    }
                    report.Run(Result);
                    return Result;
                }
            }
        }

        /// <summary>
        /// Computes the dynamic template path. isNonPivot takes precedence over everything, then
        /// the Malaysia folder, and then the Indonesia folder for E, DD and CD only. For E, D, C
        /// and Y, a ddlReportFormat of "P" chooses a portrait file. Singapore with FontSize "1"
        /// uses the FontSize variants, and the Partial variant when Difference is above 5. For
        /// example, "D", pivot, Singapore, "P", FontSize "1" and Difference 6 gives
        /// PayHistoryReport_DEP_Dynamic_Portrait_FontSize_Partial.xls.
        /// </summary>
        private string FilePath
        {
            get
            {
                string sFilename = string.Empty;

                if (sPrintby.Trim().ToUpper() == "E")
                    sFilename = isNonPivot ? "../Upload/ReportFlex/PayHistoryReport_EMP_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP_Dynamic.xls" : EPayrollSession.Country == "INDONESIA" ? "../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP_Dynamic.xls" : ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? "../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic_Portrait_FontSize_Partial.xls" : "../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic_Portrait_FontSize.xls") : "../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic_Portrait.xls") : "../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls");
                else if (sPrintby.Trim().ToUpper() == "D")
                    sFilename = isNonPivot ? "../Upload/ReportFlex/PayHistoryReport_DEP_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_DEP_Dynamic.xls" : ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? "../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic_Portrait_FontSize_Partial.xls" : "../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic_Portrait_FontSize.xls") : "../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic_Portrait.xls") : "../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic.xls");
                else if (sPrintby.Trim().ToUpper() == "DD")
                    sFilename = isNonPivot ? "../Upload/ReportFlex/PayHistoryReport_EMP_DEPDetail_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP_Dynamic.xls" : EPayrollSession.Country == "INDONESIA" ? "../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP_Dynamic.xls" : "../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls");
                else if (sPrintby.Trim().ToUpper() == "C")
                    sFilename = isNonPivot ? "../Upload/ReportFlex/PayHistoryReport_CST_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CST_Dynamic.xls" : ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? "../Upload/ReportFlex/PayHistoryReport_CST_Dynamic_Portrait_FontSize_Partial.xls" : "../Upload/ReportFlex/PayHistoryReport_CST_Dynamic_Portrait_FontSize.xls") : "../Upload/ReportFlex/PayHistoryReport_CST_Dynamic_Portrait.xls") : "../Upload/ReportFlex/PayHistoryReport_CST_Dynamic.xls");
                else if (sPrintby.Trim().ToUpper() == "CD")
                    sFilename = isNonPivot ? "../Upload/ReportFlex/PayHistoryReport_EMP_CSTDetail_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP_Dynamic.xls" : EPayrollSession.Country == "INDONESIA" ? "../Upload/ReportFlex/Indonesia/PayHistoryReport_EMP_Dynamic.xls" : "../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls");
                else if (sPrintby.Trim().ToUpper() == "Y")
                    sFilename = isNonPivot ? "../Upload/ReportFlex/PayHistoryReport_CMY_NonPivot.xls" : (EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CMY_Dynamic.xls" : ddlReportFormat.SelectedValue == "P" ? (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" ? (Difference > 5 ? "../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic_Portrait_FontSize_Partial.xls" : "../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic_Portrait_FontSize.xls") : "../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic_Portrait.xls") : "../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic.xls");
                // An unmatched code leaves the path empty. CustomizeTemplate passes that on, and
                // the Excel button reports it as an invalid template path.
                return sFilename;
            }
        }

        /// <summary>
        /// Returns the three-letter English abbreviation for 1 to 12, and an empty string for any
        /// other value, including 0 and negative numbers.
        /// </summary>
        private string GetMonthName(int Value)
        {
            switch (Value)
            {
                case 1:
                    return "Jan";
                case 2:
                    return "Feb";
                case 3:
                    return "Mar";
                case 4:
                    return "Apr";
                case 5:
                    return "May";
                case 6:
                    return "Jun";
                case 7:
                    return "Jul";
                case 8:
                    return "Aug";
                case 9:
                    return "Sep";
                case 10:
                    return "Oct";
                case 11:
                    return "Nov";
                case 12:
                    return "Dec";
                default:
                    return string.Empty;
            }
        }
        #endregion //Private method
    }
}
