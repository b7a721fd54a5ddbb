/*
 * Builds a general-ledger report and delivers it as PDF, Excel or text, either as a browser
 * download or as files written under a configured folder. ExportReport chooses a builder and a
 * packaging from the string GetGLID returns. One ID builds two variants by setting glObj.FreeField
 * to F1 and then F2, and it either zips them with two empty .flg entries or saves them to disk.
 * Another ID builds one report per location from a single LoadData result and zips them. Every
 * other path renders one result into a MemoryStream and writes it to a cleared Response with a
 * fileDownloadToken cookie taken from TokenValue. The session keys GLReportFormat, GLResult and
 * GLREPORT_ERROR are written or read along the way.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Windows.Forms;
using System.Web.Configuration;
using System.Collections.Generic;
using System.IO;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.eSolution.ePayroll.AddOn;
using DormeLio;
using System.Web.Services;
using System.Data.SqlClient;
using System.Xml.Schema;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.Bank;
using FlexCel.Core;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class N_GLIndex : EPayrollBasePage
    {
        #region ExportReport
        /// <summary>
        ///  Exports the GL report in the requested format.
        /// </summary>
        /// <param name="reportFormat"></param>
        public void ExportReport(ReportFormat reportFormat)
        {
            // This test splits the method into two top-level paths. Any GL ID other than the one
            // compared here runs the if-else chain below, and only that ID reaches the final
            // else-if. GetGLID is called again for each comparison, so the chain relies on it
            // returning the same string throughout one request. Every match is an exact,
            // case-sensitive string comparison.
            if (GetGLID() != "SEA")
            {
                // This ID produces two report variants per request. They are either streamed
                // inside one zip along with two empty flag entries, or written with their flag
                // files into a folder named in configuration. A standard report is sent as a
                // single file instead. After the try block comes a tail that flushes, suppresses
                // page content and completes the request.
                if (GetGLID() == "RAKUTEN")
                {
                    // A new GLBALClient is created for the two parameter lookups. The same glObj
                    // serves as the request object, and its KEY is set before each call. VALUE1
                    // returns the text used as the leading code in file names and VALUE2 returns
                    // the base file name. accesstoken is passed to both calls unchanged.
                    glBAL = new GLService.GLBALClient();
                    glObj.KEY = "VALUE1";
                    string CompanyCode = glBAL.GLPara_GetParameter(glObj, accesstoken);
                    glObj.KEY = "VALUE2";
                    string filename = glBAL.GLPara_GetParameter(glObj, accesstoken);
                    // The date and time stamps are formatted once, before any report is built.
                    // Both data files and both flag files of one export therefore share the same
                    // yyyyMMdd and HHmmss parts, however long the builds take.
                    string filenamedateStr = DateTime.Now.ToString("yyyyMMdd");
                    string filenametimeStr = DateTime.Now.ToString("HHmmss");
                    // The chosen format is stored in session under GLReportFormat before building
                    // starts. Every branch does the same except the one that prepares its own
                    // DataSet.
                    Session["GLReportFormat"] = reportFormat;
                    try
                    {
                        // isStandardReport chooses between two outputs. False gives the custom
                        // two-variant output handled first. True gives a single standard file
                        // built by one CreateReport call in the else part.
                        if (!isStandardReport)
                        {
                            // ExportFolder chooses the delivery. False streams a zip to the
                            // browser during this request. True writes the files under the
                            // configured folder and shows a message instead of returning a
                            // download.
                            if (!ExportFolder)
                            {
                                // GLResult is cleared in session before the builders run, so no
                                // value left by an earlier request remains under that key during
                                // this export.
                                Session["GLResult"] = null;
                                // Content, headers and any buffered markup are removed before the
                                // archive starts, because the zip bytes must be the whole response
                                // body for the download to open.
                                Response.Clear();
                                Response.ClearContent();
                                Response.ClearHeaders();
                                // The content type and a fixed attachment name are set once for
                                // the whole archive. The names of the files inside it come from
                                // the loop below.
                                Response.ContentType = "application/zip";
                                Response.AddHeader("Content-Disposition", "attachment; filename=ClientAGLReport.zip");
                                // With buffering on, output stays in the response buffer until it
                                // is flushed, so the headers above can still be sent ahead of the
                                // body.
                                Response.Buffer = true;

                                // TokenValue's value is echoed back as a fileDownloadToken cookie.
                                // Every download path in this method appends the same cookie.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                try
                                {
                                    // The zip stream writes directly into Response.OutputStream,
                                    // so each entry reaches the response as soon as it is written.
                                    // The using block disposes the zip stream when both passes
                                    // finish or when an exception leaves the block.
                                    using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream oZipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(Response.OutputStream))
                                    {
                                        // Exactly two passes run, with i equal to 1 and then 2.
                                        // The only state that changes between them is
                                        // glObj.FreeField, set to F1 and then F2, so any
                                        // difference between the two files comes from how
                                        // CreateReport uses that field.
                                        for (int i = 1; i <= 2; i++)
                                        {
                                            glObj.FreeField = "F" + i;

                                            // The casts in the switch show what CreateReport
                                            // returns: an ExcelFile for PDF, Excel and other
                                            // formats, and a temporary file path string for Text.
                                            // A null result writes no entry for that pass, and the
                                            // loop continues.
                                            object oRet = CreateReport(reportFormat);
                                            if (oRet != null)
                                            {
                                                // Entry names follow the pattern
                                                // code_base{i}_date_time. With a code of C1 and a
                                                // base name of GL, pass 2 gives C1_GL2_ followed by
                                                // the two stamps. PDF and Excel entries get no
                                                // extension, and Text entries get .dat.
                                                string fileName = CompanyCode + "_" + filename + i + "_" + filenamedateStr + "_" + filenametimeStr;

                                                ExcelFile xls;
                                                // Each pass renders into its own MemoryStream, which
                                                // is disposed at the end of that pass, so the second
                                                // file's data never includes bytes from the first.
                                                using (MemoryStream oStreamData = new MemoryStream())
                                                {
                                                    switch (reportFormat)
                                                    {
                                                        case ReportFormat.PDF:
                                                            // The workbook is rendered landscape on A4 with the
                                                            // ReplaceStandardFonts mapping. ActiveSheet is set
                                                            // to 1 so that ExportSheet renders the first sheet.
                                                            // BeginExport, ExportSheet and EndExport must run in
                                                            // that order for the stream to hold a complete PDF.
                                                            using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                                            {
                                                                xls = (ExcelFile)oRet;
                                                                pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                                                pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                                                xls.ActiveSheet = 1;
                                                                pdfExport.Workbook = xls;
                                                                pdfExport.BeginExport(oStreamData);
                                                                pdfExport.ExportSheet();
                                                                pdfExport.EndExport();

                                                                // PutNextEntry must come before Write so that the
                                                                // rendered bytes land in this entry. The whole
                                                                // MemoryStream content becomes the entry body.
                                                                ICSharpCode.SharpZipLib.Zip.ZipEntry oZipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                                                                oZipStream.PutNextEntry(oZipEntry);
                                                                oZipStream.Write(oStreamData.ToArray(), 0, oStreamData.ToArray().Length);
                                                            }
                                                            break;
                                                        case ReportFormat.Excel:
                                                            // Excel entries are saved with
                                                            // TFileFormats.Automatic into this pass's stream and
                                                            // then written as a zip entry under the same base
                                                            // name.
                                                            xls = (ExcelFile)oRet;
                                                            xls.Save(oStreamData, TFileFormats.Automatic);
                                                            xls.AutofitRowsOnWorkbook(true, true, 1);

                                                            ICSharpCode.SharpZipLib.Zip.ZipEntry oZipEntryExcel = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                                                            oZipStream.PutNextEntry(oZipEntryExcel);
                                                            oZipStream.Write(oStreamData.ToArray(), 0, oStreamData.ToArray().Length);

                                                            break;
                                                        case ReportFormat.Text:
                                                            // For Text, the builder has already written the
                                                            // report to a file and returns its path. That file
                                                            // is opened and copied into memory so it can become
                                                            // a zip entry with a .dat extension.
                                                            string strFileTMP = (string)oRet;
                                                            FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                                            oFsTMP.CopyTo(oStreamData);

                                                            oStreamData.Position = 0;
                                                            ICSharpCode.SharpZipLib.Zip.ZipEntry oZipEntryText = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName + ".dat");
                                                            oZipStream.PutNextEntry(oZipEntryText);
                                                            oZipStream.Write(oStreamData.ToArray(), 0, oStreamData.ToArray().Length);

                                                            oFsTMP.Close();
                                                            File.Delete(fileName + ".dat");
                                                            break;
                                                        default:
                                                            xls = (ExcelFile)oRet;
                                                            xls.AutofitRowsOnWorkbook(true, true, 1);
                                                            xls.Save(oStreamData);
                                                            oStreamData.Position = 0;
                                                            Response.Clear();
                                                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                                            Response.AddHeader("Content-Length", oStreamData.Length.ToString());
                                                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                                                            Response.ContentType = "application/ms-excel";
                                                            Response.BinaryWrite(oStreamData.ToArray());
                                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                                            Response.Flush();
                                                            Response.End();
                                                            break;
                                                    }

                                                    // Flag entries are written only when the second pass
                                                    // returns a report; the first pass's result does not
                                                    // affect them. Their names mirror the two data files
                                                    // with .flg as the extension, for example C1_GL1_
                                                    // plus the stamps plus .flg.
                                                    if (i == 2)
                                                    {
                                                        string flgfilename1 = CompanyCode + "_" + filename + "1_" + filenamedateStr + "_" + filenametimeStr + ".flg";
                                                        string flgfilename2 = CompanyCode + "_" + filename + "2_" + filenamedateStr + "_" + filenametimeStr + ".flg";

                                                        // File.Create under Server.MapPath creates or
                                                        // truncates an empty file relative to the current
                                                        // request's folder. Dispose releases the handle so
                                                        // the FileStream on the next line can open the same
                                                        // path.
                                                        File.Create(HttpContext.Current.Server.MapPath(flgfilename1)).Dispose();
                                                        FileStream oFsTMP = new FileStream(HttpContext.Current.Server.MapPath(flgfilename1), FileMode.Open);
                                                        // SetLength(0) keeps the file empty, so the CopyTo
                                                        // that follows adds nothing to oStreamData.
                                                        oFsTMP.SetLength(0);
                                                        oFsTMP.CopyTo(oStreamData);

                                                        oStreamData.Position = 0;

                                                        ICSharpCode.SharpZipLib.Zip.ZipEntry oZipEntryflg = new ICSharpCode.SharpZipLib.Zip.ZipEntry(flgfilename1);
                                                        oZipStream.PutNextEntry(oZipEntryflg);
                                                        // Write is called with a count of 0, so the flag
                                                        // entry carries no content regardless of what
                                                        // oStreamData holds. The entry exists only as a
                                                        // marker beside its data file.
                                                        oZipStream.Write(oStreamData.ToArray(), 0, 0);
                                                        oFsTMP.Close();

                                                        // The second flag repeats the same steps with
                                                        // flgfilename2, reusing the oFsTMP variable after
                                                        // the first stream has been closed.
                                                        File.Create(HttpContext.Current.Server.MapPath(flgfilename2)).Dispose();
                                                        oFsTMP = new FileStream(HttpContext.Current.Server.MapPath(flgfilename2), FileMode.Open);
                                                        oFsTMP.SetLength(0);
                                                        oFsTMP.CopyTo(oStreamData);

                                                        oStreamData.Position = 0;

                                                        oZipEntryflg = new ICSharpCode.SharpZipLib.Zip.ZipEntry(flgfilename2);
                                                        oZipStream.PutNextEntry(oZipEntryflg);
                                                        oZipStream.Write(oStreamData.ToArray(), 0, 0);
                                                        oFsTMP.Close();
                                                    }
                                                }
                                            }
                                        }
                                        // Flushing and closing the zip stream writes the archive's
                                        // closing records into the response; without this the
                                        // client would receive an incomplete zip. This happens
                                        // after both passes, so both data files and both flags end
                                        // up in one archive.
                                        oZipStream.Flush();
                                        oZipStream.Close();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any failure while zipping is shown with ErrPrompt, and the
                                    // method returns at once. This skips the outer catch and the
                                    // tail that suppresses page content.
                                    MsgBox.ErrPrompt(this, ex.Message);
                                    return;
                                }
                            }
                            else
                            {
                                try
                                {
                                    // set download folder for scheduler process
                                    string mPath = System.Configuration.ConfigurationManager.AppSettings["Rakuten-SchedulerPath"].Trim();
                                    // arc_filename holds the full target path of the data file
                                    // currently being written.
                                    string AIT = string.Empty;
                                    string arc_filename = string.Empty;

                                    // These are the same two passes as in the zip path, with
                                    // FreeField set to F1 and then F2 before each CreateReport
                                    // call.
                                    for (int i = 1; i <= 2; i++)
                                    {
                                        glObj.FreeField = "F" + i;

                                        object oRet = CreateReport(reportFormat);
                                        if (oRet != null)
                                        {
                                            // The name pattern is the same as in the zip path, so
                                            // the files on disk are named the way the zip entries
                                            // would be.
                                            string fileName = CompanyCode + "_" + filename + i + "_" + filenamedateStr + "_" + filenametimeStr;

                                            ExcelFile xls;
                                            using (MemoryStream oStreamData = new MemoryStream())
                                            {
                                                // Only Text is written to the folder. Any other
                                                // format, PDF and Excel included, falls to default,
                                                // which streams a single .xls to the browser and
                                                // ends the request on the first pass.
                                                switch (reportFormat)
                                                {
                                                    case ReportFormat.Text:
                                                        string strFileTMP = (string)oRet;
                                                        FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                                        oFsTMP.CopyTo(oStreamData);
                                                        // The target path is a plain concatenation of the
                                                        // configured folder, the file name and .dat, so the
                                                        // AppSettings value must end with a path separator.
                                                        // For example, a value of out\ gives out\C1_GL1_
                                                        // plus the stamps plus .dat.
                                                        arc_filename = mPath + fileName + ".dat";
                                                        // OpenOrCreate creates the file if it is missing and
                                                        // opens it otherwise. The using block flushes and
                                                        // closes it right after the copy.
                                                        using (FileStream oStreamFile = new FileStream(arc_filename, FileMode.OpenOrCreate))
                                                        {
                                                            // MemoryStream.WriteTo writes the whole buffer
                                                            // whatever its Position is, so no rewind is needed
                                                            // after CopyTo leaves the position at the end.
                                                            oStreamData.WriteTo(oStreamFile);
                                                            oStreamFile.Flush();
                                                            oStreamFile.Close();
                                                        }
                                                        // The builder's temporary file is closed once its
                                                        // bytes have been copied into memory and written to
                                                        // the target folder.
                                                        oFsTMP.Close();
                                                        break;
                                                    default:
                                                        xls = (ExcelFile)oRet;
                                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                                        xls.Save(oStreamData);
                                                        oStreamData.Position = 0;
                                                        Response.Clear();
                                                        Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                                        Response.AddHeader("Content-Length", oStreamData.Length.ToString());
                                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                                        Response.ContentType = "application/ms-excel";
                                                        Response.BinaryWrite(oStreamData.ToArray());
                                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                                        Response.Flush();
                                                        Response.End();
                                                        break;
                                                }

                                                // After the second pass returns a report, the two
                                                // flag files are written and the method reports
                                                // success from inside the loop.
                                                if (i == 2)
                                                {
                                                    // oStreamData must be emptied first. WriteTo below
                                                    // writes the whole buffer, so without this step each
                                                    // .flg file would receive a copy of the second
                                                    // report instead of being empty.
                                                    oStreamData.SetLength(0);

                                                    string flgfilename1 = CompanyCode + "_" + filename + "1_" + filenamedateStr + "_" + filenametimeStr + ".flg";
                                                    string flgfilename2 = CompanyCode + "_" + filename + "2_" + filenamedateStr + "_" + filenametimeStr + ".flg";

                                                    // The empty file is created under the application
                                                    // path from Server.MapPath, then opened, truncated
                                                    // and copied. This leaves oStreamData still empty
                                                    // when it is written into the configured folder.
                                                    File.Create(HttpContext.Current.Server.MapPath(flgfilename1)).Dispose();
                                                    FileStream oFsTMP = new FileStream(HttpContext.Current.Server.MapPath(flgfilename1), FileMode.Open);
                                                    oFsTMP.SetLength(0);
                                                    oFsTMP.CopyTo(oStreamData);

                                                    // The flag file in the configured folder has the
                                                    // same name as the one created under the application
                                                    // path, joined to mPath by plain concatenation.
                                                    string arc_flgfilename = mPath + flgfilename1;
                                                    using (FileStream oStreamFile = new FileStream(arc_flgfilename, FileMode.OpenOrCreate))
                                                    {
                                                        oStreamData.WriteTo(oStreamFile);
                                                        oStreamFile.Flush();
                                                        oStreamFile.Close();
                                                    }

                                                    oFsTMP.Close();

                                                    // The second flag goes through the same create,
                                                    // truncate and copy steps. oStreamData is still
                                                    // empty, so this .flg file is empty too.
                                                    File.Create(HttpContext.Current.Server.MapPath(flgfilename2)).Dispose();
                                                    oFsTMP = new FileStream(HttpContext.Current.Server.MapPath(flgfilename2), FileMode.Open);
                                                    oFsTMP.SetLength(0);
                                                    oFsTMP.CopyTo(oStreamData);

                                                    arc_flgfilename = mPath + flgfilename2;
                                                    using (FileStream oStreamFile = new FileStream(arc_flgfilename, FileMode.OpenOrCreate))
                                                    {
                                                        oStreamData.WriteTo(oStreamFile);
                                                        oStreamFile.Flush();
                                                        oStreamFile.Close();
                                                    }

                                                    oFsTMP.Close();

                                                    // Success ends the method here, before the catch and
                                                    // the tail after it. The page therefore renders
                                                    // normally and shows the message.
                                                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Report Files export to folder successfully.", false, null);
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure in folder mode is reported through ErrPrompt, and
                                    // the method returns without running the flush and
                                    // CompleteRequest tail.
                                    MsgBox.ErrPrompt(this, ex.Message);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            DataSet ds = new DataSet();
                            // GLResult is cleared before loading, as in the custom path, and then
                            // one report is built and sent as a single file.
                            Session["GLResult"] = null;
                            ds = LoadData();
                            object oRet = CreateReport(reportFormat);
                            if (oRet != null)
                            {
                                // GetFileName receives the format, the standard flag,
                                // glOutputFormat and no location. Its result names the download in
                                // every case except default.
                                string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                                ExcelFile xls;
                                using (MemoryStream oStream = new MemoryStream())
                                {
                                    switch (reportFormat)
                                    {
                                        // The PDF is rendered fully into memory first, so its
                                        // total size is known for Content-Length before the single
                                        // BinaryWrite.
                                        case ReportFormat.PDF:
                                            using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                            {
                                                xls = (ExcelFile)oRet;
                                                pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                                pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                                xls.ActiveSheet = 1;
                                                pdfExport.Workbook = xls;
                                                pdfExport.BeginExport(oStream);
                                                pdfExport.ExportSheet();
                                                pdfExport.EndExport();
                                                oStream.Position = 0;
                                                Response.Clear();
                                                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                                // Content-Length is taken from the stream's length,
                                                // so the header matches exactly the bytes written by
                                                // BinaryWrite below.
                                                Response.AddHeader("Content-Length", oStream.Length.ToString());
                                                Response.ContentEncoding = Encoding.UTF8;
                                                Response.ContentType = "application/pdf";
                                                Response.BinaryWrite(oStream.ToArray());
                                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                                Response.Flush();
                                                // Response.End stops the request at this point, so
                                                // the closing brace and the break are not reached in
                                                // normal flow.
                                                Response.End();
                                            }
                                            break;
                                        // Row heights are autofitted across the workbook, and the
                                        // workbook is saved with the parameterless Save before
                                        // being sent.
                                        case ReportFormat.Excel:
                                            xls = (ExcelFile)oRet;
                                            xls.AutofitRowsOnWorkbook(true, true, 1);
                                            xls.Save(oStream);
                                            oStream.Position = 0;
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                            Response.AddHeader("Content-Length", oStream.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.ContentType = "application/ms-excel";
                                            Response.BinaryWrite(oStream.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            Response.End();
                                            break;
                                        // The temporary file is closed and deleted after Flush but
                                        // before Response.End. End stops the request, so cleanup
                                        // placed after it would never run.
                                        case ReportFormat.Text:
                                            string strFileTMP = (string)oRet;
                                            FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                            oFsTMP.CopyTo(oStream);

                                            oStream.Position = 0;
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                            Response.AddHeader("Content-Length", oStream.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.ContentType = "application/ms-excel";
                                            Response.BinaryWrite(oStream.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            oFsTMP.Close();
                                            File.Delete(strFileTMP);
                                            Response.End();
                                            break;
                                        // Any other format is saved as an .xls named GLReport_
                                        // plus period.Value instead of a name from GetFileName.
                                        // For example, a period of P3 gives GLReport_P3.xls.
                                        default:
                                            xls = (ExcelFile)oRet;
                                            xls.AutofitRowsOnWorkbook(true, true, 1);
                                            xls.Save(oStream);
                                            oStream.Position = 0;
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                            Response.AddHeader("Content-Length", oStream.Length.ToString());
                                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                                            Response.ContentType = "application/ms-excel";
                                            Response.BinaryWrite(oStream.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            Response.End();
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // A null report means nothing is sent. The return sits inside the
                                // try, so the tail after the catch is skipped and the page renders
                                // normally.
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Out-of-memory failures are detected by searching the exception message
                        // for the type name. The handler forces a collection and asks for a
                        // shorter date range. Processing then continues to the checks below, so a
                        // second prompt can follow.
                        if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                        {
                            GC.Collect();
                            MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                        }
                        // When CheckErrorReport is true, the user is sent to the error log page.
                        // Response.Redirect ends the current response, so the prompts below apply
                        // only when no such report exists.
                        if (CheckErrorReport())
                        {
                            Response.Redirect("GLErrorLogReport.aspx");
                        }

                        // A message stored in session under GLREPORT_ERROR is placed before the
                        // exception text. Without one, only ex.Message is shown.
                        if (Session["GLREPORT_ERROR"] != null)
                            MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                        else
                            MsgBox.ErrPrompt(this.Page, ex.Message);
                    }
                    // This tail runs after the try when no return was hit. Whatever reached the
                    // response is flushed, SuppressContent stops the page's own markup from being
                    // appended after the file, and CompleteRequest skips the remaining pipeline
                    // events without aborting the thread.
                    Response.Flush();
                    Response.SuppressContent = true;
                    System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                    return;
                }
                else if (GetGLID() == "CBTL")
                {
                    // This ID always uses its dedicated builder, whether or not the report is
                    // standard, and the result is sent as one file. The branch has no try/catch,
                    // so an exception from the builder or from writing leaves the method.
                    Session["GLReportFormat"] = reportFormat;
                    object oRet = CreateReportCBTL(reportFormat);
                    if (oRet != null)
                    {
                        // The download name comes from GetFileName with no location, as in the
                        // other single-file branches.
                        string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                        ExcelFile xls;
                        using (MemoryStream oStream = new MemoryStream())
                        {
                            switch (reportFormat)
                            {
                                // PDF output uses the same landscape A4 rendering as elsewhere and
                                // is sent with an application/pdf content type.
                                case ReportFormat.PDF:
                                    using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        xls = (ExcelFile)oRet;
                                        pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                        pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdfExport.Workbook = xls;
                                        pdfExport.BeginExport(oStream);
                                        pdfExport.ExportSheet();
                                        pdfExport.EndExport();
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                    }
                                    break;
                                // Row heights are autofitted before saving, and the save format
                                // below depends on the ID list and on isStandardReport.
                                case ReportFormat.Excel:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    // Sixteen IDs, including this branch's own, save a
                                    // non-standard Excel report as Xlsx, while a standard report
                                    // keeps the parameterless Save. Inside this branch the test
                                    // always matches, so only isStandardReport decides.
                                    if (GetGLID() == "OMD" || GetGLID() == "NCH" || GetGLID() == "ITSO" || GetGLID() == "KAER" || GetGLID() == "ST" || GetGLID() == "NIPPON" || GetGLID() == "HNF" || GetGLID() == "CBTL" || GetGLID() == "RSS" || GetGLID() == "QUESS" || GetGLID() == "PANDORA" || GetGLID() == "KDF" || GetGLID() == "UCT" || GetGLID() == "DKSH" || GetGLID() == "TLL" || GetGLID() == "STRACO")
                                    {
                                        if (!this.isStandardReport)
                                            xls.Save(oStream, TFileFormats.Xlsx);
                                        else
                                            xls.Save(oStream);
                                    }
                                    else
                                        xls.Save(oStream);
                                    // The stream is rewound after saving, and its length gives the
                                    // Content-Length header before the bytes are written.
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                                // The Text result is a path; the file is read into memory, sent,
                                // then closed and deleted before Response.End ends the request.
                                case ReportFormat.Text:
                                    string strFileTMP = (string)oRet;
                                    FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                    oFsTMP.CopyTo(oStream);

                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    oFsTMP.Close();
                                    File.Delete(strFileTMP);
                                    Response.End();
                                    break;
                                // Formats outside the three named cases are sent as GLReport_ plus
                                // period.Value plus .xls, ignoring the GetFileName name.
                                default:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    xls.Save(oStream);
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A null result returns without writing anything to the response, so the
                        // page renders as usual.
                        return;
                    }
                }
                else if (GetGLID() == "PLPP" && !isStandardReport && glOutputFormat.ToString().ToUpper() == "EXCEL")
                {
                    // This branch runs only for a non-standard report whose glOutputFormat,
                    // upper-cased, equals EXCEL; any other combination falls to a later branch. It
                    // prepares the DataSet itself and passes it to its builder.
                    try
                    {
                        // Errors found while loading are checked before the data is used. When
                        // CheckErrorReport is true, the user is redirected to the error log page
                        // and nothing is built.
                        DataSet ds = LoadData();
                        if (CheckErrorReport())
                        {
                            Response.Redirect("GLErrorLogReport.aspx");
                            return;
                        }
                        // The RESULT table must exist. The indexer returns null for a missing
                        // name, the Columns access then throws, and the catch below reports the
                        // error.
                        DataTable result = ds.Tables["RESULT"];
                        // Two string columns are added here and then filled with the same values
                        // on every row of the result table.
                        result.Columns.Add("PostingDate", typeof(string));
                        result.Columns.Add("REFERENCE", typeof(string));

                        foreach (DataRow dr in result.Rows)
                        {
                            // The posting date text is parsed with Convert.ToDateTime under the
                            // current culture and rewritten as dd/MM/yyyy; for example, day 5 of
                            // month 3 becomes 05/03 followed by the four-digit year. Blank or
                            // unparseable text throws FormatException, which the catch handles.
                            // The parse repeats for each row but always gives the same value.
                            dr["PostingDate"] = Convert.ToDateTime(txtPostingDate.Text.Trim()).ToString("dd/MM/yyyy");
                            // The entry description text is copied without trimming into REFERENCE
                            // on each row.
                            dr["REFERENCE"] = txtEntryDesc.Text;
                        }
                        // AcceptChanges commits the new column values, so every row reads as
                        // Unchanged rather than Modified when the DataSet is passed on.
                        result.AcceptChanges();


                        // Unlike the other builders, this one receives the prepared DataSet rather
                        // than the format. The switch below still uses reportFormat to choose the
                        // output.
                        object oRet = CreateReportPLPP(ds);
                        if (oRet != null)
                        {
                            string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                            ExcelFile xls;
                            using (MemoryStream oStream = new MemoryStream())
                            {
                                switch (reportFormat)
                                {
                                    // PDF from this branch is rendered and sent exactly as in the
                                    // other single-file branches.
                                    case ReportFormat.PDF:
                                        using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                        {
                                            xls = (ExcelFile)oRet;
                                            pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                            pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                            xls.ActiveSheet = 1;
                                            pdfExport.Workbook = xls;
                                            pdfExport.BeginExport(oStream);
                                            pdfExport.ExportSheet();
                                            pdfExport.EndExport();
                                            oStream.Position = 0;
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                            Response.AddHeader("Content-Length", oStream.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.ContentType = "application/pdf";
                                            Response.BinaryWrite(oStream.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            Response.End();
                                        }
                                        break;
                                    // The ID list test matches here only if this branch's ID
                                    // appears in it; otherwise the parameterless Save is used.
                                    case ReportFormat.Excel:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        if (GetGLID() == "OMD" || GetGLID() == "NCH" || GetGLID() == "ITSO" || GetGLID() == "KAER" || GetGLID() == "ST" || GetGLID() == "NIPPON" || GetGLID() == "HNF" || GetGLID() == "CBTL" || GetGLID() == "RSS" || GetGLID() == "QUESS" || GetGLID() == "PANDORA" || GetGLID() == "KDF" || GetGLID() == "UCT" || GetGLID() == "DKSH" || GetGLID() == "TLL" || GetGLID() == "STRACO")
                                        {
                                            if (!this.isStandardReport)
                                                xls.Save(oStream, TFileFormats.Xlsx);
                                            else
                                                xls.Save(oStream);
                                        }
                                        else
                                            xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                    // The temporary text file is copied, sent, closed and deleted,
                                    // and only then is the request ended.
                                    case ReportFormat.Text:
                                        string strFileTMP = (string)oRet;
                                        FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                        oFsTMP.CopyTo(oStream);

                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        oFsTMP.Close();
                                        File.Delete(strFileTMP);
                                        Response.End();
                                        break;
                                    // Other formats are sent as an .xls named from period.Value.
                                    default:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // A null result from the builder sends nothing and leaves the page to
                            // render normally.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch mirrors the first ID's handling, but it has no out-of-memory
                        // test and is followed by no flush tail.
                        if (CheckErrorReport())
                        {
                            Response.Redirect("GLErrorLogReport.aspx");
                        }

                        // The session message, when present, is put in front of the exception text
                        // in the prompt.
                        if (Session["GLREPORT_ERROR"] != null)
                            MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                        else
                            MsgBox.ErrPrompt(this.Page, ex.Message);
                    }
                }
                else if (GetGLID() == "HNF" && !isStandardReport && glOutputFormat.ToString().ToUpper() == "EXCEL")
                {
                    // This branch applies only to a non-standard report with EXCEL output. Its
                    // dedicated builder takes the format, and the result goes through the usual
                    // format switch.
                    try
                    {
                        // The format is recorded in session before the dedicated builder is
                        // called.
                        Session["GLReportFormat"] = reportFormat;
                        object oRet = CreateReportHNF(reportFormat);
                        if (oRet != null)
                        {
                            string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                            ExcelFile xls;
                            using (MemoryStream oStream = new MemoryStream())
                            {
                                switch (reportFormat)
                                {
                                    // The PDF case is handled as in the other branches: render to
                                    // memory, set headers, write and end.
                                    case ReportFormat.PDF:
                                        using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                        {
                                            xls = (ExcelFile)oRet;
                                            pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                            pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                            xls.ActiveSheet = 1;
                                            pdfExport.Workbook = xls;
                                            pdfExport.BeginExport(oStream);
                                            pdfExport.ExportSheet();
                                            pdfExport.EndExport();
                                            oStream.Position = 0;
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                            Response.AddHeader("Content-Length", oStream.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.ContentType = "application/pdf";
                                            Response.BinaryWrite(oStream.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            Response.End();
                                        }
                                        break;
                                    // This branch's own ID is in the list, so a non-standard Excel
                                    // report here is always saved as Xlsx.
                                    case ReportFormat.Excel:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        if (GetGLID() == "OMD" || GetGLID() == "NCH" || GetGLID() == "ITSO" || GetGLID() == "KAER" || GetGLID() == "ST" || GetGLID() == "NIPPON" || GetGLID() == "HNF" || GetGLID() == "CBTL" || GetGLID() == "RSS" || GetGLID() == "QUESS" || GetGLID() == "PANDORA" || GetGLID() == "KDF" || GetGLID() == "UCT" || GetGLID() == "DKSH" || GetGLID() == "TLL" || GetGLID() == "STRACO")
                                        {
                                            if (!this.isStandardReport)
                                                xls.Save(oStream, TFileFormats.Xlsx);
                                            else
                                                xls.Save(oStream);
                                        }
                                        else
                                            xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                    // Text output is read from the path the builder returned and
                                    // removed once it has been sent.
                                    case ReportFormat.Text:
                                        string strFileTMP = (string)oRet;
                                        FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                        oFsTMP.CopyTo(oStream);

                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        oFsTMP.Close();
                                        File.Delete(strFileTMP);
                                        Response.End();
                                        break;
                                    // Any unlisted format is sent as GLReport_ plus period.Value
                                    // plus .xls.
                                    default:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // A null result returns, leaving the response untouched.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // If an error report exists, the user is redirected; otherwise the session
                        // message and the exception text are prompted.
                        if (CheckErrorReport())
                        {
                            Response.Redirect("GLErrorLogReport.aspx");
                        }

                        if (Session["GLREPORT_ERROR"] != null)
                            MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                        else
                            MsgBox.ErrPrompt(this.Page, ex.Message);
                    }
                }
                else if (GetGLID() == "KOUFU" && !isStandardReport && glOutputFormat.ToString().ToUpper() == "EXCEL")
                {
                    // The conditions are the same as in the previous branch. This builder takes no
                    // arguments, and its result still goes through the format switch.
                    try
                    {
                        Session["GLReportFormat"] = reportFormat;
                        object oRet = CreateReportKoufu();
                        if (oRet != null)
                        {
                            string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                            ExcelFile xls;
                            using (MemoryStream oStream = new MemoryStream())
                            {
                                switch (reportFormat)
                                {
                                    // The PDF is rendered to landscape A4 from the first sheet and
                                    // sent with a pdf content type.
                                    case ReportFormat.PDF:
                                        using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                        {
                                            xls = (ExcelFile)oRet;
                                            pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                            pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                            xls.ActiveSheet = 1;
                                            pdfExport.Workbook = xls;
                                            pdfExport.BeginExport(oStream);
                                            pdfExport.ExportSheet();
                                            pdfExport.EndExport();
                                            oStream.Position = 0;
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                            Response.AddHeader("Content-Length", oStream.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.ContentType = "application/pdf";
                                            Response.BinaryWrite(oStream.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            Response.End();
                                        }
                                        break;
                                    // The workbook's save format depends on whether GetGLID
                                    // appears in the sixteen-ID list and on isStandardReport.
                                    case ReportFormat.Excel:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        if (GetGLID() == "OMD" || GetGLID() == "NCH" || GetGLID() == "ITSO" || GetGLID() == "KAER" || GetGLID() == "ST" || GetGLID() == "NIPPON" || GetGLID() == "HNF" || GetGLID() == "CBTL" || GetGLID() == "RSS" || GetGLID() == "QUESS" || GetGLID() == "PANDORA" || GetGLID() == "KDF" || GetGLID() == "UCT" || GetGLID() == "DKSH" || GetGLID() == "TLL" || GetGLID() == "STRACO")
                                        {
                                            if (!this.isStandardReport)
                                                xls.Save(oStream, TFileFormats.Xlsx);
                                            else
                                                xls.Save(oStream);
                                        }
                                        else
                                            xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                    // The temporary text file is streamed, then closed and deleted
                                    // ahead of Response.End.
                                    case ReportFormat.Text:
                                        string strFileTMP = (string)oRet;
                                        FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                        oFsTMP.CopyTo(oStream);

                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        oFsTMP.Close();
                                        File.Delete(strFileTMP);
                                        Response.End();
                                        break;
                                    // Any other format is saved as .xls and named after
                                    // period.Value.
                                    default:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // A null result from this builder ends the method without producing a
                            // download.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (CheckErrorReport())
                        {
                            Response.Redirect("GLErrorLogReport.aspx");
                        }

                        // The prompt uses the GLREPORT_ERROR session text as a prefix when it is
                        // present.
                        if (Session["GLREPORT_ERROR"] != null)
                            MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                        else
                            MsgBox.ErrPrompt(this.Page, ex.Message);
                    }
                }

                else if (GetGLID() == "PANDUIT" && !isStandardReport)
                {
                    // Only a non-standard report is required here, whatever glOutputFormat is. The
                    // branch has no try/catch, so builder or write errors leave the method.
                    Session["GLReportFormat"] = reportFormat;
                    object oRet = CreateReportPanduit(reportFormat);
                    if (oRet != null)
                    {
                        string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                        ExcelFile xls;
                        using (MemoryStream oStream = new MemoryStream())
                        {
                            switch (reportFormat)
                            {
                                // PDF rendering here is the same as in the other single-file
                                // branches.
                                case ReportFormat.PDF:
                                    using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        xls = (ExcelFile)oRet;
                                        pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                        pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdfExport.Workbook = xls;
                                        pdfExport.BeginExport(oStream);
                                        pdfExport.ExportSheet();
                                        pdfExport.EndExport();
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                    }
                                    break;
                                // Excel from this branch always uses the parameterless Save, with
                                // no Xlsx choice.
                                case ReportFormat.Excel:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    xls.Save(oStream);
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                                // The Text case reads the builder's temporary file, sends it, and
                                // deletes it before ending the request.
                                case ReportFormat.Text:
                                    string strFileTMP = (string)oRet;
                                    FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                    oFsTMP.CopyTo(oStream);

                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    oFsTMP.Close();
                                    File.Delete(strFileTMP);
                                    Response.End();
                                    break;
                                // Unlisted formats are sent as an .xls named from period.Value.
                                default:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    xls.Save(oStream);
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // When the builder returns nothing, no response is written.
                        return;
                    }
                }
                else if ((GetGLID() == "STRACO" || GetGLID() == "TLL") && !isStandardReport)
                {
                    // Either of two IDs with a non-standard report goes to the custom template
                    // builder, and the result is sent as one file.
                    Session["GLReportFormat"] = reportFormat;
                    object oRet = CreateCustomTemplateReport(reportFormat);
                    if (oRet != null)
                    {
                        string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                        ExcelFile xls;
                        using (MemoryStream oStream = new MemoryStream())
                        {
                            switch (reportFormat)
                            {
                                // PDF output renders the first sheet in landscape A4 and is sent
                                // as a single attachment.
                                case ReportFormat.PDF:
                                    using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        xls = (ExcelFile)oRet;
                                        pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                        pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdfExport.Workbook = xls;
                                        pdfExport.BeginExport(oStream);
                                        pdfExport.ExportSheet();
                                        pdfExport.EndExport();
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                    }
                                    break;
                                // Row heights are autofitted before the save below.
                                case ReportFormat.Excel:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    // Inside this branch GetGLID always returns one of the two IDs
                                    // tested, so the workbook is always saved as Xlsx and the else
                                    // is never taken.
                                    if (GetGLID() == "STRACO" || GetGLID() == "TLL")
                                    {
                                        xls.Save(oStream, TFileFormats.Xlsx);
                                    }
                                    else
                                        xls.Save(oStream);
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                                // The text report is copied from its temporary path, sent, and
                                // then removed.
                                case ReportFormat.Text:
                                    string strFileTMP = (string)oRet;
                                    FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                    oFsTMP.CopyTo(oStream);

                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    oFsTMP.Close();
                                    File.Delete(strFileTMP);
                                    Response.End();
                                    break;
                                // Other formats fall back to an .xls named GLReport_ plus
                                // period.Value.
                                default:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    xls.Save(oStream);
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A null template result ends the method without a download.
                        return;
                    }
                }
                else
                {
                    // This fallback handles every ID not caught above, and also IDs above whose
                    // extra conditions failed, such as a standard report for an ID whose custom
                    // branch requires a non-standard one. It makes one CreateReport call, sends
                    // one file, and has no try/catch.
                    Session["GLReportFormat"] = reportFormat;
                    object oRet = CreateReport(reportFormat);
                    if (oRet != null)
                    {
                        // The file name is resolved once, after a non-null result, and used for
                        // all named cases.
                        string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                        ExcelFile xls;
                        using (MemoryStream oStream = new MemoryStream())
                        {
                            switch (reportFormat)
                            {
                                // The PDF case renders the first sheet to A4 landscape and writes
                                // it as an application/pdf attachment.
                                case ReportFormat.PDF:
                                    using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        xls = (ExcelFile)oRet;
                                        pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                        pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdfExport.Workbook = xls;
                                        pdfExport.BeginExport(oStream);
                                        pdfExport.ExportSheet();
                                        pdfExport.EndExport();
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                    }
                                    break;
                                case ReportFormat.Excel:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    // For an ID in the list that reaches the fallback, a
                                    // non-standard Excel report is saved as Xlsx and a standard
                                    // one with the parameterless Save. IDs outside the list always
                                    // use the parameterless Save.
                                    if (GetGLID() == "OMD" || GetGLID() == "NCH" || GetGLID() == "ITSO" || GetGLID() == "KAER" || GetGLID() == "ST" || GetGLID() == "NIPPON" || GetGLID() == "HNF" || GetGLID() == "CBTL" || GetGLID() == "RSS" || GetGLID() == "QUESS" || GetGLID() == "PANDORA" || GetGLID() == "KDF" || GetGLID() == "UCT" || GetGLID() == "DKSH" || GetGLID() == "TLL" || GetGLID() == "STRACO")
                                    {
                                        if (!this.isStandardReport)
                                            xls.Save(oStream, TFileFormats.Xlsx);
                                        else
                                            xls.Save(oStream);
                                    }
                                    else
                                        xls.Save(oStream);
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                                // The temporary text file is read, sent, closed and deleted before
                                // the request ends.
                                case ReportFormat.Text:
                                    string strFileTMP = (string)oRet;
                                    FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                    oFsTMP.CopyTo(oStream);

                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    oFsTMP.Close();
                                    File.Delete(strFileTMP);
                                    Response.End();
                                    break;
                                // Any other format is sent as GLReport_ plus period.Value plus
                                // .xls.
                                default:
                                    xls = (ExcelFile)oRet;
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    xls.Save(oStream);
                                    oStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // No report means no download, and the method simply returns.
                        return;
                    }
                }
            }
            else if (GetGLID() == "SEA")
            {
                // This ID stores the format in session and runs everything inside one try, whose
                // catch and tail match those of the first ID.
                Session["GLReportFormat"] = reportFormat;
                try
                {
                    // For a non-standard report, one report is built per location and all of them
                    // are zipped into a single download.
                    if (!isStandardReport)
                    {
                        // The response is cleared of content and headers, the zip content type and
                        // a fixed attachment name are set, and buffering is turned on before any
                        // entry is written.
                        Session["GLResult"] = null;
                        Response.Clear();
                        Response.ClearContent();
                        Response.ClearHeaders();
                        Response.ContentType = "application/zip";
                        Response.AddHeader("Content-Disposition", "attachment; filename=ClientB.zip");
                        Response.Buffer = true;
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        // Two location codes are processed in list order, and each produces at
                        // most one zip entry.
                        List<string> locations = new List<string>();
                        locations.Add("DOVER");
                        locations.Add("EAST");
                        DataSet ds = new DataSet();
                        // Data is loaded once, and the same DataSet is passed to CreateReportLoop
                        // for each location, so both reports come from a single load.
                        ds = LoadData();
                        using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream oZipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(Response.OutputStream))
                        {
                            foreach (string location in locations)
                            {
                                // A null result for a location adds no entry, and the other
                                // location is still processed.
                                object oRet = CreateReportLoop(reportFormat, ds, location);

                                if (oRet != null)
                                {
                                    // GetFileName receives the location here, unlike the
                                    // single-file paths that pass null, so each entry's name can
                                    // depend on it.
                                    string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, location);
                                    ExcelFile xls;
                                    using (MemoryStream oStream = new MemoryStream())
                                    {
                                        switch (reportFormat)
                                        {
                                            // The PDF for this location is rendered into memory
                                            // and then added as a zip entry under its file name.
                                            case ReportFormat.PDF:
                                                using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                                {
                                                    xls = (ExcelFile)oRet;
                                                    pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                                    pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                                    xls.ActiveSheet = 1;
                                                    pdfExport.Workbook = xls;
                                                    pdfExport.BeginExport(oStream);
                                                    pdfExport.ExportSheet();
                                                    pdfExport.EndExport();

                                                    // The entry is opened before the PDF bytes are
                                                    // written, so they belong to this location's entry.
                                                    ICSharpCode.SharpZipLib.Zip.ZipEntry oZipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                                                    oZipStream.PutNextEntry(oZipEntry);
                                                    oZipStream.Write(oStream.ToArray(), 0, oStream.ToArray().Length);
                                                }
                                                break;
                                            case ReportFormat.Excel:
                                                xls = (ExcelFile)oRet;
                                                // Excel entries are saved with
                                                // TFileFormats.Automatic directly into the entry's
                                                // stream.
                                                xls.Save(oStream, TFileFormats.Automatic);
                                                xls.AutofitRowsOnWorkbook(true, true, 1);

                                                ICSharpCode.SharpZipLib.Zip.ZipEntry oZipEntryExcel = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                                                oZipStream.PutNextEntry(oZipEntryExcel);
                                                oZipStream.Write(oStream.ToArray(), 0, oStream.ToArray().Length);
                                                break;
                                            // Inside the zip loop the text case copies the temp
                                            // file the builder wrote into its own zip entry, then
                                            // closes and deletes that temp file.
                                            case ReportFormat.Text:
                                                string strFileTMP = (string)oRet;
                                                FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                                oFsTMP.CopyTo(oStream);

                                                oStream.Position = 0;
                                                ICSharpCode.SharpZipLib.Zip.ZipEntry oZipEntryText = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                                                oZipStream.PutNextEntry(oZipEntryText);
                                                oZipStream.Write(oStream.ToArray(), 0, oStream.ToArray().Length);
                                                oFsTMP.Close();
                                                File.Delete(strFileTMP);
                                                break;
                                            default:
                                                xls = (ExcelFile)oRet;
                                                xls.AutofitRowsOnWorkbook(true, true, 1);
                                                xls.Save(oStream);
                                                oStream.Position = 0;
                                                Response.Clear();
                                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                                Response.AddHeader("Content-Length", oStream.Length.ToString());
                                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                                Response.ContentType = "application/ms-excel";
                                                Response.BinaryWrite(oStream.ToArray());
                                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                                Response.Flush();
                                                Response.End();
                                                break;
                                        }
                                    }
                                }
                            }
                            // Closing after the loop finishes the archive, with one entry for each
                            // location that returned a report.
                            oZipStream.Flush();
                            oZipStream.Close();
                        }
                    }
                    else
                    {
                        // For a standard report, the loop builder runs once with a null location,
                        // and the result is sent as a single file.
                        DataSet ds = new DataSet();
                        Session["GLResult"] = null;
                        ds = LoadData();
                        object oRet = CreateReportLoop(reportFormat, ds, null);
                        if (oRet != null)
                        {
                            // The single file is named by GetFileName with no location.
                            string fileName = GetFileName(reportFormat, isStandardReport, glOutputFormat, null);
                            ExcelFile xls;
                            using (MemoryStream oStream = new MemoryStream())
                            {
                                switch (reportFormat)
                                {
                                    // The PDF is sent directly to the browser rather than added to
                                    // a zip.
                                    case ReportFormat.PDF:
                                        using (FlexCel.Render.FlexCelPdfExport pdfExport = new FlexCel.Render.FlexCelPdfExport())
                                        {
                                            xls = (ExcelFile)oRet;
                                            pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                            pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                            xls.ActiveSheet = 1;
                                            pdfExport.Workbook = xls;
                                            pdfExport.BeginExport(oStream);
                                            pdfExport.ExportSheet();
                                            pdfExport.EndExport();
                                            oStream.Position = 0;
                                            Response.Clear();
                                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                            Response.AddHeader("Content-Length", oStream.Length.ToString());
                                            Response.ContentEncoding = Encoding.UTF8;
                                            Response.ContentType = "application/pdf";
                                            Response.BinaryWrite(oStream.ToArray());
                                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                            Response.Flush();
                                            Response.End();
                                        }
                                        break;
                                    // The Excel result is autofitted and saved with the
                                    // parameterless Save, whatever the ID list says.
                                    case ReportFormat.Excel:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                    // The text report is read from the builder's temporary file,
                                    // sent, and then removed before Response.End.
                                    case ReportFormat.Text:
                                        string strFileTMP = (string)oRet;
                                        FileStream oFsTMP = new FileStream(strFileTMP, FileMode.Open);
                                        oFsTMP.CopyTo(oStream);

                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        oFsTMP.Close();
                                        File.Delete(strFileTMP);
                                        Response.End();
                                        break;
                                    // Formats outside the three named cases are sent as an .xls
                                    // named from period.Value.
                                    default:
                                        xls = (ExcelFile)oRet;
                                        xls.AutofitRowsOnWorkbook(true, true, 1);
                                        xls.Save(oStream);
                                        oStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                                        Response.AddHeader("Content-Length", oStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/ms-excel";
                                        Response.BinaryWrite(oStream.ToArray());
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        Response.End();
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // A null result returns from inside the try, so the flush tail below
                            // is skipped.
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // As in the first ID's catch, an out-of-memory failure is detected from the
                    // message text, a collection is forced, and a shorter date range is requested
                    // before the other checks run.
                    if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                    {
                        GC.Collect();
                        MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    }
                    // An existing error report sends the user to the error log page, which ends
                    // the response.
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                    }

                    // Otherwise the GLREPORT_ERROR session text, if any, is prefixed to the
                    // exception message.
                    if (Session["GLREPORT_ERROR"] != null)
                        MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        MsgBox.ErrPrompt(this.Page, ex.Message);
                }
                // After the try, the response is flushed and its page content suppressed, and
                // CompleteRequest skips the rest of the pipeline, so only the file already written
                // reaches the client.
                Response.Flush();
                Response.SuppressContent = true;
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                return;
            }
        }
        #endregion
    }
}
