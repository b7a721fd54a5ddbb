/*
 * Fills Labour Market Survey Excel templates with FlexCel and writes the result to disk. Each
 * Create method opens the template named by model.fileName, registers the data lists as named
 * tables and date-derived strings as values, runs the report into that same workbook and returns
 * it. GenerateLMSReport then takes that workbook and saves it as PDF or in workbook form at the
 * export path. The two Create methods differ only in the table names they register and in which of
 * model.date1 to date4 feed which labels.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using IEpayroll.Interface;
using IEpayroll.Models;
using System;
using System.IO;

namespace IEpayroll.Report
{
    public class LabourMarketFileGenerator : ILabourMarketFileGenerator
    {
        /// <summary>
        /// Create LMS_Original_Format2 ExcelFile
        /// </summary>
        /// <param name="data">Report data</param>
        /// <param name="model">InputModel</param>
        /// <returns>LMS Format 2 ExcelFile</returns>
        public ExcelFile CreateLMSFormat2ExcelFile(LMSReportOutputModel data, ILMSInputModel model)
        {
            try
            {
                XlsFile xFile = new XlsFile(true);
                // An empty or null template name skips all work and returns null, which
                // GenerateLMSReport accepts by writing no file.
                if (!string.IsNullOrEmpty(model.fileName))
                {
                    xFile.Open(model.fileName);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // With no data, no tables or values are registered, but the template is
                        // still run and returned.
                        if (data != null)
                        {
                            fr.AddTable("Part1A", data.part1A);
                            fr.AddTable("Part1B", data.part1B);
                            // Template tag names differ from data member names here: Part2A takes
                            // part2, and Part3A to Part3D take part4A to part4D, so renaming
                            // either side needs the other changed too.
                            fr.AddTable("Part2A", data.part2);
                            fr.AddTable("Part3A", data.part4A);
                            fr.AddTable("Part3B", data.part4B);
                            fr.AddTable("Part3C", data.part4C);
                            fr.AddTable("Part3D", data.part4D);

                            fr.AddTable("ANNEXA", data.annexA);

                            // MMMM gives the full month name in the current culture, so the title
                            // reads first month, a dash, then last month and year, with the year
                            // taken only from date4.
                            fr.SetValue("ReportTitle", "Labour Market Survey, " + Convert.ToDateTime(model.date3).ToString("MMMM") + " - " + Convert.ToDateTime(model.date4).ToString("MMMM yyyy"));
                            fr.SetValue("CompanyName", model.companyName);
                            // dd.MM.yy writes a two-digit day, month and year separated by dots.
                            fr.SetValue("DATEA", Convert.ToDateTime(model.date1).ToString("dd.MM.yy"));
                            fr.SetValue("DATEB", Convert.ToDateTime(model.date2).ToString("dd.MM.yy"));
                            fr.SetValue("DATERANGE", Convert.ToDateTime(model.date3).ToString("dd.MM.yy") + " to " + Convert.ToDateTime(model.date4).ToString("dd.MM.yy"));

                            // Label is the same month span as the title without the prefix,
                            // upper-cased.
                            fr.SetValue("Label", Convert.ToDateTime(model.date3).ToString("MMMM").ToUpper() + " - " + Convert.ToDateTime(model.date4).ToString("MMMM yyyy").ToUpper());
                        }

                        // Run replaces the template tags inside xFile itself, so the opened
                        // workbook is what is returned.
                        fr.Run(xFile);
                        return xFile;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised only by that text appearing in the
                // message; it triggers a collection and a date-range hint, and every other error
                // is rethrown as a plain Exception carrying just the message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    throw new Exception("The Data Size is too large, please shorten the date range!");
                }
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Create LMS_Format1 ExcelFile
        /// </summary>
        /// <param name="data">Report data</param>
        /// <param name="model">InputModel</param>
        /// <returns>LMS Format 1 ExcelFile</returns>
        public ExcelFile CreateLMSFormat1ExcelFile(LMSFormat1Model data, ILMSInputModel model)
        {

            try
            {
                XlsFile xFile = new XlsFile(true);
                if (!string.IsNullOrEmpty(model.fileName))
                {
                    xFile.Open(model.fileName);

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (data != null)
                        {
                            fr.AddTable("Part1", data.Part1);
                            fr.AddTable("Part2", data.Part2);
                            fr.AddTable("Part3", data.Part3);
                            fr.AddTable("ANNEXA", data.AnnexA);

                            // Here date2 and date3 bound the survey period, while date1 feeds
                            // DATE1 on its own.
                            fr.SetValue("ReportTitle", "Labour Market Survey, " + Convert.ToDateTime(model.date2).ToString("MMMM") + " - " + Convert.ToDateTime(model.date3).ToString("MMMM yyyy"));
                            fr.SetValue("CompanyName", model.companyName);
                            fr.SetValue("DATE1", Convert.ToDateTime(model.date1).ToString("dd.MM.yy"));
                            fr.SetValue("DATERANGE", Convert.ToDateTime(model.date2).ToString("dd.MM.yy") + " to " + Convert.ToDateTime(model.date3).ToString("dd.MM.yy"));
                            fr.SetValue("DATE3", Convert.ToDateTime(model.date3).ToString("dd.MM.yy"));
                            // DATE3MONTH is the end month and year in capitals.
                            fr.SetValue("DATE3MONTH", Convert.ToDateTime(model.date3).ToString("MMMM yyyy").ToUpper());
                            fr.SetValue("Label", Convert.ToDateTime(model.date2).ToString("MMMM").ToUpper() + " - " + Convert.ToDateTime(model.date3).ToString("MMMM yyyy").ToUpper());
                        }

                        fr.Run(xFile);
                        return xFile;
                    }
                }
                // Null again signals that no template name was given.
                return null;
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    throw new Exception("The Data Size is too large, please shorten the date range!");
                }
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Generate LMS Report
        /// </summary>
        /// <param name="xls">Excel File</param>
        /// <param name="reportType">Excel, CSV, PDF</param>
        /// <param name="exportFilePath">Export File Path</param>
        public void GenerateLMSReport(ExcelFile xls, string reportType, string exportFilePath)
        {
            try
            {
                // The old export file is removed before the null check, so a null workbook leaves
                // nothing at exportFilePath.
                if (System.IO.File.Exists(exportFilePath))
                    System.IO.File.Delete(exportFilePath);

                if (xls != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Only the exact string PDF selects PDF output; any other reportType,
                        // including CSV, goes to the Save branch.
                        if (reportType == "PDF")
                        {

                            using (global::FlexCel.Render.FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Fonts are embedded so the PDF renders without them installed
                                // where it is opened.
                                pdf.FontEmbed = TFontEmbed.Embed;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                // false keeps page numbers running across sheets, and REPORT is
                                // the bookmark name given to the export.
                                pdf.ExportAllVisibleSheets(false, "REPORT");
                                pdf.EndExport();

                                ms.Position = 0;
                                // FileMode.Create makes or truncates the file, and the whole
                                // buffered PDF is copied in with one write.
                                FileStream f = new FileStream(exportFilePath, FileMode.Create, FileAccess.Write);
                                ms.WriteTo(f);
                                f.Close();
                                ms.Close();
                            }
                        }
                        else
                        {
                            // The workbook is serialised into memory first and then copied to the
                            // file the same way as the PDF.
                            xls.Save(ms);

                            ms.Position = 0;
                            FileStream f = new FileStream(exportFilePath, FileMode.Create, FileAccess.Write);
                            ms.WriteTo(f);
                            f.Close();
                            ms.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures from deleting, exporting or writing go to the caller.
                throw e;
            }
        }
    }
}
