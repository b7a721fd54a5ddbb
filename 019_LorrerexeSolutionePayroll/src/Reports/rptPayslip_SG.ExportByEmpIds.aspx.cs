/*
 * Builds a payslip PDF for each employee of two configured entities and packs each entity's PDFs
 * into its own temporary zip on the server. It then streams both zips inside one outer zip as a
 * download. LoadData supplies one DataSet, and its dtEmployee, dtMid, dtYTD and dtBank tables are
 * cut per employee code into a small DataSet. GetExcelPayslip renders that DataSet to a workbook,
 * which FlexCel exports to PDF. Setup parameters supply the entity codes, the company names used
 * to filter employees, and whether each PDF is encrypted with a password from GetPassword. If any
 * payslip fails, both temporary zips are deleted and nothing is downloaded.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using java.io;
using java.util.zip;
using java.util;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using System.Web.UI.WebControls;
using System.Net.Mail;
using Lorrerex.WebUtil;
using CrystalDecisions.Shared;
using System.Drawing;
using System.Web;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI.HtmlControls;
using Point = System.Drawing.Point;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll;
using DebenuPDFLibraryDLL0911;
using ICSharpCode.SharpZipLib.Checksum;
using Lorrerex.Solution.Shared;
namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_SG : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {

        
        /// <summary>
        /// Runs the whole export in one request. Both entity loops must finish and close their
        /// temporary zips before the outer zip reads them back from disk, so the order of the three
        /// blocks matters.
        /// </summary>
        private void ExportPayslipSlipbyEMPIDIDS()
        {

            BaseAdapter adapter = new BaseAdapter();
            string path = adapter.LoadSetupParam("ZipFilePath", "ePayroll");
            // Entity1 and Entity2 are only used in file and entry names. Their descriptions from
            // LoadSetupParamDesc are what get compared with COMPANYCODE to pick each entity's
            // employees.
            string Entity1 = adapter.LoadSetupParam("Entity1", "ePayroll");
            string Entity1Company = adapter.LoadSetupParamDesc("Entity1", "ePayroll");
            string Entity2 = adapter.LoadSetupParam("Entity2", "ePayroll");
            string Entity2Company = adapter.LoadSetupParamDesc("Entity2", "ePayroll");
            // Only the exact value "1" turns on encryption. Any other value, including an empty
            // one, leaves the PDFs plain.
            string SplitPdfEncrypt = (adapter.LoadSetupParam("split_pdf_encrypt", "ePayroll"));

            // A cycle of "F" adds nothing to the outer zip name and folder. Any other selected
            // value is appended right after periodObj.Value; for example, cycle "2" gives
            // PayslipReport_<value>2.zip.
            string cycle = (rdoCycle.SelectedValue == "F" ? "" : rdoCycle.SelectedValue);
            DataSet ds = this.LoadData();
            // An empty employee table skips all file work and goes to the info message in the else
            // branch.
            if (ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                // Treats the first four characters of LoginSession.Period as the year and the next
                // two as the month. int.Parse drops leading zeros, so a month of "03" is written
                // as "3" and the result has the form yyyy/M/01.
                string cmdEmplStrFirstDate = (int.Parse(Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4)).ToString() + "/" + int.Parse(Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2)).ToString() + "/" + "01");
                // The last day of the login period, formatted with zero-padded month and day.
                string cmdEmplEndFirstDate = this.GetLastDateOfLoginPeriod().ToString("yyyy/MM/dd");


                // Shared by both entity loops. It is set by any caught payslip failure and checked
                // only after both zips are closed.
                bool payslipFailed = false;

                // Generate Entity 1 Zip File
                string pdfFileName1 = "";
                string zipFileName1 = (periodObj.EndDate.ToString("yyyy-MM-dd") + "_" + Entity1.Trim() + ".zip");
                // The HHmmss suffix keeps runs in different seconds apart. The text before the
                // last backslash, "../Upload/Temp", is the folder, and the last underscore lets
                // the outer entry name drop the time again.
                string pathSlash1 = @"../Upload/Temp\" + periodObj.EndDate.ToString("yyyy-MM-dd") + "_" + Entity1.Trim() + "_" + DateTime.Now.ToString("HHmmss") + ".zip";
                // The temporary folder is created if missing, because the FileOutputStream below
                // needs it to exist.
                if (!Directory.Exists(HttpContext.Current.Server.MapPath((pathSlash1.Substring(0, pathSlash1.LastIndexOf(@"\"))))))
                    Directory.CreateDirectory(HttpContext.Current.Server.MapPath((pathSlash1.Substring(0, pathSlash1.LastIndexOf(@"\")))));

                string sZip1 = HttpContext.Current.Server.MapPath(pathSlash1);
                FileOutputStream zipfile1 = new FileOutputStream(sZip1);
                // Each PDF becomes one entry of this zip, written through the java.util.zip API,
                // and the zip is backed by the temporary file.
                java.util.zip.ZipOutputStream zipfile1_1 = new java.util.zip.ZipOutputStream(zipfile1);

                using (zipfile1_1)
                {
                    List<string> empids1 = new List<string>();
                    // Filter by company code
                    empids1 = (from table in ds.Tables["dtEmployee"].AsEnumerable().Where(r=>((string)r.Field<string>("COMPANYCODE")).Trim().ToUpper() == Entity1Company.Trim().ToUpper()).OrderBy(y => y["EMPCODE"])
                               select table.Field<string>("EMPCODE")).Distinct().ToList();
                    foreach (string r in empids1)
                    {
                        DataSet ds1 = new DataSet();
                        DataTable dt1 = ds.Tables["dtEmployee"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable();
                        dt1.TableName = "dtEmployee";
                        // These raw rows are kept separately because GetPassword takes them to
                        // build this employee's PDF password.
                        DataRow[] dr = ds.Tables["dtEmployee"].Select("EMPCODE='" + r.ToTrim() + "'");
                        // When an employee has no rows in dtMid, an empty table with the dtMid
                        // columns is used instead of a filtered one. The same fallback applies to dtYTD and dtBank
                        // below.
                        DataTable dt2 = (ds.Tables["dtMid"].Select("EMPCODE = '" + r.ToTrim() + "'").Count() > 0) ?
                            ds.Tables["dtMid"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtMid"].Clone();
                        dt2.TableName = "dtMid";

                        DataTable dt3 = (ds.Tables["dtYTD"].Select("EMPCODE = '" + r.ToTrim() + "'").Count() > 0) ?
                            ds.Tables["dtYTD"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtYTD"].Clone();
                        dt3.TableName = "dtYTD";
                        DataTable dt4 = (ds.Tables["dtBank"].Select("EMPCODE = '" + r.ToTrim() + "'").Count() > 0) ?
                           ds.Tables["dtBank"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtBank"].Clone();
                        dt4.TableName = "dtBank";

                        // The per-employee DataSet carries the same four table names as the
                        // source, and dtMid, dtYTD and dtBank may have no rows.
                        ds1.Tables.Add(dt1);
                        ds1.Tables.Add(dt2);
                        ds1.Tables.Add(dt3);
                        ds1.Tables.Add(dt4);



                        // Each employee is wrapped on its own. A failure shows a message, sets
                        // payslipFailed and moves on to the next code, so the loop still finishes
                        // and the zip is closed properly.
                        try
                        {
                            Stream stream = new MemoryStream();

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                ExcelFile xls = GetExcelPayslip(ds1);

                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // FlexCel writes sheet 1 of the workbook into the memory stream.
                                // The position is reset to 0 afterwards so that the BinaryReader
                                // below reads the PDF from its first byte.
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;
                            }
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            MemoryStream file = new MemoryStream();
                            PDFLibrary lib = null;
                            // The PDF library is only loaded when encryption is on. Which DLL is
                            // used depends on whether the process is 64-bit.
                            if (SplitPdfEncrypt == "1")
                            {
                                if (Environment.Is64BitProcess == true)
                                    lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                else
                                    lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));                            
                            }


                            BinaryReader br = new BinaryReader(stream);

                            // Reads the whole exported PDF into a byte array, and the stream
                            // length is cast to int for ReadBytes.
                            byte[] data = br.ReadBytes((int)stream.Length);

                            byte[] data2 = null;

                            if (SplitPdfEncrypt == "1")
                            {
                                // The library must be unlocked before it can load the bytes.
                                // Encrypt then uses a fixed owner password, the employee's own
                                // password from GetPassword(dr), and the permission value returned
                                // by EncodePermissions, and data2 receives the encrypted bytes.
                                lib.UnlockKey("<DEBENU_UNLOCK_KEY>");
                                lib.LoadFromString(data, "");
                                lib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                lib.Encrypt("<PDF_OWNER_PASSWORD>", GetPassword(dr), 2, lib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                data2 = lib.SaveToString();


                            }
                            else
                                file.Write(data, 0, data.Length);


                            br.Close();

                            // Names the entry from the trimmed employee code, the period end date
                            // as ddMMyyyy and the entity code; for example, code E001 in entity
                            // SG01 gives E001_<ddMMyyyy>_SG01.pdf.
                            pdfFileName1 = r.Trim() + "_" + periodObj.EndDate.ToString("ddMMyyyy") + "_" + Entity1.Trim();

                            java.util.zip.ZipEntry entry11 = new java.util.zip.ZipEntry(pdfFileName1 + ".pdf");
                            // In java.util.zip, putNextEntry closes any entry still open. That is
                            // why only the last entry needs the explicit closeEntry after the
                            // loop.
                            zipfile1_1.putNextEntry(entry11);
                            // Writes the encrypted bytes when encryption is on, or the plain
                            // export otherwise, matching the branch taken above.
                            if (SplitPdfEncrypt == "1")
                                zipfile1_1.write(data2, 0, data2.Length);
                            else
                                zipfile1_1.write(data, 0, data.Length);

                            file.Position = 0;

                        }
                        catch (System.Exception ex)
                        {
                            // A non-empty reportUtil.Remarks is shown instead of the exception
                            // text.
                            if (reportUtil.Remarks != "")
                                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, reportUtil.Remarks);
                            else
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message);
                            payslipFailed = true;
                        }
                        GC.Collect();

                    }

                    // The closing order is: last entry, then the zip stream, which writes the
                    // zip's central directory, then the underlying file stream.
                    zipfile1_1.closeEntry();
                    zipfile1_1.close();
                    zipfile1.close();
                }


                // Generate Entity 2 Zip File
                string pdfFileName2 = "";

                // Entity 2 repeats every Entity 1 step: same folder, naming, filtering,
                // per-employee try, encryption and close order, but using the Entity2 code and
                // description.
                string zipFileName2 = (periodObj.EndDate.ToString("yyyy-MM-dd") + "_" + Entity2.Trim() + ".zip");
                string pathSlash2 = @"../Upload/Temp\" + periodObj.EndDate.ToString("yyyy-MM-dd") + "_" + Entity2.Trim() + "_" + DateTime.Now.ToString("HHmmss") + ".zip";
                if (!Directory.Exists(HttpContext.Current.Server.MapPath((pathSlash2.Substring(0, pathSlash2.LastIndexOf(@"\"))))))
                    Directory.CreateDirectory(HttpContext.Current.Server.MapPath((pathSlash2.Substring(0, pathSlash2.LastIndexOf(@"\")))));

                string sZip2 = HttpContext.Current.Server.MapPath(pathSlash2);
                FileOutputStream zipfile2 = new FileOutputStream(sZip2);
                java.util.zip.ZipOutputStream zipfile2_1 = new java.util.zip.ZipOutputStream(zipfile2);

                using (zipfile2_1)
                {
                    List<string> empids2 = new List<string>();
                    // Filter by company code
                    empids2 = (from table in ds.Tables["dtEmployee"].AsEnumerable().Where(r=>((string)r.Field<string>("COMPANYCODE")).Trim().ToUpper() == Entity2Company.Trim().ToUpper()).OrderBy(y => y["EMPCODE"])
                               select table.Field<string>("EMPCODE")).Distinct().ToList();
                    foreach (string r in empids2)
                    {
                        DataSet ds1 = new DataSet();
                        DataTable dt1 = ds.Tables["dtEmployee"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable();
                        dt1.TableName = "dtEmployee";
                        DataRow[] dr = ds.Tables["dtEmployee"].Select("EMPCODE='" + r.ToTrim() + "'");
                        DataTable dt2 = (ds.Tables["dtMid"].Select("EMPCODE = '" + r.ToTrim() + "'").Count() > 0) ?
                            ds.Tables["dtMid"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtMid"].Clone();
                        dt2.TableName = "dtMid";

                        DataTable dt3 = (ds.Tables["dtYTD"].Select("EMPCODE = '" + r.ToTrim() + "'").Count() > 0) ?
                            ds.Tables["dtYTD"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtYTD"].Clone();
                        dt3.TableName = "dtYTD";
                        DataTable dt4 = (ds.Tables["dtBank"].Select("EMPCODE = '" + r.ToTrim() + "'").Count() > 0) ?
                           ds.Tables["dtBank"].Select("EMPCODE = '" + r.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtBank"].Clone();
                        dt4.TableName = "dtBank";

                        ds1.Tables.Add(dt1);
                        ds1.Tables.Add(dt2);
                        ds1.Tables.Add(dt3);
                        ds1.Tables.Add(dt4);



                        try
                        {
                            Stream stream = new MemoryStream();

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                ExcelFile xls = GetExcelPayslip(ds1);

                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;
                            }
                            // As in the first loop, the download cookie is appended again for
                            // every employee processed.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            MemoryStream file = new MemoryStream();
                            PDFLibrary lib = null;
                            if (SplitPdfEncrypt == "1")
                            {
                                if (Environment.Is64BitProcess == true)
                                    lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                else
                                    lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                            }
                                BinaryReader br = new BinaryReader(stream);
                            byte[] data = br.ReadBytes((int)stream.Length);
                            byte[] data2 = null;

                            if (SplitPdfEncrypt == "1")
                            {
                                lib.UnlockKey("<DEBENU_UNLOCK_KEY>");
                                lib.LoadFromString(data, "");
                                lib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                // Same encryption as for Entity 1, with the password again taken
                                // from this employee's dtEmployee rows.
                                lib.Encrypt("<PDF_OWNER_PASSWORD>", GetPassword(dr), 2, lib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                data2 = lib.SaveToString();
                            }
                            else                            
                                file.Write(data, 0, data.Length);


                            br.Close();

                                pdfFileName2 = r.Trim() + "_" + periodObj.EndDate.ToString("ddMMyyyy") + "_" + Entity2.Trim();

                            java.util.zip.ZipEntry entry21 = new java.util.zip.ZipEntry(pdfFileName2 + ".pdf");
                            zipfile2_1.putNextEntry(entry21);
                            if (SplitPdfEncrypt == "1")
                                zipfile2_1.write(data2, 0, data2.Length);
                            else
                            zipfile2_1.write(data, 0, data.Length);
                            file.Position = 0;

                        }
                        catch (System.Exception ex)
                        {
                            if (reportUtil.Remarks != "")
                                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, reportUtil.Remarks);
                            else
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message);
                            payslipFailed = true;
                        }
                        GC.Collect();

                    }

                    // Closes the last open entry, then the zip structure, then the file, in the
                    // same order as Entity 1.
                    zipfile2_1.closeEntry();
                    zipfile2_1.close();
                    zipfile2.close();
                }

                // A single failed employee in either entity cancels the whole download. Both
                // temporary zips are removed and the user is left with the error message from the
                // catch.
                if (payslipFailed)
                {
                    System.IO.File.Delete(sZip1);
                    System.IO.File.Delete(sZip2);
                    return;
                }

                // Zip up Entity1 and Entity2
                List<String> filToZip = new List<string>();
                // The two per-entity zip files on disk become the entries of the outer download
                // zip.
                filToZip.Add(sZip1.Trim());
                filToZip.Add(sZip2.Trim());

                DateTime dateNow = DateTime.Now;
                // Clears anything already buffered, so that the response body is only the zip,
                // which is sent as an attachment named from the period value and cycle.
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.ContentType = "application/zip";
                Response.AddHeader("Content-Disposition", "attachment; filename=" + "PayslipReport_" + periodObj.Value + cycle + ".zip");
                Response.Buffer = true;

                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));


                // SharpZipLib writes the outer zip straight into the response output stream.
                using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(Response.OutputStream))
                {
                    byte[] buffer = new byte[4096];

                    foreach (string fileP in filToZip)
                    {
                        string fileName = System.IO.Path.GetFileName(fileP);
                        // Cutting at the last underscore drops the "_HHmmss" suffix; for example,
                        // <end>_SG01_143005.zip becomes <end>_SG01.zip inside the folder named by
                        // periodObj.Value plus cycle.
                        var fileEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(periodObj.Value + cycle + "/" + fileName.Substring(0,fileName.LastIndexOf("_")) + ".zip");
                        zipStream.PutNextEntry(fileEntry);

                        using (FileStream fs = System.IO.File.OpenRead(fileP))
                        {
                            int sourceBytes;
                            // The copy loop runs until Read returns 0, so the last pass writes
                            // zero bytes and then exits.
                            do
                            {
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                zipStream.Write(buffer, 0, sourceBytes);
                            }
                            while (sourceBytes > 0);
                        }

                        // The temporary zip is deleted only after the using block has closed its
                        // read stream.
                        FileInfo FI = new FileInfo(fileP);
                        FI.Delete();
                    }
                    // Finish writes the outer zip's trailing directory, which the zip needs before
                    // it can be read.
                    zipStream.Finish();
                    zipStream.Close();                    

                    Response.Flush();
                    // Response.End ends the response after the buffered zip has been flushed to
                    // the client.
                    Response.End();
                }
            }
            else
            {
                // The zero-pay checkbox only changes the wording of the message, and no file is
                // created in either case.
                if (chkZeroPay.Checked)
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "No data generated for zero pay employee.");
                else
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "No data generated.");
                return;
            }
        }
        
    }
}
