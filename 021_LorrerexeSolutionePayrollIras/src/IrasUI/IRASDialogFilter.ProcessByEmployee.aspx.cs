/*
 * Builds one PDF per employee for one of several year-end report types and streams them all to the
 * browser as a single zip download. ProcessEnginebyEMPID picks a block by ReportType and takes the
 * distinct employee numbers from that report's driving table. For each employee it copies shared
 * tables whole and per-employee tables filtered by employee number into a fresh DataSet, and
 * passes that DataSet to the matching Create method. Each workbook is exported to PDF with
 * FlexCel, optionally passed through GetEncryptedByte, and written as a zip entry named from
 * FormatList tokens; any ZerorizeList text is added as a last entry. For the CALREREL
 * customisation, IR8A and Appendix 8A also queue one upload record per employee and save them in
 * one batch once the zip is closed, and the method then ends the request itself.
 */
using ObjectLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Util;
using System.Xml.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Shared;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SqlClient;
using FlexCel.Pdf;
using Newtonsoft.Json;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.Core;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Adapters.Iras;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// The six recognised ReportType values are IR8A, A, APP8B, IR8ASUPP, PAYHIS and AES. Each
        /// has its own independent if block, so one block runs for a recognised value and none for
        /// any other value, in which case nothing is written and no warning is shown. ds must carry
        /// every table the chosen block looks up by name. DataSet.Tables[name] returns null for an
        /// absent name, so a missing table fails with a NullReferenceException at its first use.
        /// fileName is rebuilt from scratch for every document.
        /// </summary>
        protected void ProcessEnginebyEMPID(string fileName, IRAS_REPORT adt, string ReportType, DataSet ds)
        {
            // Filled only for the CALREREL customisation, one entry per employee document, and
            // saved in a single batch once the zip has been written.
            List<ApiCalreRelData> apiList = new List<ApiCalreRelData>();
            // Prevperiod takes a snapshot of the session's period, cycle, month and year before
            // any block runs. Later code reads only sPeriod, sCycle and the StartDate and EndDate
            // the Period object supplies, and only when building CALREREL upload records.
            Period Prevperiod = new Period();
            Prevperiod.sPeriod = LoginSession.Period;
            Prevperiod.sCycle = LoginSession.Cycle;
            Prevperiod.Month = LoginSession.Month;
            Prevperiod.Year = LoginSession.Year;
            // Each loop iteration sets reportName before it builds the file name, because the
            // REPORTNAME token reads it.
            string reportName = "";
            // IR8A block: dt_IR8E_MAIN decides whether anything is produced and also which
            // employees get a PDF. When that table has no rows the response is left untouched and
            // a warning box is shown instead.
            if (ReportType == "IR8A")
            {
                if (ds.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                {
                    // Clearing the buffered output, the content and the headers before new headers
                    // are set keeps page markup and earlier headers out of the zip. These calls
                    // require that nothing has been sent to the client yet in this request.
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    // The attachment disposition tells the browser to save the body under the
                    // fixed name IR8A Reports.zip instead of displaying it.
                    Response.AddHeader("Content-Disposition", "attachment; filename=IR8A Reports.zip");
                    // With buffering on, the bytes the zip stream writes are held in the response
                    // buffer and are not sent piecemeal before the Response.Flush that follows the
                    // closed archive.
                    Response.Buffer = true;
                    // The cookie is appended after ClearHeaders, so it is sent with this zip
                    // response and carries the value of the TokenValue control back to the
                    // browser.
                    HttpCookie cookie = new HttpCookie("fileDownloadToken", TokenValue.Value); Response.AppendCookie(cookie);
                    // The zip writes straight into the response output stream, so every
                    // PutNextEntry and Write below adds bytes to the download, and no temporary
                    // file is created.
                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> list = new List<string>();
                        // Builds one EMP_NO per driving row, in table order. Field<string> returns
                        // null for a DBNull value and calling ToString on that throws, so every
                        // driving row must have an employee number.
                        list = ds.Tables["dt_IR8E_MAIN"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList();

                        // Distinct keeps first-seen order and drops repeats, so an employee with
                        // several driving rows gets one PDF. For example, rows for E1, E1 and E2
                        // give two iterations, E1 then E2. Each iteration builds its own DataSet,
                        // workbook, PDF stream and zip entry.
                        foreach (string str in list.Distinct())
                        {
                            // A fresh DataSet is needed for each employee because a DataTable can
                            // belong to only one DataSet, and adding a table that ds still owns
                            // would throw. Every table added below is therefore a detached result
                            // of Copy, Clone or CopyToDataTable.
                            DataSet newds = new DataSet();
                            // The company name, company address, dt_Merge, dt_IR8A_ADJ, dt_Param,
                            // mailing address, refund, stock option and CPF tables are copied with
                            // all their rows into every employee's DataSet. Only dt_IR8E_MAIN,
                            // dt_IR8E_INCOME and dt_Deduct are narrowed to the current employee.
                            DataTable compTemp = ds.Tables["TempCompName"].Copy();
                            // Each table name is set explicitly, so newds exposes the same names
                            // as ds. Two tables with the same name in one DataSet would make
                            // Tables.Add throw a DuplicateNameException.
                            compTemp.TableName = "TempCompName";
                            DataTable compAddTemp = ds.Tables["TempCompAddress"].Copy();
                            compAddTemp.TableName = "TempCompAddress";
                            DataTable dt_Merge = ds.Tables["dt_Merge"].Copy();
                            dt_Merge.TableName = "dt_Merge";
                            DataTable dt_IR8A_ADJ = ds.Tables["dt_IR8A_ADJ"].Copy();
                            dt_IR8A_ADJ.TableName = "dt_IR8A_ADJ";
                            DataTable dt_param = ds.Tables["dt_Param"].Copy();
                            dt_param.TableName = "dt_Param";
                            DataTable dt_Main;
                            if (ds.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                            {
                                // The filter compares EMP_NO with the ToTrim result of the
                                // employee number. CopyToDataTable throws on an empty match, so
                                // this step relies on at least one main row still matching the
                                // trimmed value.
                                dt_Main = ds.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                            }
                            else
                            {
                                dt_Main = ds.Tables["dt_IR8E_MAIN"].Copy();
                            }
                            dt_Main.TableName = "dt_IR8E_MAIN";
                            DataTable dt_IrasMailing = ds.Tables["dt_AddressIRAS"].Copy();
                            dt_IrasMailing.TableName = "dt_AddressIRAS";

                            DataTable dt_IR8E_INCOME;
                            // CopyToDataTable throws when the selection is empty, so an employee
                            // with no rows gets an empty clone with the same columns.
                            if (ds.Tables["dt_IR8E_INCOME"].Rows.Count > 0)
                            {
                                // The same filter expression runs twice, once to count the matches
                                // and once to copy them, so the count check and the copied rows
                                // always agree.
                                if (ds.Tables["dt_IR8E_INCOME"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME = ds.Tables["dt_IR8E_INCOME"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME = ds.Tables["dt_IR8E_INCOME"].Clone();
                            }
                            else
                            {
                                // This path is taken when the source income table has no rows at
                                // all. Copy then gives an empty table with the same columns, the
                                // same result Clone gives in the branch above.
                                dt_IR8E_INCOME = ds.Tables["dt_IR8E_INCOME"].Copy();
                            }
                            dt_IR8E_INCOME.TableName = "dt_IR8E_INCOME";

                            DataTable dt_Refund = ds.Tables["dt_Refund"].Copy();
                            dt_Refund.TableName = "dt_Refund";
                            DataTable dt_stock = ds.Tables["tempStockOption"].Copy();
                            dt_stock.TableName = "tempStockOption";
                            DataTable dt_CPF = ds.Tables["dtCPF_CPF"].Copy();
                            dt_CPF.TableName = "dtCPF_CPF";
                            DataTable dt_Deduct;
                            // dt_Deduct follows the same three-way rule as dt_IR8E_INCOME: the
                            // employee's matching rows, an empty clone when this employee has
                            // none, or an empty copy when the source table itself is empty.
                            if (ds.Tables["dt_Deduct"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_Deduct"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_Deduct = ds.Tables["dt_Deduct"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_Deduct = ds.Tables["dt_Deduct"].Clone();
                            }
                            else
                            {
                                dt_Deduct = ds.Tables["dt_Deduct"].Copy();
                            }
                            dt_Deduct.TableName = "dt_Deduct";

                            // The order of the Tables.Add calls fixes each table's index in newds;
                            // twelve tables are added, with dt_Deduct last.
                            newds.Tables.Add(compTemp);
                            newds.Tables.Add(compAddTemp);
                            newds.Tables.Add(dt_Merge);
                            newds.Tables.Add(dt_IR8A_ADJ);
                            newds.Tables.Add(dt_param);
                            newds.Tables.Add(dt_Main);
                            newds.Tables.Add(dt_IrasMailing);
                            newds.Tables.Add(dt_IR8E_INCOME);
                            newds.Tables.Add(dt_Refund);
                            newds.Tables.Add(dt_stock);
                            newds.Tables.Add(dt_CPF);
                            newds.Tables.Add(dt_Deduct);
                            // xls is a page field, not a local, so each iteration overwrites it
                            // and the null test below always sees the current employee's workbook.
                            // A null result skips the PDF and zip entry for this employee only.
                            xls = CreateReportIR8A(newds);
                            reportName = "IR8A";
                            // fileName and EMPNAME are reset so the previous employee's values
                            // cannot carry over into this name.
                            fileName = "";
                            EMPNAME = "";
                            // The employee's name comes from the first matching main row, so
                            // indexing [0] needs the same match the dt_Main filter relied on. The
                            // whole matched row array is also what GetEncryptedByte receives
                            // later.
                            DataRow[] empname = ds.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'");
                            EMPNAME = empname[0]["EMP_NAME"].ToString();
                            // Tokens are joined in FormatList order with no separator added
                            // between them. EMPNO, EMPNAME, PERIOD, CYCLE and REPORTNAME are
                            // replaced by values, and any other entry is appended as literal text.
                            // For example, the tokens EMPNO, _, REPORTNAME for employee E001 give
                            // E001_IR8A, and .pdf is added when the zip entry is created. The
                            // comparisons are exact and case-sensitive, so the token empno would
                            // be copied literally.
                            foreach (string filenameformat in FormatList)
                            {
                                if (filenameformat.ToString() == "EMPNO")
                                {
                                    // The employee number is passed through ToTrim here as it is
                                    // in the filters, so the name uses the same form of the number
                                    // that selected the rows.
                                    fileName = fileName + Extensions.ToTrim(str);
                                }
                                else if (filenameformat.ToString() == "EMPNAME")
                                {
                                    // Trim removes only leading and trailing white space from the
                                    // name. A name such as A B keeps its inner space in the file
                                    // name.
                                    fileName = fileName + EMPNAME.ToString().Trim();
                                }
                                else if (filenameformat.ToString() == "PERIOD")
                                {
                                    // For CALREREL only the first four characters of the period are
                                    // used. Substring(0, 4) throws if the period is shorter than
                                    // four characters.
                                    if (PayrollSession.Customize_Company == "CALREREL")
                                        fileName = fileName + LoginSession.Period.Substring(0, 4);
                                    else
                                        fileName = fileName + LoginSession.Period;
                                }
                                else if (filenameformat.ToString() == "CYCLE")
                                {
                                    // For CALREREL the CYCLE token adds nothing to the name.
                                    if (PayrollSession.Customize_Company != "CALREREL")
                                        fileName = fileName + LoginSession.Cycle;
                                }
                                else if (filenameformat.ToString() == "REPORTNAME")
                                {
                                    // For IR8A, REPORTNAME adds the literal text IR8A that was
                                    // assigned to reportName above.
                                    fileName = fileName + reportName;
                                }
                                else
                                {
                                    // Unrecognised tokens are copied unchanged, which is how
                                    // separators or fixed text get into the name.
                                    fileName = fileName + filenameformat.ToString();
                                }
                            }

                            // In the CALREREL customisation one upload record is queued for each
                            // employee. The record is built before, and independently of, the xls
                            // check below, so it is queued even when no PDF entry is written for
                            // that employee.
                            if (PayrollSession.Customize_Company == "CALREREL")
                            {
                                ApiCalreRelData api = new ApiCalreRelData();
                                    api.Period = Prevperiod.sPeriod;
                                    api.Cycle = Prevperiod.sCycle;
                                    // FileName repeats the zip entry name with .pdf appended in
                                    // the same way, so each record names the entry that holds the
                                    // employee's PDF.
                                    api.FileName = fileName + ".pdf";
                                    // The remaining values are fixed codes. Only LegalEntity, Type
                                    // and ReportType differ between this IR8A record and the
                                    // Appendix 8A record; the other fixed values are identical.
                                    api.DocumentTypeXRefCode = "DF_DOC_YEAR_END";
                                    api.EntityTypeXRefCode = "EMPLOYEE_FILE";
                                    api.Entity = "CALREREL";
                                    // EmployeeNumber takes the raw value from the distinct list,
                                    // not the ToTrim result used in the filters and the file name.
                                    api.EmployeeNumber = str;
                                    api.LegalEntity = "IR8A";
                                    api.PayGroupXRefCode = "SGP_MONTHLY";
                                    api.Year = LoginSession.Year;
                                    api.Type = "IR8A";
                                    api.ReportType = "IR8A";
                                    // Prevperiod was filled only with the period, cycle, month and
                                    // year, so these dates are whatever the Period object gives
                                    // for those values.
                                    api.PeriodStartDate = Prevperiod.StartDate;
                                    api.PeriodEndDate = Prevperiod.EndDate;
                                    api.CreatedBy = PayrollSession.sUserId;
                                    apiList.Add(api);
                            }

                            // A null workbook means this employee gets no PDF and no zip entry,
                            // and the loop moves on to the next employee.
                            if (xls != null)
                            {
                                // The PDF is rendered into a memory stream so that the complete
                                // bytes exist before the code chooses whether to write the plain
                                // or the encrypted form.
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        // ActiveSheet is 1-based in FlexCel, so this selects the
                                        // first sheet; ExportSheet below exports only the active
                                        // sheet.
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        // Row heights are recalculated across the whole workbook
                                        // before export, with 0.9 passed as the third argument.
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float).9);
                                        // PrintToFit with zero vertical pages fits the width to
                                        // the horizontal page count held in the workbook and lets
                                        // the height run over as many pages as it needs.
                                        pdf.Workbook.PrintToFit = true;
                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                        // BeginExport, ExportSheet and EndExport must run in this
                                        // order. ms holds a complete PDF only after EndExport,
                                        // which is why its bytes are read after that call.
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        BaseAdapter Badapter = new BaseAdapter();
                                        // The split_pdf_encrypt setup value is read once per
                                        // document, through a new BaseAdapter each time. Only the
                                        // exact string 1 turns encryption on; any other value
                                        // writes the plain PDF.
                                        if (Badapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            // GetEncryptedByte receives the rendered PDF stream
                                            // and the employee's matched rows. Its result is
                                            // stored in the PdFEncryptedData field and written
                                            // under the same entry name that a plain PDF would
                                            // use.
                                            PdFEncryptedData = GetEncryptedByte(ms, empname);
                                            // PutNextEntry closes any entry still open before it
                                            // starts this one. Entry names are not checked for
                                            // uniqueness, so a FormatList with no
                                            // employee-specific token gives every entry the same
                                            // name.
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            // MemoryStream.ToArray copies the whole buffer
                                            // whatever the current position is, so the stream does
                                            // not need to be rewound after export.
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }
                                    }
                                }
                            }
                        }

                        //To Append Zerorize Report if any
                        if (ZerorizeList != string.Empty)
                        {
                            // When ZerorizeList holds text, it is written after all the PDFs as
                            // one extra entry named ZerorizeNegativeAllowance.txt. The same text
                            // goes into the archive once, not once per employee.
                            MemoryStream tempMS3 = new MemoryStream();
                            // A StreamWriter created without an explicit encoding writes UTF-8
                            // with no byte-order mark.
                            StreamWriter s3 = new StreamWriter(tempMS3);
                            s3.Write(ZerorizeList);
                            s3.Flush();
                            // Closing the writer also closes tempMS3, but MemoryStream.ToArray
                            // still works on a closed stream, so fileBytes receives the full text.
                            s3.Close();

                            Byte[] fileBytes = tempMS3.ToArray();
                            tempMS3.Flush();
                            tempMS3.Close();
                            ZipEntry newentry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(newentry);
                            s.Write(fileBytes, 0, fileBytes.Length);
                        }

                        // CloseEntry ends the last entry written. Close then finishes the archive
                        // by writing its central directory, and a zip without that directory
                        // cannot be read.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }
                    // Upload records are saved only after the zip stream has been closed, so an
                    // exception while building any document stops the method before BatchInsert
                    // runs. If dbConn is null, the connection is opened first.
                    if (PayrollSession.Customize_Company == "CALREREL")
                    {
                        if (DbConn.dbConn == null) OpenDB();
                        CalreRelApiDataAdapter adapter = new CalreRelApiDataAdapter(DbConn, null);
                        // apiList holds one record per employee processed, in the same order as
                        // the loop, and all of them are passed in this single call.
                        adapter.BatchInsert(apiList);
                    }
                    // Flush sends the buffered zip to the client. SuppressContent then keeps the
                    // page's own rendered output from being appended, and CompleteRequest skips to
                    // the end of the pipeline without the thread abort that Response.End raises.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();

                }
                else
                {
                    // This warning replaces the download when the driving table is empty, and the
                    // response has not been changed on this path.
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No records in selected employees.");
                }
            }
            //To Export IR8 Appendix A
            if (ReportType == "A")
            {
                // Appendix 8A block: dt_APPENDIX8A drives both the presence check and the employee
                // list, and the zip is named Appendix8A Reports.zip.
                if (ds.Tables["dt_APPENDIX8A"].Rows.Count > 0)
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=Appendix8A Reports.zip");
                    Response.Buffer = true;
                    HttpCookie cookie = new HttpCookie("fileDownloadToken", TokenValue.Value); Response.AppendCookie(cookie);
                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> list = new List<string>();
                        // The same one-number-per-row rule applies here: a null EMP_NO in
                        // dt_APPENDIX8A throws when ToString is called on it.
                        list = ds.Tables["dt_APPENDIX8A"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList();

                        foreach (string str in list.Distinct())
                        {
                            // Only four tables go into this DataSet. The two company tables and
                            // dt_Authorized are copied with all their rows, and dt_APPENDIX8A is
                            // narrowed to this employee.
                            DataSet newds = new DataSet();
                            DataTable compTemp = ds.Tables["TempCompName"].Copy();
                            compTemp.TableName = "TempCompName";
                            DataTable compAddTemp = ds.Tables["TempCompAddress"].Copy();
                            compAddTemp.TableName = "TempCompAddress";
                            // The variable is named dt_Param, but the table it copies, and the
                            // name set on the next line, is dt_Authorized; newds exposes it under
                            // that name.
                            DataTable dt_Param = ds.Tables["dt_Authorized"].Copy();
                            dt_Param.TableName = "dt_Authorized";

                            DataTable dt_APPENDIX8A;
                            if (ds.Tables["dt_APPENDIX8A"].Rows.Count > 0)
                            {
                                // Unlike the income tables in the IR8A block, this filter has no
                                // empty-selection guard. It relies on the employee number, which
                                // came from this same table, still matching after ToTrim.
                                dt_APPENDIX8A = ds.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                            }
                            else
                            {
                                dt_APPENDIX8A = ds.Tables["dt_APPENDIX8A"].Copy();
                            }
                            dt_APPENDIX8A.TableName = "dt_APPENDIX8A";

                            newds.Tables.Add(compTemp);
                            newds.Tables.Add(compAddTemp);
                            newds.Tables.Add(dt_Param);
                            newds.Tables.Add(dt_APPENDIX8A);
                            // CreateReport_Appendix_8A receives the four-table DataSet, and its
                            // result replaces xls for this employee.
                            xls = CreateReport_Appendix_8A(newds);
                            reportName = "Appendix8A";

                            fileName = "";
                            EMPNAME = "";
                            // The name lookup repeats the dt_APPENDIX8A filter, so it sees the
                            // same rows as the table passed to the report.
                            DataRow[] empname = ds.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'");
                            EMPNAME = empname[0]["EMP_NAME"].ToString();

                            foreach (string filenameformat in FormatList)
                            {
                                if (filenameformat.ToString() == "EMPNO")
                                {
                                    fileName = fileName + Extensions.ToTrim(str);
                                }
                                else if (filenameformat.ToString() == "EMPNAME")
                                {
                                    fileName = fileName + EMPNAME.ToString().Trim();
                                }
                                else if (filenameformat.ToString() == "PERIOD")
                                {
                                    // A period value of 202312 would add 2023 for CALREREL and
                                    // 202312 for any other customisation.
                                    if (PayrollSession.Customize_Company == "CALREREL")
                                        fileName = fileName + LoginSession.Period.Substring(0, 4);
                                    else
                                        fileName = fileName + LoginSession.Period;
                                }
                                else if (filenameformat.ToString() == "CYCLE")
                                {
                                    // With the tokens EMPNO, _, CYCLE and cycle 01, the name is
                                    // E001_01 normally and E001_ for CALREREL, because the literal
                                    // separator is still appended.
                                    if (PayrollSession.Customize_Company != "CALREREL")
                                        fileName = fileName + LoginSession.Cycle;
                                }
                                else if (filenameformat.ToString() == "REPORTNAME")
                                {
                                    // For CALREREL, Appendix 8A files use the fixed text "IR8A1" in
                                    // place of the report name.
                                    if (PayrollSession.Customize_Company == "CALREREL")
                                        fileName = fileName + "IR8A1";
                                    else
                                        fileName = fileName + reportName;
                                }
                                else
                                {
                                    fileName = fileName + filenameformat.ToString();
                                }
                            }

                            // The Appendix 8A record differs from the IR8A record only in
                            // LegalEntity, Type and ReportType. Its FileName contains IR8A1
                            // wherever REPORTNAME appears among the tokens.
                            if (PayrollSession.Customize_Company == "CALREREL")
                            {
                                ApiCalreRelData api = new ApiCalreRelData();
                                api.Period = Prevperiod.sPeriod;
                                api.Cycle = Prevperiod.sCycle;
                                api.FileName = fileName + ".pdf";
                                api.DocumentTypeXRefCode = "DF_DOC_YEAR_END";
                                api.EntityTypeXRefCode = "EMPLOYEE_FILE";
                                api.Entity = "CALREREL";
                                api.EmployeeNumber = str;
                                api.LegalEntity = "Appendix 8A";
                                api.PayGroupXRefCode = "SGP_MONTHLY";
                                api.Year = LoginSession.Year;
                                api.Type = "Appendix 8A";
                                api.ReportType = "A8A";
                                api.PeriodStartDate = Prevperiod.StartDate;
                                api.PeriodEndDate = Prevperiod.EndDate;
                                api.CreatedBy = PayrollSession.sUserId;
                                apiList.Add(api);
                            }

                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float).9);
                                        pdf.Workbook.PrintToFit = true;

                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        BaseAdapter Badapter = new BaseAdapter();
                                        // Encryption follows the same setup value as in the IR8A
                                        // block; here GetEncryptedByte receives the matched
                                        // dt_APPENDIX8A rows.
                                        if (Badapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            PdFEncryptedData = GetEncryptedByte(ms, empname);
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }

                                    }
                                }

                            }

                        }

                        //To Append Zerorize Report if any
                        if(ZerorizeList != string.Empty)
                        {
                            // Each report block appends its own copy of the zerorize text, so
                            // whichever archive is produced carries it when ZerorizeList is set.
                            MemoryStream tempMS3 = new MemoryStream();
                            StreamWriter s3 = new StreamWriter(tempMS3);
                            s3.Write(ZerorizeList);
                            s3.Flush();
                            s3.Close();

                            Byte[] fileBytes = tempMS3.ToArray();
                            tempMS3.Flush();
                            tempMS3.Close();
                            ZipEntry newentry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(newentry);
                            s.Write(fileBytes, 0, fileBytes.Length);
                        }

                        // The Appendix 8A archive is finished here, before any CALREREL records
                        // are saved below.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }

                    // apiList is local and only one block runs per call, so this batch holds
                    // Appendix 8A records only.
                    if (PayrollSession.Customize_Company == "CALREREL")
                    {
                        if (DbConn.dbConn == null) OpenDB();
                        CalreRelApiDataAdapter adapter = new CalreRelApiDataAdapter(DbConn, null);
                        adapter.BatchInsert(apiList);
                    }

                    // After CompleteRequest, the page's normal rendering is not sent because
                    // SuppressContent is set.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    // This path leaves the response untouched and only shows the warning.
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No records in selected employees.");
                }

            }

            //To Export IR8 Appendix B
            if (ReportType == "APP8B")
            {
                // Appendix 8B is driven by dt_Main, and it keeps no upload records even for
                // CALREREL.
                if (ds.Tables["dt_Main"].Rows.Count > 0)
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    // The archive is offered under the fixed name Appendix8B Reports.zip.
                    Response.AddHeader("Content-Disposition", "attachment; filename=Appendix8B Reports.zip");
                    Response.Buffer = true;
                    HttpCookie cookie = new HttpCookie("fileDownloadToken", TokenValue.Value); Response.AppendCookie(cookie);
                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> list = new List<string>();
                        list = ds.Tables["dt_Main"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList();

                        foreach (string str in list.Distinct())
                        {
                            // Eight tables go into this DataSet. The company name, company address
                            // and dtStock_Duplicate_Record tables are copied whole; dt_Main and
                            // the four plan tables dt_AESOP, dt_BEESOP, dt_CCSOP and dt_DERIS are
                            // narrowed to this employee.
                            DataSet newds = new DataSet();
                            DataTable compTemp = ds.Tables["TempCompName"].Copy();
                            compTemp.TableName = "TempCompName";
                            DataTable compAddTemp = ds.Tables["TempCompAddress"].Copy();
                            compAddTemp.TableName = "TempCompAddress";
                            // dtStock_Duplicate_Record is not filtered, so every employee's PDF
                            // receives all of its rows.
                            DataTable dtStockDup = ds.Tables["dtStock_Duplicate_Record"].Copy();
                            dtStockDup.TableName = "dtStock_Duplicate_Record";

                            DataTable dt_Main;
                            if (ds.Tables["dt_Main"].Rows.Count > 0)
                            {
                                // dt_Main is filtered without a count check. The number being
                                // processed came from dt_Main, so a match is expected unless
                                // ToTrim changes it.
                                dt_Main = ds.Tables["dt_Main"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                            }
                            else
                            {
                                dt_Main = ds.Tables["dt_Main"].Copy();
                            }
                            dt_Main.TableName = "dt_Main";

                            DataTable dt_AESOP;
                            // The same empty-selection handling applies to each of these four plan
                            // tables: an employee with no rows gets an empty clone.
                            if (ds.Tables["dt_AESOP"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_AESOP"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_AESOP = ds.Tables["dt_AESOP"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_AESOP = ds.Tables["dt_AESOP"].Clone();
                            }
                            else
                            {
                                dt_AESOP = ds.Tables["dt_AESOP"].Copy();
                            }
                            dt_AESOP.TableName = "dt_AESOP";

                            DataTable dt_BEESOP;
                            // dt_BEESOP, dt_CCSOP and dt_DERIS are filtered on EMP_NO in the same
                            // way as dt_AESOP, each with its own copy of the filter expression.
                            if (ds.Tables["dt_BEESOP"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_BEESOP"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_BEESOP = ds.Tables["dt_BEESOP"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_BEESOP = ds.Tables["dt_BEESOP"].Clone();
                            }
                            else
                            {
                                dt_BEESOP = ds.Tables["dt_BEESOP"].Copy();
                            }
                            dt_BEESOP.TableName = "dt_BEESOP";

                            DataTable dt_CCSOP;
                            if (ds.Tables["dt_CCSOP"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_CCSOP"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_CCSOP = ds.Tables["dt_CCSOP"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_CCSOP = ds.Tables["dt_CCSOP"].Clone();
                            }
                            else
                            {
                                dt_CCSOP = ds.Tables["dt_CCSOP"].Copy();
                            }
                            dt_CCSOP.TableName = "dt_CCSOP";

                            DataTable dt_DERIS;
                            if (ds.Tables["dt_DERIS"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_DERIS"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_DERIS = ds.Tables["dt_DERIS"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_DERIS = ds.Tables["dt_DERIS"].Clone();
                            }
                            else
                            {
                                dt_DERIS = ds.Tables["dt_DERIS"].Copy();
                            }
                            dt_DERIS.TableName = "dt_DERIS";

                            // Tables are added in this order: company name, company address, the
                            // duplicate-stock table, dt_Main, then the four plan tables.
                            newds.Tables.Add(compTemp);
                            newds.Tables.Add(compAddTemp);
                            newds.Tables.Add(dtStockDup);
                            newds.Tables.Add(dt_Main);
                            newds.Tables.Add(dt_AESOP);
                            newds.Tables.Add(dt_BEESOP);
                            newds.Tables.Add(dt_CCSOP);
                            newds.Tables.Add(dt_DERIS);
                            // CreateReportApp8B builds this employee's workbook, and APP8B is what
                            // the REPORTNAME token adds to the file name.
                            xls = CreateReportApp8B(newds);
                            reportName = "APP8B";

                            fileName = "";
                            EMPNAME = "";
                            DataRow[] empname = ds.Tables["dt_Main"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'");
                            EMPNAME = empname[0]["EMP_NAME"].ToString();

                            // Appendix 8B has no CALREREL variants. PERIOD adds the full period,
                            // CYCLE always adds the cycle, and REPORTNAME adds APP8B, so the
                            // tokens EMPNO, PERIOD, REPORTNAME for E001 give E001 followed by the
                            // full period and then APP8B.
                            foreach (string filenameformat in FormatList)
                            {
                                if (filenameformat.ToString() == "EMPNO")
                                {
                                    fileName = fileName + Extensions.ToTrim(str);
                                }
                                else if (filenameformat.ToString() == "EMPNAME")
                                {
                                    fileName = fileName + EMPNAME.ToString().Trim();
                                }
                                else if (filenameformat.ToString() == "PERIOD")
                                {
                                    fileName = fileName + LoginSession.Period;
                                }
                                else if (filenameformat.ToString() == "CYCLE")
                                {
                                        fileName = fileName + LoginSession.Cycle;
                                }
                                else if (filenameformat.ToString() == "REPORTNAME")
                                {
                                        fileName = fileName + reportName;
                                }
                                else
                                {
                                    fileName = fileName + filenameformat.ToString();
                                }
                            }

                            // No upload record exists for this report, so a null workbook simply
                            // leaves this employee out of the zip.
                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float).9);
                                        pdf.Workbook.PrintToFit = true;

                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        BaseAdapter Badapter = new BaseAdapter();
                                        // The encryption switch is read again for each Appendix 8B
                                        // document, so a change to the setup value during a run
                                        // affects only the documents written after it.
                                        if (Badapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            PdFEncryptedData = GetEncryptedByte(ms, empname);
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }
                                    }
                                }

                            }

                        }

                        //To Append Zerorize Report if any
                        if (ZerorizeList != string.Empty)
                        {
                            // This text entry is written after the loop, so it is the last entry
                            // in the Appendix 8B archive.
                            MemoryStream tempMS3 = new MemoryStream();
                            StreamWriter s3 = new StreamWriter(tempMS3);
                            s3.Write(ZerorizeList);
                            s3.Flush();
                            s3.Close();

                            Byte[] fileBytes = tempMS3.ToArray();
                            tempMS3.Flush();
                            tempMS3.Close();
                            ZipEntry newentry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(newentry);
                            s.Write(fileBytes, 0, fileBytes.Length);
                        }

                        // These three calls finish the archive, and the using block then disposes
                        // the stream that is already closed.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }
                    // No database work follows for Appendix 8B, so the response is flushed as soon
                    // as the archive is closed.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    // This warning is shown only when dt_Main has no rows.
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No records in selected employees.");
                }

            }

            //To Export IR8A Supp
            if (ReportType == "IR8ASUPP")
            {
                // Supplementary block: dt_IR8E_MAIN_Supp drives the employee list, and the zip is
                // named Supplementary Reports.zip.
                if (ds.Tables["dt_IR8E_MAIN_Supp"].Rows.Count > 0)
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=Supplementary Reports.zip");
                    Response.Buffer = true;
                    HttpCookie cookie = new HttpCookie("fileDownloadToken", TokenValue.Value); Response.AppendCookie(cookie);
                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> list = new List<string>();
                        list = ds.Tables["dt_IR8E_MAIN_Supp"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList();

                        foreach (string str in list.Distinct())
                        {
                            // Eleven tables go into this DataSet. Both company tables, the four
                            // allowance tables, dt_Param, dt_Merge and the mailing address are
                            // copied whole; only dt_IR8E_MAIN_Supp and dt_IR8E_INCOME_Supp are
                            // narrowed to the employee.
                            DataSet newds = new DataSet();
                            DataTable compTemp = ds.Tables["TempCompName"].Copy();
                            compTemp.TableName = "TempCompName";
                            DataTable compAddTemp = ds.Tables["TempCompAddress"].Copy();
                            compAddTemp.TableName = "TempCompAddress";
                            // tempPCAllow, tempOtAllow, tempSfAllow and tempRdAllow are passed
                            // unfiltered, so each employee's PDF receives all of their rows.
                            DataTable tempPCAllow = ds.Tables["tempPCAllow"].Copy();
                            tempPCAllow.TableName = "tempPCAllow";
                            DataTable tempOtAllow = ds.Tables["tempOtAllow"].Copy();
                            tempOtAllow.TableName = "tempOtAllow";
                            DataTable tempSfAllow = ds.Tables["tempSfAllow"].Copy();
                            tempSfAllow.TableName = "tempSfAllow";
                            DataTable tempRdAllow = ds.Tables["tempRdAllow"].Copy();
                            tempRdAllow.TableName = "tempRdAllow";

                            DataTable dt_Param = ds.Tables["dt_Param"].Copy();
                            dt_Param.TableName = "dt_Param";
                            DataTable dt_Merge = ds.Tables["dt_Merge"].Copy();
                            dt_Merge.TableName = "dt_Merge";
                            DataTable dt_Main;
                            if (ds.Tables["dt_IR8E_MAIN_Supp"].Rows.Count > 0)
                            {
                                // The main rows are filtered without a count guard, as for the
                                // other driving tables.
                                dt_Main = ds.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                            }
                            else
                            {
                                dt_Main = ds.Tables["dt_IR8E_MAIN_Supp"].Copy();
                            }
                            // The local is named dt_Main, but the table keeps the name
                            // dt_IR8E_MAIN_Supp, which is the name newds exposes.
                            dt_Main.TableName = "dt_IR8E_MAIN_Supp";
                            DataTable dt_IrasMailing = ds.Tables["dt_AddressIRAS"].Copy();
                            dt_IrasMailing.TableName = "dt_AddressIRAS";
                            DataTable dt_IR8E_INCOME_Supp;
                            // Income rows use the guarded pattern: the filtered rows, an empty
                            // clone for an employee without rows, or an empty copy when the whole
                            // table is empty.
                            if (ds.Tables["dt_IR8E_INCOME_Supp"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_Supp"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_Supp = ds.Tables["dt_IR8E_INCOME_Supp"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_Supp = ds.Tables["dt_IR8E_INCOME_Supp"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_Supp = ds.Tables["dt_IR8E_INCOME_Supp"].Copy();
                            }
                            dt_IR8E_INCOME_Supp.TableName = "dt_IR8E_INCOME_Supp";

                            newds.Tables.Add(compTemp);
                            newds.Tables.Add(compAddTemp);
                            newds.Tables.Add(tempPCAllow);
                            newds.Tables.Add(tempOtAllow);
                            newds.Tables.Add(tempSfAllow);
                            newds.Tables.Add(tempRdAllow);
                            newds.Tables.Add(dt_Param);
                            newds.Tables.Add(dt_Merge);
                            newds.Tables.Add(dt_Main);
                            newds.Tables.Add(dt_IrasMailing);
                            newds.Tables.Add(dt_IR8E_INCOME_Supp);
                            // CreateReportSupplemetary receives the eleven-table DataSet.
                            xls = CreateReportSupplemetary(newds);
                            reportName = "IR8ASUPP";

                            fileName = "";
                            EMPNAME = "";
                            // The name comes from the dt_IR8E_MAIN_Supp rows, the same rows that
                            // were copied into the main table for this employee.
                            DataRow[] empname = ds.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'");
                            EMPNAME = empname[0]["EMP_NAME"].ToString();

                            // The supplementary name has no CALREREL exceptions: every recognised
                            // token adds its plain value.
                            foreach (string filenameformat in FormatList)
                            {
                                if (filenameformat.ToString() == "EMPNO")
                                {
                                    fileName = fileName + Extensions.ToTrim(str);
                                }
                                else if (filenameformat.ToString() == "EMPNAME")
                                {
                                    fileName = fileName + EMPNAME.ToString().Trim();
                                }
                                else if (filenameformat.ToString() == "PERIOD")
                                {
                                    fileName = fileName + LoginSession.Period;
                                }
                                else if (filenameformat.ToString() == "CYCLE")
                                {
                                    fileName = fileName + LoginSession.Cycle;
                                }
                                else if (filenameformat.ToString() == "REPORTNAME")
                                {
                                    fileName = fileName + reportName;
                                }
                                else
                                {
                                    fileName = fileName + filenameformat.ToString();
                                }
                            }

                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float).9);
                                        pdf.Workbook.PrintToFit = true;

                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        BaseAdapter Badapter = new BaseAdapter();
                                        // When the setup value is 1, the output of
                                        // GetEncryptedByte is written; here it receives the
                                        // supplementary main rows.
                                        if (Badapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            PdFEncryptedData = GetEncryptedByte(ms, empname);
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }

                                    }

                                }


                            }

                        }

                        //To Append Zerorize Report if any
                        if (ZerorizeList != string.Empty)
                        {
                            // In this archive the zerorize text follows the supplementary PDFs.
                            MemoryStream tempMS3 = new MemoryStream();
                            StreamWriter s3 = new StreamWriter(tempMS3);
                            s3.Write(ZerorizeList);
                            s3.Flush();
                            s3.Close();

                            Byte[] fileBytes = tempMS3.ToArray();
                            tempMS3.Flush();
                            tempMS3.Close();
                            ZipEntry newentry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(newentry);
                            s.Write(fileBytes, 0, fileBytes.Length);
                        }


                        // CloseEntry ends the last entry, whether a PDF or the text file, before
                        // the archive is finished.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }
                    // The supplementary report has no upload records, so the request ends straight
                    // after the archive.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    // This warning is shown only when dt_IR8E_MAIN_Supp has no rows.
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No records in selected employees.");
                }

            }

            //To Export Pay History
            if (ReportType == "PAYHIS")
            {
                // Pay history block: EMPTABLE drives the employee list, and the zip is named Pay
                // History Reports.zip.
                if (ds.Tables["EMPTABLE"].Rows.Count > 0)
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=Pay History Reports.zip");
                    Response.Buffer = true;
                    HttpCookie cookie = new HttpCookie("fileDownloadToken", TokenValue.Value); Response.AppendCookie(cookie);
                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> list = new List<string>();
                        // Every EMPTABLE row needs a non-null EMP_NO, since ToString is called on
                        // each value.
                        list = ds.Tables["EMPTABLE"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList();

                        foreach (string str in list.Distinct())
                        {
                            // Twelve tables go into this DataSet. TempCompName, TEMP, PPARA_OT,
                            // PPARA_SF, PPARA_RS, TEMP1, DESCTEMP, COMTEMP and STATUTORY are
                            // copied whole, while PAYTABLE, PAYTABLE2 and EMPTABLE are narrowed to
                            // this employee. No company address table is included.
                            DataSet newds = new DataSet();
                            DataTable compTemp = ds.Tables["TempCompName"].Copy();
                            compTemp.TableName = "TempCompName";
                            DataTable temp = ds.Tables["TEMP"].Copy();
                            temp.TableName = "TEMP";
                            DataTable ppara_OT = ds.Tables["PPARA_OT"].Copy();
                            ppara_OT.TableName = "PPARA_OT";
                            DataTable ppara_SF = ds.Tables["PPARA_SF"].Copy();
                            ppara_SF.TableName = "PPARA_SF";
                            DataTable ppara_RS = ds.Tables["PPARA_RS"].Copy();
                            ppara_RS.TableName = "PPARA_RS";
                            DataTable temp1 = ds.Tables["TEMP1"].Copy();
                            temp1.TableName = "TEMP1";
                            DataTable PayTable;
                            // PAYTABLE and PAYTABLE2 use the guarded filter, so an employee with
                            // no pay rows still gets a report built on empty tables with the right
                            // columns.
                            if (ds.Tables["PAYTABLE"].Rows.Count > 0)
                            {
                                if (ds.Tables["PAYTABLE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    PayTable = ds.Tables["PAYTABLE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    PayTable = ds.Tables["PAYTABLE"].Clone();
                            }
                            else
                            {
                                PayTable = ds.Tables["PAYTABLE"].Copy();
                            }
                            PayTable.TableName = "PAYTABLE";
                            DataTable PayTable2;
                            if (ds.Tables["PAYTABLE2"].Rows.Count > 0)
                            {
                                if (ds.Tables["PAYTABLE2"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    PayTable2 = ds.Tables["PAYTABLE2"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    PayTable2 = ds.Tables["PAYTABLE2"].Clone();
                            }
                            else
                            {
                                PayTable2 = ds.Tables["PAYTABLE2"].Copy();
                            }
                            PayTable2.TableName = "PAYTABLE2";
                            DataTable DescTemp = ds.Tables["DESCTEMP"].Copy();
                            DescTemp.TableName = "DESCTEMP";
                            DataTable ComTemp = ds.Tables["COMTEMP"].Copy();
                            ComTemp.TableName = "COMTEMP";
                            DataTable Stat = ds.Tables["STATUTORY"].Copy();
                            Stat.TableName = "STATUTORY";
                            DataTable EmpTable;
                            if (ds.Tables["EMPTABLE"].Rows.Count > 0)
                            {
                                // EMPTABLE is filtered without a guard because the employee number
                                // came from it.
                                EmpTable = ds.Tables["EMPTABLE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                            }
                            else
                            {
                                EmpTable = ds.Tables["EMPTABLE"].Copy();
                            }
                            EmpTable.TableName = "EMPTABLE";
                            // Tables are added in this order: company name, TEMP, the three PPARA
                            // tables, TEMP1, both pay tables, DESCTEMP, COMTEMP, STATUTORY, then
                            // EMPTABLE.
                            newds.Tables.Add(compTemp);
                            newds.Tables.Add(temp);
                            newds.Tables.Add(ppara_OT);
                            newds.Tables.Add(ppara_SF);
                            newds.Tables.Add(ppara_RS);
                            newds.Tables.Add(temp1);
                            newds.Tables.Add(PayTable);
                            newds.Tables.Add(PayTable2);
                            newds.Tables.Add(DescTemp);
                            newds.Tables.Add(ComTemp);
                            newds.Tables.Add(Stat);
                            newds.Tables.Add(EmpTable);
                            // CreatePayHistory builds this employee's workbook from the twelve
                            // tables.
                            xls = CreatePayHistory(newds);
                            reportName = "PAYHIS";
                            fileName = "";
                            EMPNAME = "";
                            // The name lookup reads EMPTABLE, the same table that supplied the
                            // employee list.
                            DataRow[] empname = ds.Tables["EMPTABLE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'");
                            EMPNAME = empname[0]["EMP_NAME"].ToString();
                            // Pay history names ignore the CALREREL customisation: PERIOD and
                            // CYCLE always add the full session values.
                            foreach (string filenameformat in FormatList)
                            {
                                if (filenameformat.ToString() == "EMPNO")
                                {
                                    fileName = fileName + Extensions.ToTrim(str);
                                }
                                else if (filenameformat.ToString() == "EMPNAME")
                                {
                                    fileName = fileName + EMPNAME.ToString().Trim();
                                }
                                else if (filenameformat.ToString() == "PERIOD")
                                {
                                    fileName = fileName + LoginSession.Period;
                                }
                                else if (filenameformat.ToString() == "CYCLE")
                                {
                                    fileName = fileName + LoginSession.Cycle;
                                }
                                else if (filenameformat.ToString() == "REPORTNAME")
                                {
                                    fileName = fileName + reportName;
                                }
                                else
                                {
                                    fileName = fileName + filenameformat.ToString();
                                }
                            }

                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        // Pay history is the only export in this method that
                                        // passes 0.8 as the row-height adjustment; every other
                                        // block passes 0.9.
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float).8);
                                        pdf.Workbook.PrintToFit = true;

                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        BaseAdapter Badapter = new BaseAdapter();
                                        // The encryption choice is made for each pay history
                                        // document, and the matched EMPTABLE rows are passed to
                                        // GetEncryptedByte.
                                        if (Badapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            PdFEncryptedData = GetEncryptedByte(ms, empname);
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }

                                    }

                                }

                            }

                        }

                        //To Append Zerorize Report if any
                        if (ZerorizeList != string.Empty)
                        {
                            // The zerorize text, when present, is added to the pay history archive
                            // after its PDFs.
                            MemoryStream tempMS3 = new MemoryStream();
                            StreamWriter s3 = new StreamWriter(tempMS3);
                            s3.Write(ZerorizeList);
                            s3.Flush();
                            s3.Close();

                            Byte[] fileBytes = tempMS3.ToArray();
                            tempMS3.Flush();
                            tempMS3.Close();
                            ZipEntry newentry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(newentry);
                            s.Write(fileBytes, 0, fileBytes.Length);
                        }

                        // The pay history archive is finished here, before the response is
                        // flushed.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }
                    // No upload records are kept for pay history, so the request ends straight
                    // after the archive.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    // This warning is shown only when EMPTABLE has no rows.
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No records in selected employees.");
                }

            }
            //To Export IR8A AES
            if (ReportType == "AES")
            {
                // AES block: dt_IR8E_MAIN drives the list as it does for IR8A, but the zip is
                // named AES Reports.zip and no company tables are included.
                if (ds.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=AES Reports.zip");
                    Response.Buffer = true;
                    HttpCookie cookie = new HttpCookie("fileDownloadToken", TokenValue.Value); Response.AppendCookie(cookie);
                    using (ZipOutputStream s = new ZipOutputStream(Response.OutputStream))
                    {
                        List<string> list = new List<string>();
                        list = ds.Tables["dt_IR8E_MAIN"].AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToString()).ToList();

                        foreach (string str in list.Distinct())
                        {
                            // Twenty-two tables go into this DataSet, all from the dt_IR8E family.
                            // Every table except dt_IR8E_MAIN uses the guarded filter, so an
                            // employee without rows in a category still gets an empty table with
                            // its columns.
                            DataSet newds = new DataSet();
                            DataTable dt_IR8E_MAIN;
                            if (ds.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                            {
                                // The main rows are copied without a guard because the employee
                                // number came from this table.
                                dt_IR8E_MAIN = ds.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                            }
                            else
                            {
                                dt_IR8E_MAIN = ds.Tables["dt_IR8E_MAIN"].Copy();
                            }
                            dt_IR8E_MAIN.TableName = "dt_IR8E_MAIN";
                            DataTable dt_IR8E_INCOME;
                            if (ds.Tables["dt_IR8E_INCOME"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME = ds.Tables["dt_IR8E_INCOME"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME = ds.Tables["dt_IR8E_INCOME"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME = ds.Tables["dt_IR8E_INCOME"].Copy();
                            }
                            dt_IR8E_INCOME.TableName = "dt_IR8E_INCOME";

                            // Each of the three ALLOW tables is filtered on EMP_NO with the same
                            // guard.
                            DataTable dt_IR8E_INCOME_ALLOW_ENTERTAIN;
                            if (ds.Tables["dt_IR8E_INCOME_ALLOW_ENTERTAIN"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_ALLOW_ENTERTAIN"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_ALLOW_ENTERTAIN = ds.Tables["dt_IR8E_INCOME_ALLOW_ENTERTAIN"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_ALLOW_ENTERTAIN = ds.Tables["dt_IR8E_INCOME_ALLOW_ENTERTAIN"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_ALLOW_ENTERTAIN = ds.Tables["dt_IR8E_INCOME_ALLOW_ENTERTAIN"].Copy();
                            }
                            dt_IR8E_INCOME_ALLOW_ENTERTAIN.TableName = "dt_IR8E_INCOME_ALLOW_ENTERTAIN";
                            DataTable dt_IR8E_INCOME_ALLOW_OTHER;
                            if (ds.Tables["dt_IR8E_INCOME_ALLOW_OTHER"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_ALLOW_OTHER"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_ALLOW_OTHER = ds.Tables["dt_IR8E_INCOME_ALLOW_OTHER"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_ALLOW_OTHER = ds.Tables["dt_IR8E_INCOME_ALLOW_OTHER"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_ALLOW_OTHER = ds.Tables["dt_IR8E_INCOME_ALLOW_OTHER"].Copy();
                            }
                            dt_IR8E_INCOME_ALLOW_OTHER.TableName = "dt_IR8E_INCOME_ALLOW_OTHER";
                            DataTable dt_IR8E_INCOME_ALLOW_TRANSPORT;
                            if (ds.Tables["dt_IR8E_INCOME_ALLOW_TRANSPORT"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_ALLOW_TRANSPORT"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_ALLOW_TRANSPORT = ds.Tables["dt_IR8E_INCOME_ALLOW_TRANSPORT"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_ALLOW_TRANSPORT = ds.Tables["dt_IR8E_INCOME_ALLOW_TRANSPORT"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_ALLOW_TRANSPORT = ds.Tables["dt_IR8E_INCOME_ALLOW_TRANSPORT"].Copy();
                            }
                            dt_IR8E_INCOME_ALLOW_TRANSPORT.TableName = "dt_IR8E_INCOME_ALLOW_TRANSPORT";
                            DataTable dt_IR8E_INCOME_BIK;
                            // dt_IR8E_INCOME_BIK is matched on an EMPCODE column, not EMP_NO. The
                            // same employee number is compared, so the table must have an EMPCODE
                            // column, or Select throws on the unknown name.
                            if (ds.Tables["dt_IR8E_INCOME_BIK"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_BIK"].Select("EMPCODE='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_BIK = ds.Tables["dt_IR8E_INCOME_BIK"].Select("EMPCODE='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_BIK = ds.Tables["dt_IR8E_INCOME_BIK"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_BIK = ds.Tables["dt_IR8E_INCOME_BIK"].Copy();
                            }
                            dt_IR8E_INCOME_BIK.TableName = "dt_IR8E_INCOME_BIK";
                            DataTable dt_IR8E_INCOME_BIKIRAS;
                            // dt_IR8E_INCOME_BIKIRAS is matched on EMP_NO again, unlike
                            // dt_IR8E_INCOME_BIK just above.
                            if (ds.Tables["dt_IR8E_INCOME_BIKIRAS"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_BIKIRAS"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_BIKIRAS = ds.Tables["dt_IR8E_INCOME_BIKIRAS"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_BIKIRAS = ds.Tables["dt_IR8E_INCOME_BIKIRAS"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_BIKIRAS = ds.Tables["dt_IR8E_INCOME_BIKIRAS"].Copy();
                            }
                            dt_IR8E_INCOME_BIKIRAS.TableName = "dt_IR8E_INCOME_BIKIRAS";
                            DataTable dt_IR8E_INCOME_BONUS;
                            if (ds.Tables["dt_IR8E_INCOME_BONUS"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_BONUS"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_BONUS = ds.Tables["dt_IR8E_INCOME_BONUS"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_BONUS = ds.Tables["dt_IR8E_INCOME_BONUS"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_BONUS = ds.Tables["dt_IR8E_INCOME_BONUS"].Copy();
                            }
                            dt_IR8E_INCOME_BONUS.TableName = "dt_IR8E_INCOME_BONUS";
                            DataTable dt_IR8E_INCOME_COMMISION;
                            if (ds.Tables["dt_IR8E_INCOME_COMMISION"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_COMMISION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_COMMISION = ds.Tables["dt_IR8E_INCOME_COMMISION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_COMMISION = ds.Tables["dt_IR8E_INCOME_COMMISION"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_COMMISION = ds.Tables["dt_IR8E_INCOME_COMMISION"].Copy();
                            }
                            dt_IR8E_INCOME_COMMISION.TableName = "dt_IR8E_INCOME_COMMISION";
                            DataTable dt_IR8E_INCOME_COMPENSATION;
                            if (ds.Tables["dt_IR8E_INCOME_COMPENSATION"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_COMPENSATION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_COMPENSATION = ds.Tables["dt_IR8E_INCOME_COMPENSATION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_COMPENSATION = ds.Tables["dt_IR8E_INCOME_COMPENSATION"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_COMPENSATION = ds.Tables["dt_IR8E_INCOME_COMPENSATION"].Copy();
                            }
                            dt_IR8E_INCOME_COMPENSATION.TableName = "dt_IR8E_INCOME_COMPENSATION";
                            DataTable dt_IR8E_INCOME_DIRECTORFEE;
                            if (ds.Tables["dt_IR8E_INCOME_DIRECTORFEE"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_DIRECTORFEE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_DIRECTORFEE = ds.Tables["dt_IR8E_INCOME_DIRECTORFEE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_DIRECTORFEE = ds.Tables["dt_IR8E_INCOME_DIRECTORFEE"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_DIRECTORFEE = ds.Tables["dt_IR8E_INCOME_DIRECTORFEE"].Copy();
                            }
                            dt_IR8E_INCOME_DIRECTORFEE.TableName = "dt_IR8E_INCOME_DIRECTORFEE";
                            DataTable dt_IR8E_INCOME_EMPLOYEECPF;
                            // dt_IR8E_INCOME_EMPLOYEECPF is the second table in this block that is
                            // matched on EMPCODE.
                            if (ds.Tables["dt_IR8E_INCOME_EMPLOYEECPF"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_EMPLOYEECPF"].Select("EMPCODE='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_EMPLOYEECPF = ds.Tables["dt_IR8E_INCOME_EMPLOYEECPF"].Select("EMPCODE='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_EMPLOYEECPF = ds.Tables["dt_IR8E_INCOME_EMPLOYEECPF"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_EMPLOYEECPF = ds.Tables["dt_IR8E_INCOME_EMPLOYEECPF"].Copy();
                            }
                            dt_IR8E_INCOME_EMPLOYEECPF.TableName = "dt_IR8E_INCOME_EMPLOYEECPF";
                            DataTable dt_IR8E_INCOME_EXGRATIA;
                            if (ds.Tables["dt_IR8E_INCOME_EXGRATIA"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_EXGRATIA"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_EXGRATIA = ds.Tables["dt_IR8E_INCOME_EXGRATIA"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_EXGRATIA = ds.Tables["dt_IR8E_INCOME_EXGRATIA"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_EXGRATIA = ds.Tables["dt_IR8E_INCOME_EXGRATIA"].Copy();
                            }
                            dt_IR8E_INCOME_EXGRATIA.TableName = "dt_IR8E_INCOME_EXGRATIA";
                            DataTable dt_IR8E_INCOME_FUND;
                            // dt_IR8E_INCOME_FUND is the third and last EMPCODE table; every other
                            // table in this block uses EMP_NO.
                            if (ds.Tables["dt_IR8E_INCOME_FUND"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_FUND"].Select("EMPCODE='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_FUND = ds.Tables["dt_IR8E_INCOME_FUND"].Select("EMPCODE='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_FUND = ds.Tables["dt_IR8E_INCOME_FUND"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_FUND = ds.Tables["dt_IR8E_INCOME_FUND"].Copy();
                            }
                            dt_IR8E_INCOME_FUND.TableName = "dt_IR8E_INCOME_FUND";

                            // From GRATUITY onward, the remaining income tables follow the guarded
                            // EMP_NO pattern unchanged.
                            DataTable dt_IR8E_INCOME_GRATUITY;
                            if (ds.Tables["dt_IR8E_INCOME_GRATUITY"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_GRATUITY"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_GRATUITY = ds.Tables["dt_IR8E_INCOME_GRATUITY"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_GRATUITY = ds.Tables["dt_IR8E_INCOME_GRATUITY"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_GRATUITY = ds.Tables["dt_IR8E_INCOME_GRATUITY"].Copy();
                            }
                            dt_IR8E_INCOME_GRATUITY.TableName = "dt_IR8E_INCOME_GRATUITY";
                            DataTable dt_IR8E_INCOME_GROSSWAGE;
                            if (ds.Tables["dt_IR8E_INCOME_GROSSWAGE"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_GROSSWAGE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_GROSSWAGE = ds.Tables["dt_IR8E_INCOME_GROSSWAGE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_GROSSWAGE = ds.Tables["dt_IR8E_INCOME_GROSSWAGE"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_GROSSWAGE = ds.Tables["dt_IR8E_INCOME_GROSSWAGE"].Copy();
                            }
                            dt_IR8E_INCOME_GROSSWAGE.TableName = "dt_IR8E_INCOME_GROSSWAGE";

                            DataTable dt_IR8E_INCOME_LIFEINSURANCE;
                            if (ds.Tables["dt_IR8E_INCOME_LIFEINSURANCE"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_LIFEINSURANCE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_LIFEINSURANCE = ds.Tables["dt_IR8E_INCOME_LIFEINSURANCE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_LIFEINSURANCE = ds.Tables["dt_IR8E_INCOME_LIFEINSURANCE"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_LIFEINSURANCE = ds.Tables["dt_IR8E_INCOME_LIFEINSURANCE"].Copy();
                            }
                            dt_IR8E_INCOME_LIFEINSURANCE.TableName = "dt_IR8E_INCOME_LIFEINSURANCE";

                            DataTable dt_IR8E_INCOME_NON_TAXABLE;
                            if (ds.Tables["dt_IR8E_INCOME_NON_TAXABLE"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_NON_TAXABLE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_NON_TAXABLE = ds.Tables["dt_IR8E_INCOME_NON_TAXABLE"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_NON_TAXABLE = ds.Tables["dt_IR8E_INCOME_NON_TAXABLE"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_NON_TAXABLE = ds.Tables["dt_IR8E_INCOME_NON_TAXABLE"].Copy();
                            }
                            dt_IR8E_INCOME_NON_TAXABLE.TableName = "dt_IR8E_INCOME_NON_TAXABLE";

                            DataTable dt_IR8E_INCOME_NOTICEPAY;
                            if (ds.Tables["dt_IR8E_INCOME_NOTICEPAY"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_NOTICEPAY"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_NOTICEPAY = ds.Tables["dt_IR8E_INCOME_NOTICEPAY"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_NOTICEPAY = ds.Tables["dt_IR8E_INCOME_NOTICEPAY"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_NOTICEPAY = ds.Tables["dt_IR8E_INCOME_NOTICEPAY"].Copy();
                            }
                            dt_IR8E_INCOME_NOTICEPAY.TableName = "dt_IR8E_INCOME_NOTICEPAY";

                            DataTable dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION;
                            if (ds.Tables["dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION = ds.Tables["dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION = ds.Tables["dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION = ds.Tables["dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION"].Copy();
                            }
                            dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION.TableName = "dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION";

                            DataTable dt_IR8E_INCOME_OTHERPAYMENT;
                            if (ds.Tables["dt_IR8E_INCOME_OTHERPAYMENT"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_OTHERPAYMENT"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_OTHERPAYMENT = ds.Tables["dt_IR8E_INCOME_OTHERPAYMENT"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_OTHERPAYMENT = ds.Tables["dt_IR8E_INCOME_OTHERPAYMENT"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_OTHERPAYMENT = ds.Tables["dt_IR8E_INCOME_OTHERPAYMENT"].Copy();
                            }
                            dt_IR8E_INCOME_OTHERPAYMENT.TableName = "dt_IR8E_INCOME_OTHERPAYMENT";

                            DataTable dt_IR8E_INCOME_PENSION;
                            if (ds.Tables["dt_IR8E_INCOME_PENSION"].Rows.Count > 0)
                            {
                                if (ds.Tables["dt_IR8E_INCOME_PENSION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").Count() > 0)
                                    dt_IR8E_INCOME_PENSION = ds.Tables["dt_IR8E_INCOME_PENSION"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'").CopyToDataTable();
                                else
                                    dt_IR8E_INCOME_PENSION = ds.Tables["dt_IR8E_INCOME_PENSION"].Clone();
                            }
                            else
                            {
                                dt_IR8E_INCOME_PENSION = ds.Tables["dt_IR8E_INCOME_PENSION"].Copy();
                            }
                            dt_IR8E_INCOME_PENSION.TableName = "dt_IR8E_INCOME_PENSION";

                            // Tables are added in the same order as they were filtered, from
                            // dt_IR8E_MAIN through to dt_IR8E_INCOME_PENSION.
                            newds.Tables.Add(dt_IR8E_MAIN);
                            newds.Tables.Add(dt_IR8E_INCOME);
                            newds.Tables.Add(dt_IR8E_INCOME_ALLOW_ENTERTAIN);
                            newds.Tables.Add(dt_IR8E_INCOME_ALLOW_OTHER);
                            newds.Tables.Add(dt_IR8E_INCOME_ALLOW_TRANSPORT);

                            newds.Tables.Add(dt_IR8E_INCOME_BIK);
                            newds.Tables.Add(dt_IR8E_INCOME_BIKIRAS);
                            newds.Tables.Add(dt_IR8E_INCOME_BONUS);
                            newds.Tables.Add(dt_IR8E_INCOME_COMMISION);
                            newds.Tables.Add(dt_IR8E_INCOME_COMPENSATION);
                            newds.Tables.Add(dt_IR8E_INCOME_DIRECTORFEE);
                            newds.Tables.Add(dt_IR8E_INCOME_EMPLOYEECPF);
                            newds.Tables.Add(dt_IR8E_INCOME_EXGRATIA);
                            newds.Tables.Add(dt_IR8E_INCOME_FUND);
                            newds.Tables.Add(dt_IR8E_INCOME_GRATUITY);
                            newds.Tables.Add(dt_IR8E_INCOME_GROSSWAGE);
                            newds.Tables.Add(dt_IR8E_INCOME_LIFEINSURANCE);
                            newds.Tables.Add(dt_IR8E_INCOME_NON_TAXABLE);
                            newds.Tables.Add(dt_IR8E_INCOME_NOTICEPAY);
                            newds.Tables.Add(dt_IR8E_INCOME_OTHERFUND_CONTRIBUTION);
                            newds.Tables.Add(dt_IR8E_INCOME_OTHERPAYMENT);
                            newds.Tables.Add(dt_IR8E_INCOME_PENSION);
                            // CreateReportAES receives the twenty-two-table DataSet, and no
                            // CALREREL record is built for AES.
                            xls = CreateReportAES(newds);
                            reportName = "AES";
                            fileName = "";
                            EMPNAME = "";
                            DataRow[] empname = ds.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + Extensions.ToTrim(str) + "'");
                            EMPNAME = empname[0]["EMP_NAME"].ToString();
                            // AES names use plain values for every token, so the tokens
                            // REPORTNAME, -, EMPNO for employee E001 give the entry AES-E001.pdf.
                            foreach (string filenameformat in FormatList)
                            {
                                if (filenameformat.ToString() == "EMPNO")
                                {
                                    fileName = fileName + Extensions.ToTrim(str);
                                }
                                else if (filenameformat.ToString() == "EMPNAME")
                                {
                                    fileName = fileName + EMPNAME.ToString().Trim();
                                }
                                else if (filenameformat.ToString() == "PERIOD")
                                {
                                    fileName = fileName + LoginSession.Period;
                                }
                                else if (filenameformat.ToString() == "CYCLE")
                                {
                                    fileName = fileName + LoginSession.Cycle;
                                }
                                else if (filenameformat.ToString() == "REPORTNAME")
                                {
                                    fileName = fileName + reportName;
                                }
                                else
                                {
                                    fileName = fileName + filenameformat.ToString();
                                }
                            }
                            if (xls != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float).9);
                                        pdf.Workbook.PrintToFit = true;
                                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        BaseAdapter Badapter = new BaseAdapter();
                                        // When the setup value is 1, the matched dt_IR8E_MAIN rows
                                        // are passed to GetEncryptedByte.
                                        if (Badapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            PdFEncryptedData = GetEncryptedByte(ms, empname);
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(PdFEncryptedData.ToArray(), 0, PdFEncryptedData.ToArray().Length);
                                        }
                                        else
                                        {
                                            ZipEntry newentry = new ZipEntry(fileName + ".pdf");
                                            s.PutNextEntry(newentry);
                                            s.Write(ms.ToArray(), 0, ms.ToArray().Length);
                                        }
                                    }
                                }
                            }

                        }

                        //To Append Zerorize Report if any
                        if (ZerorizeList != string.Empty)
                        {
                            // As in the other blocks, the zerorize text goes in after the last AES
                            // PDF.
                            MemoryStream tempMS3 = new MemoryStream();
                            StreamWriter s3 = new StreamWriter(tempMS3);
                            s3.Write(ZerorizeList);
                            s3.Flush();
                            s3.Close();

                            Byte[] fileBytes = tempMS3.ToArray();
                            tempMS3.Flush();
                            tempMS3.Close();
                            ZipEntry newentry = new ZipEntry("ZerorizeNegativeAllowance.txt");
                            s.PutNextEntry(newentry);
                            s.Write(fileBytes, 0, fileBytes.Length);
                        }

                        // These calls finish the AES archive; the response is flushed only after
                        // this.
                        s.CloseEntry();
                        s.Flush();
                        s.Close();
                    }
                    // AES ends the request with no database work, as the Appendix 8B,
                    // supplementary and pay history blocks do.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    // The AES warning uses the same text as every other block, so the message does
                    // not say which report had no rows.
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No records in selected employees.");
                }

            }
        }
    }
}
