using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The base page's report generator: fills a FlexCel template (built by the page) with the
    /// page's data set and variables, then sends the workbook to the browser or leaves it in the
    /// report folder for the progress-bar pages to hand out.
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// Fills the template and streams it as the response. The token goes back as the
        /// fileDownloadToken cookie that ends the page's "Processing your request..." message.
        /// With splitFile, one workbook per value of the first sheet key column goes out in a zip.
        /// </summary>
        public void GenerateReport(DataSet ds, List<DataTable> dtList, string sheetKey, string templatePath,
            List<VariableClass> variables, string pageName, string token, bool isNonPivot, int splitPageIndex,
            bool inclGrandTotal, bool splitFile)
        {
            string fileName;
            byte[] content = BuildReport(ds, dtList, sheetKey, templatePath, variables, pageName, inclGrandTotal, splitFile, out fileName);

            Response.Clear();
            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            Response.AddHeader("Content-Length", content.Length.ToString());
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.ContentType = fileName.EndsWith(".zip") ? "application/zip" : "application/ms-excel";
            Response.BinaryWrite(content);
            Response.AppendCookie(new HttpCookie("fileDownloadToken", token));
            Response.Flush();
            Response.End();
        }

        /// <summary>
        /// As GenerateReport, for the pages that run under the progress bar: the file goes to the
        /// report folder and its path to Session["payHistory_" + userId], which the page's
        /// download handler reads.
        /// </summary>
        public void BaseGenerateReportToFolder(DataSet ds, List<DataTable> dtList, string sheetKey, string templatePath,
            List<VariableClass> variables, string pageName, string token, string userId, bool isNonPivot,
            int splitPageIndex, bool inclGrandTotal, bool splitFile)
        {
            string fileName;
            byte[] content = BuildReport(ds, dtList, sheetKey, templatePath, variables, pageName, inclGrandTotal, splitFile, out fileName);

            string sGenPath = Server.MapPath(@"~/ePayroll/Upload/ReportFlex/TempPayHistory/");
            if (!Directory.Exists(sGenPath))
                Directory.CreateDirectory(sGenPath);
            string filePath = Path.Combine(sGenPath, Path.GetFileNameWithoutExtension(fileName) + "_" + Guid.NewGuid().ToString() + Path.GetExtension(fileName));
            File.WriteAllBytes(filePath, content);
            Session["payHistory_" + userId] = filePath;
        }

        /// <summary>
        /// The filled report: one xlsx named after the page, or, with splitFile and a sheet key,
        /// a zip of one xlsx per key value (the listed tables cut to the rows of that value; rows
        /// with no key value, the total rows, go into every file only when inclGrandTotal).
        /// </summary>
        protected byte[] BuildReport(DataSet ds, List<DataTable> dtList, string sheetKey, string templatePath,
            List<VariableClass> variables, string pageName, bool inclGrandTotal, bool splitFile, out string fileName)
        {
            string template = Path.IsPathRooted(templatePath) ? templatePath : Server.MapPath(templatePath);
            string keyColumn = (sheetKey ?? "").Split(',')[0].Trim();
            DataTable mainTable = dtList.Count > 0 ? dtList[0] : null;

            if (!splitFile || keyColumn.Length == 0 || mainTable == null || !mainTable.Columns.Contains(keyColumn))
            {
                fileName = pageName + ".xlsx";
                return FillTemplate(template, ds, null, variables);
            }

            List<string> keys = mainTable.AsEnumerable().Select(r => Convert.ToString(r[keyColumn]).Trim())
                .Where(k => k.Length > 0).Distinct().ToList();
            using (MemoryStream zipStream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                {
                    foreach (string key in keys)
                    {
                        List<DataTable> cut = new List<DataTable>();
                        foreach (DataTable dt in dtList)
                        {
                            if (!dt.Columns.Contains(keyColumn)) continue;
                            DataTable part = dt.Clone();
                            foreach (DataRow r in dt.Rows)
                            {
                                string value = Convert.ToString(r[keyColumn]).Trim();
                                if (value == key || (value.Length == 0 && inclGrandTotal))
                                    part.ImportRow(r);
                            }
                            cut.Add(part);
                        }
                        byte[] content = FillTemplate(template, ds, cut, variables);
                        ZipArchiveEntry entry = zip.CreateEntry(pageName + "_" + string.Concat(key.Split(Path.GetInvalidFileNameChars())) + ".xlsx");
                        using (Stream s = entry.Open())
                            s.Write(content, 0, content.Length);
                    }
                }
                fileName = pageName + ".zip";
                return zipStream.ToArray();
            }
        }

        /// <summary>
        /// Runs the template over the data set's tables (the cut tables standing in for the
        /// tables of the same name) and the variables, and gives the xlsx bytes.
        /// </summary>
        private static byte[] FillTemplate(string template, DataSet ds, List<DataTable> cut, List<VariableClass> variables)
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(template);
            using (FlexCelReport fr = new FlexCelReport(true))
            {
                foreach (DataTable dt in ds.Tables)
                {
                    DataTable part = cut == null ? null : cut.FirstOrDefault(c => c.TableName == dt.TableName);
                    fr.AddTable(dt.TableName, part ?? dt);
                }
                if (variables != null)
                    foreach (VariableClass v in variables)
                        fr.SetValue(v.variableName, v.variable);
                fr.Run(xls);
            }
            using (MemoryStream ms = new MemoryStream())
            {
                xls.Save(ms, TFileFormats.Xlsx);
                return ms.ToArray();
            }
        }
    }
}
