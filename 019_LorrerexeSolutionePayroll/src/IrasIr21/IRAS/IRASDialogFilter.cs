/*
 * Builds a zip download holding one PDF per employee for a chosen IRAS form or the pay history
 * report, and streams it as the HTTP response. ProcessEnginebyEMPID picks a block by ReportType.
 * Each block lists the distinct EMP_NO values of that report's driving table, then builds a fresh
 * DataSet for each employee: per-employee tables are narrowed to that employee's rows and shared
 * tables are copied whole. The matching CreateReport method turns that DataSet into a FlexCel
 * workbook, which is exported to PDF in memory. The PDF goes through GetEncryptedByte when the
 * split_pdf_encrypt setup value is "1", and is added as a zip entry whose name comes from the
 * FormatList tokens. The ZerorizeList text is then appended if it is non-empty, the zip is closed,
 * and the request is ended without rendering the page; the page fields xls, EMPNAME,
 * PdFEncryptedData and fileName are overwritten for each employee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Data.OleDb;


using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using Infragistics.WebUI;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Core;
using FlexCel.Report;
using System.Drawing.Printing;




using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Admin.Adapter;
using Lorrerex.eSolution.ePayroll.Admin.Arguments;
using Lorrerex.eSolution.ePayroll.Core.Export;
using Lorrerex.eSolution.ePayroll.Reports;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Controls.GridViews.Arguments;
using Lorrerex.eSolution.Controls.GridViews.Web;
using Lorrerex.eSolution.Class.ExcelReader;
using Lorrerex.Class.ExcelReader;
using Lorrerex.Solution.Shared.Excel;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;

using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Arguments;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;



namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASDialogFilter : EPayrollBasePage
    {
        /// <summary>
        /// Process Engine by EMPID.
        /// </summary>
        /// <param name="fileName">Server Side Folder and File Name</param>
        /// <param name="adt">Adapter Object</param>
        /// <param name="ReportType">Specify Whether IR8A, IR8S or Appendix_8A ... </param>
        /// <param name="ds">This object is consisted of main dataset for IRAS II</param>
        protected void ProcessEnginebyEMPID(string fileName, IRAS_REPORT adt, string ReportType, DataSet ds)
        {
            // Label for the report being produced, read by the REPORTNAME token when the file name
            // is built; each block sets it inside the employee loop before the name loop runs.
            string DocHeader = "";

          #region Create IR8A, IR8S or Appendix 8A (Filtered by EMP_NO)

            // The six report checks are separate if statements with exact, case-sensitive string
            // comparisons, so at most one block runs; a ReportType matching none of them writes
            // nothing and shows no message.
            if (ReportType == "IR8A")
            {                
                // The zip is produced only when the IR8A driving table has rows; otherwise the
                // response is left untouched and an info message is shown instead.
                if (ds.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                {
                    // Clearing the buffered content and headers first means the response body
                    // holds only the zip bytes, with no page markup written earlier in the
                    // request.
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    // The attachment disposition makes the browser save the body as a file under
                    // this fixed archive name rather than display it.
                    Response.AddHeader("Content-Disposition", "attachment; filename=IR8A Reports.zip");
                    // With buffering on, the whole archive is held on the server until
                    // Response.Flush further down sends it.
                    Response.Buffer = true;
                    // The value held in TokenValue is returned as the fileDownloadToken cookie
                    // together with the file, so the client can match the response to the request
                    // that set the token.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    
                    // The zip writer wraps the response output stream directly, so each entry is
                    // compressed into the buffered response as it is written.
                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> files = new List<string>();

                        // Projects EMP_NO from every driving-table row and removes duplicates, so
                        // an employee with several rows still gets one PDF; rows for E001, E001
                        // and E002 give two PDFs.
                        var Emp_NoList = ds.Tables["dt_IR8E_MAIN"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList().Distinct();

                        // Every table, the workbook and the file name are rebuilt on each pass, so
                        // nothing from one employee's PDF carries into the next.
                        foreach (var Emp_No in Emp_NoList)
                        {
                            // A new DataSet is needed for each employee because a DataTable can
                            // belong to only one DataSet; each table from ds is therefore copied,
                            // with schema and rows, before it is added here.
                            DataSet dsClone = new DataSet();
                            // Company name, address and the allowance tables that follow are
                            // copied whole, so every employee's report sees the same rows in them.
                            DataTable dt_CompName1 = ds.Tables["TempCompName"].Copy();
                            dt_CompName1.TableName = "TempCompName";

                            DataTable dt_CompAdd1 = ds.Tables["TempCompAddress"].Copy();
                            dt_CompAdd1.TableName = "TempCompAddress";

                            DataTable dt_A1 = ds.Tables["tempPCOT"].Copy();
                            dt_A1.TableName = "tempPCOT";

                            DataTable dt_A2 = ds.Tables["tempPCRS"].Copy();
                            dt_A2.TableName = "tempPCRS";

                            DataTable dt_A3 = ds.Tables["tempPCAllow"].Copy();
                            dt_A3.TableName = "tempPCAllow";

                            DataTable dt_A4 = ds.Tables["tempOtAllow"].Copy();
                            dt_A4.TableName = "tempOtAllow";

                            DataTable dt_A5 = ds.Tables["tempSfAllow"].Copy();
                            dt_A5.TableName = "tempSfAllow";

                            DataTable dt_A8 = ds.Tables["tempRdAllow"].Copy();
                            dt_A8.TableName = "tempRdAllow";

                            DataTable dt_F = ds.Tables["dt_Merge"].Copy();
                            dt_F.TableName = "dt_Merge";

                            DataTable dt_G = ds.Tables["dt_IR8A_ADJ"].Copy();
                            dt_G.TableName = "dt_IR8A_ADJ";

                            DataTable dt_H = ds.Tables["dt_Param"].Copy();
                            dt_H.TableName = "dt_Param";

                            // The filter is a DataTable expression comparing EMP_NO as text.
                            // Because Emp_No was read from this same table, it finds at least the
                            // row it came from, so CopyToDataTable has rows to copy here.
                            DataTable dt_I; 
                            if (ds.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                            {
                                dt_I = ds.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + Emp_No.ToTrim() + "'").CopyToDataTable<DataRow>();
                            }
                            else
                            {
                                dt_I = ds.Tables["dt_IR8E_MAIN"].Copy();
                            }
                            dt_I.TableName = "dt_IR8E_MAIN";

                            DataTable dt_V = ds.Tables["dt_AddressIRAS"].Copy();
                            dt_V.TableName = "dt_AddressIRAS"; 

                            // An employee may have no income rows while others do. CopyToDataTable
                            // throws on an empty selection, so this lookup goes through
                            // CopyRowsOrEmpty and hands it the full source table as well.
                            DataTable dt_AA;
                            if (ds.Tables["dt_IR8E_INCOME"].Rows.Count > 0)
                            {
                                dt_AA = CopyRowsOrEmpty(ds.Tables["dt_IR8E_INCOME"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_IR8E_INCOME"]);
                            }
                            else
                            {
                                // Reached only when the whole table is empty; the copy keeps its
                                // columns, so the report DataSet still contains a table under this
                                // name.
                                dt_AA = ds.Tables["dt_IR8E_INCOME"].Copy();
                            }
                            dt_AA.TableName = "dt_IR8E_INCOME";
                            
                            // Refund, stock option, CPF, donation and fund tables are copied whole
                            // for IR8A, unlike the IR8S block, which narrows refund and CPF rows
                            // to the employee.
                            DataTable dt_AF = ds.Tables["dt_Refund"].Copy();

                            dt_AF.TableName = "dt_Refund";
                            DataTable dt_AG = ds.Tables["tempStockOption"].Copy();

                            dt_AG.TableName = "tempStockOption";
                            DataTable dt_AI = ds.Tables["dtCPF_CPF"].Copy();

                            dt_AI.TableName = "dtCPF_CPF";
                            DataTable dt_AL = ds.Tables["dt_2Donate"].Copy();

                            dt_AL.TableName = "dt_2Donate";
                            DataTable dt_AJ; 
                            // Deduction rows are narrowed to the employee in the same way as the
                            // income rows, using CopyRowsOrEmpty because an employee may have no
                            // deductions.
                            if (ds.Tables["dt_Deduct"].Rows.Count > 0)
                            {
                                dt_AJ = CopyRowsOrEmpty(ds.Tables["dt_Deduct"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_Deduct"]);
                            }
                            else
                            {
                                dt_AJ = ds.Tables["dt_Deduct"].Copy();
                            }
                            dt_AJ.TableName = "dt_Deduct";
                            DataTable dt_AM = ds.Tables["dt_Deduct_Fund1"].Copy();

                            dt_AM.TableName = "dt_Deduct_Fund1";
                          
                            // Each added table keeps the name it had in ds; two tables with the
                            // same name in one DataSet would raise a duplicate-name error, so
                            // every name added here is distinct.
                            dsClone.Tables.Add(dt_CompName1);
                            dsClone.Tables.Add(dt_CompAdd1);
                            dsClone.Tables.Add(dt_A1);
                            dsClone.Tables.Add(dt_A2);
                            dsClone.Tables.Add(dt_A3);
                            dsClone.Tables.Add(dt_A4);
                            dsClone.Tables.Add(dt_A5);
                            dsClone.Tables.Add(dt_A8);
                            dsClone.Tables.Add(dt_F);
                            dsClone.Tables.Add(dt_G);
                            dsClone.Tables.Add(dt_H);
                            dsClone.Tables.Add(dt_I);
                            dsClone.Tables.Add(dt_V);
                            dsClone.Tables.Add(dt_AA);
                            dsClone.Tables.Add(dt_AF);
                            dsClone.Tables.Add(dt_AG);
                            dsClone.Tables.Add(dt_AI);
                            dsClone.Tables.Add(dt_AL);
                            dsClone.Tables.Add(dt_AJ);
                            dsClone.Tables.Add(dt_AM);

                            // The workbook is held in the shared xls field; if the builder returns
                            // null, no PDF entry is written for this employee and the loop moves
                            // on.
                            xls = CreateReportIR8A(dsClone);
                            // Must be set before the file-name loop, since the REPORTNAME token
                            // reads it there.
                            DocHeader = "IR8A";

                            // The file name is rebuilt from empty for each employee, so tokens
                            // from the previous employee do not accumulate.
                            fileName = "";

                            EMPNAME = "";
                                                      
                            // These rows are the employee's rows in the driving table. The first
                            // row supplies the display name, and the full array is passed to
                            // GetEncryptedByte on the encrypted path.
                            DataRow[] dr_no = ds.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + Emp_No.ToTrim() + "'");

                            EMPNAME = dr_no[0]["EMP_NAME"].ToString();

                            // Known tokens are replaced by values and any other entry is appended
                            // as written; with FormatList EMPNO, "_", REPORTNAME and employee
                            // number E001, the name becomes E001_IR8A and the entry becomes
                            // E001_IR8A.pdf.
                            foreach (var format in FormatList)
                            {
                                if (format.ToString() == "EMPNO")
                                {
                                    fileName += Emp_No.ToTrim();
                                }
                                else if(format.ToString() == "EMPNAME")
                                {
                                    fileName += EMPNAME.ToString().Trim();
                                }
                                else if (format.ToString() == "PERIOD")
                                {
                                    fileName += LoginSession.Period;
                                }
                                else if (format.ToString() == "CYCLE")
                                {
                                    fileName += LoginSession.Cycle;
                                }
                                else if (format.ToString() == "REPORTNAME")
                                {
                                    fileName += DocHeader;
                                }
                                else
                                {
                                    // Unrecognised entries such as separators or fixed words go
                                    // into the name literally.
                                    fileName += format.ToString();
                                }
                            }

                            // A null workbook from the report builder skips the PDF and zip entry
                            // for this employee only.
                            if (xls != null)
                            {
                                // The PDF is rendered into memory so that it can be encrypted or
                                // copied into the zip entry in a single write.
                                using (MemoryStream ms = new MemoryStream())
                                {

                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = (FlexCel.Pdf.TFontMapping)1;
                                        // FlexCel numbers sheets from 1, so this selects the first
                                        // sheet; ExportSheet later exports only the active sheet,
                                        // so other sheets are left out of the PDF.
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        // Row heights are recalculated across the workbook with an
                                        // adjustment factor of 0.9 before rendering, so wrapped
                                        // text fits the printed rows.
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                        // Print-to-fit with zero vertical pages fits the sheet to
                                        // the page width and lets its height run onto as many
                                        // pages as needed.
                                        pdf.Workbook.PrintToFit = true;
                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                        // BeginExport, ExportSheet and EndExport must run in this
                                        // order; the PDF in ms is complete only after EndExport,
                                        // which is why the bytes are read after it.
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        // The setup value is looked up again for every employee,
                                        // so all entries in one archive follow the same setting
                                        // only if it does not change mid-request.
                                        Core.BaseAdapter ba = new Core.BaseAdapter();

                                        // Only the exact string "1" selects encryption; any other
                                        // value, including an empty one, writes the plain PDF.
                                        if (ba.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            // The result is kept in the PdFEncryptedData page
                                            // field and overwritten for each employee; the
                                            // employee's rows go in with the PDF bytes.
                                            PdFEncryptedData = GetEncryptedByte(ms,dr_no);
                                            // Entry names are distinct only when FormatList
                                            // contains a token that differs between employees,
                                            // such as EMPNO; otherwise several entries share one
                                            // name.
                                            ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                            // In SharpZipLib, PutNextEntry closes any entry that
                                            // is still open, so the previous employee's PDF is
                                            // finished before this one starts.
                                            s.PutNextEntry(entry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            // Unencrypted path: the rendered PDF bytes are written
                                            // to the entry unchanged.
                                            ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(entry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }
                                    }
                                }
                            }
                        }

                        // After all PDFs, the ZerorizeList text is added as one extra entry
                        // whenever it is not the empty string.
                        if (ZerorizeList != string.Empty)
                        {
                            MemoryStream Memo = new MemoryStream();

                            // StreamWriter defaults to UTF-8, so the text entry is stored in that
                            // encoding.
                            var sw = new StreamWriter(Memo);
                            sw.Write(ZerorizeList);
                            sw.Flush();
                            // Closing the writer also closes Memo; the flush before it pushes the
                            // buffered text into Memo first.
                            sw.Close();

                            // MemoryStream still returns its contents from ToArray after it has
                            // been closed, so the bytes survive the writer's Close.
                            var bytes = Memo.ToArray();
                            Memo.Flush();
                            Memo.Close();

                            // The text entry uses a fixed name, so each archive holds at most one
                            // such file.
                            ZipEntry entry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(entry);
                            s.Write(bytes, 0, bytes.Length);
                        }
                        // Finishes whichever entry was written last, the text file or the final
                        // PDF.
                        s.CloseEntry();
                        s.Flush();
                        // Closing the zip writes its central directory, without which the archive
                        // cannot be opened; it must happen before the response is flushed.
                        s.Close();
                    }

                    // Sends the buffered archive to the client.
                    Response.Flush();
                    // Suppressing further content stops the page's own HTML from being appended
                    // after the zip bytes.
                    Response.SuppressContent = true;
                    // CompleteRequest skips the remaining pipeline events without the thread abort
                    // that Response.End raises.
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {                    
                    // Shown when the driving table is empty; no download starts in that case.
                    MsgBoxPayroll(Page, MessageIcon.Info, "No records in selected employees.", false);
                }
            }

            // IR8S follows the same archive flow as IR8A, driven by dt_IR8S_MAIN, with its own
            // table set and builder.
            if (ReportType == "IR8S")
            {
                // An empty IR8S driving table skips the download and shows the info message at the
                // end of this block.
                if (ds.Tables["dt_IR8S_MAIN"].Rows.Count > 0)
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    // Archive name for this form; the entries inside are still named from
                    // FormatList.
                    Response.AddHeader("Content-Disposition", "attachment; filename=IR8S Reports.zip");
                    Response.Buffer = true;
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> files = new List<string>();

                        // Each distinct employee number in dt_IR8S_MAIN yields at most one PDF in
                        // the archive.
                        var Emp_NoList = ds.Tables["dt_IR8S_MAIN"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList().Distinct();

                        foreach (var Emp_No in Emp_NoList)
                        {
                            DataSet dsClone = new DataSet();
                            DataTable dt_CompName1 = ds.Tables["TempCompName"].Copy();
                            dt_CompName1.TableName = "TempCompName";

                            DataTable dt_CompAdd1 = ds.Tables["TempCompAddress"].Copy();
                            dt_CompAdd1.TableName = "TempCompAddress";

                            // The IR8S employee-number table is copied whole, not narrowed, so
                            // every report sees all of its rows.
                            DataTable dt_IR8S_EmpNo = ds.Tables["dt_IR8S_EmpNo"].Copy();
                            dt_IR8S_EmpNo.TableName = "dt_IR8S_EmpNo";

                            // CPF rows are narrowed to this employee here, whereas the IR8A block
                            // copies the same table whole.
                            DataTable dt_ZC;
                            if (ds.Tables["dtCPF_CPF"].Rows.Count > 0)
                            {
                                dt_ZC = CopyRowsOrEmpty(ds.Tables["dtCPF_CPF"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dtCPF_CPF"]);
                            }
                            else
                            {
                                dt_ZC = ds.Tables["dtCPF_CPF"].Copy();
                            }

                            dt_ZC.TableName = "dtCPF_CPF";

                            DataTable dt_ZL;
                            if (ds.Tables["dt_IR8S_MAIN"].Rows.Count > 0)
                            {
                                // The driving-table filter finds at least the row this employee
                                // number was read from, so CopyToDataTable receives rows.
                                dt_ZL = ds.Tables["dt_IR8S_MAIN"].Select("EMP_NO='" + Emp_No.ToTrim() + "'").CopyToDataTable<DataRow>();
                            }
                            else
                            {
                                dt_ZL = ds.Tables["dt_IR8S_MAIN"].Copy();
                            }

                            dt_ZL.TableName = "dt_IR8S_MAIN";

                            // This CPF table keys employees by EMP_CODE rather than EMP_NO; the
                            // same employee number is matched against that column.
                            DataTable dt_ZK ;
                            if (ds.Tables["dt_CPF"].Rows.Count > 0)
                            {
                                dt_ZK = CopyRowsOrEmpty(ds.Tables["dt_CPF"].Select("EMP_CODE='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_CPF"]);
                            }
                            else
                            {
                                dt_ZK = ds.Tables["dt_CPF"].Copy();
                            }
                            dt_ZK.TableName = "dt_CPF";

                            // Refund rows are narrowed to the employee; an employee without
                            // refunds is handled by CopyRowsOrEmpty.
                            DataTable dt_ZA;
                            if (ds.Tables["dt_Refund"].Rows.Count > 0)
                            {
                                dt_ZA = CopyRowsOrEmpty(ds.Tables["dt_Refund"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_Refund"]);
                            }
                            else
                            {
                                dt_ZA = ds.Tables["dt_Refund"].Copy();
                            }
                            dt_ZA.TableName = "dt_Refund";

                            // Parameters are shared by all employees and copied whole.
                            DataTable dt_ZZ = ds.Tables["dt_Param"].Copy();
                            dt_ZZ.TableName = "dt_Param";

                            // Only these eight tables reach the IR8S builder; the IR8A-specific
                            // tables are not included.
                            dsClone.Tables.Add(dt_CompName1);
                            dsClone.Tables.Add(dt_CompAdd1);
                            dsClone.Tables.Add(dt_IR8S_EmpNo);
                            dsClone.Tables.Add(dt_ZC);
                            dsClone.Tables.Add(dt_ZL);
                            dsClone.Tables.Add(dt_ZK);
                            dsClone.Tables.Add(dt_ZA);
                            dsClone.Tables.Add(dt_ZZ);

                            // REPORTNAME resolves to IR8S for entries in this archive.
                            xls = CreateReportIR8S(dsClone);
                            DocHeader = "IR8S";

                            fileName = "";

                            EMPNAME = "";

                            // The first matching row's EMP_NAME fills the EMPNAME token; the rows
                            // also go to encryption.
                            DataRow[] dr_no = ds.Tables["dt_IR8S_MAIN"].Select("EMP_NO='" + Emp_No.ToTrim() + "'");

                            EMPNAME = dr_no[0]["EMP_NAME"].ToString();

                            // Same token rules as in the IR8A block, with DocHeader now IR8S.
                            foreach (var format in FormatList)
                            {
                                if (format.ToString() == "EMPNO")
                                {
                                    fileName += Emp_No.ToTrim();
                                }
                                else if (format.ToString() == "EMPNAME")
                                {
                                    fileName += EMPNAME.ToString().Trim();
                                }
                                else if (format.ToString() == "PERIOD")
                                {
                                    fileName += LoginSession.Period;
                                }
                                else if (format.ToString() == "CYCLE")
                                {
                                    fileName += LoginSession.Cycle;
                                }
                                else if (format.ToString() == "REPORTNAME")
                                {
                                    fileName += DocHeader;
                                }
                                else
                                {
                                    fileName += format.ToString();
                                }
                            }

                            // A null IR8S workbook leaves this employee out of the archive.
                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {

                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = (FlexCel.Pdf.TFontMapping)1;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                        pdf.Workbook.PrintToFit = true;
                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        Core.BaseAdapter ba = new Core.BaseAdapter();

                                        // Encryption is chosen by the same setup value as for
                                        // IR8A, read once per employee.
                                        if (ba.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            PdFEncryptedData = GetEncryptedByte(ms, dr_no);
                                            ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(entry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(entry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }
                                    }
                                }
                            }
                        }

                        // The ZerorizeList entry is added to this archive too, under the same
                        // fixed name.
                        if (ZerorizeList != string.Empty)
                        {
                            MemoryStream Memo = new MemoryStream();

                            var sw = new StreamWriter(Memo);
                            sw.Write(ZerorizeList);
                            sw.Flush();
                            sw.Close();

                            var bytes = Memo.ToArray();
                            Memo.Flush();
                            Memo.Close();

                            ZipEntry entry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(entry);
                            s.Write(bytes, 0, bytes.Length);
                        }

                        // Closing finishes the last entry and writes the central directory before
                        // the response is sent.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }

                    // Flushes the zip, then stops page rendering and ends the request, as for
                    // IR8A.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    
                }
                else
                {
                    // No IR8S rows for the selection, so only the message is shown.
                    MsgBoxPayroll(Page, MessageIcon.Info, "No records in selected employees.", false);
                }
            }

            // ReportType "A" produces Appendix 8A, and its entries use the label Appendix8A for
            // the REPORTNAME token.
            if (ReportType == "A")
            {
                // The Appendix 8A table drives both the guard and the employee list.
                if (ds.Tables["dt_APPENDIX8A"].Rows.Count > 0)
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    // Archive name for Appendix 8A downloads.
                    Response.AddHeader("Content-Disposition", "attachment; filename=Appendix8A Reports.zip");
                    Response.Buffer = true;
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> files = new List<string>();

                        // One PDF per distinct employee number present in dt_APPENDIX8A.
                        var Emp_NoList = ds.Tables["dt_APPENDIX8A"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList().Distinct();

                        foreach (var Emp_No in Emp_NoList)
                        {
                            DataSet dsClone = new DataSet();
                            DataTable dt_CompName1 = ds.Tables["TempCompName"].Copy();
                            dt_CompName1.TableName = "TempCompName";

                            DataTable dt_CompAdd1 = ds.Tables["TempCompAddress"].Copy();
                            dt_CompAdd1.TableName = "TempCompAddress";

                            DataTable dt_A1 = ds.Tables["tempPCOT"].Copy();
                            dt_A1.TableName = "tempPCOT";

                            DataTable dt_A2 = ds.Tables["tempPCRS"].Copy();
                            dt_A2.TableName = "tempPCRS";

                            DataTable dt_A3 = ds.Tables["tempPCAllow"].Copy();
                            dt_A3.TableName = "tempPCAllow";

                            DataTable dt_A4 = ds.Tables["tempOtAllow"].Copy();
                            dt_A4.TableName = "tempOtAllow";

                            DataTable dt_A5 = ds.Tables["tempSfAllow"].Copy();
                            dt_A5.TableName = "tempSfAllow";

                            DataTable dt_A8 = ds.Tables["tempRdAllow"].Copy();
                            dt_A8.TableName = "tempRdAllow";

                            // The authorized table is copied whole and shared by every employee's
                            // report.
                            DataTable dt_B = ds.Tables["dt_Authorized"].Copy();
                            dt_B.TableName = "dt_Authorized";

                            DataTable dt_C;

                            if (ds.Tables["dt_APPENDIX8A"].Rows.Count > 0)
                            {
                                // dt_APPENDIX8A is the only table narrowed to the employee in this
                                // block; the filter finds at least the row the number came from.
                                dt_C = ds.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + Emp_No.ToTrim() + "'").CopyToDataTable<DataRow>();
                            }
                            else
                            {
                                dt_C = ds.Tables["dt_APPENDIX8A"].Copy();
                            }

                            dt_C.TableName = "dt_APPENDIX8A";

                            // Company, allowance and authorization tables plus the employee's
                            // appendix rows make up the builder's input.
                            dsClone.Tables.Add(dt_CompName1);
                            dsClone.Tables.Add(dt_CompAdd1);
                            dsClone.Tables.Add(dt_A1);
                            dsClone.Tables.Add(dt_A2);
                            dsClone.Tables.Add(dt_A3);
                            dsClone.Tables.Add(dt_A4);
                            dsClone.Tables.Add(dt_A5);
                            dsClone.Tables.Add(dt_A8);
                            dsClone.Tables.Add(dt_B);
                            dsClone.Tables.Add(dt_C);
                            // The workbook lands in xls; a null result skips this employee below.
                            xls = CreateReport_Appendix_8A(dsClone);
                            DocHeader = "Appendix8A";

                            fileName = "";

                            EMPNAME = "";


                            // EMPNAME comes from the first appendix row for this employee.
                            DataRow[] dr_no = ds.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + Emp_No.ToTrim() + "'");

                            EMPNAME = dr_no[0]["EMP_NAME"].ToString();
                            // Token replacement as before; REPORTNAME now adds Appendix8A.
                            foreach (var format in FormatList)
                            {
                                if (format.ToString() == "EMPNO")
                                {
                                    fileName += Emp_No.ToTrim();
                                }
                                else if (format.ToString() == "EMPNAME")
                                {
                                    fileName += EMPNAME.ToString().Trim();
                                }
                                else if (format.ToString() == "PERIOD")
                                {
                                    fileName += LoginSession.Period;
                                }
                                else if (format.ToString() == "CYCLE")
                                {
                                    fileName += LoginSession.Cycle;
                                }
                                else if (format.ToString() == "REPORTNAME")
                                {
                                    fileName += DocHeader;
                                }
                                else
                                {
                                    fileName += format.ToString();
                                }
                            }

                            // Without a workbook there is nothing to export, so this employee is
                            // skipped.
                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {

                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = (FlexCel.Pdf.TFontMapping)1;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                        pdf.Workbook.PrintToFit = true;
                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        Core.BaseAdapter ba = new Core.BaseAdapter();

                                        // Encryption again depends only on whether the setup value
                                        // is "1".
                                        if (ba.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            PdFEncryptedData = GetEncryptedByte(ms, dr_no);
                                            ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(entry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(entry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }
                                    }
                                }
                            }
                        }

                        // The ZerorizeList text entry is appended when the list is not empty.
                        if (ZerorizeList != string.Empty)
                        {
                            MemoryStream Memo = new MemoryStream();

                            var sw = new StreamWriter(Memo);
                            sw.Write(ZerorizeList);
                            sw.Flush();
                            sw.Close();

                            var bytes = Memo.ToArray();
                            Memo.Flush();
                            Memo.Close();

                            ZipEntry entry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(entry);
                            s.Write(bytes, 0, bytes.Length);
                        }



                        // Ends the final entry and completes the archive structure.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }

                    // Sends the archive and stops the page from rendering into the response.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();

                }
                else
                {
                    // Empty appendix table, so only the message is shown.
                    MsgBoxPayroll(Page, MessageIcon.Info, "No records in selected employees.", false);
                }
            }
         #endregion

         #region Appendix 8-B Stock Option

                // Appendix 8B uses dt_Main as its driving table for both the guard and the
                // employee list.
                if (ReportType == "APP8B")
                {
                    // With no dt_Main rows no archive is built and the message at the end of this
                    // block is shown.
                    if (ds.Tables["dt_Main"].Rows.Count > 0)
                    {
                        Response.Clear();
                        Response.ClearContent();
                        Response.ClearHeaders();
                        Response.ContentType = "application/zip";
                        // Archive name for Appendix 8B downloads.
                        Response.AddHeader("Content-Disposition", "attachment; filename=Appendix8B Reports.zip");
                        Response.Buffer = true;
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                        {
                            List<string> files = new List<string>();

                            // Each distinct EMP_NO in dt_Main gets one PDF.
                            var Emp_NoList = ds.Tables["dt_Main"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList().Distinct();

                            foreach (var Emp_No in Emp_NoList)
                            {
                                DataSet dsClone = new DataSet();
                                DataTable dt_CompName1 = ds.Tables["TempCompName"].Copy();
                                dt_CompName1.TableName = "TempCompName";

                                DataTable dt_CompAdd1 = ds.Tables["TempCompAddress"].Copy();
                                dt_CompAdd1.TableName = "TempCompAddress";


                                // The duplicate-record stock table is copied whole for every
                                // employee.
                                DataTable dt_O = ds.Tables["dtStock_Duplicate_Record"].Copy();
                                dt_O.TableName = "dtStock_Duplicate_Record";

                                DataTable dt_N;

                                if (ds.Tables["dt_Main"].Rows.Count > 0)
                                {
                                    // The filter on dt_Main finds at least the row the employee
                                    // number was read from.
                                    dt_N = ds.Tables["dt_Main"].Select("EMP_NO='" + Emp_No.ToTrim() + "'").CopyToDataTable<DataRow>();
                                }
                                else
                                {
                                    dt_N = ds.Tables["dt_Main"].Copy();
                                }

                                dt_N.TableName = "dt_Main";

                                DataTable dt_P;

                                if (ds.Tables["dt_AESOP"].Rows.Count > 0)
                                {
                                    // Each of the four stock-plan tables is narrowed to the
                                    // employee through CopyRowsOrEmpty, because an employee may
                                    // hold rows in only some of them.
                                    dt_P = CopyRowsOrEmpty(ds.Tables["dt_AESOP"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_AESOP"]);
                                }
                                else
                                {
                                    dt_P = ds.Tables["dt_AESOP"].Copy();
                                }

                                dt_P.TableName = "dt_AESOP";
                                DataTable dt_Q;


                                // Same narrowing for dt_BEESOP; an entirely empty table is copied
                                // as-is so that it keeps its columns.
                                if(ds.Tables["dt_BEESOP"].Rows.Count > 0)
                                {
                                    dt_Q = CopyRowsOrEmpty(ds.Tables["dt_BEESOP"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_BEESOP"]);
                                }
                                else
                                {
                                    dt_Q = ds.Tables["dt_BEESOP"].Copy();
                                }

                                dt_Q.TableName = "dt_BEESOP";
                                DataTable dt_R;

                                // Same narrowing for dt_CCSOP.
                                if(ds.Tables["dt_CCSOP"].Rows.Count > 0)
                                {
                                    dt_R = CopyRowsOrEmpty(ds.Tables["dt_CCSOP"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_CCSOP"]);
                                }
                                else
                                {
                                    dt_R = ds.Tables["dt_CCSOP"].Copy();
                                }

                                dt_R.TableName = "dt_CCSOP";
                                DataTable dt_S;

                                // Same narrowing for dt_DERIS, the last of the four stock-plan
                                // tables.
                                if(ds.Tables["dt_DERIS"].Rows.Count > 0)
                                {
                                    dt_S = CopyRowsOrEmpty(ds.Tables["dt_DERIS"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["dt_DERIS"]);
                                }
                                else
                                {
                                    dt_S = ds.Tables["dt_DERIS"].Copy();
                                }

                                dt_S.TableName = "dt_DERIS";

                                // The builder receives company data, the shared duplicate-record
                                // table and this employee's main and stock-plan rows.
                                dsClone.Tables.Add(dt_CompName1);
                                dsClone.Tables.Add(dt_CompAdd1);
                                dsClone.Tables.Add(dt_O);
                                dsClone.Tables.Add(dt_N);
                                dsClone.Tables.Add(dt_P);
                                dsClone.Tables.Add(dt_Q);
                                dsClone.Tables.Add(dt_R);
                                dsClone.Tables.Add(dt_S);
                                // REPORTNAME becomes APP8B once DocHeader is set on the next line.
                                xls = CreateReportApp8B(dsClone);
                                DocHeader = "APP8B";

                                fileName = "";

                                EMPNAME = "";
                                                          
                                // The first dt_Main row for this employee supplies EMPNAME.
                                DataRow[] dr_no = ds.Tables["dt_Main"].Select("EMP_NO='" + Emp_No.ToTrim() + "'");

                                EMPNAME = dr_no[0]["EMP_NAME"].ToString();

                                // File name assembled from FormatList exactly as in the other
                                // blocks.
                                foreach (var format in FormatList)
                                {
                                    if (format.ToString() == "EMPNO")
                                    {
                                        fileName += Emp_No.ToTrim();
                                    }
                                    else if (format.ToString() == "EMPNAME")
                                    {
                                        fileName += EMPNAME.ToString().Trim();
                                    }
                                    else if (format.ToString() == "PERIOD")
                                    {
                                        fileName += LoginSession.Period;
                                    }
                                    else if (format.ToString() == "CYCLE")
                                    {
                                        fileName += LoginSession.Cycle;
                                    }
                                    else if (format.ToString() == "REPORTNAME")
                                    {
                                        fileName += DocHeader;
                                    }
                                    else
                                    {
                                        fileName += format.ToString();
                                    }
                                }

                                // A null Appendix 8B workbook leaves no entry for this employee.
                                if (xls != null)
                                {
                                    using (MemoryStream ms = new MemoryStream())
                                    {

                                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                        {
                                            pdf.FontMapping = (FlexCel.Pdf.TFontMapping)1;
                                            xls.ActiveSheet = 1;
                                            pdf.Workbook = xls;
                                            pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                            pdf.Workbook.PrintToFit = true;
                                            pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                            pdf.BeginExport(ms);
                                            pdf.ExportSheet();
                                            pdf.EndExport();

                                            Core.BaseAdapter ba = new Core.BaseAdapter();

                                            // Encryption is applied when the setup value reads
                                            // "1"; otherwise the plain PDF is stored.
                                            if (ba.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                            {
                                                PdFEncryptedData = GetEncryptedByte(ms, dr_no);
                                                ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                                s.PutNextEntry(entry);
                                                s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                            }
                                            else
                                            {
                                                ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                                s.PutNextEntry(entry);
                                                s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                            }
                                        }
                                    }
                                }
                            }

                            // The ZerorizeList text entry is added under its fixed name.
                            if (ZerorizeList != string.Empty)
                            {
                                MemoryStream Memo = new MemoryStream();

                                var sw = new StreamWriter(Memo);
                                sw.Write(ZerorizeList);
                                sw.Flush();
                                sw.Close();

                                var bytes = Memo.ToArray();
                                Memo.Flush();
                                Memo.Close();

                                ZipEntry entry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                                s.PutNextEntry(entry);
                                s.Write(bytes, 0, bytes.Length);
                            }



                            // Completes the archive before it is sent.
                            s.CloseEntry();
                            s.Flush();
                            s.Close();
                        }
                        // Sends the zip and ends the request without page output.
                        Response.Flush();
                        Response.SuppressContent = true;
                        HttpContext.Current.ApplicationInstance.CompleteRequest();

                    }
                    else
                    {
                        // Empty dt_Main, so the message replaces the download.
                        MsgBoxPayroll(Page, MessageIcon.Info, "No records in selected employees.", false);
                    }
                }

         #endregion

         #region IR8A Supplementary (Filtered by EMP_NO)

                // The supplementary IR8A report uses dt_IR8E_MAIN_Supp as its driving table.
                if (ReportType == "IR8ASUPP")
                {
                    // No supplementary rows means no archive, only the info message.
                    if (ds.Tables["dt_IR8E_MAIN_Supp"].Rows.Count > 0)
                    {
                        Response.Clear();
                        Response.ClearContent();
                        Response.ClearHeaders();
                        Response.ContentType = "application/zip";
                        // Archive name for supplementary downloads, kept exactly as written.
                        Response.AddHeader("Content-Disposition", "attachment; filename=Supplimentary Reports.zip");
                        Response.Buffer = true;
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                        {
                            List<string> files = new List<string>();

                            // One PDF per distinct employee in the supplementary main table.
                            var Emp_NoList = ds.Tables["dt_IR8E_MAIN_Supp"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList().Distinct();

                            foreach (var Emp_No in Emp_NoList)
                            {
                                DataSet dsClone = new DataSet();
                                DataTable dt_CompName1 = ds.Tables["TempCompName"].Copy();
                                dt_CompName1.TableName = "TempCompName";

                                DataTable dt_CompAdd1 = ds.Tables["TempCompAddress"].Copy();
                                dt_CompAdd1.TableName = "TempCompAddress";


                                // Only four of the allowance tables are copied here; tempPCOT and
                                // tempPCRS, used by IR8A, are not passed to this builder.
                                DataTable dt_A3 = ds.Tables["tempPCAllow"].Copy();
                                dt_A3.TableName = "tempPCAllow";

                                DataTable dt_A4 = ds.Tables["tempOtAllow"].Copy();
                                dt_A4.TableName = "tempOtAllow";

                                DataTable dt_A5 = ds.Tables["tempSfAllow"].Copy();
                                dt_A5.TableName = "tempSfAllow";

                                DataTable dt_A8 = ds.Tables["tempRdAllow"].Copy();
                                dt_A8.TableName = "tempRdAllow";

                                DataTable dt_H = ds.Tables["dt_Param"].Copy();
                                dt_H.TableName = "dt_Param";

                                DataTable dt_F = ds.Tables["dt_Merge"].Copy();
                                dt_F.TableName = "dt_Merge";

                                DataTable dt_I;

                                if(ds.Tables["dt_IR8E_MAIN_Supp"].Rows.Count > 0)
                                {
                                    // Narrowing the supplementary main table finds at least the
                                    // row this employee number came from.
                                    dt_I = ds.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO='" + Emp_No.ToTrim() + "'").CopyToDataTable<DataRow>();
                                }
                                else
                                {
                                    dt_I = ds.Tables["dt_IR8E_MAIN_Supp"].Copy();
                                }

                                dt_I.TableName = "dt_IR8E_MAIN_Supp";

                                DataTable dt_V = ds.Tables["dt_AddressIRAS"].Copy();
                                dt_V.TableName = "dt_AddressIRAS";

                                DataTable dt_AA;

                                if (ds.Tables["dt_IR8E_INCOME_Supp"].Rows.Count > 0)
                                {
                                    // This lookup calls CopyToDataTable directly, so it relies on
                                    // each employee in the supplementary main table also having
                                    // supplementary income rows whenever that table has any rows;
                                    // CopyToDataTable throws on an empty selection.
                                    dt_AA = ds.Tables["dt_IR8E_INCOME_Supp"].Select("EMP_NO='" + Emp_No.ToTrim() + "'").CopyToDataTable<DataRow>();
                                }
                                else
                                {
                                    // An entirely empty income table is copied as-is, keeping its
                                    // columns.
                                    dt_AA = ds.Tables["dt_IR8E_INCOME_Supp"].Copy();
                                }

                                dt_AA.TableName = "dt_IR8E_INCOME_Supp";
                            

                                // The supplementary builder receives company, allowance,
                                // parameter, merge, address and the employee's supplementary rows.
                                dsClone.Tables.Add(dt_CompName1);
                                dsClone.Tables.Add(dt_CompAdd1);
                                dsClone.Tables.Add(dt_A3);
                                dsClone.Tables.Add(dt_A4);
                                dsClone.Tables.Add(dt_A5);
                                dsClone.Tables.Add(dt_A8);
                                dsClone.Tables.Add(dt_H);
                                dsClone.Tables.Add(dt_F);
                                dsClone.Tables.Add(dt_I);
                                dsClone.Tables.Add(dt_V);
                                dsClone.Tables.Add(dt_AA);
                                // REPORTNAME becomes IR8ASUPP once DocHeader is set on the next
                                // line.
                                xls = CreateReportSupplemetary(dsClone);
                                DocHeader = "IR8ASUPP";

                                fileName = "";

                                EMPNAME = "";

                                // EMPNAME comes from the first supplementary main row for this
                                // employee.
                                DataRow[] dr_no = ds.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO='" + Emp_No.ToTrim() + "'");

                                EMPNAME = dr_no[0]["EMP_NAME"].ToString();
                                // Token replacement follows the same rules as the other blocks.
                                foreach (var format in FormatList)
                                {
                                    if (format.ToString() == "EMPNO")
                                    {
                                        fileName += Emp_No.ToTrim();
                                    }
                                    else if (format.ToString() == "EMPNAME")
                                    {
                                        fileName += EMPNAME.ToString().Trim();
                                    }
                                    else if (format.ToString() == "PERIOD")
                                    {
                                        fileName += LoginSession.Period;
                                    }
                                    else if (format.ToString() == "CYCLE")
                                    {
                                        fileName += LoginSession.Cycle;
                                    }
                                    else if (format.ToString() == "REPORTNAME")
                                    {
                                        fileName += DocHeader;
                                    }
                                    else
                                    {
                                        fileName += format.ToString();
                                    }
                                }

                                // A null workbook skips this employee's entry.
                                if (xls != null)
                                {
                                    using (MemoryStream ms = new MemoryStream())
                                    {

                                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                        {

                                            pdf.FontMapping = (FlexCel.Pdf.TFontMapping)1;
                                            xls.ActiveSheet = 1;
                                            pdf.Workbook = xls;
                                            pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                            pdf.Workbook.PrintToFit = true;
                                            pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                            pdf.BeginExport(ms);
                                            pdf.ExportSheet();
                                            pdf.EndExport();

                                            Core.BaseAdapter ba = new Core.BaseAdapter();

                                            // Same split_pdf_encrypt test as the other reports.
                                            if (ba.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                            {
                                                PdFEncryptedData = GetEncryptedByte(ms, dr_no);
                                                ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                                s.PutNextEntry(entry);
                                                s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                            }
                                            else
                                            {
                                                ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                                s.PutNextEntry(entry);
                                                s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                            }
                                        }
                                    }
                                }
                            }

                            // The ZerorizeList text is appended once per archive when present.
                            if (ZerorizeList != string.Empty)
                            {
                                MemoryStream Memo = new MemoryStream();

                                var sw = new StreamWriter(Memo);
                                sw.Write(ZerorizeList);
                                sw.Flush();
                                sw.Close();

                                var bytes = Memo.ToArray();
                                Memo.Flush();
                                Memo.Close();

                                ZipEntry entry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                                s.PutNextEntry(entry);
                                s.Write(bytes, 0, bytes.Length);
                            }



                            // Closes the final entry and writes the zip directory.
                            s.CloseEntry();
                            s.Flush();
                            s.Close();
                        }
                        // Sends the buffered zip and suppresses page rendering.
                        Response.Flush();
                        Response.SuppressContent = true;
                        HttpContext.Current.ApplicationInstance.CompleteRequest();

                    }
                    else
                    {
                        // The message is shown when there are no supplementary rows.
                        MsgBoxPayroll(Page, MessageIcon.Info, "No records in selected employees.", false);
                    }
                }
         #endregion

         #region Pay History

                // Pay history is driven by EMPTABLE rather than an IRAS form table.
                if (ReportType == "PAYHIS")
                {
                    // Without EMPTABLE rows nothing is downloaded and the message at the end of
                    // this block is shown.
                    if (ds.Tables["EMPTABLE"].Rows.Count > 0)
                    {
                        Response.Clear();
                        Response.ClearContent();
                        Response.ClearHeaders();
                        Response.ContentType = "application/zip";
                        // Archive name for pay history downloads.
                        Response.AddHeader("Content-Disposition", "attachment; filename=Pay History Reports.zip");
                        Response.Buffer = true;
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                        {
                            List<string> files = new List<string>();

                            // One pay history PDF per distinct employee number in EMPTABLE.
                            var Emp_NoList = ds.Tables["EMPTABLE"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList().Distinct();

                            foreach (var Emp_No in Emp_NoList)
                            {
                                DataSet dsClone = new DataSet();
                                // Only the company name is copied here; the company address table
                                // is not part of pay history input.
                                DataTable dt_CompName1 = ds.Tables["TempCompName"].Copy();
                                dt_CompName1.TableName = "TempCompName";


                                // The temporary and pay-parameter tables are shared by all
                                // employees and copied whole.
                                DataTable dt_dtPH20 = ds.Tables["TEMP"].Copy();
                                dt_dtPH20.TableName = "TEMP";

                                DataTable dt_dtPH201 = ds.Tables["PPARA_OT"].Copy();
                                dt_dtPH201.TableName = "PPARA_OT";

                                DataTable dt_dtPH201b = ds.Tables["PPARA_SF"].Copy();
                                dt_dtPH201b.TableName = "PPARA_SF";

                                DataTable dt_dtPH201c = ds.Tables["PPARA_RS"].Copy();
                                dt_dtPH201c.TableName = "PPARA_RS";

                                DataTable dt_dtPH202 = ds.Tables["TEMP1"].Copy();
                                dt_dtPH202.TableName = "TEMP1";


                                DataTable dt_dtPH20AD;

                                if (ds.Tables["PAYTABLE"].Rows.Count > 0)
                                {
                                    // Pay lines are narrowed to the employee; CopyRowsOrEmpty
                                    // covers an employee with no PAYTABLE rows.
                                    dt_dtPH20AD = CopyRowsOrEmpty(ds.Tables["PAYTABLE"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["PAYTABLE"]);
                                }
                                else
                                {
                                    dt_dtPH20AD = ds.Tables["PAYTABLE"].Copy();
                                }
                                
                                dt_dtPH20AD.TableName = "PAYTABLE";

                                DataTable dt_dtPH20ADtot;
                                if (ds.Tables["PAYTABLE2"].Rows.Count > 0)
                                {
                                    // The second pay table is narrowed the same way for this
                                    // employee.
                                    dt_dtPH20ADtot = CopyRowsOrEmpty(ds.Tables["PAYTABLE2"].Select("EMP_NO='" + Emp_No.ToTrim() + "'"), ds.Tables["PAYTABLE2"]);
                                }
                                else
                                {
                                    dt_dtPH20ADtot = ds.Tables["PAYTABLE2"].Copy();
                                }

                                dt_dtPH20ADtot.TableName = "PAYTABLE2";
                                
                                // Description, company and statutory tables are shared across
                                // employees.
                                DataTable dt_dtPH20C = ds.Tables["DESCTEMP"].Copy();
                                dt_dtPH20C.TableName = "DESCTEMP";

                                DataTable dt_dtPH20com = ds.Tables["COMPANY"].Copy();
                                dt_dtPH20com.TableName = "COMPANY";

                                DataTable dt_dtPH20cit = ds.Tables["STATUTORY"].Copy();
                                dt_dtPH20cit.TableName = "STATUTORY";

                                DataTable dt_dtPH20emp;

                                if(ds.Tables["EMPTABLE"].Rows.Count > 0)
                                {
                                    // The EMPTABLE filter finds at least the row this employee
                                    // number was read from.
                                    dt_dtPH20emp = ds.Tables["EMPTABLE"].Select("EMP_NO='" + Emp_No.ToTrim() + "'").CopyToDataTable<DataRow>();

                                }
                                else
                                {
                                    dt_dtPH20emp = ds.Tables["EMPTABLE"].Copy();
                                }
                                
                                dt_dtPH20emp.TableName = "EMPTABLE";

                                // Twelve tables make up the pay history input, with only the pay
                                // and employee tables narrowed to this employee.
                                dsClone.Tables.Add(dt_CompName1);
                                dsClone.Tables.Add(dt_dtPH20);
                                dsClone.Tables.Add(dt_dtPH201);
                                dsClone.Tables.Add(dt_dtPH201b);
                                dsClone.Tables.Add(dt_dtPH201c);
                                dsClone.Tables.Add(dt_dtPH202);
                                dsClone.Tables.Add(dt_dtPH20AD);
                                dsClone.Tables.Add(dt_dtPH20ADtot);
                                dsClone.Tables.Add(dt_dtPH20C);
                                dsClone.Tables.Add(dt_dtPH20com);
                                dsClone.Tables.Add(dt_dtPH20cit);
                                dsClone.Tables.Add(dt_dtPH20emp);



                                // CreatePayHistory builds the workbook, and REPORTNAME becomes
                                // PAYHIS.
                                xls = CreatePayHistory(dsClone);
                                DocHeader = "PAYHIS";

                                fileName = "";

                                EMPNAME = "";

                                // EMPNAME is read from the first EMPTABLE row for this employee.
                                DataRow[] dr_no = ds.Tables["EMPTABLE"].Select("EMP_NO='" + Emp_No.ToTrim() + "'");

                                EMPNAME = dr_no[0]["EMP_NAME"].ToString();
                                // File name tokens resolve as in the IRAS blocks.
                                foreach (var format in FormatList)
                                {
                                    if (format.ToString() == "EMPNO")
                                    {
                                        fileName += Emp_No.ToTrim();
                                    }
                                    else if (format.ToString() == "EMPNAME")
                                    {
                                        fileName += EMPNAME.ToString().Trim();
                                    }
                                    else if (format.ToString() == "PERIOD")
                                    {
                                        fileName += LoginSession.Period;
                                    }
                                    else if (format.ToString() == "CYCLE")
                                    {
                                        fileName += LoginSession.Cycle;
                                    }
                                    else if (format.ToString() == "REPORTNAME")
                                    {
                                        fileName += DocHeader;
                                    }
                                    else
                                    {
                                        fileName += format.ToString();
                                    }
                                }

                                // A null pay history workbook skips this employee.
                                if (xls != null)
                                {
                                    using (MemoryStream ms = new MemoryStream())
                                    {

                                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                        {
                                            pdf.FontMapping = (FlexCel.Pdf.TFontMapping)1;
                                            xls.ActiveSheet = 1;
                                            pdf.Workbook = xls;
                                            pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                            pdf.Workbook.PrintToFit = true;
                                            pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                            pdf.BeginExport(ms);
                                            pdf.ExportSheet();
                                            pdf.EndExport();

                                            Core.BaseAdapter ba = new Core.BaseAdapter();

                                            // Pay history PDFs follow the same encryption setting
                                            // as the IRAS forms.
                                            if (ba.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                            {
                                                PdFEncryptedData = GetEncryptedByte(ms, dr_no);
                                                ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                                s.PutNextEntry(entry);
                                                s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                            }
                                            else
                                            {
                                                ZipEntry entry = new ZipEntry(fileName + ".pdf");
                                                s.PutNextEntry(entry);
                                                s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                            }
                                        }
                                    }
                                }
                            }

                            // ZerorizeList is added to the pay history archive as well when it is
                            // not empty.
                            if (ZerorizeList != string.Empty)
                            {
                                MemoryStream Memo = new MemoryStream();

                                var sw = new StreamWriter(Memo);
                                sw.Write(ZerorizeList);
                                sw.Flush();
                                sw.Close();

                                var bytes = Memo.ToArray();
                                Memo.Flush();
                                Memo.Close();

                                ZipEntry entry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                                s.PutNextEntry(entry);
                                s.Write(bytes, 0, bytes.Length);
                            }

                            // Finishes the last entry and completes the archive.
                            s.CloseEntry();
                            s.Flush();
                            s.Close();
                        }
                        // Sends the pay history zip and ends the request without page output.
                        Response.Flush();
                        Response.SuppressContent = true;
                        HttpContext.Current.ApplicationInstance.CompleteRequest();

                    }
                    else
                    {
                        // No employees in EMPTABLE, so only the message is shown.
                        MsgBoxPayroll(Page, MessageIcon.Info, "No records in selected employees.", false);
                    }
                }
                #endregion
            }
        }
    }
