/*
 * Builds the yearly pay history report and sends report files to the browser. LoadPayHistory fills
 * the shared DbConn.dbDataSet with EMPTABLE, PAYTABLE, PAYTABLE2 and STATUTORY, the table names
 * the template tags refer to. CreatePayHistory edits a template and saves it to a per-request
 * working file. It uses WriteToExcel for the dynamic month layout, or edits the static template
 * itself. The path of that file is passed through the payHistWorkPath field. FlexCel then opens
 * the file, deletes it and runs the report. ExportToPDF and GenerateTextFile write the finished
 * workbook, PDF, zip or text straight to Response and end the request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Services.Description;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Iras.CompanyService;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.IO;
using Lorrerex.WebUtil;
using FlexCel.Core;
using System.Text;
using Aspose.Cells;
using Lorrerex.DbUtil;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// Path of this request's working copy of the template. WriteToExcel or the static branch
        /// of CreatePayHistory sets it, and CreatePayHistory opens it and then deletes it. The GUID
        /// in the file name gives each request its own file.
        /// </summary>
        private string payHistWorkPath;

        /// <summary>
        /// Chooses the output by PdfFileName. "FormIR8ECheckingReport" is sent as an .xls workbook.
        /// Any other name is rendered to PDF, and that PDF is zipped together with text files when
        /// ZerorizeList or CheckList8A is non-empty. A null xls writes nothing at all. Each branch
        /// that writes output also sets the fileDownloadToken cookie from TokenValue.Value.
        /// </summary>
        private void ExportToPDF(ExcelFile xls, string PdfFileName)
        {
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    if (PdfFileName == "FormIR8ECheckingReport")
                    {
                        // The last argument of AutofitRowsOnWorkbook scales the computed row
                        // heights, so 1 keeps them as calculated. Autofit runs before Save so the
                        // saved file carries the new heights.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(ms);
                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".xls");
                        // The length comes from the same stream that BinaryWrite sends, so the
                        // header matches the body.
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        // Sets IsHasCheckingReport to empty, because this branch delivers the
                        // checking report itself as the file.
                        Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));
                        Response.Flush();
                        // Response.End stops page processing here, so nothing else is appended to
                        // the workbook bytes.
                        Response.End();
                    }
                    else
                    {
                        using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                        {
                            // ReplaceAllFonts maps the workbook fonts to the standard PDF fonts
                            // instead of embedding them.
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                            // FlexCel sheet indexes start at 1, so the first sheet is the one
                            // ExportSheet renders.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            // "VoluntaryReport" skips every page-size and autofit setting below
                            // and keeps the template's own settings.
                            if (PdfFileName == "VoluntaryReport")
                            {
                            }
                            else
                            {
                                // These three reports print landscape; every other name prints
                                // portrait A4.
                                if (PdfFileName == "APP8B" || PdfFileName == "CPFVarianceReport" || PdfFileName == "PayHistory")
                                {
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(TPaperSize.A4_Rotated);
                                }
                                else
                                {
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(TPaperSize.A4);
                                }
                                // Row-height scale per report: 1 for A, Appendix8A, APP8B and
                                // CPFVarianceReport; 0.8 for PayHistory; 0.9 for anything else.
                                if (PdfFileName == "A" || PdfFileName == "Appendix8A" || PdfFileName == "APP8B" || PdfFileName == "CPFVarianceReport")
                                {
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, 1f);
                                }
                                else if (PdfFileName == "PayHistory")
                                {
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, .8f);
                                }
                                else
                                {
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, .9f);
                                }
                                // This runs after the scaling above, so the last autofit wins. For
                                // example, APP8B is fitted at 1 and then refitted at 1.1, and any
                                // report is refitted at 1.1 when item.sPARAM is "AR".
                                if (PdfFileName == "APP8B" || item.sPARAM == "AR")
                                {
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, 1.1f);
                                }
                            }
                            // A non-empty text list switches the output to a zip holding IR8A.pdf
                            // plus the lists. Otherwise a bare PDF is sent.
                            if (ZerorizeList != string.Empty || CheckList8A != string.Empty)
                            {
                                // StreamWriter encodes the text as UTF-8. txt1 and txt2 stay null
                                // for an empty list, and the zip step checks for that before
                                // adding an entry.
                                MemoryStream ms1 = new MemoryStream();
                                StreamWriter sw = new StreamWriter(ms1);
                                byte[] txt1 = null, txt2 = null;
                                if (ZerorizeList != string.Empty)
                                {
                                    sw.Write(ZerorizeList);
                                    sw.Flush();
                                    sw.Close();
                                    txt1 = ms1.ToArray();
                                    ms1.Flush();
                                    ms1.Close();
                                }
                                if (CheckList8A != string.Empty)
                                {
                                    // A fresh stream and writer are needed, because closing the
                                    // writer above also closed the first stream.
                                    ms1 = new MemoryStream();
                                    sw = new StreamWriter(ms1);
                                    sw.Write(CheckList8A);
                                    sw.Flush();
                                    sw.Close();
                                    txt2 = ms1.ToArray();
                                    ms1.Flush();
                                    ms1.Close();
                                }
                                // PrintToFit with 0 vertical pages lets the sheet run to as many
                                // pages down as it needs.
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                // BeginExport, ExportSheet and EndExport have to run in this order
                                // to produce a complete PDF in ms.
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.BinaryWrite(ms.ToArray());
                                // The PDF bytes are copied out here, before ms is closed, to
                                // become the IR8A.pdf entry.
                                byte[] data1 = ms.ToArray();
                                ms.Flush();
                                ms.Close();

                                // Clearing content and headers before the zip headers are set
                                // keeps only the zip in the response.
                                Response.Clear();
                                Response.ClearContent();
                                Response.ClearHeaders();

                                Response.Charset = "UTF-8";
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/zip";
                                Response.Buffer = true;

                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                if (IsHasCheckingReport != string.Empty) Response.AppendCookie(new HttpCookie("IsHasCheckingReport", IsHasCheckingReport));
                                else Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));
                                // The zip name is IR8A followed by the local time in
                                // _yyyy_MM_dd_HHmmss form.
                                Response.AddHeader("Content-Disposition", "attachment; filename=IR8A" + DateTime.Now.ToString("_yyyy_MM_dd_HHmmss") + ".zip");


                                // The zip is written directly to the response stream. The entries
                                // are the optional ZerorizeNegativeAllowance.txt and
                                // IrasCheckingList.txt, then IR8A.pdf, which is added every time
                                // this branch runs.
                                using (ZipOutputStream oututStream = new ZipOutputStream(Response.OutputStream))
                                {
                                    // This empty-named entry is only an initial value. It is
                                    // replaced before any PutNextEntry call, so it never reaches
                                    // the archive.
                                    ZipEntry entry = new ZipEntry("");
                                    if (txt1 != null && txt1.Length > 0)
                                    {
                                        entry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                                        oututStream.PutNextEntry(entry);
                                        oututStream.Write(txt1, 0, txt1.Length);
                                    }
                                    if (txt2 != null && txt2.Length > 0)
                                    {
                                        entry = new ZipEntry("IrasCheckingList.txt");
                                        oututStream.PutNextEntry(entry);
                                        oututStream.Write(txt2, 0, txt2.Length);
                                    }

                                    entry = new ZipEntry("IR8A.pdf");
                                    oututStream.PutNextEntry(entry);
                                    oututStream.Write(data1, 0, data1.Length);
                                    oututStream.Flush();
                                    // Finish writes the zip's closing directory. Without it the
                                    // archive would be incomplete.
                                    oututStream.Finish();
                                }




                                // Flush, SuppressContent and CompleteRequest end the request
                                // without Response.End. SuppressContent stops any later page
                                // output from being appended after the zip bytes.
                                Response.Flush();
                                Response.SuppressContent = true;
                                HttpContext.Current.ApplicationInstance.CompleteRequest();

                            }
                            else
                            {
                                // Same fit-to-page settings as the zip branch, but the PDF is sent
                                // alone under PdfFileName.pdf.
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".pdf");
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";  //Important! Mime type must be set to application/pdf
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                // Response.End stops further page output after the PDF.
                                Response.End();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the builder's text as a UTF-8 download named fileName. The bytes are produced
        /// first, so Content-Length can be set exactly. Buffering and clearing before the headers
        /// leave only this file in the response, and Response.End stops the page afterwards.
        /// </summary>
        protected void GenerateTextFile(StringBuilder sb, string fileName)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);
            byte[] txt = null;
            sw.Write(sb.ToString());
            sw.Flush();
            sw.Close();
            txt = ms.ToArray();
            ms.Flush();
            ms.Close();

            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            Response.AddHeader("Content-Length", txt.Length.ToString());
            Response.BinaryWrite(txt);
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.Flush();
            Response.End();
        }
        /// <summary>
        /// Loads the report data into this.DbConn.dbDataSet and returns that same DataSet object,
        /// so callers and later loads share its tables. With Printby "E", employees are reshaped so
        /// there is one EMPTABLE row per company they were paid in. Summary and contribution pay
        /// codes are then dropped from the pay tables.
        /// </summary>
        private DataSet LoadPayHistory(Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem itemPayhis)
        {
            Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter adapter = new Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter();

            // Multi-currency handling is on only when sMultiCurrency, trimmed and lower-cased,
            // equals "multi".
            adapter.MultiCurrencyHelper = new Lorrerex.DbUtil.MultiCurrencyFAMOUNTHelper(Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.sMultiCurrency.Trim().ToLower() == "multi");
            //Load Employee Table
            bool b_loadEmp = adapter.OpenEmpTable(ref this.DbConn, false, "EMPTABLE", itemPayhis, true, eo: null);

            //Load Monthly Pay Table
            bool b_loadPay = adapter.OpenTempPaymentTable(ref this.DbConn, false, "PAYTABLE", "PAYTABLE2", itemPayhis, true, false, eo: null);

            // STATUTORY supplies the COM_REGNO and ERCPF_ACCNO values used by the template header
            // tags.
            adapter.GetStatutoryInfo(ref this.DbConn, "STATUTORY");

            // New rows are collected here and added only after the loop, because adding rows to
            // EMPTABLE while enumerating it would throw.
            List<DataRow> rowToAdd = new List<DataRow>();
            if (itemPayhis.Printby == "E")
            {
                // Delete only marks a row. Rows stay in the collection until the AcceptChanges
                // after the loop, so enumeration continues.
                foreach (DataRow empRow in this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] result = this.DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + empRow["EMP_NO"].ToString().Trim() + "'");
                    DataRow[] result2 = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + empRow["EMP_NO"].ToString().Trim() + "'");
                    // An employee with no rows in either pay table is dropped from the report.
                    if (result.Length == 0 || result2.Length == 0)
                    {
                        empRow.Delete();
                    }
                    else
                    {
                        // dtPay holds the distinct company codes found in this employee's PAYTABLE
                        // rows.
                        DataView mViewPay = new DataView(this.DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + empRow["EMP_NO"].ToString().Trim() + "'").CopyToDataTable<DataRow>());
                        DataTable dtPay = mViewPay.ToTable(true, new string[] { "COMPANYCODE" });

                        // Empty unless the MCO version is reporting "ALL" companies. In that case
                        // it lists the companies sharing the session's registration number.
                        List<string> lstUENCompany = GetUENCompany();
                        if (dtPay != null && dtPay.Rows.Count > 0)
                        {
                            foreach (DataRow empRow2 in dtPay.Rows)
                            {
                                // A copy is made for each paying company other than the employee's
                                // own. Under MCO with "ALL", only companies in the UEN list
                                // qualify. For example, an employee of C1 with pay rows in C1 and
                                // C2 gains one extra row for C2.
                                if (!empRow["COMPANYCODE"].ToString().Trim().Equals(empRow2["COMPANYCODE"].ToString().Trim())
                                        && ((!this.item.IsMcoVersion) || (this.item.IsMcoVersion && this.item.sCompanyCode != "ALL")
                                            || (this.item.IsMcoVersion && this.item.sCompanyCode == "ALL" && lstUENCompany.Contains(empRow2["COMPANYCODE"].ToString().Trim()))))
                                {
                                    DataRow newRow = this.DbConn.dbDataSet.Tables["EMPTABLE"].NewRow();
                                    // The copy starts from every value of the original row. Then
                                    // COMPANYCODE, DEPARTMENT and COMPANYNAME are replaced with
                                    // values for the paying company.
                                    newRow.ItemArray = empRow.ItemArray.Clone() as object[];
                                    newRow["COMPANYCODE"] = empRow2["COMPANYCODE"].ToString().Trim();
                                    newRow["DEPARTMENT"] = adapter.GETDEPARTMENT(empRow2["COMPANYCODE"].ToString().Trim(), empRow["EMP_NO"].ToString().Trim(), ref this.DbConn, false, itemPayhis);
                                    CompanyBALClient CompanyBal = new CompanyBALClient();
                                    newRow["COMPANYNAME"] = CompanyBal.LoadNamebyCode(new Company { Code = empRow2["COMPANYCODE"].ToString().Trim() }, accessToken);
                                    rowToAdd.Add(newRow);
                                }
                            }
                        }

                        // Now the employee's own company must have rows in both pay tables. If it
                        // does not, the original row goes but the per-company copies are kept.
                        result = this.DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + empRow["EMP_NO"].ToString().Trim() + "' AND COMPANYCODE='" + empRow["COMPANYCODE"].ToString().Trim() + "'");
                        result2 = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + empRow["EMP_NO"].ToString().Trim() + "' AND COMPANYCODE='" + empRow["COMPANYCODE"].ToString().Trim() + "'");
                        if (result.Length == 0 || result2.Length == 0)
                        {
                            empRow.Delete();
                        }
                        else
                        {
                            // Under MCO with "ALL", an employee whose own company is outside the
                            // UEN list is dropped.
                            if (this.item.IsMcoVersion && this.item.sCompanyCode == "ALL" && !lstUENCompany.Contains(empRow["COMPANYCODE"].ToString().Trim()))
                                empRow.Delete();
                        }
                    }
                }
                // Removes the rows marked deleted before the copies are added, so the copies are
                // not affected by those deletes.
                this.DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                // Both branches sort by the selected sort column in ascending order. They then
                // replace EMPTABLE with a materialised copy of the same name, so appended copies
                // are placed in sort order and the report reads rows in that order.
                if (rowToAdd.Count > 0)
                {
                    foreach (DataRow rx in rowToAdd)
                    {
                        this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Add(rx);
                    }
                    DataView destView = this.DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;
                    destView.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable copyTable = destView.ToTable("EMPTABLE");
                    this.DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    this.DbConn.dbDataSet.Tables.Add(copyTable);
                }
                else
                {
                    DataView destView = this.DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;
                    destView.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable copyTable = destView.ToTable("EMPTABLE");
                    this.DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    this.DbConn.dbDataSet.Tables.Add(copyTable);
                }

            }

            // NVC is removed from both pay tables. The codes after it are removed from PAYTABLE2
            // only, so they do not appear as lines in that section.
            DataRow[] Rows;
            Rows = null;
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE"].Select("PAYCODE = 'NVC'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            // Commits the PAYTABLE deletions so the marked rows are actually removed.
            this.DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NVC'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }

            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NETT WAGES'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'BASIC SALARY'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'FULL BASIC'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPEE'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPER'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPEE'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            Rows = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPER'");
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i].Delete();
            }
            // Commits all the PAYTABLE2 deletions made above.
            this.DbConn.dbDataSet.Tables["PAYTABLE2"].AcceptChanges();

            // With no employees left, the pay tables are emptied so the report has no pay rows
            // without an employee.
            if (this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count == 0)
            {
                this.DbConn.dbDataSet.Tables["PAYTABLE"].Clear();
                this.DbConn.dbDataSet.Tables["PAYTABLE2"].Clear();
            }

            return this.DbConn.dbDataSet;
        }

        /// <summary>
        /// Returns the CODE values of companies that share
        /// PayrollSession.CompanyRegistrationNumber, loaded only for the MCO version with "ALL". In
        /// any other case the list is empty. If the load fails, an error message is shown, the
        /// connection is closed, and whatever dtUEN holds is returned.
        /// </summary>
        private List<string> GetUENCompany()
        {
            DataTable dtUEN = new DataTable();
            if (this.item.IsMcoVersion && this.item.sCompanyCode == "ALL")
            {
                CommonAdapter CAdapter = new CommonAdapter();
                if (!CAdapter.LoadCompanyByUEN(ref this.DbConn, false, ref dtUEN, Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg);
                    CloseDB();
                }
            }

            List<string> lstUENCompany = new List<string>();
            if (dtUEN != null && dtUEN.Rows.Count > 0)
            {
                foreach (DataRow dr in dtUEN.Rows)
                {
                    lstUENCompany.Add(dr["CODE"].ToString());
                }
            }

            return lstUENCompany;
        }
        /// <summary>
        /// Builds the filled pay history workbook from dataSet. When setup parameter
        /// PAYHIST_DYN_COL is "1", the dynamic template is used; otherwise the static one is
        /// edited. Either way, the saved working copy at payHistWorkPath is opened and run through
        /// FlexCelReport. Returns null when dataSet is null.
        /// </summary>
        private ExcelFile CreatePayHistory(DataSet dataSet)
        {
            XlsFile xlsf = new XlsFile(true);
            string query = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).QueryCode;
            query = query == "" ? "ALL" : query;

            string isDynColumn = string.Empty;
            BaseAdapter adapter = new BaseAdapter();
            // With the dynamic-column setting on, WriteToExcel writes a working copy of the
            // dynamic template. Otherwise a copy of the static template is edited here.
            if (adapter.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
            {
                // The period runs from month 01 to month 12 of LoginSession.Year, so the dynamic
                // layout always covers the full year.
                isDynColumn = "../IrasTemplate/PayHistoryReport_EMP_Dynamic.xls";
                WriteToExcel(dataSet, "E", LoginSession.Year + "01", LoginSession.Year + "12");
            }
            else
            {
                isDynColumn = "../IrasTemplate/PayHistoryReport_EMP.xls";

                Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
                workbook.Open(Page.MapPath(isDynColumn));
                Aspose.Cells.Worksheets sheets = workbook.Worksheets;
                Aspose.Cells.Worksheet sheet = sheets[0];
                Cells cells = sheet.Cells;
                // Cells B1 and C1 of the template act as number-format samples with no decimals
                // and two decimals. With only NumberFormat set in the flag, ApplyStyle copies just
                // the format.
                Aspose.Cells.Style styleWithNoDecimalPlace = cells[0, 1].GetStyle();
                Aspose.Cells.Style styleWithTwoDecimalPlace = cells[0, 2].GetStyle();
                Aspose.Cells.StyleFlag sf;
                sf = new Aspose.Cells.StyleFlag();
                sf.NumberFormat = true;

                if (PayrollSession.Country != "MALAYSIA")
                {
                    // These edits are written to this request's own working copy of the
                    // template by workbook.Save below.
                    cells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");
                    // With only company registration ticked, the line shows "Company Reg. No: …".
                    // With only CPF account ticked, it shows "CPF ACC. No: …". With both ticked,
                    // the two parts are joined by two spaces.
                    string stringinfo = string.Empty;
                    if (chkIncRCB.Checked)
                        stringinfo += "Company Reg. No: <#STATUTORY.COM_REGNO>";
                    if (chkIncErCPFAcc.Checked)
                        stringinfo += !string.IsNullOrEmpty(stringinfo) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>";

                    cells[1, 0].PutValue(stringinfo);
                    // When the second header line is empty, that row is hidden and the User ID
                    // label moves up into row 3. Otherwise it sits in row 2, beside the visible
                    // line.
                    if (!chkIncErCPFAcc.Checked && !chkIncRCB.Checked)
                    {
                        cells.HideRow(1);
                        cells["M3"].PutValue("User ID:");
                        cells["N3"].PutValue("<#UserId>");
                        cells["M2"].PutValue("");
                        cells["N2"].PutValue("");
                    }
                    else
                    {
                        cells.UnhideRow(1, cells.StandardHeight);
                        cells["M3"].PutValue("");
                        cells["N3"].PutValue("");
                        cells["M2"].PutValue("User ID:");
                        cells["N2"].PutValue("<#UserId>");
                    }
                    // Indonesia labels its section "JST" in C10; other countries label "TAX" in
                    // C11.
                    if (PayrollSession.Country == "INDONESIA") cells["C10"].PutValue("JST");
                    else cells["C11"].PutValue("TAX");
                    // Rows 13 and 16 of the sheet (indexes 12 and 15) hold the amounts. NoDecimal
                    // "F" selects the format with no decimals; any other value selects two
                    // decimals.
                    Row romow = workbook.Worksheets[0].Cells.Rows[12];

                    romow.ApplyStyle(PayrollSession.NoDecimal == "F" ? styleWithNoDecimalPlace : styleWithTwoDecimalPlace, sf);

                    romow = workbook.Worksheets[0].Cells.Rows[15];
                    romow.ApplyStyle(PayrollSession.NoDecimal == "F" ? styleWithNoDecimalPlace : styleWithTwoDecimalPlace, sf);
                }

                // The copy is saved beside the template under a GUID name, so concurrent requests
                // write separate files.
                payHistWorkPath = Path.Combine(Path.GetDirectoryName(Page.MapPath(isDynColumn)), "PayHistory_" + Guid.NewGuid().ToString("N") + ".xls");
                workbook.Save(payHistWorkPath);
            }
            if (!string.IsNullOrEmpty(isDynColumn))
            {
                // The finally block deletes the working copy even if Open throws. After Open, xlsf
                // holds the workbook in memory, so the file is no longer needed.
                try
                {
                    xlsf.Open(payHistWorkPath);
                }
                finally
                {
                    if (payHistWorkPath != null) File.Delete(payHistWorkPath);
                }
                // FlexCelReport replaces each <#…> tag in the template with dataSet columns or the
                // named values set below.
                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    if (dataSet != null)
                    {
                        fr.AddTable(dataSet);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("query", !string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL");
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", PayrollSession.sUserId);
                        // Produces text of the form " From Period yyyy01 To Period yyyy12" for the
                        // report header.
                        fr.SetValue("PeriodFromAndTo", " " + "From Period" + " " + LoginSession.Year + "01" + " " + "To Period" + " " + LoginSession.Year + "12");
                        fr.SetValue("EmpNoFrom", ddlEmployeeFrom.SelectedValue);
                        fr.SetValue("EmpNoTo", ddlEmployeeTo.SelectedValue);
                        fr.SetValue("Month", "Full Month");
                        fr.SetValue("Paging", "P");
                        // Run fills xlsf in place, and the filled workbook is what is returned.
                        fr.Run(xlsf);

                        return xlsf;
                    }
                    else return null;
                }
            }
            else
            {
                //report doesn't exist;
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }
        /// <summary>
        /// Rebuilds the month columns of the dynamic template from the period range and saves the
        /// result to a working copy for this request, which FlexCel then opens.
        /// </summary>
        private void WriteToExcel(DataSet ds, string sPrintby, string PeriodFrom, string PeriodTo)
        {

            DataTable dt = ds.Tables["PAYTABLE"];
            string isDynColumn = "../IrasTemplate/PayHistoryReport_EMP_Dynamic.xls";
            string URLGen = this.Server.MapPath(isDynColumn);

            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            workbook.Open(URLGen);
            Aspose.Cells.Worksheets sheets = workbook.Worksheets;
            Aspose.Cells.Worksheet sheet = sheets[0];
            Cells cells = sheet.Cells;
            Aspose.Cells.Style styleWithNoDecimalPlace = cells[0, 1].GetStyle();
            Aspose.Cells.Style styleWithTwoDecimalPlace = cells[0, 2].GetStyle();
            // Zero-based row indexes for the month header and the two amount rows. For "E" these
            // are 10, 12 and 15, which are sheet rows 11, 13 and 16.
            int iPrintPage = 0, iPrintPageJST = 0, iPrintPageCPF = 0;
            Aspose.Cells.StyleFlag sf;
            sf = new Aspose.Cells.StyleFlag();
            sf.NumberFormat = true;
            if (sPrintby.Trim().ToUpper() == "E")
            {
                iPrintPage = 10; iPrintPageJST = 12; iPrintPageCPF = 15;
                cells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");
                string stringinfo = string.Empty;
                if (chkIncRCB.Checked)
                    stringinfo += "Company Reg. No: <#STATUTORY.COM_REGNO>";
                if (chkIncErCPFAcc.Checked)
                    stringinfo += !string.IsNullOrEmpty(stringinfo) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>";

                cells[1, 0].PutValue(stringinfo);
                if (!chkIncErCPFAcc.Checked && !chkIncRCB.Checked)
                {
                    cells.HideRow(1);
                    cells["M3"].PutValue("User ID:");
                    cells["N3"].PutValue("<#UserId>");
                    cells["M2"].PutValue("");
                    cells["N2"].PutValue("");
                }
                else
                {
                    cells.UnhideRow(1, cells.StandardHeight);
                    cells["M3"].PutValue("");
                    cells["N3"].PutValue("");
                    cells["M2"].PutValue("User ID:");
                    cells["N2"].PutValue("<#UserId>");
                }

                // Blanks columns D to T in the three rows, so none of the template's old month
                // columns remain before the new ones are written.
                for (int i = 3; i < 20; i++)
                {
                    cells[iPrintPage, i].PutValue("");
                    cells[iPrintPageJST, i].PutValue("");
                    cells[iPrintPageCPF, i].PutValue("");
                }
                // Periods are yyyyMM, so characters 4–5 give the month. From 01 to 12 gives dif
                // 11, so the loop below writes 12 columns, D to O, and "YTD Total" lands in column
                // P.
                int intfrom = PeriodFrom.Substring(4, 2).ToInt();
                int intTo = PeriodTo.Substring(4, 2).ToInt();
                int dif = intTo - intfrom;
                int iRow = 3;
                // Outside Malaysia, Indonesia labels B10 "JST" and other countries label B11
                // "CPF".
                if (PayrollSession.Country != "MALAYSIA")
                {
                    if (PayrollSession.Country == "INDONESIA" && sPrintby.Trim().ToUpper() == "E") cells["B10"].PutValue("JST");
                    else  cells["B11"].PutValue("CPF");
                }
                // Rows 13 and 16 take the number format chosen by NoDecimal, in the same way as in
                // the static template.
                Row romow = workbook.Worksheets[0].Cells.Rows[12];

                romow.ApplyStyle(PayrollSession.NoDecimal == "F" ? styleWithNoDecimalPlace : styleWithTwoDecimalPlace, sf);

                romow = workbook.Worksheets[0].Cells.Rows[15];
                romow.ApplyStyle(PayrollSession.NoDecimal == "F" ? styleWithNoDecimalPlace : styleWithTwoDecimalPlace, sf);
                // Each pass writes a month name and the AMOUNT tag for that month number, for
                // example AMOUNT3 for Mar. The month wraps from 12 back to 1.
                for (int s = 1; s <= dif + 1; s++)
                {
                    cells[iPrintPage, iRow].PutValue(GetMonthName(intfrom));
                    cells[iPrintPageJST, iRow].PutValue("<#PAYTABLE.AMOUNT" + intfrom.ToString() + ">");
                    cells[iPrintPageCPF, iRow].PutValue("<#PAYTABLE2.AMOUNT" + intfrom.ToString() + ">");
                    iRow++;
                    intfrom = (intfrom == 12 ? 1 : intfrom + 1);
                }

                cells[iPrintPage, iRow].PutValue("YTD Total");
                cells[iPrintPageJST, iRow].PutValue("<#PAYTABLE.TAMOUNT>");
                // FlexCel's if tag deletes the row when PAYTABLE2.TAMOUNT equals 0; otherwise it
                // shows the total.
                cells[iPrintPageCPF, iRow].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT>)>");
            }
            else
            {
                // The other print mode uses different row indexes for the month header and amount
                // rows, one row higher for Malaysia than for other countries.
                iPrintPage = PayrollSession.Country == "MALAYSIA" ? 4 : 5;
                iPrintPageJST = PayrollSession.Country == "MALAYSIA" ? 6 : 7;
                iPrintPageCPF = PayrollSession.Country == "MALAYSIA" ? 9 : 10;
                for (int i = 3; i < 20; i++)
                {
                    cells[iPrintPage, i].PutValue("");
                    cells[iPrintPageJST, i].PutValue("");
                    cells[iPrintPageCPF, i].PutValue("");
                }
                int intfrom = PeriodFrom.Substring(iPrintPage, 2).ToInt();
                int intTo = PeriodTo.Substring(iPrintPage, 2).ToInt();
                int iRow = 3;
                if (PayrollSession.Country != "MALAYSIA")
                {
                    if (PayrollSession.Country == "INDONESIA")  cells["B5"].PutValue("JST");
                    else cells["B6"].PutValue("CPF");
                }
                // In this mode the number format is applied to the two amount rows chosen above.
                Row romow = workbook.Worksheets[0].Cells.Rows[iPrintPageJST];
                romow.ApplyStyle(PayrollSession.NoDecimal == "F" ? styleWithNoDecimalPlace : styleWithTwoDecimalPlace, sf);

                romow = workbook.Worksheets[0].Cells.Rows[iPrintPageCPF];
                romow.ApplyStyle(PayrollSession.NoDecimal == "F" ? styleWithNoDecimalPlace : styleWithTwoDecimalPlace, sf);
                for (int s = 1; s <= Difference + 1; s++)
                {
                    cells[iPrintPage, iRow].PutValue(GetMonthName(intfrom));
                    cells[iPrintPageJST, iRow].PutValue("<#PAYTABLE.AMOUNT" + intfrom.ToString() + ">");
                    cells[iPrintPageCPF, iRow].PutValue("<#PAYTABLE2.AMOUNT" + intfrom.ToString() + ">");

                    iRow++;
                    intfrom = (intfrom == 12 ? 1 : intfrom + 1);
                }
                // Same closing column as the "E" layout: "YTD Total", then the PAYTABLE total,
                // then the PAYTABLE2 total, whose row is deleted when that total is 0.
                cells[iPrintPage, iRow].PutValue("YTD Total");
                cells[iPrintPageJST, iRow].PutValue("<#PAYTABLE.TAMOUNT>");
                cells[iPrintPageCPF, iRow].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT>)>");
            }

            // Saves to a working copy used by this request only.
            payHistWorkPath = Path.Combine(Path.GetDirectoryName(URLGen), "PayHistory_" + Guid.NewGuid().ToString("N") + ".xls");
            workbook.Save(payHistWorkPath);



            // Runs after the save and ends any process named "Excel" on the server.
            KillProcess("Excel");

        }
        /// <summary>
        /// For every process with the given name, it first asks the main window to close and kills
        /// the process if that request is not sent. Any exception is swallowed, so the method never
        /// fails its caller.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process currentProcess = new Process();
            try
            {
                foreach (Process thisProcess in Process.GetProcessesByName(processName))
                {
                    if (!thisProcess.CloseMainWindow())
                    {
                        thisProcess.Kill();
                       
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Maps 1 to 12 to three-letter English month names. Any other value gives an empty string,
        /// which leaves that header cell blank.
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
    }
}
